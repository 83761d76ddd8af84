/*
 * Reads payroll settlement amounts and vacation data from the database for the current employee
 * and employment link, which are held in class fields such as dCodEmpleado, dNumVinculacion and
 * dtFechaIngreso. Most methods build one SQL command through Motor, sum the ValorSigno()
 * expression over the table named by _tablaLiquidacion, and filter by concept plus a date range,
 * payroll code prefix, state or origin group. Overloads that take a month, a number of months back
 * or a year/month first turn those into a date range and then call the range-based query. Several
 * methods store their command in a class field inside a using block, so that field points to a
 * disposed command once the call returns. Each call builds a fresh command.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Modelo;
using EvbeLio.PP.Modelo;
using System;
using System.Data;


namespace EvbeLio.CL.BD
{
    public partial class LiquidacionBD : BaseBD
    {
        /// <summary>
        /// Returns the contribution base behind an incapacity. A first query finds the incapacity
        /// date for this link within the settlement period, and a second query sums the base
        /// concept over the whole calendar month that date falls in. Returns 0 when no incapacity
        /// sequence or date is found.
        /// </summary>
        public decimal ValorBaseCotizacionIncapacidades(string sConceptoIngBase, string sColeccionConcepto, DateTime dFechaIniLiq, DateTime dFechaFinLiq)
        {

            using (IDbCommand dcConsultar = Motor.CrearCommand(cnBD))
            {

                // The returned sequence decides whether the date lookup runs at all. An empty or
                // whitespace result skips the first query and leads straight to the early return
                // of 0.
                string sSecuencia = SecuenciaIncapacidad(sColeccionConcepto, dFechaIniLiq, dFechaFinLiq, "SECUENCIAAUSENCIA");

                string sFechaIncapacidad = "";

                if (!string.IsNullOrWhiteSpace(sSecuencia))
                {
                    // TOP 1 for SqlClient and ROWNUM = 1 for OracleClient (added near the end of
                    // the text) both limit the scalar to one row. For extension rows (ESPRORROGA =
                    // 'S'), the date comes from the absence row whose sequence equals sSecuencia;
                    // otherwise it is the row's own occurrence date. That date is passed through
                    // FechaAddMonths with -1 and then Last_day. sSecuencia is placed into the text
                    // as a literal, while the collection, dates and link are parameters.
                    dcConsultar.CommandText = @"(SELECT " + (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient ? "TOP 1" : string.Empty) +
                            @" " + Motor.Sql.Last_day(Motor.Sql.FechaAddMonths("CASE WHEN AU.ESPRORROGA = 'S' THEN (SELECT AU1.FECHAOCURRENCIA FROM AUSENCIA_TSS AU1 " +
                            "WHERE AU1.NUMVINCULACION = AU.NUMVINCULACION AND AU1.SECUENCIAAUSENCIA = " + sSecuencia + " ) ELSE AU.FECHAOCURRENCIA END", -1)) +
                            @"
                            FROM NOVPERIODICA_TCL NP
                            INNER JOIN COLECCIONCONCEPTO_TCL CC ON CC.CODCONCEPTO = NP.CODCONCEPTO
                            INNER JOIN AUSENCIA_TSS AU ON AU.NUMVINCULACION = NP.NUMVINCULACION AND
                                                          AU.SECUENCIAAUSENCIA = NP.DETORIGEN
                            WHERE CC.CODCOLECCION = " + Motor.CrearParam(dcConsultar, "CodColeccion", sColeccionConcepto) + @" AND
                                    NP.FechaIni <= " + Motor.CrearParam(dcConsultar, "FechaFin", dFechaFinLiq) + @" AND
                                    (NP.FechaFin >= " + Motor.CrearParam(dcConsultar, "FechaIni", dFechaIniLiq) + " OR NP.FechaFin IS NULL) AND" +
                                    @" NP.ORIGEN = 4 AND
                                    NP.NUMVINCULACION = " + Motor.CrearParam(dcConsultar, "NumVinculacion", NumVinculacion) +
                                    " " + (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient ? " AND ROWNUM = 1 " : string.Empty) +
                                    " )";

                    // The scalar is turned into text so the whitespace check below can treat an
                    // empty read the same as a skipped query.
                    sFechaIncapacidad = Motor.LeerEscalar(dcConsultar, "").ToString();
                }



                // This covers both a blank sequence and a query that yielded no usable date, so
                // the caller gets 0 instead of a parse error.
                if (string.IsNullOrWhiteSpace(sFechaIncapacidad))
                    return 0;

                // Only the year and month of the parsed value are kept, and DateTime.Parse uses
                // the current culture's date rules. For a value that falls in a 30-day month, the
                // range runs from day 1 to day 30 of that month. The day and time of the value are
                // ignored.
                DateTime dtFechaIniAusencia = new DateTime(DateTime.Parse(sFechaIncapacidad).Year, DateTime.Parse(sFechaIncapacidad).Month, 1);
                DateTime dtFechaFinAusencia = new DateTime(DateTime.Parse(sFechaIncapacidad).Year, DateTime.Parse(sFechaIncapacidad).Month, DateTime.DaysInMonth(DateTime.Parse(sFechaIncapacidad).Year, DateTime.Parse(sFechaIncapacidad).Month));


                // Kept in a class field and disposed at the end of the block.
                using (dcSelIngresoBaseCotizaIncap = Motor.CrearCommand(cnBD))
                {
                    // Sums L.VALOR only for process 1 rows whose date lies inside the month built
                    // above, joined to the base table on link and payroll code. Parameters are
                    // created without values here and filled in right after.
                    dcSelIngresoBaseCotizaIncap.CommandText = @"
                    SELECT SUM(L.VALOR) VALOR
                    FROM LIQUIDACIONBASE_TCL LB
                    INNER JOIN " + _tablaLiquidacion + @" L ON L.NUMVINCULACION = LB.NUMVINCULACION AND
                                                    --L.VINCULACIONDET = LB.VINCULACIONDET AND
                                                    L.CODNOMINA = LB.CODNOMINA
                    WHERE L.CODCONCEPTO = " + Motor.CrearParam(dcSelIngresoBaseCotizaIncap, "CodConceptoBase") + @" AND
                            LB.NUMVINCULACION = " + Motor.CrearParam(dcSelIngresoBaseCotizaIncap, "NumVinculacion") + @" AND
                            L.CODPROCESO = 1 AND
                            --LB.ESTADO = 'H' AND
                            L.FECHA BETWEEN " + Motor.CrearParam(dcSelIngresoBaseCotizaIncap, "FECHAAUSENCIAINI") + " AND " + Motor.CrearParam(dcSelIngresoBaseCotizaIncap, "FECHAAUSENCIAFIN");


                    // dNumVinculacion is used here, while the date lookup above used the
                    // NumVinculacion member.
                    Motor.ValorParam(dcSelIngresoBaseCotizaIncap, "NumVinculacion", dNumVinculacion);
                    Motor.ValorParam(dcSelIngresoBaseCotizaIncap, "CodConceptoBase", sConceptoIngBase);
                    Motor.ValorParam(dcSelIngresoBaseCotizaIncap, "FECHAAUSENCIAINI", dtFechaIniAusencia);
                    Motor.ValorParam(dcSelIngresoBaseCotizaIncap, "FECHAAUSENCIAFIN", dtFechaFinAusencia);

                    // The unboxing cast requires the scalar to be a boxed decimal. Any other
                    // numeric type would throw InvalidCastException.
                    return (decimal)Motor.LeerEscalar(dcSelIngresoBaseCotizaIncap, 0m);
                }
            }
        }

        /// <summary>
        /// Returns one aggregate row for the current link. DIAS is the sum, over vacation periods
        /// with a positive balance, of entitled days minus days taken as time and as money.
        /// FECHAFIN is the latest period end date. Period 999 is excluded. Without GROUP BY, the
        /// aggregates yield a single row even when nothing matches, with null values in that case.
        /// </summary>
        public DataTable ObtenerInfoVacaciones()
        {
            using (IDbCommand dcConsultar = Motor.CrearCommand(cnBD))
            {
                dcConsultar.CommandText = @"SELECT 
                                        SUM(vdi.DiasDerecho - (vdi.DiasTomadosTiempo + vdi.DiasTomadosDinero)) DIAS,
                                        MAX(vd.FechaFin) FECHAFIN
                                    FROM 
                                        VacacionesDerecho_TCL vd,
                                        VacacionesDias_VICL vdi
                                    WHERE 
                                        vdi.NumVinculacion= vd.NumVinculacion
                                        AND vdi.Periodo = vd.Periodo
                                        and vd.NUMVINCULACION=" + Motor.CrearParam(dcConsultar, "NumVinculacion", dNumVinculacion) + @"
                                        and vd.PERIODO not in(999)
                                        AND vdi.DiasDerecho - (vdi.DiasTomadosTiempo + vdi.DiasTomadosDinero) > 0";
                return Motor.CargarDatos(dcConsultar);
            }
        }
        /// <summary>
        /// Returns the latest end date among periods in state H or P for the current link, leaving
        /// out period 999. DateTime.MinValue is passed to LeerEscalar together with the command.
        /// </summary>
        public DateTime ObtenerInfoVacacionesHistoricas()
        {
            using (IDbCommand dcConsultar = Motor.CrearCommand(cnBD))
            {
                dcConsultar.CommandText = @"SELECT 
                                    MAX(VD.FECHAFIN) FECHAFIN 
                                    FROM VACACIONESDERECHO_TCL VD
                                    WHERE
                                    1=1
                                    AND VD.NUMVINCULACION=" + Motor.CrearParam(dcConsultar, "NumVinculacion", dNumVinculacion) + @"
                                    AND VD.ESTADO IN ('H','P')
                                    AND PERIODO NOT IN (999)";
                return Convert.ToDateTime(Motor.LeerEscalar(dcConsultar, DateTime.MinValue));
            }
        }
        /// <summary>
        /// Returns one row per detail line of the vacation method assigned to the current link.
        /// Each row pairs the method's TIEMDIVISIONDIASPER with the detail's DIAS. A link with no
        /// method, or a method with no detail lines, yields an empty table.
        /// </summary>
        public DataTable ObtenerParametrosVacaciones()
        {
            using (IDbCommand dcConsultar = Motor.CrearCommand(cnBD))
            {
                dcConsultar.CommandText = @"SELECT VM.TIEMDIVISIONDIASPER, VMD.DIAS FROM VACACIONESMETODO_TCL VM
                                        INNER JOIN VACACIONESMETODODET_TCL VMD ON VM.CODVACACIONESMETODO=VMD.CODVACACIONESMETODO
                                        INNER JOIN VINCULACION_TPP V ON V.CODVACACIONESMETODO = VM.CODVACACIONESMETODO
                                        WHERE
                                        1=1
                                        AND V.NUMVINCULACION=" + Motor.CrearParam(dcConsultar, "NumVinculacion", dNumVinculacion);
                return Motor.CargarDatos(dcConsultar);
            }

        }
        /// <summary>
        /// Sums the concept for the current link by the FechaIni column, not Fecha. There is no
        /// employee or state filter.
        /// </summary>
        public decimal ValorFechasIni(string CodConcepto, DateTime FechaIni, DateTime FechaFin)
        {
            // Moves a start date earlier than the hire date up to the hire date, so nothing before
            // hiring is summed.
            if (FechaIni < dtFechaIngreso)
                FechaIni = dtFechaIngreso;

            using (dcValorFechasIni = Motor.CrearCommand(cnBD))
            {
                // BETWEEN is inclusive on both ends. The parameters are typed DbType.Date.
                dcValorFechasIni.CommandText = "Select sum(" + ValorSigno() + ") from " + _tablaLiquidacion + " Where NumVinculacion=" + Motor.CrearParam(dcValorFechasIni, "NumVinculacion") +
                        " and CodConcepto=" + Motor.CrearParam(dcValorFechasIni, "CodConcepto") + "" +
                        " and FechaIni between " + Motor.CrearParam(dcValorFechasIni, "FechaIni", System.Data.DbType.Date) + " and " + Motor.CrearParam(dcValorFechasIni, "FechaFin", System.Data.DbType.Date);
                Motor.ValorParam(dcValorFechasIni, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcValorFechasIni, "CodConcepto", CodConcepto);
                Motor.ValorParam(dcValorFechasIni, "FechaIni", FechaIni);
                Motor.ValorParam(dcValorFechasIni, "FechaFin", FechaFin);
                return (decimal)Motor.LeerEscalar(dcValorFechasIni, 0m);
            }
        }

        /// <summary>
        /// Fecha.MesesAtras turns the cut date and month count into a start date, with the hire
        /// date passed in. The work is then handed to the three-argument date-range overload.
        /// </summary>
        public decimal ValorFechas(string CodConcepto, DateTime FechaCorte, int MesesAtras)
        {
            DateTime FechaIni = Fecha.MesesAtras(FechaCorte, MesesAtras, dtFechaIngreso);
            return ValorFechas(CodConcepto, FechaIni, FechaCorte);
        }

        /// <summary>
        /// Same as the overload above but with a state filter, delegating to the four-argument
        /// range overload.
        /// </summary>
        public decimal ValorFechas(string CodConcepto, DateTime FechaCorte, int MesesAtras, string Estado)
        {
            DateTime FechaIni = Fecha.MesesAtras(FechaCorte, MesesAtras, dtFechaIngreso);
            return ValorFechas(CodConcepto, FechaIni, FechaCorte, Estado);
        }

        /// <summary>
        /// Sums the concept for the current employee and link, restricted to the given state. Rows
        /// are selected by the Fecha column within the inclusive range.
        /// </summary>
        public decimal ValorFechas(string CodConcepto, DateTime FechaIni, DateTime FechaFin, string Estado)
        {
            // Same hire-date clamp as ValorFechasIni. A range that ends before the hire date
            // becomes inverted and matches nothing.
            if (FechaIni < dtFechaIngreso)
                FechaIni = dtFechaIngreso;

            using (dcValorFechas2 = Motor.CrearCommand(cnBD))
            {
                dcValorFechas2.CommandText = "Select sum(" + ValorSigno() + ") from " + _tablaLiquidacion + " Where Estado=" + Motor.CrearParam(dcValorFechas2, "Estado") +
                        " and CodEmpleado =" + Motor.CrearParam(dcValorFechas2, "CodEmpleado") + " and NumVinculacion=" + Motor.CrearParam(dcValorFechas2, "NumVinculacion") + " and CodConcepto=" + Motor.CrearParam(dcValorFechas2, "CodConcepto") +
                " and Fecha between " + Motor.CrearParam(dcValorFechas2, "FechaIni", System.Data.DbType.Date) + " and " + Motor.CrearParam(dcValorFechas2, "FechaFin", System.Data.DbType.Date);
                Motor.ValorParam(dcValorFechas2, "Estado", Estado);
                Motor.ValorParam(dcValorFechas2, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcValorFechas2, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcValorFechas2, "CodConcepto", CodConcepto);
                Motor.ValorParam(dcValorFechas2, "FechaIni", FechaIni);
                Motor.ValorParam(dcValorFechas2, "FechaFin", FechaFin);
                return (decimal)Motor.LeerEscalar(dcValorFechas2, 0m);
            }
        }

        /// <summary>
        /// Turns the year and month into the month's last day via Fecha.UltimoDiaMes, then uses the
        /// state-filtered cut-date overload, so the whole month is covered.
        /// </summary>
        public decimal ValorMes(string CodConcepto, int Year, int Mes, string Estado)
        {
            return ValorMes(CodConcepto, Fecha.UltimoDiaMes(Year, Mes), Estado);
        }

        /// <summary>
        /// Same as above without a state filter. It calls the two-argument ValorMes, which always
        /// covers the full month.
        /// </summary>
        public decimal ValorMes(string CodConcepto, int Year, int Mes)
        {
            return ValorMes(CodConcepto, Fecha.UltimoDiaMes(Year, Mes));
        }

        /// <summary>
        /// Covers day 1 of the cut date's month up to the cut date itself, not to the month end. A
        /// cut on day 15 sums days 1 to 15 only.
        /// </summary>
        public decimal ValorMes(string CodConcepto, DateTime FechaCorte, string Estado)
        {
            DateTime FechaIni = new DateTime(FechaCorte.Year, FechaCorte.Month, 1);
            using (dcValorMesFecha2 = Motor.CrearCommand(cnBD))
            {
                dcValorMesFecha2.CommandText = "Select sum(" + ValorSigno() + ") from " + _tablaLiquidacion + " Where Estado=" + Motor.CrearParam(dcValorMesFecha2, "Estado") + " and CodEmpleado =" + Motor.CrearParam(dcValorMesFecha2, "CodEmpleado") + " and NumVinculacion=" + Motor.CrearParam(dcValorMesFecha2, "NumVinculacion")
                    + " and CodConcepto =" + Motor.CrearParam(dcValorMesFecha2, "CodConcepto") + " and Fecha between " + Motor.CrearParam(dcValorMesFecha2, "FechaIni", System.Data.DbType.Date) + " and " + Motor.CrearParam(dcValorMesFecha2, "FechaFin", System.Data.DbType.Date) + string.Empty;
                Motor.ValorParam(dcValorMesFecha2, "Estado", Estado);
                Motor.ValorParam(dcValorMesFecha2, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcValorMesFecha2, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcValorMesFecha2, "CodConcepto", CodConcepto);
                Motor.ValorParam(dcValorMesFecha2, "FechaIni", FechaIni);
                Motor.ValorParam(dcValorMesFecha2, "FechaFin", FechaCorte);
                return (decimal)Motor.LeerEscalar(dcValorMesFecha2, 0m);
            }
        }

        public decimal ValorMesNeto(int year, int mes, string estado, int modo, string coleccionConcepto)
        {
            DateTime FechaCorte = Fecha.UltimoDiaMes(year, mes);
            DateTime FechaIni = new DateTime(FechaCorte.Year, FechaCorte.Month, 1);
            using (IDbCommand dcConsultar = Motor.CrearCommand(cnBD))
            {
                dcConsultar.CommandText = @"SELECT " +
                    "SUM(CASE L.TIPOCONCEPTO WHEN 'I' THEN " + ValorSigno("L") + " ELSE 0 END) " +
                    "- SUM(CASE L.TIPOCONCEPTO WHEN 'D' THEN " + ValorSigno("L") + " ELSE 0 END) " +
                    $"FROM {_tablaLiquidacion} L " +
                    @"WHERE L.ESTADO = " + Motor.CrearParam(dcConsultar, "estado", estado) + @" AND L.CODEMPLEADO = " + Motor.CrearParam(dcConsultar, "codEmpleado", dCodEmpleado) + @" AND L.NUMVINCULACION = " + Motor.CrearParam(dcConsultar, "numVinculacion", dNumVinculacion) +
                    @" AND L.TIPOCONCEPTO IN ('I', 'D') AND L.FECHA BETWEEN " + Motor.CrearParam(dcConsultar, "fechaIni", System.Data.DbType.Date) + @" AND " + Motor.CrearParam(dcConsultar, "fechaFin", System.Data.DbType.Date);
                if (modo == 1)
                {
                    // The collection code enters the SQL as a literal through Motor.Sql.Cadena,
                    // not as a parameter.
                    dcConsultar.CommandText += " AND EXISTS (" +
                        $"SELECT 1 FROM COLECCIONCONCEPTO_TCL CC WHERE CC.CODCOLECCION = {Motor.Sql.Cadena(coleccionConcepto)} AND CC.CODCONCEPTO = L.CODCONCEPTO )";
                }
                else if (modo == 2)
                {
                    dcConsultar.CommandText += " AND NOT EXISTS (" +
                        $"SELECT 1 FROM COLECCIONCONCEPTO_TCL CC WHERE CC.CODCOLECCION = {Motor.Sql.Cadena(coleccionConcepto)} AND CC.CODCONCEPTO = L.CODCONCEPTO )";
                }
                else if (modo == 3)
                {

                    // With modo 3, income rows always pass this filter, so the collection only
                    // limits which deductions are subtracted.
                    dcConsultar.CommandText += $" AND (L.TIPOCONCEPTO = 'I' OR EXISTS (" +
                        $"SELECT 1 FROM COLECCIONCONCEPTO_TCL CC WHERE CC.CODCOLECCION = {Motor.Sql.Cadena(coleccionConcepto)} AND CC.CODCONCEPTO = L.CODCONCEPTO )) ";


                }
                else
                {
                    // Thrown for any modo other than 1, 2 or 3. The using block still disposes the
                    // command.
                    throw new ArgumentException("Modo debe ser 1 o 2");
                }
                // The date parameters were created without values in the command text and are only
                // filled here. The other parameters got their values when created.
                Motor.ValorParam(dcConsultar, "fechaIni", FechaIni);
                Motor.ValorParam(dcConsultar, "fechaFin", FechaCorte);


                return (decimal)Motor.LeerEscalar(dcConsultar, 0m);
            }
        }

        /// <summary>
        /// Covers the full calendar month of the cut date, whatever its day, for the current
        /// employee and link. A cut on day 15 of a 31-day month still sums days 1 to 31.
        /// </summary>
        public decimal ValorMes(string CodConcepto, DateTime FechaCorte)
        {
            DateTime FechaIni = new DateTime(FechaCorte.Year, FechaCorte.Month, 1);
            DateTime FechaFin = new DateTime(FechaCorte.Year, FechaCorte.Month, DateTime.DaysInMonth(FechaCorte.Year, FechaCorte.Month));
            // Shares the dcValorMesFecha3 field with ValorMesEmpleado.
            using (dcValorMesFecha3 = Motor.CrearCommand(cnBD))
            {
                dcValorMesFecha3.CommandText = "Select sum(" + ValorSigno() + ") from " + _tablaLiquidacion + " Where CodEmpleado =" + Motor.CrearParam(dcValorMesFecha3, "CodEmpleado") + " and NumVinculacion=" + Motor.CrearParam(dcValorMesFecha3, "NumVinculacion") + " and CodConcepto=" + Motor.CrearParam(dcValorMesFecha3, "CodConcepto") +
                " and Fecha between " + Motor.CrearParam(dcValorMesFecha3, "FechaIni", System.Data.DbType.Date) + " and " + Motor.CrearParam(dcValorMesFecha3, "FechaFin", System.Data.DbType.Date);
                Motor.ValorParam(dcValorMesFecha3, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcValorMesFecha3, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcValorMesFecha3, "CodConcepto", CodConcepto);
                Motor.ValorParam(dcValorMesFecha3, "FechaIni", FechaIni);
                Motor.ValorParam(dcValorMesFecha3, "FechaFin", FechaFin);
                return (decimal)Motor.LeerEscalar(dcValorMesFecha3, 0m);
            }
        }

        /// <summary>
        /// Same full-month sum as ValorMes, but leaves out rows whose origin is
        /// EnumProcedencia.RetroactivoDepuracion. That value is written into the SQL as an integer
        /// literal.
        /// </summary>
        public decimal ValorMesIndep(string CodConcepto, DateTime FechaCorte)
        {
            DateTime FechaIni = new DateTime(FechaCorte.Year, FechaCorte.Month, 1);
            DateTime FechaFin = new DateTime(FechaCorte.Year, FechaCorte.Month, DateTime.DaysInMonth(FechaCorte.Year, FechaCorte.Month));
            using (dcValorMesFecha4 = Motor.CrearCommand(cnBD))
            {
                dcValorMesFecha4.CommandText = "Select sum(" + ValorSigno() + ") from " + _tablaLiquidacion + " Where CodEmpleado =" +
                    Motor.CrearParam(dcValorMesFecha4, "CodEmpleado") + " and NumVinculacion=" + Motor.CrearParam(dcValorMesFecha4, "NumVinculacion") +
                    " and CodConcepto=" + Motor.CrearParam(dcValorMesFecha4, "CodConcepto") +
                " and Fecha between " + Motor.CrearParam(dcValorMesFecha4, "FechaIni", System.Data.DbType.Date) + " and " + Motor.CrearParam(dcValorMesFecha4, "FechaFin", System.Data.DbType.Date) +
                " and CodProcedencia <> " + ((int)EnumProcedencia.RetroactivoDepuracion).ToString();
                Motor.ValorParam(dcValorMesFecha4, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcValorMesFecha4, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcValorMesFecha4, "CodConcepto", CodConcepto);
                Motor.ValorParam(dcValorMesFecha4, "FechaIni", FechaIni);
                Motor.ValorParam(dcValorMesFecha4, "FechaFin", FechaFin);
                return (decimal)Motor.LeerEscalar(dcValorMesFecha4, 0m);
            }
        }

        /// <summary>
        /// Sums the concept for the current employee and link over every payroll whose code starts
        /// with CodNominaLike, with no date filter.
        /// </summary>
        public decimal ValorNomina(string CodConcepto, string CodNominaLike)
        {
            using (dcValorNomina = Motor.CrearCommand(cnBD))
            {
                dcValorNomina.CommandText = "Select sum(" + ValorSigno() + ") from " + _tablaLiquidacion + " Where CodEmpleado =" + Motor.CrearParam(dcValorNomina, "CodEmpleado") + " and NumVinculacion=" + Motor.CrearParam(dcValorNomina, "NumVinculacion") + " and CodConcepto=" + Motor.CrearParam(dcValorNomina, "CodConcepto") +
                " and CodNomina like " + Motor.CrearParam(dcValorNomina, "CodNominaLike");
                Motor.ValorParam(dcValorNomina, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcValorNomina, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcValorNomina, "CodConcepto", CodConcepto);
                // Appending % turns the argument into a prefix match. "A1" matches "A1", "A10" and
                // "A1X". Any % or _ inside the argument also acts as a LIKE wildcard.
                Motor.ValorParam(dcValorNomina, "CodNominaLike", CodNominaLike + "%");
                return (decimal)Motor.LeerEscalar(dcValorNomina, 0m);
            }
        }
        /// <summary>
        /// Prefix-matched payroll sum limited to rows dated on or before Fecha. The parameter is
        /// typed DbType.DateTime, so the time part of Fecha takes part in the comparison.
        /// </summary>
        public decimal ValorNomina(string CodConcepto, string CodNominaLike, DateTime Fecha)
        {
            using (dcValorNominaFecha = Motor.CrearCommand(cnBD))
            {
                dcValorNominaFecha.CommandText = "SELECT SUM(" + ValorSigno() + ") FROM " + _tablaLiquidacion + @" WHERE CodEmpleado = " + Motor.CrearParam(dcValorNominaFecha, "CodEmpleado") + @" AND NumVinculacion = " + Motor.CrearParam(dcValorNominaFecha, "NumVinculacion") + @" AND CodConcepto = " + Motor.CrearParam(dcValorNominaFecha, "CodConcepto") +
                " AND CodNomina LIKE " + Motor.CrearParam(dcValorNominaFecha, "CodNominaLike") + @" AND Fecha <= " + Motor.CrearParam(dcValorNominaFecha, "Fecha", DbType.DateTime);
                Motor.ValorParam(dcValorNominaFecha, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcValorNominaFecha, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcValorNominaFecha, "CodConcepto", CodConcepto);
                Motor.ValorParam(dcValorNominaFecha, "CodNominaLike", CodNominaLike + "%");
                Motor.ValorParam(dcValorNominaFecha, "Fecha", Fecha);
                return (decimal)Motor.LeerEscalar(dcValorNominaFecha, 0m);
            }
        }

        /// <summary>
        /// Prefix-matched payroll sum restricted to rows in the given state.
        /// </summary>
        public decimal ValorNomina(string CodConcepto, string CodNominaLike, string Estado)
        {
            using (dcValorNomina2 = Motor.CrearCommand(cnBD))
            {
                dcValorNomina2.CommandText = "Select sum(" + ValorSigno() + ") from " + _tablaLiquidacion + " Where Estado=" + Motor.CrearParam(dcValorNomina2, "Estado") + " and CodEmpleado =" + Motor.CrearParam(dcValorNomina2, "CodEmpleado") + " and NumVinculacion=" + Motor.CrearParam(dcValorNomina2, "NumVinculacion") + " and CodConcepto =" + Motor.CrearParam(dcValorNomina2, "CodConcepto") +
                " and CodNomina like " + Motor.CrearParam(dcValorNomina2, "CodNominaLike");
                Motor.ValorParam(dcValorNomina2, "Estado", Estado);
                Motor.ValorParam(dcValorNomina2, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcValorNomina2, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcValorNomina2, "CodConcepto", CodConcepto);
                Motor.ValorParam(dcValorNomina2, "CodNominaLike", CodNominaLike + "%");
                return (decimal)Motor.LeerEscalar(dcValorNomina2, 0m);
            }
        }

        /// <summary>
        /// Prefix-matched payroll sum that drops rows whose origin belongs to the given origin
        /// group. The NOT EXISTS checks each row's CodProcedencia against GrupoProcedenciaDet_TCL.
        /// </summary>
        public decimal ValorNominaProcedencia(string CodConcepto, string CodNominaLike, decimal GrupoProcedencia)
        {
            using (dcValorNominaProcedencia = Motor.CrearCommand(cnBD))
            {
                dcValorNominaProcedencia.CommandText = "Select sum(" + ValorSigno() + ") from " + _tablaLiquidacion + " L Where CodEmpleado =" + Motor.CrearParam(dcValorNominaProcedencia, "CodEmpleado") + " and NumVinculacion=" + Motor.CrearParam(dcValorNominaProcedencia, "NumVinculacion") + " and CodConcepto=" + Motor.CrearParam(dcValorNominaProcedencia, "CodConcepto") +
                " and CodNomina like " + Motor.CrearParam(dcValorNominaProcedencia, "CodNominaLike") + @"
            and not exists(Select * from GrupoProcedenciaDet_TCL GpD where GpD.CodProcedencia = L.CodProcedencia and GpD.CodGrupoProcedencia =" + Motor.CrearParam(dcValorNominaProcedencia, "GrupoProcedencia") + ")";

                Motor.ValorParam(dcValorNominaProcedencia, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcValorNominaProcedencia, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcValorNominaProcedencia, "CodConcepto", CodConcepto);
                Motor.ValorParam(dcValorNominaProcedencia, "CodNominaLike", CodNominaLike + "%");
                Motor.ValorParam(dcValorNominaProcedencia, "GrupoProcedencia", GrupoProcedencia);

                return (decimal)Motor.LeerEscalar(dcValorNominaProcedencia, 0m);
            }
        }
        /// <summary>
        /// Combines the date cap of the Fecha overload with the origin-group exclusion of
        /// ValorNominaProcedencia.
        /// </summary>
        public decimal ValorNominaProcedenciaFecha(string CodConcepto, string CodNominaLike, DateTime Fecha, decimal GrupoProcedencia)
        {
            using (dcValorNominaProcedenciaFecha = Motor.CrearCommand(cnBD))
            {
                dcValorNominaProcedenciaFecha.CommandText = "SELECT SUM(" + ValorSigno() + ") FROM " + _tablaLiquidacion + @" L WHERE CodEmpleado = " + Motor.CrearParam(dcValorNominaProcedenciaFecha, "CodEmpleado") + " AND NumVinculacion = " + Motor.CrearParam(dcValorNominaProcedenciaFecha, "NumVinculacion") + " AND CodConcepto = " + Motor.CrearParam(dcValorNominaProcedenciaFecha, "CodConcepto") +
                " AND CodNomina LIKE " + Motor.CrearParam(dcValorNominaProcedenciaFecha, "CodNominaLike") + " AND Fecha <= " + Motor.CrearParam(dcValorNominaProcedenciaFecha, "Fecha", DbType.DateTime) + @" AND not exists(Select * from GrupoProcedenciaDet_TCL GpD where GpD.CodProcedencia = L.CodProcedencia AND GpD.CodGrupoProcedencia =" + Motor.CrearParam(dcValorNominaProcedenciaFecha, "GrupoProcedencia") + ")";
                Motor.ValorParam(dcValorNominaProcedenciaFecha, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcValorNominaProcedenciaFecha, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcValorNominaProcedenciaFecha, "CodConcepto", CodConcepto);
                Motor.ValorParam(dcValorNominaProcedenciaFecha, "CodNominaLike", CodNominaLike + "%");
                Motor.ValorParam(dcValorNominaProcedenciaFecha, "Fecha", Fecha);
                Motor.ValorParam(dcValorNominaProcedenciaFecha, "GrupoProcedencia", GrupoProcedencia);

                return (decimal)Motor.LeerEscalar(dcValorNominaProcedenciaFecha, 0m);
            }
        }

        /// <summary>
        /// Sums the concept over a month for the employee alone: there is no link filter, so rows
        /// from all of the employee's links count. When a retirement date is set and comes before
        /// the cut month, the range moves back to the retirement month.
        /// </summary>
        public decimal ValorMesEmpleado(string CodConcepto, DateTime FechaCorte)
        {
            DateTime FechaInicio = new DateTime(FechaCorte.Year, FechaCorte.Month, 1);
            DateTime FechaFin = new DateTime(FechaCorte.Year, FechaCorte.Month, DateTime.DaysInMonth(FechaCorte.Year, FechaCorte.Month));

            // default(DateTime) is treated as having no retirement date. A retirement date on day
            // 20 of a month before the cut month makes that day the end of the range.
            if (FechaInicio > ObtenerRetiroFecha(dNumVinculacion) && ObtenerRetiroFecha(dNumVinculacion) != default(DateTime))
            {
                FechaFin = ObtenerRetiroFecha(dNumVinculacion);
            }

            // This must run after the step above. Once FechaInicio is moved to day 1 of the
            // retirement month, it is no longer later than the retirement date, so the end-date
            // check would fail if the order were reversed. With a retirement date on day 20, the
            // range becomes day 1 to day 20 of the retirement month.
            FechaInicio = FechaInicio > ObtenerRetiroFecha(dNumVinculacion) && ObtenerRetiroFecha(dNumVinculacion) != default(DateTime) ? new DateTime(ObtenerRetiroFecha(dNumVinculacion).Year, ObtenerRetiroFecha(dNumVinculacion).Month, 1) : FechaInicio;


            // Reuses the same command field as ValorMes(string, DateTime).
            using (dcValorMesFecha3 = Motor.CrearCommand(cnBD))
            {
                // Unlike the other monthly sums, there is no NumVinculacion condition here, so
                // only CodEmpleado, concept and date filter the rows.
                dcValorMesFecha3.CommandText = "Select sum(" + ValorSigno() + ") from " + _tablaLiquidacion + " Where CodEmpleado =" + Motor.CrearParam(dcValorMesFecha3, "CodEmpleado") +
                    " and CodConcepto=" + Motor.CrearParam(dcValorMesFecha3, "CodConcepto") + " and Fecha between " + Motor.CrearParam(dcValorMesFecha3, "FechaIni", System.Data.DbType.Date)
                    + " and " + Motor.CrearParam(dcValorMesFecha3, "FechaFin", System.Data.DbType.Date);

                Motor.ValorParam(dcValorMesFecha3, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcValorMesFecha3, "CodConcepto", CodConcepto);
                Motor.ValorParam(dcValorMesFecha3, "FechaIni", FechaInicio);
                Motor.ValorParam(dcValorMesFecha3, "FechaFin", FechaFin);

                return (decimal)Motor.LeerEscalar(dcValorMesFecha3, 0m);
            }

        }
    }
}
