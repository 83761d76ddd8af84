/*
 * Moves a benefit request (prestación) to the next step of its workflow and keeps its beneficiary
 * list in step. Each move takes the newest process record of the prestación, looks up the action
 * for its current step and the given step outcome, and builds a new process record for the next
 * step with the action's prestación state. It then hands the result to a single `_prestacionOTBD`
 * method. When a specific beneficiary is given, the prestación only takes the new state once every
 * non-suspended beneficiary's payment state matches it. `ModificarBeneficiariosOT` imports
 * beneficiaries from a referenced pension, auxilio or cesantía record, or removes those marked as
 * previous.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.Comun;
using FendaNo.Modelo.PE;
using PensionSustitucion_MPE = EvbeLio.PE.Modelo.PensionSustitucion_MPE;
using PresOTFondoPrivado_MPE = EvbeLio.PE.Modelo.PresOTFondoPrivado_MPE;
using PrestacionOTRepresenta_MPE = EvbeLio.PE.Modelo.PrestacionOTRepresenta_MPE;
using ProcesoAccionOT_M = FendaNo.Modelo.PE.TO.ProcesoAccionOT_M_TO;
using BeneficiarioPrestacion_M = FendaNo.Modelo.PE.TO.BeneficiarioPrestacion_M_TO;
using EstadoPasoAuxilioEnum = FendaNo.Modelo.PE.TO.EstadoPasoAuxilioEnum;
using EnumHelper = FendaNo.Modelo.PE.TO.EnumHelper;

namespace EvbeLio.PE.Proceso
{
    public partial class PrestacionOTPrc : EVROLIN.HG.Proceso.BasePrc
    {
        /// <summary>
        /// Works only when the configured value for key
        /// PREOT_APLBEN_{CODTIPOPRESTACION}-{CODTIPOTRAMITE} is not "N". For example, prestación
        /// type 5 with trámite type 2 reads "PREOT_APLBEN_5-2". In mode "I" it copies beneficiaries
        /// from `codPrestacionRef` according to `tipo`. In mode "D" it deletes the beneficiaries of
        /// `codPrestacion` flagged as previous. Any other mode does nothing.
        /// </summary>
        public void ModificarBeneficiariosOT(decimal codPrestacion, decimal codPrestacionRef, string modo,
            string tipo)
        {
            var prestacionOT = SeleccionarPrestacionOT(codPrestacion);
            var aplicaBeneficiariosOT = Motor.LeerConfiguracion2EF(
                string.Format("PREOT_APLBEN_{0}-{1}", prestacionOT.CODTIPOPRESTACION, prestacionOT.CODTIPOTRAMITE),
                "S");

            // Only the exact value "N" stops the method; any other value, including "S", lets it
            // continue.
            if (aplicaBeneficiariosOT == "N") return;

            if (modo == "I")
            {
                var pensionBeneficiario = new List<PensionBeneficiario_M>();
                var prestacionOTBeneficiario = new List<BeneficiarioPrestacion_M>();
                var auxilioBeneficiario = new List<AuxilioBeneficiario_MPE>();

                // Starts empty, so a `tipo` other than "PEN", "AUX" or "CES" converts and saves
                // nothing.
                var beneficiariosOT = new List<PrestacionOTBeneficiario>();

                //Cargar beneficiarios de pensión
                if (tipo == "PEN")
                {
                    // Each source type has its own process object; all three paths convert their
                    // records through `ConvertAPrestacionBeneficiarioOT` into the same target
                    // type.
                    using (var pensionPrc = new PE.Proceso.SolicitudPrestacionPensionPrc(Motor))
                    {
                        //Cargar beneficiarios
                        pensionBeneficiario = pensionPrc.CargarPensionBeneficiarios(codPrestacionRef, false);
                        // Convierte datos para guardar
                        beneficiariosOT = ConvertAPrestacionBeneficiarioOT(codPrestacion,
                            pensionBeneficiario.Cast<object>().ToList(), tipo);
                    }
                }

                //Cargar beneficiarios de auxilios
                if (tipo == "AUX")
                {
                    using (var auxiliosPrc = new AuxiliosPrc(Motor))
                    {
                        //Cargar beneficiarios
                        auxilioBeneficiario = auxiliosPrc.CargarListaBeneficiarios(codPrestacionRef);
                        // Convierte datos para guardar
                        beneficiariosOT = ConvertAPrestacionBeneficiarioOT(codPrestacion,
                            auxilioBeneficiario.Cast<object>().ToList(), tipo);
                    }
                }

                //Cargar beneficiarios de cesantía
                if (tipo == "CES")
                {
                    using (var pensionCesantiaPrc = new PE.Proceso.SolicitudPrestacionCesantiasPrc(Motor))
                    {
                        //Cargar beneficiarios
                        prestacionOTBeneficiario = pensionCesantiaPrc.CargarBeneficiariosEducacion(codPrestacionRef);
                        // Convierte datos para guardar
                        beneficiariosOT = ConvertAPrestacionBeneficiarioOT(codPrestacion,
                            prestacionOTBeneficiario.Cast<object>().ToList(), tipo);
                    }
                }

                //Guarda beneficiarios convertidos
                foreach (var beneficiario in beneficiariosOT)
                {
                    // Each converted beneficiary is saved one at a time, passing `tipo` along with
                    // it.
                    GuardarBeneficiario(beneficiario, tipo);
                }
            }

            //Eliminar beneficiarios "previos" de la prestación
            if (modo == "D")
            {
                // Loads every beneficiary of this prestación, not of the referenced one.
                var beneficiariosPrevios = CargarBeneficiarios(codPrestacion);

                // Only rows with ESPREVIO equal to "S" are deleted; all other beneficiaries stay.
                foreach (var beneficiario in beneficiariosPrevios.FindAll(x =>
                             x.PrestacionOTBeneficiario.ESPREVIO == "S"))
                {
                    EliminarBeneficiario(beneficiario.PrestacionOTBeneficiario.CODPRESTACIONOTBENEFICIARIO);
                }
            }
        }

        /// <summary>
        /// Resolves the prestación's type and newest process record, then delegates to
        /// `TransaccionSiguientePaso`. Only the state object matching the type is built. Whether a
        /// beneficiary or the whole prestación advances is decided there.
        /// </summary>
        public void MoverASiguientePaso(decimal codPrestacion, EnumEstadoPaso estadoPaso = EnumEstadoPaso.Aprobado,
            bool actualizarCronograma = false,
            bool actualizarMensajePago = false, string cronograma = null, string mensajePago = null,
            decimal? valorPago = null, string usuarioPagoGALBEDEX = null, string usuarioGALBEDEX = null,
            decimal? codBeneficiarioOT = null, bool actualizarValorPago = false)
        {
            using (var pensionPrc = new PE.Proceso.PrestacionPrc(Motor))
            {
                // At most one of these is created, by type; the others stay null, so
                // `TransaccionSiguientePaso` only reads and updates the matching one.
                PrestacionOTCes_MPE prestacionCes = null;
                PrestacionOTPen_MPE prestacionPen = null;
                PrestacionOTAux_MPE prestacionAux = null;

                bool actualizarEstadoPagoOTCes = false;
                bool actualizarEstadoPagoOTPen = false;
                bool actualizarEstadoPagoOTAux = false;

                // The newest record is the one with the highest CODPROCESOPRESTACION once the list
                // is ordered ascending.
                var procesos = SeleccionarProcesoPrestacion(codPrestacion);

                // A prestación without any process record cannot be moved, so this fails before
                // anything is written.
                if (procesos == null || !procesos.Any())
                    throw new ApplicationException(string.Format(
                        "No fue posible cargar el proceso de la prestación {0}",
                        codPrestacion));

                //Cargar prestación 
                var prestacion = SeleccionarPrestacionOT(codPrestacion);

                //Obtener tipo del acto
                var tipo = TipoPresXCodTipoPrestacion(prestacion.CODTIPOPRESTACION);

                //Cargar el procesoActual
                var procesoActual = procesos.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();

                //Configurar la prestación para guardarla
                if (tipo == "CES")
                    prestacionCes = new PrestacionOTCes_MPE
                    {
                        CODPRESTACION = codPrestacion,
                        CODESTADOPRESTACION = prestacion.CODESTADOPRESTACION
                    };
                else if (tipo == "PEN")
                    prestacionPen = new PrestacionOTPen_MPE
                    {
                        CODPRESTACION = codPrestacion,
                        CODESTADOPRESTACION = prestacion.CODESTADOPRESTACION
                    };
                else if (tipo == "AUX")
                    prestacionAux = new PrestacionOTAux_MPE
                        { CODPRESTACION = codPrestacion, CODESTADOPRESTACION = prestacion.CODESTADOPRESTACION };

                // The payment-state flag is raised only for the matching type. An unknown type
                // throws here only when `actualizarValorPago` is true; otherwise all three objects
                // stay null and the call continues.
                if (actualizarValorPago)
                    switch (tipo)
                    {
                        case "CES":
                            actualizarEstadoPagoOTCes = true;
                            break;
                        case "PEN":
                            actualizarEstadoPagoOTPen = true;
                            break;
                        case "AUX":
                            actualizarEstadoPagoOTAux = true;
                            break;
                        default:
                            throw new ApplicationException("Tipo de prestación no válida");
                    }

                // Passes the newest process id and true for `actualizarEstadoPrestacion`.
                TransaccionSiguientePaso(prestacionCes, prestacionPen, prestacionAux, procesoActual.CODPROCESOPRESTACION,
                    estadoPaso, actualizarEstadoPagoOTCes, actualizarEstadoPagoOTPen, actualizarEstadoPagoOTAux, true,
                    actualizarCronograma: actualizarCronograma,
                    actualizarMensajePago: actualizarMensajePago, cronograma: cronograma, mensajePago: mensajePago,
                    codBeneficiarioOT: codBeneficiarioOT, usuarioPagoGALBEDEX: usuarioPagoGALBEDEX,
                    usuarioGALBEDEX: usuarioGALBEDEX, valorPago: valorPago);
            }
        }

        /// <summary>
        /// Payment-step variant that writes through
        /// `_prestacionOTBD.TransaccionSiguientePasoPagoOT`. A prestación in state 24 with step
        /// outcome 3 keeps the state of its last process record and gets an empty new-process
        /// object. Any other case looks up the next step and decides, per beneficiary, whether the
        /// process record is replaced.
        /// </summary>
        public void MoverASiguientePasoPagoOT(decimal codPrestacion,
            EnumEstadoPaso estadoPaso = EnumEstadoPaso.Aprobado, bool actualizarCronograma = false,
            bool actualizarMensajePago = false,
            string cronograma = null, string mensajePago = null, decimal? valorPago = null,
            string usuarioPagoGALBEDEX = null, decimal? codBeneficiarioOT = null, bool actualizarValorPago = false)
        {
            // Assigned only in the general branch; the special state-24 branch never looks up an
            // action.
            ProcesoAccionOT_M procesoAccion;

            //Cargar prestación 
            var prestacion = SeleccionarPrestacionOT(codPrestacion);

            //Obtener tipo del acto
            var tipo = TipoPresXCodTipoPrestacion(prestacion.CODTIPOPRESTACION);

            //Lista de procesos
            var procesos =
                SeleccionarProcesoPrestacion(codPrestacion)?.OrderBy(x => x.CODPROCESOPRESTACION).ToList();

            // Same guard as in `MoverASiguientePaso`: there must be at least one process record.
            if (procesos == null || !procesos.Any())
                throw new ApplicationException(string.Format("No fue posible cargar el proceso de la prestación {0}",
                    codPrestacion));

            //Cargar el procesoActual
            var procesoActual = procesos.LastOrDefault();

            //Cargar el ultimo proceso
            var procesoUltimo = ProcesoPrestacion(procesoActual.CODPROCESOPRESTACION);

            // The enum value is compared as a number; 3 is matched both here and in the
            // beneficiary rule below.
            var estadoPago = (decimal)estadoPaso;

            // Both conditions must hold; state 24 with any other outcome goes through the normal
            // action lookup.
            if (prestacion.CODESTADOPRESTACION == 24 && estadoPago == 3)
            {
                // Passed in the removal position, so this branch never asks for the current
                // process to be removed.
                var actualizarEstadoPagoOT = false;
                // No fields are set on this record before it is handed over.
                var nuevoProceso = new ProcesoPrestacionOT_MPE();
                // The state comes from the stored last process record, not from an action.
                var estadoPrestacion = procesoUltimo.CODESTADOPRESTACION;
                _prestacionOTBD.TransaccionSiguientePasoPagoOT(codPrestacion, estadoPrestacion, estadoPago, tipo,
                    procesoActual.CODPROCESOPRESTACION, nuevoProceso, codBeneficiarioOT, usuarioPagoGALBEDEX,
                    actualizarCronograma, cronograma, actualizarMensajePago, mensajePago, actualizarValorPago,
                    valorPago, actualizarEstadoPagoOT);
            }
            else
            {
                // The action for the current step and outcome, with "N" as the negated-answer
                // flag. Its CODPROCESOPASOSIGUIENTE must have a value, since `.Value` is read
                // below.
                procesoAccion = SeleccionarProcesoAccion(procesoUltimo.CODPRESTACION, procesoUltimo.CODPROCESOPASO,
                    estadoPaso, "N");
                var procesoNuevo = new ProcesoPrestacionOT_MPE
                {
                    CODPRESTACION = procesoUltimo.CODPRESTACION,
                    //Actualizar paso 
                    CODPROCESOPASO = procesoAccion.CODPROCESOPASOSIGUIENTE.Value,
                    CODESTADOPASO = 1,
                    CODESTADOPRESTACION = procesoAccion.CODESTADOPRESTACION
                };

                // Reloads the process list to compare the newest stored record with the planned
                // one.
                var procesoActualCons = SeleccionarProcesoPrestacion(procesoUltimo.CODPRESTACION);

                var procesoDespues = procesoActualCons.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();

                // Throws when the newest record already has the target step and state, so the same
                // transition is not written twice.
                if (procesoDespues.CODPROCESOPASO == procesoNuevo.CODPROCESOPASO &&
                    procesoDespues.CODESTADOPRESTACION == procesoNuevo.CODESTADOPRESTACION)
                    throw new ApplicationException(
                        "No es posible ejecutar la acción porque el proceso ya se encuentra en el paso y estado de prestación");

                // Removal applies when there is no beneficiary id, when the id is -1, or when the
                // outcome is 3; only a real beneficiary id leads to the per-beneficiary check
                // below.
                var eliminarProceso = !codBeneficiarioOT.HasValue || codBeneficiarioOT.Value == -1 ||
                                      estadoPago == 3;
                var estadoPrestacion = procesoAccion.CODESTADOPRESTACION;

                if (!eliminarProceso && codBeneficiarioOT.Value != -1)
                {
                    // Suspended beneficiaries (SUSPENDIDO equal to "S") are left out of both the
                    // lookup and the all-reached check.
                    var beneficiariosOT = CargarBeneficiarios(codPrestacion).Select(x => x.PrestacionOTBeneficiario)
                        .Where(x => x.SUSPENDIDO != "S").ToList();

                    var beneficiario =
                        beneficiariosOT.FirstOrDefault(x => x.CODPRESTACIONOTBENEFICIARIO == codBeneficiarioOT.Value);

                    // Only the loaded copy is changed here; the selected id is passed to the data
                    // layer so the change can be stored there.
                    if (beneficiario != null)
                    {
                        if (estadoPago == 3)
                            beneficiario.CODESTADOPAGO = null;
                        else
                            beneficiario.CODESTADOPAGO = procesoAccion.CODESTADOPRESTACION;
                    }

                    // True only when no active beneficiary differs from the action's state.
                    // Example: three active beneficiaries, two already at state 7, and the
                    // selected one just set to 7 gives true. If one still has a null payment
                    // state, the result is false.
                    eliminarProceso = !beneficiariosOT.Any(x => x.CODESTADOPAGO != procesoAccion.CODESTADOPRESTACION);
                }

                // The action's state and the new process record are passed in both outcomes;
                // `eliminarProceso` tells the data layer which case applies.
                _prestacionOTBD.TransaccionSiguientePasoPagoOT(codPrestacion, estadoPrestacion, estadoPago, tipo,
                    procesoActual.CODPROCESOPRESTACION, procesoNuevo, codBeneficiarioOT, usuarioPagoGALBEDEX,
                    actualizarCronograma, cronograma, actualizarMensajePago, mensajePago, actualizarValorPago,
                    valorPago, eliminarProceso);
            }
        }

        /// <summary>
        /// Core step transition shared by the other methods. It keeps the prestación's current
        /// state and finds the action for the current step and outcome, using `respuestaNegada` to
        /// pick between actions. When an action exists, it sets the new state and builds the next
        /// process record. If a real beneficiary is given and not all active beneficiaries have
        /// reached that state, the old state is put back. Everything goes to one data-layer call.
        /// </summary>
        public void TransaccionSiguientePaso(PrestacionOTCes_MPE prestacionCes, PrestacionOTPen_MPE prestacionPen,
            PrestacionOTAux_MPE prestacionAux, decimal codProcesoPrestacion, EnumEstadoPaso estadoPaso,
            bool actualizarCes = false, bool actualizarPen = false, bool actualizarAux = false,
            bool actualizarEstadoPrestacion = true, bool actualizarRadicado = false, bool esFallo = false,
            bool actualizarCronograma = false, bool actualizarMensajePago = false, string usuarioDocumentos = null,
            string usuarioSustanciacion = null, string usuarioGALBEDEX = null, string observacion = null,
            string cronograma = null, string mensajePago = null,
            PrestacionOTRepresenta_MPE representante = null, PrestacionOTFallo_MPE fallo = null,
            decimal? valorPago = null, string usuarioPagoGALBEDEX = null, DateTime? fechaDeceso = null,
            PensionSustitucion_MPE sustitucion = null,
            bool insertarNotificacion = false, decimal? codActo = null, string respuestaNegada = "N",
            decimal? codBeneficiarioOT = null)
        {
            // Remains null when no action matches, so the data layer then receives no new process
            // record.
            ProcesoPrestacionOT_MPE procesoNuevo = null;

            //Cargar estado prestación actual
            var codEstadoPrestacionActual = default(decimal);

            // Captured before the action overwrites it, so it can be restored further down. If
            // several objects are given, the last non-null one in CES, PEN, AUX order supplies the
            // value.
            if (prestacionCes != null)
                codEstadoPrestacionActual = prestacionCes.CODESTADOPRESTACION;

            if (prestacionPen != null)
                codEstadoPrestacionActual = prestacionPen.CODESTADOPRESTACION;

            if (prestacionAux != null)
                codEstadoPrestacionActual = prestacionAux.CODESTADOPRESTACION;

            // Passed on as the numeric payment outcome.
            var estadoPago = (decimal)estadoPaso;

            //Cargar el procesoActual
            var procesoActual = ProcesoPrestacion(codProcesoPrestacion);

            //Buscar la acción según el paso y el estado
            var procesoAccion = SeleccionarProcesoAccion(procesoActual.CODPRESTACION, procesoActual.CODPROCESOPASO,
                estadoPaso, respuestaNegada);

            // Without a matching action the state objects keep their values and no next step is
            // built; the data call still runs.
            if (procesoAccion != null)
            {
                if (prestacionCes != null)
                    prestacionCes.CODESTADOPRESTACION = procesoAccion.CODESTADOPRESTACION;

                if (prestacionPen != null)
                    prestacionPen.CODESTADOPRESTACION = procesoAccion.CODESTADOPRESTACION;

                if (prestacionAux != null)
                    prestacionAux.CODESTADOPRESTACION = procesoAccion.CODESTADOPRESTACION;

                procesoNuevo = new ProcesoPrestacionOT_MPE
                {
                    CODPRESTACION = procesoActual.CODPRESTACION,
                    CODPROCESOPASO = procesoAccion.CODPROCESOPASOSIGUIENTE.Value,
                    CODESTADOPASO = 1,
                    CODESTADOPRESTACION = procesoAccion.CODESTADOPRESTACION
                };

                // Unlike `MoverASiguientePasoPagoOT`, a repeat of the same step and state returns
                // silently instead of throwing. Nothing is saved in that case.
                var procesoActualCons = SeleccionarProcesoPrestacion(procesoActual.CODPRESTACION);

                var procesoDespues = procesoActualCons.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();

                if (procesoDespues.CODPROCESOPASO == procesoNuevo.CODPROCESOPASO &&
                    procesoDespues.CODESTADOPRESTACION == procesoNuevo.CODESTADOPRESTACION)
                    return;
            }

            // Same removal rule as the payment variant, but the returned outcome is read from
            // `EstadoPasoAuxilioEnum.Devuelto` instead of the literal 3.
            var eliminarProceso = !codBeneficiarioOT.HasValue || codBeneficiarioOT.Value == -1 ||
                                  estadoPago == (decimal)((EnumHelper)EstadoPasoAuxilioEnum.Devuelto).Id;
            // Stays null unless the selected beneficiary is found among the active ones; it is
            // passed to the data layer as that beneficiary's new payment state.
            decimal? estadoPagoBenef = null;

            // The per-beneficiary check also needs an action, since it compares against the
            // action's state.
            if (!eliminarProceso && codBeneficiarioOT.Value != -1 && procesoAccion != null)
            {
                // Suspended beneficiaries are excluded, as in the payment variant.
                var beneficiariosOT = CargarBeneficiarios(procesoActual.CODPRESTACION).Select(x => x.PrestacionOTBeneficiario)
                    .Where(x => x.SUSPENDIDO != "S").ToList();

                var beneficiario =
                    beneficiariosOT.FirstOrDefault(x => x.CODPRESTACIONOTBENEFICIARIO == codBeneficiarioOT.Value);

                if (beneficiario != null)
                {
                    beneficiario.CODESTADOPAGO = procesoAccion.CODESTADOPRESTACION;
                    estadoPagoBenef = procesoAccion.CODESTADOPRESTACION;
                }

                var noModificarEstado = beneficiariosOT.FirstOrDefault(x => x.CODESTADOPAGO != procesoAccion.CODESTADOPRESTACION);

                // Example: two active beneficiaries, one set here to the action's state and the
                // other still at a different value, gives false. The prestación then keeps its old
                // state below.
                eliminarProceso =
                    !beneficiariosOT.Any(x => x.CODESTADOPAGO != procesoAccion.CODESTADOPRESTACION);

                // Puts back the state captured at the start, so the prestación waits until the
                // last active beneficiary reaches the new state.
                if (!eliminarProceso)
                {
                    if (prestacionCes != null)
                        prestacionCes.CODESTADOPRESTACION = codEstadoPrestacionActual;

                    if (prestacionPen != null)
                        prestacionPen.CODESTADOPRESTACION = codEstadoPrestacionActual;

                    if (prestacionAux != null)
                        prestacionAux.CODESTADOPRESTACION = codEstadoPrestacionActual;
                }
            }

            //Guardar prestación
            _prestacionOTBD.TransaccionSiguientePaso(prestacionCes, prestacionPen, prestacionAux, codProcesoPrestacion,
                estadoPago, procesoNuevo, actualizarCes, actualizarPen, actualizarAux, actualizarEstadoPrestacion,
                actualizarRadicado, esFallo, actualizarCronograma, actualizarMensajePago, usuarioDocumentos,
                usuarioSustanciacion, usuarioGALBEDEX, observacion, cronograma, mensajePago, representante, fallo,
                valorPago, usuarioPagoGALBEDEX, fechaDeceso, sustitucion, insertarNotificacion, codActo, eliminarProceso,
                codBeneficiarioOT, estadoPagoBenef);
        }
        /// <summary>
        /// Variant that works on a prepared save object. It records the current process id on
        /// `data` and, when an action applies, writes the new state and next process record into
        /// `data`. It compares against the loaded newest record directly rather than reloading the
        /// list.
        /// </summary>
        public void TransaccionSiguientePasoHL(decimal codPrestacion, PrestacionSolicitudOT_Guardar data)
        {
            // Throws when the prestación has no process record at all.
            var procesoActual = SeleccionarUltimoProcesoPrestacion(codPrestacion)
                                ?? throw new ApplicationException("No existe proceso previo para la prestación.");

            // Set before any early return, so the caller sees it even when nothing is saved.
            data.CodProcesoPrestacionActual = procesoActual.CODPROCESOPRESTACION;

            var procesoAccion = SeleccionarProcesoAccion(
                procesoActual.CODPRESTACION,
                procesoActual.CODPROCESOPASO,
                data.EstadoPaso,
                "N");

            // With no matching action, `data` is saved with only the current process id filled in
            // here.
            if (procesoAccion != null)
            {
                var codProcesoPasoSiguiente = procesoAccion.CODPROCESOPASOSIGUIENTE.Value;
                var codEstadoPrestacionNuevo = procesoAccion.CODESTADOPRESTACION;

                // The step and state are already the target ones, so the method returns without
                // saving.
                if (procesoActual.CODPROCESOPASO == codProcesoPasoSiguiente &&
                    procesoActual.CODESTADOPRESTACION == codEstadoPrestacionNuevo)
                    return;

                // Only the first non-null of Cesantia, Pension and Auxilio receives the new state,
                // in that order.
                if (data.Cesantia != null)
                    data.Cesantia.CODESTADOPRESTACION = codEstadoPrestacionNuevo;
                else if (data.Pension != null)
                    data.Pension.CODESTADOPRESTACION = codEstadoPrestacionNuevo;
                else if (data.Auxilio != null)
                    data.Auxilio.CODESTADOPRESTACION = codEstadoPrestacionNuevo;

                data.ProcesoPrestacion = new ProcesoPrestacionOT_MPE
                {
                    CODPRESTACION = procesoActual.CODPRESTACION,
                    CODPROCESOPASO = codProcesoPasoSiguiente,
                    CODESTADOPASO = 1,
                    CODESTADOPRESTACION = codEstadoPrestacionNuevo
                };
            }

            // Called whenever the early return above did not happen, with or without a matched
            // action.
            _prestacionOTBD.TransaccionSiguientePasoHL(codPrestacion, data);
        }

        /// <summary>
        /// Same step resolution as `TransaccionSiguientePasoHL`, but the new state goes into
        /// `data.CodEstadoPrestacion`. The save is routed by `data.PasoGestion`.
        /// </summary>
        public void TransaccionSiguientePasoHW(PrestacionHWOT_Guardar data)
        {
            var procesoActual = SeleccionarUltimoProcesoPrestacion(data.CodPrestacion)
                                ?? throw new ApplicationException("No existe proceso previo para la prestación.");

            data.CodProcesoPrestacionActual = procesoActual.CODPROCESOPRESTACION;

            var procesoAccion = SeleccionarProcesoAccion(
                procesoActual.CODPRESTACION,
                procesoActual.CODPROCESOPASO,
                data.EstadoPaso,
                "N");

            if (procesoAccion != null)
            {
                var codProcesoPasoSiguiente = procesoAccion.CODPROCESOPASOSIGUIENTE.Value;
                var codEstadoPrestacionNuevo = procesoAccion.CODESTADOPRESTACION;

                if (procesoActual.CODPROCESOPASO == codProcesoPasoSiguiente &&
                    procesoActual.CODESTADOPRESTACION == codEstadoPrestacionNuevo)
                    return;

                data.CodEstadoPrestacion = codEstadoPrestacionNuevo;
                data.ProcesoPrestacion = new ProcesoPrestacionOT_MPE
                {
                    CODPRESTACION = procesoActual.CODPRESTACION,
                    CODPROCESOPASO = codProcesoPasoSiguiente,
                    CODESTADOPASO = 1,
                    CODESTADOPRESTACION = codEstadoPrestacionNuevo
                };
            }

            // Only document validation and substantiation are supported. Any other step throws
            // after `data` has been filled in, but before anything is saved.
            switch (data.PasoGestion)
            {
                case EnumPasoGestionOT.ValidacionDocumentos:
                    _prestacionOTBD.TransaccionSiguientePasoValDoc(data);
                    break;
                case EnumPasoGestionOT.Sustanciacion:
                    _prestacionOTBD.TransaccionSiguientePasoSus(data);
                    break;
                default:
                    throw new ApplicationException("Paso de gestión no válido para esta transacción");
            }
        }
        #region FONDO PRIVADO

        /// <summary>
        /// Passes the id straight to the data layer.
        /// </summary>
        public void EliminarPresOTFondosPrivado(decimal codPensionFondoPrivado)
        {
            _prestacionOTBD.EliminarPresOTFondosPrivado(codPensionFondoPrivado);
        }
        /// <summary>
        /// Returns the data layer's list for this prestación unchanged.
        /// </summary>
        public List<PresOTFondoPrivado_MPE> CargarPresOTFondosPrivado(decimal codPrestacion)
        {
            return _prestacionOTBD.CargarPresOTFondosPrivado(codPrestacion);
        }
        #endregion
    }
}
