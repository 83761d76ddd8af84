/*
 * Drives the escalation workflow: creating escalation requests, filtering them, editing them,
 * loading them for editing, checking permissions and choosing the user an escalation is assigned
 * to. Most methods read settings through Motor and then call EscalamientoBD for storage. Some also
 * mirror or fetch data through the external HTTP client, but only when the ESCBOGCONF setting is
 * "S" and an entity is marked USARAPI = "S". An escalation's origin is stored as a JSON array of
 * reference strings. CargarReferencias maps each origin type to the model that reads that array
 * back. Assignment first tries to reuse an active user already on the escalation, then searches by
 * sub-area and then by area.
 */
using FendaNo.BD;
using FendaNo.BD.AH;
using FendaNo.BD.PE;
using FendaNo.Comun.Enums;
using FendaNo.Modelo;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.AH;
using FendaNo.Proceso.ClienteHttp.ApiDorlenex;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Transactions;

namespace FendaNo.Proceso.PE
{
    public class EscalamientoPrc:BasePrc
    {
        /// <summary>
        /// Data-layer object that every query and update in this class goes through; built once per
        /// instance from the same Motor.
        /// </summary>
        private EscalamientoBD _escalamientoBD;
        /// <summary>
        /// Loads the documents and the response file that CargarEditar attaches to the edit model.
        /// </summary>
        private EscalamientoDocumentoPrc _escalamientoDocumentoPrc;

        /// <summary>
        /// Both collaborators share the Motor passed to the base class, so they work with the same
        /// user and settings.
        /// </summary>
        public EscalamientoPrc(Motor motor) : base(motor)
        {
            _escalamientoBD = new EscalamientoBD(motor);
            _escalamientoDocumentoPrc = new EscalamientoDocumentoPrc(motor);
        }

        /// <summary>
        /// Checks for duplicates, resolves the entity, builds the escalation and its origin, picks
        /// an assignee, and then persists all three in one data-layer call that returns the new
        /// escalation code.
        /// </summary>
        public async Task<decimal> CrearSolicitudEscalamiento(NuevoEscalamientoViewModel escalamientoViewModel)
        {
            var referencia = escalamientoViewModel.Referencias;
            // The comma-separated list of blocking states defaults to "4"; only open processes in
            // these states count as duplicates.
            var estadosBloqueoPrestacion = Motor.LeerAliasNumeroDet("ESCALAMIENTOCONF", "ESTBLOQPRES", "4").Split(',');
            // Multiple escalations are allowed by default ("S"), so the duplicate check below only
            // runs when the setting is changed.
            var permitirVariosEscalamientos = Motor.LeerAliasNumeroDet("ESCALAMIENTOCONF", "PERESCMULT", "S") == "S";

            if (!permitirVariosEscalamientos)
            {                
                // The empty esAutomatico argument is passed through to the data layer unchanged.
                var proceso = await TieneProcesoEscalamientoAsync(referencia, escalamientoViewModel.CodTipoOrigen, estadosBloqueoPrestacion, "");
                if (proceso != null)
                    throw new ApplicationException("La Prestación/Trámite ya tiene un proceso de escalamiento en tramite");
            }

            var entidadLista = await SeleccionarEntidadLista();
            // The view model's Entidad is a connection code, so it is matched against CODCONEXION;
            // if nothing matches, creation stops with an exception.
            var entidad = entidadLista.FirstOrDefault(x => x.CODCONEXION == escalamientoViewModel.Entidad);

            if (entidad == null)
                throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");

            // New escalations always start in state 1 and are marked as non-automatic ("N").
            var escalamiento = new Escalamiento_MTH()
            {
                CODENTIDAD = entidad.CODENTIDAD,
                CODAREASOLICITUD = escalamientoViewModel.CodAreaSolicitud,
                CODAREAESCALADO = escalamientoViewModel.CodAreaEscalado,
                CODSUBAREAESC = escalamientoViewModel.CodSubAreaEsc,
                CODMOTIVOESC = escalamientoViewModel.CodMotivoEsc,
                OBSERVACIONES = escalamientoViewModel.Observaciones,
                CODTIPOESC = escalamientoViewModel.CodTipoEscalamiento,
                CODTIPOTRAMITEESC =  await CargarTipoTramite(escalamientoViewModel.CodMotivoEsc),
                CODESTADOESC = 1,
                ESAUTOMATICO = "N"
            };

            var origen = new OrigenEscalamiento_MTH()
            {
                CODTIPOORIGEN = escalamientoViewModel.CodTipoOrigen,
                REFERENCIA = referencia
            };

            // Passing default makes codEscalamiento null, so no earlier assignment is reused and
            // the search goes straight to role and permission lookups.
            var usuarioAsignacion = await ObtenerUsuarioAsignacion(escalamiento.CODAREAESCALADO, escalamiento.CODSUBAREAESC, default);

            var codEscalamiento = await _escalamientoBD.CrearEscalamiento(escalamiento, origen, usuarioAsignacion);
            return codEscalamiento;
        }

        /// <summary>
        /// Returns only CODTIPOTRAMITEESC from the data-layer record for the motive.
        /// </summary>
        public async Task<decimal> CargarTipoTramite(decimal codMotivoEsc)
        {
            var tipoFlujo = await _escalamientoBD.CargarTipoTramite(codMotivoEsc);
            return tipoFlujo.CODTIPOTRAMITEESC;
        }




        /// <summary>
        /// Local results are always loaded first. External results are appended only when the
        /// external API is enabled and some entity has USARAPI = "S".
        /// </summary>
        public async Task<List<FiltroItemEsc>> CargarFiltro(FiltroEscalamientoViewModel filtro)
        {
            var filtroLista = new List<FiltroItemEsc>();
            // The current user is written onto the filter so that both the local query and the
            // external call see it.
            filtro.Usuario = this.Motor.Usuario;
            var lista = await CargarListaFiltroApi(filtro);
            if (lista != null && lista.Any())
                filtroLista.AddRange(lista);

            var usarApiExterna = Motor.LeerConfiguracion2("ESCBOGCONF", "N") == "S";

            var entidadLista = await SeleccionarEntidadListaAsync();
            var entidadApi = entidadLista.FirstOrDefault(x => x.USARAPI == "S");


            // On this early return the local list keeps the order the data layer produced; only
            // the combined list below is sorted by FechaCreacion.
            if (!usarApiExterna || entidadApi == null)
                return filtroLista;


            // Posts the same filter object to the external API; the endpoint path comes from
            // ESC_API_FILTRO, with a built-in default.
            lista = await ClienteApiDorlenex.ConsumirApi<List<FiltroItemEsc>, FiltroEscalamientoViewModel>(MetodosHttpEnum.Post, filtro, Motor,
                 Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, Motor.LeerConfiguracion2("ESC_API_FILTRO", "api/Escalamiento/V1/CargarFiltro"), null);

            if (lista != null && lista.Any())
                filtroLista.AddRange(lista);

            return filtroLista.OrderBy(x => x.FechaCreacion).ToList();
        }


        /// <summary>
        /// Turns TipoConsulta into the set of states to query: "G" gives state 1 and "C" gives
        /// states 4 and 3.
        /// </summary>
        public async Task<List<FiltroItemEsc>> CargarListaFiltroApi(FiltroEscalamientoViewModel filtro)
        {
            var estadosValidos = new List<decimal>();

            // Any other TipoConsulta leaves the list empty, and the data layer receives it as is.
            if (filtro.TipoConsulta == "G")
            {
                estadosValidos.Add(1);
            }
            else if (filtro.TipoConsulta == "C")
            {
                estadosValidos.Add(4);
                estadosValidos.Add(3);
            }

            return await _escalamientoBD.CargarFiltroEscalamiento(filtro, estadosValidos);
        }

        /// <summary>
        /// Thin wrapper that passes all arguments unchanged to the data layer; a non-null result is
        /// the code of the matching escalation.
        /// </summary>
        public async Task<decimal?> TieneProcesoEscalamientoAsync(string referencia, decimal codTipoOrigen, string[] estadosBloqueo, string esAutomatico = "")
        {
            return await _escalamientoBD.TieneProcesoEscalamientoAsync(referencia, codTipoOrigen, estadosBloqueo, esAutomatico);
        }

        /// <summary>
        /// First checks the benefit itself and then, if none is found, the employee who owns it.
        /// The first escalation code found is returned, or null.
        /// </summary>
        public async Task<decimal?> TieneProcesoEscalamientoPrestacion(decimal codPrestacion)
        {
            var estadosBloqueoPrestacion = Motor.LeerAliasNumeroDet("ESCALAMIENTOCONF", "ESTBLOQPRES", "4").Split(',');

            // References are stored as a JSON array of whole-number strings; for example, 125m
            // formats with "#0" as "125", giving ["125"], and 125.6m rounds to "126".
            var referencia = JsonConvert.SerializeObject(new string[] { codPrestacion.ToString("#0") });
            var tieneProcesoEscalamiento = await _escalamientoBD.TieneProcesoEscalamientoAsync(referencia, (decimal)EnumTipoOrigenEscalamiento.Prestaciones, estadosBloqueoPrestacion, null);

            if (tieneProcesoEscalamiento != null)
                return tieneProcesoEscalamiento;


            var codEmpleado = await _escalamientoBD.SeleccionarEmpleadoPrestacion(codPrestacion);
            if (codEmpleado != null)
            {
                referencia = JsonConvert.SerializeObject(new string[] { codEmpleado.Value.ToString("#0") });
                // The employee check uses the data-layer overload that takes no origin type, with
                // the same blocking states.
                tieneProcesoEscalamiento = await _escalamientoBD.TieneProcesoEscalamientoAsync(referencia, estadosBloqueoPrestacion, null);
            }


            return tieneProcesoEscalamiento;
        }



        /// <summary>
        /// Does nothing unless the named setting is "S". In that case it throws if the benefit has
        /// an open escalation.
        /// </summary>
        public void ValidarProcesoActivo(string configuracion, decimal codPrestacion)
        {
            var activo = Motor.LeerConfiguracion2(configuracion, "N") == "S";
            if (activo)
            {
                // If the alias is missing, the default text asks the administrator to configure
                // BLOQMENSAJEESC.
                var mensajeError = Motor.LeerAliasNumeroDet("ESCALAMIENTOCONF", "BLOQMENSAJEESC", "Configurar mensaje [BLOQMENSAJEESC]");
                // Blocks the calling thread until the async check finishes, because this method is
                // synchronous.
                var tieneProcesoEscalamiento = TieneProcesoEscalamientoPrestacion(codPrestacion).GetAwaiter().GetResult();

                if (tieneProcesoEscalamiento != null)
                    throw new ApplicationException($"{mensajeError} Número escalamiento: {tieneProcesoEscalamiento.Value}");
            }
        }

        /// <summary>
        /// Builds the new-request view model for an origin: the origin's reference model takes the
        /// raw references, and its normalized reference is serialized back to JSON.
        /// </summary>
        public NuevoEscalamientoViewModel CargarVistaSolicitudEscalamiento(decimal codTipoOrigenEscalamiento, decimal codAreaSolicitud, params string[] referencias)
        {
            // The decimal is cast straight to the enum, so an origin type that CargarReferencias
            // does not map throws before anything else happens.
            var modeloRef = CargarReferencias((EnumTipoOrigenEscalamiento)codTipoOrigenEscalamiento);
            modeloRef.AsignarReferencias(referencias);

            var modelo = new NuevoEscalamientoViewModel()
            {
                CodTipoOrigen = codTipoOrigenEscalamiento,
                CodAreaSolicitud = codAreaSolicitud,
                Referencias = JsonConvert.SerializeObject(modeloRef.ObtenerReferencia())
            };

            return modelo;
        }



        /// <summary>
        /// Updates the local record first. Only after that succeeds is the same change posted to
        /// the external API, when that API is enabled.
        /// </summary>
        public async Task Editar(EditarEscalamientoViewModel modelo, EnumEstadoEscalamiento nuevoEstado)
        {
            // Only the code, the new state, the new observations and the responding user are set;
            // the data layer's update decides what the other fields become.
            var escalamiento = new Escalamiento_MTH() 
            { 
                CODESCALAMIENTO = modelo.CodEscalamiento,
                CODESTADOESC = (decimal)nuevoEstado,
                OBSERVACIONES = modelo.NuevasObervaciones,
                USUARIORESPUESTA = Motor.Usuario
            };

            await EditarApi(escalamiento);

            var usarApiExterna = Motor.LeerConfiguracion2("ESCBOGCONF", "N") == "S";

            var entidadLista = await SeleccionarEntidadListaAsync();
            // Any entity with USARAPI = "S" enables the external post; the escalation's own entity
            // is not checked here.
            var entidadApi = entidadLista.FirstOrDefault(x => x.USARAPI == "S");


            if (!usarApiExterna || entidadApi == null)
                return;

            await  ClienteApiDorlenex.ConsumirApi<decimal, Escalamiento_MTH>(MetodosHttpEnum.Post, escalamiento, Motor,
               Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, Motor.LeerConfiguracion2("ESC_API_EDITARPOST", "api/Escalamiento/V1/Editar"), null);
        }

        public async Task EditarApi(Escalamiento_MTH modelo)
        {
            // The true flag is passed on to the data layer's update as is.
            await _escalamientoBD.ActulizarEscalamiento(modelo, true);
        }

        /// <summary>
        /// Chooses where to load the edit model from, based on the entity's USARAPI flag, and marks
        /// the result with EsEntidadApi.
        /// </summary>
        public async Task<EditarEscalamientoViewModel> CargarEditarApi(decimal codEscalamiento, string entidad)
        {
            var entidades = await SeleccionarEntidadListaAsync();
            var entidadApi = entidades.FirstOrDefault(x => x.CODCONEXION == entidad);
            EditarEscalamientoViewModel modeloEditar;
            // A missing entity gives a null flag, which is not "S", so unknown entities fall back
            // to local loading.
            if (entidadApi?.USARAPI != "S")
            {
                modeloEditar = await CargarEditar(codEscalamiento);
                modeloEditar.EsEntidadApi = false;

            }
            else
            {
                var usarApiExterna = Motor.LeerConfiguracion2("ESCBOGCONF", "N") == "S";


                // An entity marked for the API still needs ESCBOGCONF = "S"; otherwise loading
                // fails with the configuration message.
                if (!usarApiExterna || entidadApi == null)
                    throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");


                modeloEditar = await ClienteApiDorlenex.ConsumirApi<EditarEscalamientoViewModel, decimal>(MetodosHttpEnum.Post, codEscalamiento, Motor,
                    Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, Motor.LeerConfiguracion2("ESC_API_EDITARGET", "api/Escalamiento/V1/CargarEditar"), null);
                // The model from the API carries only serialized references, so the reference
                // object is rebuilt locally from CodTipoOrigen and Referencias.
                modeloEditar.ReferenciaObjeto = CargarModeloReferencias(modeloEditar);
                modeloEditar.EsEntidadApi = true;
            }

            return modeloEditar;
        }

        /// <summary>
        /// When esApi is true, the reference object is not rebuilt; documents and the response file
        /// are attached in both cases.
        /// </summary>
        public async Task<EditarEscalamientoViewModel> CargarEditar(decimal codEscalamiento, bool esApi = false)
        {
            var modeloEditar = await _escalamientoBD.CargarModeloEditarEscalamiento(codEscalamiento);

            if (!esApi)
            {
                modeloEditar.ReferenciaObjeto = CargarModeloReferencias(modeloEditar);

            }

            modeloEditar.Documentos = _escalamientoDocumentoPrc.CargarDocumentos(codEscalamiento);
            modeloEditar.ArchivoRespuesta = _escalamientoDocumentoPrc.CargarDocumentoRespuesta(codEscalamiento);

            return modeloEditar;
        }



        /// <summary>
        /// Only motive 39 has an adjustable model: its JSON is deserialized into
        /// ModeloDatosBasicos, or an empty one is created when the JSON is null or empty.
        /// </summary>
        public ModeloReferenciaAjustable CargarModeloAjustes(decimal codMotivo, string modeloAjuste)
        {
            ModeloReferenciaAjustable modeloAjustable = new ModeloReferenciaAjustable();
            // Every other motive returns the plain base instance created above.
            switch (codMotivo)
            {
                case 39:

                    modeloAjustable = !string.IsNullOrEmpty(modeloAjuste) ?
                        JsonConvert.DeserializeObject<ModeloDatosBasicos>(modeloAjuste) : new ModeloDatosBasicos();
                    break;

            }

            return modeloAjustable;
        }


        /// <summary>
        /// Administrators may always manage the escalation. For other users, the check runs locally
        /// or through the external API, depending on the entity's USARAPI flag.
        /// </summary>
        public async Task<bool> PuedeGestionarEscalamientoGalbedexApi(decimal codEscalamiento, string entidad)
        {
            if (await this.EsSuperUsuario(this.Motor.Usuario))
                return true;

            var entidades = await this.SeleccionarEntidadListaAsync();
            var entidadApi = entidades.FirstOrDefault(x => x.CODCONEXION == entidad);
            if (entidadApi?.USARAPI != "S")
            {
                // Local entities, including unknown connection codes, use the data-layer
                // permission check for the current user.
                return await this.PuedeGestionarEscalamientoGalbedex(codEscalamiento, this.Motor.Usuario);
            }
            else
            {
                var usarApiExterna = this.Motor.LeerConfiguracion2("ESCBOGCONF", "N") == "S";
                if (!usarApiExterna || entidadApi == null)
                    throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");

                var tienePermiso = await ClienteApiDorlenex.ConsumirApi<decimal, EscalamientoValidarUsuarioRequest>(MetodosHttpEnum.Post, new EscalamientoValidarUsuarioRequest() { CodEscalamiento = codEscalamiento, Usuario = this.Motor.Usuario}, this.Motor,
                   this.Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, this.Motor.LeerConfiguracion2("ESC_API_VALIDARUSUASIG", "api/Escalamiento/V1/ValidarUsuarioAsignacion"), null);
                // The external API answers with a number, and only the value 1 counts as
                // permission.
                return tienePermiso == 1;
            }
        }

        public async Task<bool> PuedeGestionarEscalamientoGalbedex(decimal codEscalamiento, string usuario)
        {
            return await _escalamientoBD.PuedeGestionarEscalamiento(codEscalamiento, usuario);
        }



        /// <summary>
        /// Serializes the whole adjustment model to JSON and stores it, blocking until the async
        /// write completes.
        /// </summary>
        public void ActualizarAjustesGestionEscalamiento(decimal codEscalamiento, ModeloReferenciaAjustable modelo)
        {
            string modeloSerializado = JsonConvert.SerializeObject(modelo);
            _escalamientoBD.ActualizarAjustesGestionEscalamiento(codEscalamiento, modeloSerializado).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Deserializes Referencias as a string array, so it must be a JSON array such as ["125"],
        /// and loads it into the model for the origin type.
        /// </summary>
        public IEscalamientoReferenciable CargarModeloReferencias(EditarEscalamientoViewModel modelo)
        {
            var modeloRef = CargarReferencias((EnumTipoOrigenEscalamiento)modelo.CodTipoOrigen);
            var referencias = JsonConvert.DeserializeObject<string[]>(modelo.Referencias);

            modeloRef.AsignarReferencias(referencias);

            return modeloRef;
        }

        /// <summary>
        /// Every supported origin type maps to one reference model. Vinculaciones and
        /// DeclaracionesG share ReferenciaVinculacion, and any other type throws.
        /// </summary>
        private IEscalamientoReferenciable CargarReferencias(EnumTipoOrigenEscalamiento codTipoOrigenEscalamiento)
        {
            switch (codTipoOrigenEscalamiento)
            {
                case EnumTipoOrigenEscalamiento.Certificados:
                    return new ReferenciaCertificacion();
                case EnumTipoOrigenEscalamiento.Vinculaciones:
                case EnumTipoOrigenEscalamiento.DeclaracionesG:
                    return new ReferenciaVinculacion();
                case EnumTipoOrigenEscalamiento.DeclaracionesGDet:
                    return new ReferenciaVinculacionDet();
                case EnumTipoOrigenEscalamiento.Prestaciones:
                    return new ReferenciaPrestacion();
                case EnumTipoOrigenEscalamiento.DatosBasicos:
                    return new ReferenciaDatosBasicos();
                case EnumTipoOrigenEscalamiento.Ausencias:
                    return new ReferenciaAusencia();
                case EnumTipoOrigenEscalamiento.Fallos:
                    return new ReferenciaFallos();
                case EnumTipoOrigenEscalamiento.Conciliacion:
                    return new ReferenciaConciliacion();
                default:
                    throw new ApplicationException("Por favor implemente la interfaz referencia del modulo donde esta solicitando");

            }
        }


        #region LISTAS MODELO

        /// <summary>
        /// The list methods in this region pass their arguments straight to the data layer and
        /// return its result unchanged.
        /// </summary>
        public async Task<List<AreaEscalamiento_MTH>> CargarListaAreas()
        {
            return await _escalamientoBD.CargarListaAreas();
        }

        public async Task<List<EstadoEscalamiento_MTH>> CargarListaEstados()
        {
            return await _escalamientoBD.CargarListaEstados();
        }

        public async Task<List<MotivoEscalamiento_MTH>> ObtenerMotivosEscalamiento(decimal codSubArea)
        {
            return await _escalamientoBD.ObtenerMotivos(codSubArea);
        }

        public async Task<List<AreaEscalamiento_MTH>> CargarListaAreasAEscalar(decimal codAreaSolicitud)
        {
            return await _escalamientoBD.CargarListaAreasAEscalar(codAreaSolicitud);
        }

        public async Task<List<SubAreaEscalamiento_MTH>> ObtenerSubAreasAEscalar(decimal codArea)
        {
            return await _escalamientoBD.ObtenerSubAreasAEscalar(codArea);
        }

        public async Task<List<AreaEscalamiento_MTH>> ObtenerAreasAEscalar(decimal codArea)
        {
            return await _escalamientoBD.ObtenerAreasAEscalar(codArea);
        }

        public async Task<TipoTramiteEscalamiento_MTH> ObtenerTipoTramite(decimal codMotivo)
        {
            return await _escalamientoBD.ObtenerTipoTramite(codMotivo);
        }

        public async Task<List<TipoEscalamiento_MTH>> CargarListaTipoEscalamiento()
        {
            return await _escalamientoBD.CargarListaTipoEscalamiento();
        }

        public async Task<List<Entidad_MH>> SeleccionarEntidadLista()
        {
            return await _escalamientoBD.SeleccionarEntidadLista();
        }

        /// <summary>
        /// Creates a new UsuarioBD on each call and checks whether the user has the "Administrador"
        /// role.
        /// </summary>
        public async Task<bool> EsSuperUsuario(string usuario)
        {
            UsuarioBD _usuarioBD = new UsuarioBD(Motor);
            return await _usuarioBD.TieneRol(usuario, "Administrador");
        }
        #endregion

        /// <summary>
        /// Returns the data-layer task without awaiting it. The reference uses the same
        /// single-element JSON format as benefits, with the Fallos origin type.
        /// </summary>
        public Task<List<EditarEscalamientoViewModel>> TieneProcesoEscalamientoFallos(decimal codFallo)
        {
            var referencia = JsonConvert.SerializeObject(new string[] { codFallo.ToString("#0") });
            var tieneProcesoEscalamiento = _escalamientoBD.TieneProcesoEscalamientoSancionMora(referencia, (decimal)EnumTipoOrigenEscalamiento.Fallos);
            return tieneProcesoEscalamiento;
        }

        /// <summary>
        /// Same as the check for Fallos, but with the Conciliacion origin type.
        /// </summary>
        public Task<List<EditarEscalamientoViewModel>> TieneProcesoEscalamientoConciliacion(decimal codConciliacion)
        {
            var referencia = JsonConvert.SerializeObject(new string[] { codConciliacion.ToString("#0") });
            var tieneProcesoEscalamiento = _escalamientoBD.TieneProcesoEscalamientoSancionMora(referencia, 
                (decimal)EnumTipoOrigenEscalamiento.Conciliacion);
            return tieneProcesoEscalamiento;
        }

        /// <summary>
        /// Chooses the assignment strategy from the area, then falls back to the ESCASUSUDEF
        /// setting ("Sin Asignar" by default) when no user name is found.
        /// </summary>
        public async Task<string> ObtenerUsuarioAsignacion(decimal codAreaEscalamiento, decimal codSubareaEscalamiento, decimal? codEscalamiento = null)
        {
            var esUsuarioGalbedex = await EsAreaEscalamientoGalbedex(codAreaEscalamiento);
            // Valid states come from ESTVALESC (default "1,2"); each comma-separated item must
            // parse as a decimal, or decimal.Parse throws.
            var estadosValidos = Motor.LeerConfiguracion2("ESTVALESC", "1,2")
                .Split(',').Select(decimal.Parse).ToList();

            // Because ObtenerUsuarioSED ends with "humano", the configured default is reached only
            // through the other branch or when a reused user name is blank.
            var usuarioAsginar = esUsuarioGalbedex ? await ObtenerUsuarioGalbedex(codAreaEscalamiento, codSubareaEscalamiento, estadosValidos, codEscalamiento)
                : await ObtenerUsuarioSED(codAreaEscalamiento, codSubareaEscalamiento, estadosValidos, codEscalamiento);

            return !string.IsNullOrWhiteSpace(usuarioAsginar) ? usuarioAsginar : Motor.LeerConfiguracion2("ESCASUSUDEF", "Sin Asignar");
        }

        /// <summary>
        /// Reuses the active assigned user if that user exists and INACTIVO is "N"; otherwise it
        /// searches by sub-area role first and then by area role.
        /// </summary>
        public async Task<string> ObtenerUsuarioGalbedex(decimal codAreaEscalamiento, decimal codSubareaEscalamiento, List<decimal> estadosValidos, decimal? codEscalamiento = null)
        {
            if (codEscalamiento != null)
            {
                var usuarioAsignado = await _escalamientoBD.ObtenerUsuarioAsignadoExistenteActivo(codEscalamiento);
                if (usuarioAsignado != null)
                {
                    var usuario = await _escalamientoBD.SeleccionarUsuario(usuarioAsignado.USUARIO);
                    if (usuario != null && usuario.INACTIVO == "N")
                        return usuario.USUARIO;
                }
            }


            // For example, area 3 and sub-area 7 give the roles "GestionarEsc-3-7" and
            // "GestionarEsc-3".
            var rolSubArea = $"GestionarEsc-{codAreaEscalamiento}-{codSubareaEscalamiento}";
            var rolArea = $"GestionarEsc-{codAreaEscalamiento}";

            var usuarioSubArea = await BuscarUsuarioGalbedexAsignar(rolSubArea, estadosValidos);

            return !string.IsNullOrWhiteSpace(usuarioSubArea) ? usuarioSubArea : await BuscarUsuarioGalbedexAsignar(rolArea, estadosValidos);
        }

        /// <summary>
        /// Follows the same order as ObtenerUsuarioGalbedex, but searches for objects with
        /// permission "U" instead of roles, and ends with "humano" when nothing matches.
        /// </summary>
        public async Task<string> ObtenerUsuarioSED(decimal codAreaEscalamiento, decimal codSubareaEscalamiento, List<decimal> estadosValidos, decimal? codEscalamiento = null)
        {
            if (codEscalamiento != null)
            {
                var usuarioAsignado = await _escalamientoBD.ObtenerUsuarioAsignadoExistenteActivo(codEscalamiento);
                if (usuarioAsignado != null)
                {
                    var usuario = await _escalamientoBD.SeleccionarUsuario(usuarioAsignado.USUARIO);
                    if (usuario != null && usuario.INACTIVO == "N")
                        return usuario.USUARIO;
                }
            }

            // Object names use the same pattern as the role names; for example, area 3 and
            // sub-area 7 give "GestionarEsc-3-7".
            var objetoSubArea = $"GestionarEsc-{codAreaEscalamiento}-{codSubareaEscalamiento}";
            var permiso = "U";


            var usuarioAsignar = await BuscarUsuarioSEDAsignar(objetoSubArea, permiso, estadosValidos);

            if (!string.IsNullOrWhiteSpace(usuarioAsignar))
                return usuarioAsignar;

            var objetoArea = $"GestionarEsc-{codAreaEscalamiento}";

            usuarioAsignar = await BuscarUsuarioSEDAsignar(objetoArea, permiso, estadosValidos);

            return !string.IsNullOrWhiteSpace(usuarioAsignar) ? usuarioAsignar : "humano";
        }


        private async Task<string> BuscarUsuarioGalbedexAsignar(string rolSubArea, List<decimal> estadosValidos)
        {
            return await _escalamientoBD.BuscarUsuarioGalbedexAsignar(rolSubArea, estadosValidos);
        }

        /// <summary>
        /// The codEscalamiento parameter is not passed on to the data layer.
        /// </summary>
        private async Task<string> BuscarUsuarioSEDAsignar(string objeto, string permiso, List<decimal> estadosValidos, decimal? codEscalamiento = null)
        {
            return await _escalamientoBD.ObtenerUsuarioAsignar(objeto, permiso, estadosValidos);
        }

        /// <summary>
        /// Decides which of the two assignment strategies ObtenerUsuarioAsignacion uses for the
        /// area.
        /// </summary>
        public async Task<bool> EsAreaEscalamientoGalbedex(decimal codAreaEscalamiento)
        {
           return await _escalamientoBD.EsAreaEscalamientoGalbedex(codAreaEscalamiento);
        }
    }
}
