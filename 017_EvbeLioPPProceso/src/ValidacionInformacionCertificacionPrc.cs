/*
 * Drives the information-validation step of an employee certification. It builds the view model
 * from the certification, the employee and the consolidated labor and salary histories, reloading
 * that data when flagged or missing. It also saves the reviewer's answer, loads filter lists
 * (optionally adding items from an external API) and approves the labor or salary history once
 * state checks pass. Loads of consolidated history for an employee are bracketed by a turn, taken
 * and always released through ProcesoCertificacionPrc, so that concurrent loads for the same
 * employee and entity wait for each other. The three collaborators created in the constructor are
 * shared by the methods and released in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using CertificacionEmpleado_MPP = FendaNo.Modelo.PE.CertificacionEmpleado_MPP;
using FiltroViewModel = FendaNo.Modelo.PP.TO.FiltroViewModel_TO;
using FiltroRepartoViewModel = FendaNo.Modelo.PP.TO.FiltroRepartoViewModel_TO;
using ValidacionInformacionBD = EvbeLio.PP.BD.ValidacionInformacionBD;

namespace EvbeLio.PP.Proceso
{

    public partial class ValidacionInformacionCertificacionPrc : BasePrc
    {
        #region Privados
        /// <summary>
        /// Created in the constructor and disposed in Dispose; several methods use these instances,
        /// while others create short-lived copies inside using blocks.
        /// </summary>
        private ValidacionInformacionBD _validacionInformacionBD;
        private CertificacionPrc _certificacionPrc;
        private ProcesoCertificacionPrc _procesoCertificacionPrc;
        #endregion
        #region Publicos
        public ValidacionInformacionCertificacionPrc(Motor motor) : base(motor)
        {
            _validacionInformacionBD = new ValidacionInformacionBD(Motor);
            _certificacionPrc = new CertificacionPrc(Motor);
            _procesoCertificacionPrc = new ProcesoCertificacionPrc(Motor);
        }

        /// <summary>
        /// Collaborators are disposed only on the explicit path (disposing true), but the
        /// references are cleared in both cases before the base class runs its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _validacionInformacionBD.Dispose();
                _certificacionPrc.Dispose();
                _procesoCertificacionPrc.Dispose();
            }
            _validacionInformacionBD = null;
            _certificacionPrc = null;
            _procesoCertificacionPrc = null;
            base.Dispose(disposing);
        }

        public CertificacionEmpleado_MPP SeleccionarEmpleado(decimal codCertificacion)
        {
            return _validacionInformacionBD.SeleccionarEmpleado(codCertificacion);
        }

        public CertificacionEmpleado_MPP SeleccionarEmpleadoXCodigo(decimal codEmpleado)
        {
            return _validacionInformacionBD.SeleccionarEmpleadoXCodigo(codEmpleado);
        }

        /// <summary>
        /// Always moves the certification forward as approved. It first copies the applicant's
        /// observations onto the record. If no user is assigned and assignment is automatic, it
        /// also assigns one and tells TransaccionSiguientePaso that the assignment changed.
        /// </summary>
        public void GuardarRespuestaCertificacion(ValidacionInformacionViewModel modelo)
        {
            var certificacion = _certificacionPrc.Seleccionar(modelo.CodCertificacion);
            EnumEstadoPasoCert estado = EnumEstadoPasoCert.Aprobado;
            bool bCambioUsuarioAsginado = false;
            certificacion.OBSSOLICITANTE = modelo.ObsSolicitante;
            // The default "S" means that when CERTASIGA is not configured, assignment is treated
            // as automatic.
            bool bEsAutomatica = (CertificacionPrc.ConfiguracionCertificacion(Motor, "CERTASIGA", "S") == "S");
            if (string.IsNullOrWhiteSpace(certificacion.USUARIOASIGNADO) && bEsAutomatica)
            {
                var result = _certificacionPrc.BuscarUsuarioCertificado(certificacion.CODCERTIFICACION);
                // The assigned user is stored as the two parts returned by
                // BuscarUsuarioCertificado joined with a pipe, e.g. "A" and "B" become "A|B".
                certificacion.USUARIOASIGNADO = result.Item1 + "|" + result.Item2;
                bCambioUsuarioAsginado = true;
            }
            _certificacionPrc.TransaccionSiguientePaso(certificacion, modelo.CodProcesoCertificacion, estado, bCambioUsuarioAsginado);
        }

        public void CargarFiltro(FiltroViewModel filtro)
        {
            // The permission check runs before any data is loaded, so a caller without rights gets
            // no filter list.
            CertificacionPrc.ValidarPermiso(Motor, "GestionarCertificado", "S");
            using (var certProc = new CertificacionPrc(Motor))
            {
                filtro.FiltroLista = certProc.CargarFiltro(filtro);
            }
        }

        /// <summary>
        /// Returns a new view model rather than filling the one passed in. Local items come from
        /// HistoriaLabConsolidadaPrc for the current entity. Remote items are appended only when an
        /// entity is marked for API use and CERT_HABAPICER is "S".
        /// </summary>
        public EvbeLio.FM.Modelo.FiltroViewModel CargarFiltroRespuesta(EvbeLio.FM.Modelo.FiltroViewModel filtro)
        {
            CertificacionPrc.ValidarPermiso(Motor, "GestionarCertificado", "S");
            using (var certProc = new ProcesoCertificacionPrc(Motor))
            {
                var filtroViewModel = new EvbeLio.FM.Modelo.FiltroViewModel();
                var entidades = certProc.CargarEntidades();
                // The current entity is the one whose connection code equals
                // Motor.Certificado.Entidad; without it there is no CODENTIDAD to filter by, so
                // the method stops with an error.
                var entidad = entidades.FirstOrDefault(x => x.CODCONEXION == Motor.Certificado.Entidad);
                if (entidad == null)
                    throw new ApplicationException("No se pudo cargar la información de la entidad");

                using (var historiaLabConsolidadaPrc = new HistoriaLabConsolidadaPrc(Motor))
                {
                    filtroViewModel.FiltroLista = historiaLabConsolidadaPrc.CargarValidarFiltroItem(entidad.CODENTIDAD, filtro);
                }

                using (var prestacionEconomicaBD = new PrestacionEconomicaBD(Motor))
                {
                    var entidadApi = prestacionEconomicaBD.SeleccionarEntidadLista().FirstOrDefault(x => x.USARAPI == "S");
                    // CERT_HABAPICER defaults to "N", so the API call is skipped unless it is
                    // explicitly enabled, even when an entity has USARAPI set to "S".
                    if (entidadApi != null && Motor.LeerConfiguracion2("CERT_HABAPICER", "N") == "S")
                    {
                        var conexion = prestacionEconomicaBD.SeleccionarConexion(entidadApi.CODCONEXION);
                        if (conexion != null)
                        {
                            // The endpoint URL is read from the application's appSettings; the
                            // request carries the local entity code, while the connection used for
                            // the call belongs to the API entity.
                            var apiUrl = ConfigurationManager.AppSettings["UriCargarFiltroRespuestaCert"];
                            var request = new CargarFiltroRespuestaCertRequest
                            {
                                CodEntidad = entidad.CODENTIDAD,
                                Filtro = filtro
                            };

                            var filtroLista = _certificacionPrc.ClienteHttpPrestaciones<List<EvbeLio.FM.Modelo.FiltroItem>, CargarFiltroRespuestaCertRequest>(apiUrl, request, conexion);
                            // A null or empty response leaves the locally loaded list as it is;
                            // otherwise remote items are added after the local ones.
                            if (filtroLista != null && filtroLista.Any()) filtroViewModel.FiltroLista.AddRange(filtroLista);
                        }
                    }
                }
                return filtroViewModel;
            }
        }

        /// <summary>
        /// Decides whether the affiliation section is shown, returning one of the single-letter
        /// codes noted below. When setting 6424 is anything but "S", the result is always "N".
        /// </summary>
        public string MostrarPosecionAfiliacion(decimal codEmpleado)
        {
            var configuracion = Motor.LeerConfiguracion(6424, "0");
            if (configuracion == "S")
            {
                // Only the first linking record returned is used for the comparison.
                var vinculacion = _validacionInformacionBD.SeleccionarVinculacionEmpleado(codEmpleado).FirstOrDefault();
                if (vinculacion == null) return "V"; //No existe vinculacion
                var afiliacion = _validacionInformacionBD.SelecionarAfiliacionfondo(codEmpleado, vinculacion.NUMVINCULACION);
                if (afiliacion == null) return "A"; //No existe afiliacion
                // The affiliation is shown only when its date differs from the linking's
                // possession date; matching dates fall through to "N".
                if (afiliacion.FECHAAFILIACION != vinculacion.POSESIONFECHA) return "S"; //mostrar afiliacion
            }
            return "N"; //No mostrar afiliacion
        }

        public void CargarFiltroReparto(FiltroRepartoViewModel filtro)
        {
            // Uses the "U" permission level, unlike CargarFiltro, which checks "S".
            CertificacionPrc.ValidarPermiso(Motor, "GestionarCertificado", "U");
            using (var certProc = new CertificacionPrc(Motor))
            {
                filtro.FiltroLista = certProc.CargarFiltroReparto(filtro);
                // CERTMULTASIG defaults to "S", so multiple assignment is on unless it is
                // configured otherwise.
                filtro.EsMultipleAsignacion = (CertificacionPrc.ConfiguracionCertificacion(Motor, "CERTMULTASIG", "S") == "S");
            }
        }

        public void RecargarHistorias(decimal codCertificacion)
        {
            var certificacion = _certificacionPrc.Seleccionar(codCertificacion);
            // CERREC_ESTVAL holds a comma-separated list of state codes. With the default "0",
            // reloading is allowed only in state 0.
            var estadoHabilitado = Motor.LeerConfiguracion2("CERREC_ESTVAL", "0").Split(',').ToList();

            // The state is formatted with "#0" so it compares as a plain integer string. For
            // example, state 3 becomes "3" and passes when the setting is "2,3".
            if (!estadoHabilitado.Contains(certificacion.CODESTADOCERTIFICACION.ToString("#0")))
                throw new ApplicationException("El proceso de recarga no es permitido para el estado actual de la certificación");

            // The histories are reloaded first, under the turn, and only then are the employee
            // data refreshed on the certification.
            CargarHistoriaConsolidadaConTurno(certificacion.CODEMPLEADO, certificacion.CODCERTIFICACION);
            CargarDatosEmpleado(certificacion.CODEMPLEADO, certificacion.CODCERTIFICACION);
        }

        /// <summary>
        /// The turn is taken per employee and entity. The labor history is loaded before the salary
        /// history, and the finally block releases the turn whether the loads succeed or fail.
        /// </summary>
        public void CargarHistoriaConsolidadaConTurno(decimal codEmpleado, decimal codCertificacion)
        {
            using (var procesoCertificacionPrc = new ProcesoCertificacionPrc(Motor))
            {
                // Starts at 0 so the finally block has a value even when entity lookup fails
                // before a turn is taken; in that case BorrarTurno receives entity 0.
                decimal codEntidad = 0;
                try
                {
                    EsperarTurnoHistoriaConsolidada(codEmpleado, procesoCertificacionPrc, out codEntidad);
                    CargarHistoriaLaboralConsolidada(codEmpleado, codCertificacion);
                    CargarHistoriaSalarialConsolidada(codEmpleado, codCertificacion);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    procesoCertificacionPrc.BorrarTurno(codEmpleado, codEntidad, EnumCertificacionControlTipo.CargarHistoriaConsolidada);
                }
            }
        }

        /// <summary>
        /// Resolves the entity the same way CargarFiltroRespuesta does. It sets the out value
        /// before waiting, so the caller's finally block releases the turn for the right entity
        /// even if EsperarTurno throws.
        /// </summary>
        private void EsperarTurnoHistoriaConsolidada(decimal codEmpleado, ProcesoCertificacionPrc procesoCertificacionPrc, out decimal codEntidad)
        {
            var entidades = procesoCertificacionPrc.CargarEntidades();
            var entidad = entidades.FirstOrDefault(x => x.CODCONEXION == Motor.Certificado.Entidad);
            if (entidad == null)
                throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");
            codEntidad = entidad.CODENTIDAD;

            procesoCertificacionPrc.EsperarTurno(codEmpleado, codEntidad, EnumCertificacionControlTipo.CargarHistoriaConsolidada);
        }

        /// <summary>
        /// Copies the employee's current validation data onto the certification's employee record.
        /// </summary>
        public void CargarDatosEmpleado(decimal codEmpleado, decimal codCertificacion)
        {
            using (var empleadoBD = new EmpleadoBD(Motor))
            {
                var valempleado = empleadoBD.SeleccionarEmpleadoValidacion(codEmpleado);
                _validacionInformacionBD.ActualizarDatosEmpleado(valempleado, codCertificacion);
            }
        }

        /// <summary>
        /// Assembles everything the validation screen needs. Certification and process data come
        /// first. Missing employee info on the certification is rebuilt from the employee record.
        /// When CARGARHISTORIA is "S", the consolidated and CETIL histories are reloaded. After
        /// that the history, situation and configuration sections are read.
        /// </summary>
        public ValidacionInformacionViewModel CargarModeloCertificacion(decimal codProcesoCertificacion)
        {
            ValidacionInformacionViewModel validacionInformacionViewModel = new ValidacionInformacionViewModel();
            validacionInformacionViewModel.CodProcesoCertificacion = codProcesoCertificacion;
            var procesoCertificaccion = _procesoCertificacionPrc.Seleccionar(codProcesoCertificacion);
            var certificacion = _certificacionPrc.Seleccionar(procesoCertificaccion.CODCERTIFICACION);
            validacionInformacionViewModel.CodCertificacion = certificacion.CODCERTIFICACION;
            validacionInformacionViewModel.CodEstadoCertificacion = certificacion.CODESTADOCERTIFICACION;
            validacionInformacionViewModel.Observaciones = certificacion.OBSERVACIONES ?? "";
            validacionInformacionViewModel.CodEmpleado = certificacion.CODEMPLEADO;
            validacionInformacionViewModel.InformacionEscalafon = CargarInformacionEscalafon(certificacion.CODEMPLEADO);

            var empleado = _certificacionPrc.ObtenerEmpleadoInfo(certificacion.CODCERTIFICACION);
            // When the certification has no stored employee info, it is rebuilt from the employee
            // record and read again, so that the CETIL load below has document type and number.
            if (empleado == null)
            {
                RecargarEmpleadoCertificacion(certificacion.CODEMPLEADO, certificacion.CODCERTIFICACION);
                empleado = _certificacionPrc.ObtenerEmpleadoInfo(certificacion.CODCERTIFICACION);
            }
            if (certificacion.CARGARHISTORIA == "S")
            {
                CargarHistoriaConsolidadaConTurno(certificacion.CODEMPLEADO, certificacion.CODCERTIFICACION);
                CargarHistoriaLaboralCetil(certificacion.CODCERTIFICACION, certificacion.CODEMPLEADO, empleado.CODTIPODOCUMENTO, empleado.NUMERODOCUMENTO);
                // Resetting the flag to "N" after loading means later openings of the same
                // certification skip the expensive reload until something sets it to "S" again.
                _certificacionPrc.ActualizarCargarHistoria(certificacion.CODCERTIFICACION, "N");
            }
            // The end date is recomputed on every load and stored on the fetched entity, which is
            // not saved back here.
            certificacion.FECHAFIN = CargarFechaFinCertificacion(certificacion.CODCERTIFICACION, Motor);
            validacionInformacionViewModel.FechaFin = certificacion.FECHAFIN ?? CargarFechaFinCertificacion(certificacion.CODCERTIFICACION, Motor);

            validacionInformacionViewModel.HistoriaLabConsolidada = ObtenerModeloHistoriaLaboralConsolidadaViewModel(validacionInformacionViewModel.CodEmpleado);
            validacionInformacionViewModel.SituacionesAdministrativas = ObtenerModeloVinculacionesViewModel(validacionInformacionViewModel.CodEmpleado);
            validacionInformacionViewModel.HistoriaSalConsolidadaViewModel = ObtenerModeloHistoriaSalConsolidadaViewModel(validacionInformacionViewModel.CodEmpleado, null, certificacion.CODCERTIFICACION);
            // Must run after the salary model above, because the escalated view is derived from
            // that model's list.
            validacionInformacionViewModel.HistoriaSalConsolidadaViewModelEscalado = ObtenerModeloHistoriaSalarialEscalada(validacionInformacionViewModel.HistoriaSalConsolidadaViewModel);
            validacionInformacionViewModel.CetilHistorias = ConsultarHistoriaCetil(validacionInformacionViewModel.CodEmpleado);
            validacionInformacionViewModel.Empleado = empleado;
            validacionInformacionViewModel.SituacionLaboral = ObtenerSituacionLaboralInfo(certificacion.CODEMPLEADO);

            // HABCARDOC under the CERCONF alias defaults to "N", so the supporting-document option
            // is off unless configured.
            validacionInformacionViewModel.TieneDocumentoSoporte = (Motor.LeerAliasNumero("CERCONF", "HABCARDOC", "N") == "S");

            // The message key is formatted through Motor.Sql.Cadena before being concatenated into
            // the query, and "Configurar mensaje" is passed to LeerEscalar together with it.
            validacionInformacionViewModel.TextoAutorizaNotificacion = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("PRECERAEMN"), "Configurar mensaje").ToString();

            return validacionInformacionViewModel;
        }

        /// <summary>
        /// Keeps only salary rows from entities other than the current one. For example, rows from
        /// entities 10 and 20 with current entity 10 leave only the rows of 20. The periods are
        /// then recomputed from that filtered list and the result is flagged as escalated.
        /// </summary>
        private HistoriaSalConsolidadaViewModel ObtenerModeloHistoriaSalarialEscalada(HistoriaSalConsolidadaViewModel historiaSalConsolidadaViewModel)
        {
            var model = new HistoriaSalConsolidadaViewModel();
            model.PermisoEliminar = historiaSalConsolidadaViewModel.PermisoEliminar;
            model.HistoriaSalarialLista = historiaSalConsolidadaViewModel.HistoriaSalarialLista.Where(x => x.CodEntidad != historiaSalConsolidadaViewModel.CodEntidadActual).ToList();
            model.PeriodoLista = ObtenerPeriodoLista(model.HistoriaSalarialLista);
            model.esEscalada = true;

            return model;
        }

        /// <summary>
        /// The first argument goes straight to SeleccionarEmpleadoValidacion, which
        /// CargarDatosEmpleado also calls with an employee code; CargarModeloCertificacion passes
        /// CODEMPLEADO here.
        /// </summary>
        private void RecargarEmpleadoCertificacion(decimal numeroDocumento, decimal codCertificado)
        {
            using (var empleadoBD = new EmpleadoBD(Motor))
            {
                using (var certBD = new CertificacionPrc(Motor))
                {
                    var valempleado = empleadoBD.SeleccionarEmpleadoValidacion(numeroDocumento);
                    var empleadoInfo = new CertificacionEmpleado_MPP()
                    {
                        CODTIPODOCUMENTO = valempleado.CODTIPODOCUMENTO,
                        NUMERODOCUMENTO = valempleado.NUMDOCUMENTO,
                        NOMBRES = valempleado.NOMBRES,
                        APELLIDOS = valempleado.APELLIDOS,
                        TIPODOCUMENTO = valempleado.TIPODOCUMENTO,
                        EMAIL = valempleado.EMAIL,
                        MOVIL = valempleado.MOVIL,
                        FECHANACIMIENTO = valempleado.FECHANACIMIENTO,
                        CODCERTIFICACION = codCertificado
                    };
                    certBD.ActualizarEmpleadoCertificacion(empleadoInfo);
                }
            }
        }

        /// <summary>
        /// Needs the "U" permission on the labor certificate. It validates the certification's
        /// employee, escalafón and situation data first, then checks the states of the consolidated
        /// labor rows. If the checks pass, it approves every row and sets APROBADOCERLABORAL to "S"
        /// on the assignment.
        /// </summary>
        public void AprobarHistoriaLaboral(decimal codCertificacion)
        {
            CertificacionPrc.ValidarPermiso(Motor, "GestionarCertificadoLaboral", "U");

            using (var certBD = new CertificacionPrc(Motor))
            {
                var certificacion = certBD.Seleccionar(codCertificacion);
                var certificacionAsignacion = certBD.SeleccionarCertificacionAsignacion(codCertificacion);

                var esSuperUsuario = Motor.Seguridad.EsSuperUsuario();
                var empleado = SeleccionarEmpleado(codCertificacion);
                var informacionEscalafon = CargarInformacionEscalafon(certificacion.CODEMPLEADO);
                var situacionLaboral = ObtenerSituacionLaboralEmpleado(certificacion.CODEMPLEADO);
                ValidarDatosCertificacion(empleado, informacionEscalafon, situacionLaboral);

                using (var historiaLabConsolidadaPrc = new HistoriaLabConsolidadaPrc(Motor))
                {
                    // Rows flagged as linking novelties (ESNOVEDADVINCULACION other than "N") are
                    // left out both of the checks and of the approval.
                    var listaHisLab = historiaLabConsolidadaPrc.SeleccionarListaXEmpleado(certificacion.CODEMPLEADO)?.Where(x => x.ESNOVEDADVINCULACION == "N")?.ToList();
                    // PPCERT_APRLABVALEST defaults to "S"; when it is "N", and also for a super
                    // user, no state check is applied before approving.
                    bool validarEstado = Motor.LeerConfiguracion2("PPCERT_APRLABVALEST", "S") == "S";

                    // Two checks with separate messages. The first blocks an empty list or rows in
                    // Revisado or Error (external review). The second blocks rows still in
                    // Habilitado, Errado or Inhabilitado (internal review).
                    if (validarEstado && !esSuperUsuario && (listaHisLab == null || !listaHisLab.Any() || listaHisLab.Any(x => x.CODESTADOHISTORIALAB == (int)EnumEstadoHistoriaLaboral.Revisado) || listaHisLab.Any(x => x.CODESTADOHISTORIALAB == (int)EnumEstadoHistoriaLaboral.Error)))
                        throw new ApplicationException("No se pudo cargar la información laboral consolidada o tiene registros pendientes de revisión externa");

                    if (validarEstado && !esSuperUsuario && (listaHisLab == null || !listaHisLab.Any() || listaHisLab.Any(x => x.CODESTADOHISTORIALAB == (int)EnumEstadoHistoriaLaboral.Habilitado) || listaHisLab.Any(x => x.CODESTADOHISTORIALAB == (int)EnumEstadoHistoriaLaboral.Errado) || listaHisLab.Any(x => x.CODESTADOHISTORIALAB == (int)EnumEstadoHistoriaLaboral.Inhabilitado)))
                        throw new ApplicationException("No se pudo cargar la información laboral consolidada o tiene registros pendientes por revisión");


                    listaHisLab.ForEach(x => historiaLabConsolidadaPrc.ActualizarEstado(x.CODHISTORIALABCONSOLIDADA, (int)EnumEstadoHistoriaLaboral.Aprobado));

                    certificacionAsignacion.APROBADOCERLABORAL = "S";
                    certBD.EditarCertificacionAsignacion(certificacionAsignacion);
                }
            }
        }

        /// <summary>
        /// Works like AprobarHistoriaLaboral, but the state checks use the salary view model
        /// limited to CANTIDADPERIODOSVALIDAR periods. The approval then works on the raw salary
        /// rows of type "L", optionally limited to a period window.
        /// </summary>
        public void AprobarHistoriaSalarial(decimal codCertificacion)
        {
            CertificacionPrc.ValidarPermiso(Motor, "GestionarCertificadoSalarial", "U");

            using (var certBD = new CertificacionPrc(Motor))
            {
                var certificacion = certBD.Seleccionar(codCertificacion);
                var certificacionAsignacion = certBD.SeleccionarCertificacionAsignacion(codCertificacion);

                var esSuperUsuario = Motor.Seguridad.EsSuperUsuario();
                var empleado = SeleccionarEmpleado(codCertificacion);
                var informacionEscalafon = CargarInformacionEscalafon(certificacion.CODEMPLEADO);
                var situacionLaboral = ObtenerSituacionLaboralEmpleado(certificacion.CODEMPLEADO);
                ValidarDatosCertificacion(empleado, informacionEscalafon, situacionLaboral);

                using (var HistoriaSalConsolidadaPrc = new HistoriaSalConsolidadaPrc(Motor))
                {
                    DateTime? fechaAtras;
                    // PPCERT_APRSALVALEST defaults to "S"; setting it to "N" skips building the
                    // model and the state checks entirely.
                    bool validarEstado = Motor.LeerConfiguracion2("PPCERT_APRSALVALEST", "S") == "S";

                    if (validarEstado)
                    {
                        var model = ObtenerModeloHistoriaSalConsolidadaViewModel(certificacion.CODEMPLEADO, certificacion.CANTIDADPERIODOSVALIDAR);
                        if (!esSuperUsuario && (model.HistoriaSalarialLista == null || !model.HistoriaSalarialLista.Any() || model.HistoriaSalarialLista.Any(x => x.CodEstadoHistoriaSal == (int)EnumEstadoHistoriaLaboral.Revisado) || model.HistoriaSalarialLista.Any(x => x.CodEstadoHistoriaSal == (int)EnumEstadoHistoriaLaboral.Error)))
                            throw new ApplicationException("No se pudo cargar la información salarial consolidada o tiene registros pendientes de revisión externa");

                        if (!esSuperUsuario && (model.HistoriaSalarialLista == null || !model.HistoriaSalarialLista.Any() || model.HistoriaSalarialLista.Any(x => x.CodEstadoHistoriaSal == (int)EnumEstadoHistoriaLaboral.Habilitado) || model.HistoriaSalarialLista.Any(x => x.CodEstadoHistoriaSal == (int)EnumEstadoHistoriaLaboral.Errado) || model.HistoriaSalarialLista.Any(x => x.CodEstadoHistoriaSal == (int)EnumEstadoHistoriaLaboral.Inhabilitado)))
                            throw new ApplicationException("No se pudo cargar la información salarial consolidada o tiene registros pendientes por revisión");
                    }

                    var listaHisSal = HistoriaSalConsolidadaPrc.SeleccionarListaXEmpleado(certificacion.CODEMPLEADO);
                    fechaAtras = null;
                    // Without a period count, fechaAtras stays null and every "L" row is approved
                    // regardless of state or date.
                    List<string> estadosValidos = new List<string> { "0" };
                    if (certificacion.CANTIDADPERIODOSVALIDAR.HasValue)
                    {
                        // With a period count, a row is approved when its end date is on or after
                        // the cutoff returned by ObtenerFechaCantidadPeriodosAtras, or when its
                        // state is listed in PPCER_HABPERESTVAL. For example, with the default
                        // "0", an older row in state 0 is still approved.
                        estadosValidos = Motor.LeerConfiguracion2("PPCER_HABPERESTVAL", "0").Split(',').ToList();
                        fechaAtras = ObtenerFechaCantidadPeriodosAtras(listaHisSal, Convert.ToInt32(certificacion.CANTIDADPERIODOSVALIDAR.Value));
                    }

                    listaHisSal = listaHisSal?.Where(x => x.TIPO == "L" && (fechaAtras == null || x.FECHAFIN >= fechaAtras || estadosValidos.Contains(x.CODESTADOHISTORIASAL.ToString())))?.ToList();
                    listaHisSal.ForEach(x => HistoriaSalConsolidadaPrc.ActualizarEstado(x.CODHISTORIASALCONSOLIDADA, (int)EnumEstadoHistoriaLaboral.Aprobado));

                    // The assignment is marked as salary-approved only after the rows have been
                    // updated.
                    certificacionAsignacion.APROBADOCERSALARIAL = "S";
                    certBD.EditarCertificacionAsignacion(certificacionAsignacion);
                }
            }
        }
        #endregion
    }
}
