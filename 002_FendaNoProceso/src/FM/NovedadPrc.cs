/*
 * Moves beneficiary change requests (novedades) through loading, filtering, saving and workflow
 * steps, choosing per entity between a remote API, a pensioners database whose connection comes
 * from configuration, and the default NovedadBD. Approving a request first calls an external
 * service through typed HTTP clients after a login, logs the JSON request and response, and stores
 * the reply; a failure there throws before the workflow advances. TransaccionSiguientePaso then
 * records the step outcome, inserts the next configured step, re-reads the request and may notify
 * the employee in the app and by email. When configuration allows, the approved data goes to
 * AfiliadoMPPrc together with EditarAfiliado or ActualizarProteccionLaboral as the local write.
 * Most methods take an optional NovedadBD and fall back to the instance made in the constructor,
 * so the same logic runs against whichever database owns the entity.
 */
using FendaNo.BD;
using FendaNo.BD.Contexto;
using FendaNo.BD.FM;
using FendaNo.Comun;
using FendaNo.Comun.Enums;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.Alerta;
using FendaNo.Modelo.Email;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.Particular.FM;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.Alerta;
using FendaNo.Proceso.ClienteHttp;
using FendaNo.Proceso.ClienteHttp.ApiDorlenex;
using FendaNo.Proceso.ClienteHttp.Hosvital;
using FendaNo.Proceso.ClienteHttp.Hosvital.Modelos;
using FendaNo.Proceso.ClienteHttp.Hosvital.Servicios;
using FendaNo.Proceso.Email;
using FendaNo.Proceso.Particular;
using FendaNo.Proceso.Particular.FM;
using FendaNo.Proceso.PE;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static FendaNo.BD.BaseBD;
using LogServiceHosvitalBD = FendaNo.BD.FM.NovedadBD;

namespace FendaNo.Proceso.FM
{
    /// <summary>
    /// Motor comes from BasePrc; each collaborator below is built from that same Motor, so they
    /// share its user and settings.
    /// </summary>
    public class NovedadPrc : BasePrc
    {
        /// <summary>
        /// Default data access for requests; every method whose optional NovedadBD argument is null
        /// uses it, and GuardarNovedadCotizanteProt runs its transaction on it.
        /// </summary>
        private readonly NovedadBD _novedadBD;
        private readonly NovedadDocumentoPrc _novedadDocumentoPrc;
        /// <summary>
        /// Taken once from Motor settings; holds the login and service URLs, credentials, paths and
        /// PollyConfig that InteroperabilidadNovedad hands to each HTTP client.
        /// </summary>
        private readonly ClienteHttpConfig _clienteHttpConfig;
        /// <summary>
        /// Passed to every payload builder in InteroperabilidadNovedad along with the view model.
        /// </summary>
        private AliasNumeroDetPrc _aliasNumeroDetPrc;
        private LogServiceHosvitalBD _logServiceHosvital;
        private readonly FMContexto _FMContexto;

        /// <summary>
        /// Only wires collaborators from the given Motor; nothing is read from a database or the
        /// network here.
        /// </summary>
        public NovedadPrc(Motor motor) : base(motor)
        {
            _novedadBD = new NovedadBD(motor);
            _novedadDocumentoPrc = new NovedadDocumentoPrc(motor);
            _clienteHttpConfig = motor.Settings.ClienteHttpConfig;
            _aliasNumeroDetPrc = new AliasNumeroDetPrc(motor);
            _FMContexto = motor.FMContexto;
            _logServiceHosvital = new LogServiceHosvitalBD(motor);
        }

        public async Task<Novedad_MFM> SeleccionarAsync(decimal codNovedad, NovedadBD novedadBD = null)
        {
            // Null means the default database; callers pass a pensioners NovedadBD to read from
            // that store instead.
            if (novedadBD == null)
                novedadBD = _novedadBD;
            return await novedadBD.SeleccionarAsync(codNovedad);
        }

        public async Task<List<NovedadXEstado_M>> ObtenerNovedadXEstadoAsync()
        {
            // Straight pass-through to the default database, with no entity routing or API check.
            return await _novedadBD.ObtenerNovedadXEstadoAsync();
        }

        public async Task<List<NovedadBeneficiarioFiltroItem>> CargarFiltroApiAsync(NovedadBeneficiarioViewModel filtro)
        {
            // Always overwrites the assigned user with the current user, unlike CargarFiltroAsync,
            // which only fills it when blank, so any user set by the caller is ignored here.
            filtro.USUARIOASIGNADO = Motor.Usuario;
            List<NovedadBeneficiarioFiltroItem> resultadoApi = null;
            List<NovedadBeneficiarioFiltroItem> filtroNovedadPen = null;

            // UsarApiFiltro(true) is true as soon as any entity in the entity list has USARAPI
            // "S"; the remote API is then queried with the whole filter, not per entity.
            bool usarApi = await UsarApiFiltro(true);
            if (usarApi)
            {
                resultadoApi = await ClienteApiDorlenex.ConsumirApiConfigurada<List<NovedadBeneficiarioFiltroItem>, NovedadBeneficiarioViewModel>(
                    MetodosHttpEnum.Post, filtro, Motor, 
                    Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APINOV_FILBEN");
            }

            // ENTPENFOMG holds a connection code, not an entity code, so the pensioners database
            // is resolved with ObtenerCadenaConexionXConexion; when it is blank this source is
            // skipped.
            string codConexionPens = Motor.LeerConfiguracion2("ENTPENFOMG", "");
            if (!string.IsNullOrWhiteSpace(codConexionPens))
            {
                string cadenaConexionPensionados = Conexion.ObtenerCadenaConexionXConexion(Motor, codConexionPens);
                NovedadBD bd = new NovedadBD(Motor, cadenaConexionPensionados);
                filtroNovedadPen = await bd.CargarFiltroAsync(filtro, filtro.USUARIOASIGNADO);
            }

            // The default database is always queried and its list becomes FiltroLista, so the API
            // and pensioners results are appended to that same list rather than to a copy.
            List<NovedadBeneficiarioFiltroItem> filtroNovedad = await _novedadBD.CargarFiltroAsync(filtro, filtro.USUARIOASIGNADO);
            filtro.FiltroLista = filtroNovedad;

            if (resultadoApi != null && resultadoApi.Any()) filtro.FiltroLista.AddRange(resultadoApi);
            if (filtroNovedadPen != null && filtroNovedadPen.Any()) filtro.FiltroLista.AddRange(filtroNovedadPen);
            // Rows with FalloJudicial "S" sort first, then each group by FechaSolicitud ascending;
            // e.g. (N, Jan 5), (S, Mar 1), (N, Jan 2) come out as (S, Mar 1), (N, Jan 2), (N, Jan
            // 5). An empty list is returned as is.
            if (filtro.FiltroLista.Count != 0)
            {
              
           return filtro.FiltroLista
                .OrderBy(x => x.FalloJudicial == "S" ? 1 : 2)
                .ThenBy(x => x.FechaSolicitud)
                .ToList();
            }
           
            return filtro.FiltroLista;
        }

        public async Task<List<NovedadBeneficiarioFiltroItem>> CargarFiltroAsync(NovedadBeneficiarioViewModel filtro)
        {
            // Keeps a user the caller already set and only defaults to the current user when
            // blank; unlike the API variant this reads the default database alone.
            if (string.IsNullOrWhiteSpace(filtro.USUARIOASIGNADO))
                filtro.USUARIOASIGNADO = Motor.Usuario;
            return await _novedadBD.CargarFiltroAsync(filtro, filtro.USUARIOASIGNADO);
        }

        public async Task<NovedadBeneficiarioViewModel> CargarNovedadBeneficiarioApiAsync(decimal CodNovedad, decimal codEntidad)
        {
            // ENTPEN holds the pensioners entity code; a blank value disables that route, and a
            // non-numeric value makes decimal.Parse throw a FormatException below.
            string codEntidadPens = Motor.LeerConfiguracion2("ENTPEN", "");

            // Routing order: remote API when the entity is marked USARAPI "S", otherwise the
            // pensioners database when codEntidad equals ENTPEN, otherwise the default database;
            // the API call passes the code in the query string.
            bool usarApi = await UsarApi(codEntidad, true);
            if (usarApi)
                return await ClienteApiDorlenex.ConsumirApiConfigurada<NovedadBeneficiarioViewModel, string>(
                    MetodosHttpEnum.Get, "", Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
                    "APIBEN_CARGNOV", cadenaConsulta: $"codNovedad={CodNovedad}");
            if (!string.IsNullOrWhiteSpace(codEntidadPens) && codEntidad == decimal.Parse(codEntidadPens))
            {
                string cadenaConexionPensionados = Conexion.ObtenerCadenaConexionXEntidad(Motor, decimal.Parse(codEntidadPens));
                NovedadBD bd = new NovedadBD(Motor, cadenaConexionPensionados);
                return await CargarNovedadBeneficiarioAsync(CodNovedad, bd);
            }
            return await CargarNovedadBeneficiarioAsync(CodNovedad);
        }

        public async Task<NovedadBeneficiarioViewModel> CargarNovedadBeneficiarioAsync(decimal CodNovedad, NovedadBD novedadBD = null)
        {

            if (novedadBD == null)
                novedadBD = _novedadBD;

            Novedad_MFM novedad = await novedadBD.SeleccionarAsync(CodNovedad);

            // A missing request is an error here, not a null result, so callers never receive an
            // empty view model.
            if (novedad == null)
                throw new ApplicationException("No existe Novedad");

            // Looks up the holder's affiliate code from the reference document number and type,
            // not from the beneficiary's own document.
            decimal codAfiliado = await novedadBD.TraerCodAfiliado(novedad.NUMERODOCUMENTOREF, novedad.CODTIPODOCUMENTOREF);

            // Stays 0 when the request has no new document type; it is used only for the type 21
            // lookup of the new contributor below.
            decimal codNuevoTipoDocumento = default;
            if (novedad.NUEVOCODTIPODOCUMENTO.HasValue)
                codNuevoTipoDocumento = novedad.NUEVOCODTIPODOCUMENTO.Value;

            // The .Value reads require kinship, birth city, disability type, residence city and
            // disability grade to be filled on the stored request, or an InvalidOperationException
            // is thrown; a null birth date passed to Convert.ToDateTime becomes DateTime.MinValue.
            NovedadBeneficiarioViewModel novedadBeneficiario = new NovedadBeneficiarioViewModel
            {
                CODNOVEDAD = CodNovedad,
                CODESTADONOVEDAD = novedad.CODESTADONOVEDAD,
                CAMBIODOCUMENTO = novedad.CAMBIODOCUMENTO,
                NUEVOTIPODOCUMENTO = novedad.NUEVOCODTIPODOCUMENTO,
                NUEVONUMERODOCUMENTO = novedad.NUEVONUMERODOCUMENTO,
                TIPODOCUMENTO = novedad.CODTIPODOCUMENTO,
                NUMERODOCUMENTO = novedad.NUMERODOCUMENTO,
                NOMBRE1 = novedad.NOMBRE1,
                NOMBRE2 = novedad.NOMBRE2,
                APELLIDO1 = novedad.APELLIDO1,
                APELLIDO2 = novedad.APELLIDO2,
                FECHANACIMIENTO = Convert.ToDateTime(novedad.FECHANACIMIENTO),
                CODPARENTESCO = novedad.CODPARENTESCO.Value,
                CODCIUDADNACIMIENTO = novedad.CODCIUDADNACIMIENTO.Value,
                GRUPOSANGUINEO = novedad.GRUPOSANGUINEO,
                CODESTADOCIVIL = novedad.CODESTADOCIVIL,
                TELEFONO = novedad.TELEFONO,
                CELULAR = novedad.CELULAR,
                CODTIPODISCAPACIDAD = novedad.CODTIPODISCAPACIDAD.Value,
                CODCIUDADRESIDENCIA = novedad.CODCIUDADRESIDENCIA.Value,
                DIRECCIONCOMPLETA = novedad.DIRECCION,
                EMAIL = novedad.EMAIL,
                CODGRADODISCAPACIDAD = novedad.CODGRADODISCAPACIDAD.Value,
                CODSEXO = novedad.CODSEXO,
                FALLOJUDICIAL = novedad.FALLOJUDICIAL,
                CODEMPLEADO = novedad.CODEMPLEADO,
                FECHASOLICITUD = novedad.FECHASOLICITUD,
                CODTIPODOCUMENTOREF = novedad.CODTIPODOCUMENTOREF.GetValueOrDefault(),
                NUMERODOCUMENTOREF = novedad.NUMERODOCUMENTOREF,
                CODAFILIADO = codAfiliado
            };

            // Same object under a second name, not a copy, so the documents and file types set
            // through it end up on novedadBeneficiario.
            NovedadBeneficiarioViewModel novedadBeneficiarioDocumento = novedadBeneficiario;
            // Documents are fetched with the request's own entity through the API-aware variant,
            // unlike CargarDocumentos, which passes no entity.
            novedadBeneficiarioDocumento.DOCUMENTO.NovedadDocumentoLista = await _novedadDocumentoPrc.SeleccionarNovedadDocumentoListaApiAsync(CodNovedad, novedad.CODENTIDAD);
            

            novedadBeneficiario.DOCUMENTO.CodEntidad = novedad.CODENTIDAD;
            novedadBeneficiario.SOLICITANTE = novedad.SOLICITANTE;
            novedadBeneficiario.CODENTIDAD = novedad.CODENTIDAD;
            novedadBeneficiario.NUMEROFALLO = novedad.NUMEROFALLO;
            novedadBeneficiario.FECHAFALLO = novedad.FECHAFALLO;
            novedadBeneficiario.CODTERCERO = novedad.CODTERCERO;
            novedadBeneficiario.CODTIPONOVEDAD = novedad.CODTIPONOVEDAD;
            novedadBeneficiario.CODMOTIVO = novedad.CODMOTIVO;
            novedadBeneficiario.MOTIVODESCRIPCION = novedad.MOTIVODESCRIPCION;
            // Only type 21 requests look up the new contributor by the new document; a document
            // with no affiliate gives null through ?., and other types get an empty string.
            novedadBeneficiario.NOMBRENUEVOCOTIZANTE = novedad.CODTIPONOVEDAD == 21 ? (await novedadBD.TraerfiliadoXDocumento(novedad.NUEVONUMERODOCUMENTO, codNuevoTipoDocumento))?.NOMBRECOMPLETO : string.Empty;
            novedadBeneficiario.NUEVOCODTIPOAFILIACION = novedad.NUEVOCODTIPOAFILIADO;
            // Only type 22 requests fill the current affiliation type, read from the beneficiary's
            // own document and turned into text; otherwise it is an empty string.
            novedadBeneficiario.CODTIPOAFILIACION = novedad.CODTIPONOVEDAD == 22 ? (await novedadBD.TraerfiliadoXDocumento(novedad.NUMERODOCUMENTO, novedad.CODTIPODOCUMENTO))?.CODTIPOAFILIADO.ToString() : string.Empty;
            novedadBeneficiario.FECHAINICIAL = novedad.FECHAINICIAL;
            novedadBeneficiario.FECHAFINAL = novedad.FECHAFINAL;
            novedadBeneficiario.CODTIPOFALLO = novedad.CODTIPOFALLO;
            novedadBeneficiario.FECHARESPUESTA = novedad.FECHARESPUESTA;

            FMListaPrc listaPrc = new FMListaPrc(this.Motor);
            // The document type list sits next to the document list in DOCUMENTO.
            novedadBeneficiarioDocumento.DOCUMENTO.TipoArchivoLista = (await listaPrc.ObtenerListaAsync<TipoDocumento_MFM>()).ToList();

            // One NovedadPPrc, built for the request's entity, serves all the catalogue lookups
            // below.
            NovedadPPrc prc = new NovedadPPrc(this.Motor, novedad.CODENTIDAD, (object)null);
            // Missing codes become 0 through GetValueOrDefault; when a lookup finds nothing, ?.
            // leaves the name null instead of throwing.
            novedadBeneficiario.LUGARNACIMIENTO = (await prc.SeleccionarCiudadAsync(novedad.CODCIUDADNACIMIENTO.GetValueOrDefault()))?.CIUDAD;
            novedadBeneficiario.LUGARRESIDENCIA = (await prc.SeleccionarCiudadAsync(novedad.CODCIUDADRESIDENCIA.GetValueOrDefault()))?.CIUDAD;
            novedadBeneficiario.NOMBREJUZGADO = (await prc.SeleccionarJuzgadoAsync(novedad.CODTERCERO.GetValueOrDefault()))?.TERCERO;
            // A stored "S" becomes true and any other value, including null, false; the
            // explanatory text comes from message key ESCERDIS with an empty default.
            novedadBeneficiario.ESCERTIFICADODISCAPACIDAD = novedad.ESCERTIFICADODISCAPACIDAD == "S";
            novedadBeneficiario.ESCERTIFICADODISCAPACIDADTEXTO = await prc.SeleccionarMensaje("ESCERDIS", "");
            novedadBeneficiario.CODMOTIVORETIRO = novedad.CODMOTIVORETIROBENEFICIARIO;
            novedadBeneficiario.FECHAEFECTIVARETIRO = novedad.FECHAEFECTIVARETIRO;
            return novedadBeneficiario;
        }

        public async Task CargarDocumentos(NovedadBeneficiarioViewModel novedadBeneficiario)
        {
            // Refreshes only the documents and file types of an already loaded model; it passes a
            // null entity to the non-API variant, so no entity routing happens here.
            novedadBeneficiario.DOCUMENTO.NovedadDocumentoLista = await _novedadDocumentoPrc.SeleccionarNovedadDocumentoListaAsync(novedadBeneficiario.CODNOVEDAD, null);

            FMListaPrc listaPrc = new FMListaPrc(Motor);
            novedadBeneficiario.DOCUMENTO.TipoArchivoLista = (await listaPrc.ObtenerListaAsync<TipoDocumento_MFM>()).ToList();
        }

        public async Task GuardarNovedadApi(NovedadBeneficiarioViewModel novedadBeneficiario, string aprobar, string negar)
        {
            // Both button values travel with the model to whichever side handles it; on the local
            // path only aprobar decides the step state.
            NovedadBeneficiarioRequest datosEnvio = new NovedadBeneficiarioRequest
            {
                NovedadBeneficiario = novedadBeneficiario,
                ValorString1 = aprobar,
                ValorString2 = negar
            };

            // Same three-way routing as the load path: API first, then the pensioners database
            // when CODENTIDAD matches ENTPEN, then the default database.
            bool usarApi = await UsarApi(novedadBeneficiario.CODENTIDAD, true);
            string codEntidadPens = Motor.LeerConfiguracion2("ENTPEN", "");
                        
            ClaseAfiliacionMultiplataforma<Afiliado_MFM> response;

            if (usarApi)
                response = await ClienteApiDorlenex.ConsumirApiConfigurada<ClaseAfiliacionMultiplataforma<Afiliado_MFM>, NovedadBeneficiarioRequest>(
                    MetodosHttpEnum.Post, datosEnvio, Motor,
                    Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APIBEN_GUARNOV");
            else if(!string.IsNullOrWhiteSpace(codEntidadPens) && decimal.Parse(codEntidadPens) == novedadBeneficiario.CODENTIDAD)
            {
                string cadenaConexionPensionados = Conexion.ObtenerCadenaConexionXEntidad(Motor, decimal.Parse(codEntidadPens));
                NovedadBD bd = new NovedadBD(Motor, cadenaConexionPensionados);
                response = await GuardarNovedad(novedadBeneficiario, aprobar, negar, bd);
            }
            else
                response = await GuardarNovedad(novedadBeneficiario, aprobar, negar);

            // From the local paths, TransaccionSiguientePaso returns a model only when
            // APAGARVERSHOSVI is "S" and the request was approved; null skips the multi-platform
            // write entirely.
            if (response != null)
            {
                //Inserta y actualiza el afiliado en EL Y API
                AfiliadoMPPrc afiliadoMP = new AfiliadoMPPrc(Motor);

                // EditarAfiliado is handed over as the local write callback, with APIBEN_EDITAFIMP
                // as the configured key for the remote write.
                await afiliadoMP.AfiliadoTFMMultiinsercion<Afiliado_MFM>(
                    Motor, EditarAfiliado, response, MetodosHttpEnum.Post, "APIBEN_EDITAFIMP");

            }
        }

        public async Task<ClaseAfiliacionMultiplataforma<Afiliado_MFM>> GuardarNovedad(NovedadBeneficiarioViewModel novedadBeneficiario, string aprobar, string negar, NovedadBD novedadBD = null)
        {

            if (novedadBD == null)
                novedadBD = _novedadBD;

            // Set only when approving a withdrawal whose effective date lies in the future; it
            // defers the external call and makes TransaccionSiguientePaso mark the request as
            // approved pending report.
            bool actualizarAEstadoAprobadoPorReportar = false;


            // el código de estado 2 es el estado cuando el afiliado es aprobado
            if (!string.IsNullOrWhiteSpace(aprobar))
            {
                // A blank affiliation type defaults to "2" before payloads are built from the
                // model.
                novedadBeneficiario.CODTIPOAFILIACION = string.IsNullOrWhiteSpace(novedadBeneficiario.CODTIPOAFILIACION) ? "2" : novedadBeneficiario.CODTIPOAFILIACION;
                // The type is read from the stored request, not from the posted model.
                var novedad = await novedadBD.SeleccionarAsync(novedadBeneficiario.CODNOVEDAD);
                var tipoNovedad = novedad.CODTIPONOVEDAD;
                // Type 2 with a future effective date defers the external call: with today the
                // 10th, a date of the 20th sets the flag and skips the service, while the 5th or
                // no date calls it now. A service failure throws here, before any step is
                // recorded.
                if (tipoNovedad == 2 && novedadBeneficiario.FECHAEFECTIVARETIRO.HasValue && novedadBeneficiario.FECHAEFECTIVARETIRO.Value > DateTime.Now)
                {
                    actualizarAEstadoAprobadoPorReportar = true;
                }
                else
                {
                    await InteroperabilidadNovedad(novedadBeneficiario, novedadBD);
                }
            }

            object objeto = null;
            string codEntidadPen = Motor.LeerConfiguracion2("ENTPEN", "");

            NovedadPPrc _novedadPPrc;
            // Pensioners requests get a NovedadPPrc built from the entity code; all others get one
            // built from the request code.
            if (!string.IsNullOrWhiteSpace(codEntidadPen) && novedadBeneficiario.CODENTIDAD == decimal.Parse(codEntidadPen))
                _novedadPPrc = new NovedadPPrc(Motor, novedadBeneficiario.CODENTIDAD, objeto);
            else
                _novedadPPrc = new NovedadPPrc(Motor, novedadBeneficiario.CODNOVEDAD);

            // Builds the affiliate record from the posted form, not from the stored request.
            Afiliado_MFM afiliado = ObtenerAfiliadoXNovedad(novedadBeneficiario);

            List<ProcesoNovedad_MFM> procesoNovedadLista = await _novedadPPrc.SeleccionarProcesoNovedadListaAsync(novedadBeneficiario.CODNOVEDAD);
            // Takes the latest step by highest CODPROCESONOVEDAD; the request must already have at
            // least one step, since its code is read below.
            ProcesoNovedad_MFM procesoNovedad = procesoNovedadLista.OrderBy(x => x.CODPROCESONOVEDAD).LastOrDefault();
            // Blank aprobar gives Incompleto and any value gives Aprobado; ACCION 3 overrides both
            // with Rechazado.
            EnumEstadoPaso estadoPaso = string.IsNullOrWhiteSpace(aprobar) ? EnumEstadoPaso.Incompleto : EnumEstadoPaso.Aprobado;
            if (novedadBeneficiario.ACCION == 3)
            {
                estadoPaso = EnumEstadoPaso.Rechazado;
            }
            return await TransaccionSiguientePaso(_novedadPPrc, novedadBeneficiario, procesoNovedad.CODPROCESONOVEDAD, estadoPaso, afiliado, actualizarAEstadoAprobadoPorReportar, novedadBD, aprobar);
        }

        private async Task InteroperabilidadNovedad(NovedadBeneficiarioViewModel novedadBeneficiario, NovedadBD novedadBD = null)
        {

            if (novedadBD == null)
                novedadBD = _novedadBD;

            RespuestaCliente<object> respuestaSolicitud = new RespuestaCliente<object>();
            // The type comes from the stored request and is cast through int to the enum that
            // picks the service below.
            EnumFMTipoNovedad tipoNovedad = (EnumFMTipoNovedad)(int)novedadBD.SeleccionarAsync(novedadBeneficiario.CODNOVEDAD).Result.CODTIPONOVEDAD;
            
            // ejecutoAPI is set only by branches that call a service, so unsupported types end in
            // the exception after the switch.
            bool ejecutoAPI = false;
            bool servicioNuevo = false;

            // The login runs before the switch, even for types that then throw; its token is
            // passed to every service call as the AuthToken parameter.
            ClienteHttpAutenticacion clienteAutenticacion = new ClienteHttpAutenticacion(_clienteHttpConfig.HosvitalUrlLogin, _clienteHttpConfig.PollyConfig);
            RespuestaCliente<string> iniciarSesion = await clienteAutenticacion.IniciarSesion(_clienteHttpConfig.HosvitalCredenciales, _clienteHttpConfig.HosvitalUriLogin);
            Dictionary<string, string> parametros = new Dictionary<string, string>() { { "AuthToken", iniciarSesion.Result } };

            switch (tipoNovedad)
            {
                // Additional affiliation sends a bulk affiliation payload assembled from
                // affiliate, person and filing data, with empty employment fields.
                case EnumFMTipoNovedad.AfiliacionAdicional:
                    ClienteHosvitalAfiliacionMasiva clienteAfiliacionBeneficiario = new ClienteHosvitalAfiliacionMasiva(_clienteHttpConfig.HosvitalUrl, _clienteHttpConfig.PollyConfig, "");
                    InformacionAfiliacion afiliacionBeneficiario = InformacionAfiliacion.InstanciarInformacionAfiliacion();
                    afiliacionBeneficiario.AffiliateData = InformacionAfiliacion.AgregarAffiliateData(novedadBeneficiario, _aliasNumeroDetPrc);
                    afiliacionBeneficiario.PersonData = InformacionAfiliacion.AgregarPersonData(novedadBeneficiario, _aliasNumeroDetPrc);
                    afiliacionBeneficiario.FilingData = InformacionAfiliacion.AgregarFilingData();
                    afiliacionBeneficiario.EmploymentRelationshipData = InformacionAfiliacion.AgregarEmploymentRelationshipData(string.Empty, string.Empty);
                    //Manda la solicitud al servicio
                    respuestaSolicitud = await clienteAfiliacionBeneficiario.AfiliacionMasiva(afiliacionBeneficiario, _clienteHttpConfig.HosvitalUriAfiliacionMasiva, parametros);
                    ejecutoAPI = true;

                    // Each branch logs the serialized request and response under the request code;
                    // int.Parse of the decimal's text needs a whole code within int range, so 1234
                    // becomes "1234" and then 1234.
                    var jsonReqAM = JsonConvert.SerializeObject(afiliacionBeneficiario);
                    var jsonRespAM = JsonConvert.SerializeObject(respuestaSolicitud);
                    var logServiceAM = novedadBD.LogService(int.Parse(novedadBeneficiario.CODNOVEDAD.ToString()), jsonReqAM, jsonRespAM);
                    novedadBD.GuardarLog(logServiceAM);
                    break;
                // A beneficiary update maps the model to a basic-data update request with its own
                // endpoint path.
                case EnumFMTipoNovedad.Beneficiario:
                    ClienteHosvitalBeneficiarioNovedad clienteBeneficiarioNovedad = new ClienteHosvitalBeneficiarioNovedad(_clienteHttpConfig.HosvitalUrl, _clienteHttpConfig.PollyConfig, "");
                    ActualizarDatosBasicos beneficiarioNovedad = ActualizarDatosBasicos.AgregarBeneficiarioNovedad(novedadBeneficiario, _aliasNumeroDetPrc);
                    respuestaSolicitud = await clienteBeneficiarioNovedad.ActualizarDatosBasicos(beneficiarioNovedad, _clienteHttpConfig.HosvitalUriBeneficiarioNovedad, parametros);
                    ejecutoAPI = true;

          
                    var jsonReqBN = JsonConvert.SerializeObject(beneficiarioNovedad);
                    var jsonRespBN = JsonConvert.SerializeObject(respuestaSolicitud);
                    var logServiceBN = novedadBD.LogService(int.Parse(novedadBeneficiario.CODNOVEDAD.ToString()), jsonReqBN, jsonRespBN);
                    novedadBD.GuardarLog(logServiceBN);
                    break;

                // Withdrawal, non-affiliation report and protection death report share one
                // service; the enum's numeric value is sent as text to tell them apart.
                case EnumFMTipoNovedad.Retiro:
                case EnumFMTipoNovedad.Reporte_de_No_Afiliacion:
                case EnumFMTipoNovedad.ReporteFallecidosProteccionCotizante:
                    Novedad_MFM novedad = await novedadBD.SeleccionarAsync(novedadBeneficiario.CODNOVEDAD);
                    // The disaffiliation date defaults to today; it moves back to the effective
                    // date only when that date is past, a withdrawal reason exists, and either the
                    // ruling flag is "S" or the reason is marked as death. With today the 10th and
                    // an effective 3rd, ruling "S" gives the 3rd; ruling "N" with a non-death
                    // reason gives the 10th.
                    DateTime fechaDesafiliacion = DateTime.Today;
                    if (novedad.FECHAEFECTIVARETIRO.HasValue && novedad.FECHAEFECTIVARETIRO.Value < DateTime.Today && novedad.CODMOTIVORETIROBENEFICIARIO.HasValue)
                    {
                        FMListaBD FMListaBD = new FMListaBD(Motor);
                        var listaRetiroBeneficiario = await FMListaBD.ObtenerListaAsync<MotivoRetiroBeneficiario_MFM>();

                        // FALLOJUDICIAL must not be null on this path, since Equals is called on
                        // it.
                        if (novedad.FALLOJUDICIAL.Equals("S"))
                            fechaDesafiliacion = novedad.FECHAEFECTIVARETIRO.Value;

                       

                        // The reason catalogue is loaded on each call; a match needs the same
                        // reason code and ESMOTIVOFALLECIMIENTO "S".
                        if (listaRetiroBeneficiario != null && listaRetiroBeneficiario.Any(x => x.CODMOTIVORETIROBENEFICIARIO == novedad.CODMOTIVORETIROBENEFICIARIO .Value && x.ESMOTIVOFALLECIMIENTO == "S"))
                            fechaDesafiliacion = novedad.FECHAEFECTIVARETIRO.Value;
                    }
                    ClienteHosvitalRetiroReintegro clienteRetiroReintegro = new ClienteHosvitalRetiroReintegro(_clienteHttpConfig.HosvitalUrl, _clienteHttpConfig.PollyConfig, "");
                    NovedadRetiroReintegro retiroReintegro = NovedadRetiroReintegro.AgregarRetiroReintegro(novedadBeneficiario, ((int)tipoNovedad).ToString(), _aliasNumeroDetPrc, fechaDesafiliacion);
                    respuestaSolicitud = await clienteRetiroReintegro.NovedadRetiroReintegro(retiroReintegro, _clienteHttpConfig.HosvitalUriRetiroReintegro, parametros);
                    ejecutoAPI = true;

                    
                    var jsonReqRR = JsonConvert.SerializeObject(retiroReintegro);
                    var jsonRespRR = JsonConvert.SerializeObject(respuestaSolicitud);
                    var logServiceRR = novedadBD.LogService(int.Parse(novedadBeneficiario.CODNOVEDAD.ToString()), jsonReqRR, jsonRespRR);
                    novedadBD.GuardarLog(logServiceRR);
                    break;

                // IPS transfer maps the model to its own payload and endpoint path.
                case EnumFMTipoNovedad.TrasladoIPS:
                    ClienteHosvitalTrasladoIPS clienteTrasladoIPS = new ClienteHosvitalTrasladoIPS(_clienteHttpConfig.HosvitalUrl, _clienteHttpConfig.PollyConfig, "");
                    TrasladoIPS trasladoIPSBeneficiario = TrasladoIPS.AgregarTrasladoIPS(novedadBeneficiario, _aliasNumeroDetPrc);
                    respuestaSolicitud = await clienteTrasladoIPS.NovedadTrasladoIPS(trasladoIPSBeneficiario, _clienteHttpConfig.HosvitalUriTrasladoIPS, parametros);
                    ejecutoAPI = true;

                    var jsonReqTI = JsonConvert.SerializeObject(trasladoIPSBeneficiario);
                    var jsonRespTI = JsonConvert.SerializeObject(respuestaSolicitud);
                    var logServiceTI = novedadBD.LogService(int.Parse(novedadBeneficiario.CODNOVEDAD.ToString()), jsonReqTI, jsonRespTI);
                    novedadBD.GuardarLog(logServiceTI);
                    break;

                // Document change uses its own client, payload builder and endpoint path.
                case EnumFMTipoNovedad.Cambio_de_Documento:
                    ClienteHosvitalCambioBeneficiario clienteCambioBeneficiario = new ClienteHosvitalCambioBeneficiario(_clienteHttpConfig.HosvitalUrl, _clienteHttpConfig.PollyConfig, "");
                    CambioBeneficiario cambioBeneficiario = CambioBeneficiario.AgregarCambioBeneficiario(novedadBeneficiario, _aliasNumeroDetPrc);
                    respuestaSolicitud = await clienteCambioBeneficiario.NovedadCambioBeneficiario(cambioBeneficiario, _clienteHttpConfig.HosvitalUriCambioBeneficiario, parametros);
                    ejecutoAPI = true;
                    servicioNuevo = false;

                    var jsonReqCD = JsonConvert.SerializeObject(cambioBeneficiario);
                    var jsonRespCD = JsonConvert.SerializeObject(respuestaSolicitud);
                    var logServiceCD = novedadBD.LogService(int.Parse(novedadBeneficiario.CODNOVEDAD.ToString()), jsonReqCD, jsonRespCD);
                    novedadBD.GuardarLog(logServiceCD);
                    break;

                // Affiliation type change uses its own client, payload builder and endpoint path.
                case EnumFMTipoNovedad.Cambio_Tipo_Afiliacion:
                    ClienteHosvitalCambioTipoAfiliacion clienteCambioTipoAfiliacion = new ClienteHosvitalCambioTipoAfiliacion(_clienteHttpConfig.HosvitalUrl, _clienteHttpConfig.PollyConfig, "");
                    CambioTipoAfiliacion cambioTipoAfiliacion = CambioTipoAfiliacion.AgregarCambioTipoAfiliacion(novedadBeneficiario, _aliasNumeroDetPrc);
                    respuestaSolicitud = await clienteCambioTipoAfiliacion.NovedadCambioTipoAfiliacion(cambioTipoAfiliacion, _clienteHttpConfig.HosvitalUriCambioTipoAfiliacion, parametros);
                    ejecutoAPI = true;
                    servicioNuevo = false;

                    var jsonReqCTA = JsonConvert.SerializeObject(cambioTipoAfiliacion);
                    var jsonRespCTA = JsonConvert.SerializeObject(respuestaSolicitud);
                    var logServiceCTA = novedadBD.LogService(int.Parse(novedadBeneficiario.CODNOVEDAD.ToString()), jsonReqCTA, jsonRespCTA);
                    novedadBD.GuardarLog(logServiceCTA);
                    break;

                // Both protection types fall through with no call, so they reach the exception
                // below.
                case EnumFMTipoNovedad.Protección_al_Cotizante:
                case EnumFMTipoNovedad.Protección_por_fallecimiento:
                    break;

                default:
                    break;
            }
            // Reached for the protection types and for any type not listed in the switch.
            if (!ejecutoAPI)
                throw new ApplicationException("El servicio de HOSVITAL que soporta este tipo de novedad se encuentra en desarrollo");

            // On success the reply is a JSON list; its first element is stored as the request's
            // reply before Status is checked, so a rejected reply is kept, and a false Status
            // throws with its first error message.
            if (respuestaSolicitud.IsSucessfull && !respuestaSolicitud.IsError && !servicioNuevo)
            {
                List<RespuestaBeneficiarioNovedad> resultado = JsonConvert.DeserializeObject<List<RespuestaBeneficiarioNovedad>>(respuestaSolicitud.Result.ToString());
                await novedadBD.ActualizarRespuestaHosvital(novedadBeneficiario.CODNOVEDAD, JsonConvert.SerializeObject(resultado.FirstOrDefault()));
                if (!resultado.FirstOrDefault().Status)
                {
                    throw new ApplicationException("Error datos: " + resultado.FirstOrDefault().ErrorMessages.FirstOrDefault());
                }
            }
            else if (respuestaSolicitud.IsSucessfull && !respuestaSolicitud.IsError && servicioNuevo)
            {
                string resultado = respuestaSolicitud.Result.ToString();
                await novedadBD.ActualizarRespuestaHosvital(novedadBeneficiario.CODNOVEDAD, resultado);

                if (string.IsNullOrWhiteSpace(resultado))
                {
                    throw new ApplicationException("Error datos: " + resultado);
                }
            }
            else
            {
                //Manejo de errores en servicios de Hosvital
                await novedadBD.ActualizarRespuestaHosvital(novedadBeneficiario.CODNOVEDAD, respuestaSolicitud.ErrorMessage);
                // Prefers ErrorMessage and falls back to the first message; the stored reply is
                // ErrorMessage alone, even when blank.
                string respuesta = !String.IsNullOrWhiteSpace(respuestaSolicitud.ErrorMessage) ? respuestaSolicitud.ErrorMessage : respuestaSolicitud.Messages.FirstOrDefault();
                throw new ApplicationException("Error servicio: " + respuesta);
            }
        }

        public async Task<ClaseAfiliacionMultiplataforma<Afiliado_MFM>> TransaccionSiguientePaso(NovedadPPrc novedadPPrc, NovedadBeneficiarioViewModel novedadBeneficiario, decimal codProcesoNovedad, EnumEstadoPaso estadoPaso, 
            Afiliado_MFM afiliado, bool actualizarAEstadoAprobadoPorReportar = false, NovedadBD novedadBD = null, string aprobar = null)
        {
            if (novedadBD == null)
                novedadBD = _novedadBD;

            // Stays null when the step action names no following step, and then no new step is
            // inserted.
            ProcesoNovedad_MFM nuevoProcesoNovedad = null;
            // The enum's numeric value doubles as the step state code stored in the database.
            decimal codEstadoPaso = (decimal)estadoPaso;
            Entidad_MH entidad = await ObtenerEntidadxCodEntidad(novedadBeneficiario.CODENTIDAD);
            ProcesoNovedad_MFM procesoNovedad = await novedadPPrc.SeleccionarProcesoNovedadAsync(codProcesoNovedad);
            // The action configured for the current step and outcome supplies the next step and
            // the new request state.
            ProcesoAccion_MFM procesoAccion = await novedadPPrc.SeleccionarProcesoAccionAsync(procesoNovedad.CODPROCESOPASO, codEstadoPaso);
            decimal? codEstadoNovedad = null;
            Novedad_MFM novedadNuevoCotizante = null;

            // For type 21 the paired request of the new contributor is found through both
            // documents; a missing new document type defaults to 1.
            if (novedadBeneficiario.CODTIPONOVEDAD == 21)
                novedadNuevoCotizante = await novedadBD.SeleccionarNovedadCAmbioBeneficiario(novedadBeneficiario.NUEVONUMERODOCUMENTO, novedadBeneficiario.NUEVOTIPODOCUMENTO.GetValueOrDefault(1), novedadBeneficiario.NUMERODOCUMENTO, novedadBeneficiario.TIPODOCUMENTO);


            // New steps always start with state 1; without a configured following step
            // codEstadoNovedad remains null.
            if (procesoAccion != null && procesoAccion.CODPROCESOPASOSIGUIENTE != null)
            {
                codEstadoNovedad = procesoAccion.CODESTADONOVEDAD;
                nuevoProcesoNovedad = new ProcesoNovedad_MFM() { CODNOVEDAD = novedadBeneficiario.CODNOVEDAD, CODPROCESOPASO = procesoAccion.CODPROCESOPASOSIGUIENTE.Value, CODESTADOPASO = 1 };
            }

            bool esNovedadFutura = false;

            // Overrides the state from the action: a deferred withdrawal becomes
            // AprobadoPorReportar and is flagged as future for the later write.
            if (actualizarAEstadoAprobadoPorReportar && estadoPaso == EnumEstadoPaso.Aprobado)
            {
                codEstadoNovedad = (decimal)EnumEstadoNovedad.AprobadoPorReportar;
                esNovedadFutura = true;
            }

            var codMotivo = novedadBeneficiario.CODMOTIVO;
            var motivo = novedadBeneficiario.MOTIVODESCRIPCION;
            // A rejection records the return reason and its text in place of the request's own
            // reason.
            if (estadoPaso == EnumEstadoPaso.Rechazado)
            {
                codMotivo = novedadBeneficiario.CODMOTIVODEVOLUCION;
                motivo = novedadBeneficiario.MOTIVODEVOLUCIONDESCRIPCION;
            }

            // Request state, affiliate, step state and reason are written first, then the current
            // step is closed with the same step state code.
            await novedadBD.TransaccionSiguientePaso(novedadBeneficiario.CODNOVEDAD, codEstadoNovedad, afiliado, codEstadoPaso, novedadBeneficiario.CODENTIDAD, codMotivo, motivo, esNovedadFutura);
            await novedadPPrc.ActualizarEstadoProcesoNovedadAsync(codProcesoNovedad, codEstadoPaso);

            // A type 21 request has a paired request for the new contributor, which receives the
            // same next step. The paired step is added only when the step action names a
            // following step.
            if (novedadNuevoCotizante != null && nuevoProcesoNovedad != null)
            {
                // CUANDO SE APRUEBA LA NOVEDAD DE  CAMBIO DE DOCUMENTO DEL TITULAR   LA PRIMERA VEZ OCURRE ESTO: INSERTA DOS  PROCESOS  NOVEDAD  PARA CADA BENEFICIARIO   (TITULAR Y COTIZANTE)
                ProcesoNovedad_MFM nuevoProcesoNovedadNuevoCot = new ProcesoNovedad_MFM() { CODNOVEDAD = novedadNuevoCotizante.CODNOVEDAD, CODPROCESOPASO = nuevoProcesoNovedad.CODPROCESOPASO, CODESTADOPASO = 1 };
                await novedadPPrc.InsertarProcesoNovedadAsync(nuevoProcesoNovedadNuevoCot);
            }

            // The next step is inserted after the paired one, and only when the action named it.
            if (nuevoProcesoNovedad != null)
                await novedadPPrc.InsertarProcesoNovedadAsync(nuevoProcesoNovedad);

            // Errors while notifying are caught inside NotificarELNovedad and recorded as request
            // errors, so they are not rethrown here.
            await NotificarELNovedad(novedadPPrc, novedadBeneficiario.CODNOVEDAD, "NOVBENCAMEST", "Cambio estado Novedad Beneficiario.", "/GALBEDEX/ProcesoNovedad/Filtro", true, novedadBD);

            // Re-read after the update so the returned model carries the new state and type.
            var novedad = novedadBD.SeleccionarNovedad(novedadBeneficiario.CODNOVEDAD);

            //Validamos configuracion de ON/OFF para enviar a la siguiente API.
            UtilPrc utilPrc = new UtilPrc(Motor);
            // APAGARVERSHOSVI "S" together with approval returns the model for the multi-platform
            // write; every other case returns null.
            var valConfig = await utilPrc.CargarConfiguracion("APAGARVERSHOSVI");

            if (valConfig == "S" && !string.IsNullOrWhiteSpace(aprobar))
            {
                return new ClaseAfiliacionMultiplataforma<Afiliado_MFM>
                {
                    Modelo = afiliado,
                    Novedad = novedad,
                    EsNovedadFutura = esNovedadFutura,
                    CodEntidad = novedadBeneficiario.CODENTIDAD,
                    codTipoNovedad = novedad.CODTIPONOVEDAD
                };
            }

            return null;


        }

        public async Task NotificarELNovedad(NovedadPPrc novedadPPrc, decimal codNovedad, string detOrigen, string descripcion, string enlace, bool enviarCorreo, NovedadBD novedadBD = null)
        {
            // Every step is inside the try; an exception is recorded as a request error, cut to
            // 1000 characters, and not rethrown.
            try
            {
                if (novedadBD == null)
                    novedadBD = _novedadBD;

                Novedad_MFM novedad = await SeleccionarAsync(codNovedad, novedadBD);

                // Nothing is sent when the request is missing or has no employee.
                if (novedad != null && novedad.CODEMPLEADO.HasValue)
                {
                    AliasNumeroDetPrc aliasNumeroDetPrc = new AliasNumeroDetPrc(Motor);
                    // The in-app notification runs only when alias NOVBENNOT / HABILITAR maps to
                    // "S".
                    string aliasNumeroDet = aliasNumeroDetPrc.Homologar("NOVBENNOT", "HABILITAR");

                    if (aliasNumeroDet == "S")
                    {
                        AlertaHumanoELPrc alertaHumanoELPrc = new AlertaHumanoELPrc(Motor);
                        // The entity's connection code is sent as ENTIDAD.
                        var conexion = Conexion.ObtenerConexionXEntidad(Motor, novedad.CODENTIDAD);
                        NotificacionIngresarEL notificacionModelo = new NotificacionIngresarEL()
                        {
                            CODEMPLEADO = novedad.CODEMPLEADO.Value,
                            DETORIGEN = detOrigen,
                            DESCRIPCION = descripcion,
                            ENLACE = enlace,
                            ENTIDAD = conexion.CODCONEXION
                        };
                        await alertaHumanoELPrc.NotificacionELInsertar(notificacionModelo);
                    }

                    // Email has its own switch, NOVBENEMAIL / HABILITAR, and also needs
                    // enviarCorreo to be true.
                    aliasNumeroDet = aliasNumeroDetPrc.Homologar("NOVBENEMAIL", "HABILITAR");

                    if (aliasNumeroDet == "S" & enviarCorreo)
                    {
                        // Missing mail settings throw, and the catch below turns that into a
                        // request error record.
                        if (Motor.Settings.MailSettings == null)
                            throw new ApplicationException("No se encontró la configuración necesaria para envio de correos");

                        Empleado_MPP empleado = await novedadPPrc.SeleccionarEmpleado(novedad.CODEMPLEADO.Value);
                        // Needs at least one address; the work email is used first and the
                        // personal one only when the work email is blank.
                        if (empleado != null && (!string.IsNullOrWhiteSpace(empleado.EMAIL) || !string.IsNullOrWhiteSpace(empleado.EMAILPERSONAL)))
                        {

                            // Fixed HTML text with no request details; the subject is the
                            // description passed in.
                            string body = $@"<html>
                                <body style=""font-family: arial, sans-serif;"">
                                <table>
	                                <tr><td style=""padding: 40px 0 0 20px;"">Apreciado Docente,</td></tr>
	                                <tr><td style=""padding: 20px 0 0 20px;"">Una novedad reportada por usted ha cambiado de estado para uno de sus beneficiarios. Para realizar el seguimiento puede ingresar al portal de Humano en Línea y validar el estado de la misma.</td></tr>
                                </table>
                                </body>
                                </html>";

                            MailService mailService = new MailService(Motor);
                            MailRequest mailRequest = new MailRequest
                            {
                                ToEmail = !string.IsNullOrWhiteSpace(empleado.EMAIL) ? empleado.EMAIL : empleado.EMAILPERSONAL,
                                Subject = descripcion,
                                Body = body
                            };

                            await mailService.SendEmailAsync(mailRequest);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                string observacion = Util.ObtenerCadenaMensajeException(ex);
                // A 1500-character message keeps its first 1000 characters.
                if (observacion.Length > 1000)
                    observacion = observacion.Substring(0, 1000);
                await InsertarNovedadError(codNovedad, "Error al notificar novedad: " + observacion);
            };
        }

        
        private Afiliado_MFM ObtenerAfiliadoXNovedad(NovedadBeneficiarioViewModel novedadBeneficiario)
        {
            // The affiliate is always a type 2 beneficiary, active "1", dated now, and linked to
            // the holder through CODAFILIADOREF from the loaded CODAFILIADO.
            Afiliado_MFM afiliado = new Afiliado_MFM
            {
                CODTIPOAFILIADO = 2,
                CODTIPODOCUMENTO = novedadBeneficiario.TIPODOCUMENTO,
                NUMERODOCUMENTO = novedadBeneficiario.NUMERODOCUMENTO,
                ACTIVO = "1",
                FECHANACIMIENTO = novedadBeneficiario.FECHANACIMIENTO,
                CODCIUDADNACIMIENTO = novedadBeneficiario.CODCIUDADNACIMIENTO,
                CODPARENTESCO = novedadBeneficiario.CODPARENTESCO,
                TELEFONO = novedadBeneficiario.TELEFONO,
                CELULAR = novedadBeneficiario.CELULAR,
                DIRECCION = novedadBeneficiario.DIRECCIONCOMPLETA,
                GRUPOSANGUINEO = novedadBeneficiario.GRUPOSANGUINEO,
                CODCIUDADRESIDENCIA = novedadBeneficiario.CODCIUDADRESIDENCIA,
                EMAIL = novedadBeneficiario.EMAIL,
                NOMBRE1 = novedadBeneficiario.NOMBRE1,
                NOMBRE2 = novedadBeneficiario.NOMBRE2,
                APELLIDO1 = novedadBeneficiario.APELLIDO1,
                APELLIDO2 = novedadBeneficiario.APELLIDO2,
                CODESTADOCIVIL = novedadBeneficiario.CODESTADOCIVIL,
                CODSEXO = novedadBeneficiario.CODSEXO,
                CODTIPODISCAPACIDAD = novedadBeneficiario.CODTIPODISCAPACIDAD,
                CODGRADODISCAPACIDAD = novedadBeneficiario.CODGRADODISCAPACIDAD,
                CODAFILIADOREF = novedadBeneficiario.CODAFILIADO,
                FECHAAFILIACION = DateTime.Now,
                CODENTIDAD = novedadBeneficiario.CODENTIDAD
            };
            return afiliado;
        }

        /// <summary>
        /// Seleccionar observaciones novedades: Api o DB
        /// </summary>
        /// <param name="codNovedad"></param>
        /// <param name="codEntidad"></param>
        /// <returns></returns>
        public async Task<List<NovedadObservacion_MFM>> SeleccionarNovedadObservacionApiAsync(decimal codNovedad, decimal codEntidad)
        {
            //Primero evaluamos si la entidad es proteccion o subsidio
            bool usarApi = await UsarApi(codEntidad, true);
            string codEntidadPens = Motor.LeerConfiguracion2("ENTPEN", "");
            
            if (usarApi)
                return await ClienteApiDorlenex.ConsumirApiConfigurada<List<NovedadObservacion_MFM>, string>(
                                    MetodosHttpEnum.Get, "", Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
                                    "APIBEN_SELOBSNOVE", cadenaConsulta: $"codNovedad={codNovedad}");
            else if(!string.IsNullOrWhiteSpace(codEntidadPens) && decimal.Parse(codEntidadPens) == codEntidad){
                // The pensioners connection is resolved by entity code here, unlike the filter,
                // which uses a connection code.
                string cadenaConexionPensionados = Conexion.ObtenerCadenaConexionXEntidad(Motor, decimal.Parse(codEntidadPens));
                NovedadBD bd = new NovedadBD(Motor, cadenaConexionPensionados);
                return await SeleccionarNovedadObservacionAsync(codNovedad, bd);
            }
            return await SeleccionarNovedadObservacionAsync(codNovedad);


        }


        public async Task<List<NovedadObservacion_MFM>> SeleccionarNovedadObservacionAsync(decimal codNovedad, NovedadBD novedadBD = null)
        {
            if (novedadBD == null)
                novedadBD = _novedadBD;
            return await novedadBD.SeleccionarNovedadObservacionAsync(codNovedad);
        }

        public async Task InsertarNovedadObservacionApiAsync(decimal codNovedad, string observacion, decimal codEntidad)
        {

            // Everything the remote side needs travels in one request; the remote reply is
            // discarded.
            NovBenApiRequest datos = new NovBenApiRequest()
            {
                CodNovedad = codNovedad,
                Observacion = observacion,
                CodEntidad = codEntidad,
            };
            //Primero evaluamos si la entidad es proteccion o subsidio
            bool usarApi = await UsarApi(codEntidad, true);
            string codEntidadPens = Motor.LeerConfiguracion2("ENTPEN", "");
           
            if (usarApi)
                await ClienteApiDorlenex.ConsumirApiConfigurada<NovedadBeneficiarioViewModel, NovBenApiRequest>(
                    MetodosHttpEnum.Post, datos, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
                    "APIBEN_INSOBSNOVE");
            else if (!string.IsNullOrWhiteSpace(codEntidadPens) && decimal.Parse(codEntidadPens) == codEntidad)
            {
                string cadenaConexionPensionados = Conexion.ObtenerCadenaConexionXEntidad(Motor, decimal.Parse(codEntidadPens));
                NovedadBD bd = new NovedadBD(Motor, cadenaConexionPensionados);
                await InsertarNovedadObservacionAsync(codNovedad, observacion, bd);
            }
            else
                await InsertarNovedadObservacionAsync(codNovedad, observacion);


        }

        public async Task InsertarNovedadObservacionAsync(decimal codNovedad, string observacion, NovedadBD novedadBD = null)
        {
            if (novedadBD == null)
                novedadBD = _novedadBD;
            // The author is always the current Motor user, whichever database is used.
            await novedadBD.InsertarNovedadObservacionAsync(codNovedad, observacion, Motor.Usuario);
        }

        public async Task AsignarSustanciadorApiAsync(decimal codNovedad, string sustanciador)
        {
            // Only the request code and the assignee are sent.
            NovBenApiRequest datos = new NovBenApiRequest()
            {
                CodNovedad = codNovedad,
                Sustanciador = sustanciador,
            };
            // The entity is read synchronously from the default database; a request not found
            // there gives entity 0.
            decimal codEntidad = _novedadBD.SeleccionarNovedad(codNovedad)?.CODENTIDAD ?? decimal.Zero;
           
            //Primero evaluamos si la entidad es proteccion o subsidio
            bool usarApi = await UsarApi(codEntidad, true);
            string codEntidadPens = Motor.LeerConfiguracion2("ENTPEN", "");
            
            if (usarApi)
                await ClienteApiDorlenex.ConsumirApiConfigurada<NovedadBeneficiarioViewModel, NovBenApiRequest>(
                    MetodosHttpEnum.Get, datos, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
                    "APIBEN_ASIGSUS");
            else if (!string.IsNullOrWhiteSpace(codEntidadPens) && decimal.Parse(codEntidadPens) == codEntidad)
            {
                string cadenaConexionPensionados = Conexion.ObtenerCadenaConexionXEntidad(Motor, decimal.Parse(codEntidadPens));
                NovedadBD bd = new NovedadBD(Motor, cadenaConexionPensionados);
                await AsignarSustanciadorAsync(codNovedad, sustanciador, bd);
            }
            else
                await AsignarSustanciadorAsync(codNovedad, sustanciador);

        }

        public async Task AsignarSustanciadorAsync(decimal codNovedad, string sustanciador, NovedadBD novedadBD = null)
        {
            if (novedadBD == null)
                novedadBD = _novedadBD;
            await novedadBD.AsignarSustanciadorAsync(codNovedad, sustanciador);
        }

        public async Task<Entidad_MH> ObtenerEntidad(decimal codNovedad)
        {
            // A missing request throws instead of returning null.
            Novedad_MFM novedad = await SeleccionarAsync(codNovedad);
            if (novedad == null)
                throw new ApplicationException("No fue posible encontrar la novedad. Consulte con su proveedor");

            PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            // The entity record comes from PrestacionEconomicaPrc, not from NovedadBD.
            Entidad_MH entidad = await prestacionEconomicaPrc.SeleccionarEntidadAsync(novedad.CODENTIDAD);
            return entidad;
        }

        public async Task<Entidad_MH> ObtenerEntidadxCodEntidad(decimal codEntidad)
        {
            // Same lookup for an entity code already known, with no request read.
            PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            Entidad_MH entidad = await prestacionEconomicaPrc.SeleccionarEntidadAsync(codEntidad);
            return entidad;
        }

        public async Task<IEnumerable<NovedadFiltro_MFM>> TraerListadoNovedades(string codEmpleado)
        {

            return await _novedadBD.TraerListadoNovedades(codEmpleado);
        }

        public async Task<NovedadBeneficiarioViewModel> CargarDatosCotizanteProteccion(string numeroDocumento)
        {

            return await _novedadBD.TraerCotizanteProtXDocumento(numeroDocumento);


        }

        public async Task GuardarNovedadCotizanteProt(NovedadBeneficiarioViewModel novedad)
        {
            // The transaction opens on the default database before any work and is confirmed only
            // after the save, the multi-platform write and the external call all succeed; any
            // exception cancels it and is rethrown with the original message appended.
            _novedadBD.IniciarTransaccion();
            try
            {
                string cadenaConexion = "";

                // Entity 0 is rejected, since its connection string is needed for the save.
                if (novedad.CODENTIDAD != 0)
                    cadenaConexion = Conexion.ObtenerCadenaConexionXEntidad(this.Motor, novedad.CODENTIDAD);
                else
                    throw new ApplicationException("Error!!: La novedad no tiene entidad asociada ");


                Novedad_MFM novCotizante = await _novedadBD.GuardarNovedadCotizanteProteccion(novedad, cadenaConexion);
                // The new request code is copied back so the external call and its log use it.
                novedad.CODNOVEDAD = novCotizante.CODNOVEDAD;

                //Guardar en API la actualización de protección laboral
                Afiliado_MFM afiliado = null;
                // Type 24 with no affiliate: ActualizarProteccionLaboral reads only the document
                // number and type from Novedad.
                var modelo = new ClaseAfiliacionMultiplataforma<Afiliado_MFM>()
                {
                    codTipoNovedad = 24,
                    CodEntidad = novedad.CODENTIDAD,
                    Novedad = novCotizante,
                    NumeroDocumento = novCotizante.NUMERODOCUMENTO,
                    CodTipoDocumento = novCotizante.CODTIPODOCUMENTO,
                    Modelo = afiliado
                };

                AfiliadoMPPrc afiliadoMP = new AfiliadoMPPrc(Motor);
                await afiliadoMP.AfiliadoTFMMultiinsercion<Afiliado_MFM>(Motor, ActualizarProteccionLaboral, modelo, MetodosHttpEnum.Post, "APIBEN_ACTUALIPLCOT");

                // No NovedadBD is passed, so the external call logs and stores its reply through
                // the default database.
                await InteroperabilidadNovedad(novedad);

                _novedadBD.ConfirmarTransaccion();

            }
            catch (Exception ex)
            {
                _novedadBD.CancelarTransaccion();
                throw new ApplicationException("Error!!: Falla insertando los datos " + ex.Message);
            }

        }

        public async Task InsertarNovedadError(decimal codNovedad, string mensaje)
        {
            await _novedadBD.InsertarNovedadError(codNovedad, mensaje);
        }

        public bool GetConfiguracion() => _novedadBD.configuracionON_OFF();

        //funciones creadas por prueba piloto proceso de novedades
        public async Task<bool> UsarApiFiltro(bool usar = false)
        {
            // With usar false nothing is checked; with true it only asks whether any entity uses
            // the API, not which one.
            if (!usar)
                return false;

            Entidad_MH entidad = (await SeleccionarEntidadListaAsync()).FirstOrDefault(x => x.USARAPI == "S");
            return entidad != null;
        }

        public async Task<bool> UsarApi(decimal codEntidad)
        {
            // This overload reads through PrestacionEconomicaPrc and needs the entity to exist,
            // since USARAPI is read without ?.; calls with two arguments bind to the other
            // overload.
            PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            Entidad_MH entidad = await prestacionEconomicaPrc.SeleccionarEntidadAsync(codEntidad);
            return entidad.USARAPI == "S";
        }

        /// <summary>
        /// Editar los datos del galbedex
        /// </summary>
        public void EditarAfiliado(ClaseAfiliacionMultiplataforma<Afiliado_MFM> modelo, string cadenaConexion = null)
        {
            // The default database is used unless the caller supplies a connection string.
            NovedadBD novedadBD = _novedadBD;

            if (!string.IsNullOrWhiteSpace(cadenaConexion))
                novedadBD = new NovedadBD(Motor, cadenaConexion);

            // The write is async but the callback returns void, so it runs on the thread pool and
            // the caller blocks until it ends; GetResult rethrows the original exception.
            Task.Run(async () =>
            {
                await novedadBD.EditarAfiliado(modelo.Modelo, modelo.Novedad, modelo.CodEntidad, modelo.EsNovedadFutura);
            }).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Actualiza el valor de proteccion laboral a N
        /// </summary>
        public void ActualizarProteccionLaboral(ClaseAfiliacionMultiplataforma<Afiliado_MFM> modelo, string cadenaConexion = null)
        {
            NovedadBD novedadBD = _novedadBD;

            if (!string.IsNullOrWhiteSpace(cadenaConexion))
                novedadBD = new NovedadBD(Motor, cadenaConexion);

            // Same blocking pattern; only the document number and type of the stored request are
            // used.
            Task.Run(async () => await novedadBD.ActualizarProteccionLaboral(modelo.Novedad.NUMERODOCUMENTO, modelo.Novedad.CODTIPODOCUMENTO)).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Submetodo para determinar si es posible consumir el api por configuracion de la entidad y configuración interna
        /// </summary>
        /// <param name="codEntidad"></param>
        /// <param name="usar"></param>
        /// <returns></returns>
        public async Task<bool> UsarApi(decimal codEntidad, bool usar = false)
        {
            // False by default, so callers must pass true for any entity check.
            if (!usar)
                return false;

            // A missing entity gives false through ?., and the local route is taken.
            Entidad_MH entidad = await _novedadBD.SeleccionarEntidadAsync(codEntidad);
            return entidad?.USARAPI == "S";
        }
        
    }
}
