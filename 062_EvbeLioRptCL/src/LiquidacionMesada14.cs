/*
 * Produces a comma-separated report of fourteenth-payment pension liquidation amounts for one
 * payroll run and a cost-centre prefix, and records the outcome on a request row. Inicializar must
 * run first: it stores the parameter XML, the request code and the two flags, and sets the request
 * to the in-process state. Ejecutar then opens one connection, writes a header line built by the
 * database, and streams one line per pension, concept and payroll row from the main query through
 * the shared HerramientasReportes writer. When the file is finished it is stored as a TXT flat
 * file and the request is marked finished; any exception instead marks the request as failed with
 * the exception text.
 */
using System;
using System.Collections.Generic;
using EVROLIN.HG.BD;
using System.Data;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using System.Text;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Report job driven through IArchivosPLanos; the Motor passed to the base class supplies
    /// connections, commands and parameter syntax for every query here.
    /// </summary>
    public class LiquidacionMesada14 : EVROLIN.HG.BD.BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// File writer shared by the header and data loops, so the header is always the first line
        /// of the same file.
        /// </summary>
        HerramientasReportes prcHerramientas;

        /// <summary>
        /// Held as a field so the finally block in Ejecutar can still reach it after the using
        /// block has ended or an exception has been thrown.
        /// </summary>
        IDbConnection cnBD = null;
        PeticionBD bdPeticion;

        /// <summary>
        /// Request whose state is changed at start, end or failure; it stays 0 until Inicializar
        /// sets it.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// When true, each line goes through ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        bool bCterEspeciales;

        bool bArchivoBase;

        /// <summary>
        /// Raw request XML read by ResultadoParametro; it stays empty until Inicializar runs, and
        /// LoadXml throws on an empty string.
        /// </summary>
        String sParamXML = "";

        #region Constructor

        public LiquidacionMesada14(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
        }

        #endregion

        /// <summary>
        /// Overload taking one object argument so a callback delegate can start the job; the
        /// argument is ignored.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        #region Metodo Ejecutar

        public void Ejecutar()
        {
            // Report name and title passed to inicializarGeneracionArchivo; the delimiter is used
            // only by the data lines, because the header text already has its commas built in.
            String sReporte = "LiquidacionMesada14";
            String sTituloReporte = "LiquidacionMesada14";
            String sDelimitador = ",";
            StringBuilder sbLinea = new StringBuilder();

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    // Must be called before any EscribirLinea so the output file exists;
                    // bArchivoBase comes from Inicializar.
                    prcHerramientas.inicializarGeneracionArchivo(sReporte, sTituloReporte, bArchivoBase);

                    using (IDbCommand dtEncabezado = Motor.CrearCommand())
                    {
                        String sResultado = "";
                        // Builds the whole header as one string with || concatenation over dual,
                        // so it yields exactly one row in the Encabezado column. Its 24 names
                        // match the order in which the data loop below appends fields.
                        dtEncabezado.CommandText = @" Select'NUMVINCULACIÓN,'||'TIPO_PENSIONADO,'||'TIPO_DOCUMENTO,'||'DOCUMENTO_PENSIONADO,'||'PENSIONADO,'|| 'TIPO_DOCUMENTO,'||'DOCUMENTO_BENEFICIARIO,'||'BENEFICIARIO,'||'CODIGO_PENSION,'||'CODIGO_PRESTACION,'||'CONCEPTO,'||'VALOR_MESADA_14_NORMAL,'||'VALOR_MESADA_14_ATRASADA,'||'VALOR_MESADA_14_SUSPENDIDA,'||'VALOR_MESADA_14_RETROACTIVO,'||'VALOR_MESADA_14_FALLO,'||'MESADA_ACTUAL,'||'MESADA_EFECTIVIDAD,'||'MESADA_STATUS,'||'IDENTIFICADOR,'||'FECHA_STATUS,'||'IDENTIFICADOR_STATUS,'||'CODIGO_PRESTACION_STATUS,'||'FECHA_RESOLUCION' Encabezado From dual";
                        dtEncabezado.Connection = cnBD;
                        using (IDataReader drEncabezado = dtEncabezado.ExecuteReader())
                        {
                            while (drEncabezado.Read())
                            {
                                // Sets sResultado when the header text contains ERROR; nothing
                                // later in the method reads that value.
                                if (drEncabezado["Encabezado"].ToString().IndexOf("ERROR") != -1)
                                {
                                    sResultado = "ERROR";
                                }
                                // Clears the buffer so each row starts from empty, since the same
                                // StringBuilder is reused for every line.
                                sbLinea.Clear();
                                sbLinea.Append(drEncabezado["Encabezado"]);

                                if (bCterEspeciales) sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                prcHerramientas.GenerarNodoGuia(drEncabezado);
                                prcHerramientas.EscribirLinea(sbLinea, true, false, 0L);
                            }
                        }
                    }

                    using (IDbCommand comSQL = Motor.CrearCommand())
                    {

                        // Each row is one pension linked to the payroll, joined to CCDATA, which
                        // sums LIQUIDACION_TCL values per vinculación, payroll and concept into
                        // five buckets. A line counts toward a bucket when its concept is in that
                        // bucket's collection (NOR, ATR, SUS, RTA, FAL). The inner join to
                        // NOMPEN_M14CON drops concepts outside that collection. The beneficiary
                        // join only matches when CODPENSIONADOTIPO is 2 and the employee differs
                        // from the causante; otherwise the beneficiary columns are null. When
                        // ENLACEPRINCIPAL is set, the four status columns come from the linked
                        // principal pension PEP. The outer GROUP BY repeats every selected
                        // expression, so the extra rows from the L join collapse into one row per
                        // distinct result. The cost centre is matched as a prefix: the parameter
                        // is concatenated with '%', so a value of 01 matches 0101. The
                        // NOMPEN_M14NOR filter on L keeps only pensions that have at least one
                        // normal-bucket line in the payroll.
                        comSQL.CommandText = $@"
                                SELECT
                                        V.NUMVINCULACION,
                                        LB.CODNOMINA,
                                        ES.ESQUEMA TIPO_PENSIONADO,
                                        --PENSIONADO
                                        TRIM(
                                            TRIM(COALESCE(PEN.NOMBRE1, '')) ||
                                            CASE WHEN PEN.NOMBRE2 IS NOT NULL THEN ' ' || TRIM(COALESCE(PEN.NOMBRE2, '')) ELSE '' END || ' ' ||
                                            TRIM(COALESCE(PEN.APELLIDO1, '')) || ' ' ||
                                            TRIM(COALESCE(PEN.APELLIDO2, ''))
                                        ) AS NOMBRE_PENSIONADO,
                                        TDP.TIPODOCUMENTO TIPO_DOCUMENTO_PENSIONADO,
                                        PEN.NUMDOCUMENTO DOCUMENTO_PENSIONADO,
                                        --BENEFICIARIO
                                        TRIM(
                                            TRIM(COALESCE(BEN.NOMBRE1, '')) ||
                                            CASE WHEN BEN.NOMBRE2 IS NOT NULL THEN ' ' || TRIM(COALESCE(BEN.NOMBRE2, '')) ELSE '' END || ' ' ||
                                            TRIM(COALESCE(BEN.APELLIDO1, '')) || ' ' ||
                                            TRIM(COALESCE(BEN.APELLIDO2, ''))
                                        ) AS NOMBRE_BENEFICIARIO,
                                        TDB.TIPODOCUMENTO TIPO_DOCUMENTO_BENEFICIARIO,
                                        BEN.NUMDOCUMENTO DOCUMENTO_BENEFICIARIO,
                                        PE.CODPENSION CODIGO_PENSION,
                                        P.CODPRESTACION CODIGO_PRESTACION,
                                        --VALORES
                                        CCDATA.CONCEPTO,
                                        CCDATA.VALOR_NORMAL,
                                        CCDATA.VALOR_ATRASADAS,
                                        CCDATA.VALOR_SUSPENDIDAS,
                                        CCDATA.VALOR_RETROACTIVO,
                                        CCDATA.VALOR_FALLO,
                                        --
                                        VD.BASICO MESADA_ACTUAL,
                                        P.MESADAFECHAEFECTIVA MESADA_EFECTIVA,
                                        P.IDENTIFICADOR,
                                        CASE WHEN P.ENLACEPRINCIPAL IS NULL 
                                            THEN P.MESADAFECHASTATUS
                                        ELSE PEP.MESADAFECHASTATUS END MESADASTATUS,
                                        CASE WHEN P.ENLACEPRINCIPAL IS NULL
                                            THEN P.FECHASTATUS
                                        ELSE PEP.FECHASTATUS END FECHASTATUS,
                                        CASE WHEN P.ENLACEPRINCIPAL IS NULL
                                            THEN P.IDENTIFICADOR
                                        ELSE PEP.IDENTIFICADOR END IDENTIFICADOR_STATUS,
                                        CASE WHEN P.ENLACEPRINCIPAL IS NULL
                                            THEN P.CODPRESTACION
                                        ELSE PEP.CODPRESTACION END CODIGO_PRESTACION_STATUS,
                                        P.FECHARESOLUCION
                                    FROM LIQUIDACIONBASE_TCL LB
                                    INNER JOIN LIQUIDACION_TCL L ON LB.NUMVINCULACION = L.NUMVINCULACION AND LB.CODNOMINA = L.CODNOMINA
                                    INNER JOIN VINCULACION_TPP V ON LB.NUMVINCULACION = V.NUMVINCULACION AND V.CODVINCULACIONESTADO = 1
                                    INNER JOIN VINCULACIONDET_TPP VD ON LB.NUMVINCULACION = VD.NUMVINCULACION AND LB.VINCULACIONDET = VD.VINCULACIONDET AND VD.TIPOREG = 2
                                    INNER JOIN PENSIONADO_TPP PE ON V.NUMVINCULACION = PE.NUMVINCULACION
                                    INNER JOIN ESQUEMA_TCL ES ON PE.CODPENSIONADOTIPO = ES.CODESQUEMA
                                    INNER JOIN PENSION_TPP P ON PE.CODPENSION = P.CODPENSION
                                    LEFT JOIN PENSION_TPP PEP ON P.ENLACEPRINCIPAL = PEP.IDENTIFICADOR AND P.ENLACEPRINCIPAL IS NOT NULL
                                    INNER JOIN EMPLEADO_TPP PEN ON PE.CODCAUSANTE = PEN.CODEMPLEADO
                                    LEFT JOIN EMPLEADO_TPP BEN ON PE.CODEMPLEADO = BEN.CODEMPLEADO AND PE.CODPENSIONADOTIPO = 2 AND PE.CODEMPLEADO != PE.CODCAUSANTE
                                    INNER JOIN TIPODOCUMENTO_TPP TDP ON PEN.CODTIPODOCUMENTO = TDP.CODTIPODOCUMENTO
                                    LEFT JOIN TIPODOCUMENTO_TPP TDB ON BEN.CODTIPODOCUMENTO = TDB.CODTIPODOCUMENTO
                                    INNER JOIN (
                                        SELECT
                                        L.NUMVINCULACION,
                                        L.FECHANOMINA,
                                        L.CODNOMINA,
                                        E.NUMDOCUMENTO,
                                        E.EMPLEADO,
                                        CONCP.CODCONCEPTO CONCEPTO,
                                        SUM(CASE WHEN CCNOR.CODCOLECCION IS NOT NULL THEN L.VALOR ELSE 0 END) VALOR_NORMAL,
                                        SUM(CASE WHEN CCATR.CODCOLECCION IS NOT NULL THEN L.VALOR ELSE 0 END) VALOR_ATRASADAS,
                                        SUM(CASE WHEN CCSUS.CODCOLECCION IS NOT NULL THEN L.VALOR ELSE 0 END) VALOR_SUSPENDIDAS,
                                        SUM(CASE WHEN CCRTA.CODCOLECCION IS NOT NULL THEN L.VALOR ELSE 0 END) VALOR_RETROACTIVO,
                                        SUM(CASE WHEN CCFAL.CODCOLECCION IS NOT NULL THEN L.VALOR ELSE 0 END) VALOR_FALLO
                                        FROM LIQUIDACION_TCL L
                                        INNER JOIN EMPLEADO_VIPP E ON E.CODEMPLEADO = L.CODEMPLEADO
                                        LEFT JOIN COLECCIONCONCEPTO_TCL CCNOR ON CCNOR.CODCOLECCION = 'NOMPEN_M14NOR' AND CCNOR.CODCONCEPTO = L.CODCONCEPTO
                                        LEFT JOIN COLECCIONCONCEPTO_TCL CCATR ON CCATR.CODCOLECCION = 'NOMPEN_M14ATR' AND CCATR.CODCONCEPTO = L.CODCONCEPTO
                                        LEFT JOIN COLECCIONCONCEPTO_TCL CCSUS ON CCSUS.CODCOLECCION = 'NOMPEN_M14SUS' AND CCSUS.CODCONCEPTO = L.CODCONCEPTO
                                        LEFT JOIN COLECCIONCONCEPTO_TCL CCRTA ON CCRTA.CODCOLECCION = 'NOMPEN_M14RTA' AND CCRTA.CODCONCEPTO = L.CODCONCEPTO
                                        LEFT JOIN COLECCIONCONCEPTO_TCL CCFAL ON CCFAL.CODCOLECCION = 'NOMPEN_M14FAL' AND CCFAL.CODCONCEPTO = L.CODCONCEPTO
                                        INNER JOIN COLECCIONCONCEPTO_TCL CONCP ON CONCP.CODCOLECCION = 'NOMPEN_M14CON' AND CONCP.CODCONCEPTO = L.CODCONCEPTO
                                        GROUP BY L.NUMVINCULACION, L.FECHANOMINA, L.CODNOMINA, E.NUMDOCUMENTO, E.EMPLEADO, CONCP.CODCONCEPTO 
                                    ) CCDATA ON V.NUMVINCULACION = CCDATA.NUMVINCULACION AND LB.CODNOMINA = CCDATA.CODNOMINA
                                 WHERE LB.CODNOMINA = {Motor.CrearParam(comSQL, "CodNomina")}
                                 AND VD.CODCENTROCOSTO LIKE {Motor.CrearParam(comSQL, "CodCentroCosto")}{Motor.Sql.Concat()}'%' 
                                 AND L.CODCONCEPTO IN(SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL CCNOR WHERE CCNOR.CODCOLECCION = 'NOMPEN_M14NOR')
                                 AND V.CODVINCULACIONESTADO = 1
                                 GROUP BY 
                                    V.NUMVINCULACION, 
                                    LB.CODNOMINA, 
                                    ES.ESQUEMA,
                                    TRIM(
                                        TRIM(COALESCE(PEN.NOMBRE1, '')) ||
                                        CASE WHEN PEN.NOMBRE2 IS NOT NULL THEN ' ' || TRIM(COALESCE(PEN.NOMBRE2, '')) ELSE '' END || ' ' ||
                                        TRIM(COALESCE(PEN.APELLIDO1, '')) || ' ' ||
                                        TRIM(COALESCE(PEN.APELLIDO2, ''))
                                    ),
                                    TDP.TIPODOCUMENTO,
                                    PEN.NUMDOCUMENTO,
                                    TRIM(
                                        TRIM(COALESCE(BEN.NOMBRE1, '')) ||
                                        CASE WHEN BEN.NOMBRE2 IS NOT NULL THEN ' ' || TRIM(COALESCE(BEN.NOMBRE2, '')) ELSE '' END || ' ' ||
                                        TRIM(COALESCE(BEN.APELLIDO1, '')) || ' ' ||
                                        TRIM(COALESCE(BEN.APELLIDO2, ''))
                                    ),
                                    TDB.TIPODOCUMENTO,
                                    BEN.NUMDOCUMENTO,
                                    PE.CODPENSION,
                                    P.CODPRESTACION,
                                    CCDATA.CONCEPTO,
                                    CCDATA.VALOR_NORMAL,
                                    CCDATA.VALOR_ATRASADAS,
                                    CCDATA.VALOR_SUSPENDIDAS,
                                    CCDATA.VALOR_RETROACTIVO,
                                    CCDATA.VALOR_FALLO,
                                    VD.BASICO,
                                    P.MESADAFECHAEFECTIVA,
                                    P.IDENTIFICADOR,
                                    CASE WHEN P.ENLACEPRINCIPAL IS NULL 
                                        THEN P.MESADAFECHASTATUS
                                    ELSE PEP.MESADAFECHASTATUS END,
                                    CASE WHEN P.ENLACEPRINCIPAL IS NULL
                                        THEN P.FECHASTATUS
                                    ELSE PEP.FECHASTATUS END,
                                    CASE WHEN P.ENLACEPRINCIPAL IS NULL
                                        THEN P.IDENTIFICADOR
                                    ELSE PEP.IDENTIFICADOR END,
                                    CASE WHEN P.ENLACEPRINCIPAL IS NULL
                                        THEN P.CODPRESTACION
                                    ELSE PEP.CODPRESTACION END,
                                    P.FECHARESOLUCION
                                    ORDER BY V.NUMVINCULACION ASC";
                        // Parameters are taken by position in the request XML: the first Param is
                        // the payroll code and the second is the cost-centre prefix. Each value
                        // stays a string unless its TipoDato is F.
                        Motor.ValorParam(comSQL, "CodNomina", this.ResultadoParametro(0));
                        Motor.ValorParam(comSQL, "CodCentroCosto", this.ResultadoParametro(1));
                        comSQL.Connection = cnBD;

                        // Rows arrive ordered by NUMVINCULACION. A pension with several M14
                        // concepts produces several consecutive lines, one per concept.
                        using (IDataReader drDatos = comSQL.ExecuteReader())
                        {
                            while (drDatos.Read())
                            {
                                // Empties the buffer in place before the row's fields are
                                // appended, which has the same effect as Clear in the header loop.
                                sbLinea.Remove(0, sbLinea.Length);
                                // The reader indexer returns DBNull rather than null for SQL NULL,
                                // so the ?. never short-circuits. DBNull.ToString gives an empty
                                // string, so a null column becomes an empty field between two
                                // commas.
                                sbLinea.Append(drDatos["NUMVINCULACION"]?.ToString() + sDelimitador);
                                sbLinea.Append(drDatos["TIPO_PENSIONADO"]?.ToString() + sDelimitador);
                                sbLinea.Append(drDatos["TIPO_DOCUMENTO_PENSIONADO"]?.ToString() + sDelimitador);
                                sbLinea.Append(drDatos["DOCUMENTO_PENSIONADO"]?.ToString() + sDelimitador);
                                sbLinea.Append(drDatos["NOMBRE_PENSIONADO"]?.ToString() + sDelimitador);
                                sbLinea.Append(drDatos["TIPO_DOCUMENTO_BENEFICIARIO"]?.ToString() + sDelimitador);
                                sbLinea.Append(drDatos["DOCUMENTO_BENEFICIARIO"]?.ToString() + sDelimitador);
                                sbLinea.Append(drDatos["NOMBRE_BENEFICIARIO"]?.ToString() + sDelimitador);
                                sbLinea.Append(drDatos["CODIGO_PENSION"]?.ToString() + sDelimitador);
                                sbLinea.Append(drDatos["CODIGO_PRESTACION"]?.ToString() + sDelimitador);
                                sbLinea.Append(drDatos["CONCEPTO"]?.ToString() + sDelimitador);
                                sbLinea.Append(drDatos["VALOR_NORMAL"]?.ToString() + sDelimitador);
                                sbLinea.Append(drDatos["VALOR_ATRASADAS"]?.ToString() + sDelimitador);
                                sbLinea.Append(drDatos["VALOR_SUSPENDIDAS"]?.ToString() + sDelimitador);
                                sbLinea.Append(drDatos["VALOR_RETROACTIVO"]?.ToString() + sDelimitador);
                                sbLinea.Append(drDatos["VALOR_FALLO"]?.ToString() + sDelimitador);
                                sbLinea.Append(drDatos["MESADA_ACTUAL"]?.ToString() + sDelimitador);
                                sbLinea.Append(drDatos["MESADA_EFECTIVA"]?.ToString() + sDelimitador);
                                sbLinea.Append(drDatos["MESADASTATUS"]?.ToString() + sDelimitador);
                                sbLinea.Append(drDatos["IDENTIFICADOR"]?.ToString() + sDelimitador);
                                sbLinea.Append(drDatos["FECHASTATUS"]?.ToString() + sDelimitador);
                                sbLinea.Append(drDatos["IDENTIFICADOR_STATUS"]?.ToString() + sDelimitador);
                                sbLinea.Append(drDatos["CODIGO_PRESTACION_STATUS"]?.ToString() + sDelimitador);
                                // The last field gets no trailing delimiter, so each line has 24
                                // fields and 23 commas, matching the header.
                                sbLinea.Append(drDatos["FECHARESOLUCION"]);
                                // The replacement returns a StringBuilder that is reassigned to
                                // sbLinea, so the loop's next Remove call works on whatever
                                // instance it returned.
                                if (bCterEspeciales) sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                prcHerramientas.GenerarNodoGuia(drDatos);
                                prcHerramientas.EscribirLinea(sbLinea, true, false, 0L);
                            }
                        }
                    }
                }

                // Runs only after both readers and the connection have been disposed. The file is
                // finished first, then stored against the request as TXT, and only then is the
                // request marked finished, so a failure in either earlier step leaves the request
                // in the error state set by the catch.
                prcHerramientas.TerminarGeneracionArchivo();
                prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");

            }

            catch (Exception e)
            {
                // Any failure, including missing or unparsable parameters from ResultadoParametro,
                // ends up here. The full exception text, with its stack trace, is saved as the
                // request's state message.
                UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // Close is called only when the connection is still reported open at this point.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }

        }

        #endregion

        /// <summary>
        /// Must be called before Ejecutar, because it supplies sParamXML, CodPeticion and the two
        /// flags that Ejecutar reads. It also builds a new PeticionBD and moves the request to the
        /// in-process state with the message Iniciando....
        /// </summary>
        public void Inicializar(String ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            // The two flag fields read by Ejecutar are set from the method arguments here.
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Returns the value of the Param at position iIndex in the request XML, which must have
        /// the shape PeticionReporte/Params/Param with Cod, TipoDato and Valor children. When
        /// TipoDato is F, Valor is parsed as a date in yyyy/MM/dd format; any other type returns
        /// Valor's text unchanged. The XML is parsed again on every call. A missing node causes a
        /// NullReferenceException, and a non-numeric Cod makes Decimal.Parse throw; either one
        /// stops Ejecutar and goes through its catch.
        /// </summary>
        private Object ResultadoParametro(int iIndex)
        {
            decimal lCod;
            Object oValor;
            String sTipoDato;

            XmlDocument doc = new XmlDocument();
            // With no resolver set, LoadXml does not fetch external DTDs or entities named in the
            // parameter XML.
            doc.XmlResolver = null;
            doc.LoadXml(this.sParamXML);
            XmlNode xNodoPeticion = doc.GetElementsByTagName("PeticionReporte")[0];
            // iIndex counts from 0 among the Param children of the first Params element. An index
            // past the end returns null rather than throwing, so the failure shows up on the next
            // line.
            XmlNode xParam = xNodoPeticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod must parse as a decimal even though its value is not used afterwards, so a
            // non-numeric Cod still makes the request fail.
            lCod = Decimal.Parse(xParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = xParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // The comparison is exact and case-sensitive: only an uppercase F selects the date
            // path.
            if (sTipoDato == "F")
                oValor = DateTime.ParseExact(xParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = xParam.SelectSingleNode("Valor").InnerText.ToString();

            return oValor;
        }

    }
}
