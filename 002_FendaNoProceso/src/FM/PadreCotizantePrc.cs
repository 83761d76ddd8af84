/*
 * Runs the workflow for novelties that add or change a parent registered as a contributor: it
 * lists pending novelties, loads one with its phase and read-only flag, advances it through
 * process steps, registers its monthly payment and notifies the reporting employee. Many public
 * operations come in pairs: the Api variant checks the entity's USARAPI flag and either posts the
 * same data to a remote endpoint chosen by a configuration key or falls back to the local method.
 * Advancing a novelty follows one sequence: read the latest process entry, look up the action for
 * its step, novelty state and chosen action, and cap returns at one. It then writes the step
 * transaction, stamps the current entry with the action, inserts the next entry and notifies. In
 * ActualizarNovedad, GuardarNovedadAcDatAsync and GuardarMensualidadPago an approval can first
 * send the change to an external health-system service, which throws on failure and so stops the
 * step transaction from being written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FendaNo.Comun;
using FendaNo.Comun.Enums;
using FendaNo.Modelo;
using FendaNo.Modelo.Email;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Proceso.ClienteHttp.ApiDorlenex;
using FendaNo.BD;
using FendaNo.BD.FM;
using FendaNo.Proceso.ClienteHttp;
using FendaNo.Proceso.ClienteHttp.Hosvital.Modelos;
using FendaNo.Proceso.ClienteHttp.Hosvital.Servicios;
using Newtonsoft.Json;
using FendaNo.Modelo.Particular.FM;
using FendaNo.Proceso.Email;
using LogServiceHosvitalBD = FendaNo.BD.FM.NovedadBD;

namespace FendaNo.Proceso.FM
{
    /// <summary>
    /// Motor and SeleccionarEntidadListaAsync are inherited from BasePrc, and every helper field
    /// below is built from that same Motor.
    /// </summary>
    public class PadreCotizantePrc : BasePrc
    {
        /// <summary>
        /// Main-database access for these novelties. Methods that take an optional PadreCotizanteBD
        /// fall back to this instance when none is passed, while the pensioner routes build a
        /// second instance on another connection string.
        /// </summary>
        private readonly PadreCotizanteBD _padreCotizanteBD;
        /// <summary>
        /// Reads and updates generic novelty rows: the fresh copy each workflow method reloads
        /// before writing, the affiliate code lookup, the entity lookup and the stored
        /// external-service answer.
        /// </summary>
        private readonly NovedadBD _novedadBD;
        /// <summary>
        /// Resolves the entity that owns a novelty, reloads a novelty for notification and records
        /// notification failures.
        /// </summary>
        private readonly NovedadPrc _novedadPrc;
        /// <summary>
        /// Same NovedadBD type as _novedadBD through the using alias, kept as a separate instance
        /// and used only to build and save the request/response logs of the external service calls.
        /// </summary>
        private LogServiceHosvitalBD _logServiceHosvitalBD;
        private readonly NovedadDocumentoPrc _novedadDocumentoPrc;
        /// <summary>
        /// Read once from Motor settings. It supplies the login and service URLs, the credentials
        /// and the retry settings that InteroperabilidadNovedad hands to each external client.
        /// </summary>
        private readonly ClienteHttpConfig _clienteHttpConfig;
        /// <summary>
        /// Passed into each external request builder in InteroperabilidadNovedad, and reused for
        /// the whole life of this instance.
        /// </summary>
        private AliasNumeroDetPrc _aliasNumeroDetPrc;

        /// <summary>
        /// Builds every helper from the same Motor and caches the HTTP client settings taken from
        /// it.
        /// </summary>
        public PadreCotizantePrc(Motor motor)
            : base(motor)
        {
            _padreCotizanteBD = new PadreCotizanteBD(motor);
            _novedadBD = new NovedadBD(motor);
            _novedadPrc = new NovedadPrc(motor);
            _novedadDocumentoPrc = new NovedadDocumentoPrc(motor);
            _clienteHttpConfig = motor.Settings.ClienteHttpConfig;
            _aliasNumeroDetPrc = new AliasNumeroDetPrc(motor);
            _logServiceHosvitalBD = new LogServiceHosvitalBD(motor);
        }

        /// <summary>
        /// Builds the work list from up to three sources: the remote API when any entity is flagged
        /// for it, a pensioners database when ENTPENFOMG names a connection, and the main database.
        /// The sources are queried one after another, not in parallel, and then merged and sorted.
        /// </summary>
        public async Task<List<PadreCotizanteFiltroItem>> CargarFiltroApiAsync(PadreCotizanteFiltro filtro)
        {
            // The assigned user always comes from the current session and overwrites whatever the
            // caller put in the filter, so every source is queried for the same user.
            string usuarioAsignado = Motor.Usuario;
            filtro.USUARIOASIGNADO = usuarioAsignado;
            List<PadreCotizanteFiltroItem> resultadoApi = null;
            // Passing true makes UsarApiFiltro inspect the entity list. It returns true as soon as
            // any entity has USARAPI equal to S, whichever entity the filter targets.
            bool usarApi = await UsarApiFiltro(true);
            if (usarApi)
            {
                // The remote endpoint is chosen by the configuration key APINOV_FILPC, and its
                // rows are appended last before sorting.
                resultadoApi = await ClienteApiDorlenex.ConsumirApiConfigurada<List<PadreCotizanteFiltroItem>, PadreCotizanteFiltro>(MetodosHttpEnum.Post, filtro, this.Motor, this.Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APINOV_FILPC");
            }

            // Obtenemos los datos del filtro de pensionados
            string codConexionPens = Motor.LeerConfiguracion2("ENTPENFOMG", "");

            // Stays null when the setting is blank, and the merge below skips null or empty lists.
            List<PadreCotizanteFiltroItem> filtroNovedadPen = null;
            if (!string.IsNullOrWhiteSpace(codConexionPens))
            {
                // The setting holds a connection code, not an entity code, so the connection
                // string is resolved by connection. The new PadreCotizanteBD then runs the same
                // filter query against that database.
                string cadenaConexionPensionados = Particular.Conexion.ObtenerCadenaConexionXConexion(Motor, codConexionPens);
                PadreCotizanteBD bd = new PadreCotizanteBD(Motor, cadenaConexionPensionados);
                filtroNovedadPen = await bd.CargarFiltroAsync(filtro, filtro.USUARIOASIGNADO);
            }

            // The main-database result replaces FiltroLista, so anything the caller placed there
            // is discarded before the pensioner and remote rows are appended.
            filtro.FiltroLista = await _padreCotizanteBD.CargarFiltroAsync(filtro, usuarioAsignado);

            if (filtroNovedadPen != null && filtroNovedadPen.Any())
                filtro.FiltroLista.AddRange(filtroNovedadPen);

            if (resultadoApi != null && resultadoApi.Any())
                filtro.FiltroLista.AddRange(resultadoApi);

            // Sorting happens only when rows exist: lower OrdenPrioridad first, then older
            // FechaSolicitud first within a priority. For example, priorities 2, 1, 1, where the
            // two 1s were requested on different days, come out as the earlier 1, the later 1,
            // then 2. An empty list is returned as it is.
            if (filtro.FiltroLista.Count > 0)
                return filtro.FiltroLista.OrderBy(x => x.OrdenPrioridad).ThenBy(x => x.FechaSolicitud).ToList();
            return filtro.FiltroLista;
        }
        /// <summary>
        /// Local-only filter. Unlike CargarFiltroApiAsync it keeps an assigned user supplied by the
        /// caller, and uses the session user only when that field is blank or whitespace.
        /// </summary>
        public async Task<List<PadreCotizanteFiltroItem>> CargarFiltroAsync(PadreCotizanteFiltro filtro)
        {
            if (string.IsNullOrWhiteSpace(filtro.USUARIOASIGNADO))
                filtro.USUARIOASIGNADO = Motor.Usuario;
            return await _padreCotizanteBD.CargarFiltroAsync(filtro, filtro.USUARIOASIGNADO);
        }

        /// <summary>
        /// When the entity uses the API, sends only the novelty code and roles to APINOV_CARGNOVPC
        /// and returns the remote model unchanged. Otherwise CargarNovedadAsync builds the enriched
        /// model locally.
        /// </summary>
        public async Task<PadreCotizanteViewModel> CargarNovedadPadCotApiAsync(decimal codNovedad, List<string> rolUsuarioLista, decimal codEntidad)
        {
            string codEntidadPens = Motor.LeerConfiguracion2("ENTPEN", "");
            RequestPC datosEnvio = new RequestPC
            {
                CodNovedad = codNovedad,
                RolUsuarioLista = rolUsuarioLista
            };

            bool usarApi = await UsarApi(codEntidad, true);
            if (usarApi)
            {
                PadreCotizanteViewModel modelo;
                modelo = await ClienteApiDorlenex.ConsumirApiConfigurada<PadreCotizanteViewModel, RequestPC>(MetodosHttpEnum.Post, datosEnvio, this.Motor, this.Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APINOV_CARGNOVPC");
                return modelo;
            }

            return await CargarNovedadAsync(codNovedad, rolUsuarioLista);
        }

        /// <summary>
        /// Loads the full detail model and enriches it with the affiliate code, the new contributor
        /// name for type 107, age, court name, phase, role flags, payment data in phase 4 and the
        /// read-only flag. A missing novelty raises ApplicationException carrying its code.
        /// </summary>
        public async Task<PadreCotizanteViewModel> CargarNovedadAsync(decimal codNovedad, List<string> rolUsuarioLista)
        {
            PadreCotizanteViewModel novedad = await _padreCotizanteBD.CargarNovedad(codNovedad);
            if (novedad == null)
                throw new ApplicationException($"No se pudo cargar la novedad de padres cotizantes con identificador {codNovedad}");

            // The affiliate code is looked up by the reference document number and type, not by
            // the parent's own document.
            novedad.CODAFILIADO = await _novedadBD.TraerCodAfiliado(novedad.Novedad.NUMERODOCUMENTOREF, novedad.Novedad.CODTIPODOCUMENTOREF);
            // Only type 107 carries a new document, so only then is the holder's full name looked
            // up; a lookup miss yields null through the null-conditional. Every other type gets an
            // empty string. NUEVOCODTIPODOCUMENTO must have a value for type 107.
            novedad.NOMBRENUEVOCOTIZANTE = novedad.Novedad.CODTIPONOVEDAD == 107 ? (await _novedadBD.TraerfiliadoXDocumento(novedad.Novedad.NUEVONUMERODOCUMENTO, novedad.Novedad.NUEVOCODTIPODOCUMENTO.Value))?.NOMBRECOMPLETO : string.Empty;
            // Age is computed only when a birth date exists; otherwise EDAD keeps the value the
            // loaded model had.
            if (novedad.Novedad.FECHANACIMIENTO.HasValue)
                novedad.EDAD = Util.CalcularEdad(novedad.Novedad.FECHANACIMIENTO.Value);
            Particular.FM.NovedadPPrc novedadPPrc = new Particular.FM.NovedadPPrc(Motor, codNovedad);
            // A null CODTERCERO becomes 0 before the court lookup, and a court that is not found
            // leaves NOMBREJUZGADO null.
            novedad.NOMBREJUZGADO = (await novedadPPrc.SeleccionarJuzgadoAsync(novedad.Novedad.CODTERCERO.GetValueOrDefault()))?.TERCERO;
            Novedad_MFM novedadActual = await _novedadBD.SeleccionarAsync(novedad.Novedad.CODNOVEDAD);
            // The effective period is today up to day 5 and day 1 of next month from day 6 on. For
            // example, on day 20 AddMonths(1) gives day 20 of next month, which is rebuilt as day
            // 1; the rebuild also absorbs the clamping AddMonths does on day 31.
            DateTime? fechaEfectiva = DateTime.Now;
            if (DateTime.Now.Day >= 6)
            {
                fechaEfectiva = DateTime.Now.AddMonths(1);
                fechaEfectiva = new DateTime(fechaEfectiva.Value.Year, fechaEfectiva.Value.Month, 1);
            }

            // The entity is needed here only for its name in the payment block below.
            FendaNo.Modelo.PE.Entidad_MH entidad = await _novedadPrc.ObtenerEntidad(novedad.Novedad.CODNOVEDAD);
            // The phase comes from the latest process entry; ObtenerFase maps step and state
            // combinations to 1, 2, 4 or 99.
            novedad.FASE = await ObtenerFase(novedadPPrc, codNovedad, novedad.Novedad.CODESTADONOVEDAD);
            // The coordinator role sets both flags, each specialist role sets only its own, and an
            // empty role list leaves both false.
            novedad.ESROLAFILIACION = rolUsuarioLista.Any(x => x == "CoordPadreCotizante" || x == "PadreCotizanteAfiliacion");
            novedad.ESROLINGRESOSRECAUDOS = rolUsuarioLista.Any(x => x == "CoordPadreCotizante" || x == "PadreCotizanteIngresoRecaudo");
            // In phase 4 the model gets a fresh payment template built from the database copy,
            // with the entity name and a period written as year/month without zero padding. For
            // example, month 3 gives the year followed by /3.
            if (novedad.FASE == 4)
            {
                novedad.MensualidadPago = InformacionMensualidadPago(novedadActual);
                novedad.MensualidadPago.Entidad = entidad.ENTIDAD;
                novedad.MensualidadPago.PeriodoPago = $"{fechaEfectiva.Value.Year}/{fechaEfectiva.Value.Month}";                
            }
            // The entity code on the document block comes from the database copy of the novelty,
            // not from the loaded view model.
            novedad.DOCUMENTO.CodEntidad = novedadActual.CODENTIDAD;
            // Read-only when the user lacks the role for the current phase: phase 1 needs the
            // affiliation role and phase 2 the income-collection role. Phases 4 and 99 are never
            // read-only here, whatever the roles.
            novedad.SOLOCONSULTA = novedad.FASE == 1 && !novedad.ESROLAFILIACION ? true : novedad.FASE == 2 && !novedad.ESROLINGRESOSRECAUDOS ? true : false;
            return novedad;
        }

        /// <summary>
        /// Lighter variant over CargarNovedadPC that fills the affiliate code, age, court name,
        /// phase, role flags and read-only flag. It skips the new contributor name, the entity
        /// lookup, the effective period and the payment block.
        /// </summary>
        public async Task<PadreCotizanteViewModel> CargarNovedadPCAsync(decimal codNovedad, List<string> rolUsuarioLista)
        {
            PadreCotizanteViewModel novedad = await _padreCotizanteBD.CargarNovedadPC(codNovedad);
            if (novedad == null)
                throw new ApplicationException($"No se pudo cargar la novedad de padres cotizantes con identificador {codNovedad}");

            novedad.CODAFILIADO = await _novedadBD.TraerCodAfiliado(novedad.Novedad.NUMERODOCUMENTOREF, novedad.Novedad.CODTIPODOCUMENTOREF);

            if (novedad.Novedad.FECHANACIMIENTO.HasValue)
                novedad.EDAD = Util.CalcularEdad(novedad.Novedad.FECHANACIMIENTO.Value);
            Particular.FM.NovedadPPrc novedadPPrc = new Particular.FM.NovedadPPrc(Motor, codNovedad);
            novedad.NOMBREJUZGADO = (await novedadPPrc.SeleccionarJuzgadoAsync(novedad.Novedad.CODTERCERO.GetValueOrDefault()))?.TERCERO;

            novedad.FASE = await ObtenerFase(novedadPPrc, codNovedad, novedad.Novedad.CODESTADONOVEDAD);
            novedad.ESROLAFILIACION = rolUsuarioLista.Any(x => x == "CoordPadreCotizante" || x == "PadreCotizanteAfiliacion");
            novedad.ESROLINGRESOSRECAUDOS = rolUsuarioLista.Any(x => x == "CoordPadreCotizante" || x == "PadreCotizanteIngresoRecaudo");
            novedad.SOLOCONSULTA = novedad.FASE == 1 && !novedad.ESROLAFILIACION ? true : novedad.FASE == 2 && !novedad.ESROLINGRESOSRECAUDOS ? true : false;
            return novedad;
        }

        /// <summary>
        /// Same routing as CargarNovedadPadCotApiAsync, but to the endpoint keyed APINOV_CARGNOVPC2
        /// and, locally, to CargarNovedadPCAsync.
        /// </summary>
        public async Task<PadreCotizanteViewModel> CargarNovedadPCApiAsync(decimal codNovedad, List<string> rolUsuarioLista, decimal codEntidad)
        {
            string codEntidadPens = Motor.LeerConfiguracion2("ENTPEN", "");
            RequestPC datosEnvio = new RequestPC
            {
                CodNovedad = codNovedad,
                RolUsuarioLista = rolUsuarioLista
            };

            bool usarApi = await UsarApi(codEntidad, true);
            if (usarApi)
            {
                PadreCotizanteViewModel modelo;
                modelo = await ClienteApiDorlenex.ConsumirApiConfigurada<PadreCotizanteViewModel, RequestPC>(MetodosHttpEnum.Post, datosEnvio, this.Motor, this.Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APINOV_CARGNOVPC2");
                return modelo;
            }

            return await CargarNovedadPCAsync(codNovedad, rolUsuarioLista);
        }
        /// <summary>
        /// Maps the latest process entry to a screen phase. The novelty must have at least one
        /// process entry: with none, LastOrDefault yields null and reading its fields throws.
        /// </summary>
        private async Task<decimal> ObtenerFase(Particular.FM.NovedadPPrc novedadPPrc, decimal codNovedad, decimal codEstadoNovedad)
        {
            List<ProcesoNovedad_MFM> procesoNovedadLista = await novedadPPrc.SeleccionarProcesoNovedadListaAsync(codNovedad);
            ProcesoNovedad_MFM procesoNovedad = procesoNovedadLista.OrderBy(x => x.CODPROCESONOVEDAD).LastOrDefault();
            // Checked first: novelty state 107 with the latest entry at step 121 and step state 21
            // is phase 1. This runs before the general rules, which all require step state 20.
            if (107 == codEstadoNovedad && procesoNovedad.CODESTADOPASO == 21
                && procesoNovedad.CODPROCESOPASO == 121) return 1;

            // Steps 102, 112 or 123 with step state 20 give phase 1; steps 103, 113 or 122 give
            // phase 2; steps 105 or 125 give phase 4. For example, step 113 with state 20 returns
            // 2.
            if ((procesoNovedad.CODPROCESOPASO == 102
                || procesoNovedad.CODPROCESOPASO == 112
                || procesoNovedad.CODPROCESOPASO == 123)
                && procesoNovedad.CODESTADOPASO == 20)
                return 1;

            if ((procesoNovedad.CODPROCESOPASO == 103
                || procesoNovedad.CODPROCESOPASO == 113
                || procesoNovedad.CODPROCESOPASO == 122)
                && procesoNovedad.CODESTADOPASO == 20)
                return 2;

            if ((procesoNovedad.CODPROCESOPASO == 105
                || procesoNovedad.CODPROCESOPASO == 125)
                && procesoNovedad.CODESTADOPASO == 20)
                return 4;

            // Any other combination, including a listed step whose state is not 20, returns 99,
            // which no role rule treats as read-only.
            return 99;
        }

        /// <summary>
        /// Advances a novelty by the chosen action without calling the external service. It
        /// resolves the transition, enforces the single-return rule and sets an effective date on
        /// approval. It keeps or reassigns the owner, writes the step transaction, stamps the
        /// current process entry, inserts the next one and notifies.
        /// </summary>
        public async Task<PadreCotizanteViewModel> GuardarNovedad(PadreCotizanteViewModel novedad)
        {
            Particular.FM.NovedadPPrc _novedadPPrc = new Particular.FM.NovedadPPrc(Motor, novedad.Novedad.CODNOVEDAD);
            ProcesoNovedad_MFM nuevoProcesoNovedad = null;
            // The action chosen on screen also becomes the state written to the current process
            // entry after the transaction.
            decimal codEstadoPaso = novedad.ACCION;
            FendaNo.Modelo.PE.Entidad_MH entidad = await _novedadPrc.ObtenerEntidad(novedad.Novedad.CODNOVEDAD);
            List<ProcesoNovedad_MFM> procesoNovedadLista = await _novedadPPrc.SeleccionarProcesoNovedadListaAsync(novedad.Novedad.CODNOVEDAD);
            // The entry with the highest CODPROCESONOVEDAD is taken as the current one; an empty
            // list throws here.
            decimal codProcesoNovedad = procesoNovedadLista.OrderBy(x => x.CODPROCESONOVEDAD).LastOrDefault().CODPROCESONOVEDAD;
            // Reloads that entry through the selector that also receives the entity; its
            // CODPROCESOPASO drives the action lookup.
            ProcesoNovedad_MFM procesoNovedad = await _novedadPPrc.SeleccionarProcesoNovedadAsyncAPI(codProcesoNovedad, novedad.Novedad.CODNOVEDAD, entidad);

            // Looks up the transition for the current step, the novelty state sent by the client
            // and the chosen action. A null result leaves the new novelty state null and creates
            // no next entry.
            ProcesoAccion_MFM procesoAccion = await _novedadPPrc.SeleccionarProcesoAccionPadresCotizantesAsyncApi(procesoNovedad.CODPROCESOPASO, novedad.Novedad.CODESTADONOVEDAD, codEstadoPaso, entidad);

            decimal? codEstadoNovedad = null;
            if (procesoAccion != null)
            {
                codEstadoNovedad = procesoAccion.CODESTADONOVEDAD;
                // CODESTADOPASOSIGUIENTE is read with .Value whenever a next step exists, so the
                // transition must define the next step and its state together.
                if (procesoAccion.CODPROCESOPASOSIGUIENTE.HasValue) nuevoProcesoNovedad = new ProcesoNovedad_MFM { CODNOVEDAD = novedad.Novedad.CODNOVEDAD, CODPROCESOPASO = procesoAccion.CODPROCESOPASOSIGUIENTE.Value, CODESTADOPASO = procesoAccion.CODESTADOPASOSIGUIENTE.Value };

                // The count covers earlier returns at this same step, plus one if the current
                // action is itself a return. A second return at a step therefore gives 2 and
                // throws; returns at other steps are not counted.
                decimal devueltasAfiliacion = await ContarNovedadesDevueltasAsync(procesoNovedadLista, EnumPadreCotizanteEstadoPaso.Devuelto, novedad.ACCION, procesoNovedad.CODPROCESOPASO);
                if (devueltasAfiliacion > 1)
                {
                    throw new ApplicationException("Una novedad solo puede ser devuelta en una ocasión, si la novedad no cumple con algún requerimiento proceda a rechazar");
                }
            }

            // These flags keep their initial values in this method and go to the transaction as
            // they are; only fechaEfectiva can change below.
            bool actualizarAEstadoAprobadoPorReportar = false;
            bool crearRetiroFechaFuturaXFalloF = false;
            // Valida si es una novedad para hacer una modificacion para crear o editar un nuevo afiliado
            bool editarAfiliacion = false;
            DateTime? fechaEfectiva = null;
            // Fresh database copy of the novelty. Its type, state and assigned user drive the
            // decisions below, not the values sent by the client.
            Novedad_MFM novedadActual = await _novedadBD.SeleccionarAsync(novedad.Novedad.CODNOVEDAD);
            // Builds the affiliate record from the stored novelty and the affiliate code carried
            // by the view model.
            Afiliado_MFM afiliado = ObtenerAfiliadoXNovedad(novedadActual, novedad.CODAFILIADO);

            // The approval phase depends on the type: type 104 is approved in phase 1, every other
            // type in phase 2. Only action 21 in that phase sets an effective date.
            if ((novedad.FASE == 2 && novedadActual.CODTIPONOVEDAD != 104) || (novedadActual.CODTIPONOVEDAD == 104 && novedad.FASE == 1))
            {
                if (novedad.ACCION == 21)
                {
                    // Type 104 always takes now. Other types move to day 1 of next month from day
                    // 6 on: type 101 approved on day 9 gets day 1 of the next month, and on day 4
                    // gets now.
                    if (DateTime.Now.Day >= 6 && novedadActual.CODTIPONOVEDAD != 104)
                    {
                        fechaEfectiva = DateTime.Now.AddMonths(1);
                        fechaEfectiva = new DateTime(fechaEfectiva.Value.Year, fechaEfectiva.Value.Month, 1);
                    }
                    else fechaEfectiva = DateTime.Now;
                    // When the transition leads to step 105 or 125 and sets novelty state 112, the
                    // returned model moves to phase 4. It then carries the same payment block that
                    // CargarNovedadAsync builds for that phase.
                    if ((procesoAccion?.CODPROCESOPASOSIGUIENTE == 105 || procesoAccion?.CODPROCESOPASOSIGUIENTE == 125) && codEstadoNovedad == 112)
                    {
                        novedad.FASE = 4;
                        novedad.MensualidadPago = InformacionMensualidadPago(novedadActual);
                        novedad.MensualidadPago.Entidad = entidad.ENTIDAD;
                        novedad.MensualidadPago.PeriodoPago = $"{fechaEfectiva.Value.Year}/{fechaEfectiva.Value.Month}";
                    }
                }
            }
            // Type 104 in phase 2 whose resulting state is anything but 108, including none, is
            // reassigned to the user the database picks for its state and type. Every other case
            // keeps the stored assigned user and overrides what the client sent.
            if (novedadActual.CODTIPONOVEDAD == 104 && novedad.FASE == 2 && codEstadoNovedad != 108)
                novedad.Novedad.USUARIOASIGNADO = await _padreCotizanteBD.BuscarUsuarioAsignar(novedadActual.CODESTADONOVEDAD, novedadActual.CODTIPONOVEDAD);
            else novedad.Novedad.USUARIOASIGNADO = novedadActual.USUARIOASIGNADO;
            // Persists the step, handing over the flags and the effective date computed above in
            // one call.
            await _padreCotizanteBD.TransaccionSiguientePaso(novedad, afiliado, entidad.CODENTIDAD, codEstadoNovedad, editarAfiliacion, actualizarAEstadoAprobadoPorReportar, fechaEfectiva, crearRetiroFechaFuturaXFalloF);

            // The current entry is stamped with the action only after the transaction returns, and
            // then the next entry is inserted. If the transaction throws, neither process write
            // happens.
            await _novedadPPrc.ActualizarEstadoProcesoNovedadAsyncApi(codProcesoNovedad, codEstadoPaso, entidad);
            if (nuevoProcesoNovedad != null) await _novedadPPrc.InsertarProcesoNovedadAsyncApi(nuevoProcesoNovedad, entidad);

            // Notification runs last and catches its own errors, so a failed alert or email does
            // not undo the saved step; pendPagare is false here.
            await NotificarELNovedad(_novedadPPrc, novedad.Novedad.CODNOVEDAD, "NOVPADCOTCAMEST", "Cambio estado Novedad Padre Cotizante.", "/GALBEDEX/PadreCotizante/Filtro", true, false);
            return novedad;
        }

        /// <summary>
        /// Sends the model to APINOV_GUARDARNVPC and returns the remote result when the entity uses
        /// the API; otherwise runs GuardarNovedad locally.
        /// </summary>
        public async Task<PadreCotizanteViewModel> GuardarNovedadApi(PadreCotizanteViewModel novedad, decimal codEntidad)
        {
            string codEntidadPens = Motor.LeerConfiguracion2("ENTPEN", "");

            bool usarApi = await UsarApi(codEntidad, true);
            if (usarApi)
            {
                PadreCotizanteViewModel modelo;
                modelo = await ClienteApiDorlenex.ConsumirApiConfigurada<PadreCotizanteViewModel, PadreCotizanteViewModel>(MetodosHttpEnum.Post, novedad, this.Motor, this.Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APINOV_GUARDARNVPC");
                return modelo;
            }

            return await GuardarNovedad(novedad);
        }

        /// <summary>
        /// Runs the alternate vinculation query and the main-database query at the same time, both
        /// on the connection string of the filter's entity, then joins the results. CODENTIDAD must
        /// have a value, because .Value is read without a check.
        /// </summary>
        public async Task<List<PadreCotizanteFiltroPagoMensualItem>> CargarFiltroPagoMensual(PadreCotizanteFiltroPagoMensual filtro)
        {
            // Only the main query receives the session user.
            string usuarioAsignado = Motor.Usuario;
            
            PE.VinculacionPrc vinculacionPrc = new PE.VinculacionPrc(Motor);
            string cadenaConexion = Particular.Conexion.ObtenerCadenaConexionXEntidad(Motor, filtro.CODENTIDAD.Value);
            Task<List<PadreCotizanteFiltroPagoMensualItem>> filtroAlterno = vinculacionPrc.CargarFiltroPadresCotizantesPagoMensual(filtro, cadenaConexion);

            Task<List<PadreCotizanteFiltroPagoMensualItem>> filtroPrincipal = this._padreCotizanteBD.CargarFiltroPagoMensualPrincipal2(filtro, usuarioAsignado, cadenaConexion);

            // Waits for both tasks. If either throws, WhenAll rethrows and no partial list is
            // returned; after it completes, reading Result does not block.
            await Task.WhenAll(new List<Task<List<PadreCotizanteFiltroPagoMensualItem>>> { filtroAlterno, filtroPrincipal });

            List<PadreCotizanteFiltroPagoMensualItem> listaAlterna = filtroAlterno.Result;
            List<PadreCotizanteFiltroPagoMensualItem> listaPrincipal = filtroPrincipal.Result;
            // Main rows come first, then the alternate rows, with no deduplication or sorting.
            return listaPrincipal.Concat(listaAlterna).ToList();
        }

        /// <summary>
        /// Uses the remote endpoint APINOV_CARFILPAGMENPC when the entity uses the API, otherwise
        /// the parallel local query.
        /// </summary>
        public async Task<List<PadreCotizanteFiltroPagoMensualItem>> CargarFiltroPagoMensualApi(PadreCotizanteFiltroPagoMensual filtro, decimal codEntidad)
        {
            string codEntidadPens = Motor.LeerConfiguracion2("ENTPEN", "");
            bool usarApi = await UsarApi(codEntidad, true);
            if (usarApi)
            {
                List<PadreCotizanteFiltroPagoMensualItem> modelo;
                modelo = await ClienteApiDorlenex.ConsumirApiConfigurada<List<PadreCotizanteFiltroPagoMensualItem>, PadreCotizanteFiltroPagoMensual>(MetodosHttpEnum.Post, filtro, this.Motor, this.Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APINOV_CARFILPAGMENPC");
                return modelo;
            }

            return await CargarFiltroPagoMensual(filtro);
        }
        /// <summary>
        /// Reads one payment detail from the main database by novelty, contributor document and
        /// consecutive.
        /// </summary>
        public async Task<PadreCotizantePagoMensualDetalle> CargarPagoMensualDetalle(decimal codNovedad, string numeroDocumento, decimal consecutivo)
        {
            return await _padreCotizanteBD.CargarPagoMensualidadDetalle(codNovedad, numeroDocumento, consecutivo);
        }

        /// <summary>
        /// Sends the three keys to APINOV_CARGARPAGMENPC when the entity uses the API, otherwise
        /// reads locally.
        /// </summary>
        public async Task<PadreCotizantePagoMensualDetalle> CargarPagoMensualDetalleApi(decimal codNovedad, string numeroDocumento, decimal consecutivo, decimal codEntidad)
        {
            string codEntidadPens = Motor.LeerConfiguracion2("ENTPEN", "");
            RequestPC datosEnvio = new RequestPC
            {
                CodNovedad = codNovedad,
                NumDocumento = numeroDocumento,
                Consecutivo = consecutivo
            };

            bool usarApi = await UsarApi(codEntidad, true);
            if (usarApi)
            {
                PadreCotizantePagoMensualDetalle modelo;
                modelo = await ClienteApiDorlenex.ConsumirApiConfigurada<PadreCotizantePagoMensualDetalle, RequestPC>(MetodosHttpEnum.Post, datosEnvio, this.Motor, this.Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APINOV_CARGARPAGMENPC");
                return modelo;
            }

            return await CargarPagoMensualDetalle(codNovedad, numeroDocumento, consecutivo);
        }

        /// <summary>
        /// Reads the payment detail through VinculacionPrc instead of the main database, passing
        /// the entity code along with the novelty and document.
        /// </summary>
        public async Task<PadreCotizantePagoMensualDetalle> CargarPagoMensualDetalleAlterno(decimal codEntidad, decimal codNovedad, string numeroDocumento)
        {
            PE.VinculacionPrc vinculacionPrc = new PE.VinculacionPrc(Motor);
            return await vinculacionPrc.CargarPagoMensualDetalle(codEntidad, codNovedad, numeroDocumento);
        }

        /// <summary>
        /// Same routing as CargarPagoMensualDetalleApi, but against APINOV_CARGARPAGMENAPC and,
        /// locally, CargarPagoMensualDetalleAlterno.
        /// </summary>
        public async Task<PadreCotizantePagoMensualDetalle> CargarPagoMensualDetalleaAternoApi(decimal codEntidad, decimal codNovedad, string numeroDocumento)
        {
            string codEntidadPens = Motor.LeerConfiguracion2("ENTPEN", "");
            RequestPC datosEnvio = new RequestPC
            {
                CodNovedad = codNovedad,
                CodEntidad = codEntidad,
                NumDocumento = numeroDocumento
            };
            bool usarApi = await UsarApi(codEntidad, true);
            if (usarApi)
            {
                PadreCotizantePagoMensualDetalle modelo;
                modelo = await ClienteApiDorlenex.ConsumirApiConfigurada<PadreCotizantePagoMensualDetalle, RequestPC>(MetodosHttpEnum.Post, datosEnvio, this.Motor, this.Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APINOV_CARGARPAGMENAPC");
                return modelo;
            }

            return await CargarPagoMensualDetalleAlterno(codEntidad, codNovedad, numeroDocumento);
        }

        /// <summary>
        /// Updates the payment state through the given data-access object, or the main one when
        /// null, then notifies with email enabled. The update comes first, so a notification
        /// failure leaves it saved.
        /// </summary>
        public async Task ActualizarDetallePagoMensual(PadreCotizantePagoMensualDetalle modelo, PadreCotizanteBD padreCotizanteBD = null)
        {
            if (padreCotizanteBD == null) padreCotizanteBD = _padreCotizanteBD;
            Particular.FM.NovedadPPrc _novedadPPrc = new Particular.FM.NovedadPPrc(Motor, modelo.CodNovedad);
            await padreCotizanteBD.ActualizarEstadoPagoMensual(modelo);
            await NotificarELNovedad(_novedadPPrc, modelo.CodNovedad, "NOVPADCOTCAMEST", "Cambio de estado mensualidad pago cotizante.", "/GALBEDEX/PadreCotizante/FiltroHistorialPago", true);
        }

        /// <summary>
        /// Three routes: the remote endpoint when the entity uses the API; the pensioners database
        /// when ENTPEN holds the payment's entity code; otherwise the main database. A non-numeric
        /// ENTPEN makes decimal.Parse throw on the local path.
        /// </summary>
        public async Task ActualizarDetallePagoMensualaApi(PadreCotizantePagoMensualDetalle modelo)
        {
            string codEntidadPens = Motor.LeerConfiguracion2("ENTPEN", "");
            bool usarApi = await UsarApi(modelo.CodEntidad, true);
            if (usarApi)
            {
                PadreCotizantePagoMensualDetalle modeloPC;
                modeloPC = await ClienteApiDorlenex.ConsumirApiConfigurada<PadreCotizantePagoMensualDetalle, PadreCotizantePagoMensualDetalle>(MetodosHttpEnum.Post, modelo, this.Motor, this.Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APINOV_ACTDETPAGPC");

            }
            else if (!string.IsNullOrWhiteSpace(codEntidadPens) && decimal.Parse(codEntidadPens) == modelo.CodEntidad)
            {
                // The connection here is resolved by entity code, unlike the filter, which
                // resolves ENTPENFOMG by connection code.
                string cadenaConexionPensionados = Particular.Conexion.ObtenerCadenaConexionXEntidad(Motor, decimal.Parse(codEntidadPens));
                PadreCotizanteBD bd = new PadreCotizanteBD(Motor, cadenaConexionPensionados);
                await ActualizarDetallePagoMensual(modelo, bd);
            }
            else
                await ActualizarDetallePagoMensual(modelo, null);
        }

        /// <summary>
        /// Approves one monthly payment identified by novelty, document, period and consecutive,
        /// using the given data-access object or the main one, then notifies with email enabled.
        /// </summary>
        public async Task AprobarDetallePagoMensual(decimal codNovedad, string numeroDocumento, string periodoPago, decimal consecutivo, PadreCotizanteBD padreCotizanteBD = null)
        {
            if (padreCotizanteBD == null)
            {
                padreCotizanteBD = _padreCotizanteBD;
            }
            Particular.FM.NovedadPPrc _novedadPPrc = new Particular.FM.NovedadPPrc(Motor, codNovedad);
            await padreCotizanteBD.AprobarEstadoPagoMensual(codNovedad, numeroDocumento, periodoPago, consecutivo);
            await NotificarELNovedad(_novedadPPrc, codNovedad, "NOVPADCOTCAMEST", "Cambio de estado mensualidad pago cotizante.", "/GALBEDEX/PadreCotizante/FiltroHistorialPago", true);
        }

        /// <summary>
        /// Same three-way routing as ActualizarDetallePagoMensualaApi; the remote route sends the
        /// identifying fields to APINOV_APRDETPAGPC.
        /// </summary>
        public async Task AprobarDetallePagoMensualApi(decimal codNovedad, string numeroDocumento, string periodoPago, decimal consecutivo, decimal codEntidad)
        {
            string codEntidadPens = Motor.LeerConfiguracion2("ENTPEN", "");
             bool usarApi = await UsarApi(codEntidad, true);
             if(usarApi)
            {
                PadreCotizanteViewModel modelo;
                RequestPC datosEnvio = new RequestPC
                {
                    CodNovedad = codNovedad,
                    NumDocumento = numeroDocumento,
                    PeriodoPago = periodoPago,
                    Consecutivo = consecutivo
                };
                modelo = await ClienteApiDorlenex.ConsumirApiConfigurada<PadreCotizanteViewModel, RequestPC>(MetodosHttpEnum.Post, datosEnvio, this.Motor, this.Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APINOV_APRDETPAGPC");
            }
            else if (!string.IsNullOrWhiteSpace(codEntidadPens) && decimal.Parse(codEntidadPens) == codEntidad)
            {
                // Builds a PadreCotizanteBD on the pensioners connection and hands it to the local
                // method, which then writes there instead of the main database.
                string cadenaConexionPensionados = Particular.Conexion.ObtenerCadenaConexionXEntidad(Motor, decimal.Parse(codEntidadPens));
                PadreCotizanteBD bd = new PadreCotizanteBD(Motor, cadenaConexionPensionados);
                await AprobarDetallePagoMensual(codNovedad, numeroDocumento, periodoPago, consecutivo, bd);
            }
            else
                await AprobarDetallePagoMensual(codNovedad, numeroDocumento, periodoPago, consecutivo, null);
        }

        /// <summary>
        /// Advances a novelty like GuardarNovedad, with three differences. For action 21 it first
        /// pushes the change to the external service and marks the affiliate for editing. It always
        /// keeps the stored assigned user, saves the edited motive fields onto the fresh database
        /// copy, and may send the affiliate edit to other platforms.
        /// </summary>
        public async Task<PadreCotizanteViewModel> ActualizarNovedad(PadreCotizanteViewModel novedad)
        {
            Particular.FM.NovedadPPrc _novedadPPrc = new Particular.FM.NovedadPPrc(Motor, novedad.Novedad.CODNOVEDAD);
            ProcesoNovedad_MFM nuevoProcesoNovedad = null;
            decimal codEstadoPaso = novedad.ACCION;
            FendaNo.Modelo.PE.Entidad_MH entidad = await _novedadPrc.ObtenerEntidad(novedad.Novedad.CODNOVEDAD);
            List<ProcesoNovedad_MFM> procesoNovedadLista = await _novedadPPrc.SeleccionarProcesoNovedadListaAsync(novedad.Novedad.CODNOVEDAD);
            // The last entry by CODPROCESONOVEDAD is the current step; an empty list throws when
            // its code is read.
            ProcesoNovedad_MFM ultimoProceso = procesoNovedadLista.OrderBy(x => x.CODPROCESONOVEDAD).LastOrDefault();
            decimal codProcesoNovedad = ultimoProceso.CODPROCESONOVEDAD;
            ProcesoNovedad_MFM procesoNovedad = await _novedadPPrc.SeleccionarProcesoNovedadAsyncAPI(codProcesoNovedad, novedad.Novedad.CODNOVEDAD, entidad);

            ProcesoAccion_MFM procesoAccion = await _novedadPPrc.SeleccionarProcesoAccionPadresCotizantesAsyncApi(procesoNovedad.CODPROCESOPASO, novedad.Novedad.CODESTADONOVEDAD, codEstadoPaso, entidad);

            decimal? codEstadoNovedad = null;
            if (procesoAccion != null)
            {
                codEstadoNovedad = procesoAccion.CODESTADONOVEDAD;
                if (procesoAccion.CODPROCESOPASOSIGUIENTE.HasValue)
                {
                    nuevoProcesoNovedad = new ProcesoNovedad_MFM
                    {
                        CODNOVEDAD = novedad.Novedad.CODNOVEDAD,
                        CODPROCESOPASO = procesoAccion.CODPROCESOPASOSIGUIENTE.Value,
                        CODESTADOPASO = procesoAccion.CODESTADOPASOSIGUIENTE.Value
                    };
                }

                // Same single-return rule as GuardarNovedad: a second return at the same step
                // throws before anything is written.
                decimal devueltas = await ContarNovedadesDevueltasAsync(procesoNovedadLista, EnumPadreCotizanteEstadoPaso.Devuelto, novedad.ACCION, procesoNovedad.CODPROCESOPASO);
                if (devueltas > 1)
                    throw new ApplicationException("Una novedad solo puede ser devuelta en una ocasión, si la novedad no cumple con algún requerimiento proceda a rechazar");
            }

            bool actualizarAEstadoAprobadoPorReportar = false;
            bool crearRetiroFechaFuturaXFalloF = false;
            bool editarAfiliacion = false;
            // fechaEfectiva stays null in this method, as do the two report flags.
            DateTime? fechaEfectiva = null;
            Novedad_MFM novedadActual = await _novedadBD.SeleccionarAsync(novedad.Novedad.CODNOVEDAD);
            Afiliado_MFM afiliado = ObtenerAfiliadoXNovedad(novedadActual, novedad.CODAFILIADO);
            // Action 21 calls the external service before any local step write. A failed or
            // rejected call throws, so neither the step transaction nor the process entries are
            // written.
            if (novedad.ACCION == 21)
            {
                await InteroperabilidadNovedad(novedadActual);
                editarAfiliacion = true;
            }

            // Only the motive and return-motive fields come from the client. They are copied onto
            // the database copy, which then replaces the client's novelty, so every other field
            // the client sent is dropped before the transaction.
            novedadActual.CODMOTIVO = novedad.Novedad.CODMOTIVO;
            novedadActual.CODMOTIVODEVOLUCION = novedad.Novedad.CODMOTIVODEVOLUCION;
            novedadActual.MOTIVODESCRIPCION = novedad.Novedad.MOTIVODESCRIPCION;
            novedadActual.MOTIVODEVOLUCIONDESCRIPCION = novedad.Novedad.MOTIVODEVOLUCIONDESCRIPCION;
            novedad.Novedad = novedadActual;
            await _padreCotizanteBD.TransaccionSiguientePaso(novedad, afiliado, entidad.CODENTIDAD, codEstadoNovedad, editarAfiliacion, actualizarAEstadoAprobadoPorReportar, fechaEfectiva, crearRetiroFechaFuturaXFalloF);

            // When APAGARVERSHOSVI is S, the affiliate was edited and the type is 102, the edit is
            // also sent through AfiliadoTFMMultiinsercion with EditarAfiliado as the local writer.
            // The non-short-circuit & still yields the same boolean result.
            UtilPrc utilPrc = new UtilPrc(Motor);
            string valConfig = await utilPrc.CargarConfiguracion("APAGARVERSHOSVI");
            if (valConfig == "S" & editarAfiliacion && novedad.Novedad.CODTIPONOVEDAD == 102)
            {
                if (afiliado.CODTIPOAFILIADO == 1) afiliado.CODAFILIADOREF = 0;
                ClaseAfiliacionMultiplataforma<Afiliado_MFM> modeloAfiliadoTFM = new ClaseAfiliacionMultiplataforma<Afiliado_MFM>
                {
                    Modelo = afiliado,
                    NovedadPC = novedad,
                    CodEntidad = entidad.CODENTIDAD,
                    codTipoNovedad = novedadActual.CODTIPONOVEDAD,
                    Novedad = novedadActual
                };
                AfiliadoMPPrc afiliadoMP = new AfiliadoMPPrc(Motor);
                await afiliadoMP.AfiliadoTFMMultiinsercion<Afiliado_MFM>(Motor, EditarAfiliado, modeloAfiliadoTFM, Comun.Enums.MetodosHttpEnum.Post, "APIBEN_EDITAFIMP");
            }

            await _novedadPPrc.ActualizarEstadoProcesoNovedadAsyncApi(codProcesoNovedad, codEstadoPaso, entidad);
            if (nuevoProcesoNovedad != null) await _novedadPPrc.InsertarProcesoNovedadAsyncApi(nuevoProcesoNovedad, entidad);

            // Resulting state 110 switches the email to the version that reminds the employee to
            // attach the promissory note within the configured days.
            bool pendientePagare = codEstadoNovedad == 110;
            await NotificarELNovedad(_novedadPPrc, novedad.Novedad.CODNOVEDAD, "NOVPADCOTCAMEST", "Cambio estado Novedad Padre Cotizante.", "/GALBEDEX/PadreCotizante/Filtro", true, pendientePagare);

            return novedad;
        }

        /// <summary>
        /// Routes to APINOV_ACTUALIZARNVPC when the entity uses the API, otherwise runs
        /// ActualizarNovedad.
        /// </summary>
        public async Task<PadreCotizanteViewModel> ActualizarNovedadApi(PadreCotizanteViewModel novedad, decimal codEntidad)
        {
            string codEntidadPens = Motor.LeerConfiguracion2("ENTPEN", "");
            bool usarApi = await UsarApi(codEntidad, true);
            if (usarApi)
            {
                PadreCotizanteViewModel modelo;
                modelo = await ClienteApiDorlenex.ConsumirApiConfigurada<PadreCotizanteViewModel, PadreCotizanteViewModel>(MetodosHttpEnum.Post, novedad, this.Motor, this.Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APINOV_ACTUALIZARNVPC");
                return modelo;
            }

            return await ActualizarNovedad(novedad);
        }

        /// <summary>
        /// Saves a data-update novelty either remotely through APINOV_GUARDARNOVADNVPC or with
        /// GuardarNovedadAcDatAsync. If either route returns a multiplatform model, the affiliate
        /// edit is then sent through AfiliadoTFMMultiinsercion with key APINOV_EDITAFIPCMP.
        /// </summary>
        public async Task GuardarNovedadActDatosApi(PadreCotizanteViewModel novedad, decimal codEntidad)
        {
            string codEntidadPens = Motor.LeerConfiguracion2("ENTPEN", "");
            bool usarApi = await UsarApi(codEntidad, true);
            ClaseAfiliacionMultiplataforma<Afiliado_MFM> response;
            if (usarApi)
            {
                response = await ClienteApiDorlenex.ConsumirApiConfigurada<ClaseAfiliacionMultiplataforma<Afiliado_MFM>, PadreCotizanteViewModel>(MetodosHttpEnum.Post, novedad, this.Motor, this.Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APINOV_GUARDARNOVADNVPC");
            }
            else response = await GuardarNovedadAcDatAsync(novedad);

            if (response != null)
            {
                AfiliadoMPPrc afiliadoMP = new AfiliadoMPPrc(Motor);
                await afiliadoMP.AfiliadoTFMMultiinsercion<Afiliado_MFM>(Motor, EditarAfiliado, response, Comun.Enums.MetodosHttpEnum.Post, "APINOV_EDITAFIPCMP");
            }
        }

        /// <summary>
        /// Same step sequence as ActualizarNovedad, with two differences: the notification runs
        /// before the configuration check, and the method returns the multiplatform model for its
        /// caller to send instead of sending it. It returns null when no sending applies.
        /// </summary>
        public async Task<ClaseAfiliacionMultiplataforma<Afiliado_MFM>> GuardarNovedadAcDatAsync(PadreCotizanteViewModel novedad)
        {
            Particular.FM.NovedadPPrc _novedadPPrc = new Particular.FM.NovedadPPrc(Motor, novedad.Novedad.CODNOVEDAD);
            ProcesoNovedad_MFM nuevoProcesoNovedad = null;
            decimal codEstadoPaso = novedad.ACCION;
            FendaNo.Modelo.PE.Entidad_MH entidad = await _novedadPrc.ObtenerEntidad(novedad.Novedad.CODNOVEDAD);
            List<ProcesoNovedad_MFM> procesoNovedadLista = await _novedadPPrc.SeleccionarProcesoNovedadListaAsync(novedad.Novedad.CODNOVEDAD);
            decimal codProcesoNovedad = procesoNovedadLista.OrderBy(x => x.CODPROCESONOVEDAD).LastOrDefault().CODPROCESONOVEDAD;
            ProcesoNovedad_MFM procesoNovedad = await _novedadPPrc.SeleccionarProcesoNovedadAsyncAPI(codProcesoNovedad, novedad.Novedad.CODNOVEDAD, entidad);

            ProcesoAccion_MFM procesoAccion = await _novedadPPrc.SeleccionarProcesoAccionPadresCotizantesAsyncApi(procesoNovedad.CODPROCESOPASO, novedad.Novedad.CODESTADONOVEDAD, codEstadoPaso, entidad);

            decimal? codEstadoNovedad = null;
            if (procesoAccion != null)
            {
                codEstadoNovedad = procesoAccion.CODESTADONOVEDAD;
                if (procesoAccion.CODPROCESOPASOSIGUIENTE.HasValue) nuevoProcesoNovedad = new ProcesoNovedad_MFM { CODNOVEDAD = novedad.Novedad.CODNOVEDAD, CODPROCESOPASO = procesoAccion.CODPROCESOPASOSIGUIENTE.Value, CODESTADOPASO = procesoAccion.CODESTADOPASOSIGUIENTE.Value };

                decimal devueltasAfiliacion = await ContarNovedadesDevueltasAsync(procesoNovedadLista, EnumPadreCotizanteEstadoPaso.Devuelto, novedad.ACCION, procesoNovedad.CODPROCESOPASO);
                if (devueltasAfiliacion > 1)
                {
                    throw new ApplicationException("Una novedad solo puede ser devuelta en una ocasión, si la novedad no cumple con algún requerimiento proceda a rechazar");
                }
            }

            bool actualizarAEstadoAprobadoPorReportar = false;
            bool crearRetiroFechaFuturaXFalloF = false;
            // Valida si es una novedad para hacer una modificacion para crear o editar un nuevo afiliado
            bool editarAfiliacion = false;
            DateTime? fechaEfectiva = null;
            Novedad_MFM novedadActual = await _novedadBD.SeleccionarAsync(novedad.Novedad.CODNOVEDAD);
            Afiliado_MFM afiliado = ObtenerAfiliadoXNovedad(novedadActual, novedad.CODAFILIADO);
            if (novedad.ACCION == 21)
            {
                await InteroperabilidadNovedad(novedadActual);
                editarAfiliacion = true;
            }
            novedadActual.CODMOTIVO = novedad.Novedad.CODMOTIVO;
            novedadActual.CODMOTIVODEVOLUCION = novedad.Novedad.CODMOTIVODEVOLUCION;
            novedadActual.MOTIVODESCRIPCION = novedad.Novedad.MOTIVODESCRIPCION;
            novedadActual.MOTIVODEVOLUCIONDESCRIPCION = novedad.Novedad.MOTIVODEVOLUCIONDESCRIPCION;
            novedad.Novedad = novedadActual;
            await _padreCotizanteBD.TransaccionSiguientePaso(novedad, afiliado, entidad.CODENTIDAD, codEstadoNovedad, editarAfiliacion, actualizarAEstadoAprobadoPorReportar, fechaEfectiva, crearRetiroFechaFuturaXFalloF);

            await _novedadPPrc.ActualizarEstadoProcesoNovedadAsyncApi(codProcesoNovedad, codEstadoPaso, entidad);
            if (nuevoProcesoNovedad != null) await _novedadPPrc.InsertarProcesoNovedadAsyncApi(nuevoProcesoNovedad, entidad);

            // The resulting novelty state decides the email variant; 110 selects the
            // promissory-note reminder.
            bool pendientePagare = false;
            if (codEstadoNovedad == 110) pendientePagare = true;
            await NotificarELNovedad(_novedadPPrc, novedad.Novedad.CODNOVEDAD, "NOVPADCOTCAMEST", "Cambio estado Novedad Padre Cotizante.", "/GALBEDEX/PadreCotizante/Filtro", true, pendientePagare);

            UtilPrc util = new UtilPrc(Motor);
            string valConfig = await util.CargarConfiguracion("APAGARVERSHOSVI");
            // Same conditions as ActualizarNovedad: configuration S, an affiliate edit from action
            // 21 and novelty type 102.
            if (valConfig == "S" & editarAfiliacion && novedad.Novedad.CODTIPONOVEDAD == 102)
            {
                if (afiliado.CODTIPOAFILIADO == 1) afiliado.CODAFILIADOREF = 0;
                ClaseAfiliacionMultiplataforma<Afiliado_MFM> modeloAfiliadoTFM = new ClaseAfiliacionMultiplataforma<Afiliado_MFM>
                {
                    Modelo = afiliado,
                    NovedadPC = novedad,
                    CodEntidad = entidad.CODENTIDAD,
                    codTipoNovedad = novedadActual.CODTIPONOVEDAD,
                    Novedad = novedadActual
                };
                return modeloAfiliadoTFM;
            }
            return null;
        }

        /// <summary>
        /// Notifies the employee who reported the novelty: an in-app alert when NOVPADCOTNOT is
        /// enabled, and an email when NOVPADCOTEMAIL is enabled, enviarCorreo is true and the
        /// employee has an address. Any exception is caught and stored as a novelty error, so
        /// callers never see a notification failure.
        /// </summary>
        public async Task NotificarELNovedad(Particular.FM.NovedadPPrc novedadPPrc, decimal codNovedad, string detOrigen, string descripcion, string enlace, bool enviarCorreo, bool pendPagare = false)
        {
            try
            {
                Novedad_MFM novedad = await _novedadPrc.SeleccionarAsync(codNovedad, null);
                // Nothing is sent when the novelty is missing or has no reporting employee.
                if (novedad != null && novedad.CODEMPLEADO != null)
                {
                    AliasNumeroDetPrc aliasNumeroDetPrc = new AliasNumeroDetPrc(Motor);
                    // Each channel is switched on only when its alias returns exactly S. The
                    // reminder-days alias is read only for promissory-note emails.
                    string aliasNumeroDet = aliasNumeroDetPrc.Homologar("NOVPADCOTNOT", "HABILITAR");
                    string aliasDiasPendientePAgare = "";
                    if (pendPagare)
                        aliasDiasPendientePAgare = aliasNumeroDetPrc.Homologar("TIEMPOPENDPAG", "S");
                    if (aliasNumeroDet == "S")
                    {

                        Alerta.AlertaHumanoELPrc alertaHumanoELPrc = new Alerta.AlertaHumanoELPrc(Motor);
                        // The alert's ENTIDAD field gets the connection code resolved from the
                        // novelty, not the entity code.
                        FendaNo.Modelo.PE.Conexion_MH conexion = Particular.Conexion.ObtenerConexionXNovedad(Motor, codNovedad);
                        FendaNo.Modelo.Alerta.NotificacionIngresarEL notificacionModelo = new FendaNo.Modelo.Alerta.NotificacionIngresarEL
                        {
                            CODEMPLEADO = novedad.CODEMPLEADO.Value,
                            DETORIGEN = detOrigen,
                            DESCRIPCION = descripcion,
                            ENLACE = enlace,
                            ENTIDAD = conexion.CODCONEXION
                        };
                        await alertaHumanoELPrc.NotificacionELInsertar(notificacionModelo);
                    }

                    aliasNumeroDet = aliasNumeroDetPrc.Homologar("NOVPADCOTEMAIL", "HABILITAR");
                    if (aliasNumeroDet == "S")
                    {
                        if (enviarCorreo)
                        {
                            Empleado_MPP empleado = await novedadPPrc.SeleccionarEmpleado(novedad.CODEMPLEADO.Value);
                            // An employee with neither address gets no email; when both exist,
                            // EMAIL is used before EMAILPERSONAL.
                            if (empleado != null && (!string.IsNullOrWhiteSpace(empleado.EMAIL) || !string.IsNullOrWhiteSpace(empleado.EMAILPERSONAL)))
                            {
                                string body = @"<html>
                                    <body style=""font-family: arial, sans-serif;"">
                                    <table>
	                                    <tr><td style=""padding: 40px 0 0 20px;"">Apreciado Docente,</td></tr>
	                                    <tr><td style=""padding: 20px 0 0 20px;"">Una novedad reportada por usted ha cambiado de estado para uno de sus padres cotizantes. Para realizar el seguimiento puede ingresar al portal de Humano en Línea y validar el estado de la misma.</td></tr>
                                    </table>
                                    </body>
                                    </html>";
                                // The promissory-note variant inserts the day count read from
                                // TIEMPOPENDPAG into the text, and the description argument
                                // becomes the subject.
                                if (pendPagare)
                                    body = @"<html>
                                    <body style=""font-family: arial, sans-serif;"">
                                    <table>
	                                    <tr><td style=""padding: 40px 0 0 20px;"">Apreciado Docente,</td></tr>
	                                    <tr><td style=""padding: 20px 0 0 20px;"">Una novedad reportada por usted ha cambiado de estado para uno de sus padres cotizantes. Para realizar el seguimiento puede ingresar al portal de Humano en Línea y validar 
                                            el estado de la misma. Recuerde que debe adjuntar el documento pagaré antes de los próximos " + aliasDiasPendientePAgare + @" días. </td></tr>
                                    </table>
                                    </body>
                                    </html>";
                                Email.MailService mailService = new Email.MailService(Motor);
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
            }
            catch (Exception ex)
            {
                // The stored message is capped at 2000 characters; a 2500-character exception
                // chain keeps its first 2000.
                string observacion = Util.ObtenerCadenaMensajeException(ex);
                if (observacion.Length > 2000) observacion = observacion.Substring(0, 2000);
                await _novedadPrc.InsertarNovedadError(codNovedad, observacion);
            }
        }
        
        /// <summary>
        /// Returns how many returns the current step would have after this action: earlier entries
        /// at the same step whose step state equals estadoPaso, plus 1 when the action itself
        /// equals estadoPaso. For example, one earlier return at step 103 plus a new return gives
        /// 2. The counting runs on a thread-pool task over the given list only.
        /// </summary>
        public async Task<decimal> ContarNovedadesDevueltasAsync(List<ProcesoNovedad_MFM> lista, FendaNo.Modelo.FM.EnumPadreCotizanteEstadoPaso estadoPaso, decimal estadoPasoNovedad, decimal procesopaso)
        {
            int cuenta = 0;
            if (estadoPasoNovedad == (decimal)estadoPaso) cuenta = 1;
            await Task.Run(() =>
            {
                cuenta += lista.Count(x => x.CODESTADOPASO == (decimal)estadoPaso && x.CODPROCESOPASO == procesopaso);
            });
            return (decimal)cuenta;
        }

        /// <summary>
        /// Sends an approved novelty to the external health-system service according to its type.
        /// It logs in for a token, builds the matching request from a fresh copy of the novelty and
        /// calls the service, logging request and response for most types. It stores the service
        /// answer on the novelty and throws ApplicationException on any failure or rejected result.
        /// </summary>
        private async Task InteroperabilidadNovedad(Novedad_MFM modelo)
        {
            RespuestaCliente<object> respuestaSolicitud = new RespuestaCliente<object>();
            // Reloads by code, so the request is built from stored data, not from the caller's
            // object.
            Novedad_MFM novedad = await _novedadBD.SeleccionarAsync(modelo.CODNOVEDAD);
            // CODTIPONOVEDAD is narrowed to int before the enum cast; a value with no matching
            // case falls through the switch.
            var tipoNovedad = (EnumFMTipoNovedad)(int)novedad.CODTIPONOVEDAD;
            bool ejecutoAPI = false;
            bool servicioNuevo = false;

            // Iniciar sesión
            ClienteHttpAutenticacion clienteAutenticacion = new ClienteHttpAutenticacion(_clienteHttpConfig.HosvitalUrlLogin, _clienteHttpConfig.PollyConfig);
            // The Result of the login becomes the AuthToken parameter sent with the service call
            // below.
            RespuestaCliente<string> iniciarSesion = await clienteAutenticacion.IniciarSesion(_clienteHttpConfig.HosvitalCredenciales, _clienteHttpConfig.HosvitalUriLogin);

            var parametros = new Dictionary<string, string>
            {
                { "AuthToken", iniciarSesion.Result }
            };

            // Update model shared by every case except affiliation, which builds its own request.
            // It reads several nullable fields with .Value, so those fields must have values.
            NovedadBeneficiarioViewModel novedadPC = GenerarInformacionActualizacion(novedad);
            switch (tipoNovedad)
            {
                case EnumFMTipoNovedad.DESIGNANDOBENEFICIARIO:
                    // The affiliation case assembles affiliate, person, filing and employment
                    // blocks, the last one with empty values.
                    ClienteHosvitalAfiliacionMasiva clienteHosvital = new ClienteHosvitalAfiliacionMasiva(_clienteHttpConfig.HosvitalUrl, _clienteHttpConfig.PollyConfig);

                    InformacionAfiliacion afiliacionInfo = InformacionAfiliacion.InstanciarInformacionAfiliacion();
                    afiliacionInfo.AffiliateData = InformacionAfiliacion.AgregarAffiliateData(novedad, _aliasNumeroDetPrc);
                    afiliacionInfo.PersonData = InformacionAfiliacion.AgregarPersonData(novedad, _aliasNumeroDetPrc);
                    afiliacionInfo.FilingData = InformacionAfiliacion.AgregarFilingData();
                    afiliacionInfo.EmploymentRelationshipData = InformacionAfiliacion.AgregarEmploymentRelationshipData(string.Empty, string.Empty);

                    // Llamar a servicio 
                    respuestaSolicitud = await clienteHosvital.AfiliacionMasiva(afiliacionInfo, _clienteHttpConfig.HosvitalUriAfiliacionMasiva, parametros);
                    ejecutoAPI = true;

                    string jsonReq = JsonConvert.SerializeObject(afiliacionInfo);
                    string jsonResp = JsonConvert.SerializeObject(respuestaSolicitud);
                    // The novelty code goes through string to int for the log, so a code above
                    // int.MaxValue or with a fractional part makes int.Parse throw.
                    var logService = _logServiceHosvitalBD.LogService(int.Parse(novedad.CODNOVEDAD.ToString()), jsonReq, jsonResp);
                    _logServiceHosvitalBD.GuardarLog(logService);
                    break;

                case EnumFMTipoNovedad.ACTUALIZACIONDATOS:
                    ClienteHosvitalBeneficiarioNovedad clienteBeneficiarioNovedad = new ClienteHosvitalBeneficiarioNovedad(_clienteHttpConfig.HosvitalUrl, _clienteHttpConfig.PollyConfig);
                    ActualizarDatosBasicos beneficiarioNovedad = ActualizarDatosBasicos.AgregarBeneficiarioNovedad(novedadPC, _aliasNumeroDetPrc);
                    respuestaSolicitud = await clienteBeneficiarioNovedad.ActualizarDatosBasicos(beneficiarioNovedad, _clienteHttpConfig.HosvitalUriBeneficiarioNovedad, parametros);
                    ejecutoAPI = true;

                    string jsonReqDatos = JsonConvert.SerializeObject(beneficiarioNovedad);
                    string jsonRespDatos = JsonConvert.SerializeObject(respuestaSolicitud);
                    var logServiceDatos = _logServiceHosvitalBD.LogService(int.Parse(novedad.CODNOVEDAD.ToString()), jsonReqDatos, jsonRespDatos);
                    _logServiceHosvitalBD.GuardarLog(logServiceDatos);
                    break;

                // Retirement and reinstatement share one request. The effective retirement date is
                // copied in first, and the novelty type code is passed as text so the builder can
                // tell the two apart.
                case EnumFMTipoNovedad.RETIROBENEFICIARIO:
                case EnumFMTipoNovedad.REINTEGROBENEFICIARIO:
                    novedadPC.FECHAEFECTIVARETIRO = novedad.FECHAEFECTIVARETIRO;
                    ClienteHosvitalRetiroReintegro clienteRetiroReintegro = new ClienteHosvitalRetiroReintegro(_clienteHttpConfig.HosvitalUrl, _clienteHttpConfig.PollyConfig);
                    NovedadRetiroReintegro retiroReintegro = NovedadRetiroReintegro.AgregarRetiroReintegro(novedadPC, novedad.CODTIPONOVEDAD.ToString(), _aliasNumeroDetPrc);
                    respuestaSolicitud = await clienteRetiroReintegro.NovedadRetiroReintegro(retiroReintegro, _clienteHttpConfig.HosvitalUriRetiroReintegro, parametros);
                    ejecutoAPI = true;

                    string jsonReqRetiro = JsonConvert.SerializeObject(retiroReintegro);
                    string jsonRespRetiro = JsonConvert.SerializeObject(respuestaSolicitud);
                    var logServiceRetiro = _logServiceHosvitalBD.LogService(int.Parse(novedad.CODNOVEDAD.ToString()), jsonReqRetiro, jsonRespRetiro);
                    _logServiceHosvitalBD.GuardarLog(logServiceRetiro);
                    break;

                case EnumFMTipoNovedad.TRASLADOIPS:
                    ClienteHosvitalTrasladoIPS clienteTrasladoIPS = new ClienteHosvitalTrasladoIPS(_clienteHttpConfig.HosvitalUrl, _clienteHttpConfig.PollyConfig);
                    TrasladoIPS trasladoIPSBeneficiario = TrasladoIPS.AgregarTrasladoIPS(novedadPC, _aliasNumeroDetPrc);
                    respuestaSolicitud = await clienteTrasladoIPS.NovedadTrasladoIPS(trasladoIPSBeneficiario, _clienteHttpConfig.HosvitalUriTrasladoIPS, parametros);
                    ejecutoAPI = true;

                    string jsonReqTraslado = JsonConvert.SerializeObject(trasladoIPSBeneficiario);
                    string jsonRespTraslado = JsonConvert.SerializeObject(respuestaSolicitud);
                    var logServiceTraslado = _logServiceHosvitalBD.LogService(int.Parse(novedad.CODNOVEDAD.ToString()), jsonReqTraslado, jsonRespTraslado);
                    _logServiceHosvitalBD.GuardarLog(logServiceTraslado);
                    break;

                case EnumFMTipoNovedad.CAMBIODOCUMENTO:
                    // Document and affiliate-type changes need the relationship code, so
                    // CODPARENTESCO must have a value or .Value throws.
                    novedadPC.CODPARENTESCO = novedad.CODPARENTESCO.Value;
                    ClienteHosvitalCambioBeneficiario clienteCambioBeneficiario = new ClienteHosvitalCambioBeneficiario(_clienteHttpConfig.HosvitalUrl, _clienteHttpConfig.PollyConfig);
                    CambioBeneficiario cambioBeneficiario = CambioBeneficiario.AgregarCambioBeneficiario(novedadPC, _aliasNumeroDetPrc);
                    respuestaSolicitud = await clienteCambioBeneficiario.NovedadCambioBeneficiario(cambioBeneficiario, _clienteHttpConfig.HosvitalUriCambioBeneficiario, parametros);
                    ejecutoAPI = true;
                    servicioNuevo = false;

                    break;

                case EnumFMTipoNovedad.CAMBIOTIPOBENEFICIARIO:
                    novedadPC.CODPARENTESCO = novedad.CODPARENTESCO.Value;
                    ClienteHosvitalCambioTipoAfiliacion clienteCambioTipoAfiliacion = new ClienteHosvitalCambioTipoAfiliacion(_clienteHttpConfig.HosvitalUrl, _clienteHttpConfig.PollyConfig);
                    CambioTipoAfiliacion cambioTipoAfiliacion = CambioTipoAfiliacion.AgregarCambioTipoAfiliacion(novedadPC, _aliasNumeroDetPrc);
                    respuestaSolicitud = await clienteCambioTipoAfiliacion.NovedadCambioTipoAfiliacion(cambioTipoAfiliacion, _clienteHttpConfig.HosvitalUriCambioTipoAfiliacion, parametros);
                    ejecutoAPI = true;
                    servicioNuevo = false;

                    string jsonReqTipoAfiliacion = JsonConvert.SerializeObject(cambioTipoAfiliacion);
                    string jsonRespTipoAfiliacion = JsonConvert.SerializeObject(respuestaSolicitud);
                    var logServiceTipoAfiliacion = _logServiceHosvitalBD.LogService(int.Parse(novedad.CODNOVEDAD.ToString()), jsonReqTipoAfiliacion, jsonRespTipoAfiliacion);
                    _logServiceHosvitalBD.GuardarLog(logServiceTipoAfiliacion);
                    break;

            }

            // Types without a case leave ejecutoAPI false and are rejected here, after the login
            // has already run.
            if (!ejecutoAPI) throw new ApplicationException("El servicio de HOSVITAL que soporta este tipo de novedad se encuentra en desarrollo");

            if (respuestaSolicitud.IsSucessfull && !respuestaSolicitud.IsError && !servicioNuevo)
            {
                // On success the result is parsed as a list of responses and its first element is
                // stored on the novelty. A false Status then throws with the first error message;
                // the answer is already stored by then.
                List<RespuestaBeneficiarioNovedad> resultado = JsonConvert.DeserializeObject<List<RespuestaBeneficiarioNovedad>>(respuestaSolicitud.Result.ToString());
                await _novedadBD.ActualizarRespuestaHosvital(novedad.CODNOVEDAD, JsonConvert.SerializeObject(resultado.FirstOrDefault()));
                if (resultado.FirstOrDefault().Status == false) throw new ApplicationException("Error datos: " + resultado.FirstOrDefault().ErrorMessages.FirstOrDefault());
            }
            else if (respuestaSolicitud.IsSucessfull && !respuestaSolicitud.IsError && servicioNuevo)
            {
                var resultado = respuestaSolicitud.Result.ToString();
                await _novedadBD.ActualizarRespuestaHosvital(novedad.CODNOVEDAD, resultado);
                if (string.IsNullOrWhiteSpace(resultado)) throw new ApplicationException("Error datos: " + resultado);
            }
            else
            {
                // On a failed call the raw error message is stored, and the thrown text uses it,
                // or the first message when it is blank.
                await _novedadBD.ActualizarRespuestaHosvital(novedad.CODNOVEDAD, respuestaSolicitud.ErrorMessage);
                string respuesta = !string.IsNullOrWhiteSpace(respuestaSolicitud.ErrorMessage) ? respuestaSolicitud.ErrorMessage : respuestaSolicitud.Messages.FirstOrDefault();
                throw new ApplicationException("Error servicio: " + respuesta);
            }
        }

        /// <summary>
        /// Método para cargar documentos de novedad de Padre Cotizante
        /// </summary>
        /// <param name="codNovedad"></param>
        /// <param name="fase"></param>
        /// <returns></returns>
        public async Task<List<NovedadDocumentoPC>> CargarDocumentosNovedadPCAsync(decimal codNovedad, decimal fase, decimal codEntidad)
        {
            List<NovedadDocumentoPC> resultado = await _padreCotizanteBD.CargarDocumentosNovedadPCAsync(codNovedad, fase, codEntidad);
            return resultado; 
        }

        /// <summary>
        /// Sends novelty, phase and entity to APINOV_CARGDOCNOVPC when the entity uses the API,
        /// otherwise queries the main database for that phase's documents.
        /// </summary>
        public async Task<List<NovedadDocumentoPC>> CargarDocumentosNovedadPCAPI(decimal codNovedad, decimal fase, decimal codEntidad)
        {
            string codEntidadPens = Motor.LeerConfiguracion2("ENTPEN", "");
            RequestPC datosEnvio = new RequestPC
            {
                CodNovedad = codNovedad,
                Fase = fase,
                CodEntidad = codEntidad
            };

            bool usarApi = await UsarApi(codEntidad, true);
            if (usarApi)
            {
                List<NovedadDocumentoPC> modelo;
                modelo = await ClienteApiDorlenex.ConsumirApiConfigurada<List<NovedadDocumentoPC>, RequestPC>(MetodosHttpEnum.Post, datosEnvio, this.Motor, this.Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APINOV_CARGDOCNOVPC");
                return modelo;
            }

            return await CargarDocumentosNovedadPCAsync(codNovedad, fase, codEntidad);
        }
        
        /// <summary>
        /// Document list for the novelty without a phase filter, read from the main database with
        /// the entity code.
        /// </summary>
        public async Task<List<NovedadDocumentoPC>> CargarDocumentosNovedadPCSinFaseAsync(decimal codNovedad, decimal codEntidad)
        {
            List<NovedadDocumentoPC> resultado = await _padreCotizanteBD.CargarDocumentosNovedadPCSinFaseAsync(codNovedad, codEntidad);
            return resultado; 
        }

        /// <summary>
        /// Routes to APINOV_CARGDOCSFNOVPC when the entity uses the API, otherwise to
        /// CargarDocumentosNovedadPCSinFaseAsync.
        /// </summary>
        public async Task<List<NovedadDocumentoPC>> CargarDocumentosNovedadSinFasePCAPI(decimal codNovedad, decimal codEntidad)
        {
            string codEntidadPens = Motor.LeerConfiguracion2("ENTPEN", "");
            RequestPC datosEnvio = new RequestPC
            {
                CodNovedad = codNovedad,
                CodEntidad = codEntidad
            };

            bool usarApi = await UsarApi(codEntidad, true);
            if (usarApi)
            {
                List<NovedadDocumentoPC> modelo;
                modelo = await ClienteApiDorlenex.ConsumirApiConfigurada<List<NovedadDocumentoPC>, RequestPC>(MetodosHttpEnum.Post, datosEnvio, this.Motor, this.Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APINOV_CARGDOCSFNOVPC");
                return modelo;
            }

            return await CargarDocumentosNovedadPCSinFaseAsync(codNovedad, codEntidad);
        }

        /// <summary>
        /// Obtener datos del afiliado de la novedad
        /// </summary>
        /// <param name="novedad"></param>
        /// <returns></returns>
        public Afiliado_MFM ObtenerAfiliadoXNovedad(FendaNo.Modelo.FM.Novedad_MFM novedad, decimal codAfiliado)
        {
            // Builds the affiliate record from the novelty's personal data, with fixed
            // CODTIPOAFILIADO 3, ACTIVO "1", today as the affiliation date and codAfiliado stored
            // as CODAFILIADOREF. Nothing is read from or written to the database here.
            Afiliado_MFM registro = new Afiliado_MFM
            {
                CODTIPOAFILIADO = 3,
                CODTIPODOCUMENTO = novedad.CODTIPODOCUMENTO,
                NUMERODOCUMENTO = novedad.NUMERODOCUMENTO,
                ACTIVO = "1",
                FECHANACIMIENTO = novedad.FECHANACIMIENTO,
                CODCIUDADNACIMIENTO = novedad.CODCIUDADNACIMIENTO,
                CODPARENTESCO = novedad.CODPARENTESCO,
                TELEFONO = novedad.TELEFONO,
                CELULAR = novedad.CELULAR,
                DIRECCION = novedad.DIRECCION,
                GRUPOSANGUINEO = novedad.GRUPOSANGUINEO,
                CODCIUDADRESIDENCIA = novedad.CODCIUDADRESIDENCIA,
                EMAIL = novedad.EMAIL,
                NOMBRE1 = novedad.NOMBRE1,
                NOMBRE2 = novedad.NOMBRE2,
                APELLIDO1 = novedad.APELLIDO1,
                APELLIDO2 = novedad.APELLIDO2,
                CODESTADOCIVIL = novedad.CODESTADOCIVIL,
                CODSEXO = novedad.CODSEXO,
                CODTIPODISCAPACIDAD = novedad.CODTIPODISCAPACIDAD,
                CODGRADODISCAPACIDAD = novedad.CODGRADODISCAPACIDAD,
                CODAFILIADOREF = codAfiliado,
                FECHAAFILIACION = DateTime.Now,
                CODENTIDAD = novedad.CODENTIDAD
            };
            return registro;
        }

        /// <summary>
        /// Obtener los datos de la novedad de Padre Cotizante
        /// </summary>
        /// <param name="codNovedad"></param>
        /// <returns></returns>
        public async Task<NovedadPadreCotizante_MFM> SeleccionarNovedadPadreCotizante(decimal codNovedad)
        {
            // Thin wrapper over the main-database read; GuardarMensualidadPago uses the same query
            // for VALORUPC and the payroll-deduction flag.
            return await _padreCotizanteBD.SeleccionarNovedadPadreCotizante(codNovedad);
        }

        /// <summary>
        /// Actualiza la fecha de la ejecucion pactada para una novedad de Padre Cotizante
        /// </summary>
        /// <param name="codNovedad"></param>
        /// <param name="fechaEfectiva"></param>
        /// <returns></returns>
        public async Task ActualizarFechaEfectiva(decimal codNovedad, DateTime fechaEfectiva)
        {
            await _padreCotizanteBD.ActualizarFechaEfectiva(codNovedad, fechaEfectiva);
        }

        /// <summary>
        /// Obtener los datos para cargar el detalle de pago en la novedad de padre cotizante
        /// </summary>
        /// <param name="novedad"></param>
        /// <returns></returns>
        public MensualidadPago_M InformacionMensualidadPago(FendaNo.Modelo.FM.Novedad_MFM novedad)
        {
            // The template starts in payment state 3 with no period, value 0 and payment method 0;
            // GuardarMensualidadPago later saves the payment with state 1. The name joins first
            // and second name, then both surnames, trimming gaps: A plus a blank second name with
            // surnames B and C gives "A B C". NOMBRE1 and APELLIDO1 must not be null, since Trim
            // is called on them.
            int estadoPago = 3;
            // For type 107 the contributor is the new document holder: CodEmpleado is parsed from
            // NUEVONUMERODOCUMENTO, so a non-numeric document throws, and NUEVOCODTIPODOCUMENTO
            // must be set. Other types need CODEMPLEADO and CODTIPODOCUMENTOREF. The consecutive
            // comes from the database by the parent's document.
            MensualidadPago_M registro = new MensualidadPago_M
            {
                CodEmpleado = novedad.CODTIPONOVEDAD == 107 ? decimal.Parse(novedad.NUEVONUMERODOCUMENTO) : novedad.CODEMPLEADO.Value,
                CodMedioPago = 0,
                CodNovedad = novedad.CODNOVEDAD,
                CodEntidad = novedad.CODENTIDAD,
                CodTipoDocumentoCot = novedad.CODTIPONOVEDAD == 107 ? novedad.NUEVOCODTIPODOCUMENTO.Value : novedad.CODTIPODOCUMENTOREF.Value,
                NumeroDocumentoCot = novedad.CODTIPONOVEDAD == 107 ? novedad.NUEVONUMERODOCUMENTO : novedad.NUMERODOCUMENTOREF,
                CodTipoDocumentoPadreCot = novedad.CODTIPODOCUMENTO,
                NumeroDocumentoPadreCot = novedad.NUMERODOCUMENTO,
                Consecutivo = _padreCotizanteBD.ObtenerConsecutivoMensualidad(novedad.NUMERODOCUMENTO),
                NombrePadreCotizante = ((novedad.NOMBRE1.Trim() + " " + novedad.NOMBRE2).Trim() + " " + (novedad.APELLIDO1.Trim() + " " + novedad.APELLIDO2).Trim()).Trim(),
                PeriodoPago = "",
                ValorPagado = 0,
                CodEstadoPago = estadoPago
            };
            return registro;
        }

        /// <summary>
        /// Registra la mensualidad de pago de la novedad y avanza su proceso
        /// </summary>
        /// <param name="novedadPC"></param>
        /// <returns></returns>
        public async Task<ClaseAfiliacionMultiplataforma<Afiliado_MFM>> GuardarMensualidadPago(PadreCotizanteViewModel novedadPC)
        {
            // Registers the monthly payment of a novelty and advances it with the fixed action 21,
            // deciding whether the change is applied now or reported later. It then maintains the
            // periodic payroll deduction and may return a multiplatform model for the affiliate
            // edit. The novelty is reloaded from the code in the payment block, not taken from
            // novedadPC.Novedad.
            FendaNo.Modelo.FM.Novedad_MFM novedadActual = await _novedadBD.SeleccionarAsync(novedadPC.MensualidadPago.CodNovedad);
            Particular.FM.NovedadPPrc _novedadPPrc = new Particular.FM.NovedadPPrc(Motor, novedadActual.CODNOVEDAD);
            ProcesoNovedad_MFM nuevoProcesoNovedad = null;
            decimal codEstadoPaso = 21;
            FendaNo.Modelo.PE.Entidad_MH entidad = await _novedadPrc.ObtenerEntidad(novedadActual.CODNOVEDAD);
            List<ProcesoNovedad_MFM> procesoNovedadLista = await _novedadPPrc.SeleccionarProcesoNovedadListaAsync(novedadActual.CODNOVEDAD);
            decimal codProcesoNovedad = procesoNovedadLista.OrderBy(x => x.CODPROCESONOVEDAD).LastOrDefault().CODPROCESONOVEDAD;
            // Unlike GuardarNovedad, this path reads and writes process entries through the
            // selectors that take no entity.
            ProcesoNovedad_MFM procesoNovedad = await _novedadPPrc.SeleccionarProcesoNovedadAsync(codProcesoNovedad);

            // The transition is looked up with novelty state 112 fixed, not with the stored state.
            ProcesoAccion_MFM procesoAccion = await _novedadPPrc.SeleccionarProcesoAccionPCAsync(procesoNovedad.CODPROCESOPASO, 112, codEstadoPaso);
            decimal? codEstadoNovedad = null;
            if (procesoAccion != null)
            {
                codEstadoNovedad = procesoAccion.CODESTADONOVEDAD;
                if (procesoAccion.CODPROCESOPASOSIGUIENTE.HasValue) nuevoProcesoNovedad = new ProcesoNovedad_MFM { CODNOVEDAD = novedadActual.CODNOVEDAD, CODPROCESOPASO = procesoAccion.CODPROCESOPASOSIGUIENTE.Value, CODESTADOPASO = procesoAccion.CODESTADOPASOSIGUIENTE.Value };
            }

            bool actualizarAEstadoAprobadoPorReportar = false;
            bool crearRetiroFechaFuturaXFalloF = false;
            // Valida si es una novedad para hacer una modificacion para crear o editar un nuevo afiliado
            bool editarAfiliacion = false;
            DateTime? fechaEfectiva = null;
            Afiliado_MFM afiliado = ObtenerAfiliadoXNovedad(novedadActual, novedadPC.CODAFILIADO);

            // A final date on the novelty means a retirement step is added to the latest
            // retirement novelty after the transaction.
            if (novedadActual.FECHAFINAL != null)
            {
                crearRetiroFechaFuturaXFalloF = true;
            }

            // A retirement that takes effect in the future defers the change: the novelty is
            // marked approved-for-reporting and the external call below is skipped.
            if (novedadActual.FECHAEFECTIVARETIRO != null && novedadActual.FECHAEFECTIVARETIRO > DateTime.Now)
            {
                actualizarAEstadoAprobadoPorReportar = true;
            }


            // The cut-off day comes from alias DIASAPROREPORTAR with default 6; Convert.ToDecimal
            // throws on a non-numeric value.
            decimal diaDelMes = Convert.ToDecimal(Motor.LeerAliasNumeroDet("DIASAPROREPORTAR", "S", "6"));

            // From the cut-off day on, types other than 104 take day 1 of next month and, unless
            // the action is 24, are marked approved-for-reporting with no external call.
            // Otherwise, if nothing defers the change, the external service is called now and
            // today becomes the date. For example, with cut-off 6, type 101 on day 10 gets next
            // month, while on day 3 with no future retirement the service is called.
            if (DateTime.Now.Day >= diaDelMes && novedadActual.CODTIPONOVEDAD != 104)
            {
                fechaEfectiva = DateTime.Now.AddMonths(1);
                fechaEfectiva = new DateTime(fechaEfectiva.Value.Year, fechaEfectiva.Value.Month, 1);
                if (novedadPC.ACCION != 24) actualizarAEstadoAprobadoPorReportar = true;
            }
            else if (!actualizarAEstadoAprobadoPorReportar)
            {
                await InteroperabilidadNovedad(novedadActual);
                editarAfiliacion = true;
                fechaEfectiva = DateTime.Now;
            }

            // The saved payment takes every field from the client's payment block, trims the name
            // and forces payment state 1.
            MensualidadPago_MFM nuevamensualidad = new MensualidadPago_MFM()
            {
                CODCUPONPAGO = novedadPC.MensualidadPago.CodCuponPago,
                CODEMPLEADO = novedadPC.MensualidadPago.CodEmpleado,
                CODMEDIOPAGO = novedadPC.MensualidadPago.CodMedioPago,
                CODNOVEDAD = novedadPC.MensualidadPago.CodNovedad,
                CODENTIDAD = novedadPC.MensualidadPago.CodEntidad,
                CODTIPODOCUMENTOCOT = novedadPC.MensualidadPago.CodTipoDocumentoCot,
                FECHAPAGO = novedadPC.MensualidadPago.FechaPAgo,
                NUMERODOCUMENTOCOT = novedadPC.MensualidadPago.NumeroDocumentoCot,
                CODTIPODOCUMENTOPADRECOT = novedadPC.MensualidadPago.CodTipoDocumentoPadreCot,
                NUMERODOCUMENTOPADRECOT = novedadPC.MensualidadPago.NumeroDocumentoPadreCot,
                CONSECUTIVO = novedadPC.MensualidadPago.Consecutivo,
                NOMBREPADRECOTIZANTE = novedadPC.MensualidadPago.NombrePadreCotizante.Trim(),
                PERIODOPAGO = novedadPC.MensualidadPago.PeriodoPago,
                VALORPAGADO = novedadPC.MensualidadPago.ValorPagado,
                CODESTADOPAGO = 1,
            };

            // The order is: payment row, current process entry stamped with 21, next entry, then
            // the step transaction with the flags decided above.
            await _padreCotizanteBD.GuardarMensualidadPago(nuevamensualidad, codEstadoNovedad);
            await _novedadPPrc.ActualizarEstadoProcesoNovedadAsync(codProcesoNovedad, codEstadoPaso);


            if (nuevoProcesoNovedad != null) await _novedadPPrc.InsertarProcesoNovedadAsync(nuevoProcesoNovedad);

            // The stored assigned user is kept, overriding what the client sent.
            novedadPC.Novedad.USUARIOASIGNADO = novedadActual.USUARIOASIGNADO;
            await _padreCotizanteBD.TransaccionSiguientePaso(novedadPC, afiliado, entidad.CODENTIDAD, codEstadoNovedad, editarAfiliacion, actualizarAEstadoAprobadoPorReportar, fechaEfectiva, crearRetiroFechaFuturaXFalloF);

            if (crearRetiroFechaFuturaXFalloF)
            {
                // Finds the latest retirement novelty for the same parent and contributor and
                // opens step 104 with state 21 on it; nothing is added when none exists.
                // CODTIPODOCUMENTOREF must have a value.
                Novedad_MFM ultimaNovRetiro = await _novedadBD.SeleccionarUltimaNovedadRertiro(novedadActual.NUMERODOCUMENTO, novedadActual.CODTIPODOCUMENTO, novedadActual.NUMERODOCUMENTOREF, novedadActual.CODTIPODOCUMENTOREF.Value);
                if (ultimaNovRetiro != null)
                {
                    ProcesoNovedad_MFM nuevoProcesoRetiro = new ProcesoNovedad_MFM { CODNOVEDAD = ultimaNovRetiro.CODNOVEDAD, CODPROCESOPASO = 104, CODESTADOPASO = 21 };
                    await _novedadPPrc.InsertarProcesoNovedadAsync(nuevoProcesoRetiro);
                }
            }


            FendaNo.Modelo.FM.NovedadPadreCotizante_MFM novPadreCot = await this._padreCotizanteBD.SeleccionarNovedadPadreCotizante(novedadActual.CODNOVEDAD);
            FendaNo.Proceso.PE.VinculacionPrc vinculacionPrc = new PE.VinculacionPrc(Motor);
            // The periodic novelty is tied to the employee's latest active vinculation and carries
            // the UPC value stored for this novelty, with concept PADRESUPC, state R and origin 6.
            FendaNo.Modelo.PE.PEParticular.EmpleadoEntidadActiva ultimaVinculacionEmpleado = vinculacionPrc.SeleccionarUltimaVinculacionActiva(novedadActual.CODNOVEDAD, novedadActual.CODEMPLEADO.Value);
            FendaNo.Modelo.PE.PEParticular.NovPeriodica_MCL novPeridica = new FendaNo.Modelo.PE.PEParticular.NovPeriodica_MCL()
            {
                NUMVINCULACION = ultimaVinculacionEmpleado.NUMVINCULACION,
                FECHAINI = DateTime.Now,
                CODCONCEPTO = "PADRESUPC",
                FECHARADICACION = DateTime.Now,
                ESTADO = "R",
                DETORIGEN = 0,
                ORIGEN = 6, //6: Modelo `FM.MensualidadPago_MFM
                VALOR = novPadreCot.VALORUPC,
                CODNOVEDAD = novedadActual.CODNOVEDAD
            };

            FendaNo.Modelo.FM.PadreCotizanteViewModel novedadPadrecotizante = _padreCotizanteBD.TraerNovedadXNovedadPadreCotizante(novedadActual.NUMERODOCUMENTO, novedadActual.CODTIPODOCUMENTO);
            // With payroll deduction authorized, types 101, 107 and 105 always create the periodic
            // deduction. Type 103 creates one only when the UPC recomputed for the current age and
            // residence city differs from the stored one.
            if (novPadreCot.AUTORIZADESCUENTONOMINA == "S" && (
                novedadActual.CODTIPONOVEDAD == 101
                || novedadActual.CODTIPONOVEDAD == 107
                || novedadActual.CODTIPONOVEDAD == 105))
            {
                vinculacionPrc.CrearNovedadPeriodicaMensualidadPago(novedadActual.CODNOVEDAD, novPeridica);                
            }
            else if (novPadreCot.AUTORIZADESCUENTONOMINA == "S" && novedadActual.CODTIPONOVEDAD == 103)
            {                
                // Age comes from this class's CalcularEdad and is then shifted toward the billing
                // cut-off inside ObtenerValoresXCiudad. Birth date, residence city and employee
                // must all have values.
                int edad = CalcularEdad(novedadActual.FECHANACIMIENTO.Value);
                FendaNo.Modelo.FM.ValoresXCiudad_M valores = ObtenerValoresXCiudad(novedadActual.CODEMPLEADO.Value, novedadActual.CODCIUDADRESIDENCIA.Value, novedadActual.FECHANACIMIENTO.Value, edad);
                // Sólo si se cambia la UPC se actualiza la periodica
                if (valores.ValorUPC != novedadPadrecotizante.NovedadPadreCotizante.VALORUPC)
                {
                    await _novedadPPrc.CrearNovedadPeriodicaMensualidadPago(novPeridica, novedadPadrecotizante);
                }
            }

            // Types 101, 107, 105 and 104 with a final date also close the periodic deduction,
            // whatever the deduction flag; for 101, 107 and 105 this can follow its creation above
            // in the same call.
            if ((novedadActual.CODTIPONOVEDAD == 101
                    || novedadActual.CODTIPONOVEDAD == 107
                    || novedadActual.CODTIPONOVEDAD == 105
                    || novedadActual.CODTIPONOVEDAD == 104)
                    && novedadActual.FECHAFINAL.HasValue)
            {
                await _novedadPPrc.CerrarNovedadPeriodicaMensualidadPago(novPeridica, novedadPadrecotizante);
            }

            UtilPrc util = new UtilPrc(Motor);
            // Returns the multiplatform model only when APAGARVERSHOSVI is S and the affiliate was
            // edited in this call. Unlike ActualizarNovedad there is no novelty-type condition,
            // and deferred payments return null.
            string valConfig = await util.CargarConfiguracion("APAGARVERSHOSVI");
            if (valConfig == "S" & editarAfiliacion)
            {
                if (afiliado.CODTIPOAFILIADO == 1) afiliado.CODAFILIADOREF = 0;
                ClaseAfiliacionMultiplataforma<Afiliado_MFM> modeloAfiliadoTFM = new ClaseAfiliacionMultiplataforma<Afiliado_MFM>
                {
                    Modelo = afiliado,
                    NovedadPC = novedadPC,
                    CodEntidad = entidad.CODENTIDAD,
                    codTipoNovedad = novedadActual.CODTIPONOVEDAD,
                    Novedad = novedadActual
                };
                return modeloAfiliadoTFM;
            }
            return null;
        }

        /// <summary>
        /// Saves the payment remotely through APINOV_GAURADRMENSPAGOPC or locally with
        /// GuardarMensualidadPago. If a model comes back, the affiliate edit is then sent through
        /// AfiliadoTFMMultiinsercion.
        /// </summary>
        public async Task GuardarMensualidadPagoApi(PadreCotizanteViewModel novedadPC, decimal codEntidad)
        {
            string codEntidadPens = Motor.LeerConfiguracion2("ENTPEN", "");
            bool usarApi = await UsarApi(codEntidad, true);
            ClaseAfiliacionMultiplataforma<Afiliado_MFM> response;
            if (usarApi)
            {
                response = await FendaNo.Proceso.ClienteHttp.ApiDorlenex.ClienteApiDorlenex.ConsumirApiConfigurada<ClaseAfiliacionMultiplataforma<Afiliado_MFM>, PadreCotizanteViewModel>(Comun.Enums.MetodosHttpEnum.Post, novedadPC, this.Motor, this.Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APINOV_GAURADRMENSPAGOPC");
            }
            else
            {
                response = await GuardarMensualidadPago(novedadPC);
            }

            if (response != null)
            {
                AfiliadoMPPrc afiliadoMP = new AfiliadoMPPrc(Motor);
                await afiliadoMP.AfiliadoTFMMultiinsercion<Afiliado_MFM>(Motor, EditarAfiliado, response, Comun.Enums.MetodosHttpEnum.Post, "APINOV_EDITAFIPCMP");
            }
        }

        /// <summary>
        /// Genera el objeto de parametros necesarios para hacer match con hosvital
        /// </summary>
        /// <param name="novedad"></param>
        /// <returns>NovedadBeneficiarioViewModel</returns>
        public NovedadBeneficiarioViewModel GenerarInformacionActualizacion(Novedad_MFM novedad)
        {
            // Returns null for a null novelty. Otherwise it copies identity, contact, disability,
            // reference and court-ruling fields: a blank CAMBIODOCUMENTO becomes "0", and without
            // a court ruling the ruling number is empty and its date null. Several nullable fields
            // are read with .Value and must have values.
            NovedadBeneficiarioViewModel registro = null;
            if (novedad != null)
            {
                registro = new NovedadBeneficiarioViewModel()
                {
                    CODTIPOAFILIACION = novedad.CODTIPOAFILIADO.Value.ToString(),
                    CAMBIODOCUMENTO = string.IsNullOrWhiteSpace(novedad.CAMBIODOCUMENTO) ? "0" : novedad.CAMBIODOCUMENTO,
                    NUEVOTIPODOCUMENTO = novedad.NUEVOCODTIPODOCUMENTO,
                    NUEVONUMERODOCUMENTO = novedad.NUEVONUMERODOCUMENTO,
                    TIPODOCUMENTO = novedad.CODTIPODOCUMENTO,
                    NUMERODOCUMENTO = novedad.NUMERODOCUMENTO,
                    NOMBRE1 = novedad.NOMBRE1,
                    NOMBRE2 = novedad.NOMBRE2,
                    APELLIDO1 = novedad.APELLIDO1,
                    APELLIDO2 = novedad.APELLIDO2,
                    CODSEXO = novedad.CODSEXO,
                    CODESTADOCIVIL = novedad.CODESTADOCIVIL,
                    FECHANACIMIENTO = novedad.FECHANACIMIENTO.Value,
                    CODCIUDADNACIMIENTO = novedad.CODCIUDADNACIMIENTO.Value,
                    EMAIL = novedad.EMAIL,
                    CELULAR = novedad.CELULAR,
                    TELEFONO = novedad.TELEFONO,
                    CLASELIBRETAMILITAR = null,
                    CODTIPODISCAPACIDAD = novedad.CODTIPODISCAPACIDAD.Value,
                    CODGRADODISCAPACIDAD = novedad.CODGRADODISCAPACIDAD.Value,
                    CODCIUDADRESIDENCIA = novedad.CODCIUDADRESIDENCIA.Value,
                    NUEVOCODTIPOAFILIACION = novedad.NUEVOCODTIPOAFILIADO,
                    NUMERODOCUMENTOREF = novedad.NUMERODOCUMENTOREF,
                    CODTIPODOCUMENTOREF = novedad.CODTIPODOCUMENTOREF.Value,
                    FALLOJUDICIAL = novedad.FALLOJUDICIAL,
                    NUMEROFALLO = !string.IsNullOrWhiteSpace(novedad.FALLOJUDICIAL) ? novedad.NUMEROFALLO : string.Empty,
                    FECHAFALLO = string.IsNullOrWhiteSpace(novedad.FALLOJUDICIAL) ? null : novedad.FECHAFALLO,
                    DIRECCIONCOMPLETA = !string.IsNullOrWhiteSpace(novedad.DIRECCION) ? novedad.DIRECCION : null
                };
            }
            return registro;
        }

        /// <summary>
        /// Genera el objeto de valores de zona y upc por ciudad de residencia y edad 
        /// </summary>
        /// <param name="modelo"></param>
        /// <returns></returns>
        public ValoresXCiudad_M ObtenerValoresXCiudad(decimal codEmpleado, decimal codCiudad, DateTime fechaNacimiento, decimal edad)
        {
            // Returns zone and UPC for the city, using an age adjusted to the next billing
            // cut-off, plus a validity flag for cities outside the country.
            ValoresXCiudad_M registro = new ValoresXCiudad_M();

            DateTime fechaActual = DateTime.Now;

            //como el servicio de upc siempre necesita la edad de la persona,
            //y el calculo que se hace en proyeccion factura es que la edad es la que tendria el
            //dia de corte de la factura (primero de cada de mes).
            //es necesario cuando la fecha actual es mayor a 5, sumar un año
            if (fechaActual.Day > 5)
            {
                fechaActual = fechaActual.AddMonths(1);

                // A year is added only when the shifted month is the birth month. For example,
                // someone born in month 7 checked on day 20 of month 6 lands in month 7, so age 64
                // becomes 65; on day 5 or earlier nothing changes.
                if (fechaActual.Month == fechaNacimiento.Month)
                {
                    edad++;
                }
            }

            string ciudadResidencia = _padreCotizanteBD.TraerPaisXCiudad(codCiudad);
            // A country text that is non-blank and lacks COLOMBIA marks the result invalid and
            // sets the message; a blank text counts as valid. Zone and UPC are computed either
            // way.
            if (!ciudadResidencia.Contains("COLOMBIA") && !(string.IsNullOrWhiteSpace(ciudadResidencia)))
            {
                registro.EsValido = 0;
                registro.Mensaje = "Los campos Zona y UPC son obligatorios y solo se actualizan si la Ciudad Residencia es del Territorio Nacional.";
            }
            else
            {
                registro.EsValido = 1;
                registro.Mensaje = "";
            }
            // Obtener la zona de la ciudad y el valor de la UPC
            registro.ZonaCiudad = _padreCotizanteBD.ObtenerZonaCiudad(codCiudad);
            // A city with no zone uses zone code 0 for the UPC lookup.
            registro.ValorUPC = _padreCotizanteBD.ObtenerValorUPC(edad, registro.ZonaCiudad?.CODZONACIUDAD ?? 0);
            return registro;
        }

        /// <summary>
        /// Calcula la edad en años a partir de la fecha de nacimiento
        /// </summary>
        /// <param name="fechaNacimiento"></param>
        /// <returns></returns>
        private static int CalcularEdad(DateTime fechaNacimiento)
        {
            // Whole years since birth: take the year difference, then subtract one if this year's
            // birthday is still ahead. For example, someone born on day 10 of month 8 and checked
            // on day 1 of month 8 gets the difference minus one.
            DateTime fechaActual = DateTime.Today;
            int edad = fechaActual.Year - fechaNacimiento.Year;

            // Si el cumpleaños de este año ya pasó, no restamos 1
            if (fechaNacimiento.Date > fechaActual.Date.AddYears(-edad))
            {
                edad--;
            }

            return edad;
        }

        /// <summary>
        /// Synchronous writer handed to AfiliadoTFMMultiinsercion as a delegate. It writes through
        /// a PadreCotizanteBD on the given connection string, or the main one when it is blank, and
        /// blocks until the async edit finishes, rethrowing its exception.
        /// </summary>
        public void EditarAfiliado(ClaseAfiliacionMultiplataforma<Afiliado_MFM> modelo, string cadenaConexion = null)
        {
            PadreCotizanteBD novedadBD = _padreCotizanteBD;
            if (!string.IsNullOrWhiteSpace(cadenaConexion)) novedadBD = new PadreCotizanteBD(Motor, cadenaConexion);

            Task.Run(async () =>
            {
                await novedadBD.EditarAfiliado(modelo.Modelo, modelo.Novedad, modelo.CodEntidad);
            }).GetAwaiter().GetResult();
        }
        /// <summary>
        /// Looks at the whole entity list rather than one entity: true when any entity has USARAPI
        /// S. With usar false it returns false without querying.
        /// </summary>
        public async Task<bool> UsarApiFiltro(bool usar = false)
        {
            if (!usar) return false;
            FendaNo.Modelo.PE.Entidad_MH entidad = (await SeleccionarEntidadListaAsync()).FirstOrDefault(x => x.USARAPI == "S");
            return entidad != null;
        }

        /// <summary>
        /// One-argument overload, chosen by calls that pass only the entity code. It reads the
        /// entity through PrestacionEconomicaPrc, and the entity must exist for USARAPI to be read.
        /// </summary>
        public async Task<bool> UsarApi(decimal codEntidad)
        {
            PE.PrestacionEconomicaPrc prestacionEconomicaPrc = new PE.PrestacionEconomicaPrc(Motor);
            FendaNo.Modelo.PE.Entidad_MH entidad = await prestacionEconomicaPrc.SeleccionarEntidadAsync(codEntidad);
            return entidad.USARAPI == "S";
        }
        /// <summary>
        /// Every UsarApi call in this class passes true, which selects this overload. A missing
        /// entity gives false through the null-conditional, so the local path runs.
        /// </summary>
        public async Task<bool> UsarApi(decimal codEntidad, bool usar = false)
        {
            if (!usar) return false;
            FendaNo.Modelo.PE.Entidad_MH entidad = await _novedadBD.SeleccionarEntidadAsync(codEntidad);
            return entidad?.USARAPI == "S";
        }
    }
}
