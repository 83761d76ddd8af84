// using EvbeLio.CL.LN.BLL; (no part declares this namespace)
// using EvbeLio.CL.LN.Ent; (no part declares this namespace)
// using EvbeLio.HG.LN.DevArchivo; (no part declares this namespace)
using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Linq;
using System.Text;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Produces a comma-separated plain-text report of liquidation records for one requested nómina
    /// that carry a rejection cause. Each line combines pensioner, beneficiary, representative,
    /// benefit, net payment and bank account data. Inicializar stores the request XML, the request
    /// code and two flags, and marks the request as in process. Ejecutar then writes a header row
    /// built in SQL and runs the data query, taking the nómina code from the XML through
    /// ResultadoParametro. It writes one line per row through the shared HerramientasReportes
    /// instance, stores the file and marks the request finished, or records the exception text as
    /// an error.
    /// </summary>
    public class ReprogramacionMesadasPensionales : EVROLIN.HG.BD.BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos
    {
        /// <summary>
        /// Shared writer for the output file. Ejecutar starts it, passes it each row and line,
        /// finishes it and stores the result, in that order.
        /// </summary>
        private EVROLIN.HG.Proceso.HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept in a field so the finally block of Ejecutar can close it if it is still open when
        /// the method exits.
        /// </summary>
        private System.Data.IDbConnection cnBD;
        private EVROLIN.HG.BD.PeticionBD bdPeticion;
        private EVROLIN.HG.Comun.UtilHG funcion;
        /// <summary>
        /// Request whose state Inicializar and Ejecutar update and under which the file is stored.
        /// It stays 0 until Inicializar sets it.
        /// </summary>
        private Int64 CodPeticion;
        /// <summary>
        /// When true, each header and data line goes through ReemplazarCaracteresEspeciales before
        /// it is written.
        /// </summary>
        private Boolean bCterEspeciales;
        private Boolean bArchivoBase;
        /// <summary>
        /// Request XML holding a PeticionReporte element with Params/Param children.
        /// ResultadoParametro parses it again on every call.
        /// </summary>
        private String sParamXML = "";

        public ReprogramacionMesadasPensionales(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            // The tools and request accessor use the Motor passed to the base class, so all
            // database work in this report goes through the same engine.
            prcHerramientas = new EVROLIN.HG.Proceso.HerramientasReportes(Motor);
            bdPeticion = new EVROLIN.HG.BD.PeticionBD(Motor);
            funcion = new EVROLIN.HG.Comun.UtilHG();
        }

        /// <summary>
        /// Ignores its argument and runs the same generation as the parameterless overload.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Relies on Inicializar having run first, because the nómina code, both flags and the
        /// request code come from its fields. Any exception is caught here and recorded on the
        /// request rather than passed to the caller.
        /// </summary>
        public void Ejecutar()
        {
            #region Carga de Datos            
            String sNombreGrupo = "Reprogramacion Mesadas Pensionales";
            String sNombreArchivo = "Reprogramacion Mesadas Pensionales";
            // Joins the fields of each data line. The header's separators are already part of the
            // SQL literal.
            String sSeparador = ",";
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    // Must run before any EscribirLinea call. bArchivoBase is the flag stored by
                    // Inicializar.
                    prcHerramientas.inicializarGeneracionArchivo(sNombreGrupo, sNombreArchivo, bArchivoBase);

                    using (System.Data.IDbCommand cm = Motor.CrearCommand())
                    {
                        String sError = "";
                        // Oracle-style query on dual that returns one row. Its Encabezado column
                        // holds the eighteen column titles joined by commas, in the order the data
                        // loop appends its fields.
                        cm.CommandText = " Select 'CODEMPLEADO,'||'CODNOMINA,'||'COD_CRONOGRAMA,'||'NOMBRE_PENSIONADO,'||'IDENTIFICACION_PENSIONADO,'||'NOMBRE_BENEFICIARIO,'||'IDENTIFICACION_BENEFICIARIO,'||'NOMBRE_REPRESENTANTE,'||'IDENTIFICACION_REPRESENTANTE,'||'CAUSA_RECHAZO,'||'PRESTACION,'||'IDENTIFICADOR,'||'VALOR_DEL_REINTEGRO,'||'ESTADO,'||'BANCO,'||'SUCURSAL,'||'NUMERO_CUENTA,'||'TIPO_CUENTA' Encabezado From dual";
                        cm.Connection = cnBD;
                        using (System.Data.IDataReader dr = cm.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // If the returned header contains ERROR, sError is set and the
                                // data query below is skipped, so the file holds only the header.
                                if ((dr["Encabezado"].ToString().IndexOf("ERROR") != -1))
                                {
                                    sError = "ERROR";
                                }
                                // The same StringBuilder is reused for every line, so it is
                                // cleared first.
                                sb.Clear();
                                sb.Append(dr["Encabezado"]);
                                // The replacement returns a builder that is assigned back to sb,
                                // so the write below uses its result.
                                if (bCterEspeciales)
                                    sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);
                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(sb, true, false, 0);
                            }
                        }
                        if (sError != "ERROR")
                        {
                            using (System.Data.IDbCommand cmd = Motor.CrearCommand())
                            {
                                // Starts from LIQUIDACIONBASEPROCESO_TCL and ties each record to
                                // its vinculación, employee, pension and benefit type. Bank data
                                // uses INNER JOINs, so only records with an account of status code
                                // 1 and a known bank, branch and account type appear. PEN is the
                                // employee named as causante. BEN matches only when the pensioner
                                // type is 2 and the pensioner differs from the causante, otherwise
                                // its columns are null. REP lists representatives per vinculación,
                                // grouped to collapse repeated rows. PN computes the net payment
                                // per vinculación, nómina and cost centre.
                                cmd.CommandText = @"
                            SELECT DISTINCT
                                V.NUMVINCULACION,
                                E.CODEMPLEADO,
                                LBP.CODNOMINA,
                                LBP.CODCRONOGRAMATEXTO COD_CRONOGRAMA,
                                TRIM(
                                    TRIM(COALESCE(PEN.NOMBRE1, '')) ||
                                    CASE WHEN PEN.NOMBRE2 IS NOT NULL THEN ' ' || TRIM(COALESCE(PEN.NOMBRE2, '')) ELSE '' END || ' ' ||
                                    TRIM(COALESCE(PEN.APELLIDO1, '')) || ' ' ||
                                    TRIM(COALESCE(PEN.APELLIDO2, ''))
                                ) NOMBRE_PENSIONADO,
                                PEN.NUMDOCUMENTO IDENTIFICACION_PENSIONADO,
                                TRIM(
                                    TRIM(COALESCE(BEN.NOMBRE1, '')) ||
                                    CASE WHEN BEN.NOMBRE2 IS NOT NULL THEN ' ' || TRIM(COALESCE(BEN.NOMBRE2, '')) ELSE '' END || ' ' ||
                                    TRIM(COALESCE(BEN.APELLIDO1, '')) || ' ' ||
                                    TRIM(COALESCE(BEN.APELLIDO2, ''))
                                ) NOMBRE_BENEFICIARIO,
                                BEN.NUMDOCUMENTO IDENTIFICACION_BENEFICIARIO,
                                REP.NOM_REP NOMBRE_REPRESENTANTE,
                                REP.DOC_REP IDENTIFICACION_REPRESENTANTE,
                                LBP.CAUSALRECHAZO CAUSA_RECHAZO,
                                TP.TIPOPRESTACION PRESTACION,
                                P.IDENTIFICADOR,
                                PN.PAGO_NETO VALOR_DEL_REINTEGRO,
                                LBP.ESTADOENCRONOGRAMA ESTADO,
                                B.BANCO,
                                CB.CODBANCOSUCURSAL,
                                BS.BANCOSUCURSAL SUCURSAL,
                                CB.NUMCUENTA NUMERO_CUENTA,
                                CT.CUENTATIPO TIPO_CUENTA
                            FROM LIQUIDACIONBASEPROCESO_TCL LBP
                            INNER JOIN VINCULACION_TPP V ON LBP.NUMVINCULACION = V.NUMVINCULACION
                            INNER JOIN EMPLEADO_TPP E ON V.CODEMPLEADO = E.CODEMPLEADO
                            INNER JOIN PENSIONADO_TPP PE ON V.NUMVINCULACION = PE.NUMVINCULACION AND E.CODEMPLEADO = PE.CODEMPLEADO
                            INNER JOIN PENSION_TPP P ON PE.CODPENSION = P.CODPENSION
                            INNER JOIN TIPOPRESTACION_TPP TP ON P.CODTIPOPRESTACION = TP.CODTIPOPRESTACION
                            INNER JOIN CUENTASBANCARIAS_TPP CB ON V.NUMVINCULACION = CB.NUMVINCULACION AND CB.CODESTADOCUENTABANCARIA = 1
                            INNER JOIN CUENTATIPO_TPP CT ON CB.CODCUENTATIPO = CT.CODCUENTATIPO
                            INNER JOIN BANCO_TH B ON CB.CODBANCO = B.CODBANCO
                            INNER JOIN BANCOSUCURSAL_TH BS ON CB.CODBANCO = BS.CODBANCO AND CB.CODBANCOSUCURSAL = BS.CODBANCOSUCURSAL
                            INNER JOIN EMPLEADO_TPP PEN ON PE.CODCAUSANTE = PEN.CODEMPLEADO
                            LEFT JOIN EMPLEADO_TPP BEN ON PE.CODEMPLEADO = BEN.CODEMPLEADO AND PE.CODPENSIONADOTIPO = 2 AND PE.CODEMPLEADO != PE.CODCAUSANTE
                            LEFT JOIN (
                                SELECT 
                                    RL.NUMVINCULACION,
                                    RL.NOM_REP,
                                    RL.CODTIPODOCUMENTO,
                                    RL.DOC_REP,
                                    RL.CODESTADO,
                                    RL.ESTADO
                                FROM VINCULACION_TPP V2
                                LEFT JOIN ( 
                                    SELECT 
                                        PR.NUMVINCULACION,
                                        TRIM(
                                            TRIM(COALESCE(PR.NOMBRE1, '')) ||
                                            CASE WHEN PR.NOMBRE2 IS NOT NULL THEN ' ' || TRIM(COALESCE(PR.NOMBRE2, '')) ELSE '' END || ' ' ||
                                            TRIM(COALESCE(PR.APELLIDO1, '')) || ' ' ||
                                            TRIM(COALESCE(PR.APELLIDO2, ''))
                                        ) AS NOM_REP,
                                        PR.CODTIPODOCUMENTO,
                                        PR.NUMERODOCUMENTO DOC_REP,
                                        PR.CODESTADO,
                                        CASE WHEN PR.CODESTADO IS NOT NULL THEN 
                                            CASE WHEN PR.CODESTADO = 1 THEN 
                                                'Activo' ELSE CASE WHEN PR.CODESTADO = 2 THEN 
                                                    'Inactivo' ELSE NULL END
                                                        END
                                                            END ESTADO
                                    FROM PENSIONADOREPRESENTANTE_TPP PR
                                ) RL ON V2.NUMVINCULACION = RL.NUMVINCULACION
                                GROUP BY RL.NUMVINCULACION, RL.NOM_REP, RL.CODTIPODOCUMENTO, RL.DOC_REP, RL.CODESTADO, RL.ESTADO
                            ) REP ON V.NUMVINCULACION = REP.NUMVINCULACION
                            INNER JOIN (
                                SELECT
                                V2.NUMVINCULACION,
                                LB2.CODNOMINA,
                                VD2.CODCENTROCOSTO,
                                SUM(CASE L2.TIPOCONCEPTO WHEN 'I' THEN L2.VALOR ELSE 0 END) - SUM(CASE L2.TIPOCONCEPTO WHEN 'D' THEN L2.VALOR ELSE 0 END) PAGO_NETO
                                FROM LIQUIDACIONBASE_TCL LB2
                                INNER JOIN LIQUIDACION_TCL L2 ON LB2.NUMVINCULACION = L2.NUMVINCULACION AND LB2.CODNOMINA = L2.CODNOMINA
                                INNER JOIN VINCULACION_TPP V2 ON LB2.NUMVINCULACION = V2.NUMVINCULACION
                                INNER JOIN VINCULACIONDET_TPP VD2 ON LB2.NUMVINCULACION = VD2.NUMVINCULACION AND LB2.VINCULACIONDET = VD2.VINCULACIONDET
                                GROUP BY V2.NUMVINCULACION, LB2.CODNOMINA, VD2.CODCENTROCOSTO
                            ) PN ON V.NUMVINCULACION = PN.NUMVINCULACION AND LBP.CODNOMINA = PN.CODNOMINA-- AND VD.CODCENTROCOSTO = PN.CODCENTROCOSTO
                            WHERE LBP.CODNOMINA = " + Motor.CrearParam(cmd, "CodNomina") + @"
                            AND LBP.CAUSALRECHAZO IS NOT NULL";
                                //Adicionar Filtros
                                Motor.ValorParam(cmd, "CodNomina", ResultadoParametro(0));
                                // The single Param node holds the nómina code. Only liquidation
                                // rows for that nómina whose CAUSALRECHAZO is not null are kept.
                                cmd.Connection = cnBD;

                                // Each returned row becomes one line. REP can match several
                                // representatives for a vinculación, and PN is grouped by cost
                                // centre but joined without it. Either can therefore make one
                                // record produce several lines. DISTINCT drops only rows that are
                                // identical in every selected column.
                                using (System.Data.IDataReader dr = cmd.ExecuteReader())
                                {
                                    // Generar linea
                                    while (dr.Read())
                                    {
                                        // Eighteen fields are appended in header order, each but
                                        // the last followed by the separator. A database NULL
                                        // comes back as DBNull, whose ToString is empty, so it
                                        // leaves an empty field.
                                        sb.Clear();
                                        sb.Append(dr["CODEMPLEADO"]?.ToString() + sSeparador);
                                        sb.Append(dr["CODNOMINA"]?.ToString() + sSeparador);
                                        sb.Append(dr["COD_CRONOGRAMA"]?.ToString() + sSeparador);
                                        // The names are built in SQL as NOMBRE1, then NOMBRE2 only
                                        // when present, then both surnames, single-spaced and
                                        // trimmed. For the parts A, null, B and C the result is "A
                                        // B C".
                                        sb.Append(dr["NOMBRE_PENSIONADO"]?.ToString() + sSeparador);
                                        sb.Append(dr["IDENTIFICACION_PENSIONADO"]?.ToString() + sSeparador);
                                        // Comes from the BEN join, so it is filled only for
                                        // pensioner type 2 when the pensioner is not the causante.
                                        sb.Append(dr["NOMBRE_BENEFICIARIO"]?.ToString() + sSeparador);
                                        sb.Append(dr["IDENTIFICACION_BENEFICIARIO"]?.ToString() + sSeparador);
                                        // Both representative fields come from the LEFT JOIN on
                                        // REP and stay empty when the vinculación has no
                                        // representative row.
                                        sb.Append(dr["NOMBRE_REPRESENTANTE"]?.ToString() + sSeparador);
                                        sb.Append(dr["IDENTIFICACION_REPRESENTANTE"]?.ToString() + sSeparador);
                                        sb.Append(dr["CAUSA_RECHAZO"]?.ToString() + sSeparador);
                                        sb.Append(dr["PRESTACION"]?.ToString() + sSeparador);
                                        sb.Append(dr["IDENTIFICADOR"]?.ToString() + sSeparador);
                                        sb.Append(dr["VALOR_DEL_REINTEGRO"]?.ToString() + sSeparador);
                                        // Comes from the liquidation row's ESTADOENCRONOGRAMA.
                                        sb.Append(dr["ESTADO"]?.ToString() + sSeparador);                                    
                                        sb.Append(dr["BANCO"]?.ToString() + sSeparador);
                                        sb.Append(dr["SUCURSAL"]?.ToString() + sSeparador);
                                        sb.Append(dr["NUMERO_CUENTA"]?.ToString() + sSeparador);
                                        // Has no trailing separator, matching the header's last
                                        // column.
                                        sb.Append(dr["TIPO_CUENTA"]);
                                        if (bCterEspeciales)
                                            sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);
                                        // Gets the data row before its line is written, just as
                                        // the header row did.
                                        prcHerramientas.GenerarNodoGuia(dr);
                                        prcHerramientas.EscribirLinea(sb, true, false, 0);
                                    }
                                }
                            }
                        }
                    }
                }
                // Runs after the using block has disposed the connection. It is reached only if
                // nothing above threw, so on failure neither finishing nor storing happens.
                prcHerramientas.TerminarGeneracionArchivo();
                // Stores the finished file against CodPeticion with type TXT.
                prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                #endregion
                // Reached only when every earlier step returned without an exception.
                bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Terminado, "Archivo Terminado");
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                // The full exception text, including the stack trace, becomes the request's state
                // message.
                bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // The using block disposes the connection on a normal exit. This check closes it
                // if it is still open when the method exits.
                if (cnBD != null && cnBD.State == System.Data.ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Must be called before Ejecutar. Copies the request XML, request code and both flags into
        /// fields, then marks the request as in process.
        /// </summary>
        public void Inicializar(String ParamXML, Int64 pCodPeticion, Boolean CterEspeciales, Boolean ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // Replaces the request accessor made in the constructor with a new one on the same
            // Motor.
            bdPeticion = new EVROLIN.HG.BD.PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Returns the value of the Param node at iIndex, counted from zero in document order under
        /// PeticionReporte/Params. A TipoDato of F yields a DateTime parsed exactly from the
        /// yyyy/MM/dd form. Any other type yields the Valor text as a string, which is how the
        /// nómina code reaches the query. A missing node or an index out of range throws, and
        /// Ejecutar catches and records the exception.
        /// </summary>
        private Object ResultadoParametro(int iIndex)
        {
            decimal dCod;
            Object vValor;
            string sTipoDato;
            System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();
            xmldoc.LoadXml(sParamXML);
            // Only the first PeticionReporte element in the document is used.
            System.Xml.XmlNode nodeBase = xmldoc.GetElementsByTagName("PeticionReporte")[0];
            System.Xml.XmlNode nodeParams = nodeBase.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            dCod = decimal.Parse(nodeParams.SelectSingleNode("Cod").InnerText);
            sTipoDato = nodeParams.SelectSingleNode("TipoDato").InnerText.ToString();
            // With a null provider, the current culture supplies the separator that / stands for
            // in the format. Text that does not match the format raises a FormatException.
            if (sTipoDato == "F")
                vValor = DateTime.ParseExact(nodeParams.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                vValor = nodeParams.SelectSingleNode("Valor").InnerText.ToString();
            return vValor;
        }
    }
}
