/*
 * Builds a semicolon-separated CSV report of payroll liquidation lines for one report request.
 * Inicializar stores the request's XML parameters, code and flags and marks the request as in
 * process, so it must run before Ejecutar. Ejecutar opens a connection and runs one UNION ALL
 * query covering periodic and occasional novelties. It binds three values that ResultadoParametro
 * reads by position from the XML, then writes through HerramientasReportes a header, one line per
 * row and a totals line. Finally it stores the file and marks the request finished; any exception
 * marks the request as Error with the exception text instead.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Modelo;
using EvbeLio.HG.Modelo;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos, so a caller drives it as Inicializar followed by Ejecutar. The
    /// state passed to Inicializar lives in fields that Ejecutar and ResultadoParametro read later.
    /// </summary>
    public class ReporteIntegridadSAP : BaseBD, IArchivosPLanos
    {


        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Assigned by the using statement in Ejecutar, so the finally block can still reach it
        /// after the using scope ends.
        /// </summary>
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        /// <summary>
        /// Request code used for every state change and when storing the file; it stays zero until
        /// Inicializar sets it.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, each data line passes through ReemplazarCaracteresEspeciales before it is
        /// written.
        /// </summary>
        private Boolean bCterEspeciales;
        private Boolean bArchivoBase;
        private UtilRptBD Util;
        /// <summary>
        /// Holds the raw request XML and starts empty. If Ejecutar runs before Inicializar, LoadXml
        /// fails on the empty string and the catch block marks the request as Error.
        /// </summary>
        string sParamXML = "";

        /// <summary>
        /// Helpers are built from the same Motor as the base class; the connection is not created
        /// here but anew on each Ejecutar.
        /// </summary>
        public ReporteIntegridadSAP(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Ignores its argument and runs the parameterless overload, so the report can be started
        /// through a single-object callback signature.
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {

            // sCaso and sTipoReporte are only passed to inicializarGeneracionArchivo.
            string sCaso = "ReporteIntegridadSAP";
            //	Tipo del reporte
            string sTipoReporte = "LIQUIDACION_TCL";
            StringBuilder SQL = new StringBuilder();
            string del = ";";
            // Running totals for the footer line: TOTAL sums column 7 (VALORTOTAL), SaldoMes
            // column 11, DescMes column 12 and TOTALC column 13 (SALDO_FINAL).
            decimal SaldoMes;
            decimal DescMes;
            decimal TOTAL;
            decimal TOTALC;

            try
            {
                SaldoMes = new decimal();
                DescMes = new decimal();
                TOTAL = new decimal();
                TOTALC = new decimal();


            // inicializarGeneracionArchivo must run before any EscribirLinea call, and the header
            // must be written before the data rows.
            using (cnBD = Motor.CrearConnection())
            {
                cnBD.Open();

                //	Inicializar la generación del archivo
                prcHerramientas.inicializarGeneracionArchivo(sCaso, sTipoReporte, bArchivoBase);

                //	Consulta Principal
                using (IDbCommand cm = Motor.CrearCommand())
            {
                #region " Sql "

                // Column order matters because the reader uses indexes: 0 document, 1 name, 2
                // account, 3 payroll, 4 concept code, 5 concept, 6 start date, 7 total value, 8
                // paid, 9 pending, 10 total instalments, 11 month balance, 12 month discount, 13
                // final balance. The date is formatted dd-mm-yyyy on both engines (style 105 or
                // TO_CHAR), and VALORTOTAL falls back to VALOR when it is null.
                cm.CommandText = " SELECT\r\n" +
                                                        "EV.NUMDOCUMENTO,\r\n" +
                                                        "EV.EMPLEADO,\r\n" +
                                                        "CCO.CODCUENTA,\r\n" +
                                                        "L.CODNOMINA,\r\n" +
                                                        "C.CODCONCEPTO,\r\n" +
                                                        "C.CONCEPTO,\r\n" +
                                                        (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "CONVERT(VARCHAR, NP.FECHAINI, 105) " : "TO_CHAR(NP.FECHAINI,'dd-MM-yyyy')") + " FECHAINI,\r\n" +
                                                        "(CASE WHEN L.VALORTOTAL IS NOT NULL THEN L.VALORTOTAL ELSE L.VALOR END ) VALORTOTAL,"
                                                        ;

                // On SQL Server, CUOTAS is split around the text 'de'. For "3 de 12", CHARINDEX
                // returns 3, SUBSTRING(s,0,3) yields "3 " and trims to "3" for C_CANCELADAS. The
                // text after 'de' trims to "12" for C_TOTALES, and C_PENDIENTES is 12-3=9. An
                // empty CUOTAS gives 0 for all three. The Oracle branch builds the same three
                // column names with SUBSTR and INSTR.
                if (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer)
                    cm.CommandText += " (CASE WHEN LV.CUOTAS != '' THEN LTRIM(RTRIM(SUBSTRING(LV.CUOTAS,0,(SELECT CHARINDEX('de', LV.CUOTAS))))) ELSE 0 END) C_CANCELADAS,\r\n" +
                                           "(CASE WHEN LV.CUOTAS != '' THEN CONVERT(NUMERIC, LTRIM(RTRIM(SUBSTRING(LV.CUOTAS, (SELECT CHARINDEX('de', LV.CUOTAS) + 2), LEN(LV.CUOTAS))))) - CONVERT(NUMERIC, LTRIM(RTRIM(SUBSTRING(LV.CUOTAS, 0, (SELECT CHARINDEX('de', LV.CUOTAS)))))) ELSE 0 END) C_PENDIENTES,\r\n" +
                                           "(CASE WHEN LV.CUOTAS != '' THEN LTRIM(RTRIM(SUBSTRING(LV.CUOTAS, (SELECT CHARINDEX('de', LV.CUOTAS)+2),LEN(LV.CUOTAS)))) ELSE 0 END) C_TOTALES,";
                else
                    cm.CommandText += " (CASE WHEN LV.CUOTAS != '' THEN TO_NUMBER(TRIM(SUBSTR(LV.CUOTAS,0,(SELECT INSTR(LV.CUOTAS,'de',1) from dual)))) ELSE 0 END) C_CANCELADAS,\r\n" +
                                           "(CASE WHEN LV.CUOTAS != '' THEN TO_NUMBER(TRIM(SUBSTR(LV.CUOTAS,0,(SELECT INSTR(LV.CUOTAS,'de',1) from dual))))-TO_NUMBER(TRIM(SUBSTR(LV.CUOTAS,0,(SELECT INSTR(LV.CUOTAS,'de',1) from dual)))) ELSE 0 END) C_PENDIENTES,\r\n" +
                                           "(CASE WHEN LV.CUOTAS != '' THEN TO_NUMBER(TRIM(SUBSTR(LV.CUOTAS,0,(SELECT INSTR(LV.CUOTAS,'de',1) from dual)))) ELSE 0 END) C_TOTALES,";

                // Derived values use one example: total 1000, accumulated 300 and value 100 give
                // SALDO_MES 700, DESC_MES 100 and SALDO_FINAL 600. DESC_MES is null when
                // VALORTOTAL is null. Periodic novelties match when L.FECHA falls inside their
                // date range. Filters are the payroll code, the cost-center prefix (parameter
                // concatenated with '%'), and membership of the schema in the schema group.
                // CTACREDITO must also appear in configuration row 6163. That value has its spaces
                // stripped and is wrapped in commas, so ",A,B," LIKE '%,B,%' matches whole entries
                // only.
                cm.CommandText += "     (L.VALORTOTAL-L.VALORACUMULADO) SALDO_MES,\r\n" +
                                                        "(CASE WHEN L.VALORTOTAL IS NOT NULL THEN L.VALOR ELSE NULL END)  DESC_MES,\r\n" +
                                                        "(L.VALORTOTAL-(L.VALORACUMULADO+L.VALOR)) SALDO_FINAL\r\n" +
                                                    "FROM \r\n" +
                                                        "Liquidacion_VEL LV\r\n" +
                                                        "INNER JOIN LIQUIDACION_TCL L ON L.NUMVINCULACION=LV.NUMVINCULACION AND L.CODEMPLEADO=LV.CODEMPLEADO AND L.CODNOMINA=LV.CODNOMINA AND L.CODCONCEPTO=LV.CODCONCEPTO\r\n" +
                                                        "INNER JOIN CUENTACONCEPTO_TCL CCO ON CCO.CODCONCEPTO=L.CODCONCEPTO\r\n" +
                                                        "INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO=L.CODCONCEPTO\r\n" +
                                                        "INNER JOIN EMPLEADO_VIPP EV ON EV.CODEMPLEADO=L.CODEMPLEADO\r\n" +
                                                        "INNER JOIN NOVPERIODICA_TCL NP ON NP.NUMVINCULACION=L.NUMVINCULACION AND NP.CODCONCEPTO=L.CODCONCEPTO AND L.FECHA BETWEEN NP.FECHAINI AND NP.FECHAFIN\r\n" +
                                                        "INNER JOIN CENTROCOSTO_TPP CC ON CC.CODCENTROCOSTO=L.CODCENTROCOSTO\r\n" +
                                                    "WHERE\r\n" +
                                                        "1=1\r\n" +
                                                        "AND L.CODNOMINA= " + Motor.CrearParam(cm, "Liquidacion") + "\r\n" +
                                                   
                                                        "AND (SELECT ',' + REPLACE(CONFIGURACION, ' ', '') + ',' FROM CONFIGURACION_TH WHERE CODCONFIGURACION = 6163) LIKE '%,' + L.CTACREDITO + ',%'\r\n" +
                                                        "AND L.CODCENTROCOSTO LIKE " + Motor.CrearParam(cm, "CentroCosto") + " " + Motor.Sql.Concat() + "'%'\r\n" +
                                                        "AND EXISTS (SELECT '' FROM EsquemaGrupoDet_TCL eg WHERE eg.CodEsquema = l.CodEsquema And eg.CodEsquemaGrupo = " + Motor.CrearParam(cm, "Esquemas") + ")\r\n";

                //	NOVEDADES OCASIONALES
                cm.CommandText += "UNION ALL\r\n" +
                                                    "SELECT\r\n" +
                                                        "EV.NUMDOCUMENTO,\r\n" +
                                                        "EV.EMPLEADO,\r\n" +
                                                        "CCO.CODCUENTA,\r\n" +
                                                        "L.CODNOMINA,\r\n" +
                                                        "C.CODCONCEPTO,\r\n" +
                                                        "C.CONCEPTO,\r\n" +
                                                        (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "CONVERT(VARCHAR, NOC.FECHAOCURRENCIA, 105) " : "TO_CHAR(NOC.FECHAOCURRENCIA,'dd-MM-yyyy')") + " FECHAINI,\r\n" +
                                                        "(CASE WHEN L.VALORTOTAL IS NOT NULL THEN L.VALORTOTAL ELSE L.VALOR END ) VALORTOTAL,"
                                                        ;

                // The second half of the UNION ALL repeats the same columns for occasional
                // novelties, taking its date from FECHAOCURRENCIA. Both halves must keep the same
                // column count and order.
                if (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer)
                    cm.CommandText += " (CASE WHEN LV.CUOTAS != '' THEN LTRIM(RTRIM(SUBSTRING(LV.CUOTAS,0,(SELECT CHARINDEX('de', LV.CUOTAS))))) ELSE 0 END) C_CANCELADAS,\r\n" +
                                           "(CASE WHEN LV.CUOTAS != '' THEN CONVERT(NUMERIC, LTRIM(RTRIM(SUBSTRING(LV.CUOTAS, (SELECT CHARINDEX('de', LV.CUOTAS) + 2), LEN(LV.CUOTAS))))) - CONVERT(NUMERIC, LTRIM(RTRIM(SUBSTRING(LV.CUOTAS, 0, (SELECT CHARINDEX('de', LV.CUOTAS)))))) ELSE 0 END) C_PENDIENTES,\r\n" +
                                           "(CASE WHEN LV.CUOTAS != '' THEN LTRIM(RTRIM(SUBSTRING(LV.CUOTAS, (SELECT CHARINDEX('de', LV.CUOTAS)+2),LEN(LV.CUOTAS)))) ELSE 0 END) C_TOTALES,";
                else
                    cm.CommandText += " (CASE WHEN LV.CUOTAS != '' THEN TO_NUMBER(TRIM(SUBSTR(LV.CUOTAS,0,(SELECT INSTR(LV.CUOTAS,'de',1) from dual)))) ELSE 0 END) C_CANCELADAS,\r\n" +
                                           "(CASE WHEN LV.CUOTAS != '' THEN TO_NUMBER(TRIM(SUBSTR(LV.CUOTAS,0,(SELECT INSTR(LV.CUOTAS,'de',1) from dual))))-TO_NUMBER(TRIM(SUBSTR(LV.CUOTAS,0,(SELECT INSTR(LV.CUOTAS,'de',1) from dual)))) ELSE 0 END) C_PENDIENTES,\r\n" +
                                           "(CASE WHEN LV.CUOTAS != '' THEN TO_NUMBER(TRIM(SUBSTR(LV.CUOTAS,0,(SELECT INSTR(LV.CUOTAS,'de',1) from dual)))) ELSE 0 END) C_TOTALES,";

                // Occasional novelties match when FECHALIQUIDACION falls between L.FECHAINI and
                // L.FECHANOMINA. This half uses NombreParam instead of CrearParam, referring by
                // name to the parameters the first half created, so one set of values serves both
                // halves.
                cm.CommandText += "     (L.VALORTOTAL-L.VALORACUMULADO) SALDO_MES,\r\n" +
                                                        "(CASE WHEN L.VALORTOTAL IS NOT NULL THEN L.VALOR ELSE NULL END)  DESC_MES,\r\n" +
                                                        "(L.VALORTOTAL-(L.VALORACUMULADO+L.VALOR)) SALDO_FINAL\r\n" +
                                                    "FROM \r\n" +
                                                        "Liquidacion_VEL LV \r\n" +
                                                        "INNER JOIN LIQUIDACION_TCL L ON L.NUMVINCULACION=LV.NUMVINCULACION AND L.CODEMPLEADO=LV.CODEMPLEADO AND L.CODNOMINA=LV.CODNOMINA AND L.CODCONCEPTO=LV.CODCONCEPTO\r\n" +
                                                        "INNER JOIN CUENTACONCEPTO_TCL CCO ON CCO.CODCONCEPTO=L.CODCONCEPTO\r\n" +
                                                        "INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO=L.CODCONCEPTO\r\n" +     
                                                        "INNER JOIN EMPLEADO_VIPP EV ON EV.CODEMPLEADO=L.CODEMPLEADO\r\n" +
                                                        "INNER JOIN NOVOCASIONAL_TCL NOC ON NOC.NUMVINCULACION=L.NUMVINCULACION AND NOC.CODCONCEPTO=L.CODCONCEPTO AND NOC.FECHALIQUIDACION BETWEEN L.FECHAINI AND L.FECHANOMINA\r\n" +
                                                        "INNER JOIN CENTROCOSTO_TPP CC ON CC.CODCENTROCOSTO=L.CODCENTROCOSTO\r\n" +
                                                    "WHERE\r\n" +
                                                        "1=1\r\n" +
                                                        "AND L.CODNOMINA= " + Motor.NombreParam("Liquidacion") + "\r\n" +
                                               
                                                        "AND (SELECT ',' + REPLACE(CONFIGURACION, ' ', '') + ',' FROM CONFIGURACION_TH WHERE CODCONFIGURACION = 6163) LIKE '%,' + L.CTACREDITO + ',%'\r\n" +
                                                        "AND L.CODCENTROCOSTO LIKE " + Motor.NombreParam("CentroCosto") + " " + Motor.Sql.Concat() + "'%'\r\n" +
                                                        "AND EXISTS (SELECT '' FROM EsquemaGrupoDet_TCL eg WHERE eg.CodEsquema = l.CodEsquema And eg.CodEsquemaGrupo = " + Motor.NombreParam("Esquemas") + ")";

                #endregion
                //	Asignación de parámetros de consulta
                Motor.ValorParam(cm, "Liquidacion", ResultadoParametro(0));
                // Values are taken from the XML Param list by position: the first is the payroll
                // code, the second the schema group and the third the cost-center prefix.
                // Reordering the Params in the request changes which filter receives which value.
                Motor.ValorParam(cm, "Esquemas", ResultadoParametro(1));
                Motor.ValorParam(cm, "CentroCosto", ResultadoParametro(2));

                //	Referenciar a la conexión
                cm.Connection = cnBD;
                // SQL is the line buffer for the output file, not query text; it is cleared before
                // each line.
                SQL.Clear();
                // The header has 14 titles. Each data row writes 13 values, each followed by the
                // separator, so the Status column stays empty. Pending comes before paid here,
                // matching the order columns 9 and 8 are written below.
                SQL.Append("Cedula del empleado" + del + "Nombre del empleado" + del + "Cuenta Contable" + del + "Nomina" + del + "Concepto de Nomina" + del + "Fecha Inicial" + del + "Valor Original prestamo o novedad" + del + "N. Cuotas Pendientes" + del + "N. Cuotas Canceladas" + del + "Total Cuotas" + del + "Saldo del Mes" + del + "Dscto del Mes" + del + "Saldo Final" + del + "Status");

                //	Escribir la linea del encabezado
                prcHerramientas.EscribirLinea(SQL, true, false, 0);

                //	Ejecutar la consulta
                using (IDataReader RegistrosSQL = cm.ExecuteReader())
                {
                    // Scratch value reused for each numeric column that is written truncated.
                    decimal TOTALVALOR;
                    TOTALVALOR = new decimal();
                    while (RegistrosSQL.Read())
                    {
                        SQL.Clear();
                        // An empty string, which is what a null column gives through ToString,
                        // counts as 0. Otherwise decimal.Parse uses the current culture, and a
                        // value it cannot parse raises an exception that ends the report in the
                        // Error state.
                        TOTAL += RegistrosSQL.GetValue(7).ToString() != "" ? decimal.Parse(RegistrosSQL.GetValue(7).ToString()) : 0;
                        SaldoMes += RegistrosSQL.GetValue(11).ToString() != "" ? decimal.Parse(RegistrosSQL.GetValue(11).ToString()) : 0;
                        DescMes += RegistrosSQL.GetValue(12).ToString() != "" ? decimal.Parse(RegistrosSQL.GetValue(12).ToString()) : 0;
                        TOTALC += RegistrosSQL.GetValue(13).ToString() != "" ? decimal.Parse(RegistrosSQL.GetValue(13).ToString()) : 0;
                        SQL.Append(RegistrosSQL.GetValue(0).ToString() + del);
                        SQL.Append(RegistrosSQL.GetValue(1).ToString() + del);
                        SQL.Append(RegistrosSQL.GetValue(2).ToString() + del);
                        SQL.Append(RegistrosSQL.GetValue(3).ToString() + del);
                        // Concept code and name share one field, for example "105 - name".
                        SQL.Append(RegistrosSQL.GetValue(4).ToString() + " - " + RegistrosSQL.GetValue(5).ToString() + del);
                        SQL.Append(RegistrosSQL.GetValue(6).ToString() + del);
                        TOTALVALOR = RegistrosSQL.GetValue(7).ToString() != "" ? decimal.Parse(RegistrosSQL.GetValue(7).ToString()) : 0;
                        // Truncate drops the fraction without rounding, so 1234.99 is written as
                        // 1234. The footer totals keep full precision instead.
                        SQL.Append(decimal.Truncate(TOTALVALOR).ToString() + del);
                        // Column 9 (pending) is written before column 8 (paid) to match the header
                        // order.
                        SQL.Append(RegistrosSQL.GetValue(9).ToString() + del);
                        SQL.Append(RegistrosSQL.GetValue(8).ToString() + del);
                        SQL.Append(RegistrosSQL.GetValue(10).ToString() + del);
                        TOTALVALOR = RegistrosSQL.GetValue(11).ToString() != "" ? decimal.Parse(RegistrosSQL.GetValue(11).ToString()) : 0;
                        SQL.Append(decimal.Truncate(TOTALVALOR).ToString() + del);
                        TOTALVALOR = RegistrosSQL.GetValue(12).ToString() != "" ? decimal.Parse(RegistrosSQL.GetValue(12).ToString()) : 0;
                        SQL.Append(decimal.Truncate(TOTALVALOR).ToString() + del);
                        TOTALVALOR = RegistrosSQL.GetValue(13).ToString() != "" ? decimal.Parse(RegistrosSQL.GetValue(13).ToString()) : 0;
                        SQL.Append(decimal.Truncate(TOTALVALOR).ToString() + del);
                        // The helper returns the builder, so the result is reassigned to SQL
                        // before writing.
                        if (bCterEspeciales == true)
                            SQL = prcHerramientas.ReemplazarCaracteresEspeciales(SQL);
                        // The current reader row is passed to GenerarNodoGuia before its line is
                        // written.
                        prcHerramientas.GenerarNodoGuia(RegistrosSQL);
                        prcHerramientas.EscribirLinea(SQL, true, false, 0);
                    }
                }
            }

                SQL.Clear();
                // Splitting this footer on ';' puts "Total" in field 1 and TOTAL in field 6, under
                // the original value. SaldoMes, DescMes and TOTALC land in fields 10, 11 and 12,
                // under the balance and discount columns. Each is formatted to three decimals, for
                // example 1234.5 becomes "1234.500".
                SQL.Append(((del + "Total" + del + del) + del + del + del + TOTAL.ToString("0.000") + del) + del + del + del + SaldoMes.ToString("0.000") + del + DescMes.ToString("0.000") + del + TOTALC.ToString("0.000") + del);
                prcHerramientas.EscribirLinea(SQL, true, false, 0);



                // The file is closed before InsertarArchivoPlano stores it as CSV under
                // CodPeticion, and the request is marked Terminado only after both succeed.
                prcHerramientas.TerminarGeneracionArchivo();
                prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "CSV", null);
                bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Terminado, "Archivo Terminado");
            }
            }
            catch (Exception ex)
            {
                // The exception is logged and recorded on the request but not rethrown, so the
                // caller returns normally in either case.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // The using block has already disposed the connection on the normal path; this
                // check covers a null field and avoids closing a connection that is not open.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                cnBD.Close();
            }
        }

        /// <summary>
        /// Must be called before Ejecutar. It replaces the PeticionBD created in the constructor
        /// and immediately moves the request to Proceso with "Iniciando...".
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            this.sParamXML = ParamXML;
            this.CodPeticion = pCodPeticion;
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(pCodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Iniciando...");
        }

        

        /// <summary>
        /// Parses sParamXML again on every call and takes the first PeticionReporte element, then
        /// its Params/Param child at iIndex. A missing element or an out-of-range index raises an
        /// exception, which Ejecutar turns into the Error state.
        /// </summary>
        object ResultadoParametro(int iIndex)
        {
            decimal decCod;
            Object o;
            string tipoDato;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(sParamXML);
            XmlNode ParamNodes = doc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode ParamParams = ParamNodes.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must hold a number; otherwise decimal.Parse throws.
            decCod = decimal.Parse(ParamParams.SelectSingleNode("Cod").InnerText);
            tipoDato = ParamParams.SelectSingleNode("TipoDato").InnerText.ToString();
            // Only the exact value "F" is treated as a date, parsed strictly in yyyy/MM/dd format.
            // Every other type is returned as the raw Valor text.
            if (tipoDato == "F")
                o = DateTime.ParseExact(ParamParams.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                o = ParamParams.SelectSingleNode("Valor").InnerText.ToString();

            return o;
        }
    }
}
