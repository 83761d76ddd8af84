/*
 * Runs the workflow of pension benefit requests: it checks and creates new requests, rebuilds the
 * step history for display, picks the next step and state from the current step and its outcome,
 * handles withdrawals and sends notification emails. Most operations open short-lived helper
 * objects on the same Motor and dispose them through using blocks. The simple lookups go through
 * one data-access object created in the constructor. Creation sets the pension type first, then
 * validates, then registers the request at the lowest-ordered step of the configured flow. Emails
 * are stored under a new global sequence value before they are sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PE.BD;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD.Contexto;
using FendaNo.Modelo.PE;
using CrearPensionViewModel = FendaNo.Modelo.PE.TO.CrearPensionViewModel_TO;
using DesistirPensionViewModel = FendaNo.Modelo.PE.TO.DesistirPensionViewModel_TO;
using ModeloEnvioCorreo = FendaNo.Modelo.PE.TO.ModeloEnvioCorreo_TO;
using ProcesoAccionPension_M = FendaNo.Modelo.PE.TO.ProcesoAccionPension_M_TO;
using ProcesoPrestacionPensionFiltroViewModel = FendaNo.Modelo.PE.TO.ProcesoPrestacionPensionFiltroViewModel_TO;
using ProcesoPasoPensionMD = FendaNo.Modelo.PE.TO.ProcesoPasoPensionMD_TO;
using ProcesoPrestacionPensionViewModel = FendaNo.Modelo.PE.TO.ProcesoPrestacionPensionViewModel_TO;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Holds one ProcesoPrestacionPensionBD for its whole lifetime. Disposing an instance releases
    /// that object along with the base resources.
    /// </summary>
    public class ProcesoPrestacionPensionPrc : BasePrc
    {
        /// <summary>
        /// Created in the constructor from the same Motor as the base class and cleared in Dispose.
        /// Every pass-through lookup below depends on it, so none of them works after disposal.
        /// </summary>
        ProcesoPrestacionPensionBD _procesoPrestacionPensionBD;

        /// <summary>
        /// Passes the given Motor to the base class and to the data-access object, so both use the
        /// same Motor instance.
        /// </summary>
        public ProcesoPrestacionPensionPrc(Motor MotorBD) : base(MotorBD)
        {
            _procesoPrestacionPensionBD = new ProcesoPrestacionPensionBD(MotorBD);
        }

        /// <summary>
        /// The data-access object is disposed only on explicit disposal, but its reference is
        /// cleared on both paths before the base implementation runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _procesoPrestacionPensionBD.Dispose();
            }
            _procesoPrestacionPensionBD = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Fills the filter's Procesos list from the tramite type, document type, document number
        /// and the optional external user. It returns the same object it received, now modified.
        /// </summary>
        public ProcesoPrestacionPensionFiltroViewModel CargarProcesoPrestacionFiltro(ProcesoPrestacionPensionFiltroViewModel procesoPrestacionFiltro,
                                                                                            UsuarioExterno_M usuarioExterno = null)
        {
            procesoPrestacionFiltro.Procesos = _procesoPrestacionPensionBD.CargarProcesoPrestacionFiltro(procesoPrestacionFiltro.CodTipoTramite, 
                procesoPrestacionFiltro.CodTipoDocumento,procesoPrestacionFiltro.NumeroDocumento, usuarioExterno);

            return procesoPrestacionFiltro;
        }

        /// <summary>
        /// Returns the new benefit code boxed as an object. The pension type is decided before
        /// validation because ValidarCrearProcesoPrestacion looks up that type.
        /// </summary>
        public Object CrearProcesoPrestacion(CrearPensionViewModel crearViewModel,
                                             UsuarioExterno_M usuarioExterno = null,
                                             bool esHumanoEL = false)
        {

            // For internal callers, motive "I" gives type 92 and any other motive, null included,
            // gives 91.
            if (usuarioExterno == null)
            {
                if (crearViewModel.MotivoUsuarioExterno == "I")
                    crearViewModel.CodTipoPension = 92;
                else
                    crearViewModel.CodTipoPension = 91;
            }
            else
            {
                // External users accept only motive "I" (type 92) or "F" (type 93). Any other
                // value throws before any check or write happens.
                if (crearViewModel.MotivoUsuarioExterno == "I")
                    crearViewModel.CodTipoPension = 92;
                else if (crearViewModel.MotivoUsuarioExterno == "F")
                    crearViewModel.CodTipoPension = 93;
                else
                    throw new ApplicationException("No fue posible identificar la categoria de la pensión");

            }

            // All business checks run before anything is written, so a failing check creates
            // nothing.
            ValidarCrearProcesoPrestacion(crearViewModel, usuarioExterno != null, esHumanoEL);
            List<ProcesoPasoPension_MPE> procesoPasos = SeleccionarProcesoPasos();
            // The new request starts at the step with the lowest ORDEN, not the lowest code.
            // SeleccionarProcesoPasos has already thrown if the flow is empty.
            decimal codPrimerPaso = procesoPasos.OrderBy(x => x.ORDEN).FirstOrDefault().CODPROCESOPASOPENSION;

            decimal codSolicitante;
            // Solicitant kind codes are 1 for internal callers, 2 for external users whose
            // employee record has CODTIPOUSUARIOEXTERNO 1, and 4 for every other external user,
            // including one with no employee record.
            decimal codTipoSolicitante = 0;
            string nombreSolicitante;
            string correo = null;
            if (usuarioExterno != null)
            {
                if (usuarioExterno.UsuarioExternoEmpleado?.CODTIPOUSUARIOEXTERNO == 1)
                    codTipoSolicitante = 2;
                else
                    codTipoSolicitante = 4;
                UsuarioExterno_MH usuarioExternoMH = usuarioExterno.UsuarioExterno;
                // A non-numeric document number is stored as solicitant code 0 instead of failing
                // the conversion.
                if (Validar.EsNumero(usuarioExternoMH.NUMERODOCUMENTO))
                    codSolicitante = Convert.ToDecimal(usuarioExternoMH.NUMERODOCUMENTO);
                else
                    codSolicitante = 0;
                // Joins the four name parts and collapses the double space that one empty part
                // leaves. For example, "ANA", "", "PEREZ", "GOMEZ" gives "ANA  PEREZ GOMEZ", which
                // becomes "ANA PEREZ GOMEZ".
                nombreSolicitante = (usuarioExternoMH.NOMBRE1 + " " + usuarioExternoMH.NOMBRE2 + " " + usuarioExternoMH.APELLIDO1 + " " + usuarioExternoMH.APELLIDO2).Trim().Replace("  ", " ");
                correo = usuarioExternoMH.EMAIL;
            }
            else
            {
                // Internal requests use the employee as solicitant with no email, and read the
                // display name from the Empleado_VIPP view with "ND" as fallback.
                codTipoSolicitante = 1;
                codSolicitante = (decimal)crearViewModel.CodEmpleado;
                nombreSolicitante = Motor.LeerEscalar($"SELECT empleado FROM Empleado_VIPP ev WHERE ev.codempleado = {crearViewModel.CodEmpleado}", "ND").ToString();

            }

            // PrestacionPrc stores the request with the chosen first step and solicitant data, and
            // is disposed when the code returns.
            using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
            {
                decimal codPrestacion = prestacionPrc.CrearPrestacionPension(crearViewModel.CodTipoPension,
                    crearViewModel.CodTipoTramitePension,
                    crearViewModel.CodEntidad,
                    crearViewModel.CodEmpleado,
                    codPrimerPaso,
                    codSolicitante,
                    nombreSolicitante,
                    codTipoSolicitante,
                    correo,
                    crearViewModel.Edad,
                    crearViewModel.SemanasCotizadas,
                    crearViewModel.DiasCotizados,
                    crearViewModel.DiasAus,
                    crearViewModel.EsSolicitudSustitucion,
                    crearViewModel.EsSolicitudMesadaHerederos,
                    crearViewModel.RadicadoPorOficio);
                return codPrestacion;
            }
        }

        /// <summary>
        /// Delegates to PrestacionPensionPrc through a helper instance that lives only for this
        /// call.
        /// </summary>
        public void ValidarPrestacionPension(CrearPensionViewModel crearViewModel)
        {
            using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor))
            {
                prestacionPensionPrc.ValidarPrestacionPension(crearViewModel);
            }
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure throws: the feature switch, a
        /// duplicate request, the allowed pension type, the external-user restriction and finally
        /// the certification requirement.
        /// </summary>
        private void ValidarCrearProcesoPrestacion(CrearPensionViewModel crearViewModel, bool esUsuarioExterno, bool esHumanoEL = false)
        {
            // Configuration 6444 defaults to "N", so creation stays disabled unless it is set to
            // "S".
            if (Motor.LeerConfiguracion(6444,"N") != "S")
                throw new ApplicationException("Esta deshabilitada la opción de crear un nuevo proceso");

            // Needs CodEmpleado to have a value. A request of the same tramite type already in
            // course for that employee blocks creation.
            bool existeSolicitudPrestacion = _procesoPrestacionPensionBD.ExisteSolicitudPrestacionEnCurso(crearViewModel.CodEmpleado.Value, crearViewModel.CodTipoTramitePension);
            if (existeSolicitudPrestacion)
                throw new ApplicationException("El empleado ya tiene en curso una solicitud de este tipo de pension");


            using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor))
            {
                TipoPension_MPE tipoPension_MPE = prestacionPensionPrc.SeleccionarTipoPension(crearViewModel.CodTipoPension);

                // The allowed-type list is enforced only when PREPEN_VALTIPOPENINV is "S" and the
                // call is not flagged esHumanoEL.
                if (Motor.LeerConfiguracion2EF("PREPEN_VALTIPOPENINV", "N") == "S" && !esHumanoEL)
                {
                    // Reads a comma-separated list with default "92,10,11". For example, an
                    // external user with motive "F" gets type 93, which is not in that default
                    // list, so the VALTIPOPENINV message is thrown. Motive "I" always passes this
                    // check.
                    List<decimal> valoresList = PrestacionPrc.ObtenerListaDecimalConfig(Motor, "PREPEN_TIPOPENINV", "92,10,11");
                    if (!valoresList.Contains(tipoPension_MPE.CODTIPOPENSION) 
                        && crearViewModel.MotivoUsuarioExterno != "I")
                    {
                        throw new ApplicationException(PrestacionPrc.ObtenerMensaje(Motor, "VALTIPOPENINV"));
                    }
                }                  

                // Pension categories 2 and 3 count as an inactive link on their own, even when the
                // employee record shows none.
                bool tieneVinculacionInactiva = (tipoPension_MPE.CODCATEGORIAPENSION == 2 || tipoPension_MPE.CODCATEGORIAPENSION == 3);

                using (ProcesoPrestacionBD procesoPrestacionBD = new ProcesoPrestacionBD(Motor))
                {
                    bool esColaboradorInactivo = procesoPrestacionBD.TieneVinculacionInactiva((decimal)crearViewModel.CodEmpleado);

                    // An external user passes if the employee has an inactive link or the pension
                    // category is 2 or 3. The request is rejected only when both are false.
                    if (esUsuarioExterno && !esColaboradorInactivo && !tieneVinculacionInactiva)
                        throw new ApplicationException("Un usuario externo solo puede gestionar procesos de docentes inactivos");
                }
            }

            // Substitution requests and heirs' monthly payment requests skip the certification
            // check.
            bool esSustitucionOMesada = EsSustitucionOMesada(crearViewModel.EsSolicitudSustitucion, crearViewModel.EsSolicitudMesadaHerederos);
            if (!esSustitucionOMesada)
            {
                using (EvbeLio.PP.Proceso.CertificacionPrc certificacionPrc = new EvbeLio.PP.Proceso.CertificacionPrc(Motor))
                {
                    List<FendaNo.Modelo.PE.Certificacion_MPP> certificacionesE = certificacionPrc.SeleccionarXEmpleado((decimal)crearViewModel.CodEmpleado);
                    // At least one certification in state 2 is required. An empty list also fails
                    // and throws the PECERFIN message.
                    if (!certificacionesE.Any(x => x.CODESTADOCERTIFICACION == 2))
                        throw new ApplicationException(PrestacionPrc.ObtenerMensaje(Motor, "PECERFIN"));
                }
            }
        }

        /// <summary>
        /// Returns true when either flag is set, and false only when both are false.
        /// </summary>
        private bool EsSustitucionOMesada(bool esSolicitudSustitucion, bool esSolicitudMesadaHerederos)
        {
            return esSolicitudSustitucion ? true : esSolicitudMesadaHerederos ? true : false;
        }

        /// <summary>
        /// Prepares the creation form. It validates the data, resolves the regimen and tramite
        /// names, computes contributed time and loads the question texts, all written back into the
        /// same view model.
        /// </summary>
        public void IdentificarPrestacion(CrearPensionViewModel crearViewModel, UsuarioExterno_M usuarioExterno = null)
        {
            using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
            {
                using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor))
                {
                    prestacionPensionPrc.ValidarPrestacionPension(crearViewModel);

                    // CodRegimenPension is overwritten with the code from the loaded record, so
                    // the form carries the stored value.
                    RegimenPension_MPE regimenPension = prestacionPrc.SeleccionarRegimenPension(crearViewModel.CodRegimenPension);
                    crearViewModel.CodRegimenPension = regimenPension.CODREGIMENPENSIONES;
                    crearViewModel.RegimenPension = regimenPension.REGIMENPENSIONES;

                    TipoTramitePension_MPE tipoTramitePension = prestacionPensionPrc.SeleccionarTipoTramite(crearViewModel.CodTipoTramitePension);
                    crearViewModel.TipoTramitePension = tipoTramitePension.TIPOTRAMITEPENSION;

                    using (EvbeLio.PP.Proceso.CertificacionPrc certificacionPrc = new EvbeLio.PP.Proceso.CertificacionPrc(Motor))
                    {
                        List<FendaNo.Modelo.PE.Certificacion_MPP> certificacionesE = certificacionPrc.SeleccionarXEmpleado((decimal)crearViewModel.CodEmpleado);
                        // Contributed days and weeks are recalculated only when the employee has
                        // at least one certification. Otherwise the model keeps the values it
                        // already had.
                        if (certificacionesE != null && certificacionesE.Any())
                        {
                            crearViewModel.DiasCotizados = prestacionPensionPrc.CalcularDiasCotizados((decimal)crearViewModel.CodEmpleado);
                            // Days are cast to int and divided by 7 in integer arithmetic before
                            // rounding, so 365 days give 52 weeks, not 52.14.
                            crearViewModel.SemanasCotizadas = decimal.Round(((int)crearViewModel.DiasCotizados / 7), 2);
                        }
                    }

                    // Both request flags are reset to false on every load. Their labels and the
                    // invalidity and death question texts come from message codes.
                    crearViewModel.EsUsuarioExterno = (usuarioExterno != null);
                    crearViewModel.EsSolicitudSustitucion = false;
                    crearViewModel.ESSOLICITUDSUSTITUCIONTEXTO = PrestacionPrc.ObtenerMensaje(Motor, "PEN_ESSOSU");
                    crearViewModel.PreguntaInvalidezMensaje = PrestacionPrc.ObtenerMensaje(Motor, "PREPEN_PREINV");
                    crearViewModel.PreguntaFallecidoMensaje = PrestacionPrc.ObtenerMensaje(Motor, "PREPEN_PREFAL");
                    crearViewModel.EsSolicitudMesadaHerederos = false;
                    crearViewModel.EsSolicitudMesadaHerederosTexto = PrestacionPrc.ObtenerMensaje(Motor, "PEN_ESSONMEHE");
                }
            }
        }

        /// <summary>
        /// Builds the step timeline for one benefit. It lists the recorded steps in creation order,
        /// then the flow steps not reached yet, and finally sets whether withdrawal is allowed.
        /// </summary>
        public ProcesoPrestacionPensionViewModel CargarProcesoPension(ProcesoPrestacionPensionViewModel procesoprestacion)
        {
            Prestacion_MPE prestacion_MPE;
            using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
            {
                prestacion_MPE = prestacionPrc.Seleccionar(procesoprestacion.CodPrestacion);
                procesoprestacion.InformacionGeneral = prestacionPrc.CargarInformacionGeneral(procesoprestacion.CodPrestacion);
            }

            List<ProcesoPasoPension_MPE> procesoPasos = SeleccionarProcesoPasos();

            List<ProcesoPrestacionPension_MPE> procesoPrestacionPensionsEnFormato = SeleccionarProcesoPrestacion(prestacion_MPE.CODPRESTACION);
            List<ProcesoPasoPensionMD> procesoPasosMD = new List<ProcesoPasoPensionMD>();
            // The administrative-act state comes from PEN_ESTPROACT, default "15". Records in that
            // state get their act details attached.
            decimal CodEstadoPrestacionActoAdministrativo = Convert.ToDecimal(Motor.LeerConfiguracion2("PEN_ESTPROACT", "15"));

            // Records are ordered by their own code, so the timeline follows insertion order. Each
            // record is matched to its flow step definition by step code.
            foreach (ProcesoPrestacionPension_MPE procPrestFormato in procesoPrestacionPensionsEnFormato.OrderBy(x => x.CODPROCESOPRESTACIONPENSION))
            {
                ProcesoPasoPension_MPE procesoPaso = procesoPasos.FirstOrDefault(x => x.CODPROCESOPASOPENSION == procPrestFormato.CODPROCESOPASOPENSION);
                // Each record's state code is turned into its display name with one data-layer
                // lookup per record.
                string empEstadoProcesoPasoPension = _procesoPrestacionPensionBD.SeleccionarEstadoPension(procPrestFormato.CODESTADOPRESTACIONPENSION).ESTADOPRESTACIONPENSION;
                var procesoPasoMD = new ProcesoPasoPensionMD
                {
                    CodProcesoPaso = procPrestFormato.CODPROCESOPASOPENSION,
                    ProcesoPaso = procesoPaso.PROCESOPASOPENSION,
                    Descripcion = procesoPaso.DESCRIPCION,
                    CodResponsable = procesoPaso.CODRESPONSABLE,
                    Existe = true,
                    Fecha = procPrestFormato.FECHA.ToShortDateString(),
                    CodProcesoPrestacion = procPrestFormato.CODPROCESOPRESTACIONPENSION,
                    CodEstadoPaso = procPrestFormato.CODESTADOPASO,
                    EstadoPrestacion = empEstadoProcesoPasoPension
                };
                // Defaults to false, so records in any other state carry no act detail list.
                procesoPasoMD.EsEstadoProcesoActo = false;
                if (procPrestFormato.CODESTADOPRESTACIONPENSION == CodEstadoPrestacionActoAdministrativo)
                {
                    procesoPasoMD.EsEstadoProcesoActo = true;
                    using (PensionActoPrc pensionActoPrc = new PensionActoPrc(Motor))
                    {
                        procesoPasoMD.PensionActoDetLista = pensionActoPrc.SeleccionarPensionActoDetListaXProceso(prestacion_MPE.CODPRESTACION, procPrestFormato.CODPROCESOPRESTACIONPENSION, procPrestFormato.CODESTADOPRESTACIONPENSION);
                    }
                }
                procesoPasosMD.Add(procesoPasoMD);
            }

            // The record with the highest code is taken as the current position in the flow.
            ProcesoPrestacionPension_MPE ultimoPasoExistente = procesoPrestacionPensionsEnFormato
               .OrderBy(x => x.CODPROCESOPRESTACIONPENSION).LastOrDefault();

            // Mostrar "siguientes pasos" del formato que todavía no existen
            if (procesoPasos.Any(x => x.CODPROCESOPASOPENSION > ultimoPasoExistente.CODPROCESOPASOPENSION))
            {
                // Pending steps are those whose step code is greater than the current record's
                // step code, listed by ORDEN. For example, with flow codes 1 to 7 and the latest
                // record at step 3, steps 4 to 7 are appended with Existe false and no record or
                // state.
                foreach (ProcesoPasoPension_MPE itemProcesoPaso in procesoPasos
                    .Where(x => x.CODPROCESOPASOPENSION > ultimoPasoExistente.CODPROCESOPASOPENSION).OrderBy(x => x.ORDEN))
                {
                    procesoPasosMD.Add(new ProcesoPasoPensionMD
                    {
                        CodProcesoPaso = itemProcesoPaso.CODPROCESOPASOPENSION,
                        ProcesoPaso = itemProcesoPaso.PROCESOPASOPENSION,
                        Descripcion = itemProcesoPaso.DESCRIPCION,
                        CodResponsable = itemProcesoPaso.CODRESPONSABLE,
                        Existe = false,
                        CodProcesoPrestacion = null,
                        CodEstadoPaso = null
                    });
                }
            }

            // PuedeDesistir comes from ValidarEstadoEfecto with the effect name "DESISTIR".
            using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor))
            {
                procesoprestacion.ProcesoPasos = procesoPasosMD;
                procesoprestacion.PuedeDesistir = prestacionPensionPrc.ValidarEstadoEfecto(procesoprestacion.CodPrestacion, "DESISTIR");
            }

            return procesoprestacion;
        }

        public ProcesoPrestacionPension_MPE Seleccionar(decimal codProcesoPrestacionPension)
        {
            return _procesoPrestacionPensionBD.Seleccionar(codProcesoPrestacionPension);
        }

        public List<ProcesoPrestacionPension_MPE> SeleccionarProcesoPrestacion(decimal codPrestacion)
        {
            return _procesoPrestacionPensionBD.SeleccionarProcesoPrestacion(codPrestacion);
        }

        /// <summary>
        /// Throws when the data layer returns null or no steps, so every caller can treat the
        /// result as non-empty.
        /// </summary>
        public List<ProcesoPasoPension_MPE> SeleccionarProcesoPasos()
        {
            List<ProcesoPasoPension_MPE> procesoPasos = _procesoPrestacionPensionBD.SeleccionarProcesoPasos();
            if (procesoPasos == null || procesoPasos.Count == 0)
                throw new ApplicationException("No se encontro un flujo correspondiente. Consulte con su proveedor");
            return procesoPasos;
        }

        public ProcesoPasoPension_MPE SeleccionarProcesoPasoPensionSiguiente(decimal codProcesoPasoPension, EnumEstadoPaso estadoPaso)
        {
            return _procesoPrestacionPensionBD.SeleccionarProcesoPasoPensionSiguiente(codProcesoPasoPension, estadoPaso);
        }

        /// <summary>
        /// Decides the next step and the new benefit state from the current step code and that
        /// step's outcome. Any combination not handled below ends in an exception naming the
        /// benefit, the step and the outcome.
        /// </summary>
        public ProcesoAccionPension_M SeleccionarProcesoAccion(decimal codPrestacion, decimal codProcesoPaso, EnumEstadoPaso estadoPaso, string respuestaNegada = "N")
        {
            PrestacionPension_MPE prestacionPension;
            using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor))
            {
                // The benefit is loaded only to read its current state and the ESCUOTAPARTE flag
                // used in some branches.
                prestacionPension = prestacionPensionPrc.SeleccionarPrestacionPension(codPrestacion);
            }
            if (prestacionPension == null)
                throw new ApplicationException("No se encontro una prestación para definir el siguiente paso");

            // The decimal step code is cast straight to the enumeration. A code with no matching
            // member hits no case and reaches the final exception.
            EnumProcesoPasoPension pasoActual = (EnumProcesoPasoPension)codProcesoPaso;
            switch (pasoActual)
            {
                case EnumProcesoPasoPension.SolicitudWeb://Solicitud a creada
                    // From the web request, an initial outcome moves on only in three states.
                    // CreadoWeb or Rechazado go to document reception, and MemorandoBUPReenviado
                    // goes back to memo generation. Any other state falls through to the
                    // exception.
                    if (estadoPaso == EnumEstadoPaso.Inicial)
                    {
                        if (prestacionPension.CODESTADOPRESTACIONPENSION == (decimal)EnumEstadoPrestacionPension.CreadoWeb
                            || prestacionPension.CODESTADOPRESTACIONPENSION == (decimal)EnumEstadoPrestacionPension.Rechazado)
                            return NuevoProcesoAccion(EnumProcesoPasoPension.RecibirDocumentacionBOE, EnumEstadoPrestacionPension.Recibido);
                        else if (prestacionPension.CODESTADOPRESTACIONPENSION == (decimal)EnumEstadoPrestacionPension.MemorandoBUPReenviado)
                            return NuevoProcesoAccion(EnumProcesoPasoPension.GenerarMemorando, EnumEstadoPrestacionPension.MemorandoBUPGenerado);
                    }
                    break;
                // Approval moves on to memo generation. Denial returns the request to the web step
                // as Rechazado.
                case EnumProcesoPasoPension.RecibirDocumentacionBOE://Validarexisencia documentacion
                    if (estadoPaso == EnumEstadoPaso.Inicial)
                        return NuevoProcesoAccion(EnumProcesoPasoPension.GenerarMemorando, EnumEstadoPrestacionPension.MemorandoBUPGenerado);
                    else if (estadoPaso == EnumEstadoPaso.Negado)
                        return NuevoProcesoAccion(EnumProcesoPasoPension.SolicitudWeb, EnumEstadoPrestacionPension.Rechazado);
                    break;
                // Denial sends the flow back to the web step as MemorandoBUPReenviado, which the
                // SolicitudWeb case then routes to GenerarMemorando again.
                case EnumProcesoPasoPension.GenerarMemorando: //Solicitar Actualizacion Tiempo de Servicios
                    if (estadoPaso == EnumEstadoPaso.Inicial)
                    {
                        return NuevoProcesoAccion(EnumProcesoPasoPension.ConfirmarActualizacionTS, EnumEstadoPrestacionPension.MemorandoBUPGeneradoF020);
                    }
                    else if (estadoPaso == EnumEstadoPaso.Negado)
                        return NuevoProcesoAccion(EnumProcesoPasoPension.SolicitudWeb, EnumEstadoPrestacionPension.MemorandoBUPReenviado);
                    else if (estadoPaso == EnumEstadoPaso.CompletadoAutomáticamente)
                        return NuevoProcesoAccion(EnumProcesoPasoPension.CalcularPension, EnumEstadoPrestacionPension.CalculoBUP);
                    break;
                case EnumProcesoPasoPension.ConfirmarActualizacionTS://Confimar Actualizacion de Tiempo de Servicio
                    // Confirmed recognitions go straight to calculation. Otherwise ESCUOTAPARTE
                    // "S" adds the abonos update step before calculation.
                    if (estadoPaso == EnumEstadoPaso.Inicial)
                    {
                        if (prestacionPension.CODESTADOPRESTACIONPENSION == (decimal)EnumEstadoPrestacionPension.ReconocimientosConfirmado)
                            return NuevoProcesoAccion(EnumProcesoPasoPension.CalcularPension, EnumEstadoPrestacionPension.ActualizacionRealizada);

                        if (prestacionPension.ESCUOTAPARTE == "S")
                            return NuevoProcesoAccion(EnumProcesoPasoPension.ActualizacionAbonos, EnumEstadoPrestacionPension.ActualizacionBUA);
                        else
                            return NuevoProcesoAccion(EnumProcesoPasoPension.CalcularPension, EnumEstadoPrestacionPension.ActualizacionRealizada);
                    }
                    else if (estadoPaso == EnumEstadoPaso.Negado)
                        return NuevoProcesoAccion(EnumProcesoPasoPension.GenerarMemorando, EnumEstadoPrestacionPension.MemorandoBUPGenerado);
                    else if (estadoPaso == EnumEstadoPaso.CompletadoAutomáticamente)
                        return NuevoProcesoAccion(EnumProcesoPasoPension.CalcularPension, EnumEstadoPrestacionPension.CalculoBUP);
                    break;
                // Approval or automatic completion goes on to calculation. Denial returns to
                // service-time confirmation as MemorandoBUAReenviado.
                case EnumProcesoPasoPension.ActualizacionAbonos:
                    if (estadoPaso == EnumEstadoPaso.Inicial)
                    {
                        return NuevoProcesoAccion(EnumProcesoPasoPension.CalcularPension, EnumEstadoPrestacionPension.ActualizacionRealizada);
                    }
                    else if (estadoPaso == EnumEstadoPaso.Negado)
                        return NuevoProcesoAccion(EnumProcesoPasoPension.ConfirmarActualizacionTS, EnumEstadoPrestacionPension.MemorandoBUAReenviado);
                    else if (estadoPaso == EnumEstadoPaso.CompletadoAutomáticamente)
                        return NuevoProcesoAccion(EnumProcesoPasoPension.CalcularPension, EnumEstadoPrestacionPension.CalculoBUP);
                    break;
                // Only the initial outcome is handled here, so denial or automatic completion
                // throws.
                case EnumProcesoPasoPension.CalcularPension:
                    if (estadoPaso == EnumEstadoPaso.Inicial)
                    {
                        return NuevoProcesoAccion(EnumProcesoPasoPension.RegistrarResultadoCalculo, EnumEstadoPrestacionPension.GenerarPyGBUP);
                    }
                    break;
                // Approval goes on to signing the study act. Denial returns to memo generation as
                // RevisadoConDevolucion.
                case EnumProcesoPasoPension.RegistrarResultadoCalculo:
                    if (estadoPaso == EnumEstadoPaso.Inicial)
                    {
                        return NuevoProcesoAccion(EnumProcesoPasoPension.FirmarActoEstudioPension, EnumEstadoPrestacionPension.CargarPyGSICY);
                    }
                    else if (estadoPaso == EnumEstadoPaso.Negado)
                        return NuevoProcesoAccion(EnumProcesoPasoPension.GenerarMemorando, EnumEstadoPrestacionPension.RevisadoConDevolucion);
                    break;
                // Approval and no-objection both end at FinEnFirme, and denial returns to memo
                // generation. With no-objection, respuestaNegada "S" picks
                // PensionNegadaPorNoObjecion instead of Resuelta.
                case EnumProcesoPasoPension.FirmarActoEstudioPension:
                    if (estadoPaso == EnumEstadoPaso.Inicial)
                    {
                        return NuevoProcesoAccion(EnumProcesoPasoPension.FinEnFirme, EnumEstadoPrestacionPension.ActaAprobadaParaPublicar);
                    }
                    else if (estadoPaso == EnumEstadoPaso.Negado)
                        return NuevoProcesoAccion(EnumProcesoPasoPension.GenerarMemorando, EnumEstadoPrestacionPension.FirmadoConDevolucion);
                    else if (estadoPaso == EnumEstadoPaso.NoObjecion)
                    {
                        if (respuestaNegada == "S")
                            return NuevoProcesoAccion(EnumProcesoPasoPension.FinEnFirme, EnumEstadoPrestacionPension.PensionNegadaPorNoObjecion);
                        else
                            return NuevoProcesoAccion(EnumProcesoPasoPension.FinEnFirme, EnumEstadoPrestacionPension.Resuelta);
                    }
                    break;
            }

            // Reached for every unmatched combination. The message shows the step and the outcome
            // both by name and by numeric code.
            throw new ApplicationException(string.Format("El escenario de la prestación {0} para el paso {1} ({2}) " +
                "y el estado de paso {3} ({4}) no está contemplado en el flujo de la prestación", codPrestacion, pasoActual, codProcesoPaso,
                estadoPaso, (decimal)estadoPaso));
        }

        /// <summary>
        /// Turns both enumeration values into the decimal codes used by the data layer.
        /// </summary>
        private ProcesoAccionPension_M NuevoProcesoAccion(EnumProcesoPasoPension siguientePaso, EnumEstadoPrestacionPension nuevoEstado)
        {
            return new ProcesoAccionPension_M
            {
                CODPROCESOPASOSIGUIENTE = (decimal)siguientePaso,
                CODESTADOPRESTACIONPENSION = (decimal)nuevoEstado
            };
        }

        /// <summary>
        /// Builds the withdrawal screen text from the DESISPEN message, replacing {TIPOPENSION},
        /// {NUMERORADICADO} and {CODPRESTACION}.
        /// </summary>
        public DesistirPensionViewModel CargarDesistir(decimal codPrestacion)
        {
            DesistirPensionViewModel desistirModelo = new DesistirPensionViewModel();
            using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor))
            {
                using (ClasesGeneralesPrc empleadoPrc = new ClasesGeneralesPrc(Motor))
                {
                    desistirModelo.CodPrestacion = codPrestacion;

                    PrestacionPension_MPE prestacionPension = prestacionPensionPrc.SeleccionarPrestacionPension(codPrestacion);

                    string tipoPension = prestacionPensionPrc.SeleccionarTipoPension(prestacionPension.CODTIPOPENSION).TIPOPENSION.ToString();
                    // If DESISPEN is missing, the text "Configurar mensaje" is used, which has no
                    // placeholders to replace.
                    string plantillaCorreo = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("DESISPEN"), "Configurar mensaje").ToString();
                    // The filing number falls back to the benefit code when NUMERORADICADO is
                    // empty or blank.
                    desistirModelo.DesistirParte1 = plantillaCorreo
                                                        .Replace("{TIPOPENSION}", tipoPension)
                                                        .Replace("{NUMERORADICADO}", !string.IsNullOrWhiteSpace(prestacionPension.NUMERORADICADO) ?
                                                            prestacionPension.NUMERORADICADO : prestacionPension.CODPRESTACION.ToString())
                                                        .Replace("{CODPRESTACION}", prestacionPension.CODPRESTACION.ToString());
                }
            }
            return desistirModelo;
        }

        /// <summary>
        /// Withdrawal is allowed only when the benefit's current state appears in configuration
        /// PREPENESTDES.
        /// </summary>
        public void Desistir(DesistirPensionViewModel desistirModelo, string usuarioDesiste = "")
        {
            using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor))
            {
                PrestacionPension_MPE prestacionPension = prestacionPensionPrc.SeleccionarPrestacionPension(desistirModelo.CodPrestacion);

                // Parses the comma-separated list; for example, "5,12" gives [5, 12] and the
                // default "0" gives only 0. Every entry must parse as a decimal, or Convert
                // throws.
                var estadosDesistir = Motor.LeerConfiguracion2EF("PREPENESTDES", "0").Split(',').Select(x => Convert.ToDecimal(x)).ToList();

                if (!estadosDesistir.Contains(prestacionPension.CODESTADOPRESTACIONPENSION))
                    throw new ApplicationException("No puede desistir esta prestación");

                // Passes the reason, the observation and the withdrawing user, which defaults to
                // an empty string, to the update.
                prestacionPensionPrc.ProcesoActualizarDesistimiento(desistirModelo.CodPrestacion, desistirModelo.CodMotivoDesistimiento, desistirModelo.ObsDesistimiento,usuarioDesiste );
            }
        }

        public PrestacionInfo_MPE SeleccionarPrestacionInfo(decimal codPrestacion)
        {
            return _procesoPrestacionPensionBD.SeleccionarPrestacionInfo(codPrestacion);
        }
        public bool ExisteApoderado(decimal codPrestacion)
        {
            return _procesoPrestacionPensionBD.ExisteApoderado(codPrestacion);
        }
        public PensionRepresenLegal_MPE SeleccionarAuxilioApoderado(decimal codPrestacion)
        {
            return _procesoPrestacionPensionBD.SeleccionarAuxilioApoderado(codPrestacion);
        }

        public PrestacionPension_MPE SeleccionarPrestacionPension(decimal codPrestacion)
        {
            return _procesoPrestacionPensionBD.SeleccionarPrestacionPension(codPrestacion);
        }

        public TipoDocumento_MPP SeleccionarTipoDocumento(decimal codTipoDocumento)
        {
            return _procesoPrestacionPensionBD.SeleccionarTipoDocumento(codTipoDocumento);
        }

        /// <summary>
        /// Sends the PREPENSOLINIWEB template exactly as stored, with no placeholder replacement.
        /// It goes to emailExterno when given, otherwise to the address picked by
        /// CorreoDestinatario.
        /// </summary>
        public void EnviarCorreoNotificacion(decimal codPrestacion, string emailExterno)
        {
            PrestacionPension_MPE pMPE = SeleccionarPrestacionPension(codPrestacion);
            using (ProcesoPrestacionPrc proceso = new ProcesoPrestacionPrc(Motor))
            {
                CorreoPlantilla_MH correoPlantilla_MH = new CorreoPlantilla_MH();
                // The object built just above is replaced at once. A null template stops the send
                // with an exception.
                correoPlantilla_MH = proceso.SeleccionarCorreoPlantilla("PREPENSOLINIWEB");
                if (correoPlantilla_MH == null)
                    throw new ApplicationException("No pudo cargar la plantilla PREPENSOLINIWEB para el envío de correo");

                ModeloEnvioCorreo modeloEnvioCorreo = ModeloEnvioCorreo.Add(string.IsNullOrEmpty(emailExterno) ? CorreoDestinatario(pMPE) : emailExterno,
                                                                    correoPlantilla_MH.ASUNTO, correoPlantilla_MH.PLANTILLACUERPO);
                // A blank recipient skips the send without raising an error.
                if (!string.IsNullOrWhiteSpace(modeloEnvioCorreo.Para))
                {
                    EnviarCorreo(modeloEnvioCorreo);
                }
            }
        }

        /// <summary>
        /// Picks the recipient in priority order: the solicitant's email when the solicitant is not
        /// the employee, then the alternate email, then the employee email from the benefit info.
        /// </summary>
        private string CorreoDestinatario(PrestacionPension_MPE prestacion)
        {
            using (PrestacionBD prestacionBD = new PrestacionBD(Motor))
            {
                PrestacionInfo_MPE prestacionInfo = prestacionBD.SeleccionarPrestacionInfo(prestacion.CODPRESTACION);

                // Idealmente no se usa el correo del solicitante, y si se usa el del solicitante no se envía en copia el del empleado
                // Es la razón por la que no se usa prestacionInfo.CodSolicitante en este if, sino la persona
                if (prestacion.CODSOLICITANTE != prestacionInfo.CODEMPLEADO && !string.IsNullOrEmpty(prestacion.EMAILSOLICITANTE))
                    return prestacion.EMAILSOLICITANTE;

                if (!string.IsNullOrEmpty(prestacion.EMAILALTERNO))
                    return prestacion.EMAILALTERNO;

                return prestacionInfo.EMAIL;
            }
        }

        /// <summary>
        /// Stores the message under a new global "Correo" sequence value with flag "H", then sends
        /// it. An error message left by the sender is rethrown as an exception.
        /// </summary>
        private void EnviarCorreo(ModeloEnvioCorreo correo)
        {
            using (CorreoPrc correoPrc = new CorreoPrc(Motor))
            {
                using (CorreoBD correoBD = new CorreoBD(Motor))
                {
                    decimal codCorreo = Motor.ValorSecuenciaGlobal("Correo");
                    correoBD.InsertarCorreo(codCorreo, correo.Para, correo.Asunto, correo.Mensaje, "H");
                    // Sends the message found through the highest sequence for this recipient,
                    // which is expected to be the row inserted just above.
                    correoPrc.Enviar(correoPrc.ObtenerMaximaSecuenciaCorreo(correo.Para));
                    if (!string.IsNullOrWhiteSpace(correoPrc.MensajeError))
                        throw new ApplicationException(correoPrc.MensajeError);
                }
            }
        }

        /// <summary>
        /// Wraps PrestacionPrc.Seleccionar in a helper instance that lives only for this call.
        /// </summary>
        public Prestacion_MPE SelecionarPrestacion(decimal codPrestacion)
        {
            using(PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
            {
                return prestacionPrc.Seleccionar(codPrestacion);
            }
        }

        public TipoPension_MPE SeleccionarTipoPension(decimal codTipoPension)
        {
            return _procesoPrestacionPensionBD.SeleccionarTipoPension(codTipoPension);
        }

        /// <summary>
        /// Uses the template named in datosBasicos, requires a non-blank destination address and
        /// fills the body placeholders before sending.
        /// </summary>
        public void NotificarSolicitudPensionTramitePorOficio(DatosEmailTramitePorOficio datosBasicos)
        {
            using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
            {
                var correoPlantillaMH = procesoPrestacionPrc.SeleccionarCorreoPlantilla(datosBasicos.CorreoPlantilla);

                if (string.IsNullOrWhiteSpace(datosBasicos.EmailDestino))
                    throw new ApplicationException("No se encuentra el correo destinatario.");

                ModeloEnvioCorreo modeloEnvioCorreo = ModeloEnvioCorreo.Add(datosBasicos.EmailDestino,
                    correoPlantillaMH.ASUNTO,
                    FormatearCuerpoEmail(correoPlantillaMH.PLANTILLACUERPO, datosBasicos));
                if (!string.IsNullOrWhiteSpace(modeloEnvioCorreo.Para))
                {
                    EnviarCorreo(modeloEnvioCorreo);
                }
            }
        }

        /// <summary>
        /// Replaces every occurrence of each of eight placeholders. Null values become empty
        /// strings, so a missing field just removes its placeholder; for example, {DOCENTENOMBRE}
        /// with DocenteNombre null leaves nothing in its place.
        /// </summary>
        private string FormatearCuerpoEmail(string plantilla, DatosEmailTramitePorOficio datosBasicos)
        {
            Dictionary<string, string> dicReemplazos = new Dictionary<string, string>()
            {
                { "{DOCENTENOMBRE}", datosBasicos.DocenteNombre ?? "" },
                { "{DOCENTETIPODOCUMENTO}", datosBasicos.DocenteTipoDocumento ?? "" },
                { "{DOCENTENUMDOCUMENTO}", datosBasicos.DocenteNumDocumento ?? "" },
                { "{SOLICITANTENOMBRE}", datosBasicos.SolicitanteNombre ?? "" },
                { "{SOLICITANTENUMDOCUMENTO}", datosBasicos.SolicitanteNumDocumento ?? "" },
                { "{TIPOPENSION}", datosBasicos.TipoPension ?? "" },
                { "{NOMBRESECRETARIA}", datosBasicos.Secretaria ?? "" },
                { "{FECHASOLICITUD}", datosBasicos.FechaSolicitud ?? "" },
            };

            foreach (var dicReemplazo in dicReemplazos)
            {
                plantilla = plantilla.Replace(dicReemplazo.Key, dicReemplazo.Value);
            }
            return plantilla;
        }
    }
}
