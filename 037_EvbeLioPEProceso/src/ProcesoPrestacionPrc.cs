/*
 * Manages economic benefit requests and their step workflow: it checks whether a new request may
 * be created and creates it, builds the step timeline shown for an existing request, handles
 * withdrawal, and sends templated email notifications. Most data access goes through one
 * ProcesoPrestacionBD instance that is created in the constructor and released in Dispose. Many
 * other methods open a short-lived PrestacionEconomicaPrc on the same Motor inside a using block
 * and delegate to it. CrearProcesoPrestacion first calls ValidarCrearProcesoPrestacion, which
 * throws ApplicationException at the first rule that fails, and then takes the starting step from
 * SeleccionarProcesoPasos. EnviarCorreo fills a template's placeholders through
 * ReemplazarCampoDinamico before it stores and sends the mail.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.Particular.PE;
using CausaRetiro_MPP = EvbeLio.PE.Modelo.CausaRetiro_MPP;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using HistoriaSalarialListas = EvbeLio.PE.Modelo.HistoriaSalarialListas;
using ProcesoPrestacion_MPE = EvbeLio.PE.Modelo.ProcesoPrestacion_MPE;
using CrearViewModel = FendaNo.Modelo.PE.TO.CrearViewModel_TO;
using DesistirViewModel = FendaNo.Modelo.PE.TO.DesistirViewModel_TO;
using EstadoPaso_MPE = FendaNo.Modelo.PE.TO.EstadoPaso_MPE_TO;
using PrestacionInfo = FendaNo.Modelo.PE.TO.PrestacionInfo_TO;
using ProcesoPrestacionFiltroViewModel = FendaNo.Modelo.PE.TO.ProcesoPrestacionFiltroViewModel_TO;
using ExisteResponse = FendaNo.Modelo.PE.TO.ExisteResponse_TO;
using UsuarioExterno_MH = EvbeLio.HG.Modelo.UsuarioExterno_MH;
using HistoriaLaboral_MPE = FendaNo.Modelo.PE.TO.HistoriaLaboral_MPE_TO;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using Vinculacion_MPP = EvbeLio.PP.Modelo.Vinculacion_MPP;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Passes the engine to BasePrc and then uses the inherited Motor for its raw scalar queries,
    /// configuration reads and every helper object it creates.
    /// </summary>
    public class ProcesoPrestacionPrc : BasePrc
    {
        /// <summary>
        /// Shared data-access object for most methods. Dispose sets it to null, so the instance
        /// must not be used after disposal.
        /// </summary>
        private ProcesoPrestacionBD _procesoPrestacionBD;

        public ProcesoPrestacionPrc(Motor MotorBD) : base(MotorBD)
        {
            // Built on the inherited Motor rather than on the parameter directly, so it works
            // against whatever engine the base class keeps.
            _procesoPrestacionBD = new ProcesoPrestacionBD(Motor);
        }

        /// <summary>
        /// Releases the data-access object only when disposing is true. The field is set to null in
        /// both cases, and the base cleanup runs last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _procesoPrestacionBD.Dispose();
            }
            _procesoPrestacionBD = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Direct pass-through to the data layer with no checks.
        /// </summary>
        public ProcesoPrestacion_MPE Seleccionar(decimal codProcesoPrestacion)
        {
            return _procesoPrestacionBD.Seleccionar(codProcesoPrestacion);
        }

        /// <summary>
        /// Each call creates and disposes its own PrestacionEconomicaPrc on the same Motor. No
        /// helper instance is kept between calls.
        /// </summary>
        public List<HistoriaLaboral_MPE> SeleccionarHistoriaLaboral(decimal codPrestacionEconomica)
        {
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                return prestacionEconomicaPrc.SeleccionarHistoriaLaboral(codPrestacionEconomica);
            }
        }

        public void InsertarHistoriaLaboral(List<HistoriaLaboral_MPE> historiaLaboralLista)
        {
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                prestacionEconomicaPrc.InsertarHistoriaLaboral(historiaLaboralLista);
            }
        }

        /// <summary>
        /// Resolves a document number and fills procesoPrestacionFiltro.Procesos with the matching
        /// processes, then returns the same object it was given. For an external user the number
        /// comes from NUMERODOCUMENTO; otherwise it comes from the certificate user. A non-numeric
        /// value leaves the number at 0. For example, "80123456" becomes 80123456, while "ABC"
        /// gives 0.
        /// </summary>
        public ProcesoPrestacionFiltroViewModel CargarProcesoPrestacionFiltro(ProcesoPrestacionFiltroViewModel procesoPrestacionFiltro, UsuarioExterno_M usuarioExterno)
        {
            decimal numeroDocumento = 0;
            if (usuarioExterno != null)
            {
                UsuarioExterno_MH usuarioExternoH = usuarioExterno.UsuarioExterno;
                if (Validar.EsNumero(usuarioExternoH.NUMERODOCUMENTO))
                    numeroDocumento = Convert.ToDecimal(usuarioExternoH.NUMERODOCUMENTO);
            }
            else
            {
                if (Validar.EsNumero(Motor.Certificado.Usuario))
                    numeroDocumento = Convert.ToDecimal(Motor.Certificado.Usuario);
            }

            // The other filter fields come straight from the incoming model. Only the document
            // number is derived above.
            procesoPrestacionFiltro.Procesos = _procesoPrestacionBD.CargarProcesoPrestacionFiltro(procesoPrestacionFiltro.CodEmpleado, procesoPrestacionFiltro.CodTipoPrestacionPadre, procesoPrestacionFiltro.CodTipoPrestacion, procesoPrestacionFiltro.CodTipoTramite, numeroDocumento);

            return procesoPrestacionFiltro;
        }

        /// <summary>
        /// Same query as CargarEntidades further down.
        /// </summary>
        public List<Entidad_MH> SeleccionarEntidades()
        {
            return _procesoPrestacionBD.SeleccionarEntidades();
        }

        /// <summary>
        /// Checks the rules in a fixed order and throws ApplicationException at the first one that
        /// fails, so the user sees only that first message. Cheap input checks come first, then
        /// database lookups, the external-system lookup, the death-retirement rule and finally the
        /// waiting period since the last payment.
        /// </summary>
        private void ValidarCrearProcesoPrestacion(CrearViewModel crearViewModel, bool esUsuarioExterno)
        {
            // Creation is allowed only when configuration 6441 reads "S". Any other value,
            // including the supplied default "N", blocks every new request.
            if (Motor.LeerConfiguracion(6441, "N") != "S")
                throw new ApplicationException("Esta deshabilitada la opción de crear un nuevo proceso");

            if (crearViewModel.CodTipoPrestacion == 0)
                throw new ApplicationException("Debe seleccionar un tipo de prestación");

            if (crearViewModel.CodTipoTramite == 0)
                throw new ApplicationException("Debe seleccionar un tipo de trámite");

            // Taken together with the next block, type 7 must come from an external user and every
            // other type must come from an internal one.
            if (crearViewModel.CodTipoPrestacion == 7)
            {
                if (!esUsuarioExterno)
                    throw new ApplicationException("Este tipo de prestación solo puede ser solicitada por un usuario externo a nombre del docente");
            }

            if (crearViewModel.CodTipoPrestacion != 7)
            {
                if (esUsuarioExterno)
                    throw new ApplicationException("Este tipo de prestación no puede ser solicitada por un usuario externo");
            }

            // Types 5 and 7 form the same advance group that is listed as grupo57 below. Which
            // group a type is in decides whether the employee must be active or must have an
            // inactive link.
            bool esAnticipo = crearViewModel.CodTipoPrestacion == 5 || crearViewModel.CodTipoPrestacion == 7;
            // All three lookups run before any of their results is checked, so each validation
            // reaches the database three times even if it fails early.
            bool esEmpleadoActivo = _procesoPrestacionBD.EsEmpleadoActivo(crearViewModel.CodEmpleado);
            bool existeSolicitudPrestacionEnCurso = _procesoPrestacionBD.ExisteSolicitudPrestacionEnCurso(crearViewModel.CodEmpleado, crearViewModel.CodTipoTramite);
            bool existeCertificacionPPEnCurso = _procesoPrestacionBD.ExisteCertificacionPPEnCurso(crearViewModel.CodEmpleado);

            // For non-advance types the employee must be active. For advance types an inactive
            // link is required, checked locally first and then possibly through the remote
            // service.
            if (!esAnticipo && !esEmpleadoActivo)
                throw new ApplicationException("El funcionario debe estar activo para solicitar este tipo de prestación");

            if (esAnticipo && !TieneVinculacionInactiva(crearViewModel.CodEmpleado, true))
                throw new ApplicationException("El funcionario debe tener una vinculación inactiva para solicitar este tipo de prestación");

            //Validación con la configuración
            bool ExisteCertificacion = (Motor.LeerConfiguracion2("CEVADOCE", "N") == "S");

            //Si existe certificación en proceso
            if (ExisteCertificacion && existeCertificacionPPEnCurso)
                throw new ApplicationException(PrestacionPrc.ObtenerMensaje(Motor, "PECERCUR"));

            // An in-progress request counts only for the same employee and the same procedure type
            // passed in the model.
            if (existeSolicitudPrestacionEnCurso)
                throw new ApplicationException("El empleado ya tiene en curso una solicitud de este tipo prestación");

            //Validamos si esta como usuario en otro sistema
            bool existeEnOnBase = _procesoPrestacionBD.ExisteEnCursoOnBase(crearViewModel.CodEmpleado);
            // A request still open in the external document system also blocks creation.
            if (existeEnOnBase)
                throw new ApplicationException("El empleado ya tiene en curso una solicitud en el sistema ONBASE.");

            // Applies only to type 5. Creation is blocked when the link has a retirement date,
            // RETIROCONFIRMADO is 'S' and the standard retirement cause is 6, the case the error
            // message describes.
            if (crearViewModel.CodTipoPrestacion == 5)
            {
                var tupleVinculacionCausaRetiro = TupleVinculacionCausaRetiro(crearViewModel.CodEmpleado);
                var vinculacion = tupleVinculacionCausaRetiro.Item1;
                var causaRetiro = tupleVinculacionCausaRetiro.Item2;

                if (
                    vinculacion.RETIROFECHA != null &&
                    vinculacion.RETIROCONFIRMADO == 'S' &&
                    causaRetiro.CODCAUSARETIROESTANDAR == 6
                )
                    throw new ApplicationException("No puede solicitar este tiempo de prestación. El docente presenta retiro por fallecimiento");
            }

            // Loads the employee's earlier benefits, each paired with its state and its type. The
            // waiting-period rule below reads those tuples.
            List<Tuple<PrestacionEconomica_MPE, EstadoPrestacion_MPE, TipoPrestacion_MPE>> prestacionLista = TuplePrestacionLista(
                crearViewModel.CodEmpleado
            );

            // Maps the requested type to a family so that an earlier payment of any type in the
            // same family counts. For example, a request for 31 is measured against a payment of
            // type 30. Types outside all three families are rejected.
            List<decimal> grupo30 = new List<decimal> { 30, 31, 33, 32 }; //Retiro Docente
            List<decimal> grupo34 = new List<decimal> { 34 }; //Intereses de Cesantias Comprendido
            List<decimal> grupo57 = new List<decimal> { 5, 7 }; //Anticipo/PPAA

            List<decimal> grupoTipoPrestacion;
            if (grupo30.Contains(crearViewModel.CodTipoPrestacion)) grupoTipoPrestacion = grupo30;
            else if (grupo34.Contains(crearViewModel.CodTipoPrestacion)) grupoTipoPrestacion = grupo34;
            else if (grupo57.Contains(crearViewModel.CodTipoPrestacion)) grupoTipoPrestacion = grupo57;
            else throw new ApplicationException("Tipo de prestación desconocido");

            // Only records with procedure type 1 in the same family are considered.
            if (prestacionLista != null && prestacionLista.Any(x =>
                x.Item1.CODTIPOTRAMITE == 1 &&
                grupoTipoPrestacion.Contains(x.Item1.CODTIPOPRESTACION)
            ))
            {
                // Picks the most recent payment. Records without FECHAPAGO sort first as
                // DateTime.MinValue, so a dated payment wins whenever one exists.
                var pagado = prestacionLista.Where(x =>
                    x.Item1.CODTIPOTRAMITE == 1 &&
                    grupoTipoPrestacion.Contains(x.Item1.CODTIPOPRESTACION)
                ).OrderBy(x => x.Item1.FECHAPAGO ?? DateTime.MinValue).LastOrDefault();

                // ANIOSATRAS is taken from the type of that latest record. A null value becomes 0,
                // which puts no waiting period on the request.
                var ultimoPago = pagado.Item1.FECHAPAGO ?? DateTime.MinValue;
                var aniosAtras = pagado.Item3.ANIOSATRAS ?? 0;

                // Example: a payment made two years ago with ANIOSATRAS 3 ends its waiting period
                // one year from now, which is later than now, so the request is refused. A missing
                // payment date stays at MinValue and always passes.
                if (ultimoPago.AddYears(Convert.ToInt32(aniosAtras)) > DateTime.Now)
                    throw new ApplicationException(
                        $"Deben pasar {aniosAtras} años desde el ultimo pago de este tipo de prestación para poder aplicar una nueva solicitud"
                    );
            }
        }

        /// <summary>
        /// Checks the local database first. Only when that check says no does it look for the first
        /// entity marked USARAPI "S" and its connection, and then post the employee code to the URI
        /// in the UriTieneVinculacionInactiva app setting. If there is no such entity or
        /// connection, the result stays false.
        /// </summary>
        private bool TieneVinculacionInactiva(decimal codEmpleado, bool obj)
        {
            bool tieneVinInactiva = TieneVinculacionInactivaLocal(codEmpleado);

            if (!tieneVinInactiva)
            {
                using (var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                {
                    var entidad = prestacionEconomicaPrc.SeleccionarEntidadLista().FirstOrDefault(x => x.USARAPI == "S");
                    if (entidad != null)
                    {
                        var conexion = prestacionEconomicaPrc.SeleccionarConexion(entidad.CODCONEXION);
                        if (conexion != null)
                        {
                            string uri = System.Configuration.ConfigurationManager.AppSettings["UriTieneVinculacionInactiva"];
                            TieneVinculacionInactivaRequest request = new TieneVinculacionInactivaRequest()
                            {
                                CodEmpleado = codEmpleado
                            };
                            // The remote answer replaces the local result; response.Existe becomes
                            // the return value.
                            ExisteResponse response = prestacionEconomicaPrc.ClienteHttpPrestaciones<ExisteResponse, TieneVinculacionInactivaRequest>(uri, request, conexion);
                            tieneVinInactiva = response.Existe;
                        }
                    }
                }
            }

            return tieneVinInactiva;
        }

        /// <summary>
        /// Local database check only. The validation path calls it first and falls back to the
        /// remote service when it returns false.
        /// </summary>
        public bool TieneVinculacionInactivaLocal(decimal codEmpleado)
        {
            return _procesoPrestacionBD.TieneVinculacionInactiva(codEmpleado);
        }

        /// <summary>
        /// Returns false for any employee. ValidarCrearProcesoPrestacion calls the private
        /// two-argument overload instead, which does the local and remote lookups.
        /// </summary>
        public bool TieneVinculacionInactiva(decimal codEmpleado)
        {
            return false;
        }

        /// <summary>
        /// Validates first, then chooses the starting step, works out who is requesting, applies
        /// the extra duplicate rule for type 7, and finally creates the benefit record. It returns
        /// the new record's code. Validation failures and duplicate checks throw
        /// ApplicationException before anything is written.
        /// </summary>
        public decimal CrearProcesoPrestacion(CrearViewModel crearViewModel, UsuarioExterno_M usuarioExterno = null, bool esTramiteOficio = false)
        {
            ValidarCrearProcesoPrestacion(crearViewModel, usuarioExterno != null);
            //Obtenemos el proceso pasos segun el tipo de prestacion y tipo de tramite
            List<ProcesoPaso_MPE> procesoPasos = SeleccionarProcesoPasos(crearViewModel.CodTipoPrestacion,
                crearViewModel.CodTipoTramite);

            // The same removal of steps 1 and 2 happens in CargarProcesoPrestacion for independent
            // certifications, so creation and display agree on which steps exist. The starting
            // step is the remaining step with the lowest ORDEN.
            if (!esTramiteOficio)
            {
                //Si no es por oficio, vamos a ignorar el paso 1 (Datos Basicos) y 2 (Certificado Pensiones)
                var pasosCertificacion = new List<decimal> { 1, 2 };
                procesoPasos = procesoPasos.Where(x => !pasosCertificacion.Contains(x.CODPROCESOPASO)).ToList();
            }

            //Obtenemos el primer proceso paso
            decimal codProcesoPaso = procesoPasos.OrderBy(x => x.ORDEN).FirstOrDefault().CODPROCESOPASO;

            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                decimal codSolicitante;
                decimal codTipoUsuarioExterno = 0;
                string solicitante;
                // Requester type codes: an external user whose employee link has
                // CODTIPOUSUARIOEXTERNO 1 becomes 2, any other external user (including one
                // without an employee link) becomes 4, and an internal request becomes 1.
                if (usuarioExterno != null)
                {
                    if (usuarioExterno.UsuarioExternoEmpleado?.CODTIPOUSUARIOEXTERNO == 1)
                        codTipoUsuarioExterno = 2;
                    else
                        codTipoUsuarioExterno = 4;

                    UsuarioExterno_MH usuarioExternoH = usuarioExterno.UsuarioExterno;
                    if (Validar.EsNumero(usuarioExternoH.NUMERODOCUMENTO))
                        codSolicitante = Convert.ToDecimal(usuarioExternoH.NUMERODOCUMENTO);
                    else
                        codSolicitante = 0;

                    // Joins the four name parts and collapses double spaces. For example, "ANA",
                    // "", "PEREZ", "GOMEZ" gives "ANA  PEREZ GOMEZ", which becomes "ANA PEREZ
                    // GOMEZ".
                    solicitante = usuarioExternoH.NOMBRE1 + " " + usuarioExternoH.NOMBRE2 + " " + usuarioExternoH.APELLIDO1 + " " + usuarioExternoH.APELLIDO2;
                    solicitante = solicitante.Trim().Replace("  ", " ");
                }
                else
                {
                    // For an internal request the employee is also the requester. The name comes
                    // from Empleado_VIPP and is "ND" when no row is found.
                    codTipoUsuarioExterno = 1;
                    codSolicitante = crearViewModel.CodEmpleado;
                    solicitante = Motor.LeerEscalar(
                        $"SELECT empleado FROM Empleado_VIPP ev WHERE ev.codempleado = {crearViewModel.CodEmpleado}", "ND").ToString();
                }

                // For type 7, refuses a second open request by the same requester. A record counts
                // as open when its state is not 99 and that state is not marked final with "S".
                if (crearViewModel.CodTipoPrestacion == 7)
                {
                    List<Tuple<PrestacionEconomica_MPE, EstadoPrestacion_MPE, TipoPrestacion_MPE>> prestacionLista = TuplePrestacionLista(
                        crearViewModel.CodEmpleado
                    );

                    if (prestacionLista != null && prestacionLista.Any(x =>
                            x.Item1.CODSOLICITANTE == codSolicitante && x.Item1.CODESTADOPRESTACION != 99 &&
                            x.Item2.ESESTADOFINAL != "S")
                        )
                        throw new ApplicationException(
                            "Ya esta en curso una prestación definitiva solicitada por la misma persona");
                }

                // Both creation calls take the same arguments. Only the method differs, depending
                // on whether the procedure is started ex officio.
                decimal codPrestacionEconomica = 0;

                if (esTramiteOficio)
                {
                    //Creamos el tramite
                    codPrestacionEconomica = prestacionEconomicaPrc.CrearPrestacionEconomica(crearViewModel.CodEmpleado,
                        crearViewModel.CodTipoPrestacion, crearViewModel.CodTipoTramite, codProcesoPaso, codSolicitante,
                        solicitante, codTipoUsuarioExterno, crearViewModel.RadicadoPorOficio);
                }
                else
                {
                    //Creamos el tramite
                    codPrestacionEconomica = prestacionEconomicaPrc.CrearPrestacionEconomicaCes(crearViewModel.CodEmpleado,
                        crearViewModel.CodTipoPrestacion, crearViewModel.CodTipoTramite, codProcesoPaso, codSolicitante,
                        solicitante, codTipoUsuarioExterno, crearViewModel.RadicadoPorOficio);
                }

                // The created code is returned while the helper is still in scope, and the helper
                // is disposed as the method exits.
                return codPrestacionEconomica;
            }
        }

        /// <summary>
        /// Callers get either a non-empty step list or an ApplicationException. Procedure types
        /// other than 1, a process code of 0 and an empty step list all produce the same message.
        /// </summary>
        public List<ProcesoPaso_MPE> SeleccionarProcesoPasos(decimal codTipoPrestacion, decimal codTipoTramite)
        {
            if (codTipoTramite != 1)
                throw new ApplicationException("El tipo de trámite seleccionado no se encuentra disponible");

            decimal codProceso = _procesoPrestacionBD.SeleccionarProceso(codTipoPrestacion, codTipoTramite);
            if (codProceso == 0)
                throw new ApplicationException("El tipo de trámite seleccionado no se encuentra disponible");

            List<ProcesoPaso_MPE> procesoPasos = _procesoPrestacionBD.SeleccionarProcesoPasos(codProceso);
            if (procesoPasos == null || procesoPasos.Count == 0)
                throw new ApplicationException("El tipo de trámite seleccionado no se encuentra disponible");
            return procesoPasos;
        }

        /// <summary>
        /// Returns the step records already saved for the benefit. CargarProcesoPrestacion orders
        /// them by CODPROCESOPRESTACION.
        /// </summary>
        public List<ProcesoPrestacion_MPE> SeleccionarProcesoPrestacion(decimal codPrestacionEconomica)
        {
            return _procesoPrestacionBD.SeleccionarProcesoPrestacion(codPrestacionEconomica);
        }

        /// <summary>
        /// Deletes a single step record by its own code.
        /// </summary>
        public void Eliminar(decimal codProcesoPrestacion)
        {
            _procesoPrestacionBD.Eliminar(codProcesoPrestacion);
        }

        /// <summary>
        /// Passes the modification date and user straight through. No values are filled in here.
        /// </summary>
        public void Actualizar(decimal codProcesoPrestacion, DateTime? fechaModificacion, string usuarioModificacion)
        {
            _procesoPrestacionBD.Actualizar(codProcesoPrestacion, fechaModificacion, usuarioModificacion);
        }

        /// <summary>
        /// Builds the step timeline shown for a benefit. Saved steps come first, in saving order,
        /// marked Existe = true. Configured steps that come after the last saved one follow as
        /// pending entries marked Existe = false. It also sets the withdrawal flag, the approval
        /// flag and the state message.
        /// </summary>
        public ProcesoPrestacionViewModel CargarProcesoPrestacion(ProcesoPrestacionViewModel procesoPrestacion)
        {
            PrestacionEconomica_MPE prestacionEconomicaMPE;
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                prestacionEconomicaMPE = prestacionEconomicaPrc.Seleccionar(procesoPrestacion.CodPrestacionEconomica);
                procesoPrestacion.InformacionGeneral =
                    prestacionEconomicaPrc.CargarInformacionGeneral(procesoPrestacion.CodPrestacionEconomica);
                
                List<ProcesoPaso_MPE> procesoPasos = SeleccionarProcesoPasos(prestacionEconomicaMPE.CODTIPOPRESTACION,
                    prestacionEconomicaMPE.CODTIPOTRAMITE);

                //Si es certificacion independiente
                if (CertificacionCesantiasPrc.EsCertificacionIndependiente(Motor, procesoPrestacion.CodPrestacionEconomica))
                {
                    // Independent certifications drop steps 1 and 2, which mirrors the filter
                    // applied when a request is created other than ex officio.
                    var pasosCertificacion = new List<decimal> { 1, 2 };
                    procesoPasos = procesoPasos.Where(x => !pasosCertificacion.Contains(x.CODPROCESOPASO)).ToList();
                }

                List<ProcesoPrestacion_MPE> procesoPrestaciones =
                    SeleccionarProcesoPrestacion(procesoPrestacion.CodPrestacionEconomica);
                List<ProcesoPasoMD> procesoPasosMD = new List<ProcesoPasoMD>();

                // Each saved step is matched to its configured step to get its name, role and URL,
                // and its state name is read with a separate scalar query.
                foreach (ProcesoPrestacion_MPE item in procesoPrestaciones.OrderBy(x => x.CODPROCESOPRESTACION))
                {
                    var itemProcesoPaso =
                        procesoPasos.FirstOrDefault(x => x.CODPROCESOPASO == item.CODPROCESOPASO);
                    // One query runs per saved step. An unknown state code gives an empty name.
                    string e = Motor.LeerEscalar(
                        $"SELECT ESTADOPRESTACION FROM ESTADOPRESTACION_TPE WHERE CODESTADOPRESTACION = {item.CODESTADOPRESTACION}", "").ToString();
                    procesoPasosMD.Add(new ProcesoPasoMD()
                    {
                        CodProcesoPaso = item.CODPROCESOPASO,
                        ProcesoPaso = itemProcesoPaso.PROCESOPASO,
                        Descripcion = itemProcesoPaso.DESCRIPCION,
                        CodResponsable = itemProcesoPaso.CODRESPONSABLE,
                        Rol = itemProcesoPaso.ROL,
                        Usuario = item.USUARIO,
                        CodTipoPaso = itemProcesoPaso.CODTIPOPASO,
                        UrlPaso = itemProcesoPaso.URLPASO,
                        Existe = true,
                        CodProcesoPrestacion = item.CODPROCESOPRESTACION,
                        CodEstadoPaso = item.CODESTADOPASO.ToString(),
                        Fecha = item.FECHA.ToShortDateString(),
                        EstadoPrestacion = e
                    });
                }

               

                // The pending part is decided by the step code of the most recently saved record.
                // Example: saved steps 3 and 4 with configured steps 3, 4, 5 and 6 add 5 and 6 as
                // pending, in ORDEN order.
                var ultimoPasoExistente = procesoPrestaciones.OrderBy(x => x.CODPROCESOPRESTACION)
                    .LastOrDefault();
                if (procesoPasos.Any(x => x.CODPROCESOPASO > ultimoPasoExistente.CODPROCESOPASO))
                {
                    foreach (ProcesoPaso_MPE item in procesoPasos
                                 .Where(x => x.CODPROCESOPASO > ultimoPasoExistente.CODPROCESOPASO)
                                 .OrderBy(x => x.ORDEN))
                    {
                        procesoPasosMD.Add(new ProcesoPasoMD()
                        {
                            CodProcesoPaso = item.CODPROCESOPASO,
                            ProcesoPaso = item.PROCESOPASO,
                            Descripcion = item.DESCRIPCION,
                            CodResponsable = item.CODRESPONSABLE,
                            Rol = item.ROL,
                            Usuario = item.USUARIO,
                            CodTipoPaso = item.CODTIPOPASO,
                            UrlPaso = item.URLPASO,
                            Existe = false,
                            CodProcesoPrestacion = null,
                            CodEstadoPaso = null,
                            Fecha = "",
                            EstadoPrestacion = ""
                        });
                    }
                }

                procesoPrestacion.ProcesoPasos = procesoPasosMD;
                // Withdrawal is offered only when the current state allows the "DESISTIR" effect.
                procesoPrestacion.PuedeDesistir =
                    prestacionEconomicaPrc.ValidarEstadoEfecto(procesoPrestacion.CodPrestacionEconomica, "DESISTIR");
                // The administrative-act approval flag is on only in state 34.
                procesoPrestacion.AprobarActoAdministrativo = (prestacionEconomicaMPE.CODESTADOPRESTACION == 34);
                procesoPrestacion.MensajeEstado =
                    prestacionEconomicaPrc.ObtenerMensajeEstado(prestacionEconomicaMPE.CODESTADOPRESTACION);
                return procesoPrestacion;
            }
        }

        /// <summary>
        /// Same query as SeleccionarEntidades.
        /// </summary>
        public List<Entidad_MH> CargarEntidades()
        {
            return _procesoPrestacionBD.SeleccionarEntidades();
        }

        /// <summary>
        /// Looks up a single entity by its code through the data layer.
        /// </summary>
        public Entidad_MH SeleccionarEntidad(decimal codEntidad)
        {
            return _procesoPrestacionBD.SeleccionarEntidad(codEntidad);
        }

        /// <summary>
        /// Looks up a connection by its string code. The remote check in TieneVinculacionInactiva
        /// gets its connection through PrestacionEconomicaPrc instead.
        /// </summary>
        public Conexion_MH SeleccionarConexion(string codConexion)
        {
            return _procesoPrestacionBD.SeleccionarConexion(codConexion);
        }

        /// <summary>
        /// Returns every connection known to the data layer.
        /// </summary>
        public List<Conexion_MH> CargarConexiones()
        {
            return _procesoPrestacionBD.SeleccionarConexiones();
        }

        /// <summary>
        /// Deletion is done entirely by the short-lived helper.
        /// </summary>
        public void EliminarHistoriaLaboral(decimal codPrestacionEconomica)
        {
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                prestacionEconomicaPrc.EliminarHistoriaLaboral(codPrestacionEconomica);
            }
        }

        /// <summary>
        /// Delegates the removal of the advance-specific data for the benefit.
        /// </summary>
        public void EliminarPrestacionAnticipo(decimal codPrestacionEconomica)
        {
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                prestacionEconomicaPrc.EliminarPrestacionAnticipo(codPrestacionEconomica);
            }
        }

        /// <summary>
        /// Delegates the removal of the severance-payment data for the benefit.
        /// </summary>
        public void EliminarPrestacionPagoCesantia(decimal codPrestacionEconomica)
        {
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                prestacionEconomicaPrc.EliminarPrestacionPagoCesantia(codPrestacionEconomica);
            }
        }

        /// <summary>
        /// Uses the motor passed in, not the inherited one, both to build the helper and in the
        /// call it makes.
        /// </summary>
        public List<HistoriaLaboral_MPE> CargarHistoriaLaboral(Motor motor, decimal codPrestacionEconomica,
            decimal codEmpleado, decimal codEntidad)
        {
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(motor))
            {
                return prestacionEconomicaPrc.CargarHistoriaLaboral(motor, codPrestacionEconomica, codEmpleado,
                    codEntidad);
            }
        }

        /// <summary>
        /// Returns the single action set up for a step and one of its states.
        /// </summary>
        public ProcesoAccion_MPE SeleccionarProcesoAccion(decimal codProcesoPaso, decimal codEstadoPaso)
        {
            return _procesoPrestacionBD.SeleccionarProcesoAccion(codProcesoPaso, codEstadoPaso);
        }

        /// <summary>
        /// Overload that returns, for the current step, each action together with its target step,
        /// benefit state and step state.
        /// </summary>
        public List<Tuple<ProcesoAccion_MPE, ProcesoPaso_MPE, EstadoPrestacion_MPE, EstadoPaso_MPE>>
            SeleccionarProcesoAccion(decimal codProcesoPasoActual)
        {
            return _procesoPrestacionBD.SeleccionarProcesoAccion(codProcesoPasoActual);
        }

        /// <summary>
        /// Removes the salary history of the benefit through the helper.
        /// </summary>
        public void EliminarHistoriaSalarial(decimal codPrestacionEconomica)
        {
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                prestacionEconomicaPrc.EliminarHistoriaSalarial(codPrestacionEconomica);
            }
        }

        /// <summary>
        /// Like CargarHistoriaLaboral, it works on the motor argument rather than on the inherited
        /// Motor.
        /// </summary>
        public List<HistoriaSalarial_MPE> CargarHistoriaSalarial(Motor motor, decimal codPrestacionEconomica,
            decimal codEmpleado, decimal codEntidad)
        {
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(motor))
            {
                return prestacionEconomicaPrc.CargarHistoriaSalarial(motor, codPrestacionEconomica, codEmpleado,
                    codEntidad);
            }
        }

        /// <summary>
        /// Inserts the whole list through one helper instance.
        /// </summary>
        public void InsertarHistoriaSalarial(List<HistoriaSalarial_MPE> historiaSalarialLista)
        {
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                prestacionEconomicaPrc.InsertarHistoriaSalarial(historiaSalarialLista);
            }
        }

        /// <summary>
        /// Reads the stored salary history of one benefit.
        /// </summary>
        public List<HistoriaSalarial_MPE> SeleccionarHistoriaSalarial(decimal codPrestacionEconomica)
        {
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                return prestacionEconomicaPrc.SeleccionarHistoriaSalarial(codPrestacionEconomica);
            }
        }

        /// <summary>
        /// Returns the grouped salary-history lists that the helper builds.
        /// </summary>
        public HistoriaSalarialListas SeleccionarHistoriaSalarialListas(decimal codPrestacionEconomica)
        {
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                return prestacionEconomicaPrc.SeleccionarHistoriaSalarialListas(codPrestacionEconomica);
            }
        }

        /// <summary>
        /// Builds the confirmation text for a withdrawal. It reads message DESISPART1 (or
        /// "Configurar mensaje" when none is found) and replaces the type, filing-number and code
        /// placeholders.
        /// </summary>
        public DesistirViewModel CargarDesistir(decimal codPrestacionEconomica)
        {
            DesistirViewModel desistirViewModel = new DesistirViewModel();
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
                {
                    desistirViewModel.CodPrestacionEconomica = codPrestacionEconomica;
                    PrestacionEconomica_MPE prestacionEconomicaMPE =
                        prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);
                    TipoPrestacion_MPE tipoPrestacionMPE =
                        prestacionEconomicaPrc.SeleccionarTipoPrestacion(prestacionEconomicaMPE.CODTIPOPRESTACION);
                    // The type shown is derived from the parent type code through
                    // ClasesGeneralesPrc, not from the child type.
                    string tipoPrestacion =
                        clasesGeneralesPrc.ValidarTipoPrestacion(
                            tipoPrestacionMPE.CODTIPOPRESTACIONPADRE.ToString());
                    string mensajeConfirmacion =
                        Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " +
                                          Motor.Sql.Cadena("DESISPART1"), "Configurar mensaje").ToString();
                    // {NUMERORADICADO} uses NUMERONURF when it is not blank and the benefit code
                    // otherwise. For example, a blank NUMERONURF on benefit 1502 shows "1502" in
                    // both number placeholders.
                    desistirViewModel.DesistirParte1 = mensajeConfirmacion
                        .Replace("{TIPOPRESTACION}", tipoPrestacion)
                        .Replace("{NUMERORADICADO}",
                            !string.IsNullOrWhiteSpace(prestacionEconomicaMPE.NUMERONURF)
                                ? prestacionEconomicaMPE.NUMERONURF
                                : prestacionEconomicaMPE.CODPRESTACIONECONOMICA.ToString())
                        .Replace("{CODPRESTACIONECONOMICA}",
                            prestacionEconomicaMPE.CODPRESTACIONECONOMICA.ToString());
                }
            }

            return desistirViewModel;
        }

        /// <summary>
        /// Refuses states 29 and 99, which the message calls rejected or withdrawn. Otherwise it
        /// records the reason, the observation and the user; the user defaults to an empty string.
        /// </summary>
        public void Desistir(DesistirViewModel desistirModelo, string usuarioDesiste = "")
        {
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                PrestacionEconomica_MPE prestacionEconomicaMPE =
                    prestacionEconomicaPrc.Seleccionar(desistirModelo.CodPrestacionEconomica);
                if (prestacionEconomicaMPE.CODESTADOPRESTACION == 29 || prestacionEconomicaMPE.CODESTADOPRESTACION == 99)
                    throw new ApplicationException(
                        "No puede desistir una prestación que ya ha sido rechazada o desistida");
                prestacionEconomicaPrc.ActualizarDesistimiento(desistirModelo.CodPrestacionEconomica,
                    desistirModelo.CodMotivoDesistimiento, desistirModelo.ObsDesistimiento, usuarioDesiste);
            }
        }

        /// <summary>
        /// Returns the employee's link together with its retirement cause. Only the type-5 death
        /// check in validation uses it here.
        /// </summary>
        public Tuple<Vinculacion_MPP, CausaRetiro_MPP> TupleVinculacionCausaRetiro(decimal codEmpleado)
        {
            return _procesoPrestacionBD.TupleVinculacionCausaRetiro(codEmpleado);
        }

        /// <summary>
        /// Each tuple holds the benefit, its state and its type. Validation and the type-7
        /// duplicate check in creation both read this list.
        /// </summary>
        public List<Tuple<PrestacionEconomica_MPE, EstadoPrestacion_MPE, TipoPrestacion_MPE>> TuplePrestacionLista(
            decimal codEmpleado)
        {
            return _procesoPrestacionBD.TuplePrestacionEstadoLista(codEmpleado);
        }

        /// <summary>
        /// Finds a recipient address, fills the template's placeholders, stores the mail under a
        /// new "Correo" sequence value and sends it, with or without an attachment. Any error the
        /// sender reports is rethrown as ApplicationException.
        /// </summary>
        public void EnviarCorreo(decimal codPrestacionEconomica, string plantilla, PeticionArchivo_M archivo)
        {
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {

                PrestacionInfo prestacionInformacion = SeleccionarPrestacionInfo(codPrestacionEconomica);
                if (prestacionInformacion == null)
                    throw new ApplicationException("No pudo cargar los datos para el envío de correo");

                // Falls back in order to the employee's EMAIL and then to EMAILPERSONAL in
                // EMPLEADO_TPP. It fails only when all three are blank.
                string email = prestacionInformacion.PrestacionInformacion.EMAIL;
                if (string.IsNullOrWhiteSpace(email))
                {
                    string qEmail = $"SELECT EMAIL FROM EMPLEADO_TPP WHERE CODEMPLEADO = {prestacionInformacion.PrestacionInformacion.CODEMPLEADO}";
                    email = Motor.LeerEscalar(qEmail, "").ToString();
                    if (string.IsNullOrWhiteSpace(email))
                    {
                        qEmail = $"SELECT EMAILPERSONAL FROM EMPLEADO_TPP WHERE CODEMPLEADO = {prestacionInformacion.PrestacionInformacion.CODEMPLEADO}";
                        email = Motor.LeerEscalar(qEmail, "").ToString();
                        if (string.IsNullOrWhiteSpace(email))
                            throw new ApplicationException("No se pudo encontrar un email asociado al docente");
                    }
                }

                using (CorreoPrc correoPrc = new CorreoPrc(Motor))
                {
                    // A missing template stops the send before anything is stored.
                    CorreoPlantilla_MH correoPlantilla_MH = SeleccionarCorreoPlantilla(plantilla);
                    if (correoPlantilla_MH == null)
                        throw new ApplicationException("No pudo cargar la plantilla " + plantilla +
                                                       " para el envío de correo");
                    string cuerpo = correoPlantilla_MH.PLANTILLACUERPO;

                    // Placeholders are found by splitting on single spaces, so a token counts only
                    // if it begins with "<" and ends with ">". For example,
                    // "<TIPOPRESTACION.TIPOPRESTACION>," followed by a comma is not replaced. The
                    // dictionary keeps each repeated token only once.
                    string[] splitted = cuerpo.Split(' ');
                    Dictionary<string, string> campoDinamicoReemplazo = new Dictionary<string, string>();
                    foreach (string item in splitted.Where(x =>
                                 x.StartsWith("<", StringComparison.CurrentCultureIgnoreCase) && x.EndsWith(">",
                                     StringComparison.CurrentCultureIgnoreCase)))
                        campoDinamicoReemplazo[item] =
                            ReemplazarCampoDinamico(item.Replace("<", "").Replace(">", ""), prestacionInformacion);

                    // String.Replace changes every occurrence of a token, so repeated placeholders
                    // are all filled.
                    foreach (KeyValuePair<string, string> item in campoDinamicoReemplazo)
                        cuerpo = cuerpo.Replace(item.Key, item.Value);

                    using (CorreoBD correoBD = new CorreoBD(Motor))
                    {
                        // The row has to be inserted first, because the send then picks the
                        // highest sequence stored for that address.
                        correoBD.InsertarCorreo((decimal)Motor.ValorSecuenciaGlobal("Correo"), email,
                            correoPlantilla_MH.ASUNTO, cuerpo, correoPlantilla_MH.FORMATO.ToString());

                        if (archivo == null)
                        {
                            correoPrc.Enviar(correoPrc.ObtenerMaximaSecuenciaCorreo(email));
                        }
                        else
                        {
                            correoPrc.EnviarCorreoConAdjunto(correoPrc.ObtenerMaximaSecuenciaCorreo(email), archivo.ARCHIVOBYTE, archivo.NOMBREARCHIVO);
                        }

                        // Failures are detected through MensajeError on the sender after the call,
                        // not through an exception from the send itself.
                        if (!string.IsNullOrWhiteSpace(correoPrc.MensajeError))
                            throw new ApplicationException(correoPrc.MensajeError);
                    }
                }
            }
        }

        public CorreoPlantilla_MH SeleccionarCorreoPlantilla(string codCorreoPlantilla)
        {
            return _procesoPrestacionBD.SeleccionarCorreoPlantilla(codCorreoPlantilla);
        }

        public PrestacionInfo SeleccionarPrestacionInfo(decimal codPrestacionEconomica)
        {
            return _procesoPrestacionBD.SeleccionarPrestacionInfo(codPrestacionEconomica);
        }

        /// <summary>
        /// Expects "Objeto.Propiedad" with exactly two parts. The object prefix is matched without
        /// regard to case, but the property is found with case-sensitive reflection. Any unknown
        /// prefix, unknown property or null value gives an empty string.
        /// </summary>
        private string ReemplazarCampoDinamico(string campoDinamico, PrestacionInfo prestacionInfo)
        {
            string[] splitted = campoDinamico.Split('.');
            if (splitted.Length != 2) return "";
            Type type;
            object objeto;

            switch (splitted[0].ToUpperInvariant())
            {
                case ("PRESTACIONECONOMICA"):
                    type = typeof(FendaNo.Modelo.PE.TO.PrestacionEconomica_MPE_TO);
                    objeto = prestacionInfo.PrestacionEconomica;
                    break;
                case ("PRESTACIONINFORMACION"):
                    type = typeof(FendaNo.Modelo.PE.TO.PrestacionInformacion_MPE_TO);
                    objeto = prestacionInfo.PrestacionInformacion;
                    break;
                case ("ESTADOPRESTACION"):
                    type = typeof(FendaNo.Modelo.PE.TO.EstadoPrestacion_MPE_TO);
                    objeto = prestacionInfo.EstadoPrestacion;
                    break;
                case ("TIPOPRESTACION"):
                    type = typeof(FendaNo.Modelo.PE.TO.TipoPrestacion_MPE_TO);
                    objeto = prestacionInfo.TipoPrestacion;
                    break;
                case ("TIPOTRAMITE"):
                    type = typeof(FendaNo.Modelo.PE.TO.TipoTramite_MPE_TO);
                    objeto = prestacionInfo.TipoTramite;
                    break;
                default:
                    return "";
            }

            // Decimal and nullable decimal properties both match the "DECIMAL" check, because the
            // full name of the nullable type contains System.Decimal. A value of 1234.56 is
            // written as "1235". Dates are written as short dates in the current culture.
            System.Reflection.PropertyInfo property = type.GetProperty(splitted[1]);
            if (property != null)
            {
                object valorPropiedad = property.GetValue(objeto);
                if (valorPropiedad == null) return "";

                if (property.PropertyType.FullName.ToUpperInvariant().Contains("DECIMAL"))
                    return Convert.ToDecimal(valorPropiedad).ToString("#0");
                else if (property.PropertyType.FullName.ToUpperInvariant().Contains("DATETIME"))
                    return Convert.ToDateTime(valorPropiedad).ToShortDateString();
                else
                    return valorPropiedad.ToString();
            }

            return "";
        }

        /// <summary>
        /// Same as CargarProcesoPrestacionFiltro, except that for internal users the document
        /// number comes from the filter's CodEmpleado rather than from the certificate user.
        /// </summary>
        public ProcesoPrestacionFiltroViewModel CargarProcesoPrestacionFiltroEl(ProcesoPrestacionFiltroViewModel procesoPrestacionFiltro, UsuarioExterno_M usuarioExterno)
        {
            decimal numeroDocumento = 0;
            if (usuarioExterno != null)
            {
                UsuarioExterno_MH usuarioExternoH = usuarioExterno.UsuarioExterno;
                if (Validar.EsNumero(usuarioExternoH.NUMERODOCUMENTO))
                    numeroDocumento = Convert.ToDecimal(usuarioExternoH.NUMERODOCUMENTO);
            }
            else
            {
                if (Validar.EsNumero(procesoPrestacionFiltro.CodEmpleado.ToString()))
                    numeroDocumento = Convert.ToDecimal(procesoPrestacionFiltro.CodEmpleado);
            }

            procesoPrestacionFiltro.Procesos = _procesoPrestacionBD.CargarProcesoPrestacionFiltro(procesoPrestacionFiltro.CodEmpleado, procesoPrestacionFiltro.CodTipoPrestacionPadre, procesoPrestacionFiltro.CodTipoPrestacion, procesoPrestacionFiltro.CodTipoTramite, numeroDocumento);

            return procesoPrestacionFiltro;
        }

        /// <summary>
        /// Runs each configured query and returns the tables that have rows, keyed by TableName.
        /// The query by employee is preferred when codEmpleado is given and that query is not
        /// blank. Otherwise the query by benefit is used, and entries that have neither are
        /// skipped.
        /// </summary>
        public Dictionary<string, DataTable> ConsultaGeneral(decimal? codEmpleado, decimal? codPrestacionEconomica)
        {
            List<TablaConsulta_MPE> lista = _procesoPrestacionBD.TablaConsultaLista();
            Dictionary<string, DataTable> dictionaryDataTable = new Dictionary<string, DataTable>();
            foreach (TablaConsulta_MPE item in lista)
            {
                DataTable dtAux;
                if (codEmpleado != null && !string.IsNullOrWhiteSpace(item.CONSULTAXEMPLEADO))
                {
                    dtAux = _procesoPrestacionBD.GetDataTableFromQuery(item.CONSULTAXEMPLEADO, codEmpleado, codPrestacionEconomica);
                }
                else if (codPrestacionEconomica != null && !string.IsNullOrWhiteSpace(item.CONSULTAXPRESTACION))
                {
                    dtAux = _procesoPrestacionBD.GetDataTableFromQuery(item.CONSULTAXPRESTACION, codEmpleado, codPrestacionEconomica);
                }
                else
                {
                    continue;
                }
                // Empty results are left out. Two results with the same TableName would make
                // Dictionary.Add throw ArgumentException.
                if (dtAux != null && dtAux.Rows.Count > 0)
                    dictionaryDataTable.Add(dtAux.TableName, dtAux);
            }
            return dictionaryDataTable;
        }

    }
}
