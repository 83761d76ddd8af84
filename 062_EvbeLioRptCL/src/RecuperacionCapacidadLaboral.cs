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
    /// Produces a comma-separated plain-text report of retirement records. A record is kept when
    /// its liquidation date falls in a requested range, its retirement cause code is 8, and its
    /// cost centre starts with a requested code. Inicializar stores the request XML, the request
    /// code and two flags, and marks the request as in process. Ejecutar then writes a header row
    /// built in SQL and runs the data query, whose parameters ResultadoParametro reads from the
    /// XML. It writes one line per row through the shared HerramientasReportes instance, stores the
    /// file and marks the request finished, or records the exception text as an error.
    /// </summary>
    public class RecuperacionCapacidadLaboral : EVROLIN.HG.BD.BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos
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
        /// Request whose state Inicializar and Ejecutar update and under which the finished file is
        /// stored. It stays 0 until Inicializar sets it.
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

        public RecuperacionCapacidadLaboral(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            // The tools and request accessor are built on the Motor passed to the base class, so
            // all database work in this report goes through the same engine.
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
        /// Relies on Inicializar having run first, because the query parameters, both flags and the
        /// request code come from the fields it sets. Any exception is caught here and recorded on
        /// the request rather than passed to the caller.
        /// </summary>
        public void Ejecutar()
        {
            #region Carga de Datos   
            String sNombreGrupo = "RecuperacionCapacidadLaboral";
            String sNombreArchivo = "RecuperacionCapacidadLaboral";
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
                        // Oracle-style query on dual that returns one row. Its single column,
                        // Encabezado, holds the sixteen column titles joined by commas, in the
                        // same order the data loop appends its fields.
                        cm.CommandText = " Select'TIPO_DOCUMENTO,'||'CEDULA_DOCENTE,'||'NOMBRE_DOCENTE,'||'TIPO_PRESTACION,'||'NUMERO_RESOLUCION_PRESTACION,'||'FECHA_RESOLUCION_PRESTACION,'||'NUMERO_AA_NOVEDAD_O_AFILIACION,'||'FECHA_AA_NOVEDAD_O_AFILIACION,'||'INICIO_NOVEDAD,'||'SECRETARÍA,'||'VALOR_MESADA_PENSIONAL,'||'SITIO_PAGO,'||'BANCO,'||'TIPO_CUENTA,'||'NUMERO_CUENTA,'||'SUCURSAL' Encabezado From dual";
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
                                // cleared before each one.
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
                                // The MAXVD subquery picks the detail with the highest
                                // VINCULACIONDET per vinculación and cost centre, so a vinculación
                                // with details in two cost centres yields a row for each. Bank
                                // data comes through LEFT JOINs: a record without an account still
                                // appears with empty bank fields, and one with several accounts
                                // yields several rows. Only contract levels listed under the
                                // ALIPENRECUPELAB alias are kept. DISTINCT drops only rows that
                                // are identical in every selected column.
                                cmd.CommandText = @"
                            SELECT DISTINCT
                                V.NUMVINCULACION,
                                VD.VINCULACIONDET,
                                TD.TIPODOCUMENTO,
                                E.NUMDOCUMENTO,
                                TRIM(
                                    TRIM(COALESCE(E.NOMBRE1, '')) ||
                                    CASE WHEN E.NOMBRE2 IS NOT NULL THEN ' ' || TRIM(COALESCE(E.NOMBRE2, '')) ELSE '' END || ' ' ||
                                    TRIM(COALESCE(E.APELLIDO1, '')) || ' ' ||
                                    TRIM(COALESCE(E.APELLIDO2, ''))
                                ) AS NOMBRE_DOCENTE,
                                VD.CODNIVELCONTRATACION COD_TIPO_PRESTACION,
                                TPR.TIPOPRESTACION TIPO_PRESTACION,
                                V.NOMBRAMIENTONUMERO NUMERO_RESOLUCION,
                                V.NOMBRAMIENTOFECHA FECHA_RESOLUCION,
                                V.RETIRONUMEROACTOADMINISTRATIVO NUMERO_AA_NOVEDAD,
                                V.RETIROFECHAACTOADMINISTRATIVO FECHA_AA_NOVEDAD,
                                V.RETIROFECHA INICIO_NOVEDAD,
                                VD.CODCENTROCOSTO COD_SECRETARIA,
                                CC.CENTROCOSTO SECRETARIA,
                                VD.BASICO VALOR_MESADA,
                                CIU.CIUDAD SITIO_PAGO,
                                B.BANCO,
                                CT.CUENTATIPO TIPO_CUENTA,
                                CB.NUMCUENTA NUMERO_CUENTA,
                                BS.BANCOSUCURSAL
                            FROM VINCULACION_TPP V
                            INNER JOIN (
                                SELECT
                                    NUMVINCULACION,
                                    CODCENTROCOSTO,
                                    MAX(VINCULACIONDET) AS MAX_VINCULACIONDET
                                FROM VINCULACIONDET_TPP
                                GROUP BY NUMVINCULACION, CODCENTROCOSTO
                            ) MAXVD ON V.NUMVINCULACION = MAXVD.NUMVINCULACION
                            INNER JOIN VINCULACIONDET_TPP VD ON MAXVD.NUMVINCULACION = VD.NUMVINCULACION 
                                AND MAXVD.MAX_VINCULACIONDET = VD.VINCULACIONDET
                            INNER JOIN CENTROCOSTO_TPP CC ON VD.CODCENTROCOSTO = CC.CODCENTROCOSTO
                            INNER JOIN EMPLEADO_TPP E ON V.CODEMPLEADO = E.CODEMPLEADO
                            INNER JOIN TIPODOCUMENTO_TPP TD ON E.CODTIPODOCUMENTO = TD.CODTIPODOCUMENTO
                            INNER JOIN TIPOPRESTACION_TPP TPR ON VD.CODNIVELCONTRATACION = TPR.CODTIPOPRESTACION
                            LEFT JOIN CUENTASBANCARIAS_TPP CB ON VD.NUMVINCULACION = CB.NUMVINCULACION
                            LEFT JOIN CUENTATIPO_TPP CT ON CB.CODCUENTATIPO = CT.CODCUENTATIPO
                            LEFT JOIN CIUDAD_TH CIU ON CB.CODCIUDAD = CIU.CODCIUDAD
                            LEFT JOIN BANCO_TH B ON CB.CODBANCO = B.CODBANCO
                            LEFT JOIN BANCOSUCURSAL_TH BS ON CB.CODBANCO = BS.CODBANCO AND CB.CODBANCOSUCURSAL = BS.CODBANCOSUCURSAL
                            INNER JOIN (
                                SELECT NC.NIVELCONTRATACION, ALI.CODSALIDA, CODNIVELCONTRATACION
                                FROM ALIASNUMERODET_TH ALI
                                INNER JOIN NIVELCONTRATACION_TPP NC ON ALI.CODALIASNUMERO = 'ALIPENRECUPELAB'
                                AND NC.CODNIVELCONTRATACION = ALI.CODSALIDA
                            ) NC ON VD.CODNIVELCONTRATACION = NC.CODSALIDA
                            INNER JOIN CAUSARETIRO_TPP CR ON V.CODCAUSARETIRO = CR.CODCAUSARETIRO AND CR.CODCAUSARETIRO = 8
                            WHERE V.RETIROFECHALIQ IS NOT NULL
                            AND VD.CODCENTROCOSTO LIKE " + Motor.CrearParam(cmd, "CodCentroCosto") + Motor.Sql.Concat() + @"'%'
                            AND V.RETIROFECHALIQ BETWEEN " + Motor.CrearParam(cmd, "FechaIni") + " AND " + Motor.CrearParam(cmd, "FechaFin") + @"";
                                //Adicionar Filtros
                                Motor.ValorParam(cmd, "CodCentroCosto", ResultadoParametro(0));
                                // Param nodes are read by position. The first is the cost-centre
                                // code, used as a prefix through LIKE code || '%', so 05 matches
                                // both 05 and 0512. The second and third are the inclusive BETWEEN
                                // bounds on RETIROFECHALIQ.
                                Motor.ValorParam(cmd, "FechaIni", ResultadoParametro(1));
                                Motor.ValorParam(cmd, "FechaFin", ResultadoParametro(2));

                                cmd.Connection = cnBD;
                                using (System.Data.IDataReader dr = cmd.ExecuteReader())
                                {
                                    // Generar linea
                                    while (dr.Read())
                                    {
                                        // Sixteen fields are appended in header order, each but
                                        // the last followed by the separator. A database NULL
                                        // comes back as DBNull, whose ToString is empty, so it
                                        // leaves an empty field.
                                        sb.Clear();
                                        sb.Append(dr["TIPODOCUMENTO"]?.ToString() + sSeparador);
                                        sb.Append(dr["NUMDOCUMENTO"]?.ToString() + sSeparador);
                                        // NOMBRE_DOCENTE is built in SQL as NOMBRE1, then NOMBRE2
                                        // only when present, then both surnames, single-spaced and
                                        // trimmed. For the parts A, null, B and C it reads "A B
                                        // C".
                                        sb.Append(dr["NOMBRE_DOCENTE"]?.ToString() + sSeparador);
                                        sb.Append(dr["TIPO_PRESTACION"]?.ToString() + sSeparador);
                                        sb.Append(dr["NUMERO_RESOLUCION"]?.ToString() + sSeparador);
                                        sb.Append(dr["FECHA_RESOLUCION"]?.ToString() + sSeparador);
                                        sb.Append(dr["NUMERO_AA_NOVEDAD"]?.ToString() + sSeparador);
                                        sb.Append(dr["FECHA_AA_NOVEDAD"]?.ToString() + sSeparador);
                                        sb.Append(dr["INICIO_NOVEDAD"]?.ToString() + sSeparador);
                                        sb.Append(dr["SECRETARIA"]?.ToString() + sSeparador);
                                        sb.Append(dr["VALOR_MESADA"]?.ToString() + sSeparador);
                                        sb.Append(dr["SITIO_PAGO"]?.ToString() + sSeparador);                                    
                                        sb.Append(dr["BANCO"]?.ToString() + sSeparador);
                                        sb.Append(dr["TIPO_CUENTA"]?.ToString() + sSeparador);
                                        sb.Append(dr["NUMERO_CUENTA"]?.ToString() + sSeparador);
                                        // Has no trailing separator, matching the header's last
                                        // column.
                                        sb.Append(dr["BANCOSUCURSAL"]);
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
        /// yyyy/MM/dd form. Any other type yields the Valor text as a string. A missing node or an
        /// index out of range throws, and Ejecutar catches and records the exception.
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
