/*
 * Builds a three-sheet Excel workbook of payroll data for a range of months and reports progress
 * through the request state held in bdPeticion. Ejecutar reads the positional report parameters
 * and runs four queries, each on its own connection. The queries fill the company, contributor,
 * concept and payroll lists, and a query that returns no rows leaves its list null. The lists then
 * go to the header and detail writers, one sheet after another; the workbook is saved and
 * registered, and the request is marked finished. A caught exception marks the request as Error,
 * and the finally block closes the connections and disposes and clears the shared helpers.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;

using EvbeLio.CL.Modelo;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.Proceso;
using SpreadsheetLight;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.Rpt.CL
{
    public partial class UgppArchivoV5 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Runs the whole generation in one pass on this instance: load all data, write the
        /// workbook, save it and register it. Exceptions thrown inside the try block are caught and
        /// become an Error state on the request instead of reaching the caller. The finally block
        /// disposes prcHerramientas and bdPeticion and sets them to null, so a second call on the
        /// same instance would find those fields empty unless something sets them again.
        /// </summary>
        public void Ejecutar()
        {
            // One reader variable is shared by the four query blocks. Each using block assigns it
            // a new reader and closes it before the next block starts, so only one reader is live
            // at a time even though all four connections are open.
            IDataReader lector;

            // Every connection is created and opened before the try block begins, and all four are
            // closed in the finally block after the workbook has been written.
            cnBD0 = Motor.CrearConnection();//INFORMACION DE LA EMPRESA
            cnBD1 = Motor.CrearConnection();//INFORMACION DEL APORTANTE
            cnBD2 = Motor.CrearConnection();//FORMULARIO NOMINA CONCEPTOS
            cnBD3 = Motor.CrearConnection();//FORMULARIO NOMINA

            // The four connections stay open for the whole data load and the workbook writing, not
            // only while their own query runs.
            cnBD0.Open();
            cnBD1.Open();
            cnBD2.Open();
            cnBD3.Open();
            try
            {
                // Report parameters are read by position: 0 is the first period, 1 the last
                // period, 2 the scheme group, 3 the procedure group and 4 the cost-centre prefix.
                // Both period values are parsed below as text that starts with a four-digit year
                // followed by a two-digit month.
                string Periodo = ResultadoParametro(0).ToString();
                string PeriodoFin = ResultadoParametro(1).ToString();
                // Entries 6233 and 6234 are read with "S" as the second argument. Their text is
                // pasted unchanged into SQL IN lists in the payroll query: 6233 limits the absence
                // types behind the strike start date, and 6234 limits the labour situations used
                // for the unpaid-leave start date. Each value must therefore be a comma-separated
                // list that is valid SQL in that position.
                string ConfigLisAuMedica = Motor.LeerConfiguracion(6233, "S");
                string ConfigLisAuPPcial = Motor.LeerConfiguracion(6234, "S");

                // Builds the first day of the starting month. The year comes from characters 1 to
                // 4 and the month from characters 5 and 6. Text shorter than four characters falls
                // back to the current year, and text shorter than six falls back to the current
                // month, so a four-character value gives that year with today's month. Non-numeric
                // characters in those positions make Convert.ToInt32 throw, and the request ends
                // in the Error state.
                DateTime PeriodoIni = new DateTime(Periodo.Length >= 4 ? Convert.ToInt32(Periodo.Substring(0, 4)) : DateTime.Now.Year, Periodo.Length >= 6 ? Convert.ToInt32(Periodo.Substring(4, 2)) : DateTime.Now.Month, 1);
                // Parses the ending period the same way. It is kept only as an intermediate value
                // so the next line can move to the end of its month.
                DateTime TempFechaFin = new DateTime(PeriodoFin.Length >= 4 ? Convert.ToInt32(PeriodoFin.Substring(0, 4)) : DateTime.Now.Year, PeriodoFin.Length >= 6 ? Convert.ToInt32(PeriodoFin.Substring(4, 2)) : DateTime.Now.Month, 1);
                // Moves to the last day of the ending month with DaysInMonth, so the range covers
                // every day of that month. An ending month of 02 closes on the 28th, or on the
                // 29th in a leap year, and 04 closes on the 30th. PeriodoIni and PeriodoFin2 bound
                // both the concept query and the payroll query and are passed on to the sheet
                // writers.
                DateTime PeriodoFin2 = new DateTime(TempFechaFin.Year, TempFechaFin.Month, DateTime.DaysInMonth(TempFechaFin.Year, TempFechaFin.Month));

                // Returns the path of the output file. The path is used below to open the workbook
                // with SpreadsheetLight and, after saving, to register the finished file with
                // InsertarArchivo.
                string cArchivo = prcHerramientas.inicializarGeneracionArchivo("UgppArchivoV5", enumTipoArchivo.xlsx);
                #region Carga datos

                #region Carga Datos Empresa
                // Company data: each row of Empresa_tpp becomes one entry in _InfoDatosEmpresa_M.
                // That list is later passed to all three header writers.
                using (IDbCommand cmdEmpresa = Motor.CrearCommand(cnBD0))
                {
                    // The two columns are read by position, so the order nitempresa, empresa must
                    // match the GetString indexes 0 and 1.
                    cmdEmpresa.CommandText = "SELECT nitempresa, empresa  From Empresa_tpp";
                    using (lector = Motor.EjecutarReader(cmdEmpresa))
                    {
                        // Records whether at least one row was read. The same flag pattern is
                        // repeated for each of the four datasets.
                        bool resultSts = false;
                        while (lector.Read())
                        {
                            _InfoDatosEmpresa_M.Add(new InfoDatosEmpresa_M()
                            {
                                #region Campos
                                NitEmpresa = lector.GetString(0),
                                Empresa = lector.GetString(1)
                                #endregion
                            });
                            resultSts = true;
                        }
                        // An empty result replaces the list with null instead of leaving it empty.
                        // Each header writer below then receives null for the company data
                        // whenever Empresa_tpp has no rows.
                        if (!resultSts)
                        {
                            _InfoDatosEmpresa_M = null;
                        }
                    // The reader is closed explicitly and then disposed when the using block ends.
                    // Only after that is lector reassigned for the next query.
                    lector.Close();
                    }
                }
                #endregion
                #region Carga Datos Aportante
                // Contributor data comes only from the legal entity whose CODPERSONAJURIDICA is 1.
                using (IDbCommand cmdAportante = Motor.CrearCommand(cnBD1))
                {
                    // The document type 'NI', the contributor type 1 and the 'NO' in the CREE
                    // column are constants written by the query, not read from tables. ConvChar
                    // turns the numeric nature code and the constant 1 into text so that GetString
                    // can read every column.
                    cmdAportante.CommandText = "SELECT  'NI' TIPODOCUMENTO, P.NITPERSONAJURIDICA NUMERODOCUMENTO,PERSONAJURIDICA RAZONSOCIAL," + Motor.Sql.ConvChar("P.CODNATURALEZAJURIDICA") + " NATURALEZAJURIDICA," + Motor.Sql.ConvChar("1") + " TIPOAPORTANTE,  'NO' CREE    FROM PERSONAJURIDICA_TPP P   WHERE P.CODPERSONAJURIDICA = 1";
                    using (lector = Motor.EjecutarReader(cmdAportante))
                    {
                        bool resultSts = false;
                        while (lector.Read())
                        {
                            // Columns map by position, so the sixth column, aliased CREE, lands in
                            // Sujeto.
                            _InfoDatosAportanteLista.Add(new InfoDatosAportante_M()
                            {
                                #region Campos
                                TipoDocumentoAportante = lector.GetString(0),
                                NumDocumentoAportante = lector.GetString(1),
                                RazonSocial = lector.GetString(2),
                                NaturalezaJuridica = lector.GetString(3),
                                TipoAportante = lector.GetString(4),
                                Sujeto = lector.GetString(5),
                                #endregion
                            });
                            resultSts = true;
                        }
                        // As with the company list, no matching row leaves
                        // _InfoDatosAportanteLista null when it reaches DetalleAporte.
                        if (!resultSts)
                        {
                            _InfoDatosAportanteLista = null;
                        }
                    lector.Close();

                    }
                }
                #endregion
                #region Carga Datos Concepto
                // Selects concepts that had liquidation rows in the range. The inner query links
                // accounts to concepts, concepts to collections that have an active child and an
                // active grandchild collection, and concepts to their liquidations. It then keeps
                // account type 'D', the listed UGPP collection aliases, the date range, procedure
                // group parameter 3, scheme group parameter 2 and the cost-centre prefix.
                // ROW_NUMBER numbers the grouped rows by collection name descending, then by
                // concept code descending. The outer query sorts by that number and returns it as
                // text.
                using (IDbCommand cmdConceptos = Motor.CrearCommand(cnBD2))
                {
                    // TipoPago and Clasificacion are scalar subqueries into aliasnumerodet_th
                    // under UGPPTIPOPAG and UGPPTIPOCLAS, keyed by concept code. SiNulo only
                    // replaces a null output on a matching alias row, turning it into a single
                    // space. When no alias row exists at all, the subquery yields NULL.
                    cmdConceptos.CommandText = " SELECT " + Motor.Sql.ConvChar("TEMP.Fila") + "as NumFila,TEMP.CodConcepto,   TEMP.coleccion as NomConcepto,  TEMP.cuenta as CuentaContable, TEMP.TIPOPAGO TipoPago, " +
                        "  (select " + Motor.Sql.SiNulo("codsalida", "' '") + " from aliasnumerodet_th where codaliasnumero = 'UGPPTIPOCLAS' and codentrada = temp.codconcepto) Clasificacion " +
                        " FROM (        SELECT   distinct(ca.codcuenta)cuenta , co.coleccion    , (select " + Motor.Sql.SiNulo("codsalida", "' '") + "  from aliasnumerodet_th where codaliasnumero = 'UGPPTIPOPAG' and codentrada = cc.codconcepto)  TIPOPAGO, " +
                        "  cc.CodConcepto,  Row_Number() Over (order by CO.coleccion DESC ,cc.codconcepto desc) As Fila " +
                        "       FROM cuentascontables_tcl ca " +
                        "      INNER JOIN cuentaconcepto_tcl ct on ct.codcuenta = ca.codcuenta " +
                        "      INNER JOIN coleccionconcepto_tcl cc on  cc.codconcepto = ct.codconcepto " +
                        "      INNER JOIN Coleccion_th co on cc.codcoleccion = co.codcoleccion " +
                        "      INNER JOIN COLECCION_TH TP ON TP.CODPADRE = CO.CODCOLECCION " +
                        "      INNER JOIN COLECCION_TH TPG ON TPG.CODPADRE = TP.CODCOLECCION " +
                        "      INNER JOIN LIQUIDACION_TCL L ON L.CODCONCEPTO = CT.CODCONCEPTO " +
                        "      INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA = L.CODPROCEDENCIA " +
                        "      INNER JOIN ESQUEMAGRUPODET_TCL GED ON GED.CODESQUEMA = L.CODESQUEMA " +
                        "      WHERE co.COLECCIONALIAS IN('UGPPV2','UGPP01IBC','UGPP02NOIBC','UGPP031INCAP','UGPP032REMLSSP','UGPP033LSSP','UGPP041VACTIEM','UGPP042VACDIVIG','UGPP043VACDI','UGPP03BENAD','UGPPCOMIS','UGPPHORAEXTM','UGPPLIQDEFVACDI','UGPP03OTROPAG','UGPPSALESPEC','UGPPVIATIC') " +
                        "      and l.FECHA between " + Motor.Sql.Fecha(PeriodoIni) + " AND " + Motor.Sql.Fecha(PeriodoFin2) +
                        "       AND GPD.CODGRUPOPROCEDENCIA = " + Motor.Sql.Numero(decimal.Parse(ResultadoParametro(3).ToString())) +
                        "       AND GED.CODESQUEMAGRUPO = " + Motor.Sql.Numero(decimal.Parse(ResultadoParametro(2).ToString())) +
                        "       and L.CODCENTROCOSTO LIKE " + Motor.CrearParam(cmdConceptos, "CentroCosto") + Motor.Sql.Concat() + "'%' " +
                        "      AND   co.ACTIVO = 'S' " +
                        "      AND   TP.ACTIVO = 'S' " +
                        "      AND   TPG.ACTIVO = 'S' " +
                        "      AND   ct.cuentatipo = 'D' " +
                        " group by  ca.codcuenta, CO.COLECCION  ,   cc.CodConcepto " +
                        "      ) TEMP " +
                        "   ORDER BY TEMP.fila ASC";
                    // Only the cost centre goes through a command parameter in this query. The
                    // dates are inlined with Motor.Sql.Fecha, and parameters 2 and 3 are inlined
                    // after decimal.Parse, which throws on text that is not a number. The LIKE
                    // compares against the parameter followed by '%', so a value of 12 matches
                    // cost centres 12, 120 or 12A.
                    Motor.ValorParam(cmdConceptos, "CentroCosto", ResultadoParametro(4).ToString());

                    using (lector = Motor.EjecutarReader(cmdConceptos))
                    {
                        bool resultSts = false;

                        while (lector.Read())
                        {
                            // NumFila arrives as text because the query converts the row number
                            // with ConvChar. The two lookup columns are checked against DBNull
                            // because their subqueries return NULL when no alias row exists for
                            // the concept; in that case they become empty strings.
                            _InfoDatosConceptos_M.Add(new InfoDatosConceptos_M()
                            {
                                #region Campos
                                NumFila = lector.GetString(0),
                                CodConcepto = lector.GetString(1),
                                NomConcepto = lector.GetString(2),
                                CuentaContable = lector.GetString(3),
                                TipoPago = lector.GetValue(4) == DBNull.Value ? string.Empty : lector.GetString(4),
                                Clasificacion = lector.GetValue(5) == DBNull.Value ? string.Empty : lector.GetString(5),
                                #endregion
                            });
                            resultSts = true;
                        }
                        // With no concept rows, _InfoDatosConceptos_M becomes null, and that null
                        // is passed both to DetalleConceptos and to DetalleNomina.
                        if (!resultSts)
                        {
                            _InfoDatosConceptos_M = null;
                        }
                    lector.Close();

                    }
                }
                #endregion
                #region Carga Datos Formulario Nómina
                // Builds payroll rows per employee and liquidation month. The inner DATOS query
                // groups liquidation rows by employee and by the year and month of L.FECHA. It
                // keeps concept types N and I, the procedure and scheme groups, the cost-centre
                // prefix and the UGPP day and novelty collections. The outer query adds CARGO: the
                // acting position when VD2.CODENCARGO is set, otherwise CODCARGOEMPRESA. That
                // position comes from the contract detail with the latest start among details
                // overlapping a base liquidation of that year and month. TOP 1 on SQL Server and
                // rownum = 1 elsewhere keep CARGO to one row.
                using (IDbCommand cmdNomina = Motor.CrearCommand(cnBD3))
                {
                // Each novelty flag is 'X' when its collection's values sum above zero and NULL
                // otherwise. Each day count is that same sum cast to INT, so a month with no
                // vacation rows gives DIASVAC 0 and NOVVAC NULL. EXTRANJERONOPENSION is 'X' when
                // the subtype value is 10. ACTIVIDADALTORIESGO wraps configuration 1119 and the
                // risk group in commas before the LIKE: a setting of 4,5 becomes ,4,5, so risk
                // group 5 matches ,5, while 15 does not. The GROUP BY repeats the non-aggregated
                // function expressions word for word, so editing one in the SELECT needs the same
                // edit there.
                cmdNomina.CommandText = @"
                            SELECT DATOS.*,
                                   (
                                    SELECT" + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? " TOP 1" : string.Empty) + @" CE2.CARGOEMPRESA 
                                    FROM VINCULACIONDET_TPP VD2
                                    INNER JOIN CARGOEMPRESA_TPP CE2 ON CE2.CODCARGOEMPRESA = " + Motor.Sql.SiNulo("VD2.CODENCARGO", "VD2.CODCARGOEMPRESA") + @" 
                                    WHERE VD2.CODEMPLEADO = DATOS.CODEMPLEADO AND
                                          VD2.FECHAINI = 
                                                        (SELECT MAX(VD2.FECHAINI)
                                                          FROM VINCULACION_TPP V2
                                                          INNER JOIN LIQUIDACIONBASE_TCL LB2 ON LB2.NUMVINCULACION = V2.NUMVINCULACION
                                                          INNER JOIN VINCULACIONDET_TPP VD2 ON VD2.NUMVINCULACION = V2.NUMVINCULACION AND
                                                                                               (VD2.FECHAINI <= LB2.FECHAFIN AND
                                                                                                (VD2.FECHAFIN >= LB2.FECHAINI OR VD2.FECHAFIN IS NULL))
                                                          WHERE V2.CODEMPLEADO = DATOS.CODEMPLEADO AND
                                                          (" + Motor.Sql.DatePart("LB2.FECHAINI", "year") + " =  ANIOLIQUIDACION  AND " + Motor.Sql.DatePart("LB2.FECHAINI", "month") + " = MESLIQUIDACION) )" + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? string.Empty : " and rownum = 1") + ")CARGO" + @"
                                                              
                                                              
                            FROM
                            (
                            SELECT
                                    " + Motor.Sql.DatePart("L.FECHA", "year") + @" ANIOLIQUIDACION,
                                    " + Motor.Sql.DatePart("L.FECHA", "month") + @" MESLIQUIDACION,
                                    E.CODEMPLEADO,
                                    " + Motor.Sql.Owner() + @"ObtenerValorInfoAdicional_FRCL('COTIZ', E.CODEMPLEADO, " + Motor.CrearParam(cmdNomina, "FechaIni") + ", " + Motor.CrearParam(cmdNomina, "FechaFin") + @") AS TIPOCOTIZANTE,
                                    " + Motor.Sql.Owner() + @"ObtenerValorInfoAdicional_FRCL('SUBCO', E.CODEMPLEADO, " + Motor.NombreParam("FechaIni") + ", " + Motor.NombreParam("FechaFin") + @") AS SUBTIPOCOTIZANTE,
                                    '' CONDICIONESPECIALEMPRESARIAL,
                                    CASE WHEN " + Motor.Sql.Owner() + @"ObtenerValorInfoAdicional_FRCL('SUBCO', E.CODEMPLEADO, " + Motor.NombreParam("FechaIni") + ", " + Motor.NombreParam("FechaFin") + @") = 10 THEN 'X' ELSE '' END EXTRANJERONOPENSION,
                                    " + Motor.Sql.Owner() + @"ResideEnElExterior_frcl(E.CODEMPLEADO, " + Motor.NombreParam("FechaIni") + ", " + Motor.NombreParam("FechaFin") + @") AS RESIDEENELEXTERIOR,
                                    CASE WHEN ',' " + Motor.Sql.Concat() + " " + Motor.Sql.Owner() + "CONFIGURACION_FRH(1119) " + Motor.Sql.Concat() + " ',' LIKE '%,' " + Motor.Sql.Concat() + " " + Motor.Sql.ConvChar("VD.CODGRUPORIESGO") + " " + Motor.Sql.Concat() + @" ',%' THEN 'X' ELSE '' END AS ACTIVIDADALTORIESGO,
                                    " + Motor.Sql.Owner() + @"AliasNumero_FRTH('UGPPTIPODOC', E.CODTIPODOCUMENTO) AS TIPODOCUMENTOACTUAL,
                                    E.NUMDOCUMENTO AS NUMERODOCUMENTOACTUAL,
                                    " + Motor.Sql.Owner() + @"AliasNumero_FRTH('UGPPTIPODOC', E.CODTIPODOCUMENTO) AS TIPODOCUMENTOCOTIZANTE,
                                    E.NUMDOCUMENTO AS NUMERODOCUMENTOCOTIZANTE,
                                    E.EMPLEADO NOMBRECOTIZANTE,

                                    CASE WHEN SUM(CASE CC.CODCOLECCION WHEN 'UGPPSALIN' THEN L.VALOR ELSE 0 END) <> 0 THEN 'X' ELSE '' END AS SALARIOINTEGRAL,


                                    CASE WHEN SUM(CASE WHEN CC.CODCOLECCION = 'UGPPDINCAP' THEN L.VALOR ELSE 0 END) > 0 THEN 'X' ELSE NULL END NOVINCAPACIDAD,
                                    CASE WHEN SUM(CASE WHEN CC.CODCOLECCION = 'UGPPDIMATEPATE' THEN L.VALOR ELSE 0 END) > 0 THEN 'X' ELSE NULL END NOVLICMATEPATE,
                                    CASE WHEN SUM(CASE WHEN CC.CODCOLECCION = 'UGPPDREMLSSP' THEN L.VALOR ELSE 0 END) > 0 THEN 'X' ELSE NULL END NOVLICREMUNERADA,
                                    CASE WHEN SUM(CASE WHEN CC.CODCOLECCION = 'UGPPDLSSP' THEN L.VALOR ELSE 0 END) > 0 THEN 'X' ELSE NULL END NOVLICNOREMUNERADA,
                                    CASE WHEN SUM(CASE WHEN CC.CODCOLECCION = 'UGPPDVAC' THEN L.VALOR ELSE 0 END) > 0 THEN 'X' ELSE NULL END NOVVAC,

                                    CAST(SUM(CASE WHEN CC.CODCOLECCION = 'UGPPDIASL' THEN L.VALOR ELSE 0 END) AS INT) DIASTRABAJADOS, 
                                    CAST(SUM(CASE WHEN CC.CODCOLECCION = 'UGPPDIMATEPATE' THEN L.VALOR ELSE 0 END) AS INT) DIASLICMATEPATE,
                                    CAST(SUM(CASE WHEN CC.CODCOLECCION = 'UGPPDINCAP' THEN L.VALOR ELSE 0 END) AS INT) DIASINCAPACIDAD,
                                    CAST(SUM(CASE WHEN CC.CODCOLECCION = 'UGPPDREMLSSP' THEN L.VALOR ELSE 0 END) AS INT) DIASLICREMUNERADA,
                                    CAST(SUM(CASE WHEN CC.CODCOLECCION = 'UGPPDLSSP' THEN L.VALOR ELSE 0 END) AS INT) DIASLICNOREMUNERADA,
                                    CAST(SUM(CASE WHEN CC.CODCOLECCION = 'UGPPDVAC' THEN L.VALOR ELSE 0 END) AS INT) DIASVAC,
                                    CAST(SUM(CASE WHEN CC.CODCOLECCION = 'UGPPDIHUELGALEGAL' THEN L.VALOR ELSE 0 END) AS INT) DIASHUELGA,
                                    CAST(SUM(CASE WHEN CC.CODCOLECCION = 'UGPPTOTDIAS' THEN L.VALOR ELSE 0 END) AS INT) TOTALDIASREPORTADOS,
                                    CASE WHEN SUM(CASE WHEN CC.CODCOLECCION = 'UGPPDVAC' THEN L.VALOR ELSE 0 END) > 0 
                                    THEN 
	                                    (CASE WHEN 
		                                    (
		                                    SELECT 
			                                    MIN(NP.FECHAINI) FECHA 
		                                    FROM NOVPERIODICA_TCL NP 
		                                    INNER JOIN VINCULACION_TPP V2 ON V2.NUMVINCULACION = NP.NUMVINCULACION 
		                                    WHERE 1 = 1
			                                    AND V2.CODEMPLEADO = E.CODEMPLEADO 
			                                    AND NP.CODCONCEPTO IN (SELECT CC1.CODCONCEPTO FROM COLECCIONCONCEPTO_TCL CC1 WHERE CC1.CODCOLECCION ='UGPPDVAC') 
			                                    AND (
				                                    (
					                                    NP.FECHAINI 
					                                    BETWEEN 
						                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + Motor.Sql.ConvChar("'/01/'") + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
					                                    AND 
						                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart(Motor.Sql.Last_day(Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/01/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year")))), "day")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
				                                    OR 
		
					                                    NP.FECHAFIN 
					                                    BETWEEN 
						                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + Motor.Sql.ConvChar("'/01/'") + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
					                                    AND 
						                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart(Motor.Sql.Last_day(Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/01/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year")))), "day")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"

					                                    )
				                                    OR (
					                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + Motor.Sql.ConvChar("'/01/'") + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
					                                    BETWEEN 
						                                    NP.FECHAINI 
					                                    AND 
						                                    NP.FECHAFIN 
		
					                                    OR 
		
					                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart(Motor.Sql.Last_day(Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/01/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year")))), "day")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
					                                    BETWEEN 
						                                    NP.FECHAINI 
					                                    AND 
						                                    NP.FECHAFIN
				                                    )
				                                    ) 
		                                    ) < " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + Motor.Sql.ConvChar("'/01/'") + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
	                                    THEN 
		                                    " + Motor.Sql.ConvCharConFormato(Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + Motor.Sql.ConvChar("'/01/'") + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))), Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "103" : "dd/mm/yyyy") + @"
	                                    ELSE 
		                                    (
		                                    SELECT 
                                                " + Motor.Sql.ConvCharConFormato("MAX(NP.FECHAINI)", Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "103" : "dd/mm/yyyy") + @" FECHA 
		                                    FROM NOVPERIODICA_TCL NP 
		                                    INNER JOIN VINCULACION_TPP V2 ON V2.NUMVINCULACION = NP.NUMVINCULACION 
		                                    WHERE 1 = 1 
			                                    AND V2.CODEMPLEADO = E.CODEMPLEADO 
			                                    AND NP.CODCONCEPTO IN (SELECT CC1.CODCONCEPTO FROM COLECCIONCONCEPTO_TCL CC1 WHERE CC1.CODCOLECCION ='UGPPDVAC') 
			                                    AND ( 
				                                    (
					                                    NP.FECHAINI 
					                                    BETWEEN 
						                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + Motor.Sql.ConvChar("'/01/'") + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
					                                    AND 
						                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart(Motor.Sql.Last_day(Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/01/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year")))), "day")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
				                                    OR 
		
					                                    NP.FECHAFIN 
					                                    BETWEEN 
						                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + Motor.Sql.ConvChar("'/01/'") + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
					                                    AND 
						                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart(Motor.Sql.Last_day(Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/01/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year")))), "day")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"

					                                    )
				                                    OR (
					                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + Motor.Sql.ConvChar("'/01/'") + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
					                                    BETWEEN 
						                                    NP.FECHAINI 
					                                    AND 
						                                    NP.FECHAFIN 
		
					                                    OR 
		
					                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart(Motor.Sql.Last_day(Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/01/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year")))), "day")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
					                                    BETWEEN 
						                                    NP.FECHAINI 
					                                    AND 
						                                    NP.FECHAFIN
				                                    )
				                                    ) 
	                                    END
	                                    ) 
                                    ELSE 
	                                    NULL 
                                    END FECHAINICIOVACACIONES,
                                    
                                    CASE WHEN SUM(CASE WHEN CC.CODCOLECCION = 'UGPPDVAC' THEN L.VALOR ELSE 0 END) > 0 
                                    THEN 
	                                    (CASE WHEN 
		                                    (SELECT 
			                                    MAX(NP.FECHAFIN) FECHA 
		                                    FROM 
			                                    NOVPERIODICA_TCL NP 
			                                    INNER JOIN VINCULACION_TPP V2 ON V2.NUMVINCULACION = NP.NUMVINCULACION 
		                                    WHERE 1 = 1
			                                    AND V2.CODEMPLEADO = E.CODEMPLEADO 
			                                    AND NP.CODCONCEPTO IN (SELECT CC1.CODCONCEPTO FROM COLECCIONCONCEPTO_TCL CC1 WHERE CC1.CODCOLECCION ='UGPPDVAC') 
			                                    AND (
				                                    (
					                                    NP.FECHAINI 
					                                    BETWEEN 
						                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + Motor.Sql.ConvChar("'/01/'") + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
					                                    AND 
						                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart(Motor.Sql.Last_day(Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/01/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year")))), "day")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
				                                    OR 
		
					                                    NP.FECHAFIN 
					                                    BETWEEN 
						                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + Motor.Sql.ConvChar("'/01/'") + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
					                                    AND 
						                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart(Motor.Sql.Last_day(Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/01/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year")))), "day")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"

					                                    )
				                                    OR (
					                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + Motor.Sql.ConvChar("'/01/'") + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
					                                    BETWEEN 
						                                    NP.FECHAINI 
					                                    AND 
						                                    NP.FECHAFIN 
		
					                                    OR 
		
					                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart(Motor.Sql.Last_day(Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/01/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year")))), "day")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
					                                    BETWEEN 
						                                    NP.FECHAINI 
					                                    AND 
						                                    NP.FECHAFIN
				                                    )
				                                    ) 
		                                    ) > " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart(Motor.Sql.Last_day(Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/01/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year")))), "day")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
	                                    THEN 
		                                    " + Motor.Sql.ConvCharConFormato(Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + Motor.Sql.ConvChar("'/01/'") + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))), Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "103" : "dd/mm/yyyy") + @"
	                                    ELSE 
		                                    (
			                                    SELECT 
                                                    " + Motor.Sql.ConvCharConFormato("MAX(NP.FECHAFIN)", Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "103" : "dd/mm/yyyy") + @" FECHA
			                                    FROM 
				                                    NOVPERIODICA_TCL NP 
				                                    INNER JOIN VINCULACION_TPP V2 ON V2.NUMVINCULACION = NP.NUMVINCULACION 
			                                    WHERE 1 = 1
				                                    AND V2.CODEMPLEADO = E.CODEMPLEADO 
				                                    AND NP.CODCONCEPTO IN (SELECT CC1.CODCONCEPTO FROM COLECCIONCONCEPTO_TCL CC1 WHERE CC1.CODCOLECCION ='UGPPDVAC') 
				                                    AND (
					                                    (
						                                    NP.FECHAINI 
						                                    BETWEEN 
							                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + Motor.Sql.ConvChar("'/01/'") + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
						                                    AND 
							                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart(Motor.Sql.Last_day(Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/01/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year")))), "day")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
					                                    OR 
		
						                                    NP.FECHAFIN 
						                                    BETWEEN 
							                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + Motor.Sql.ConvChar("'/01/'") + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
						                                    AND 
							                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart(Motor.Sql.Last_day(Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/01/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year")))), "day")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"

					                                    )
				                                    OR (
					                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + Motor.Sql.ConvChar("'/01/'") + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
					                                    BETWEEN 
						                                    NP.FECHAINI 
					                                    AND 
						                                    NP.FECHAFIN 
		
					                                    OR 
		
					                                    " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart(Motor.Sql.Last_day(Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + Motor.Sql.Concat() + "'/01/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year")))), "day")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"))) + @"
					                                    BETWEEN 
						                                    NP.FECHAINI 
					                                    AND 
						                                    NP.FECHAFIN
				                                    )
				                                    ) 
		                                    ) END
	                                    ) 
                                    ELSE 
	                                    NULL 
                                    END FECHAFINVACACIONES,

                                    --MIN(" + Motor.Sql.ConvCharConFormato("VA.FECHAINI", Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "103" : "dd/mm/yyyy") + @") FECHAINICIOVACACIONES,
                                    --MAX(" + Motor.Sql.ConvCharConFormato("VA.FECHAFIN", Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "103" : "dd/mm/yyyy") + @") FECHAFINVACACIONES,
                                    " + Motor.Sql.ConvCharConFormato("( SELECT" + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? " TOP 1" : string.Empty) + @" 
                                          
                                               b.FECHAINI FROM 
                                  
                                            ( SELECT 
                                           a.FECHAINI,
                                           a.FECHAINI2
                                           FROM
                        
                                       (
                                       SELECT 
                                       MIN(VD2.FECHAINI) AS FECHAINI,
                                       L2.FECHA AS FECHAINI2
                                       FROM 
                                       LIQUIDACION_TCL L2 
                                       INNER JOIN COLECCIONCONCEPTO_TCL CC ON L2.CODCONCEPTO = CC.CODCONCEPTO AND CC.CODCOLECCION = 'UGPPDREMLSSP'
                                       INNER JOIN VINCULACIONDET_TPP VD2 ON VD2.NUMVINCULACION = L2.NUMVINCULACION  
                                       WHERE 
                                       L2.CODEMPLEADO = E.CODEMPLEADO   
                                       AND VD2.FECHAINI IS NOT NULL                                       
                                       AND VD2.FECHAINI  <  " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L2.FECHA", "month")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart(Motor.Sql.Last_day(Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L2.FECHA", "month")) + Motor.Sql.Concat() + "'/01/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L2.FECHA", "year")))), "day")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L2.FECHA", "year"))) + @"
							            AND (VD2.FECHAFIN IS NULL OR VD2.FECHAFIN  > " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L2.FECHA", "month")) + Motor.Sql.Concat() + Motor.Sql.ConvChar("'/01/'") + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L2.FECHA", "year"))) + @")
                                        GROUP BY 
                                        " + Motor.Sql.DatePart("VD2.FECHAINI", "month") + "," + Motor.Sql.DatePart("VD2.FECHAINI", "year") + @",L2.FECHA
                                        UNION ALL
                                        SELECT
                                        MIN(AU1.FECHAINICIO) FECHAINI,
                                        L3.FECHA FECHAINI2
                                        FROM LIQUIDACION_TCL L3 
                                        INNER JOIN COLECCIONCONCEPTO_TCL CC1 ON CC1.CODCOLECCION = 'UGPPDREMLSSP' AND L3.CODCONCEPTO = CC1.CODCONCEPTO
                                        INNER JOIN AUSENCIA_TSS AU1 ON AU1.CODEMPLEADO = L3.CODEMPLEADO                                        
                                        INNER JOIN AUSENCIASUBTIPO_TSS AUS1 ON AUS1.CODAUSENCIATIPO = AU1.CODAUSENCIATIPO AND AUS1.CODAUSENCIASUBTIPO = AU1.CODAUSENCIASUBTIPO AND AUS1.CODCONCEPTO = L3.CODCONCEPTO 
                                        INNER JOIN VINCULACIONDET_TPP VD3 ON VD3.NUMVINCULACION = L3.NUMVINCULACION AND VD3.CODVINCULACIONNOVEDAD = AUS1.CODVINCULACIONNOVEDAD
                                        AND L3.CODEMPLEADO = E.CODEMPLEADO
                                         AND ( 
                                                (AU1.FECHAINICIO BETWEEN " + Motor.NombreParam("FechaIni") + " AND " + Motor.NombreParam("FechaFin") + @" OR AU1.FECHAFIN BETWEEN " + Motor.NombreParam("FechaIni") + " AND " + Motor.NombreParam("FechaFin") + @")
                                                OR (" + Motor.NombreParam("FechaIni") + " BETWEEN AU1.FECHAINICIO AND AU1.FECHAFIN OR " + Motor.NombreParam("Fechafin") + @" BETWEEN AU1.FECHAINICIO AND AU1.FECHAFIN)
                                           ) 
                                        GROUP BY 
                                        " + Motor.Sql.DatePart("AU1.FECHAINICIO", "month") + "," + Motor.Sql.DatePart("AU1.FECHAINICIO", "year") + @",L3.FECHA
                                    )  a                                       
                                    )  b
                                    WHERE  
                                        " + Motor.Sql.DatePart("b.FECHAINI", "month") + " = " + Motor.Sql.DatePart("L.FECHA", "month") + " AND " + Motor.Sql.DatePart("b.FECHAINI", "year") + "  = " + Motor.Sql.DatePart("L.FECHA", "year") + @"
                                       " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? string.Empty : " and rownum = 1") + @"
                                       GROUP BY b.FECHAINI, b.FECHAINI2
                                    
                                    

                                     )", Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "103" : "dd/mm/yyyy") + @" FECHAINILICREM,      
                                    
                                  " + Motor.Sql.ConvCharConFormato("( SELECT" + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? " TOP 1" : string.Empty) + @" 
                                          
                                               b.FECHAINI FROM 
                                  
                                            ( SELECT 
                                           a.FECHAINI,
                                           a.FECHAINI2
                                           FROM
                        
                                       (
                                       SELECT 
                                       MIN(VD2.FECHAINI) AS FECHAINI,
                                       L2.FECHA AS FECHAINI2
                                       FROM 
                                       LIQUIDACION_TCL L2 
                                       INNER JOIN COLECCIONCONCEPTO_TCL CC ON L2.CODCONCEPTO = CC.CODCONCEPTO AND CC.CODCOLECCION = 'UGPPDLSSP'
                                       INNER JOIN VINCULACIONDET_TPP VD2 ON VD2.NUMVINCULACION = L2.NUMVINCULACION AND VD2.CODSITUACIONLABORAL IN (" + ConfigLisAuPPcial + @")    
                                       WHERE 
                                       L2.CODEMPLEADO = E.CODEMPLEADO   
                                       AND VD2.FECHAINI IS NOT NULL                                       
                                       AND VD2.FECHAINI  <  " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L2.FECHA", "month")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart(Motor.Sql.Last_day(Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L2.FECHA", "month")) + Motor.Sql.Concat() + "'/01/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L2.FECHA", "year")))), "day")) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L2.FECHA", "year"))) + @"
							            AND (VD2.FECHAFIN IS NULL OR VD2.FECHAFIN  > " + Motor.Sql.ConvDate2(Motor.Sql.ConvChar(Motor.Sql.DatePart("L2.FECHA", "month")) + Motor.Sql.Concat() + Motor.Sql.ConvChar("'/01/'") + Motor.Sql.Concat() + Motor.Sql.ConvChar(Motor.Sql.DatePart("L2.FECHA", "year"))) + @")
                                        GROUP BY 
                                        " + Motor.Sql.DatePart("VD2.FECHAINI", "month") + "," + Motor.Sql.DatePart("VD2.FECHAINI", "year") + @",L2.FECHA
                                        UNION ALL
                                        SELECT
                                        MIN(AU1.FECHAINICIO) FECHAINI,
                                        L3.FECHA FECHAINI2
                                        FROM LIQUIDACION_TCL L3 
                                        INNER JOIN COLECCIONCONCEPTO_TCL CC1 ON CC1.CODCOLECCION = 'UGPPDLSSP' AND L3.CODCONCEPTO = CC1.CODCONCEPTO
                                        INNER JOIN AUSENCIA_TSS AU1 ON AU1.CODEMPLEADO = L3.CODEMPLEADO                                        
                                        INNER JOIN AUSENCIASUBTIPO_TSS AUS1 ON AUS1.CODAUSENCIATIPO = AU1.CODAUSENCIATIPO AND AUS1.CODAUSENCIASUBTIPO = AU1.CODAUSENCIASUBTIPO AND AUS1.CODCONCEPTO = L3.CODCONCEPTO 
                                        INNER JOIN VINCULACIONDET_TPP VD3 ON VD3.NUMVINCULACION = L3.NUMVINCULACION AND VD3.CODVINCULACIONNOVEDAD = AUS1.CODVINCULACIONNOVEDAD
                                        AND L3.CODEMPLEADO = E.CODEMPLEADO
                                         AND ( 
                                                (AU1.FECHAINICIO BETWEEN " + Motor.NombreParam("FechaIni") + " AND " + Motor.NombreParam("FechaFin") + @" OR AU1.FECHAFIN BETWEEN " + Motor.NombreParam("FechaIni") + " AND " + Motor.NombreParam("FechaFin") + @")
                                                OR (" + Motor.NombreParam("FechaIni") + " BETWEEN AU1.FECHAINICIO AND AU1.FECHAFIN OR " + Motor.NombreParam("Fechafin") + @" BETWEEN AU1.FECHAINICIO AND AU1.FECHAFIN)
                                           ) 
                                        GROUP BY 
                                        " + Motor.Sql.DatePart("AU1.FECHAINICIO", "month") + "," + Motor.Sql.DatePart("AU1.FECHAINICIO", "year") + @",L3.FECHA
                                    )  a                                       
                                    )  b
                                    WHERE  
                                        " + Motor.Sql.DatePart("b.FECHAINI2", "month") + " = " + Motor.Sql.DatePart("L.FECHA", "month") + " AND " + Motor.Sql.DatePart("b.FECHAINI2", "year") + "  = " + Motor.Sql.DatePart("L.FECHA", "year") + @"
                                       " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? string.Empty : " and rownum = 1") + @"
                                       GROUP BY b.FECHAINI, b.FECHAINI2
                                    
                                    

                                     )", Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "103" : "dd/mm/yyyy") + @" FECHAINILICNOREM,

                                    " + Motor.Sql.ConvCharConFormato(@"(
                                        SELECT 
                                        AU.FECHAOCURRENCIA fechaini 
                                        FROM
                                        AUSENCIA_TSS AU 
                                        WHERE AU.CODEMPLEADO = E.CODEMPLEADO
                                        AND ( 
                                                (AU.FECHAINICIO BETWEEN " + Motor.NombreParam("PeriodoIni") + " AND " + Motor.NombreParam("PeriodoFin") + @" OR AU.FECHAFIN BETWEEN " + Motor.NombreParam("PeriodoIni") + " AND " + Motor.NombreParam("PeriodoFin") + @")
                                                OR (" + Motor.NombreParam("PeriodoIni") + " BETWEEN AU.FECHAINICIO AND AU.FECHAFIN OR " + Motor.NombreParam("PeriodoFin") + @" BETWEEN AU.FECHAINICIO AND AU.FECHAFIN)
                                           ) 
                                        and AU.CODAUSENCIATIPO IN (" + ConfigLisAuMedica + "))", Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "103" : "dd/mm/yyyy") + @"
                                    FECHAINILIHUEL,
                                    CASE WHEN EXISTS(SELECT NUMVINCULACION FROM VINCULACION_TPP WHERE CODEMPLEADO IN (E.CODEMPLEADO) AND " + Motor.Sql.DatePart("RETIROFECHA", "year") + " = " + Motor.Sql.DatePart("L.FECHA", "year") + "  AND  " + Motor.Sql.DatePart("RETIROFECHA", "month") + " = " + Motor.Sql.DatePart("L.FECHA", "month") + "  and retiroconfirmado = 'S') AND EXISTS(SELECT NUMVINCULACION FROM VINCULACION_TPP WHERE CODEMPLEADO IN (E.CODEMPLEADO) AND  " + Motor.Sql.DatePart("FECHAINGRESOEMPRESA", "year") + " = " + Motor.Sql.DatePart("L.FECHA", "year") + "  AND  " + Motor.Sql.DatePart("RETIROFECHA", "month") + " = " + Motor.Sql.DatePart("L.FECHA", "month") + @") THEN NULL ELSE 
                                    CASE WHEN EXISTS(SELECT NUMVINCULACION FROM VINCULACION_TPP WHERE CODEMPLEADO IN (E.CODEMPLEADO) AND " + Motor.Sql.DatePart("FECHAINGRESOEMPRESA", "year") + " = " + Motor.Sql.DatePart("L.FECHA", "year") + "  AND  " + Motor.Sql.DatePart("FECHAINGRESOEMPRESA", "month") + " = " + Motor.Sql.DatePart("L.FECHA", "month") + @") THEN 'X' ELSE NULL END END ESINGRESO,
                                    CASE WHEN EXISTS(SELECT NUMVINCULACION FROM VINCULACION_TPP WHERE CODEMPLEADO IN (E.CODEMPLEADO) AND " + Motor.Sql.DatePart("RETIROFECHA", "year") + " = " + Motor.Sql.DatePart("L.FECHA", "year") + "  AND  " + Motor.Sql.DatePart("RETIROFECHA", "month") + " = " + Motor.Sql.DatePart("L.FECHA", "month") + "and retiroconfirmado = 'S') AND EXISTS(SELECT NUMVINCULACION FROM VINCULACION_TPP WHERE CODEMPLEADO IN (E.CODEMPLEADO) AND " + Motor.Sql.DatePart("FECHAINGRESOEMPRESA", "year") + " = " + Motor.Sql.DatePart("L.FECHA", "year") + "  AND  " + Motor.Sql.DatePart("RETIROFECHA", "year") + " = " + Motor.Sql.DatePart("L.FECHA", "year") + " AND " + Motor.Sql.DatePart("FECHAINGRESOEMPRESA", "month") + " = " + Motor.Sql.DatePart("L.FECHA", "month") + " AND  " + Motor.Sql.DatePart("RETIROFECHA", "month") + " = " + Motor.Sql.DatePart("L.FECHA", "month") + @") THEN NULL ELSE 
                                    CASE WHEN EXISTS(SELECT NUMVINCULACION FROM VINCULACION_TPP WHERE CODEMPLEADO IN (E.CODEMPLEADO) AND " + Motor.Sql.DatePart("FECHAINGRESOEMPRESA", "month") + " = " + Motor.Sql.DatePart("L.FECHA", "month") + "  AND  " + Motor.Sql.DatePart("FECHAINGRESOEMPRESA", "year") + " = " + Motor.Sql.DatePart("L.FECHA", "year") + ") THEN (SELECT " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? " TOP 1 " : string.Empty) + Motor.Sql.ConvCharConFormato("V5.FECHAINGRESOEMPRESA", Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "103" : "dd/mm/yyyy") + " FROM VINCULACION_TPP V5 WHERE CODEMPLEADO = E.CODEMPLEADO AND " + Motor.Sql.DatePart("FECHAINGRESOEMPRESA", "month") + " = " + Motor.Sql.DatePart("L.FECHA", "month") + " AND " + Motor.Sql.DatePart("FECHAINGRESOEMPRESA", "year") + " = " + Motor.Sql.DatePart("L.FECHA", "year") + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? string.Empty : " and rownum = 1") + @")  ELSE NULL END END FECHAINGRESO,
                                    CASE WHEN EXISTS(SELECT NUMVINCULACION FROM VINCULACION_TPP WHERE CODEMPLEADO IN (E.CODEMPLEADO) AND " + Motor.Sql.DatePart("RETIROFECHA", "year") + " = " + Motor.Sql.DatePart("L.FECHA", "year") + "  AND  " + Motor.Sql.DatePart("RETIROFECHA", "month") + " = " + Motor.Sql.DatePart("L.FECHA", "month") + "and retiroconfirmado = 'S') AND EXISTS(SELECT NUMVINCULACION FROM VINCULACION_TPP WHERE CODEMPLEADO IN (E.CODEMPLEADO) AND " + Motor.Sql.DatePart("FECHAINGRESOEMPRESA", "month") + " = " + Motor.Sql.DatePart("L.FECHA", "month") + "  AND  " + Motor.Sql.DatePart("FECHAINGRESOEMPRESA", "year") + " = " + Motor.Sql.DatePart("L.FECHA", "year") + @") THEN NULL ELSE  
                                    CASE WHEN EXISTS(SELECT NUMVINCULACION FROM VINCULACION_TPP WHERE CODEMPLEADO IN (E.CODEMPLEADO) AND " + Motor.Sql.DatePart("RETIROFECHA", "year") + " = " + Motor.Sql.DatePart("L.FECHA", "year") + "  AND  " + Motor.Sql.DatePart("RETIROFECHA", "month") + " = " + Motor.Sql.DatePart("L.FECHA", "month") + @" and retiroconfirmado = 'S') THEN 'X' ELSE NULL END END ESRETIRO,                                                             
                                    " + Motor.Sql.ConvCharConFormato(@"(CASE WHEN EXISTS(SELECT NUMVINCULACION FROM VINCULACION_TPP WHERE CODEMPLEADO IN (E.CODEMPLEADO) AND " + Motor.Sql.DatePart("RETIROFECHA", "year") + " = " + Motor.Sql.DatePart("L.FECHA", "year") + "  AND  " + Motor.Sql.DatePart("RETIROFECHA", "year") + " = " + Motor.Sql.DatePart("L.FECHA", "year") + " and retiroconfirmado = 'S') AND EXISTS(SELECT NUMVINCULACION FROM VINCULACION_TPP WHERE CODEMPLEADO IN (E.CODEMPLEADO) AND " + Motor.Sql.DatePart("FECHAINGRESOEMPRESA", "month") + " = " + Motor.Sql.DatePart("L.FECHA", "month") + "  AND  " + Motor.Sql.DatePart("FECHAINGRESOEMPRESA", "year") + " = " + Motor.Sql.DatePart("L.FECHA", "year") + @") THEN NULL ELSE                                                                         
                                     CASE WHEN EXISTS(SELECT NUMVINCULACION FROM VINCULACION_TPP WHERE CODEMPLEADO IN (E.CODEMPLEADO) AND " + Motor.Sql.DatePart("RETIROFECHA", "year") + " = " + Motor.Sql.DatePart("L.FECHA", "year") + "  AND  " + Motor.Sql.DatePart("RETIROFECHA", "month") + " = " + Motor.Sql.DatePart("L.FECHA", "month") + @" and retiroconfirmado = 'S') THEN
                                    (SELECT " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? " TOP 1 " : string.Empty) + @"RETIROFECHA FROM VINCULACION_TPP WHERE CODEMPLEADO IN (E.CODEMPLEADO) AND " + Motor.Sql.DatePart("RETIROFECHA", "year") + " = " + Motor.Sql.DatePart("L.FECHA", "year") + "  AND  " + Motor.Sql.DatePart("RETIROFECHA", "month") + " = " + Motor.Sql.DatePart("L.FECHA", "month") + @" and retiroconfirmado = 'S'" + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? string.Empty : " and rownum = 1") + ") else null end END)", Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "103" : "dd/mm/yyyy") + @" FECHARETIRO

                   

                            FROM EMPLEADO_VIPP E
                            INNER JOIN LIQUIDACION_TCL L ON E.CODEMPLEADO = L.CODEMPLEADO
                            INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND
                                                                VD.VINCULACIONDET = L.VINCULACIONDET
                            INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION = VD.NUMVINCULACION
                            INNER JOIN LIQUIDACIONBASE_TCL LB ON LB.NUMVINCULACION = VD.NUMVINCULACION AND LB.CODNOMINA= L.CODNOMINA
                            INNER JOIN COLECCIONCONCEPTO_TCL CC ON CC.CODCONCEPTO = L.CODCONCEPTO
                            INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA = L.CODPROCEDENCIA
                            INNER JOIN ESQUEMAGRUPODET_TCL GED ON GED.CODESQUEMA = L.CODESQUEMA
                            INNER JOIN CARGOEMPRESA_TPP CE ON CE.CODCARGOEMPRESA=(CASE WHEN VD.CODENCARGO IS NOT NULL THEN VD.CODENCARGO ELSE VD.CODCARGOEMPRESA END)
                            INNER JOIN CARGO_TPP CA ON CA.CODCARGO=CE.CODCARGO
                            INNER JOIN CARGOTIPO_TPP CT ON CT.CODCARGOTIPO=CA.CODCARGOTIPO
                            
                            WHERE 
                                L.TIPOCONCEPTO IN ('N', 'I') AND
                                GPD.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmdNomina, "Procedencias") + @" AND
                                GED.CODESQUEMAGRUPO = " + Motor.CrearParam(cmdNomina, "Esquemas") + @" AND
                                L.CODCENTROCOSTO LIKE " + Motor.CrearParam(cmdNomina, "CentroCosto") + Motor.Sql.Concat() + @" '%' AND
                                CC.CODCOLECCION IN ('UGPPSALIN', 'UGPPDINCAP', 'UGPPDIMATEPATE', 'UGPPDREMLSSP', 'UGPPDIASL', 'UGPPDLSSP', 'UGPPDVAC', 'UGPPDIMATEPATE', 'UGPPDINCAP', 'UGPPDREMLSSP', 'UGPPDLSSP', 'UGPPDVAC', 'UGPPDIHUELGALEGAL', 'UGPPTOTDIAS') AND
                                L.FECHA BETWEEN " + Motor.CrearParam(cmdNomina, "PeriodoIni") + " AND " + Motor.CrearParam(cmdNomina, "PeriodoFin") + @" 
                            GROUP BY  E.CODEMPLEADO,
                                    " + Motor.Sql.Owner() + "ObtenerValorInfoAdicional_FRCL('COTIZ', E.CODEMPLEADO, " + Motor.NombreParam("FechaIni") + ", " + Motor.NombreParam("FechaFin") + @"),
                                    " + Motor.Sql.Owner() + "ObtenerValorInfoAdicional_FRCL('SUBCO', E.CODEMPLEADO, " + Motor.NombreParam("FechaIni") + ", " + Motor.NombreParam("FechaFin") + @"),
                                    CASE WHEN " + Motor.Sql.Owner() + "ObtenerValorInfoAdicional_FRCL('SUBCO', E.CODEMPLEADO, " + Motor.NombreParam("FechaIni") + ", " + Motor.NombreParam("FechaFin") + @") = 10 THEN 'X' ELSE '' END,
                                    " + Motor.Sql.Owner() + "ResideEnElExterior_frcl(E.CODEMPLEADO," + Motor.NombreParam("FechaIni") + ", " + Motor.NombreParam("FechaFin") + @"),
                                    CASE WHEN ',' " + Motor.Sql.Concat() + " " + Motor.Sql.Owner() + "CONFIGURACION_FRH(1119) " + Motor.Sql.Concat() + " ',' LIKE '%,' " + Motor.Sql.Concat() + " " + Motor.Sql.ConvChar("VD.CODGRUPORIESGO") + " " + Motor.Sql.Concat() + @" ',%' THEN 'X' ELSE '' END,
                                    " + Motor.Sql.Owner() + @"AliasNumero_FRTH('UGPPTIPODOC', E.CODTIPODOCUMENTO),
                                    E.NUMDOCUMENTO,
                                    " + Motor.Sql.Owner() + @"AliasNumero_FRTH('UGPPTIPODOC', E.CODTIPODOCUMENTO),
                                    E.NUMDOCUMENTO,
                                    E.EMPLEADO,
                                    " + Motor.Sql.DatePart("L.FECHA", "year") + @",
                                    " + Motor.Sql.DatePart("L.FECHA", "month") + @"
                         
                            ) DATOS
                            ORDER BY ANIOLIQUIDACION,
                                     MESLIQUIDACION,
                                     CODEMPLEADO                            
                        ";
            

                // PeriodoIni and PeriodoFin bound L.FECHA in the DATOS filter. They also set the
                // window for FECHAINILIHUEL, which is the occurrence date of an absence of a type
                // listed in configuration 6233 that overlaps the whole report range, not only the
                // row's month.
                Motor.ValorParam(cmdNomina, "PeriodoIni", PeriodoIni);
                // The vacation start and end columns are computed only when the month's UGPPDVAC
                // sum is positive. The month of L.FECHA is rebuilt as text month/01/year and
                // converted with ConvDate2 to get its first day, and Last_day of that date
                // supplies its last day. A UGPPDVAC periodic novelty counts when it starts or ends
                // inside the month, or covers its first or last day. If the earliest such start is
                // before the first of the month, the first of the month is reported; otherwise
                // MAX(FECHAINI) is reported. Dates are formatted with style 103 on SQL Server and
                // dd/mm/yyyy elsewhere.
                Motor.ValorParam(cmdNomina, "PeriodoFin", PeriodoFin2);

                // Unlike the concept query, the scheme and procedure groups are bound here as
                // command parameters, straight from the parameter values and without
                // decimal.Parse.
                Motor.ValorParam(cmdNomina, "Esquemas", ResultadoParametro(2));
                Motor.ValorParam(cmdNomina, "Procedencias", ResultadoParametro(3));
                // The cost-centre prefix goes into the same kind of LIKE pattern the concept query
                // uses, the parameter followed by '%'.
                Motor.ValorParam(cmdNomina, "CentroCosto", ResultadoParametro(4));
                // FechaIni and FechaFin carry the same values as PeriodoIni and PeriodoFin under
                // separate names. Their placeholders are created with CrearParam only in the
                // TIPOCOTIZANTE expression, and every later occurrence is written with
                // NombreParam. Removing that expression would therefore leave the other references
                // without a created parameter.
                Motor.ValorParam(cmdNomina, "FechaIni", PeriodoIni);
                // FECHAINILICREM and FECHAINILICNOREM union two sources. The first is the earliest
                // start of contract details overlapping the liquidation month for UGPPDREMLSSP or
                // UGPPDLSSP liquidations; the unpaid one also requires a labour situation from
                // configuration 6234. The second is the earliest start of absences whose subtype
                // concept is the liquidated one and that overlap FechaIni to FechaFin. One row is
                // kept: for paid leave, the one whose start falls in the month of L.FECHA; for
                // unpaid leave, the one whose liquidation date does.
                Motor.ValorParam(cmdNomina, "FechaFin", PeriodoFin2);
                // CommandTimeout is measured in seconds, so the payroll query may run for up to
                // 1000 seconds. It evaluates many correlated subqueries for each grouped row.
                cmdNomina.CommandTimeout = 1000;
                // Columns are read by alias here, so the order of the SELECT does not matter, but
                // every alias used below must exist in the query exactly as written.
                using (lector = Motor.EjecutarReader(cmdNomina))
                {
                    // Dependent dates are kept only when their flag is set. Vacation dates need
                    // NOVVAC = "X", each licence start needs its licence flag, and the strike
                    // start needs DIASHUELGA other than "0". Otherwise the date column is replaced
                    // by an empty string even if the query returned a value.
                    bool resultSts = false;
                    // ESINGRESO, FECHAINGRESO, ESRETIRO and FECHARETIRO come from EXISTS tests on
                    // the employee's contracts. Each CASE first tests for a confirmed retirement
                    // together with a company entry around the liquidation month, and returns NULL
                    // when both are found. Only otherwise does it check the single event: an entry
                    // date in the month gives 'X' or that date, and a confirmed retirement date in
                    // the month gives 'X' or that date. The dates come from the first matching
                    // contract.
                    while (lector.Read())
                    {
                        // Values are taken with ToString, so a NULL column becomes an empty
                        // string, which is why the flags above compare cleanly with "X". Dates are
                        // already text in the format chosen by the query. Some targets differ from
                        // their column names: DIASLICMATEPATE goes to DiasLicenciaMes, DIASVAC to
                        // DiasVacacionesAnual, EXTRANJERONOPENSION to ExtrajeroObligacion and
                        // RESIDEENELEXTERIOR to ColombianoObligacion.
                        _InfoDatosNomina_M.Add(new InfoDatosNomina_M()
                        {
                            #region Campos
                            codFila = "",
                            TipoCotizante = lector["TIPOCOTIZANTE"].ToString(),
                            SubTipoCotizante = lector["SUBTIPOCOTIZANTE"].ToString(),
                            CondicionEspecial = lector["CONDICIONESPECIALEMPRESARIAL"].ToString(),
                            ExtrajeroObligacion = lector["EXTRANJERONOPENSION"].ToString(),
                            ColombianoObligacion = lector["RESIDEENELEXTERIOR"].ToString(),
                            ActividadAltoRiesgo = lector["ACTIVIDADALTORIESGO"].ToString(),
                            TipoDocumentoActual = lector["TIPODOCUMENTOACTUAL"].ToString(),
                            NumDocumentoActual = lector["NUMERODOCUMENTOACTUAL"].ToString(),
                            TipoDocumentoAplicaAporte = lector["TIPODOCUMENTOCOTIZANTE"].ToString(),
                            NumDocumentoAplicaAporte = lector["NUMERODOCUMENTOCOTIZANTE"].ToString(),
                            NomCotizante = lector["NOMBRECOTIZANTE"].ToString(),
                            CargoTrabajadorAsociado = lector["CARGO"].ToString(),
                            Ayo = lector["ANIOLIQUIDACION"].ToString(),
                            Mes = lector["MESLIQUIDACION"].ToString(),
                            SalarioIntegral = lector["SALARIOINTEGRAL"].ToString(),
                            NovedadIncapacidad = lector["NOVINCAPACIDAD"].ToString(),
                            NovedadMaternidad = lector["NOVLICMATEPATE"].ToString(),
                            NovedadLicencia = lector["NOVLICREMUNERADA"].ToString(),
                            NovedadSuspension = lector["NOVLICNOREMUNERADA"].ToString(),
                            NovedadVacaciones = lector["NOVVAC"].ToString(),
                            DiasTrabajadoMes = lector["DIASTRABAJADOS"].ToString(),
                            DiasIncapadicadMes = lector["DIASINCAPACIDAD"].ToString(),
                            DiasLicenciaMes = lector["DIASLICMATEPATE"].ToString(),
                            DiasLicenciaRemuneradaMes = lector["DIASLICREMUNERADA"].ToString(),
                            DiasLicenciaNoRemuneradaMes = lector["DIASLICNOREMUNERADA"].ToString(),
                            DiasVacacionesAnual = lector["DIASVAC"].ToString(),
                            DiasHuelga = lector["DIASHUELGA"].ToString(),
                            DiasTotalReportadoMes = lector["TOTALDIASREPORTADOS"].ToString(),
                            Ingresos = lector["ESINGRESO"].ToString(),
                            FechaIngresos = lector["FECHAINGRESO"].ToString(),
                            Retiro = lector["ESRETIRO"].ToString(),
                            FechaRetiro = lector["FECHARETIRO"].ToString(),
                            FechaInicioVacaciones = (lector["NOVVAC"].ToString() == "X") ? lector["FECHAINICIOVACACIONES"].ToString() : string.Empty,
                            FechaFinVacaciones = (lector["NOVVAC"].ToString() == "X") ? lector["FECHAFINVACACIONES"].ToString() : string.Empty,
                            FechaInicioLicenciaRemunerada = (lector["NOVLICREMUNERADA"].ToString() == "X") ? lector["FECHAINILICREM"].ToString() : string.Empty,
                            FechaInicioNoLicenciaRemunerada = (lector["NOVLICNOREMUNERADA"].ToString() == "X") ? lector["FECHAINILICNOREM"].ToString() : string.Empty,
                            FechaInicioHuelga = (lector["DIASHUELGA"].ToString() != "0") ? lector["FECHAINILIHUEL"].ToString() : string.Empty,
                            ObservacionesAportes = ""
                            #endregion                        
                        });
                        resultSts = true;
                    }     
                    // An empty payroll result also becomes null and is passed to DetalleNomina
                    // together with the concept list.
                    if (!resultSts)
                    {
                        _InfoDatosNomina_M = null;
                    }
                lector.Close();

                }    
                }
                #endregion

                #endregion

                // The request is marked as in process only after all four datasets have loaded,
                // just before the workbook is written.
                bdPeticion.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "En Proceso archivo: UgppArchivo");

                // SpreadsheetLight opens the prepared file on its sheet named Datos. Everything
                // written below stays in memory until Save.
                using (SLDocument xlsx = new SLDocument(cArchivo, "Datos"))
                {
                   
                    #region Aportantes
                    // The sheet called Datos is renamed and reused as the first sheet, for the
                    // contributor data. Its header gets the end of the range, the company list and
                    // the number 1.
                    xlsx.RenameWorksheet("Datos", "Formulario Nomina - Aportante");
                    EncabezadoReporte(xlsx, PeriodoFin2, _InfoDatosEmpresa_M, 1);
                    DetalleAporte(xlsx, _InfoDatosAportanteLista);
                    #endregion

                    #region Relación de Conceptos
                    // AddWorksheet also makes the new sheet the current one, and that current
                    // sheet is where the following header and detail calls write. The name is
                    // exactly 31 characters, the longest sheet name Excel accepts.
                    xlsx.AddWorksheet("Formulario Nomina - Concepto...");
                    // The concept header gets the same inputs as the first sheet's header, with
                    // the number 2.
                    EncabezadoReporteConcepto(xlsx, PeriodoFin2, _InfoDatosEmpresa_M, 2);
                    DetalleConceptos(xlsx, _InfoDatosConceptos_M);
                    #endregion

                    #region Nominas
                    // The third sheet holds the payroll detail and becomes the current sheet in
                    // the same way.
                    xlsx.AddWorksheet("Formulario de Nomina");
                    EncabezadoReporteNomina(xlsx, PeriodoFin2, _InfoDatosEmpresa_M, 3);
                    // The payroll detail gets the payroll list, the concept list and the full date
                    // range from the first day of the starting month to the last day of the ending
                    // month.
                    DetalleNomina(xlsx, _InfoDatosNomina_M, _InfoDatosConceptos_M, PeriodoIni, PeriodoFin2);
                    // Cell styling runs after the payroll detail has been written, while the third
                    // sheet is still the current one.
                    EstiloCellDetalle(xlsx);
                    #endregion

                    // Save writes back to cArchivo, the file the document was opened from. It has
                    // to happen inside the using block, before the document is disposed, so that
                    // InsertarArchivo below registers the finished workbook.
                    xlsx.Save();
                }

                // After saving, the request state is updated, TerminarGeneracionArchivo is called,
                // and the file is stored against _archivoBase and the request code, in that order.
                bdPeticion.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                prcHerramientas.TerminarGeneracionArchivo();
                prcHerramientas.InsertarArchivo(_archivoBase, _codPeticion, cArchivo);

                // The Terminado state is set only after every previous step has finished without
                // an exception.
                bdPeticion.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
            }
            catch (ApplicationException ex)
            {
                // ApplicationException is caught before Exception because it is the more specific
                // type. For it, only the message is stored on the request.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(_codPeticion, enumPeticionEstado.Error, ex.Message);
            }
            catch (Exception ex)
            {
                // Any other exception stores ex.ToString(), which includes the exception type and
                // stack trace, as the request's error text.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(_codPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // _connection is never opened in this method; it is closed here only if it is
                // found open.
                if (_connection != null && _connection.State == ConnectionState.Open)
                    _connection.Close();

                // Each of the four report connections is closed only if it exists and is still
                // open, so the finally block works the same whether the try block finished or
                // failed partway.
                if (cnBD0 != null)
                {
                    if (cnBD0.State == ConnectionState.Open)
                        cnBD0.Close();
                }
                if (cnBD1 != null)
                {
                    if (cnBD1.State == ConnectionState.Open)
                        cnBD1.Close();
                }
                if (cnBD2 != null)
                {
                    if (cnBD2.State == ConnectionState.Open)
                        cnBD2.Close();
                }
                if (cnBD3 != null)
                {
                    if (cnBD3.State == ConnectionState.Open)
                        cnBD3.Close();
                }

                // Disposal comes last because both catch blocks use bdPeticion before the finally
                // block runs. Clearing the fields afterwards leaves this instance without its
                // helpers.
                _connection.Dispose();
                _connection = null;

                // Releasing and clearing prcHerramientas and bdPeticion here is what prevents this
                // instance from running Ejecutar again without having those fields set anew.
                prcHerramientas.Dispose();
                prcHerramientas = null;

                bdPeticion.Dispose();
                bdPeticion = null;
            }
        }
    }
}
