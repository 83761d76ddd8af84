/*
 * Implements part of the lifecycle of an auxilio benefit request. It checks whether a claim is
 * time-barred and moves a request to its next process step, after escalation checks and with
 * assignment, filing number and e-mail handling. It also upserts document criteria, assigns
 * requests to a user in bulk, and loads or rebuilds the salary history and liquidation that feed
 * the calculation. Most public entry points first check the GestionarAuxilios permission through
 * PrestacionEconomicaPrc.ValidarPermiso, or an action code through ValidarAccionXPrestacion,
 * before touching the _auxiliosBD data layer.
 */
using ClosedXML.Excel;
using DocumentFormat.OpenXml.Wordprocessing;
using Newtonsoft.Json;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security.AntiXss;
using EvbeLio.PP.Modelo;
using SP = Microsoft.SharePoint.Client;
using SCD = EvbeLio.CL.Modelo;
using DocumentFormat.OpenXml.Office2013.WebExtension;
using EvbeLio.CL.Proceso;
using FendaNo.Modelo.PE;
using AuxilioSolicitanteExterno_MPE = EvbeLio.PE.Modelo.AuxilioSolicitanteExterno_MPE;
using Auxilio_M = EvbeLio.PE.Modelo.Auxilio_M;
using Auxilio_MPE = EvbeLio.PE.Modelo.Auxilio_MPE;
using HistoriaSalarialAuxilioView_M = EvbeLio.PE.Modelo.HistoriaSalarialAuxilioView_M;
using SolicitudAuxilio_M = EvbeLio.PE.Modelo.SolicitudAuxilio_M;
using EstadoPasoAuxilioEnum = FendaNo.Modelo.PE.TO.EstadoPasoAuxilioEnum;
using HistoriaSalarial_MPE = FendaNo.Modelo.Particular.PE.HistoriaSalarial_MPE;

namespace EvbeLio.PE.Proceso
{
    public partial class AuxiliosPrc : BasePrc
    {
        #region Validar prescripción

        /// <summary>
        /// Returns true when the claim is time-barred. With earlier requests, it sorts them by
        /// request start date ascending and compares against the earliest one. The new event date
        /// must equal that request's event date, or it throws. The claim is prescribed when that
        /// earliest event falls more than three years before its own request start. For example, an
        /// event 40 months before the start returns true. Without earlier requests, the event date
        /// is compared with now minus three years. A null event date always returns false.
        /// </summary>
        private bool ValidarPrescripcion_V1(SolicitudAuxilio_M modelo, List<Auxilio_MPE> auxiliosAnteriores)
        {
            if (auxiliosAnteriores.Any())
            {
                // FirstOrDefault on a non-empty list returns the earliest request by
                // FECHAINICIOSOLICITUD. Its FECHAINICIOSOLICITUD must have a value, because .Value
                // below throws on null.
                var ultimoAuxilio = auxiliosAnteriores.OrderBy(x => x.FECHAINICIOSOLICITUD).FirstOrDefault();
                if (modelo.Auxilio.FechaOcurrenciaEvento != null && ultimoAuxilio.FECHAOCURRENCIAEVENTO != modelo.Auxilio.FechaOcurrenciaEvento)
                    throw new ApplicationException("Fecha de ocurrencia del evento no coincide con la fecha de la primera solicitud para este tipo de prestación");
                if (modelo.Auxilio.FechaOcurrenciaEvento != null && ultimoAuxilio.FECHAOCURRENCIAEVENTO < ultimoAuxilio.FECHAINICIOSOLICITUD.Value.AddYears(-3))
                    return true;
            }
            else if (modelo.Auxilio.FechaOcurrenciaEvento != null && modelo.Auxilio.FechaOcurrenciaEvento < DateTime.Now.AddYears(-3))
                return true;
            return false;
        }

        /// <summary>
        /// Returns true when the occurrence date is more than three years before the reference
        /// date. The reference is the earliest earlier request's start date. It falls back to now
        /// when the list is null or empty or that date is null. For example, an occurrence 37
        /// months before now with no earlier requests returns true. A missing occurrence date
        /// throws from ObtenerFechaOcurrencia instead of returning false.
        /// </summary>
        private bool ValidarPrescripcion_V2(SolicitudAuxilio_M modelo, List<Auxilio_MPE> auxiliosAnteriores)
        {
            var fechaOcurrencia = ObtenerFechaOcurrencia(modelo.Auxilio);
            var ultimaReclamacion = auxiliosAnteriores?.OrderBy(x => x.FECHAINICIOSOLICITUD)
                .FirstOrDefault()?.FECHAINICIOSOLICITUD ?? DateTime.Now;
            return fechaOcurrencia < ultimaReclamacion.AddYears(-3);
        }

        /// <summary>
        /// Picks the date prescription is measured from. Professional-illness requests use the
        /// ruling date (Fechadictamen). Every other subtype uses FechaOcurrenciaEvento. Either one
        /// missing throws, so the caller never compares against a null date.
        /// </summary>
        private DateTime ObtenerFechaOcurrencia(Auxilio_M auxilio)
        {

            if (auxilio.CodSubTipoPrestacion == TipoPrestacionAuxilioEnum.AuxilioEnfermedadProfesional.Id)
            {
                if (auxilio.Fechadictamen == null)
                    throw new ApplicationException("Fecha del dictamen: Requerida para validar la prescripción.");
                return auxilio.Fechadictamen.Value;
            }
            else
            {
                IList<decimal> fallecido = TipoPrestacionAuxilioEnum.ListaDocenteFallecido();
                // Only the error message label changes for deceased-teacher subtypes. The date
                // read is the same FechaOcurrenciaEvento.
                string campo = fallecido.Contains(auxilio.CodSubTipoPrestacion) ? "Fecha de fallecimiento" : "Fecha de ocurrencia del evento";

                if (auxilio.FechaOcurrenciaEvento == null)
                    throw new ApplicationException(campo + ": Requerida para validar la prescripción.");

                return auxilio.FechaOcurrenciaEvento.Value;
            }
        }


        #endregion

        #region Actualizar solicitud

        /// <summary>
        /// Entry point for changing a request's step state. Rechazado is handled as a direct
        /// rejection transaction. Every other state goes through the ActualizarPrestacionAuxilio
        /// overload that derives the next step.
        /// </summary>
        public void ActualizarSolicitud(decimal codPrestacion, decimal codEstadoPaso, decimal humanoAppId = 0, bool conAAA = false)
        {
            var auxilio = _auxiliosBD.SeleccionarAuxilio(codPrestacion);
            var codProcesoPrestacion = _auxiliosBD.ObtenerActualCodProcesoPrestacion(auxilio.CODPRESTACION);

            // The web channel gets the GestionarAuxilios permission check. Calls with the default
            // humanoAppId of 0 skip it unless HumanoWeb's Id is 0.
            if (humanoAppId == HumanoAppEnum.HumanoWeb.Id)
                PrestacionEconomicaPrc.ValidarPermiso(Motor, AuxilioAsignacionEnum.GestionarAuxilios.Nombre, "S");

            // Escalation blocking applies only when advancing. Rejecting, resolving or returning a
            // request stays possible even while an escalation is open.
            if (codEstadoPaso != EstadoPasoAuxilioEnum.Rechazado.Id && codEstadoPaso != EstadoPasoAuxilioEnum.Resuelto.Id
                && codEstadoPaso != EstadoPasoAuxilioEnum.Devuelto.Id)
            {
                // The BLOESC_AUX setting turns the block on; it defaults to "N" when not
                // configured.
                if (Motor.LeerConfiguracion2("BLOESC_AUX", "N") == "S")
                {
                    using (EscalamientoPrc escalamientoPrc = new EscalamientoPrc(Motor))
                    {
                        string bloqMensaje = Motor.LeerAliasNumero("ESCALAMIENTOCONF", "BLOQMENSAJEESC",
                            "Configurar mensaje [BLOQMENSAJEESC]");

                        PrestacionInfo_MPE prestacionInfo = _auxiliosBD.SeleccionarPrestacionInfo(codPrestacion);

                        // The employee is checked first, then the prestación itself. The first
                        // open escalation found aborts with the configured message plus its number
                        // and entity.
                        var escalamientoEmpleado = escalamientoPrc.TieneProcesoEscalamientoEmpleado(prestacionInfo.CODEMPLEADO);
                        if (escalamientoEmpleado != null)
                            throw new ApplicationException(bloqMensaje + string.Format(" Número escalamiento: {0} en la entidad {1}",
                            escalamientoEmpleado.CodEscalamiento, escalamientoEmpleado.Entidad));

                        var escalamientoPrestacion = escalamientoPrc.TieneProcesoEscalamientoPrestacion(codPrestacion);
                        if (escalamientoPrestacion != null)
                            throw new ApplicationException(bloqMensaje + string.Format(" Número escalamiento: {0} en la entidad {1}",
                            escalamientoPrestacion.CodEscalamiento, escalamientoPrestacion.Entidad));
                    }
                }
            }

            if (codEstadoPaso != EstadoPasoAuxilioEnum.Rechazado.Id)
            {
                ActualizarPrestacionAuxilio(auxilio, codProcesoPrestacion, codEstadoPaso, conAAA);
            }
            else
            {
                // Rejection requires the VALACCRECSOL action to be allowed for this prestación. It
                // then sends the request straight to the Respuesta step with state
                // SolicitudRechazada.
                ValidarAccionXPrestacion(Motor, codPrestacion, "VALACCRECSOL");

                TransaccionSiguientePaso(codPrestacion, EstadoPasoAuxilioEnum.Rechazado.Id,
                    ProcesoPasoAuxilioEnum.Respuesta.Id, EstadoPrestacionAuxilioEnum.SolicitudRechazada.Id,
                    false, null, false, null, null, false, null, false);
            }
        }

        /// <summary>
        /// Variant that also persists external requester and proxy data. The next step comes from
        /// the caller's codEstadoPaso. Assignment detail is validated only when the transition's
        /// Reparto is "S". Otherwise an empty AuxilioAsignacionDet_MPE is passed to the data layer.
        /// </summary>
        public void ActualizarPrestacionAuxilio(Auxilio_MPE auxilio, PrestacionInfo_MPE prestacionInfo, AuxilioSolicitanteExterno_MPE solicitante,
           AuxilioApoderado_MPE apoderado, decimal codProcesoPrestacion, decimal codEstadoPaso)
        {
            SiguientePasoAuxilioEnum siguiente = SiguientePasoAuxilioEnum.Filtro(auxilio.CODPROCESOPASO,
                auxilio.CODESTADOPRESTACION, codEstadoPaso);
            ProcesoPrestacionAuxilio_MPE procesoPrestacion = CargarProcesoPrestacion(siguiente.CodProcesoPasoNuevo,
               siguiente.CodEstadoPrestacionNuevo, codEstadoPaso);

            AuxilioAsignacionDet_MPE auxAsignacionDet = new AuxilioAsignacionDet_MPE();

            if (siguiente.Reparto == "S")
                auxAsignacionDet = ValidarAuxilioAsignacion(auxilio.CODPRESTACION,
                   siguiente.CodAuxilioAsignacion, siguiente.CodEstadoPrestacionNuevo, auxilio.CODSUBTIPOPRESTACION,
                    auxilio.CODTIPOTRAMITE, reparto: siguiente.Reparto);

            // The model's step and state are overwritten before saving, so the data layer stores
            // the new position, not the current one.
            auxilio.CODPROCESOPASO = procesoPrestacion.CODPROCESOPASO;
            auxilio.CODESTADOPRESTACION = procesoPrestacion.CODESTADOPRESTACION;

            _auxiliosBD.ActualizarPrestacionAuxilio(auxilio, prestacionInfo, procesoPrestacion, solicitante, apoderado,
                auxAsignacionDet, codProcesoPrestacion);
        }

        /// <summary>
        /// Moves a request to its next step. It derives the transition from the current step, state
        /// and requested step state, loads the new process record and validates assignment. It then
        /// recomputes the filing number and date, checks beneficiary percentages and persists.
        /// Afterwards it cleans filing criteria and may send an e-mail.
        /// </summary>
        public void ActualizarPrestacionAuxilio(Auxilio_MPE auxilio, decimal codProcesoPrestacion, decimal codEstadoPaso,
            bool conAAA = false)
        {
            decimal? codProcesoPasoFiltro = null;
            // The current process record is read only to choose a step filter. When it is missing,
            // the filter stays null and Filtro runs without it.
            var procesoPrestacion = _auxiliosBD.SeleccionarProcesoPrestacion(codProcesoPrestacion);
            if(procesoPrestacion != null)
            {
                if (procesoPrestacion.CODESTADOPRESTACION == EstadoPrestacionAuxilioEnum.SustanciacionRechazoPago.Id 
                || procesoPrestacion.CODESTADOPRESTACION == EstadoPrestacionAuxilioEnum.SustanciacionRechazoPagoActo.Id)
                {
                    // Payment-rejection review with an act goes to the Respuesta step. Without an
                    // act it goes to AprobacionPagoGalbedex. Every other state passes no filter.
                    if(procesoPrestacion.CODESTADOPRESTACION == EstadoPrestacionAuxilioEnum.SustanciacionRechazoPagoActo.Id)
                        codProcesoPasoFiltro = ProcesoPasoAuxilioEnum.Respuesta.Id;
                    else
                        codProcesoPasoFiltro = ProcesoPasoAuxilioEnum.AprobacionPagoGalbedex.Id;
                }
            }   
            SiguientePasoAuxilioEnum siguiente = SiguientePasoAuxilioEnum.Filtro(auxilio.CODPROCESOPASO,
                auxilio.CODESTADOPRESTACION, codEstadoPaso, codProcesoPasoFiltro);
            // Unlike the other overload, this passes the transition's own CodEstadoPaso, not the
            // caller's codEstadoPaso.
            ProcesoPrestacionAuxilio_MPE procesoPrestacionNuevo = CargarProcesoPrestacion(siguiente.CodProcesoPasoNuevo,
               siguiente.CodEstadoPrestacionNuevo, siguiente.CodEstadoPaso);

            var auxAsignacionDet = ValidarAuxilioAsignacion(auxilio.CODPRESTACION,
                    siguiente.CodAuxilioAsignacion, siguiente.CodEstadoPrestacionNuevo, auxilio.CODSUBTIPOPRESTACION,
                    auxilio.CODTIPOTRAMITE, reparto: siguiente.Reparto);

            // Must be evaluated before CODESTADOPRESTACION is overwritten below, because it asks
            // whether the request is coming from a returned state.
            bool vieneXDevolver = EstadoPrestacionAuxilioEnum.ListaProcesarDevuelta().Contains(auxilio.CODESTADOPRESTACION);

            auxilio.CODPROCESOPASO = procesoPrestacionNuevo.CODPROCESOPASO;
            auxilio.CODESTADOPRESTACION = procesoPrestacionNuevo.CODESTADOPRESTACION;

            // The filing number and date are derived from the new state, so this must follow the
            // state assignment. The current NUMRADICADO and FECHARADICADO are passed in as the
            // existing values.
            auxilio.NUMRADICADO = ObtenerNumeroRadicado(auxilio.CODPRESTACION, auxilio.CODESTADOPRESTACION, auxilio.NUMRADICADO);
            auxilio.FECHARADICADO = ObtenerFechaRadicado(auxilio.CODESTADOPRESTACION, auxilio.FECHARADICADO);

            // Beneficiary percentages are validated against the new state before anything is
            // written.
            ValidarPorcentajesBeneficiarios(auxilio.CODPRESTACION, auxilio.CODESTADOPRESTACION);

            _auxiliosBD.ActualizarPrestacionAuxilio(auxilio, procesoPrestacionNuevo, auxAsignacionDet, codProcesoPrestacion);
            // Filing criteria are cleared only for requests that did not come back from a returned
            // state.
            if (!vieneXDevolver)
            {
                LimpiarCriteriosRadicar(auxilio.CODPRESTACION, auxilio.CODESTADOPRESTACION);
            }

            // E-mail failures are not rethrown. The exception text is logged with
            // InsertarPrestacionError under this method's name, after the update has already been
            // sent to the data layer.
            try
            {
                if (EstadoPrestacionAuxilioEnum.ListaEnvioCorreoDevuelta().Contains(auxilio.CODESTADOPRESTACION))
                {
                    EnviarCorreo(auxilio.CODPRESTACION);
                }
            }
            catch (Exception ex)
            {
                using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
                {
                    string mensajeError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                    prestacionPrc.InsertarPrestacionError(auxilio.CODPRESTACION, "ActualizarPrestacionAuxilio", mensajeError);
                }
            }
        }

        #endregion

        #region Validar documentos

        /// <summary>
        /// Upserts one criterion result, keyed by prestación, document type, criterion and phase.
        /// Calling it twice with the same key updates CUMPLE instead of inserting a duplicate. It
        /// returns ConfirmarDocumentoEsValido's verdict for the whole document in that phase.
        /// </summary>
        public string GuardarDocumentoCriterio(decimal codPrestacion, decimal codTipoDocumento,
            decimal codCriterio, decimal fase, string cumple)
        {
            if (_auxiliosBD.ExisteDocumentoCriterio(codPrestacion, codTipoDocumento, codCriterio, fase))
            {
                _auxiliosBD.ActualizarDocumentoCriterio(codPrestacion, codTipoDocumento, codCriterio, fase, cumple);
            }
            else
            {
                PresDocAuxCriterio_MPE modelo = new PresDocAuxCriterio_MPE
                {
                    CODPRESTACION = codPrestacion,
                    CODTIPODOCUMENTOPRE = codTipoDocumento,
                    CODCRITERIODOCUMENTO = codCriterio,
                    CUMPLE = cumple,
                    FASE = fase
                };

                _auxiliosBD.InsertarDocumentoCriterio(modelo);
            }

            return ConfirmarDocumentoEsValido(codPrestacion, codTipoDocumento, fase);
        }

        #endregion

        #region Asignar solicitudes

        /// <summary>
        /// Requires the CoordinarAuxilios permission. It assigns each listed prestación to
        /// usuarioAsignado under the role its state needs. Requests the user cannot handle are
        /// skipped, not failed. An empty list returns "".
        /// </summary>
        public string AsignarMasivo(List<decimal> prestaciones, string usuarioAsignado)
        {
            Motor.Seguridad.Permiso(AuxilioAsignacionEnum.CoordinarAuxilios.Nombre, "S");

            var prestacionesNoAsignadas = new List<decimal>();

            foreach (var item in prestaciones)
            {
                var auxilio = _auxiliosBD.SeleccionarAuxilio(item);

                // A request in ValidacionDocumentos is assigned under the ValidacionDocumentos
                // role. A request in any other state is assigned under Sustanciacion.
                int codAuxAsignacion = EstadoPrestacionAuxilioEnum.ValidacionDocumentos.Id == auxilio.CODESTADOPRESTACION
                        ? AuxilioAsignacionEnum.ValidacionDocumentos.Id
                        : AuxilioAsignacionEnum.Sustanciacion.Id;

                if (!ValidarUsuarioRolxPrestacionEstado(auxilio, codAuxAsignacion, usuarioAsignado))
                {
                    // The message collects the requester code (CODSOLICITANTE), not the prestación
                    // code, so the caller sees which requesters were skipped.
                    prestacionesNoAsignadas.Add(auxilio.CODSOLICITANTE);
                    continue;
                }

                _auxiliosBD.ActualizarUsuarioAsignado(auxilio.CODPRESTACION, codAuxAsignacion, usuarioAsignado);
            }

            // Returns a message listing the skipped requester codes, or an empty string when every
            // prestación was assigned.
            return prestacionesNoAsignadas.Count() > 0 
                ? string.Format("El usuario no tiene privilegios para gestionar las prestaciones de los solicitantes: {0}",
                string.Join(", ", prestacionesNoAsignadas.ToArray()))
                : "";
        }

        #endregion

        #region Porcentaje

        /// <summary>
        /// Stores the beneficiary's percentage directly, with no permission or range check at this
        /// layer.
        /// </summary>
        public void PorcentajeBeneficiario(decimal codBeneficiario, decimal porcentaje)
        {
            _auxiliosBD.PorcentajeBeneficiario(codBeneficiario, porcentaje);
        }

        #endregion

        #region Alias

        public string CargarDatosAlias(string codAliasNumero, string codEntrada)
        {
            return _auxiliosBD.CargarDatosAlias(codAliasNumero, codEntrada);
        }

        #endregion

        /// <summary>
        /// Loads the liquidation screen data. It first fills the salary history when missing, which
        /// needs FechaOcurrenciaEvento: the cast throws if it is null. It then adds manual-factor
        /// configuration and edit rights.
        /// </summary>
        public SolicitudAuxilioLiquidacion_M CargarLiquidacion(decimal codPrestacion)
        {
            PrestacionEconomicaPrc.ValidarPermiso(Motor, AuxilioAsignacionEnum.GestionarAuxilios.Nombre, "S");

            SolicitudAuxilioLiquidacion_M modelo = _auxiliosBD.CargarDatosLiquidacion(codPrestacion);

            HistoriaSalarial(modelo.HistoriaSalarial, modelo.CodEmpleado, modelo.CodPrestacion, modelo.CodSubTipoPrestacion,(DateTime) modelo.FechaOcurrenciaEvento);

            ValidarFactoresManuales(modelo, codPrestacion);

            return modelo;
        }

        /// <summary>
        /// Sets FactorManualConfig for the Auxilios factor type, the subtype and the procedure
        /// type. PuedeModificarFactorManual is true only if the VALACCCALLIQ action validation
        /// passes. Any exception from it is swallowed and read as no permission.
        /// </summary>
        private void ValidarFactoresManuales(SolicitudAuxilioLiquidacion_M auxilio, decimal codPrestacion)
        {
            using (LiquidacionPrestacionProcesoBD liquidacionDB = new LiquidacionPrestacionProcesoBD(Motor))
            {
                auxilio.FactorManualConfig = liquidacionDB.FactorManualConfiguracion(FactorManualTipo.Auxilios,
                      auxilio.CodSubTipoPrestacion, auxilio.CodTipoTramite);

                try
                {
                    ValidarAccionXPrestacion(Motor, codPrestacion, "VALACCCALLIQ");
                    auxilio.PuedeModificarFactorManual = true;
                }
                catch { auxilio.PuedeModificarFactorManual = false; }
            }
        }

        /// <summary>
        /// Rebuilds the salary history. It needs the permission, the VALACCRECHISSAL action and an
        /// existing prestación. The history is deleted before CargarDatosLiquidacion runs, so the
        /// flag HistoriaSalarial checks is read after the removal.
        /// </summary>
        public void RecargarHistoriaSalarial(decimal codPrestacion)
        {
            PrestacionEconomicaPrc.ValidarPermiso(Motor, AuxilioAsignacionEnum.GestionarAuxilios.Nombre, "S");
            ValidarAccionXPrestacion(Motor, codPrestacion, "VALACCRECHISSAL");

            if (!_auxiliosBD.ExistePrestacion(codPrestacion))
                throw new ApplicationException(string.Format("No se puede procesar la solicitud"));

            EliminarHistoriaSalarial(codPrestacion);

            SolicitudAuxilioLiquidacion_M modelo = _auxiliosBD.CargarDatosLiquidacion(codPrestacion);
            HistoriaSalarial(modelo.HistoriaSalarial, modelo.CodEmpleado, modelo.CodPrestacion, modelo.CodSubTipoPrestacion,(DateTime) modelo.FechaOcurrenciaEvento);
        }

        /// <summary>
        /// Runs the liquidation calculation after permission, action (VALACCCALLIQ) and existence
        /// checks. A calculation that reports failure is raised as an ApplicationException carrying
        /// its ErrorCalculo text.
        /// </summary>
        public void CalcularLiquidacion(decimal codPrestacion)
        {
            PrestacionEconomicaPrc.ValidarPermiso(Motor, AuxilioAsignacionEnum.GestionarAuxilios.Nombre, "S");
            ValidarAccionXPrestacion(Motor, codPrestacion, "VALACCCALLIQ");

            if (!_auxiliosBD.ExistePrestacion(codPrestacion))
                throw new ApplicationException(string.Format("No se puede procesar la solicitud"));

            using (LiquidacionPrestacionProcesoPrc liquidacionPrc = new LiquidacionPrestacionProcesoPrc(Motor))
            {
                liquidacionPrc.Calcular(codPrestacion);
                if (!liquidacionPrc.CalculoExitoso )
                    throw new ApplicationException(liquidacionPrc.ErrorCalculo);
            }
        }

        /// <summary>
        /// Fills the salary history for the range from FechaDesdeHistoriaSalarial up to the event
        /// date. It does nothing when the flag is already "S" or the source returns nothing.
        /// Records are copied into HistoriaSalarialAuxilio_MPE, with CODPRESTACIONECONOMICA mapped
        /// to CODPRESTACION, and inserted in one call.
        /// </summary>
        private void HistoriaSalarial(string existeHistoriaSalarial, decimal codEmpleado, decimal codPrestacion, decimal codSubtipoPrestacion, DateTime fechaOcurrenciaEvento)
        {
            if (existeHistoriaSalarial == "S")
                return;

            var prestacion = _auxiliosBD.SeleccionarPrestacion(codPrestacion);

            DateTime desde = FechaDesdeHistoriaSalarial(codSubtipoPrestacion, fechaOcurrenciaEvento, codEmpleado);
            DateTime hasta = fechaOcurrenciaEvento;
            var empleado = SeleccionarPrestacionInfo(codPrestacion); ;

            // Looks the person up as a pensioner by document type and number through the pensioner
            // API and keeps the first match. With no match, the pensioner employee code is zero.
            var datosPensionado = new PrestacionPrc(Motor).AccionEsquemaPensionadosApi((int)EnumAccionEsquemaPensionados.PensionadoInfoLista,
                new AccionEsquemaPensionados_M
                {
                    CodTipoDocumento = empleado.CODTIPODOCUMENTO,
                    NumeroDocumento = empleado.NUMDOCUMENTO
                })?.PensionadoInfoLista?.FirstOrDefault();

            var codEmpleadoPensionado = datosPensionado?.CodEmpleado ?? decimal.Zero;
            string habilitaHSPensionados = Motor.LeerConfiguracion2("HISSAL_PEN_AUX", "N");
            string esPensionados = datosPensionado != null ? "S" : "N";
            bool esFuneral = codSubtipoPrestacion == TipoPrestacionAuxilioEnum.AuxilioFunerario.Id;
            // The pensioner history is used only when all three hold: HISSAL_PEN_AUX is "S", the
            // person is a pensioner, and the subtype is AuxilioFunerario. For example, a pensioner
            // claiming a non-funeral subtype still uses the local history.
            var hsPensionados = habilitaHSPensionados == "S" && esPensionados == "S" && esFuneral ? "S" : "N";
            
            // The pensioner branch queries with the pensioner's own employee code, not
            // codEmpleado. The local branch uses codEmpleado and the prestación's entity over the
            // same date range.
            List<HistoriaSalarial_MPE> lista = hsPensionados == "S"
                ? new PrestacionPrc(Motor).AccionEsquemaPensionadosApi((int)EnumAccionEsquemaPensionados.PensionadoHistoriaSalarial,
                    new AccionEsquemaPensionados_M
                    {
                        CodPrestacion = prestacion.CODPRESTACION,
                        CodEmpleado = codEmpleadoPensionado,
                        CodEntidad = prestacion.CODENTIDAD,
                        FechaDesde = desde,
                        FechaHasta = hasta
                    })?.HistoriaSalarial
                : new PrestacionEconomicaBD(Motor).CargarHistoriaSalarial(Motor, codPrestacion,
                                codEmpleado, prestacion.CODENTIDAD, desde, hasta);

            if (lista == null || !lista.Any())
                return;

            var historial = lista.Select(historia => new HistoriaSalarialAuxilio_MPE
            {
                CODHISTORIASALARIAL = historia.CODHISTORIASALARIAL,
                CODPRESTACION = historia.CODPRESTACIONECONOMICA,
                CODENTIDAD = historia.CODENTIDAD,
                FECHAINI = historia.FECHAINI,
                FECHAFIN = historia.FECHAFIN,
                GRADO = historia.GRADO,
                CODCONCEPTO = historia.CODCONCEPTO,
                CONCEPTO = historia.CONCEPTO,
                VALOR = historia.VALOR,
                BASICO = historia.BASICO,
                TIPOCONCEPTO = historia.TIPOCONCEPTO,
                TIPO = historia.TIPO
            }).ToList();

            _auxiliosBD.InsertarHistoriaSalarial(historial, codPrestacion);
        }

        /// <summary>
        /// Returns the stored history sorted by end date, then start date, then concept code. A
        /// null result from the data layer is returned as null.
        /// </summary>
        public List<HistoriaSalarialAuxilio_MPE> ObtenerHistoriaSalarial(decimal codPrestacion)
        {
            PrestacionEconomicaPrc.ValidarPermiso(Motor, AuxilioAsignacionEnum.GestionarAuxilios.Nombre, "S");
            var seleccionar = _auxiliosBD.SeleccionarHistoriaSalarial(codPrestacion);
            return seleccionar != null 
                ? seleccionar.OrderBy(x => x.FECHAFIN)
                .ThenBy(x => x.FECHAINI)
                .ThenBy(x => x.CODCONCEPTO)
                .ToList()
                : seleccionar; 
        }

        /// <summary>
        /// Display version of the history, with the same ordering. Dates become short date strings,
        /// and codes and concepts are upper-cased invariantly. Values use the "N" number format; a
        /// null BASICO shows as zero. It returns an empty list, not null, when nothing is stored.
        /// </summary>
        public List<HistoriaSalarialAuxilioView_M> ObtenerHistoriaSalarialView(decimal codPrestacion)
        {
            var list = new List<HistoriaSalarialAuxilioView_M>();
            var list2 = _auxiliosBD.SeleccionarHistoriaSalarial(codPrestacion);
            if(list2!= null)
            {
                list = list2
                .OrderBy(x => x.FECHAFIN)
                .ThenBy(x => x.FECHAINI)
                .ThenBy(x => x.CODCONCEPTO)
                .Select(x => new HistoriaSalarialAuxilioView_M
                {
                    FechaIni = x.FECHAINI.ToShortDateString(),
                    FechaFin = x.FECHAFIN.ToShortDateString(),
                    CodConcepto = x.CODCONCEPTO.ToUpperInvariant(),
                    Concepto = x.CONCEPTO.ToUpperInvariant(),
                    Valor = x.VALOR.ToString("N"),
                    Basico = x.BASICO.GetValueOrDefault().ToString("N"),
                    TipoConcepto = x.TIPOCONCEPTO
                })
                .ToList();
            }
            return list;
        }

        /// <summary>
        /// Returns the liquidation detail lines after the GestionarAuxilios permission check,
        /// without recalculating.
        /// </summary>
        public List<PrestacionLiquidacionDet_MPE> ObtenerLiquidacion(decimal codPrestacion)
        {
            PrestacionEconomicaPrc.ValidarPermiso(Motor, AuxilioAsignacionEnum.GestionarAuxilios.Nombre, "S");
            return _auxiliosBD.SeleccionarLiquidacion(codPrestacion);
        }
    }
}
