/*
 * Handles contributor change requests from start to finish. It validates a request and creates it
 * with its first workflow step, loads its steps and affiliate data for display, and records the
 * submitted data when a step is completed. Creation runs against the local database or is
 * forwarded to a remote API, depending on an app setting. Completion validates the input, may
 * first push the data to an external service, and then calls TransaccionSiguientePaso, which
 * closes the current step and opens the next configured one. All database work goes through the
 * shared Motor, using _cotizanteBD for this class's queries and helper process classes that are
 * created and disposed per call.
 */
using Newtonsoft.Json;
using EVROLIN.HG.Proceso.ClienteHttp;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;
using Novedad_MFM = FendaNo.Modelo.FM.Novedad_MFM;
using ProcesoNovedad_MFM = FendaNo.Modelo.Particular.FM.ProcesoNovedad_MFM;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Workflow logic for contributor requests, built on the base process class, which supplies
    /// Motor to every method here.
    /// </summary>
    public class CotizantePrc : EVROLIN.HG.Proceso.BasePrc
    {
        /// <summary>
        /// Data access for requests, steps and step transitions. Most methods depend on it, so they
        /// fail with a null reference once Dispose has run.
        /// </summary>
        private CotizanteBD _cotizanteBD;
        /// <summary>
        /// Writes the request and response JSON of each external call into a log, keyed by the
        /// request code.
        /// </summary>
        private LogHosvitalDB _logHosvitalDB;

        /// <summary>
        /// Both data helpers are built on the same engine the base class keeps, so their queries
        /// share one connection context.
        /// </summary>
        public CotizantePrc(EVROLIN.HG.BD.Motor MotorBD):base(MotorBD)
        {
            _cotizanteBD = new CotizanteBD(base.Motor);
            _logHosvitalDB = new LogHosvitalDB(MotorBD);
        }

        /// <summary>
        /// Disposes _cotizanteBD only on an explicit dispose, always clears the reference, and then
        /// lets the base class release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _cotizanteBD.Dispose();
            }

            _cotizanteBD = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Metodo que carga el proceso de novedad en cotizante con los filtros indicados
        /// </summary>
        /// <param name="procesoNovedadFiltro">Filtros que contienen los datos del proceso de novedad</param>
        /// <returns>Retorna un modelo de proceso novedad con los datos ya cargados</returns>
        public ProcesoNovedadFiltroViewModel CargarProcesoNovedadFiltro(ProcesoNovedadFiltroViewModel procesoNovedadFiltro)
        {
            // The lookup uses only document type, document number and request type; any other
            // filter values on the model are ignored. The matches replace Procesos on the same
            // instance, which is also the return value.
            var procesos = _cotizanteBD.CargarProcesoNovedadFiltro(procesoNovedadFiltro.CodTipoDocumento,
                procesoNovedadFiltro.NumeroDocumento, procesoNovedadFiltro.CodTipoNovedad);
            procesoNovedadFiltro.Procesos = procesos;

            return procesoNovedadFiltro;
        }

        /// <summary>
        /// Metodo que crea el proceso de novedad en cotizante
        /// </summary>
        /// <param name="crearViewModel">Datos que contienen los datos del proceso de novedad</param>
        /// <returns>Retorna el codigo de la novedad</returns>
        /// <exception cref="ApplicationException"></exception>
        public object CrearProcesoNovedadAPI(CrearViewModel crearViewModel)
        {
            // The connection is resolved before the setting is checked, so it is obtained even
            // when the local path is taken.
            var conexionApi = ClienteApiGALBEDEX.ConexionApi(Motor);
            var valor = ConfigurationManager.AppSettings["UsaBDFOMAG"];
            // With "S" the request is created directly in the local database, and the result is
            // the new request code as a boxed decimal. Any other value, including a missing key,
            // sends the model to the remote API.
            if (valor == "S")
                return CrearProcesoNovedad(crearViewModel);
            var urlApiFM = ConfigurationManager.AppSettings["ApiFMUrl"];
            var uriApiFmCrear = ConfigurationManager.AppSettings["ApiFMUriProcesoNovedadCrear"];
            object resultado = null;
            // Runs the async HTTP call on a thread-pool thread and blocks until it finishes.
            // GetAwaiter().GetResult() rethrows the original exception instead of wrapping it in
            // an AggregateException.
            Task.Run(async () =>
            {
                resultado = await ClienteApiGALBEDEX.ConsumirApiFM<object, CrearViewModel>(Motor, conexionApi, MetodosHttpEnum.Post, crearViewModel,
                    urlApiFM, uriApiFmCrear, null, "");
            }).GetAwaiter().GetResult();
            // Holds whatever the remote API deserialized into an object, so callers get a
            // different runtime type than on the local path.
            return resultado;
        }

        /// <summary>
        /// Metodo que crea el proceso de novedad en cotizante
        /// </summary>
        /// <param name="crearViewModel">Datos que contienen los datos del proceso de novedad</param>
        /// <returns>Retorna el codigo de la novedad</returns>
        /// <exception cref="ApplicationException"></exception>
        public object CrearProcesoNovedad(CrearViewModel crearViewModel)
        {
            // Validation throws on failure, so nothing below runs for an inactive employee or a
            // duplicate pending request.
            ValidarCrearProcesoNovedad(crearViewModel);

            var procesoPasos = SeleccionarProcesoPasos(crearViewModel.CodTipoNovedad);

            // Starts the request at the step with the lowest ORDEN. For example, steps ordered 3,
            // 1 and 2 yield the step with ORDEN 1. FirstOrDefault cannot return null here because
            // SeleccionarProcesoPasos throws on an empty list.
            var codProcesoPasoInicial = procesoPasos.OrderBy(x => x.ORDEN).FirstOrDefault().CODPROCESOPASO;

            // Value throws InvalidOperationException if CodEmpleado is null, even though
            // validation above ran with 0 in that case.
            var codSolicitante = crearViewModel.CodEmpleado.Value;
            // Reads the employee's display name for the same code. The code goes into
            // CODSOLICITANTE and this text into SOLICITANTE.
            var solicitante = Motor.LeerEscalar($"SELECT empleado FROM Empleado_VIPP ev WHERE ev.codempleado = {crearViewModel.CodEmpleado.Value}", "ND").ToString();

            var codNovedad = CrearNovedad(crearViewModel.CodTipoNovedad, crearViewModel.CodTipoDocumento,
                crearViewModel.NumeroDocumento, crearViewModel.CodEntidad, crearViewModel.CodEmpleado,
                codProcesoPasoInicial, codSolicitante, solicitante);
            // Returned as object so it matches the signature of the API variant.
            return codNovedad;
        }

        /// <summary>
        /// Metodo que valida antes de crear el proceso de novedad en cotizante
        /// </summary>
        /// <param name="crearViewModel">Datos que contienen los datos del proceso de novedad</param>
        /// <returns>Retorna verdadero cuando paso la validacion</returns>
        public bool ValidarCrearProcesoNovedad(CrearViewModel crearViewModel)
        {
            // A missing employee code is checked as 0. The active-employee check runs first, so an
            // inactive employee never reaches the duplicate check.
            var estaEnGalbedex = _cotizanteBD.EstaEnGALBEDEX(crearViewModel.CodEmpleado.HasValue ? crearViewModel.CodEmpleado.Value : 0);
            if (!estaEnGalbedex)
            {
                throw new ApplicationException("El funcionario debe estar activo para solicitar este tipo de Novedad");
            }
            // Blocks a second request of the same type for the same employee while an earlier one
            // is still unmanaged.
            var existeNovedad = _cotizanteBD.ExisteNovedadCotizanteVacia(crearViewModel.CodEmpleado.HasValue ? crearViewModel.CodEmpleado.Value : 0,crearViewModel.CodTipoNovedad);
            if (existeNovedad)
            {
                throw new ApplicationException("Para este tipo de novedad, ya existe una novedad registrada sin gestionar");
            }
            return true;
        }

        /// <summary>
        /// Metodo que selecciona los procesos paso de un flujo
        /// </summary>
        /// <param name="codTipoNovedad">Codigo del tipo de novedad</param>
        /// <returns>Retorna una lista con el detalle del proceso paso</returns>
        /// <exception cref="ApplicationException"></exception>
        public List<ProcesoPaso_MFM> SeleccionarProcesoPasos(decimal codTipoNovedad)
        {
            // A process code of 0 means no flow is configured for the request type.
            var codProceso = _cotizanteBD.SeleccionarProceso(codTipoNovedad);
            if (codProceso == 0)
            {
                throw new ApplicationException("No se encontro un flujo correspondiente a este tipo de novedad. Consulte con su proveedor");
            }
            var procesoPasos = _cotizanteBD.SeleccionarProcesoPasos(codProceso);
            // A flow with no steps is treated the same as a missing flow, and both produce the
            // same message.
            if (procesoPasos == null || procesoPasos.Count == 0)
            {
                throw new ApplicationException("No se encontro un flujo correspondiente a este tipo de novedad. Consulte con su proveedor");
            }
            return procesoPasos;
        }

        /// <summary>
        /// Metodo que crea la novedad y sus respectivos procesos
        /// </summary>
        /// <param name="codTipoNovedad">Codigo del tipo de novedad</param>
        /// <param name="codTipoDocumento">Codigo del tipo de documento</param>
        /// <param name="numeroDocumento">Codigo del numero de documento</param>
        /// <param name="codEntidad">Codigo de la entidad</param>
        /// <param name="codEmpleado">Codigo del empleado</param>
        /// <returns>Retorna el codigo  de la novedad creada</returns>
        public decimal CrearNovedad(decimal codTipoNovedad, decimal codTipoDocumento, string numeroDocumento, decimal codEntidad, decimal? codEmpleado, decimal codProcesoPasoInicial, decimal codSolicitante, string solicitante)
        {
            // The document fields are copied into both the main and the reference fields, so the
            // request refers to itself. The request state (209) and the procedure, requester-type
            // and affiliate-type codes (1) are fixed. The request date is local server time.
            Novedad_MFM novedad = new Novedad_MFM
            {
                CODTIPONOVEDAD = codTipoNovedad,
                NUMERODOCUMENTO = numeroDocumento,
                CODTIPODOCUMENTO = codTipoDocumento,
                CODTIPODOCUMENTOREF = codTipoDocumento,
                NUMERODOCUMENTOREF = numeroDocumento,
                CODENTIDAD = codEntidad,
                CODEMPLEADO = codEmpleado,
                FECHASOLICITUD = DateTime.Now,
                CODESTADONOVEDAD = 209,
                CODSOLICITANTE = codSolicitante,
                SOLICITANTE = solicitante,
                CODESTADOTRAMITE = 1,
                CODTIPOSOLICITANTE = 1,
                CODTIPOAFILIADO = 1
            };
            // The first step row is opened with state 50, the same state TransaccionSiguientePaso
            // uses when it opens later steps.
            ProcesoNovedad_MFM procesoNovedad = new ProcesoNovedad_MFM
            {
                CODPROCESOPASO = codProcesoPasoInicial,                
                CODESTADOPASO = 50
            };

            // The data layer stores the request together with its initial step row and returns the
            // generated request code.
            var codigoNovedad = _cotizanteBD.CrearNovedad(novedad, procesoNovedad);
            return codigoNovedad;
        }

        /// <summary>
        /// Metodo que carga el proceso de novedad en cotizante
        /// </summary>
        /// <param name="procesoNovedad">Datos que contienen los datos del proceso de novedad</param>
        /// <returns>Retorna un modelo de proceso novedad con los datos ya cargados</returns>
        public ProcesoNovedadViewModel CargarProcesoNovedad(ProcesoNovedadViewModel procesoNovedad)
        {
            Novedad_MFM novedad;
            // The helper is disposed as soon as the request and its general information are read.
            // Only the loaded values are used afterwards.
            using (NovedadPrc novedadPrc = new NovedadPrc(Motor))
            {
                novedad = novedadPrc.Seleccionar(procesoNovedad.CodNovedad);
                procesoNovedad.InformacionGeneral = novedadPrc.CargarInformacionGeneral(procesoNovedad.CodNovedad);
            }

            // Throws if the request type has no configured flow, so a request whose flow was
            // removed cannot be displayed.
            List<ProcesoPaso_MFM> procesoPasos = SeleccionarProcesoPasos(novedad.CODTIPONOVEDAD);
            List<ProcesoNovedad_MFM> procesoNovedades = SeleccionarProcesoNovedad(novedad.CODNOVEDAD);

            List<ProcesoPasoMD> procesoPasosMD = new List<ProcesoPasoMD>();
            // Builds one display row per configured step in ORDEN order, whether or not the
            // request has reached it yet.
            foreach (var item in procesoPasos.OrderBy(x => x.ORDEN))
            {
                decimal? codProcesoNovedad = null;
                decimal? codEstadoPaso = null;
                // Only the first stored row for a step is used if the request passed through it
                // more than once.
                var procesoNovedadInformacion = procesoNovedades.FirstOrDefault(x => x.CODPROCESOPASO == item.CODPROCESOPASO);
                if (procesoNovedadInformacion != null)
                {
                    codProcesoNovedad = procesoNovedadInformacion.CODPROCESONOVEDAD;
                    codEstadoPaso = procesoNovedadInformacion.CODESTADOPASO;
                }

                // Existe is true only when a stored row supplied a state. For example, with steps
                // A and B and a row only for A in state 51, A shows Existe true with state 51, and
                // B shows Existe false with a null code and a null state.
                procesoPasosMD.Add(new ProcesoPasoMD
                {
                    CodProcesoPaso = item.CODPROCESOPASO,
                    ProcesoPaso = item.PROCESOPASO,
                    Descripcion = item.DESCRIPCION,
                    CodResponsable = item.CODRESPONSABLE,
                    Rol = item.ROL,
                    Usuario = item.USUARIO,
                    CodTipoPaso = item.CODTIPOPASO,
                    UrlPaso = item.URLPASO,
                    Existe = codEstadoPaso != null,
                    CodProcesoNovedad = codProcesoNovedad,
                    CodEstadoPaso = codEstadoPaso
                });
            }

            procesoNovedad.ProcesoPasos = procesoPasosMD;
            return procesoNovedad;
        }

        /// <summary>
        /// Metodo que selecciona el proceso de novedad
        /// </summary>
        /// <param name="codNovedad">Codigo de la novedad</param>
        /// <returns>Retorna el modelo del proceso novedad</returns>
        public List<ProcesoNovedad_MFM> SeleccionarProcesoNovedad(decimal codNovedad)
        {
            // Returns every step row stored for the request, in the order the data layer gives
            // them.
            return _cotizanteBD.SeleccionarProcesoNovedad(codNovedad);
        }        

        /// <summary>
        /// Cargue de la novedad del cotizante 
        /// </summary>
        /// <param name="codProcesoNovedad">Codigo proceso Novedad.</param>
        /// <returns></returns>
        public NovedadViewModel CargarCotizante(decimal codProcesoNovedad, string numeroDocumento, decimal codTipoDocumento)
        {
            // Prepares an editable form, prefilled from the stored affiliate, for the request step
            // given by codProcesoNovedad.
            var novedadCotizanteViewModel = new NovedadViewModel();
            novedadCotizanteViewModel.ESEDITAR = true;
            using (AfiliadoPrc AfiliadoPrc = new AfiliadoPrc(Motor))
            {
                // The affiliate is looked up by document type and number, not by the request, and
                // the method throws if none exists.
                var datosAfiliado = AfiliadoPrc.Seleccionar(codTipoDocumento, numeroDocumento);
                if (datosAfiliado == null)
                    throw new System.ApplicationException("No existe el afiliado con el número de documento " + numeroDocumento + ".");
                novedadCotizanteViewModel.TIPODOCUMENTO = datosAfiliado.CODTIPODOCUMENTO;
                novedadCotizanteViewModel.NUMERODOCUMENTO = datosAfiliado.NUMERODOCUMENTO;
                // Missing values fall back to defaults: DateTime.MinValue for the birth date, 0
                // for codes, 4 for the disability type and 1 for the disability grade.
                novedadCotizanteViewModel.FECHANACIMIENTO = datosAfiliado.FECHANACIMIENTO.HasValue ? datosAfiliado.FECHANACIMIENTO.Value : DateTime.MinValue;
                novedadCotizanteViewModel.CODSEXO = datosAfiliado.CODSEXO;
                novedadCotizanteViewModel.CODPARENTESCO = datosAfiliado.CODPARENTESCO.HasValue ? datosAfiliado.CODPARENTESCO.Value : 0;
                novedadCotizanteViewModel.CODCIUDADNACIMIENTO = datosAfiliado.CODCIUDADNACIMIENTO.HasValue ? datosAfiliado.CODCIUDADNACIMIENTO.Value : 0;
                novedadCotizanteViewModel.TELEFONO = datosAfiliado.TELEFONO;
                novedadCotizanteViewModel.CELULAR = datosAfiliado.CELULAR;
                novedadCotizanteViewModel.DIRECCIONCOMPLETA = datosAfiliado.DIRECCION;
                novedadCotizanteViewModel.GRUPOSANGUINEO = datosAfiliado.GRUPOSANGUINEO;                
                novedadCotizanteViewModel.CODCIUDADRESIDENCIA = datosAfiliado.CODCIUDADRESIDENCIA.HasValue ? datosAfiliado.CODCIUDADRESIDENCIA.Value : 0;
                novedadCotizanteViewModel.NOMBRE1 = datosAfiliado.NOMBRE1;
                novedadCotizanteViewModel.NOMBRE2 = datosAfiliado.NOMBRE2;
                novedadCotizanteViewModel.APELLIDO1 = datosAfiliado.APELLIDO1;
                novedadCotizanteViewModel.APELLIDO2 = datosAfiliado.APELLIDO2;
                novedadCotizanteViewModel.ESTADOCIVIL = datosAfiliado.CODESTADOCIVIL.HasValue ? datosAfiliado.CODESTADOCIVIL.Value : 0;
                novedadCotizanteViewModel.EMAIL = datosAfiliado.EMAIL;
                novedadCotizanteViewModel.CODENTIDAD = datosAfiliado.CODENTIDAD;
                // The confirmation email is prefilled with the stored email, so the equality check
                // in ValidarInsertarNovedad passes unless the user changes one of the two fields.
                novedadCotizanteViewModel.VERIFICAEMAIL = datosAfiliado.EMAIL;
                novedadCotizanteViewModel.CODTIPODISCAPACIDAD = datosAfiliado.CODTIPODISCAPACIDAD.HasValue ? datosAfiliado.CODTIPODISCAPACIDAD.Value : 4;
                novedadCotizanteViewModel.CODGRADODISCAPACIDAD = datosAfiliado.CODGRADODISCAPACIDAD.HasValue ? datosAfiliado.CODGRADODISCAPACIDAD.Value : 1;
                // Empty middle parts stay as empty strings between the separating spaces. For
                // example, N1, null, A1 and null give "N1  A1 ", with a double space and a
                // trailing space.
                novedadCotizanteViewModel.NOMBREEMPLEADO = novedadCotizanteViewModel.NOMBRE1 + " " + (!string.IsNullOrEmpty(novedadCotizanteViewModel.NOMBRE2) ? novedadCotizanteViewModel.NOMBRE2 : string.Empty) + " " + novedadCotizanteViewModel.APELLIDO1 + " " + (!string.IsNullOrEmpty(novedadCotizanteViewModel.APELLIDO2) ? novedadCotizanteViewModel.APELLIDO2 : string.Empty);
                novedadCotizanteViewModel.CODTIPOAFILIADO = datosAfiliado.CODTIPOAFILIADO;
            }

            using (ProcesoNovedadPrc procesoNovedadPrc = new ProcesoNovedadPrc(Motor))
            {
                // The step row gives the request code. The three texts below are read from
                // MENSAJE_TPE by their message codes.
                var procesoNovedad = procesoNovedadPrc.Seleccionar(codProcesoNovedad);
                novedadCotizanteViewModel.CODNOVEDAD = procesoNovedad.CODNOVEDAD;
                novedadCotizanteViewModel.CODPROCESONOVEDAD = codProcesoNovedad;
                novedadCotizanteViewModel.DECLAROTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIDEC"), "Configurar mensaje").ToString();
                novedadCotizanteViewModel.AUTORIZATEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIAUT"), "Configurar mensaje").ToString();
                novedadCotizanteViewModel.ESCERTIFICADODISCAPACIDADTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("ESCERDIS"), "Configurar mensaje").ToString();
            }
            return novedadCotizanteViewModel;
        }

        /// <summary>
        /// Sends a completed request to an external service and stores its answer on the request.
        /// It throws when the type has no matching endpoint, the service reports an error, or the
        /// service rejects the data.
        /// </summary>
        public async Task InteroperabilidadNovedad(NovedadViewModel novedad, decimal codTipoNovedad)
        {
            string hosvitalUrlLogin;
            string hosvitalUriLogin;
            string hosvitalUrl;
            string hosvitalUriActualizacionDatos;
            string hosvitalUriRetiroReintegro;
            CredencialesHosvital credencialesHosvital;
            PollyConfig pollyConfig;
            // Only the configuration reading is wrapped, so any failure there surfaces as one
            // ApplicationException with the original message appended.
            try
            {
                hosvitalUrlLogin = ConfigurationManager.AppSettings["HosvitalUrlLogin"];
                hosvitalUriLogin = ConfigurationManager.AppSettings["HosvitalUriLogin"];
                hosvitalUrl = ConfigurationManager.AppSettings["HosvitalUrl"];
                hosvitalUriActualizacionDatos = ConfigurationManager.AppSettings["HosvitalUriActualizacionDatos"];
                hosvitalUriRetiroReintegro = ConfigurationManager.AppSettings["HosvitalUriRetiroReintegro"];

                credencialesHosvital = new CredencialesHosvital
                {
                    AppId = ConfigurationManager.AppSettings["HosvitalAppId"],
                    SecretId = ConfigurationManager.AppSettings["HosvitalSecretId"]
                };

                // Convert.ToInt32 returns 0 for a missing key and throws FormatException for
                // non-numeric text, which the catch below wraps.
                pollyConfig = new PollyConfig
                {
                    IntentosMaximos = Convert.ToInt32(ConfigurationManager.AppSettings["IntentosMaximos"]),
                    TiempoEspera = Convert.ToInt32(ConfigurationManager.AppSettings["TiempoEsperaPolly"])
                };
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error configurando el llamado a servicios GALBEDEX. " + ex.Message);
            }

            var ejecutoAPI = false;
            var respuestaSolicitud = new PP.Proceso.RespuestaCliente<object>();
            ClienteHttpAutenticacion clienteAutenticacion = new ClienteHttpAutenticacion(hosvitalUrlLogin, pollyConfig);
            // The login runs before the request type is checked, so an unsupported type still
            // performs a login before it throws.
            var respuestaComunicacion = await clienteAutenticacion.IniciarSesion(credencialesHosvital, hosvitalUriLogin);
            // The token returned by the login is passed to the endpoint call below as the
            // AuthToken parameter.
            Dictionary<string, string> parametros = new Dictionary<string, string>
            {
                { "AuthToken", respuestaComunicacion.Result }
            };
            // Translates local codes into the codes the external service expects, using named
            // alias groups.
            EvbeLio.PP.Proceso.AliasNumeroDetPrc aliasNumeroDetPrc = new EvbeLio.PP.Proceso.AliasNumeroDetPrc(Motor);
            switch (codTipoNovedad)
            {
                // Type 201 sends the basic-data update built from the whole view model.
                case 201m:
                    ClienteHosvitalActualizarDatos clienteActualizacion = new ClienteHosvitalActualizarDatos(hosvitalUrl, pollyConfig, "");
                    var actualizaiconDatos = ActualizarDatosBasicos.AgregarBeneficiarioNovedad(novedad, aliasNumeroDetPrc);
                    respuestaSolicitud = await clienteActualizacion.ActualizarDatosBasicos(actualizaiconDatos, hosvitalUriActualizacionDatos, parametros);
                    ejecutoAPI = true;
                    // Request and response are logged whether the call succeeded or not. int.Parse
                    // requires CODNOVEDAD to print as a whole number.
                    var jsonReq = JsonConvert.SerializeObject(actualizaiconDatos);
                    var jsonResp = JsonConvert.SerializeObject(respuestaSolicitud);
                    var logService = _logHosvitalDB.LogService(int.Parse(novedad.CODNOVEDAD.ToString()), jsonReq, jsonResp);
                    _logHosvitalDB.GuardarLog(logService);
                    break;
                // Type 24 sends the withdrawal/reinstatement payload, assembled from translated
                // codes.
                case 24m:
                    ClienteHosvitalRetiroReintegro clienteRetiroReintegro = new ClienteHosvitalRetiroReintegro(hosvitalUrl, pollyConfig, "");
                    string NoveltyCode = aliasNumeroDetPrc.Homologar("HOSVCONFIG", codTipoNovedad.ToString());
                    string DocumentType = aliasNumeroDetPrc.Homologar("HOSTIPDOC", novedad.TIPODOCUMENTO.ToString());
                    string DocumentNumber = novedad.NUMERODOCUMENTO.ToString();
                    // The date sent is today's local date as day/month/year text, not a date taken
                    // from the request.
                    string DateNovelty = DateTime.Now.ToString("dd/MM/yyyy");
                    // When no withdrawal reason is set, reason 1 is translated instead. For
                    // example, a null CODMOTIVORETIRO sends the alias mapped to "1".
                    var codretiro = novedad.CODMOTIVORETIRO.HasValue == true ? novedad.CODMOTIVORETIRO : 1;
                    string RetirementCause = aliasNumeroDetPrc.Homologar("HOSVCAUSARETHOM", codretiro.ToString());
                    var retiroReintegro = NovedadRetiroReintegro.AgregarRetiroReintegro(NoveltyCode, DocumentType, DocumentNumber, DateNovelty, RetirementCause);

                    respuestaSolicitud = await clienteRetiroReintegro.NovedadRetiroReintegro(retiroReintegro, hosvitalUriRetiroReintegro, parametros);
                    ejecutoAPI = true;
                    jsonReq = JsonConvert.SerializeObject(retiroReintegro);
                    jsonResp = JsonConvert.SerializeObject(respuestaSolicitud);
                    logService = _logHosvitalDB.LogService(int.Parse(novedad.CODNOVEDAD.ToString()), jsonReq, jsonResp);
                    _logHosvitalDB.GuardarLog(logService);
                    break;
            }

            // Any other request type leaves ejecutoAPI false and is rejected here, after the login
            // has already run.
            if (!ejecutoAPI)
                throw new ApplicationException("No existe un servicio de HOSVITAL que soporte este tipo de novedad");

            // A transport-level success still needs the first item of the returned list to have
            // Status true. That item is saved on the request before the check, so a rejection is
            // recorded as well.
            if (respuestaSolicitud.IsSucessfull && respuestaSolicitud.IsError == false)
            {
                var resultado = JsonConvert.DeserializeObject<List<RespuestaNovedad>>(respuestaSolicitud.Result.ToString());
                _cotizanteBD.ActualizarRespuestaHosvital(novedad.CODNOVEDAD, JsonConvert.SerializeObject(resultado.FirstOrDefault()));
                if (resultado.FirstOrDefault().Status == false)
                    throw new ApplicationException("Error datos: " + resultado.FirstOrDefault().ErrorMessages.FirstOrDefault());
            }
            else
            {
                // On a failed call the error text replaces the stored answer, and the method
                // throws so the caller stops.
                _cotizanteBD.ActualizarRespuestaHosvital(novedad.CODNOVEDAD, respuestaSolicitud.ErrorMessage);
                throw new ApplicationException("Error servicio: " + respuestaSolicitud.ErrorMessage);
            }
        }

        /// <summary>
        /// Maps the submitted form onto an affiliate record for the step transaction. The affiliate
        /// type is fixed at 1, the reference affiliate is explicitly null, the affiliation date is
        /// now, and a null entity becomes 0. Names keep their original case here.
        /// </summary>
        private Afiliado_MFM ObtenerAfiliadoXNovedad(NovedadViewModel novedadCotizante)
        {
            Afiliado_MFM x = new Afiliado_MFM();
            x.CODTIPOAFILIADO = 1;
            x.CODTIPODOCUMENTO = novedadCotizante.TIPODOCUMENTO;
            x.NUMERODOCUMENTO = novedadCotizante.NUMERODOCUMENTO;
            x.FECHANACIMIENTO = new DateTime?(novedadCotizante.FECHANACIMIENTO);
            x.CODCIUDADNACIMIENTO = new Decimal?(novedadCotizante.CODCIUDADNACIMIENTO);
            x.CODPARENTESCO = new Decimal?(novedadCotizante.CODPARENTESCO);
            x.TELEFONO = novedadCotizante.TELEFONO;
            x.CELULAR = novedadCotizante.CELULAR;
            x.DIRECCION = novedadCotizante.DIRECCIONCOMPLETA;
            x.GRUPOSANGUINEO = novedadCotizante.GRUPOSANGUINEO;
            x.CODCIUDADRESIDENCIA = new Decimal?(novedadCotizante.CODCIUDADRESIDENCIA);
            x.EMAIL = novedadCotizante.EMAIL;
            x.NOMBRE1 = novedadCotizante.NOMBRE1;
            x.NOMBRE2 = novedadCotizante.NOMBRE2;
            x.APELLIDO1 = novedadCotizante.APELLIDO1;
            x.APELLIDO2 = novedadCotizante.APELLIDO2;
            x.CODESTADOCIVIL = new Decimal?(novedadCotizante.ESTADOCIVIL);
            x.CODSEXO = novedadCotizante.CODSEXO;
            x.CODTIPODISCAPACIDAD = new Decimal?(novedadCotizante.CODTIPODISCAPACIDAD);
            x.CODGRADODISCAPACIDAD = new Decimal?(novedadCotizante.CODGRADODISCAPACIDAD);
            x.CODAFILIADOREF = new Decimal?();
            x.FECHAAFILIACION = new DateTime?(DateTime.Now);
            x.CODENTIDAD = novedadCotizante.CODENTIDAD.GetValueOrDefault();
            return x;
        }
        /// <summary>
        /// Metodo que registra la novedad de cotizante de GALBEDEX
        /// </summary>
        /// <param name="novedadViewModel"></param>
        /// <exception cref="ApplicationException"></exception>
        public void NovedadCotizante(NovedadViewModel novedadViewModel)
        {
            // Runs in this order: general validation, then a check of both cities, then building
            // the address and the request. Any failure throws before anything is written.
            ValidarInsertarNovedad(novedadViewModel); // Validaciones generales
            ValidarCiudad(novedadViewModel.CODCIUDADNACIMIENTO);
            ValidarCiudad(novedadViewModel.CODCIUDADRESIDENCIA);
            // Copies the structured address parts one by one. The free-text address goes
            // separately into DIRECCION on the request.
            Direccion_MTH x = new Direccion_MTH
            {
                CODLETRAPREFIJO = novedadViewModel.DIRECCION.CODLETRAPREFIJO,
                CODLETRASUFIJO = novedadViewModel.DIRECCION.CODLETRASUFIJO,
                CODLETRAVIAPRINCIPAL = novedadViewModel.DIRECCION.CODLETRAVIAPRINCIPAL,
                CODLETRAVIASECUNDARIA = novedadViewModel.DIRECCION.CODLETRAVIASECUNDARIA,
                CODORIENTACIONVIAPRINCIPAL = novedadViewModel.DIRECCION.CODORIENTACIONVIAPRINCIPAL,
                CODORIENTACIONVIASECUNDARIA = novedadViewModel.DIRECCION.CODORIENTACIONVIASECUNDARIA,
                CODPREFIJO = novedadViewModel.DIRECCION.CODPREFIJO,
                CODSUFIJO = novedadViewModel.DIRECCION.CODSUFIJO,
                CODTIPOVIAPRINCIPAL = novedadViewModel.DIRECCION.CODTIPOVIAPRINCIPAL,
                COMPLEMENTO = novedadViewModel.DIRECCION.COMPLEMENTO,
                NUMPLACA = novedadViewModel.DIRECCION.NUMPLACA,
                NUMVIAPRINCIPAL = novedadViewModel.DIRECCION.NUMVIAPRINCIPAL,
                NUMVIASECUNDARIA = novedadViewModel.DIRECCION.NUMVIASECUNDARIA
            };
            using (NovedadPrc novedadPrc = new NovedadPrc(Motor))
            {
                Novedad_MFM y = new Novedad_MFM();
                y.CODNOVEDAD = novedadViewModel.CODNOVEDAD;
                // Boolean flags are stored as text: "1"/"0" for a document change and "S"/"N" for
                // the disability certificate below.
                y.CAMBIODOCUMENTO = novedadViewModel.CAMBIODOCUMENTO ? "1" : "0";
                y.NUEVOCODTIPODOCUMENTO = novedadViewModel.NUEVOTIPODOCUMENTO;
                y.NUEVONUMERODOCUMENTO = novedadViewModel.NUEVONUMERODOCUMENTO;
                y.CODTIPODOCUMENTO = novedadViewModel.TIPODOCUMENTO;
                y.NUMERODOCUMENTO = novedadViewModel.NUMERODOCUMENTO;
                y.FECHANACIMIENTO = new DateTime?(novedadViewModel.FECHANACIMIENTO);
                y.CODCIUDADNACIMIENTO = new Decimal?(novedadViewModel.CODCIUDADNACIMIENTO);
                y.CODPARENTESCO = new Decimal?(novedadViewModel.CODPARENTESCO);
                y.TELEFONO = novedadViewModel.TELEFONO;
                y.CELULAR = novedadViewModel.CELULAR;
                y.DIRECCION = novedadViewModel.DIRECCIONCOMPLETA;
                y.GRUPOSANGUINEO = novedadViewModel.GRUPOSANGUINEO;
                y.CODCIUDADRESIDENCIA = new Decimal?(novedadViewModel.CODCIUDADRESIDENCIA);
                y.EMAIL = novedadViewModel.EMAIL;
                // Names are upper-cased with the invariant culture. The optional second name and
                // surname stay null when absent.
                y.NOMBRE1 = novedadViewModel.NOMBRE1.ToUpperInvariant();
                y.NOMBRE2 = novedadViewModel.NOMBRE2?.ToUpperInvariant();
                y.APELLIDO1 = novedadViewModel.APELLIDO1.ToUpperInvariant();
                y.APELLIDO2 = novedadViewModel.APELLIDO2?.ToUpperInvariant();
                y.CODESTADOCIVIL = new Decimal?(novedadViewModel.ESTADOCIVIL);
                y.CODSEXO = novedadViewModel.CODSEXO;
                y.CODTIPODISCAPACIDAD = new Decimal?(novedadViewModel.CODTIPODISCAPACIDAD);
                y.CODGRADODISCAPACIDAD = new Decimal?(novedadViewModel.CODGRADODISCAPACIDAD);
                y.FALLOJUDICIAL = novedadViewModel.FALLOJUDICIAL;
                y.NUMEROFALLO = novedadViewModel.NUMEROFALLO;
                y.FECHAFALLO = novedadViewModel.FECHAFALLO;
                y.CODTERCERO = novedadViewModel.CODTERCERO;
                y.FECHAINICIAL = novedadViewModel.FECHAINICIAL;
                y.FECHAFINAL = novedadViewModel.FECHAFINAL;
                y.CODTIPOFALLO = novedadViewModel.CODTIPOFALLO;
                y.ESCERTIFICADODISCAPACIDAD = novedadViewModel.ESCERTIFICADODISCAPACIDAD ? "S" : "N";
                y.FECHAEFECTIVARETIRO = novedadViewModel.FECHAEFECTIVARETIRO;
                y.CODMOTIVORETIROBENEFICIARIO = novedadViewModel.CODMOTIVORETIRO;
                // Value throws if the form carries no entity.
                y.CODENTIDAD = novedadViewModel.CODENTIDAD.Value;
                // The employee recorded on the request is the signed-in user from the engine's
                // certificate, not the employee who opened the request.
                y.CODEMPLEADO = new Decimal?(Convert.ToDecimal(Motor.Certificado.Usuario));
                y.FECHARESPUESTA = new DateTime?(DateTime.Now);
                // Configuration 6380 set to "S" sends the data to the external service before
                // anything is saved locally. A failure there throws and skips the transaction
                // below.
                var valor = Motor.LeerConfiguracion(6380, "N");
                if (valor == "S")
                {
                    using (new EvbeLio.PP.Proceso.NovedadGalbedexPrc(Motor))
                    {
                        // The call is forced to type 201 whatever the request's own type is, and
                        // it blocks until the service answers.
                        Task.Run(async () =>
                        {
                            await InteroperabilidadNovedad(novedadViewModel, 201m);
                        }).GetAwaiter().GetResult();
                    }
                }

                Afiliado_MFM afiliado = ObtenerAfiliadoXNovedad(novedadViewModel);
                // The step is reported as done so that TransaccionSiguientePaso can pick the
                // action configured for that outcome.
                TransaccionSiguientePaso(y.CODNOVEDAD, novedadViewModel.CODPROCESONOVEDAD, EnumEstadoPasoCotizante.Realizado, y, afiliado, x);
            }
        }        


        /// <summary>
        /// Metodo que realiza toda la lógica del siguiente paso
        /// </summary>
        /// <param name="codNovedad">Código de la novedad</param>
        /// <param name="codProcesoNovedad">Código del pasao actual</param>
        /// <param name="estadoPaso">Estado del paso actual</param>
        /// <param name="novedad">Datos principilaes de la novedad</param>
        /// <param name="afiliado">Datos principales del afiliado</param>
        /// <param name="direccionEmpleado">Datos de la direccion del empleado</param>
        /// <param name="respuestaHosvital">Respuesta de la consulta del afiliado</param>
        public void TransaccionSiguientePaso(decimal codNovedad, decimal codProcesoNovedad, EnumEstadoPasoCotizante estadoPaso, Novedad_MFM novedad, Afiliado_MFM afiliado = null, Direccion_MTH direccionEmpleado = null, RespuestaConsultaAfiliado respuestaHosvital = null)
        {
            // Looks up the action configured for the current step and its outcome. If that action
            // names a next step, a new step row is created with step state 50 and the request
            // state becomes 202. Otherwise no row is created and the request state is passed as
            // null. The current step is always closed with 51, whatever estadoPaso holds.
            using (ProcesoNovedadPrc procesoNovedadPrc = new ProcesoNovedadPrc(Motor))
            {
                ProcesoNovedad_MFM procesoNovedadNuevo = null;
                // The enum's numeric value is the outcome code used to look up the configured
                // action for the current step.
                var codEstadoPasoRealizado = (decimal)estadoPaso;
                var procesoNovedad = procesoNovedadPrc.Seleccionar(codProcesoNovedad);
                var procesoAccionAutorizacion = procesoNovedadPrc.SeleccionarProcesoAccion(procesoNovedad.CODPROCESOPASO, codEstadoPasoRealizado);
                decimal? codEstadoNovedad = null;
                if (procesoAccionAutorizacion != null && procesoAccionAutorizacion.CODPROCESOPASOSIGUIENTE != null)
                {
                    codEstadoNovedad = 202;
                    procesoNovedadNuevo = new ProcesoNovedad_MFM
                    {
                        CODNOVEDAD = codNovedad,
                        CODPROCESOPASO = procesoAccionAutorizacion.CODPROCESOPASOSIGUIENTE.Value,
                        CODESTADOPASO = 50
                    };
                }
                _cotizanteBD.TransaccionSiguientePaso(codProcesoNovedad, 51, procesoNovedadNuevo, novedad, codEstadoNovedad, afiliado, direccionEmpleado, respuestaHosvital);
            }
        }

        /// <summary>
        /// Rejects document type 0 and duplicate in-progress requests for the same beneficiary. For
        /// type 201 it also checks residence city, mobile number and email.
        /// </summary>
        private void ValidarInsertarNovedad(NovedadViewModel novedadViewModel)
        {
            if (novedadViewModel.TIPODOCUMENTO ==0)
                throw new ApplicationException("El tipo de documento no es válido");
            using (NovedadPrc novedadPrc = new NovedadPrc(Motor))
            {
                var novedad = novedadPrc.Seleccionar(novedadViewModel.CODNOVEDAD);

                // Value throws if the stored request has no employee.
                var novedadActual = novedadPrc.SeleccionarXEmpleado(novedad.CODEMPLEADO.Value);

                // A duplicate is another request of this employee with the same type, document
                // type and number, and request state 1.
                if (novedadActual != null
                && novedadActual.Any(x => x.CODTIPONOVEDAD == novedad.CODTIPONOVEDAD && x.CODTIPODOCUMENTO == novedadViewModel.TIPODOCUMENTO && x.NUMERODOCUMENTO == novedadViewModel.NUMERODOCUMENTO && x.CODESTADONOVEDAD == 1))
                {
                    throw new ApplicationException("Ya está en proceso una novedad similar para el mismo beneficiario");
                }

                if (novedad.CODTIPONOVEDAD == 201)
                {

                    if (novedadViewModel.CODCIUDADRESIDENCIA == 0)
                        throw new ApplicationException("Ciudad de residencia no válida.");

                    // Length counts characters, so a 10-character value passes even if it is not
                    // all digits.
                    if (novedadViewModel.CELULAR.Length != 10)
                        throw new ApplicationException("El campo celular debe tener 10 dígitos exactos");

                    // The match is a case-sensitive substring search on the country returned for
                    // the city.
                    if(!novedadPrc.TraerPaisXCiudad(novedadViewModel.CODCIUDADRESIDENCIA).Contains("COLOMBIA"))
                        throw new ApplicationException("La Ciudad de Residencia debe pertenecer al territorio Colombiano");

                    // The comparison is exact and case-sensitive, so addresses differing only in
                    // letter case are rejected.
                    if (novedadViewModel.EMAIL != novedadViewModel.VERIFICAEMAIL)
                    {
                        throw new ApplicationException("Los campos Correo y Confirmación Correo deben ser iguales");
                    }
                }
            }
        }

        /// <summary>
        /// The city is valid when the lookup returns a non-empty string. Null or empty throws, and
        /// a code of 0 is checked like any other code.
        /// </summary>
        private void ValidarCiudad(decimal codCiudad)
        {
            ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor);

            var esCiudadValida = clasesGeneralesPrc.ValidarCiudadExt(codCiudad.ToString());

            if (string.IsNullOrEmpty(esCiudadValida))
            {
                throw new ApplicationException("Ciudad no válida.");
            }
        }
    }
}
