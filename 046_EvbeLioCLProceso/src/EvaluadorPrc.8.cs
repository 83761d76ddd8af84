/*
 * Computes, for a worker's retirement settlement, the vacation days that were earned but not
 * taken, and records them as payroll novelties. The obsolete InsertaVacacionesPendientes writes
 * periodic novelties. InsertaVacacionesPendientes2 writes occasional novelties and first works out
 * a proportional retirement right. Both start by deleting earlier system-origin records (origin 3)
 * under the fixed codes 999 and 998, so a rerun replaces them instead of adding to them. Both then
 * load the pending rows through bdLiq, create a parent vacation request with one detail per row,
 * accumulate days according to a day type, count month ends between two dates, and insert the
 * VNPD, VNPT, VACLD and related novelties. Both methods read and write shared instance state such
 * as dNumVinculacion, bdLiq, drVinculacion and dtFechaIniFrec.
 */
using System;
using System.Diagnostics;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.BD;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.CL.Proceso
{
    public partial class EvaluadorPrc : EVROLIN.HG.Proceso.BasePrc
    {
        // Si la liquidacion lo determina, inserta en las novedades periodicas las vacaciones pendientes,
        // esto es, dias de vacaciones cumplidas pero no tomadas
        [Obsolete("Anterior metodo de insercion de vacaciones YA NO SE USA, usar VacacionesTomadas2")]
        public void InsertaVacacionesPendientes(DateTime FechaRetiro)
        {
            // Calendar of the worker's employment. It is only read when the pending rows are
            // non-empty and is only used for business-day arithmetic.
            int CodCalendario;
            // Counts the pending rows processed. The same count is stored as the value of both the
            // VNPD and VNPT novelties.
            int Altas = 0;
            decimal iCodNovedad, NumNovedad,
                    VacacionesAcumuladas;

            // Running total of compensable days. It is rounded with the VACLD concept's settings
            // only when the retirement date is on or after dtFechaIniFrec.
            VacacionesAcumuladas = 0;

            decimal dFinSemana;
            dFinSemana = 0;

            decimal dFebrero;
            dFebrero = 0;

            DateTime dtIniDias;
            // Starts at DateTime.Now. If configuration 1089 is not "S", or no row reaches the date
            // branches, this value is kept and becomes the upper bound of the month-end loop.
            DateTime dtFinDias = DateTime.Now;
            DateTime iterFecha;

            // vacBD and npBD are disposed in nested finally blocks, so both are released even if a
            // delete or an insert throws.
            VacacionesTomadas2BD vacBD = new VacacionesTomadas2BD(Motor);
            try
            {
                NovPeriodicaBD npBD = new NovPeriodicaBD(Motor);
                try
                {
                    // Fixed system code that tags every record this method creates. Deleting by
                    // the same code lets a later run clear them.
                    iCodNovedad = 999;

                    // Primero, eliminar las novedades de sistema de 
                    // Vacaciones pendientes.
                    // origen 3 = Sistema
                    npBD.BorrarNovedadesOrigen(dNumVinculacion, 3, iCodNovedad);  // CodNovedad = 999

                    // Intentar eliminar novedad de SISTEMA de tipo Vac. Pendientes,
                    // sin importar si ya existe para retroceder la liquidacion.
                    vacBD.BorrarDet(dNumVinculacion, iCodNovedad);
                    // The detail rows are deleted before their parent request, in the same order
                    // the second method uses.
                    vacBD.Borrar(dNumVinculacion, iCodNovedad);
                    // Carga las vacaciones no tomadas en el periodo
                    bdLiq.CargarVacacionesPendientes();
                    // Si se tienen periodos pendientes por pagar, crear la SOLICITUD + NOVEDADES
                    if (bdLiq.TablaVacacionesPendientes.Rows.Count > 0)
                    {
                        // Parent request for code 999. Every date field is the retirement date,
                        // and the current user and time are recorded as its author.
                        vacBD.Insertar(dNumVinculacion, iCodNovedad, "R", FechaRetiro, FechaRetiro, FechaRetiro, FechaRetiro,
                                   "D", DBNull.Value, DBNull.Value, DBNull.Value, DateTime.Now, DBNull.Value, Motor.Certificado.Usuario, "N", null);

                        // The first pending period starts on the retirement date. Each branch
                        // below then moves dtIniDias past the end of the previous period, so the
                        // periods are laid out back to back.
                        dtIniDias = FechaRetiro;
                        // Read once before the loop because every business-day call in the "H"
                        // branch needs it.
                        CodCalendario = (int)bdLiq.CodCalendarioVinculacion();
                        foreach (LiquidacionDs.VacacionesPendientesRow dr in bdLiq.TablaVacacionesPendientes)
                        {
                            // Altas counts every row here, including any with period 999. The
                            // second method skips that period.
                            Altas++;
                            // Inserta el detalle
                            vacBD.InsertarDet(dNumVinculacion, iCodNovedad, dr.Periodo, "D", FechaRetiro, FechaRetiro, dr.Dias);

                            // Compute the end date
                            if (Motor.LeerConfiguracion(1089, "S") == "S")
                            {
                                // Is 360 day commercial and tipo DiasTipo = C
                                if (dr.DiasTipo == "C")
                                {
                                    // Calendar days, for example start 2024-03-10 with 5 days
                                    // gives 2024-03-14, and the next period starts 2024-03-15. The
                                    // fractional part of Dias is kept in the double passed to
                                    // AddDays.
                                    dtFinDias = dtIniDias.AddDays((double)dr.Dias - 1);
                                    VacacionesAcumuladas = VacacionesAcumuladas + Fecha.DiferenciaDias(dtIniDias, dtFinDias);
                                    dtIniDias = dtFinDias.AddDays(1);
                                }
                                // Tipo DiasTipo = D
                                else if (dr.DiasTipo == "D")
                                {
                                    // Uses Fecha.SumaDias30 with Dias truncated to int, and
                                    // Fecha.SiguienteDiaMeses30 picks the next start.
                                    dtFinDias = Fecha.SumaDias30(dtIniDias, (int)dr.Dias);
                                    VacacionesAcumuladas = VacacionesAcumuladas + Fecha.DiferenciaDias(dtIniDias, dtFinDias);
                                    dtIniDias = Fecha.SiguienteDiaMeses30(dtFinDias);
                                }
                                // Tipo DiasTipo = H                                
                                else
                                {
                                    using (UtilHGBD BDUtil = new UtilHGBD(Motor))
                                    {
                                        // Fractional business days are rounded up before adding,
                                        // for example 2.5 becomes 3. The next period starts on the
                                        // following business day of the same calendar.
                                        dtFinDias = BDUtil.SumaDiasHabiles(
                                          CodCalendario,
                                          dtIniDias,
                                          Convert.ToInt32(
                                               Decimal.Ceiling(dr.Dias)
                                              )
                                        );
                                        // The accumulated value is the span returned by
                                        // Fecha.DiferenciaDias between the start and the computed
                                        // end, not the raw Dias of the row.
                                        VacacionesAcumuladas = VacacionesAcumuladas + Fecha.DiferenciaDias(dtIniDias, dtFinDias);
                                        // BDUtil is created and disposed for each "H" row, because
                                        // the using block sits inside the loop.
                                        dtIniDias = BDUtil.FechaHabilSiguiente(CodCalendario, dtFinDias);
                                    }
                                }
                            }
                            // En caso contrario
                            else
                                VacacionesAcumuladas = VacacionesAcumuladas + (int)dr.Dias;
                        }
                        // Calculate Feb and 31 and 30
                        iterFecha = new DateTime(
                                    FechaRetiro.Year,
                                    FechaRetiro.Month,
                                    DateTime.DaysInMonth(FechaRetiro.Year, FechaRetiro.Month)
                                    );
                        // Traced example: retirement 2023-01-15 with end 2023-03-20 visits 31 Jan
                        // (dFinSemana = 1) and 28 Feb (dFebrero += 2). It stops at 31 Mar. If the
                        // end is before the first month end, nothing is counted.
                        while (iterFecha <= dtFinDias)
                        {
                            // Counts the months in range that have 31 days.
                            if (iterFecha.Day == 31)
                                dFinSemana++;
                            // Only February's last day satisfies Day >= 28 here, because iterFecha
                            // is always a month end. A 28-day February adds 2 and a 29-day
                            // February adds 1, which is the gap up to 30.
                            if (iterFecha.Month == 2 && iterFecha.Day >= 28)
                                dFebrero = dFebrero + (30 - iterFecha.Day);
                            iterFecha = new DateTime(
                                        iterFecha.AddMonths(1).Year,
                                        iterFecha.AddMonths(1).Month,
                                        DateTime.DaysInMonth(iterFecha.AddMonths(1).Year, iterFecha.AddMonths(1).Month)
                                        );
                        }
                        // Process accumulated values only if are greater or equal to current date
                        if (FechaRetiro >= dtFechaIniFrec)
                        {
                            // Inserta las novedades periodicas de vacaciones pendientes del empleado

                            //  ¿ Dias Pendientes por tomar ?  :  1
                            NumNovedad = SecuenciaNovPeriodica(CS_VNPD);
                            // Origin 3 and code 999 mark the novelty as system-generated for this
                            // request, so BorrarNovedadesOrigen above can delete it on the next
                            // run.
                            npBD.Insertar(dNumVinculacion, CS_VNPD, FechaRetiro,
                                        FechaRetiro, Altas, 3, iCodNovedad,
                                        DBNull.Value, DBNull.Value, "R", DBNull.Value, DBNull.Value, DBNull.Value, NumNovedad, DBNull.Value);

                            //  ¿ Periodos pendientes por tomar ?  :  1
                            NumNovedad = SecuenciaNovPeriodica(CS_VNPT);
                            npBD.Insertar(dNumVinculacion, CS_VNPT, FechaRetiro,
                                        FechaRetiro, Altas, 3, iCodNovedad,
                                        DBNull.Value, DBNull.Value, "R", DBNull.Value, DBNull.Value, DBNull.Value, NumNovedad, DBNull.Value);

                            // Número de dias para compensar
                            NumNovedad = SecuenciaNovPeriodica("VACLD");
                            // dMetodoRedondeo and dDecRedondeo are instance fields overwritten
                            // here with the VACLD concept's rounding method and decimal count from
                            // concepto_tcl.
                            dMetodoRedondeo = (decimal)Motor.LeerEscalar("Select MetodoRedondeo from concepto_tcl where codconcepto =" + Motor.Sql.Cadena("VACLD"));
                            dDecRedondeo = (decimal)Motor.LeerEscalar("Select decimalesredondeo from concepto_tcl where codconcepto =" + Motor.Sql.Cadena("VACLD"));
                            // Rounding applies only in this branch. The branch for earlier
                            // retirement dates inserts VacacionesAcumuladas unrounded.
                            VacacionesAcumuladas = Util.Redondeo(VacacionesAcumuladas, (int)dMetodoRedondeo, dDecRedondeo);
                            npBD.Insertar(dNumVinculacion, "VACLD", FechaRetiro,
                                        FechaRetiro, VacacionesAcumuladas, 3, iCodNovedad, DBNull.Value, DBNull.Value,
                                        "R", DBNull.Value, DBNull.Value, DBNull.Value, NumNovedad, DBNull.Value);

                        }
                        else
                        {
                            //  ¿ Dias Pendientes por tomar ?  :  1
                            NumNovedad = SecuenciaNovPeriodica(CS_VNPD);
                            // For a retirement before dtFechaIniFrec, all three novelties are
                            // dated with dtFechaFinLiq instead of the retirement date.
                            npBD.Insertar(dNumVinculacion, CS_VNPD, dtFechaFinLiq,
                                        dtFechaFinLiq, Altas, 3, iCodNovedad,
                                        DBNull.Value, DBNull.Value, "R", DBNull.Value, DBNull.Value, DBNull.Value, NumNovedad, DBNull.Value);

                            //  ¿ Periodos pendientes por tomar ?  :  1
                            NumNovedad = SecuenciaNovPeriodica(CS_VNPT);
                            npBD.Insertar(dNumVinculacion, CS_VNPT, dtFechaFinLiq,
                                        dtFechaFinLiq, Altas, 3, iCodNovedad,
                                        DBNull.Value, DBNull.Value, "R", DBNull.Value, DBNull.Value, DBNull.Value, NumNovedad, DBNull.Value);

                            // Número de dias para compensar
                            NumNovedad = SecuenciaNovPeriodica("VACLD");
                            npBD.Insertar(dNumVinculacion, "VACLD", dtFechaFinLiq, dtFechaFinLiq,
                                          VacacionesAcumuladas, 3, iCodNovedad, DBNull.Value, DBNull.Value, "R", DBNull.Value, DBNull.Value, DBNull.Value, NumNovedad, DBNull.Value);

                        }

                        // Inserta el valor de vacaciones pendientes de la fracción del mes
                        if (dFinSemana > 0)
                        {
                            // VAXLD carries the count of 31-day months between the retirement
                            // month and the last computed end date. It is written only when that
                            // count is positive.
                            NumNovedad = SecuenciaNovPeriodica("VAXLD");
                            // Inserta las novedades periodicas de vacaciones pendientes del empleado
                            npBD.Insertar(dNumVinculacion, "VAXLD", FechaRetiro,
                                        FechaRetiro, dFinSemana, 3, iCodNovedad, DBNull.Value, DBNull.Value, "R", DBNull.Value, DBNull.Value, DBNull.Value, NumNovedad, DBNull.Value);
                        }
                        // VAFLD carries the February days added up in the month-end loop, dated on
                        // the retirement date in both date cases.
                        if (dFebrero > 0)
                        {
                            NumNovedad = SecuenciaNovPeriodica("VAFLD");
                            npBD.Insertar(dNumVinculacion, "VAFLD", FechaRetiro, FechaRetiro,
                                          dFebrero, 3, iCodNovedad, DBNull.Value, DBNull.Value, "R", DBNull.Value, DBNull.Value, DBNull.Value, NumNovedad, DBNull.Value);
                        }
                    }

                }
                finally
                {
                    // Disposed in finally so the novelty data access is released even when an
                    // earlier step throws.
                    if (npBD != null)
                        npBD.Dispose();
                }
            }
            finally
            {
                // The outer finally releases vacBD after npBD, so disposal runs in the reverse
                // order of creation.
                if (vacBD != null)
                    vacBD.Dispose();
            }
        }

        // Si la liquidacion lo determina, inserta en las novedades ocasionales las vacaciones pendientes,
        // esto es, dias de vacaciones cumplidas pero no tomadas
        public void InsertaVacacionesPendientes2(DateTime FechaRetiro, DateTime FechaLiqNovOcasional)
        {
            // Assigned only inside the pending-rows block. It is then used by both the pending and
            // the postponed loops.
            int CodCalendario;
            int Altas = 0;
            // iCodNovedadD tags the pending request and every occasional novelty; iCodNovedadR
            // tags only the postponed-with-right request.
            decimal iCodNovedadD,
                    iCodNovedadR,
                    ProporcionAplazada,
                    NumNovedad,
                    DiferenciaDias,
                    VacacionesAcumuladas;

            VacacionesAcumuladas = 0;

            decimal VacacionesAplazadas;
            VacacionesAplazadas = 0;

            decimal dFinSemana;
            dFinSemana = 0;

            decimal dFebrero;
            dFebrero = 0;

            // Holidays between the return date and the start of vacations. They are added once, to
            // the first "H" row, then zeroed.
            decimal dFestivosCompensar = 0;
            decimal dDiasFijos = 0;
            decimal dVacacionesCompensar = 0;

            DateTime dtIniDias;
            DateTime dtFinDias = DateTime.Now;
            DateTime iterFecha;
            DateTime dtIterVacAplaz;
            // dtIniVacAplaz and dtFinVacAplaz bound the retirement right period. They are set
            // below from the last recorded right or from the hire date.
            DateTime dtFinVacAplaz = DateTime.Now;
            DateTime dtIniVacAplaz = DateTime.Now;
            // Start of the pending vacations, kept so the month-end count begins from it after
            // dtIniDias has moved on.
            DateTime dtIterVacPend = DateTime.Now;

            // Filled through ref by bdLiq.VacacionesDiasDerecho. It is cast to decimal and string
            // later, so the method must supply those types.
            object diasVacDerecho = null;
            object textoDiasVacDerecho = null;

            // Compensation type of the vacation method. "H", "C" and "F" are handled; any other
            // value accumulates nothing in the switches below.
            string sTipoCompensacion = "";

            // Set when the last right ends exactly on the retirement date. The proportional days
            // are then zero and no new right row is inserted.
            bool bDerechoIgualRetiro = false;
            // Set when the computed right is negative. Only the first pending row then has its
            // days reduced by that amount.
            bool bNegativoSegunDias = false;
            // Set when the last right has no end date. The whole retirement-right calculation is
            // skipped and an error is recorded.
            bool bPreguntarSiRetiro = false;

            // Inicializar el proceso...
            iCodNovedadD = 999;
            // Second system code, used only for the parent and detail rows of postponed vacations
            // with right.
            iCodNovedadR = 998;

            // Removes the occasional novelties and vacation requests of both codes from any
            // earlier run, details before their parent request.
            using (VacacionesTomadas2BD vacBD = new VacacionesTomadas2BD(Motor))
            {
                using (NovOcasionalBD noBD = new NovOcasionalBD(Motor))
                {
                    //  Primero, eliminar las novedades de sistema de Vacaciones pendientes.
                    noBD.BorrarNovedadesOrigen(dNumVinculacion, "", 3, iCodNovedadD);  // CodNovedad = 999
                    noBD.BorrarNovedadesOrigen(dNumVinculacion, "", 3, iCodNovedadR);  // CodNovedad = 998

                    vacBD.BorrarDet(dNumVinculacion, iCodNovedadD);
                    vacBD.Borrar(dNumVinculacion, iCodNovedadD);
                    vacBD.BorrarDet(dNumVinculacion, iCodNovedadR);
                    vacBD.Borrar(dNumVinculacion, iCodNovedadR);
                }
            }
            // Removes type "P" rights with period 999, which is what InsertarVacacionesDerecho
            // below creates. The broader delete for sCodNomina runs only when bBorrarVacDerecho is
            // set.
            bdLiq.EliminarVacacionesDerechoPeriodo(dNumVinculacion, "P", 999);
            if (bBorrarVacDerecho)
                bdLiq.EliminarVacacionesDerecho(dNumVinculacion, "P", sCodNomina);

            // Obtener Último Día de Vacaciones
            decimal sPeriodoUltimaVac = bdLiq.VacacionesUltimoPerido(dNumVinculacion);

            // Obtener Días Totales del Periodo
            decimal redondeoPeriodo = VacacionesMetodoDiasPeriodo(drVinculacion.CodVacacionesMetodo);

            // Stops before any division by zero or a negative divisor. The deletions above have
            // already run, so the earlier records stay removed and nothing new is written.
            if (redondeoPeriodo <= 0)
                return;

            // Borrar Novedades Periodicas y Ocasionales de Vacaciones Pendientes
            using (NovPeriodicaBD npBD = new NovPeriodicaBD(Motor))
            {
                iCodNovedadD = 999;
                // Also clears periodic novelties with code 999, which only the older periodic
                // method creates.
                npBD.BorrarNovedadesOrigen(dNumVinculacion, 3, iCodNovedadD);  // CodNovedad = 999
            }

            // Calcular el Derecho a Vacaciones Retiro
            if (sPeriodoUltimaVac != 0)
            {
                // 1900-01-01 is the value returned when the last right has no end date.
                dtFinVacAplaz = bdLiq.ObtenerFechaFinVacDerecho(sPeriodoUltimaVac);
                if (dtFinVacAplaz == new DateTime(1900, 1, 1))
                {
                    Errores.Add(new ErrorEval("P", dCodEmpleado, sCodConcepto, dCodEsquema, iCodFormulaGrupo,
                                      "No se pudo calcular proporcion final de Vacaciones porque FechaFin es nula"));
                    bPreguntarSiRetiro = true;
                }
                else
                {
                    // la FechaFin es mayo a la fecha "aproximada" de retiro
                    // pero hay que respetar que hayan aplazados o unas pendientes por tomar (FechaFin es nula)
                    // hay que calcular desde la FechaFin hasta la fecha de retiro

                    // la FechaFin es menor o igual a la "aproximada" de retiro

                    if (dtFinVacAplaz > FechaRetiro)
                    {
                        // The last right ends after the retirement date, so the span starts at
                        // that end and runs backwards to the retirement date.
                        dtIniVacAplaz = dtFinVacAplaz;
                    }
                    else
                    {
                        // The new right starts the day after the last one ended. For example, an
                        // end of 2023-06-30 starts the right on 2023-07-01.
                        dtIniVacAplaz = dtFinVacAplaz.AddDays(1);

                        // CASO PROBLEMATICO, FechaFin DE VACACIONES DERECHOS ES IGUAL A FechaRetiro
                        if (dtFinVacAplaz.Equals(FechaRetiro))
                            bDerechoIgualRetiro = true;
                    }
                }
            }
            else
            {
                // No earlier right exists, so the right is counted from the hire date up to the
                // retirement date.
                dtIniVacAplaz = drVinculacion.FechaIngresoEmpresa;  // Usar fecha de ingreso para empezar a calcular derecho, no Fecha de Inicio Causacion
                dtFinVacAplaz = FechaRetiro;
            }

            // Cálculo de Derecho a Vacaciones Retiro
            if (!bPreguntarSiRetiro)
            {
                // The right being computed belongs to the period after the last recorded one.
                // VacacionesDiasDerecho receives this incremented value.
                sPeriodoUltimaVac++;

                if (dtFinVacAplaz > FechaRetiro)
                {
                    // Here dtIniVacAplaz is past FechaRetiro, so the span is reversed. A negative
                    // result is what later sets bNegativoSegunDias. The CS_DNLAB values over the
                    // same span are subtracted from the day count.
                    DiferenciaDias = Fecha.DiferenciaDias(dtIniVacAplaz, FechaRetiro.AddDays(1)) - bdLiq.ValorFechas(CS_DNLAB, dtIniVacAplaz, FechaRetiro.AddDays(1));
                }
                else
                {
                    // When the last right ended exactly on the retirement date, there are no new
                    // days to count.
                    if (bDerechoIgualRetiro)
                        DiferenciaDias = 0;
                    else
                        DiferenciaDias = Fecha.DiferenciaDias(dtIniVacAplaz, FechaRetiro) - bdLiq.ValorFechas(CS_DNLAB, dtIniVacAplaz, FechaRetiro);
                }

                // El periodo se envia incrementado 1
                bdLiq.VacacionesDiasDerecho(drVinculacion.CodVacacionesMetodo, sPeriodoUltimaVac, ref diasVacDerecho, ref textoDiasVacDerecho);

                // Preguntar tipo de compensacion del metodo
                sTipoCompensacion = bdLiq.MetodoCompensacionRetiro(drVinculacion.CodVacacionesMetodo);
                // For fixed compensation, the per-period right is replaced by the method's fixed
                // days before the proportion is taken.
                if (sTipoCompensacion == "F")
                {
                    diasVacDerecho = bdLiq.ObtenerDiasFijosCompensacion(drVinculacion.CodVacacionesMetodo);
                }

                // Proportional right. For example, 180 days worked, a right of 15 and a period of
                // 360 give 180 * 15 / 360 = 7.5.
                dVacacionesCompensar = DiferenciaDias * (decimal)diasVacDerecho / redondeoPeriodo;

                // Siempre crear la vacacion, si es negativa crearla sin dias...
                if (!bDerechoIgualRetiro)
                    bdLiq.InsertarVacacionesDerecho(dNumVinculacion, 999, drVinculacion.CodVacacionesMetodo,
                                dVacacionesCompensar, (string)textoDiasVacDerecho,
                                dtIniVacAplaz, FechaRetiro, "P", 0, sCodNomina);
                //  Guardar Vacaciones con Valor Negativo para guardar secuencial en la Solicitud de Vac
                if (dVacacionesCompensar < 0)
                    bNegativoSegunDias = true;
            }

            //  Insertar novedad de Vacaciones Pendientes por Tomar
            //  iNumVinculacion, CodTipoVacaciones, CdoSolicitud, Fecha, FechaInicial, FechaFinal, FechaReal,
            //                    Tiempo, Dias,           Observaciones,  Orden, AdicionadoPor, FechaAdicion, TipoDiasVacacion
            using (VacacionesTomadas2BD vacBD = new VacacionesTomadas2BD(Motor))
            {
                // Same code 999 as the first method's request, which is why both delete calls at
                // the start target it.
                using (NovOcasionalBD noBD = new NovOcasionalBD(Motor))
                {
                    // Carga las vacaciones no tomadas en el periodo
                    bdLiq.CargarVacacionesPendientes();
                    // Si se tienen periodos pendientes por pagar, crear la SOLICITUD + NOVEDADES
                    if (bdLiq.TablaVacacionesPendientes.Rows.Count > 0)
                    {
                        // Crear la Solicitud Padre 
                        vacBD.Insertar(dNumVinculacion, iCodNovedadD, "R", FechaRetiro, FechaRetiro, FechaRetiro, FechaRetiro,
                                   "D", DBNull.Value, DBNull.Value, DBNull.Value, DateTime.Now, DBNull.Value, Motor.Certificado.Usuario, "N", null);

                        // Si siguiendo la definicion de la tabla de derechos da negativa crear novedad para las vacaciones ya pagadas
                        if (dVacacionesCompensar != 0)
                        {
                            // Any non-zero right, positive or negative, is recorded as a DPRVA
                            // occasional novelty with the proportional value.
                            NumNovedad = SecuenciaNovOcasional("DPRVA");
                            noBD.Insertar(dNumVinculacion, "DPRVA", "VN",
                                                FechaLiqNovOcasional,
                                                FechaRetiro,
                                                 "R", dVacacionesCompensar, 3, iCodNovedadD,
                                                  DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value,
                                                  "ND", NumNovedad, DBNull.Value, "N", null, null);
                        }


                        using (UtilHGBD BDUtil = new UtilHGBD(Motor))
                        {
                            // Both the pending loop and the postponed "H" case use this calendar.
                            CodCalendario = (int)bdLiq.CodCalendarioVinculacion();

                            // Fecha de vacaciones empieza un día habil despues del Retiro
                            dtIniDias = BDUtil.FechaHabilSiguiente(CodCalendario, FechaRetiro);

                            // Evaluar vac. comp. Ley 1221
                            // El siguiente día Hábil laboral posterior al día de descanso remunerado es
                            DateTime dtFechaEnt = FechaRetiro.AddDays(diasDescansoRemunerado + 1);

                            // Holidays from that return date to the vacation start. A negative
                            // count is clamped to zero below.
                            dFestivosCompensar = BDUtil.DiasFestivos(CodCalendario, dtFechaEnt, dtIniDias);

                            if (dFestivosCompensar < 0)
                                dFestivosCompensar = 0;

                            // Inicializar fechas de apoyo
                            dtIterVacAplaz = new DateTime(dtIniDias.Year, dtIniDias.Month, dtIniDias.Day);
                            dtIterVacPend = new DateTime(dtIniDias.Year, dtIniDias.Month, dtIniDias.Day);

                            decimal DiasVacPend;

                            DiasVacPend = 0;

                            // Ir insertando las de Vacaciones pendientes
                            foreach (LiquidacionDs.VacacionesPendientesRow dr in bdLiq.TablaVacacionesPendientes)
                            {
                                // Period 999 is the proportional right row, so it is not counted
                                // as a pending period.
                                if (dr.Periodo != 999)
                                    Altas++;

                                // The flag is cleared on the first row, so only that row absorbs
                                // the negative right. For example, 15 days with a right of -2.5
                                // leaves 12.5.
                                if (bNegativoSegunDias)
                                {
                                    bNegativoSegunDias = false;

                                    DiasVacPend = dr.Dias - (-dVacacionesCompensar);
                                }
                                else
                                    DiasVacPend = dr.Dias;

                                // Inserta en la tabla de detalle
                                vacBD.InsertarDet(dNumVinculacion, iCodNovedadD, dr.Periodo, "D", FechaRetiro, FechaRetiro, DiasVacPend);

                                // The switch decides how the row's days are turned into
                                // compensable days.
                                switch (sTipoCompensacion)
                                {
                                    // Whole days are laid out as business days of the calendar.
                                    // Their calendar span is accumulated, and the fraction is
                                    // added as is. For example, 12.5 adds the span of 12 business
                                    // days plus 0.5.
                                    case "H":
                                        //  Diferencia de dias entre la fecha inicio de vacaciones y la fecha fin de vacaciones para este periodo
                                        dtFinDias = BDUtil.SumaDiasHabilesVacaciones2(CodCalendario, dtIniDias, Convert.ToInt32(Math.Truncate(DiasVacPend)));

                                        // Acumular los dias de vacaciones del periodo...
                                        if (Convert.ToInt32(Math.Truncate(DiasVacPend)) >= 1)
                                            VacacionesAcumuladas = VacacionesAcumuladas + Fecha.DiferenciaDiasCorrientes2(dtIniDias, dtFinDias);

                                        //  Siguiente fecha de inicio
                                        dtIniDias = dtFinDias.AddDays(1);

                                        //si existen alguna fraccion incluirla
                                        if (DiasVacPend - Convert.ToInt32(Math.Truncate(DiasVacPend)) > 0)
                                            VacacionesAcumuladas = VacacionesAcumuladas + (DiasVacPend - Convert.ToInt32(Math.Truncate(DiasVacPend)));

                                        // Siempre sumar los calendarios dentro del periodo de pendientes, si dias de feriados = 0 no afecta todo OK
                                        // Si positivo incrementar y ACUMULAR
                                        if (dFestivosCompensar > 0)
                                        {
                                            VacacionesAcumuladas = VacacionesAcumuladas + dFestivosCompensar;
                                            dFestivosCompensar = 0;
                                        }
                                        // The next row starts the day after this row ends, not on
                                        // the next business day as in the postponed loop.
                                        break;

                                    case "C":
                                        // Calendar mode adds the row's days directly, with no date
                                        // arithmetic. dtFinDias keeps its initial value.
                                        VacacionesAcumuladas = VacacionesAcumuladas + DiasVacPend;
                                        break;

                                    case "F":
                                        // Fixed mode compares the row with the right of period 1.
                                        // A match adds the fixed days; otherwise the whole
                                        // proportional right is added for that row.
                                        dDiasFijos = bdLiq.ObtenerDiasFijosCompensacion(drVinculacion.CodVacacionesMetodo);

                                        bdLiq.VacacionesDiasDerecho(drVinculacion.CodVacacionesMetodo, 1, ref diasVacDerecho, ref textoDiasVacDerecho);

                                        // No tiene en cuenta Vacaciones Compensar feriados
                                        if ((decimal)diasVacDerecho == DiasVacPend)
                                            VacacionesAcumuladas = VacacionesAcumuladas + dDiasFijos;
                                        else
                                            VacacionesAcumuladas = VacacionesAcumuladas + dVacacionesCompensar;
                                        break;
                                }
                            }
                        }

                        // Snapshot of the end of the last pending period. The month-end count
                        // below runs up to it.
                        DateTime dtFinVacPend = new DateTime(dtFinDias.Year, dtFinDias.Month, dtFinDias.Day);

                        // Carga las vacaciones aplazadas con derecho y crea su solicitud
                        bdLiq.CargarVacacionesAplazadasDerecho();
                        // Postponed periods are laid out from the same start as the pending ones,
                        // not after the pending ones end.
                        dtIniDias = dtIterVacAplaz;
                        if (bdLiq.TablaVacacionesAplazadasDer.Count > 0)
                        {
                            // A separate parent request under code 998 holds the
                            // postponed-with-right details.
                            vacBD.Insertar(dNumVinculacion, iCodNovedadR, "R", FechaRetiro, FechaRetiro, FechaRetiro, FechaRetiro,
                                       "D", DBNull.Value, DBNull.Value, DBNull.Value, DateTime.Now, DBNull.Value, Motor.Certificado.Usuario, "N", null);

                            foreach (LiquidacionDs.VacacionesAplazadasDerRow dr in bdLiq.TablaVacacionesAplazadasDer)
                            {
                                // Inserta en la tabla de detalle
                                vacBD.InsertarDet(dNumVinculacion, iCodNovedadR, dr.Periodo, "D", FechaRetiro, FechaRetiro, dr.Dias);

                                switch (sTipoCompensacion)
                                {
                                    case "H":
                                        using (UtilHGBD BDUtil = new UtilHGBD(Motor))
                                        {
                                            // Uses SumaDiasHabiles, DiferenciaDiasCorrientes and
                                            // FechaHabilSiguiente, a different set of helpers from
                                            // the pending loop. The fraction of the day count is
                                            // added on its own.
                                            dtFinDias = BDUtil.SumaDiasHabiles(CodCalendario, dtIniDias, Convert.ToInt32(Math.Truncate(dr.Dias)));
                                            VacacionesAplazadas = VacacionesAplazadas + Fecha.DiferenciaDiasCorrientes(dtIniDias, dtFinDias);
                                            dtIniDias = BDUtil.FechaHabilSiguiente(CodCalendario, dtFinDias);

                                            //si existen alguna fraccion incluirla
                                            if (dr.Dias - Convert.ToInt32(Math.Truncate(dr.Dias)) > 0)
                                                VacacionesAplazadas = VacacionesAplazadas + (dr.Dias - Convert.ToInt32(Math.Truncate(dr.Dias)));
                                        }
                                        break;

                                    case "C":
                                        VacacionesAplazadas = VacacionesAplazadas + dr.Dias;
                                        break;

                                    case "F":
                                        dDiasFijos = bdLiq.ObtenerDiasFijosCompensacion(drVinculacion.CodVacacionesMetodo);

                                        bdLiq.VacacionesDiasDerecho(drVinculacion.CodVacacionesMetodo, 1, ref diasVacDerecho, ref textoDiasVacDerecho);

                                        // A right equal to the row's days earns the full fixed
                                        // days; otherwise the row earns a truncated share.
                                        if ((decimal)diasVacDerecho == dr.Dias)
                                            VacacionesAplazadas = VacacionesAplazadas + dDiasFijos;
                                        else
                                        {
                                            // Proporcion de los dias fijos segun los dias aplazados
                                            ProporcionAplazada = dr.Dias * dDiasFijos / (decimal)diasVacDerecho;
                                            // For example, 8 days with 20 fixed days and a right
                                            // of 15 gives 10.67, which is truncated to 10.
                                            VacacionesAplazadas = VacacionesAplazadas + Decimal.Truncate(ProporcionAplazada);
                                        }
                                        break;
                                }
                            }
                        }

                        // Month ends are counted only in business-day mode. For the other modes
                        // VAXLD and VAFLD stay at zero and are not written.
                        if (sTipoCompensacion == "H")
                        {
                            // CALCULAR LOS dias entre la ultima fecha de inicio y la fecha retiro (igual a la fecha final)
                            // de estos calendarios, se deben descontar los completos que no aplican días hábiles
                            // ya se suma 30 dias por cada mes y dias sobrantes

                            iterFecha = new DateTime(
                                        dtIterVacPend.Year,
                                        dtIterVacPend.Month,
                                        DateTime.DaysInMonth(dtIterVacPend.Year, dtIterVacPend.Month)
                                        );

                            // Example: pending vacations from 2024-01-20 to 2024-03-10 visit 31
                            // Jan (dFinSemana = 1) and 29 Feb (dFebrero = 1), then stop at 31 Mar.
                            while (iterFecha <= dtFinVacPend)
                            {
                                if (iterFecha.Day == 31)
                                    dFinSemana++;
                                // Only the last day of February reaches this check, so exactly one
                                // of the two cases applies in each year.
                                if (iterFecha.Month == 2)
                                {
                                    if (iterFecha.Day == 28)
                                        dFebrero = dFebrero + 2;  // Sumar dos dias de mas si febrero tiene 28
                                    if (iterFecha.Day == 29)
                                        dFebrero++;  // Sumar solo 1 si febrero tiene 29 dias
                                }

                                iterFecha = new DateTime(
                                            iterFecha.AddMonths(1).Year,
                                            iterFecha.AddMonths(1).Month,
                                            DateTime.DaysInMonth(iterFecha.AddMonths(1).Year, iterFecha.AddMonths(1).Month)
                                            );
                            }
                        }


                        // Process accumulated values only if are greater or equal to current date
                        if (FechaRetiro >= dtFechaIniFrec)
                        {
                            // Inserta las novedades ocasionales de vacaciones pendientes del empleado

                            //  ¿ Dias Pendientes por tomar ?  :  1
                            NumNovedad = SecuenciaNovOcasional(CS_VNPD);
                            // Every occasional novelty uses code 999, including VAPLD for
                            // postponed days, so the first delete of this method removes them all
                            // on a rerun.
                            noBD.Insertar(dNumVinculacion, CS_VNPD, "VN",
                                                FechaLiqNovOcasional,
                                                FechaRetiro,
                                                 "R", Altas, 3, iCodNovedadD,
                                                  DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value,
                                                  "ND", NumNovedad, DBNull.Value, "N", null, null);

                            //  ¿ Periodos pendientes por tomar ?  :  1
                            NumNovedad = SecuenciaNovOcasional(CS_VNPT);
                            noBD.Insertar(dNumVinculacion, CS_VNPT, "VN",
                                                FechaLiqNovOcasional,
                                                FechaRetiro,
                                                 "R", Altas, 3, iCodNovedadD,
                                                  DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value,
                                                  "ND", NumNovedad, DBNull.Value, "N", null, null);

                            // dias a compensar vacaciones
                            NumNovedad = SecuenciaNovOcasional("VACLD");
                            // VACLD carries the compensable days of the pending periods, with no
                            // rounding applied in this method.
                            noBD.Insertar(dNumVinculacion, "VACLD", "VN",
                                                FechaLiqNovOcasional,
                                                FechaRetiro,
                                                 "R", VacacionesAcumuladas, 3, iCodNovedadD,
                                                  DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value,
                                                  "ND", NumNovedad, DBNull.Value, "N", null, null);

                            NumNovedad = SecuenciaNovOcasional("VAPLD");
                            // VAPLD carries the compensable days of the postponed periods. It is 0
                            // when there were no postponed rows or no matching compensation type.
                            noBD.Insertar(dNumVinculacion, "VAPLD", "VN",
                                                FechaLiqNovOcasional,
                                                FechaRetiro,
                                                 "R", VacacionesAplazadas, 3, iCodNovedadD,
                                                  DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value,
                                                  "ND", NumNovedad, DBNull.Value, "N", null, null);
                        }
                        else
                        {
                            //  ¿ Dias Pendientes por tomar ?  :  1
                            NumNovedad = SecuenciaNovOcasional(CS_VNPD);
                            // For a retirement before dtFechaIniFrec, the same four novelties are
                            // written with the same liquidation and retirement dates.
                            noBD.Insertar(dNumVinculacion, CS_VNPD, "VN",
                                                FechaLiqNovOcasional,
                                                FechaRetiro,
                                                 "R", Altas, 3, iCodNovedadD,
                                                  DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value,
                                                  "ND", NumNovedad, DBNull.Value, "N", null, null);

                            //  ¿ Periodos pendientes por tomar ?  :  1
                            NumNovedad = SecuenciaNovOcasional(CS_VNPT);
                            noBD.Insertar(dNumVinculacion, CS_VNPT, "VN",
                                                FechaLiqNovOcasional,
                                                FechaRetiro,
                                                 "R", Altas, 3, iCodNovedadD,
                                                  DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value,
                                                  "ND", NumNovedad, DBNull.Value, "N", null, null);

                            // dias a compensar vacaciones
                            NumNovedad = SecuenciaNovOcasional("VACLD");
                            noBD.Insertar(dNumVinculacion, "VACLD", "VN",
                                                FechaLiqNovOcasional,
                                                FechaRetiro,
                                                 "R", VacacionesAcumuladas, 3, iCodNovedadD,
                                                  DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value,
                                                  "ND", NumNovedad, DBNull.Value, "N", null, null);

                            NumNovedad = SecuenciaNovOcasional("VAPLD");
                            noBD.Insertar(dNumVinculacion, "VAPLD", "VN",
                                                FechaLiqNovOcasional,
                                                FechaRetiro,
                                                 "R", VacacionesAplazadas, 3, iCodNovedadD,
                                                  DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value,
                                                  "ND", NumNovedad, DBNull.Value, "N", null, null);
                        }


                        // Inserta el valor de vacaciones pendientes de la fracción del mes
                        if (dFinSemana > 0)
                        {
                            // VAXLD holds the count of 31-day months between the start and end of
                            // the pending vacations.
                            NumNovedad = SecuenciaNovOcasional("VAXLD");
                            // Inserta las novedades ocasionales de vacaciones pendientes del empleado
                            noBD.Insertar(dNumVinculacion, "VAXLD", "VN",
                                                FechaLiqNovOcasional,
                                                FechaRetiro,
                                                 "R", dFinSemana, 3, iCodNovedadD,
                                                  DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value,
                                                  "ND", NumNovedad, DBNull.Value, "N", null, null);
                        }

                        if (dFebrero > 0)
                        {
                            NumNovedad = SecuenciaNovOcasional("VAFLD");
                            // VAFLD holds the February shortfall days, 2 for a 28-day February and
                            // 1 for a 29-day one.
                            noBD.Insertar(dNumVinculacion, "VAFLD", "VN",
                                                FechaLiqNovOcasional,
                                                FechaRetiro,
                                                 "R", dFebrero, 3, iCodNovedadD,
                                                  DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value,
                                                  "ND", NumNovedad, DBNull.Value, "N", null, null);
                        }
                    }
                }
            }
        }
    }
}
