/*
 * Generates a semicolon-separated TXT report of payroll values per employee and concept, with one
 * column per month found in the requested date range. Ejecutar reads five parameters from the
 * request XML, opens a connection and calls Encabezado. Encabezado queries the distinct months,
 * stores them in sMeses and sMesesSql, and writes the header line. Detalle then pivots liquidation
 * values into those month columns and writes one line per result row, so Encabezado must run
 * first. The file is closed and attached only when at least one detail row was written; the
 * request is marked Terminado either way, or Error on an exception.
 */
using System;
using System.Text;
using System.Xml;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    public class HistorialNominaPorEmpleado : BaseBD, IArchivosPLanos
    {
        private string sNombreClase;
        private string sModulo;
        private string sEspacioNombres;

        private string sParamXML = "";
        private long CodPeticion;
        private bool bCterEspeciales;
        private bool bArchivoBase;

        /// <summary>
        /// Counts detail rows for this instance. Ejecutar closes and attaches the file only when
        /// the count is above zero, and Detalle uses it for progress messages.
        /// </summary>
        private decimal dFila = 0;

        public long Posicion = 0;
        /// <summary>
        /// Column separator that Ejecutar passes to both Encabezado and Detalle.
        /// </summary>
        public string sSeparador = ";";
        /// <summary>
        /// Month keys from Encabezado as a single-quoted comma list for the Oracle pivot; sMesesSql
        /// holds the same keys in square brackets for SQL Server. For months X and Y they become
        /// 'X','Y' and [X],[Y]. Neither list is reset, so a second Encabezado call on the same
        /// instance appends to them.
        /// </summary>
        public string sMeses = "";
        public string sMesesSql = "";

        /// <summary>
        /// Shared line buffer. Ejecutar creates it, Encabezado appends the header to it without
        /// clearing, and Detalle clears it before each row.
        /// </summary>
        private StringBuilder sbLinea;
        private PeticionBD bdPeticion;
        private PeticionReporte oPeticionReporte;
        private HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        private IDbCommand dcDetalle;
        private IDataReader drDetalle;
        private IDbCommand dcEncabezado;
        private IDataReader drEncabezado;
        private UtilHG Funcion;
        private UtilRptBD Util;

        public HistorialNominaPorEmpleado(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Stores the request context used by Ejecutar and ResultadoParametro, replaces the
        /// constructor's PeticionBD and marks the request Proceso; it must run before Ejecutar.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Reparses sParamXML on each call and returns the Valor of the zero-based Param iIndex: a
        /// DateTime for type F read as yyyy/MM/dd, otherwise the text; an index past the last Param
        /// ends in NullReferenceException.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object oValor;
            string sTipoDato;

            XmlDocument xDoc = new XmlDocument();

            xDoc.LoadXml(sParamXML);
            XmlNode xNodePeticion = xDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xNodeParam = xNodePeticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            iCod = decimal.Parse(xNodeParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = xNodeParam.SelectSingleNode("TipoDato").InnerText.ToString();

            if (sTipoDato == "F")
                oValor = DateTime.ParseExact(xNodeParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = xNodeParam.SelectSingleNode("Valor").InnerText.ToString();

            return oValor;
        }

        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Output file name and module are fixed to the report name; all work happens inside one
        /// connection.
        /// </summary>
        public void Ejecutar()
        {
            string sNombreClaseArchivo = "HistorialNominaPorEmpleado";
            string sModuloArchivo = "HistorialNominaPorEmpleado";

            // Recepcion de los parametros
            string CodEmpleadoIni = ResultadoParametro(0).ToString();
            // These parameter reads sit outside the try block, so malformed XML or an unparsable
            // date propagates out of Ejecutar instead of setting the Error state.
            string CodEmpleadoFin = ResultadoParametro(1).ToString();
            // DateTime.Parse works on the text form of the value. A type F value arrives as a
            // DateTime, is turned into a string with the current culture and is parsed back with
            // that same culture.
            DateTime FechaIni = DateTime.Parse(ResultadoParametro(2).ToString());
            DateTime FechaFin = DateTime.Parse(ResultadoParametro(3).ToString());
            // Detalle compares EstadoVinculacion with the employment status, and the value 9
            // disables that filter.
            string EstadoVinculacion = ResultadoParametro(4).ToString();

            using (cnBD = Motor.CrearConnection())
            {
                // The generation file is opened before the connection opens and before the try.
                prcHerramientas.inicializarGeneracionArchivo(sNombreClaseArchivo, sModuloArchivo, bArchivoBase);
                sbLinea = new StringBuilder();
                try
                {
                    cnBD.Open();

                    // Encabezado must come first: it fills sMeses and sMesesSql, which Detalle
                    // concatenates into its pivot column list.
                    Encabezado(cnBD, Posicion, FechaIni, FechaFin, sSeparador);
                    Detalle(
                        cnBD
                        , Posicion
                        , CodEmpleadoIni
                        , CodEmpleadoFin
                        , FechaIni
                        , FechaFin
                        , EstadoVinculacion
                        , sSeparador
                        );

                    // With no detail rows, the file is neither closed nor attached, but the
                    // request is still marked Terminado.
                    if (dFila > 0)
                    {
                        prcHerramientas.TerminarGeneracionArchivo();
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    }

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
                catch (Exception ex)
                {
                    UtilHG.EventoCatch(ex);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
                }
                finally
                {
                    // Closes the connection explicitly while still open; the using block then
                    // disposes it.
                    if (cnBD.State == ConnectionState.Open)
                        cnBD.Close();
                }
            }
        }

        /// <summary>
        /// Writes one line: optionally replaces special characters, registers dr with
        /// GenerarNodoGuia, then hands the buffer to HerramientasReportes.EscribirLinea with the
        /// given line-break and reserve flags.
        /// </summary>
        public void EscribirLinea(StringBuilder sbLinea, long Posicion, IDataReader dr, bool SaltoLineaFinal = true, bool LLenarReserva = true)
        {
            if (bCterEspeciales)
                sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

            prcHerramientas.GenerarNodoGuia(dr);
            Posicion = prcHerramientas.EscribirLinea(sbLinea, SaltoLineaFinal, LLenarReserva, Posicion);
        }

        /// <summary>
        /// Overwrites reserved slot id with Cadena fitted to exactly Posicion characters. Zeros are
        /// added on the left when the value is short, and Substring keeps the leftmost Posicion
        /// characters when it is long. Option 1 first parses Cadena as a decimal in the current
        /// culture and drops the fraction: 123.9 at width 6 gives 000123, and 1234567 at width 5
        /// gives 12345. Option 2 fits the text as is; other options do nothing.
        /// </summary>
        public void EspaciosReservados(int opcion, long id, string Cadena, int Posicion)
        {
            switch (opcion)
            {
                case 1:
                    // A negative value keeps its sign inside the padding, so -5.7 at width 5
                    // becomes 000-5.
                    prcHerramientas.SobreEscribir(id, Math.Truncate(decimal.Parse(Cadena)).ToString().PadLeft(Posicion, '0').Substring(0, Posicion));
                    break;
                case 2:
                    prcHerramientas.SobreEscribir(id, Cadena.PadLeft(Posicion, '0').Substring(0, Posicion));
                    break;
            }
        }

        public void Encabezado(IDbConnection cnBD,
            long Posicion,
            DateTime FechaIni,
            DateTime FechaFin,
            string sSeparador)
        {
            using (dcEncabezado = Motor.CrearCommand(cnBD))
            {
                // Selects each distinct month in the range as a six-character YYYYMM key. On SQL
                // Server the date is converted with style 112 (yyyymmdd) and cut to its first six
                // characters; elsewhere it is formatted YYYYMM. Both range ends are bound as
                // parameters.
                dcEncabezado.CommandText = @"SELECT DISTINCT " + Motor.Sql.SubStr(Motor.Sql.ConvCharConFormato
                    ("LB2.FECHAINI"
                    , Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "112" : "YYYYMM")
                    , 1, "6") + @" AS MES1 FROM LIQUIDACIONBASE_TCL LB2 WHERE LB2.FECHAINI BETWEEN " + Motor.CrearParam(dcEncabezado, "FECHAINI") + " AND " + Motor.CrearParam(dcEncabezado, "FECHAFIN") + @"
                                              GROUP BY " + Motor.Sql.SubStr(Motor.Sql.ConvCharConFormato
                        ("LB2.FECHAINI"
                        , Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "112" : "YYYYMM")
                        , 1, "6") + @"
                                              ORDER BY MES1";

                Motor.ValorParam(dcEncabezado, "FECHAINI", FechaIni);
                Motor.ValorParam(dcEncabezado, "FECHAFIN", FechaFin);

                using (drEncabezado = dcEncabezado.ExecuteReader())
                {
                    while (drEncabezado.Read())
                    {
                        // Each key is appended with a trailing comma, which the two checks below
                        // strip once the loop ends.
                        sMeses = sMeses + "'" + drEncabezado["MES1"].ToString() + "',";
                        sMesesSql = sMesesSql + "[" + drEncabezado["MES1"].ToString() + "],";
                    }
                    if (sMeses.Length > 0 && sMeses.ToString().Substring(sMeses.Length - 1, 1).Equals(",")) { sMeses = sMeses.ToString().Substring(0, sMeses.Length - 1); }
                    if (sMesesSql.Length > 0 && sMesesSql.ToString().Substring(sMesesSql.Length - 1, 1).Equals(",")) { sMesesSql = sMesesSql.ToString().Substring(0, sMesesSql.Length - 1); }
                }

                // The list matching the database type supplies the header month names. If no month
                // was found, splitting the empty string yields one empty element, which gives one
                // empty month column.
                string[] sMesesArreglo = Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle) ? sMeses.Split(',') : sMesesSql.Split(',');

                // Eight fixed columns, in the same order as the first eight fields Detalle writes
                // for each row.
                sbLinea.Append("NUMDOCUMENTO" + sSeparador);
                sbLinea.Append("NOMBRE" + sSeparador);
                sbLinea.Append("FECHAINGRESO" + sSeparador);
                sbLinea.Append("CENTROCOSTO" + sSeparador);
                sbLinea.Append("CIUDAD" + sSeparador);
                sbLinea.Append("ESTADO" + sSeparador);
                sbLinea.Append("CODCONCEPTO" + sSeparador);
                sbLinea.Append("CONCEPTO" + sSeparador);

                for (int i = 0; i < sMesesArreglo.Length; i++)
                {
                    // Quotes or brackets are replaced by spaces rather than removed, so each month
                    // header has a leading and a trailing space. Every column, the last included,
                    // is followed by the separator.
                    sbLinea.Append((Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle) ? sMesesArreglo[i].Replace('\'', ' ') : sMesesArreglo[i].Replace('[', ' ').Replace(']', ' ')) + sSeparador);
                }

                // Written with a line break and without the reserve fill flag.
                EscribirLinea(sbLinea, Posicion, drEncabezado, true, false);
            }
        }

        public void Detalle(
            IDbConnection cnBD,
            long Posicion,
            string CodEmpleadoIni,
            string CodEmpleadoFin,
            DateTime FechaIni,
            DateTime FechaFin,
            string EstadoVinculacion,
            string sSeparador)
        {
            using (dcDetalle = Motor.CrearCommand(cnBD))
            {
                // The TEMPORAL CTE joins liquidation values to the employment detail picked by the
                // highest NUMVINCULACION and VINCULACIONDET per employee, among register types 1
                // or 2. It keeps concepts of type I, D or N from payrolls whose base start date
                // lies in the range, and employees between the two codes. It also keeps only the
                // requested status unless that status is 9. The outer query pivots VALOR into one
                // summed column per month key and orders by NUMDOCUMENTO, the first column.
                dcDetalle.CommandText = @"WITH 
                                            TEMPORAL 
                                            AS(
                                                SELECT E.NUMDOCUMENTO,E.EMPLEADO NOMBRE, " + Motor.Sql.ConvDate("V.FECHAINGRESOEMPRESA") + @" FECHAINGRESO, CC.CENTROCOSTO,CI.CIUDAD, V.CODVINCULACIONESTADO, C.CODCONCEPTO, C.CONCEPTO," + Motor.Sql.SubStr(Motor.Sql.ConvCharConFormato
                    ("LB.FECHAINI"
                    , Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "112" : "YYYYMM")
                    , 1, "6") + @" MES,L.VALOR
                                                FROM LIQUIDACIONBASE_TCL LB  
	                                            INNER JOIN LIQUIDACION_TCL L ON LB.CODNOMINA = L.CODNOMINA 
							                                            AND LB.NUMVINCULACION = L.NUMVINCULACION 
							                                            --AND L.VINCULACIONDET = LB.VINCULACIONDET
	                                            INNER JOIN (SELECT VD2.CODEMPLEADO, MAX(VD2.NUMVINCULACION) NUMVINCULACION, MAX(VD2.VINCULACIONDET) VINCULACIONDET FROM VINCULACIONDET_TPP VD2 WHERE 1=1 AND VD2.TIPOREG IN (1,2) AND VD2.FECHAINI IS NOT NULL GROUP BY VD2.CODEMPLEADO) VDM ON VDM.CODEMPLEADO=L.CODEMPLEADO
	                                            INNER JOIN VINCULACIONDET_TPP VD ON VD.CODEMPLEADO = VDM.CODEMPLEADO AND VD.NUMVINCULACION=VDM.NUMVINCULACION AND VD.VINCULACIONDET=VDM.VINCULACIONDET
	                                            INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION = VD.NUMVINCULACION
	                                            INNER JOIN EMPLEADO_VIPP E ON E.CODEMPLEADO = V.CODEMPLEADO
	                                            INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO = L.CODCONCEPTO 
	                                            INNER JOIN CENTROCOSTO_TPP CC ON CC.CODCENTROCOSTO = VD.CODCENTROCOSTO
                                                INNER JOIN CIUDAD_TH CI ON CI.CODCIUDAD=VD.CODCIUDADUBICACIONLABORAL
	                                            WHERE L.TIPOCONCEPTO IN ('I','D','N')
	                                            AND LB.CODNOMINA IN (SELECT DISTINCT CODNOMINA 
		                                            FROM LIQUIDACIONBASE_TCL LB2 
		                                            WHERE LB2.FECHAINI BETWEEN " + Motor.CrearParam(dcDetalle, "FECHAINI") + " AND " + Motor.CrearParam(dcDetalle, "FECHAFIN") + @"
		                                            GROUP BY CODNOMINA) 
	                                            AND (V.CODVINCULACIONESTADO  = " + Motor.CrearParam(dcDetalle, "CODVINCULACIONESTADO") + " OR " + Motor.NombreParam("CODVINCULACIONESTADO") + @" = 9)  	                                            
                                                AND V.CODEMPLEADO BETWEEN " + Motor.CrearParam(dcDetalle, "EMPLEADOINI") + " AND " + Motor.CrearParam(dcDetalle, "EMPLEADOFIN") + @"                                                            
                                            )
                                            SELECT 
                                            GENERAL.* 

                                            FROM (
                                            select  * from TEMPORAL 
                                            pivot 
                                            (
                                                SUM(VALOR) for MES IN  (" + (Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle) ? sMeses : sMesesSql) + @")
                                            ) PIVOTABLE
                                            ) GENERAL

                                            ORDER BY 1";

                // These bind the same date range that Encabezado used, so the pivoted months match
                // the header columns.
                Motor.ValorParam(dcDetalle, "FECHAINI", FechaIni);
                Motor.ValorParam(dcDetalle, "FECHAFIN", FechaFin);
                Motor.ValorParam(dcDetalle, "CODVINCULACIONESTADO", EstadoVinculacion);
                Motor.ValorParam(dcDetalle, "EMPLEADOINI", CodEmpleadoIni);
                Motor.ValorParam(dcDetalle, "EMPLEADOFIN", CodEmpleadoFin);


                using (drDetalle = dcDetalle.ExecuteReader())
                {
                    while (drDetalle.Read())
                    {
                        sbLinea.Clear();

                        dFila++;

                        // Progress is reported on the first row and on every 500th after it, for
                        // example rows 1, 500 and 1000.
                        if (dFila == 1 || dFila % 500 == 0)
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + dFila);
                        

                        // Fields 0 to 7 are the fixed columns, written as text. Field 5, the
                        // status code, goes through Decode with the pairs 1 Activo and 2 Inactivo.
                        sbLinea.Append(drDetalle.GetValue(0).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(1).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(2).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(3).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(4).ToString() + sSeparador);
                        sbLinea.Append(Funcion.Decode(drDetalle.GetValue(5).ToString(), "1", "Activo", "2", "Inactivo") + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(6).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(7).ToString() + sSeparador);

                        for (int i=8; i < drDetalle.FieldCount; i++)
                        {
                            // Fields from 8 onward are the pivoted months. A month with no value
                            // becomes 0, and other sums are rounded to whole numbers with
                            // Math.Round's default to-even rule, so 12.5 gives 12 and 13.5 gives
                            // 14.
                            sbLinea.Append((DBNull.Value.Equals(drDetalle[i]) ? "0" : Math.Round(Convert.ToDecimal(drDetalle[i]),0).ToString()) + sSeparador);
                        }

                        // When requested, special characters are replaced here on the row buffer;
                        // EscribirLinea applies the same replacement under the same flag.
                        if (bCterEspeciales) sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                        EscribirLinea(sbLinea, Posicion, drDetalle, true, false);

                    }
                }
            }
        }

    }
}
