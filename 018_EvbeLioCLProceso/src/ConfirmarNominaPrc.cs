/*
 * Confirms a calculated payroll by working through every vinculación loaded for it. For each one
 * it moves liquidations, novedades, embargoes, vacations, cesantías, retefuente and pensioner
 * records to state "H", and it closes the records of vinculaciones whose definitive liquidation
 * exists. One of the InicializarConfirmacionNomina overloads must run first, because it sets the
 * payroll code, the progress-record id, the ProcesoEstadoPrc reporter and the ProcesoNomina flag
 * that every later step reads. EjecutarConfirmacion then drives the run. For each vinculación it
 * calls PrepararDatosXaCierreVigencia before ConfirmarLiquidacionIndividual, since the first fills
 * the shared bdCerrarVigenciaBeneficio table and dCodVigenciaActiva that the second consumes.
 * Progress is written to one record with status P while running, T on success and E on failure,
 * and the shared Porcen field carries the current percentage into every message.
 */
namespace EvbeLio.CL.Proceso
{
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Proceso;
    using EvbeLio.CL.BD;
    using EvbeLio.BE.BD;
    using System;
    using System.Linq;

    public class ConfirmarNominaPrc : BasePrc
    {
        /// <summary>
        /// Payroll code set by the initializer; almost every database call in a run filters by it.
        /// </summary>
        private string sCodNomina;
        private bool bCorrerFrecuencia;
        private decimal dCodFrecuencia;
        /// <summary>
        /// Code of the vigencia active on the current vinculación's payment date.
        /// PrepararDatosXaCierreVigencia resets it to 0 and then sets it, and
        /// ConfirmarLiquidacionIndividual reads it when closing benefits.
        /// </summary>
        private decimal dCodVigenciaActiva;
        /// <summary>
        /// Id of the progress record that every EstadoSet call updates; either created by Nuevo or
        /// supplied by the caller.
        /// </summary>
        private long lCodProcesoEstado;
        private ProcesoEstadoPrc prcProcesoEstado;
        /// <summary>
        /// Payroll process state read at the start of EjecutarConfirmacion. The catch block writes
        /// it back, so a failed run returns the payroll to the state it had before it was set to
        /// "C".
        /// </summary>
        private string Estado;
        /// <summary>
        /// Created fresh in EjecutarConfirmacion and holds the employee rows loaded for the current
        /// vinculación, so it must exist before PrepararDatosXaCierreVigencia or
        /// CerrarVigenciaBeneficio is called.
        /// </summary>
        private CerrarVigenciaBD bdCerrarVigenciaBeneficio;
        /// <summary>
        /// True when ExisteProcesoDet(code, 1) finds a detail for the payroll. It gates the
        /// novedad, embargo and vacation chain in ConfirmarLiquidacionIndividual and the pensioner
        /// actions.
        /// </summary>
        private bool ProcesoNomina = false;
        /// <summary>
        /// Integer percentage of vinculaciones reached so far; it is shared so that the step
        /// messages inside ConfirmarLiquidacionIndividual report the same progress as the loop.
        /// </summary>
        private long Porcen = 0;
        /// <summary>
        /// Read from configuration 137 with default "S". When true, occasional and periodic
        /// novedades are also updated, passing the payment and calculation dates.
        /// </summary>
        private bool bVacacionesAnticiparPago;
        /// <summary>
        /// Read from configuration 124 with default "A". In mode "A", retefuente rows are inserted
        /// only when earlier history exists.
        /// </summary>
        private string ModoProcesoRetefuente;
        private Motor motorGALBEDEXExterno;

        /// <summary>
        /// Half-year of a retefuente period, as returned by ObtenerPeriodoRetefunete.
        /// </summary>
        public enum PeriodoRetefuenteEnum
        {
            Primero = 1,
            Segundo = 2
        }

        public ConfirmarNominaPrc(Motor MotorPrc) : base(MotorPrc) { }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Ignores its argument; the single object parameter lets the method be used as a callback
        /// for delegates such as a thread-start or thread-pool work item.
        /// </summary>
        public void EjecutarConfirmacion(object o)
        {
            EjecutarConfirmacion();
        }

        /// <summary>
        /// Errors are not rethrown. They are logged, any open transaction is rolled back, the
        /// payroll state is restored and the progress record is set to E with the message, so
        /// callers must read the progress record to learn the outcome.
        /// </summary>
        public void EjecutarConfirmacion()
        {
            string dCodigoVinculacion = "";
            int iRegAfectador;
            int iRegTotalEmpleados = 0;
            int iContLote = 0;
            Porcen = 0;
            bdCerrarVigenciaBeneficio = new CerrarVigenciaBD(Motor);
            // Both configuration values are read once per run and reused for every vinculación.
            bVacacionesAnticiparPago = Motor.LeerConfiguracion(137, "S") == "S";
            ModoProcesoRetefuente = Motor.LeerConfiguracion(124, "A");
            try
            {
                using (ConfirmacionNominaBD bdConfirmacionNomina = new ConfirmacionNominaBD(Motor))
                {
                    Estado = bdConfirmacionNomina.ObtenerEstado(sCodNomina);
                    // An empty state means the payroll state could not be read. Throwing here
                    // lands in the catch, which writes Estado back unchanged.
                    if (Estado == "")
                        throw new ApplicationException("No se puede obtener estado del Proceso, o el Proceso no existe");

                    using (PensionLiquidacionPrc pensionLiquidacionPrc = new PensionLiquidacionPrc(Motor))
                    {
                        // Projected pensioner payrolls skip all per-vinculación work and are only
                        // closed.
                        if (pensionLiquidacionPrc.EsNominaProyectadaPensionados(sCodNomina))
                        {
                            ConfirmarNominaProyectadaPensionados(bdConfirmacionNomina);
                            return;
                        }
                    }

                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", " Cargando Vinculaciones", (decimal)Porcen);
                    // Setting the state to "C" works as a guard. When it affects no rows, the code
                    // treats this as another run already in progress and stops with status E
                    // before loading anything.
                    iRegAfectador = bdConfirmacionNomina.CambiarEstadoProcesoLiquidacion(sCodNomina, "C");
                    // Only after the state change succeeds are the vinculaciones loaded, passing
                    // "H", into the dataset's VinculacionConfirmar table that the loop below
                    // reads.
                    if (iRegAfectador > 0)
                        bdConfirmacionNomina.SeleccionarVincuLiq(sCodNomina, "H");
                    else
                    {
                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", " " + sCodNomina.ToString() + "-Al parecer existe otro proceso en ejecucion.", 0);
                        throw new ApplicationException("No carga Ningun registro para confirmar");
                    }

                    ConfirmacionNominaDs.VinculacionConfirmarDataTable VinculacionConfirmarTable = bdConfirmacionNomina.dsConfirmacionNomina.VinculacionConfirmar;
                    iRegTotalEmpleados = VinculacionConfirmarTable.Rows.Count;
                    foreach (ConfirmacionNominaDs.VinculacionConfirmarRow Fila in VinculacionConfirmarTable)
                    {
                        iContLote++;

                        // Integer division, done only inside the loop, so the row count is at
                        // least 1. For example, the 3rd of 7 rows gives 300 / 7 = 42, and the last
                        // row always gives 100.
                        Porcen = (iContLote * 100) / iRegTotalEmpleados;
                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", " " + sCodNomina + " Confirmando  Vinculacion: " + Fila.NumVinculacion.ToString(), (decimal)Porcen);

                        // Must come before ConfirmarLiquidacionIndividual, because it resets and
                        // reloads the vigencia code and employee rows for this vinculación.
                        this.PrepararDatosXaCierreVigencia(Fila.NumVinculacion);

                        dCodigoVinculacion = string.Format("Inicio CodProceso={0}", lCodProcesoEstado);
                        // The start and end audit entries both carry the progress-record id, so
                        // they can be matched to this run.
                        Motor.Auditoria.Pista(Fila.NumVinculacion, "CL", "ConfirmarNomina", "E", dCodigoVinculacion);

                        this.ConfirmarLiquidacionIndividual(Fila.NumVinculacion);

                        dCodigoVinculacion = string.Format("Fin CodProceso={0}", lCodProcesoEstado);
                        Motor.Auditoria.Pista(Fila.NumVinculacion, "CL", "ConfirmarNomina", "E", dCodigoVinculacion);
                    }
                    // The payroll returns to state "H" only after every vinculación is confirmed.
                    // Any exception skips this line, and the catch restores the original state
                    // instead.
                    bdConfirmacionNomina.CambiarEstadoProcesoLiquidacion(sCodNomina, "H");
                }
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", " " + sCodNomina.ToString() + "-Proceso de Confirmacion terminado", (decimal)Porcen);
            }
            catch (Exception e)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(e);
                // Rolls back only when the engine has a transaction open; the state restore below
                // runs in a new data object either way.
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                using (ConfirmacionNominaBD bdConfirmacionNomina = new ConfirmacionNominaBD(Motor))
                {
                    // Writes back the state read at the start, undoing the "C" set before the
                    // loop.
                    bdConfirmacionNomina.CambiarEstadoProcesoLiquidacion(sCodNomina, Estado);
                }
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", e.Message.ToString(), (decimal)Porcen);
            }
        }

        /// <summary>
        /// Se usa desde WinForms para inicializar el proceso de confirmación de nomina
        /// </summary>
        public long InicializarConfirmacionNomina(string CodNomina, bool CorrerFrecuencia)
        {
            // Checks the ConfirmarNomina permission before any field is set, then creates a new
            // progress record of type "CF" and returns its id so the caller can follow the run.
            Motor.Seguridad.Permiso("ConfirmarNomina", "E");
            sCodNomina = CodNomina;
            bCorrerFrecuencia = CorrerFrecuencia;

            prcProcesoEstado = new ProcesoEstadoPrc(Motor);
            lCodProcesoEstado = prcProcesoEstado.Nuevo("Confirmacion de Nomina " + CodNomina, "CF");

            // verifica si la nomina tiene novedades automáticas
            using (ConfirmacionNominaBD confirBD = new ConfirmacionNominaBD(Motor))
            {
                ProcesoNomina = confirBD.ExisteProcesoDet(sCodNomina, 1);
            }

            return lCodProcesoEstado;
        }

        /// <summary>
        /// Overload for callers that already created the progress record; it adopts the given id
        /// and marks the record P instead of creating one.
        /// </summary>
        public void InicializarConfirmacionNomina(long CodProceso, string CodNomina, bool CorrerFrecuencia)
        {
            Motor.Seguridad.Permiso("ConfirmarNomina", "E");
            sCodNomina = CodNomina;
            bCorrerFrecuencia = CorrerFrecuencia;

            prcProcesoEstado = new ProcesoEstadoPrc(Motor);
            lCodProcesoEstado = CodProceso;

            // verifica si la nomina tiene novedades automáticas
            using (ConfirmacionNominaBD confirBD = new ConfirmacionNominaBD(Motor))
            {
                ProcesoNomina = confirBD.ExisteProcesoDet(sCodNomina, 1);
            }

            prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", " Proceso configurado", 0);
        }

        /// <summary>
        /// Months below 7 map to Primero and all others to Segundo; for example, 6 gives Primero
        /// and 7 gives Segundo. There is no range check, so 0 gives Primero and 13 gives Segundo.
        /// </summary>
        public PeriodoRetefuenteEnum ObtenerPeriodoRetefunete(int Mes)
        {
            if (Mes < 7)
                return PeriodoRetefuenteEnum.Primero;
            else
                return PeriodoRetefuenteEnum.Segundo;
        }

        /// <summary>
        /// Reads the employee table that PrepararDatosXaCierreVigencia filled. For each row with a
        /// retirement date, it closes enjoyments, subscriptions and novedades of the given
        /// vigencia, using that date as the cut-off. Rows without a retirement date are skipped,
        /// and an empty table does nothing.
        /// </summary>
        public void CerrarVigenciaBeneficio(decimal CodVigenciaActiva, decimal NumVinculacion)
        {
            DateTime dtFechaIniVigenciaAnterior;
            for (int i = 0; i < bdCerrarVigenciaBeneficio.TablaDatosEmpleado.Rows.Count; i++)
            {
                if (!((CierreVigenciaDs.DatosEmpleadoRow)bdCerrarVigenciaBeneficio.TablaDatosEmpleado.Rows[i]).IsRetiroFechaNull())
                {
                    dtFechaIniVigenciaAnterior = ((CierreVigenciaDs.DatosEmpleadoRow)bdCerrarVigenciaBeneficio.TablaDatosEmpleado.Rows[i]).RetiroFecha;
                    bdCerrarVigenciaBeneficio.CerrarDisfrutesxEmpleado(CodVigenciaActiva, NumVinculacion, dtFechaIniVigenciaAnterior);
                    bdCerrarVigenciaBeneficio.CerrarSuscripcionxEmpleado(CodVigenciaActiva, NumVinculacion);
                    bdCerrarVigenciaBeneficio.CerrarNovedadesxEmpleado(CodVigenciaActiva, dtFechaIniVigenciaAnterior, NumVinculacion);
                }
            }
        }

        /// <summary>
        /// Finds the vigencia active on this vinculación's payment date and loads the employee data
        /// for its date range into bdCerrarVigenciaBeneficio.
        /// </summary>
        public void PrepararDatosXaCierreVigencia(decimal NumVinculacion)
        {
            DateTime dtFechaIniVigenciaAnterior;
            DateTime dtFechaIni;
            DateTime dtFechaFin;
            VigenciaDs.VigenciaDataTable VigenciaTable;
            VigenciaDs.VigenciaRow Fila;

            DateTime dtFechaPagoNomina;
            using (ConfirmacionNominaBD bdConfirmacionNomina = new ConfirmacionNominaBD(Motor))
            {
                // These MinValue starting values are overwritten by InfoLiqBaseFechas through the
                // ref parameters.
                dtFechaPagoNomina = DateTime.MinValue;
                DateTime dtFechaCalculoActualCaja = DateTime.MinValue;
                bdConfirmacionNomina.InfoLiqBaseFechas(NumVinculacion, sCodNomina, ref dtFechaPagoNomina, ref dtFechaCalculoActualCaja);
            }

            dtFechaIniVigenciaAnterior = bdCerrarVigenciaBeneficio.FechaInicialVigenciaActiva(dtFechaPagoNomina);
            // Both the code and the table are reset before the check, so a vinculación without an
            // active vigencia does not reuse the previous vinculación's code and rows.
            dCodVigenciaActiva = 0;
            bdCerrarVigenciaBeneficio.TablaDatosEmpleado.Clear();
            // When the start date returned is 01/01/1900, no vigencia is looked up, the code stays
            // 0 and the table stays empty.
            if (!dtFechaIniVigenciaAnterior.Equals(EVROLIN.HG.Comun.Fecha.ParseFecha("01/01/1900")))
            {
                dCodVigenciaActiva = bdCerrarVigenciaBeneficio.CodigoVigenciaActiva(dtFechaPagoNomina);
                using (VigenciaBD VigenciaBD = new VigenciaBD(Motor))
                {
                    VigenciaBD.Seleccionar(dCodVigenciaActiva);
                    VigenciaTable = VigenciaBD.TablaVigencia;
                }
                // Employee data is loaded only when exactly one vigencia row is found; zero or
                // several rows leave the table empty.
                if (VigenciaTable.Rows.Count == 1)
                {
                    Fila = (VigenciaDs.VigenciaRow)VigenciaTable.Rows[0];
                    using (ConfirmacionNominaBD bdConfirmacionNomina = new ConfirmacionNominaBD(Motor))
                    {
                        dtFechaIni = Fila.FechaIni;
                        dtFechaFin = Fila.FechaFin;
                    }

                    bdCerrarVigenciaBeneficio.ObtenerDatosEmpleado(NumVinculacion, dtFechaIni, dtFechaFin);
                }
            }
        }

        /// <summary>
        /// Confirms one vinculación. The base-liquidation change to "H" works as a guard: if it
        /// updates no rows, the method throws and EjecutarConfirmacion's catch aborts the whole
        /// run. Otherwise the steps below run in order, each gated by the processes or flags
        /// present for the payroll, and the liquidation itself is moved to "H" last.
        /// </summary>
        public void ConfirmarLiquidacionIndividual(decimal NumVinculacion)
        {
            decimal dCodPersona;
            int ConfirmarLiquidacionBase = 0;
            int ActulizarEstado = 0;
            DateTime dtFechaPagoNomina;
            DateTime dtFechaCalculoActualCaja;
            using (ConfirmacionNominaBD bdConfirmacionNomina = new ConfirmacionNominaBD(Motor))
            {
                // Decimal.Parse throws on a non-numeric person code, which aborts the run.
                dCodPersona = Decimal.Parse(bdConfirmacionNomina.CodEmpleadoxVinculacion(NumVinculacion));

                dtFechaPagoNomina = DateTime.MinValue;
                dtFechaCalculoActualCaja = DateTime.MinValue;
                // The payment and calculation dates obtained here feed most of the date-bounded
                // updates below.
                bdConfirmacionNomina.InfoLiqBaseFechas(NumVinculacion, sCodNomina, ref dtFechaPagoNomina, ref dtFechaCalculoActualCaja);

                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", " " + sCodNomina + "-Cambiar estado liquidacion base  Vinculacion: " + NumVinculacion.ToString(), (decimal)Porcen);
                ActulizarEstado = bdConfirmacionNomina.CambiarEstadoLiquidacionBase_TCL(NumVinculacion, sCodNomina, "H");

                // Records that the embargo accumulation and state were already updated in the
                // ProcesoNomina branch, so the concept 6342 block below does not repeat them.
                bool estadoEmbargoOk = false;
                if (ActulizarEstado > 0)
                {
                    if (ProcesoNomina)
                    {
                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", " " + sCodNomina + "-Cambiar estado Novedad Ocasional  Vinculacion: " + NumVinculacion.ToString(), (decimal)Porcen);
                        if (bVacacionesAnticiparPago)
                        {
                            bdConfirmacionNomina.CambiarEstadoNovOcasional_TCL(NumVinculacion, sCodNomina, "H", dtFechaPagoNomina, dtFechaCalculoActualCaja);
                            bdConfirmacionNomina.ActualizarEstadoNovPeriodica(NumVinculacion, sCodNomina, "H", dtFechaPagoNomina, dtFechaCalculoActualCaja);
                        }
                        bdConfirmacionNomina.CambiarEstadoNovOcasional_NPA(NumVinculacion, sCodNomina, "H");
                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", " " + sCodNomina + "-Actualizar el Valor acumulado a Novedad ocasional Vinculacion: " + NumVinculacion.ToString(), (decimal)Porcen);
                        bdConfirmacionNomina.ActualizarValorAcumNovPeriodica_TCL(NumVinculacion, sCodNomina);

                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", " " + sCodNomina + "-Actualizar el Valor acumulado a Embargo Vinculacion: " + NumVinculacion.ToString(), (decimal)Porcen);
                        bdConfirmacionNomina.ActualizarValorAcumEmbargo_TCL(NumVinculacion, sCodNomina);

                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", " " + sCodNomina + "-Actualizar el Estado a Embargo Vinculacion: " + NumVinculacion.ToString(), (decimal)Porcen);
                        bdConfirmacionNomina.ActualizarEstadoEmbargo_TCL(NumVinculacion);
                        estadoEmbargoOk = true;

                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", " " + sCodNomina + "-Actualizar Fecha Final de Novedad Periodica Vinculacion: " + NumVinculacion.ToString(), (decimal)Porcen);
                        bdConfirmacionNomina.ActualizarEstadoNovPeriodicaDeEstadoEmbargo(NumVinculacion, dtFechaCalculoActualCaja);

                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", " " + sCodNomina + "-Actualizar Fecha Final de Novedad Periodica Vinculacion: " + NumVinculacion.ToString(), (decimal)Porcen);
                        bdConfirmacionNomina.ActualizarEstadoNovPeriodica_TCL(NumVinculacion, dtFechaCalculoActualCaja);

                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", " " + sCodNomina + "-Actualizar Estado de Novedad Periodica Cerradas Vinculacion: " + NumVinculacion.ToString(), (decimal)Porcen);
                        bdConfirmacionNomina.ActulizarEstadoNovPeriodicaCerradas(NumVinculacion, sCodNomina);

                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", " " + sCodNomina + "-Cambiar estado Vacaciones tomadas Vinculacion: " + NumVinculacion.ToString(), (decimal)Porcen);
                        bdConfirmacionNomina.CambiarEstadoVacacionesTomadas_TCL(NumVinculacion, "H", dtFechaPagoNomina, dtFechaCalculoActualCaja);

                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", " " + sCodNomina + "-Cambiar estado Vacaciones Derecho Vinculacion: " + NumVinculacion.ToString(), (decimal)Porcen);
                        bdConfirmacionNomina.CambiarEstadoVacacionesDerecho_TCL(NumVinculacion, "H", dtFechaPagoNomina, dtFechaCalculoActualCaja);
                    }

                    // Definitive-liquidation branch. It runs when a confirmed definitive
                    // liquidation exists for this vinculación and its dates, or when a detached
                    // one exists.
                    if (bdConfirmacionNomina.ExisteLiquidacionDefConfirmada(sCodNomina, NumVinculacion, dtFechaPagoNomina, dtFechaCalculoActualCaja) || bdConfirmacionNomina.ExisteLiqDefDesligada(sCodNomina, NumVinculacion))
                    {
                        // elimina los registros en base proyectada de otra vinculacion
                        bdConfirmacionNomina.BorrarVinculacionDetfNoConfirmadaAndProyectadas(NumVinculacion, dtFechaPagoNomina, dtFechaCalculoActualCaja);
                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", " " + sCodNomina + "-Cerrar VinculacionDet x Liquidacion Definitiva  Vinculacion: " + NumVinculacion.ToString(), (decimal)Porcen);
                        // The retirement date is the cut-off for closing and deleting
                        // VinculacionDet rows and for closing the fund record below.
                        DateTime dtRetiroFecha = bdConfirmacionNomina.ObtenerRetiroFecha(NumVinculacion);
                        bdConfirmacionNomina.CerrarRegistroVinculacionDetxLiqDefinitiva(sCodNomina, NumVinculacion, dtRetiroFecha);

                        bdConfirmacionNomina.BorrarEntiempoVinculacionDetxLiqDefinitiva(NumVinculacion, dtRetiroFecha);
                        bdConfirmacionNomina.CambiarEstadoVinculacion(NumVinculacion);

                        // Uses dCodVigenciaActiva and the employee rows that
                        // PrepararDatosXaCierreVigencia loaded for this same vinculación.
                        CerrarVigenciaBeneficio(dCodVigenciaActiva, NumVinculacion);
                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", " " + sCodNomina + "-Actualizar Fecha Final de Novedad Periodica Vinculacion: " + NumVinculacion.ToString(), (decimal)Porcen);
                        bdConfirmacionNomina.ActulizarFechaFinNovPeriodicaRetiro(NumVinculacion, sCodNomina, dtFechaCalculoActualCaja);

                        // The fund employee record is closed when the person has no other open
                        // vinculación, or when the other open vinculación has a scheme change;
                        // otherwise it stays open.
                        if (!bdConfirmacionNomina.ExisteOtraVinculacionAbierta(NumVinculacion, dCodPersona))
                        {
                            prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", " " + sCodNomina + "-Cerrar Fondo Empleado x Liquidacion Definitiva  Vinculacion: " + NumVinculacion.ToString(), (decimal)Porcen);
                            bdConfirmacionNomina.CerrarRegistroFondoEmpleadoxLiqDefinitiva(dCodPersona, dtRetiroFecha);
                        }
                        else if (bdConfirmacionNomina.ExisteVinculacionAbiertaConCambioEsquema(NumVinculacion, dCodPersona))
                        {
                            prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", " " + sCodNomina + "-Cerrar Fondo Empleado x Cambio Esquema  Vinculacion: " + NumVinculacion.ToString(), (decimal)Porcen);
                            bdConfirmacionNomina.CerrarRegistroFondoEmpleadoxLiqDefinitiva(dCodPersona, dtRetiroFecha);
                        }
                    }

                    // A prima provision is generated for this vinculación only when the payroll
                    // includes the Provision_prima process.
                    if (bdConfirmacionNomina.ExisteProceso(sCodNomina, (int)EnumProceso.Provision_prima))
                    {
                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", $" {sCodNomina}-Generar Provisión prima Vinculacion: " + NumVinculacion.ToString(), (decimal)Porcen);
                        new PrimaNavidadPrc(Motor).PrimaNavidadProvision(sCodNomina, NumVinculacion, false, true);
                    }

                    if (bdConfirmacionNomina.ExisteProceso(sCodNomina, (int)EnumProceso.Retefuente))
                    {
                        bdConfirmacionNomina.CargarInformacionRetefuente(sCodNomina, NumVinculacion);
                        ConfirmacionNominaDs.InformacionReteFuenteDataTable InformacionReteFuenteTable = (ConfirmacionNominaDs.InformacionReteFuenteDataTable)bdConfirmacionNomina.DataSourceReteFuente;
                        DateTime dtFechaInicio, dtFechaFin, dtFecha;
                        dtFecha = bdConfirmacionNomina.ObtenerFechaCorte(sCodNomina, (int)EnumProceso.Retefuente);
                        // Retefuente results are stored only when exactly one result row was
                        // loaded; any other count inserts nothing and raises no error.
                        if (InformacionReteFuenteTable.Rows.Count == 1)
                        {
                            ConfirmacionNominaDs.InformacionReteFuenteRow Fila = (ConfirmacionNominaDs.InformacionReteFuenteRow)InformacionReteFuenteTable.Rows[0];

                            // The cut-off date must fall on 30 November or 31 May, and any other
                            // day throws and rolls back the run. A 30 November cut-off in year Y
                            // gives 1 January to 30 June of Y+1; a 31 May cut-off gives 1 July to
                            // 31 December of Y.
                            if (dtFecha.ToString("ddMM") == "3011" || dtFecha.ToString("ddMM") == "3105")
                            {
                                if (dtFecha.ToString("ddMM") == "3011")
                                {
                                    dtFechaInicio = new DateTime(dtFecha.AddYears(1).Year, 1, 1);
                                    dtFechaFin = new DateTime(dtFecha.AddYears(1).Year, 6, 30);
                                }
                                else
                                {
                                    dtFechaInicio = new DateTime(dtFecha.Year, 7, 1);
                                    dtFechaFin = new DateTime(dtFecha.Year, 12, 31);
                                }

                                // In mode "A", the row is inserted only when history exists for
                                // six months before the new start; for example, a start of 1 July
                                // checks 1 January of the same year. Any other mode always
                                // inserts.
                                if (ModoProcesoRetefuente == "A")
                                {
                                    if (bdConfirmacionNomina.ExisteHistoricoRetefuente(NumVinculacion, dtFechaInicio.AddMonths(-6)))
                                        bdConfirmacionNomina.InsertarReteFuente(NumVinculacion, dtFechaInicio, dtFechaFin, Fila.Valor);
                                }
                                else
                                {
                                    bdConfirmacionNomina.InsertarReteFuente(NumVinculacion, dtFechaInicio, dtFechaFin, Fila.Valor);
                                }
                            }
                            else
                                throw new ApplicationException("Error a insertar Información Resultado Retefuente, Fecha no establecidas");
                        }
                    }

                    // consigna las cesantias
                    if (bdConfirmacionNomina.ExisteProceso(sCodNomina, (int)EnumProceso.Cesantias) || bdConfirmacionNomina.ExisteLiquidacionDefConfirmada(sCodNomina, NumVinculacion, dtFechaPagoNomina, dtFechaCalculoActualCaja))
                    {
                        // Runs when the payroll has a cesantías process, or when a confirmed
                        // definitive liquidation exists for this vinculación.
                        using (InteresesCesantiasPrc intCesPrc = new InteresesCesantiasPrc(Motor))
                        {
                            intCesPrc.ConfirmarCesantia(NumVinculacion, sCodNomina, dCodPersona, dtFechaPagoNomina);
                        }
                    }

                    //CodConc = 6342  Administracion Definitiva de PCL y L.Administrativos 
                    if (bdConfirmacionNomina.ExisteProceso(sCodNomina, 6342, "6") && !estadoEmbargoOk)
                    {
                        // Repeats the embargo accumulation and state steps only when the
                        // ProcesoNomina branch did not already run them.
                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", " " + sCodNomina + "-Actualizar el Valor acumulado a Novedad ocasional Vinculacion: " + NumVinculacion.ToString(), (decimal)Porcen);
                        bdConfirmacionNomina.ActualizarValorAcumNovPeriodica_TCL(NumVinculacion, sCodNomina);

                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", " " + sCodNomina + "-Actualizar el Valor acumulado a Embargo Vinculacion: " + NumVinculacion.ToString(), (decimal)Porcen);
                        bdConfirmacionNomina.ActualizarValorAcumEmbargo_TCL(NumVinculacion, sCodNomina);

                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", " " + sCodNomina + "-Actualizar el Estado a Embargo Vinculacion: " + NumVinculacion.ToString(), (decimal)Porcen);
                        bdConfirmacionNomina.ActualizarEstadoEmbargo_TCL(NumVinculacion);
                    }

                    // Retroactive novedades are moved to "H" for every vinculación that passes the
                    // guard, whatever processes the payroll includes.
                    bdConfirmacionNomina.ActualizarEstadoNovRetroActivo(NumVinculacion, sCodNomina, "H");

                    // Reliquidation novedades change only when either reliquidation process exists
                    // and this vinculación has such a novedad.
                    if (
                        (bdConfirmacionNomina.ExisteProceso(sCodNomina, (int)EnumProceso.Reliquidacion) || bdConfirmacionNomina.ExisteProceso(sCodNomina, (int)EnumProceso.Reliquidacion_nomina_GALBEDEX)) &&
                        bdConfirmacionNomina.ExisteNovReliquidacion(sCodNomina, NumVinculacion))
                    {
                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", " " + sCodNomina + "-Cambiar estado novedad Reliquidación: " + NumVinculacion.ToString(), (decimal)Porcen);
                        bdConfirmacionNomina.ActualizarEstadoNovReliq_TCL(sCodNomina, "H", NumVinculacion);
                        // A GALBEDEX reliquidation also marks NPA occasional entries, which the
                        // reliquidation process alone does not.
                        if (bdConfirmacionNomina.ExisteProceso(sCodNomina, (int)EnumProceso.Reliquidacion_nomina_GALBEDEX))
                            bdConfirmacionNomina.CambiarEstadoNovOcasional_NPA(NumVinculacion, sCodNomina, "H");
                    }

                    // Called for every vinculación; the method itself checks whether the pensioner
                    // scheme and ProcesoNomina apply.
                    AccionesPensionados(bdConfirmacionNomina, NumVinculacion, sCodNomina);

                    // A vacation scheme change repeats the taken-vacation and novedad updates,
                    // independently of ProcesoNomina.
                    if (bdConfirmacionNomina.ExisteProceso(sCodNomina, (int)EnumProceso.Cambio_de_esquema_Vacaciones))
                    {
                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", $" {sCodNomina} - Cambiar estado Vacaciones tomadas Vinculacion: " + NumVinculacion.ToString(), (decimal)Porcen);
                        bdConfirmacionNomina.CambiarEstadoVacacionesTomadas_TCL(NumVinculacion, "H", dtFechaPagoNomina, dtFechaCalculoActualCaja);

                        bdConfirmacionNomina.ActualizarEstadoNovPeriodica(NumVinculacion, sCodNomina, "H", dtFechaPagoNomina, dtFechaCalculoActualCaja);
                        bdConfirmacionNomina.CambiarEstadoNovOcasional_TCL(NumVinculacion, sCodNomina, "H", dtFechaPagoNomina, dtFechaCalculoActualCaja);
                    }

                    //CodConc = 9106  Cambio de esquema - pensionados
                    if (bdConfirmacionNomina.ExisteProceso(sCodNomina, 9106, "0"))
                    {
                        // Concept 9106 with "0" moves occasional novedades to "H" using the
                        // payment and calculation dates.
                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", $" {sCodNomina} - Cambiar estado novedad ocasional: " + NumVinculacion.ToString(), (decimal)Porcen);
                        bdConfirmacionNomina.CambiarEstadoNovOcasional_TCL(NumVinculacion, sCodNomina, "H", dtFechaPagoNomina, dtFechaCalculoActualCaja);
                    }

                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", " " + sCodNomina + "-Cambiar estado liquidacion  Vinculacion: " + NumVinculacion.ToString(), (decimal)Porcen);
                    // Moved last, after all the records that depend on the liquidation have been
                    // updated.
                    ConfirmarLiquidacionBase = bdConfirmacionNomina.CambiarEstadoLiquidacion_TCL(NumVinculacion, sCodNomina, "H");
                }
                else
                    throw new ApplicationException("Al parecer existe otro proceso en ejecucion");
            }
        }

        /// <summary>
        /// Acts only under the pensioner scheme and when ProcesoNomina is set. It first updates the
        /// pensioner state, then updates embargoes for the liquidated GALBEDEX novedades; a null or
        /// empty list skips the external engine entirely.
        /// </summary>
        private void AccionesPensionados(ConfirmacionNominaBD confirmacionNominaBD, decimal numVinculacion, string codNomina)
        {
            if (PensionLiquidacionPrc.EsEsquemaPensionado(Motor))
            {
                // Casos en que hay reconocimientos de ausentismos liquidados
                if (ProcesoNomina)
                {
                    confirmacionNominaBD.ActualizarEstadoPensionado(numVinculacion);

                    var novedadesGalbedexLiquidadas = confirmacionNominaBD.NovedadesGalbedexLiquidadas(numVinculacion, codNomina);
                    if (novedadesGalbedexLiquidadas != null && novedadesGalbedexLiquidadas.Any())
                    {
                        // The external GALBEDEX engine is created on first need and kept in a field
                        // for the rest of the run.
                        if (motorGALBEDEXExterno == null)
                            motorGALBEDEXExterno = PensionadoGALBEDEXPrc.ObtenerMotorGALBEDEXExterno(Motor);

                        confirmacionNominaBD.ActualizarEmbargoNovedadGALBEDEX(numVinculacion, novedadesGalbedexLiquidadas, motorGALBEDEXExterno);
                    }
                }
            }
        }

        /// <summary>
        /// Moves a projected pensioner payroll straight to "H" and reports 100 percent. No
        /// vinculación is loaded and the "C" guard is never set.
        /// </summary>
        private void ConfirmarNominaProyectadaPensionados(ConfirmacionNominaBD bdConfirmacionNomina)
        {
            bdConfirmacionNomina.CambiarEstadoProcesoLiquidacion(sCodNomina, "H");
            prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", " " + sCodNomina + "-Proceso de Confirmacion proyectada terminado", 100);
        }
    }

    /// <summary>
    /// Holds a payroll code and a run flag with the same names as InicializarConfirmacionNomina's
    /// parameters; the parameterless constructor leaves CodNomina null and CorrerFrecuencia false.
    /// </summary>
    public class ParamConfirmacion
    {
        public string CodNomina;
        public bool CorrerFrecuencia;

        public ParamConfirmacion()
        { }

        public ParamConfirmacion(string CodNomina, bool CorrerFrecuencia)
        {
            this.CodNomina = CodNomina;
            this.CorrerFrecuencia = CorrerFrecuencia;
        }
    }
}
