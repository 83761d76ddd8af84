/*
 * Serves auxilio prestaciones. It loads a case file with its documents, log, liquidation and acts,
 * records document criteria and observations, builds filtered worklists, assigns users and moves a
 * prestación from one process step to the next. Most public operations come as a pair. The variant
 * ending in Api asks UsarApi whether the prestación's entity is flagged for the remote API, then
 * either posts a request through AuxilioApi or the API client, or runs the local method against
 * the database. Worklist loaders merge local rows with remote rows whenever any entity uses the
 * API. Step changes funnel through TransaccionSiguientePaso, which checks reassignment with
 * ValidarAsignacion before recording the move.
 */
using FendaNo.BD;
using FendaNo.BD.AH;
using FendaNo.BD.PE;
using FendaNo.Comun.Enums;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Particular.PE;
using FendaNo.Proceso.ClienteHttp.ApiDorlenex;
using FendaNo.Proceso.Particular;
using Newtonsoft.Json;

namespace FendaNo.Proceso.PE;

/// <summary>
/// Each instance keeps the Motor passed to the base class and builds its data-access helpers from
/// it. Most methods also create short-lived data-access or process objects from that same Motor.
/// </summary>
public class PrestacionAuxilioPrc:BasePrc
{
    /// <summary>
    /// Data access for most reads and writes in this class: documents, criteria, observations,
    /// filters, alias values, assignments and users.
    /// </summary>
    readonly PrestacionEconomicaBD _prestacionEconomicaBD;
    /// <summary>
    /// Consulted by the two step-changing Api methods with the "BLOESC_AUX" code before they choose
    /// between the remote and the local path.
    /// </summary>
    private readonly EscalamientoPrc _escalamientoPrc;

    /// <summary>
    /// Both helpers share the same Motor, so they see the same user, settings and connection
    /// configuration as this instance.
    /// </summary>
    public PrestacionAuxilioPrc(Motor motor) : base(motor)
    {
        _prestacionEconomicaBD = new PrestacionEconomicaBD(motor);
        _escalamientoPrc = new EscalamientoPrc(motor);
    }

    /// <summary>
    /// Returns the full case file, taken either from the remote API with the prestación code as a
    /// query string or from the local loader.
    /// </summary>
    public async Task<SolicitudAuxilio_M> CargarExpedienteAuxilioAPI(decimal codPrestacion, decimal codEntidad)
    {
        bool usarApi = await UsarApi(codPrestacion, codEntidad);

        SolicitudAuxilio_M modelo;
        if (usarApi)
        {
            // The GET sends an empty body. The prestación is identified only through the
            // "codPrestacion=" query string.
            modelo = await ClienteApiDorlenex.ConsumirApi<SolicitudAuxilio_M, string>(
                MetodosHttpEnum.Get,
                "",
                Motor,
                Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
                Motor.Settings.ClienteHttpConfig.ApiDorlenexUriExpedienteAuxilio,
                null,
                "codPrestacion=" + codPrestacion);
        }
        else
        {
            modelo = await CargarExpedienteAuxilio(codPrestacion);
        }

        // Runs after both branches, so the returned model always carries the entity code the
        // caller passed, whatever the source set.
        modelo.CodEntidad = codEntidad;
        return modelo;
    }

    /// <summary>
    /// Builds the case file locally. The request must be loaded first, because the document phase
    /// is derived from its current prestación state.
    /// </summary>
    public async Task<SolicitudAuxilio_M> CargarExpedienteAuxilio(decimal codPrestacion)
    {
        var modelo = await CargarSolicitudAuxilio(codPrestacion);
        // Maps the state to a phase number. Any state other than the three handled by ObtenerFase
        // gives 0, and that 0 is what CargarDocumentosAuxilios receives.
        decimal fase = ObtenerFase(modelo.Auxilio.CodEstadoPrestacion);
        modelo.Documentos = CargarDocumentosAuxilios(codPrestacion, fase);
        modelo.LogProceso = SeleccionarLogProcesoAuxilio(codPrestacion);
        modelo.Liquidacion = await ObtenerLiquidacionAuxilio(codPrestacion);
        modelo.AuxilioActoLista = SeleccionarAuxilioActoLista(codPrestacion);
        // Can run a full worklist query for the current user when ordering validation is switched
        // on, so this step may be costly.
        modelo.EsOrdenValido = await EsOrdenValido(codPrestacion);
        // Other documents and manual factors come from the general prestación process rather than
        // from the auxilio data access.
        var prestacionPrc = new PrestacionPrc(Motor);
        modelo.PreOtroDocumento = prestacionPrc.CargarPreOtroDocumento(codPrestacion);
        modelo.FactorManualLista = prestacionPrc.CargarFactorManualLista(codPrestacion);
        return modelo;
    }

    /// <summary>
    /// Returns true unless the alias switch is on and this prestación is not the first item in the
    /// current user's worklist, narrowed to the configured states.
    /// </summary>
    private async Task<bool> EsOrdenValido(decimal codPrestacion)
    {
        // The check is active only when the alias value is exactly "S". Any other value, including
        // empty, skips the check and returns true.
        bool validarOrden = CargarDatosAlias("PREAUXCONF", "PREAUXHAORGE") == "S";

        if (validarOrden)
        {
            AuxiliosFiltroViewModel filtro = new AuxiliosFiltroViewModel();
            // A freshly created filter is used, so the list is what the current user's unfiltered
            // worklist would show, local rows followed by any remote rows.
            filtro.FiltroLista = await CargarFiltroAuxiliosAsyncAPI(filtro);
            if (filtro.FiltroLista.Any())
            {
                // The narrowing to the "PREAUXLIORVA" states is only applied when the list is not
                // empty. An empty list falls straight through to the first-item check and yields
                // false.
                List<decimal> listaOrden = ListaFiltroEstados("PREAUXLIORVA");
                filtro.FiltroLista = filtro.FiltroLista.Where(x => listaOrden.Contains(x.CodEstadoPrestacion.Value)).ToList();
            }
            // Which prestación comes first depends on the worklist ordering: tutela cases first,
            // then by state date, with remote rows appended after local ones.
            var primerElemento = filtro.FiltroLista?.FirstOrDefault();

            // False when no item survives the narrowing or when another prestación is first. For
            // example, with items for prestaciones 40 and 12 in that order, only 40 is treated as
            // valid.
            if (primerElemento == null || primerElemento.CodPrestacion != codPrestacion)
                return false;
        }

        return true;
    }

    /// <summary>
    /// The default phase of 0 is passed on unchanged to both the remote request and the local
    /// query.
    /// </summary>
    public async Task<List<AuxilioDocumento>> CargarDocumentosAuxiliosApi(decimal codPrestacion, decimal codEntidad, decimal fase = 0)
    {
        bool usarApi = await UsarApi(codPrestacion, codEntidad);

        if (usarApi)
        {
            // The result is read from the response without a null check, so an empty response
            // surfaces as an exception in the caller.
            var response = await AuxilioApi(EnumAuxilioApiMetodo.CargarDocumentosAuxilios, new()
            {
                CargarDocumentosAuxilioRequest = new()
                {
                    CodPrestacion = codPrestacion,
                    Fase = fase
                }
            });
            return response.CargarDocumentosAuxilioResponse.Lista;
        }
        else
        {
            return CargarDocumentosAuxilios(codPrestacion, fase);
        }
    }

    /// <summary>
    /// Straight pass-through to the data layer. The phase argument selects which phase's documents
    /// are returned.
    /// </summary>
    public List<AuxilioDocumento> CargarDocumentosAuxilios(decimal codPrestacion, decimal fase = 0)
    {
        return _prestacionEconomicaBD.CargarDocumentosAuxilio(codPrestacion, fase);
    }

    /// <summary>
    /// Looks up one document of the prestación by its type code, through the remote API or locally
    /// depending on the entity flag.
    /// </summary>
    public async Task<PrestacionDocAuxilio_MPE> BuscarDocumentoApi(decimal codPrestacion, decimal codTipoDocumento, decimal codEntidad)
    {
        bool usarApi = await UsarApi(codPrestacion, codEntidad);

        if (usarApi)
        {
            var response = await AuxilioApi(EnumAuxilioApiMetodo.BuscarDocumentoAuxilio, new()
            {
                BuscarDocumentoAuxRequest = new()
                {
                    CodPrestacion = codPrestacion,
                    CodTipoDocumento = codTipoDocumento,
                }
            });

            return response.BuscarDocumentoAuxResponse.Modelo;
        }
        else
        {
            return BuscarDocumento(codPrestacion, codTipoDocumento);
        }
    }

    /// <summary>
    /// Local lookup used by BuscarDocumentoApi when the entity is not flagged for the API.
    /// </summary>
    public PrestacionDocAuxilio_MPE BuscarDocumento(decimal codPrestacion, decimal codTipoDocumento)
    {
        return _prestacionEconomicaBD.BuscarDocumento(codPrestacion, codTipoDocumento);
    }

    /// <summary>
    /// Records whether a document meets one criterion in one phase. The local path also recomputes
    /// the document's overall validity, while the remote path leaves that to the service.
    /// </summary>
    public async Task GuardarDocumentoCriterioApi(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase, string cumple, decimal codEntidad)
    {
        bool usarApi = await UsarApi(codPrestacion, codEntidad);

        if (usarApi)
        {
            await AuxilioApi(EnumAuxilioApiMetodo.GuardarDocumentoCriterioAuxilio, new()
            {
                GuardarDocumentoCriterioAuxRequest = new()
                {
                    CodPrestacion = codPrestacion,
                    CodTipoDocumento = codTipoDocumento,
                    CodCriterio = codCriterio,
                    Fase = fase,
                    Cumple=cumple
                }
            });
        }
        else
        {
            GuardarDocumentoCriterio(codPrestacion, codTipoDocumento, codCriterio, fase, cumple);
        }
    }

    /// <summary>
    /// Upsert keyed by prestación, document type, criterion and phase. It is followed in every case
    /// by a validity check over all criteria of that document and phase.
    /// </summary>
    public void GuardarDocumentoCriterio(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase, string cumple)
    {
        // Repeating a call with the same key updates the stored CUMPLE value instead of adding a
        // second row.
        if (_prestacionEconomicaBD.ExisteDocumentoCriterioAuxilio(codPrestacion, codTipoDocumento, codCriterio, fase))
        {
            _prestacionEconomicaBD.ActualizarDocumentoCriterioAuxilio(codPrestacion, codTipoDocumento, codCriterio, fase, cumple);
        }
        else
        {
            PresDocAuxCriterio_MPE c = new()
            {
                CODPRESTACION = codPrestacion,
                CODTIPODOCUMENTOPRE = codTipoDocumento,
                CODCRITERIODOCUMENTO = codCriterio,
                CUMPLE = cumple, 
                FASE = fase
            };
            _prestacionEconomicaBD.InsertarDocumentoCriterioAuxilio(c);
        }
        // Must run after the write, so the count of recorded criteria already includes the one
        // just saved.
        ConfirmarDocumentoEsValido(codPrestacion, codTipoDocumento, fase);
    }

    /// <summary>
    /// Builds the main worklist. It takes the locally filtered rows, then appends the remote rows
    /// when any entity is flagged for the API.
    /// </summary>
    public async Task<List<AuxiliosFiltroItem>> CargarFiltroAuxiliosAsyncAPI(AuxiliosFiltroViewModel filtro)
    {
        UsuarioBD usuarioBD = new UsuarioBD(Motor);
        List<AuxiliosFiltroItem> filtroLista = new List<AuxiliosFiltroItem>();
        // The current user is written into the filter before both queries, so the local role
        // filtering and the remote request see the same user.
        filtro.Usuario = Motor.Usuario;
        // "PREAUXLIFIES" names the alias entry that holds the list of prestación states allowed in
        // this worklist.
        List<AuxiliosFiltroItem> lista = await CargarFiltroAuxiliosAsync(filtro, "PREAUXLIFIES");
        if (lista != null && lista.Any()) filtroLista.AddRange(lista);
        
        // True when at least one entity uses the API, regardless of which entities the local rows
        // belong to.
        bool usarApi = await UsarApiFiltro();

        if (usarApi)
        {
            // The remote call goes to the endpoint configured under "APIAUX_FILTRO_EXP". A null or
            // empty reply adds nothing.
            lista = await ClienteApiDorlenex.ConsumirApiConfigurada<List<AuxiliosFiltroItem>, AuxiliosFiltroViewModel>(
            MetodosHttpEnum.Post, filtro, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APIAUX_FILTRO_EXP", null, "");
            if (lista != null && lista.Any()) filtroLista.AddRange(lista);
        }

        // Rows from the two sources are concatenated without removing duplicates between them.
        return filtroLista ;
    }

    /// <summary>
    /// Loads the raw rows, applies the filter chain, which keeps at most 500 rows, and then removes
    /// duplicates.
    /// </summary>
    public async Task<List<AuxiliosFiltroItem>> CargarFiltroAuxiliosAsync(AuxiliosFiltroViewModel filtro, string codFiltro)
    {
        List<AuxiliosFiltroItem> lista = await _prestacionEconomicaBD.CargarFiltroAuxiliosAsync(filtro);

        // The 500-row cap is applied inside AplicarFiltros, before deduplication, so the returned
        // list can be shorter than 500 even when more rows matched.
        List<AuxiliosFiltroItem> listaFiltro = await AplicarFiltros(lista, filtro.FiltroAsignacionPago, codFiltro, filtro.Usuario, 500, filtro.CodEmpleado);

        // Rows sharing beneficiary, employee and prestación collapse into the first one kept. For
        // example, two rows for prestación 88 with the same beneficiary and employee leave only
        // the earlier one, so the filter chain's order is preserved.
        var listaUnica = listaFiltro
            .GroupBy(x => new { x.CodAuxilioBeneficiario, x.CodEmpleado, x.CodPrestacion })
            .Select(g => g.First())
            .ToList();

        return listaUnica;
    }

    /// <summary>
    /// Payment worklist. It follows the same local-then-remote merge as the main worklist but
    /// applies no state, user or term filters.
    /// </summary>
    public async Task<List<AuxiliosPagoFiltroItem>> CargarFiltroAuxiliosPagoAsyncAPI(AuxiliosPagoFiltroViewModel filtro)
    {
        UsuarioBD usuarioBD = new UsuarioBD(Motor);
        List<AuxiliosPagoFiltroItem> filtroLista = new List<AuxiliosPagoFiltroItem>();
        filtro.Usuario = Motor.Usuario;
        // The local rows are only deduplicated. No row cap applies here.
        List<AuxiliosPagoFiltroItem> lista = await CargarFiltroAuxiliosPagoAsync(filtro);
        if (lista != null && lista.Any()) filtroLista.AddRange(lista);

        // The remote rows come from the endpoint configured under "APIAUX_FILTPA_CRO" and are
        // appended after the local rows.
        bool usarApi = await UsarApiFiltro();

        if (usarApi)
        {
            lista = await ClienteApiDorlenex.ConsumirApiConfigurada<List<AuxiliosPagoFiltroItem>, AuxiliosPagoFiltroViewModel>(
            MetodosHttpEnum.Post, filtro, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APIAUX_FILTPA_CRO", null, "");
            if (lista != null && lista.Any()) filtroLista.AddRange(lista);
        }

        return filtroLista;
    }

    /// <summary>
    /// Deduplicates on the same beneficiary, employee and prestación triple as the main worklist,
    /// keeping the first row the data layer returned.
    /// </summary>
    public async Task<List<AuxiliosPagoFiltroItem>> CargarFiltroAuxiliosPagoAsync(AuxiliosPagoFiltroViewModel filtro)
    {
        List<AuxiliosPagoFiltroItem> lista = await _prestacionEconomicaBD.CargarFiltroAuxiliosPagoAsync(filtro);

        var listaUnica = lista
            .GroupBy(x => new { x.CodAuxilioBeneficiario, x.CodEmpleado, x.CodPrestacion })
            .Select(g => g.First())
            .ToList();

        return listaUnica;
    }

    /// <summary>
    /// Distribution worklist. Local and remote rows are merged and then sorted by state date.
    /// </summary>
    public async Task<List<PEFiltroRepartoItem>> CargarFiltroRepartoAuxiliosAsyncAPI(PEFiltroReparto filtro)
    {
        UsuarioBD usuarioBD = new UsuarioBD(Motor);
        List<PEFiltroRepartoItem> filtroLista = new List<PEFiltroRepartoItem>();
        // The allowed distribution states are read from the alias table and stored in the filter
        // before both queries, so the remote service receives the same state list.
        filtro.ListaEstadoReparto = ListaFiltroEstados("PREAUXLIFIESRE");
        List<PEFiltroRepartoItem> lista = await CargarFiltroRepartoAuxiliosAsync(filtro);
        if (lista != null && lista.Any()) filtroLista.AddRange(lista);

        // Unlike the other worklists, the remote part goes through the multiplexed AuxilioApi
        // endpoint with a CargarFiltroReparto request.
        bool usarApi = await UsarApiFiltro();

        if (usarApi)
        {
            var response = await AuxilioApi(EnumAuxilioApiMetodo.CargarFiltroReparto, new()
            {
                CargarFiltroRepartoRequest = new()
                {
                    Filtro = filtro
                }
            });
            // The response object itself is dereferenced without a check. Only its list is tested
            // for null or empty.
            if (response.CargarFiltroRepartoResponse.Lista != null && response.CargarFiltroRepartoResponse.Lista.Any())
                filtroLista.AddRange(response.CargarFiltroRepartoResponse.Lista);
        }

        // The sort runs over the merged list, so local and remote rows are interleaved by state
        // date.
        return filtroLista.OrderBy(x => x.FechaEstado).ToList();
    }

    /// <summary>
    /// Marks each row with whether its assigned user is inactive. It uses one batched user lookup
    /// instead of one query per row.
    /// </summary>
    public async Task<List<PEFiltroRepartoItem>> CargarFiltroRepartoAuxiliosAsync(PEFiltroReparto filtro)
    {
        var lista = await _prestacionEconomicaBD.CargarFiltroRepartoAuxiliosAsync(filtro);

        // Blank user names are skipped and repeated names collapse, so the lookup receives each
        // assigned user once.
        var usuariosAsignados = lista
            .Where(x => !string.IsNullOrWhiteSpace(x.UsuarioAsignado))
            .Select(x => x.UsuarioAsignado)
            .Distinct()
            .ToList();

        var usuarios = await _prestacionEconomicaBD.ObtenerUsuariosGalbedex(usuariosAsignados);
        // ToDictionary throws if the lookup returns two rows with the same USUARIO.
        var usuarioDict = usuarios.ToDictionary(u => u.USUARIO, u => u.INACTIVO);

        // Rows whose user is blank or was not returned by the lookup keep whatever inactive flag
        // they already had.
        foreach (var item in lista)
        {
            if (!string.IsNullOrWhiteSpace(item.UsuarioAsignado) &&
                usuarioDict.TryGetValue(item.UsuarioAsignado, out var inactivo))
            {
                item.UsuarioAsignadoInactivo = inactivo;
            }
        }

        return lista;
    }

    /// <summary>
    /// Filter chain for the main worklist. The payment-assignment mode replaces the whole chain
    /// with a single state test.
    /// </summary>
    private async Task<List<AuxiliosFiltroItem>> AplicarFiltros(List<AuxiliosFiltroItem> lista, bool filtroAsignacionPago, string codFiltro, string usuario, int numRegistros = 500, decimal? codEmpleado = null)
    {
        // In payment-assignment mode only states that allow payment assignment remain. The
        // gestion, user, term and tutela steps are skipped entirely.
        if (filtroAsignacionPago)
        {
            var listaAsignacionPago = await ListaFiltroAsignacionPago(lista);
            return listaAsignacionPago.Take(numRegistros).ToList();
        }
        // Each step consumes the previous step's output. Filtering by state first keeps the later
        // per-row queries to the rows that matter.
        var listaGestion = await ListaFiltroGestion(lista, codFiltro);
        var listaReparto = await ListaFiltroReparto(listaGestion);
        var listaTerminos = await ListaFiltroTerminos(listaReparto);
        var listaUsuarios = await ListaFiltroUsuario(listaTerminos, codEmpleado, usuario);
        // The tutela step both flags and re-sorts, so it must come last for the final order to
        // hold.
        var listaTutela = ListaFiltroTutela(listaUsuarios);
        // The cap is taken after the sort, so tutela rows are kept ahead of others when more than
        // 500 match.
        return listaTutela.Take(numRegistros).ToList();
    }

    private async Task<List<AuxiliosFiltroItem>> AplicarFiltrosPago(List<AuxiliosFiltroItem> lista, bool filtroAsignacionPago, int numRegistros = 500)
    {
        if (filtroAsignacionPago)
        {
            var listaAsignacionPago = await ListaFiltroAsignacionPago(lista);
            return listaAsignacionPago.Take(numRegistros).ToList();
        }

        return lista;
    }

    /// <summary>
    /// Flags each row as tutela (Gestion 1) or not (Gestion 2) with one lookup per row, then orders
    /// tutela rows first.
    /// </summary>
    private List<AuxiliosFiltroItem> ListaFiltroTutela(List<AuxiliosFiltroItem> lista)
    {
        PrestacionTutelaPrc _prc = new(Motor);
        lista.ForEach(auxilio =>
        {
            // Every row gets a Gestion value, overwriting any value that came from the data layer.
            auxilio.Gestion = _prc.BuscarTutelaXCodPrestacionSoliciud(auxilio.CodPrestacion, "Auxilio") ? 1 : 2;
            // Only tutela rows have their TipoTramite replaced. Other rows keep theirs.
            auxilio.TipoTramite = auxilio.Gestion == 1 ? "Trámite por Tutela" : auxilio.TipoTramite;
        });
        // The key is a string such as Gestion, a dash and a fixed-width yyyyMMddHHmmss timestamp.
        // "1-..." sorts before "2-...", and the fixed width keeps each group in chronological
        // order. A null FechaEstado throws here.
        return lista.OrderBy(x => x.Gestion + "-" + x.FechaEstado.Value.ToString("yyyyMMddHHmmss")).ToList();
    }

    /// <summary>
    /// Keeps rows whose prestación state appears in the comma-separated list stored under the given
    /// alias code.
    /// </summary>
    private async Task<List<AuxiliosFiltroItem>> ListaFiltroGestion(List<AuxiliosFiltroItem> lista, string codFiltro)
    {
        List<decimal> filtroEstados = ListaFiltroEstados(codFiltro);
        // A row with a null state throws when Value is read.
        return await Task.FromResult(lista.Where(x => filtroEstados.Contains(x.CodEstadoPrestacion.Value)).ToList());
    }

    /// <summary>
    /// Limits visibility by role. A coordinator sees every row. A consultant sees every row only
    /// when an employee code was given. Anyone else, or a consultant without an employee code, sees
    /// only rows assigned to them.
    /// </summary>
    private async Task<List<AuxiliosFiltroItem>> ListaFiltroUsuario(List<AuxiliosFiltroItem> lista, decimal? codEmpleado, string usuario)
    {
        UsuarioBD usuarioBD = new UsuarioBD(Motor);
        //CoordinadorPEAuxilios
        bool esCoordinador = await usuarioBD.TieneAlgunRol(usuario, "CoordinadorPEAuxilios");
        bool esUsuarioConsulta = await usuarioBD.TieneAlgunRol(usuario, "ConsultorPEAuxilio");

        // For example, a consultant with codEmpleado null gets only the rows whose UsuarioAsignado
        // equals their own user name.
        if (!esCoordinador && (!esUsuarioConsulta || codEmpleado == null))
            return lista.Where(x => x.UsuarioAsignado == usuario).ToList();
        return lista;
    }

    /// <summary>
    /// Fills the inactive flag of each row with one user query per row, unlike the batched lookup
    /// used by the distribution worklist.
    /// </summary>
    private async Task<List<AuxiliosFiltroItem>> ListaFiltroReparto(List<AuxiliosFiltroItem> lista)
    {
        foreach (var item in lista)
        {
            // A user that is not found leaves the flag null rather than "N".
            Usuario_MH? usuario = await ObtenerUsuarioGalbedex(item.UsuarioAsignado);
            item.UsuarioAsignadoInactivo = usuario?.INACTIVO;
        }

        return lista;
    }

    /// <summary>
    /// Computes each row's term status (en términos, por vencer or vencida) from the per-state
    /// deadline dates configured for the prestación.
    /// </summary>
    private async Task<List<AuxiliosFiltroItem>> ListaFiltroTerminos(List<AuxiliosFiltroItem> lista)
    {
        foreach (var item in lista)
        {
            //Instanciar variables para lsita
            var codPrestacion = item.CodPrestacion;
            var codSubTipoPrestacion = item.CodSubTipoPrestacion;
            var codTipoTramite = item.CodTipoTramite;
            // The null-forgiving operator only silences the compiler. A row without a state still
            // throws here.
            var codEstadoPrestacion = item.CodEstadoPrestacion!.Value;
            // One query per row, keyed by prestación, subtype, procedure type and state.
            List<PrestacionTiempoAuxilio_MVPE> prestacionTiempoLista = await ListaPrestacionTiempoAuxilio(codPrestacion, codSubTipoPrestacion, codTipoTramite, codEstadoPrestacion);

            // Rows with no configured deadlines keep their original Termino and CodTermino. Only
            // rows with deadlines are reset before evaluation.
            if (prestacionTiempoLista.Count() > 0)
            {
                // Reset first, so a row that lacks one of the three dated states ends up with an
                // empty term rather than a stale one.
                item.Termino = string.Empty;
                item.CodTermino = null;

                //Condiciones de termino en Tiempo del auxilio
                var enTerminos = prestacionTiempoLista.FirstOrDefault(x => x.CODESTADOTIEMPO == (decimal)EstadoTiempoAuxilioEnum.EnTerminos.Id && x.FECHATIEMPOXESTADO.HasValue);
                var porVencer = prestacionTiempoLista.FirstOrDefault(x => x.CODESTADOTIEMPO == (decimal)EstadoTiempoAuxilioEnum.PorVencer.Id && x.FECHATIEMPOXESTADO.HasValue);
                var vencida = prestacionTiempoLista.FirstOrDefault(x => x.CODESTADOTIEMPO == (decimal)EstadoTiempoAuxilioEnum.Vencida.Id && x.FECHATIEMPOXESTADO.HasValue);

                // All three dated states must exist. If any one is missing, the row keeps the
                // empty term set above.
                if (enTerminos is not null && porVencer is not null && vencida is not null)
                {
                    // Dates are compared as calendar days, so a deadline still counts as met for
                    // the whole of its own day.
                    DateTime hoy = DateTime.Now.Date;
                    DateTime enTerminosFecha = enTerminos.FECHATIEMPOXESTADO.Value.Date;
                    DateTime porVencerFecha = porVencer.FECHATIEMPOXESTADO.Value.Date;
                    DateTime vencidaFecha = vencida.FECHATIEMPOXESTADO.Value.Date;

                    // If the three dates fall on days 10, 15 and 20 of one month: day 10 is en
                    // términos, days 12 to 20 are por vencer, day 21 is vencida.
                    if (hoy <= enTerminosFecha)
                    {
                        // The status text and code are both taken from the matching deadline row,
                        // not from the enum.
                        item.Termino = enTerminos.ESTADOTIEMPO;
                        item.CodTermino = enTerminos.CODESTADOTIEMPO;
                    }
                    else if (hoy > enTerminosFecha && (hoy <= porVencerFecha || hoy <= vencidaFecha))
                    {
                        item.Termino = porVencer.ESTADOTIEMPO;
                        item.CodTermino = porVencer.CODESTADOTIEMPO;
                    }
                    else if (hoy > vencidaFecha)
                    {
                        item.Termino = vencida.ESTADOTIEMPO;
                        item.CodTermino = vencida.CODESTADOTIEMPO;
                    }
                    else
                    {
                        item.Termino = string.Empty;
                        item.CodTermino = null;
                    }
                }
            }
        }

        return lista;
    }

    /// <summary>
    /// Keeps only rows whose state is in the enum's list of states that allow payment assignment. A
    /// null state throws.
    /// </summary>
    private async Task<List<AuxiliosFiltroItem>> ListaFiltroAsignacionPago(List<AuxiliosFiltroItem> lista)
    {
        var listaAsignacionPago = lista.Where(x => EstadoPrestacionAuxilioEnum.ListaPuedeAsignarPago().Contains(x.CodEstadoPrestacion.Value));
        return await Task.FromResult(listaAsignacionPago.ToList());
    }

    /// <summary>
    /// Checks the current Motor user for the coordinator role through the role-check call TieneRol.
    /// </summary>
    public async Task<bool> EsCoordinador()
    {
        UsuarioBD usuarioBD = new UsuarioBD(Motor);
        //CoordinadorPEAuxilios
        return await usuarioBD.TieneRol(Motor.Usuario, "CoordinadorPEAuxilios");
    }

    /// <summary>
    /// Checks the current Motor user for the consultant role, in the same way as EsCoordinador.
    /// </summary>
    public async Task<bool> EsConsultor()
    {
        UsuarioBD usuarioBD = new UsuarioBD(Motor);
        //ConsultorPEAuxilio
        return await usuarioBD.TieneRol(Motor.Usuario, "ConsultorPEAuxilio");
    }

    /// <summary>
    /// Loads the observations for one document of the prestación, from the remote API or locally
    /// depending on the entity flag.
    /// </summary>
    public async Task<AuxilioDocumentoObservacion> CargarObservacionesApi(decimal codPrestacion, decimal codTipoDocumento, decimal codEntidad)
    {
        bool usarApi = await UsarApi(codPrestacion, codEntidad);

        if (usarApi)
        {
            var response = await AuxilioApi(EnumAuxilioApiMetodo.CargarObservaciones, new()
            {
                CargarObservacionesAuxRequest = new()
                {
                    CodPrestacion = codPrestacion,
                    CodTipoDocumento = codTipoDocumento,
                }
            });

            return response.CargarObservacionesAuxResponse.Modelo;
        }
        else
        {
            return await CargarObservaciones(codPrestacion, codTipoDocumento);
        }
    }

    /// <summary>
    /// Local observation lookup by prestación and document type, used when the entity is not
    /// flagged for the API.
    /// </summary>
    public async Task<AuxilioDocumentoObservacion> CargarObservaciones(decimal codPrestacion, decimal codTipoDocumento)
    {
        return await _prestacionEconomicaBD.CargarObservaciones(codPrestacion, codTipoDocumento);
    }

    /// <summary>
    /// Loads the general, non-document observations of a prestación, remotely or locally depending
    /// on the entity flag.
    /// </summary>
    public async Task<List<ObservacionPE>> CargarObservacionPEApi(decimal codPrestacion, decimal codEntidad)
    {
        bool usarApi = await UsarApi(codPrestacion, codEntidad);

        if (usarApi)
        {
            var response = await AuxilioApi(EnumAuxilioApiMetodo.CargarObservacionPE, new()
            {
                CargarObservacionPEAuxRequest = new()
                {
                    CodPrestacion = codPrestacion,
                }
            });

            return response.CargarObservacionPEAuxResponse.Lista;
        }
        else
        {
            return await CargarObservacionPE(codPrestacion);
        }
    }

    public async Task<List<ObservacionPE>> CargarObservacionPE(decimal codPrestacion)
    {
        return await _prestacionEconomicaBD.CargarObservacionesPE(codPrestacion);
    }

    /// <summary>
    /// Bulk assignment restricted to coordinators. It returns an empty string when every prestación
    /// was assigned, or a message listing the requester codes that could not be assigned.
    /// </summary>
    public async Task<string> AsignarMasivo(List<string> prestaciones, string usuarioAsignado)
    {
        UsuarioBD usuarioBD = new UsuarioBD(Motor);
        //CoordinadorPEAuxilios
        bool esCoordinador = await usuarioBD.TieneRol(Motor.Usuario, "CoordinadorPEAuxilios");
        // The permission check runs before any parsing, so a non-coordinator changes nothing.
        if (!esCoordinador)
            throw new ApplicationException("No tiene permiso para efectuar esta acción. Rol = CoordinadorPEAuxilios");

        // Groups prestaciones by entity, so each entity is routed once to either its remote API or
        // the local path.
        Dictionary<decimal, List<decimal>> dic = new();
        foreach (string item in prestaciones)
        {
            // Each item must read "prestación-entity". For example, "120-3" gives prestación 120
            // in entity 3. An item without a dash or with non-numeric parts throws here, before
            // any assignment is made.
            decimal codPrestacion = Convert.ToDecimal(item.Split("-")[0]);
            decimal codEntidad = Convert.ToDecimal(item.Split("-")[1]);
            // Repeated entities append to the same list, so "120-3" and "121-3" become one call
            // for entity 3 with prestaciones 120 and 121.
            if (dic.ContainsKey(codEntidad))
                dic[codEntidad].Add(codPrestacion);
            else
                dic.Add(codEntidad, new List<decimal>() { codPrestacion });
        }

        List<decimal> codigosErrores = new();

        foreach (var item in dic)
        {
            // Entities are processed one after another. An exception in one entity stops the loop,
            // and earlier entities keep their assignments.
            List<decimal>? codigoErrorLista = await ActualizarUsuarioAsignadoAuxilioApi(item.Value, usuarioAsignado, item.Key);

            if(codigoErrorLista is not null && codigoErrorLista.Any()) codigosErrores.AddRange(codigoErrorLista);
        }

        // The listed codes are requester codes (CODSOLICITANTE) collected by the assignment step,
        // not prestación codes.
        string mensaje = codigosErrores.Count() > 0 ?
            $"El usuario no tiene privilegios para gestionar las prestaciones de los solicitantes: {string.Join(", ", codigosErrores.ToArray())}" :
            "";
        return mensaje;
    }

    /// <summary>
    /// Assigns one user to a list of prestaciones of a single entity and returns the requester
    /// codes that failed the role check.
    /// </summary>
    public async Task<List<decimal>> ActualizarUsuarioAsignadoAuxilioApi(List<decimal> codPrestacionLista, string usuarioAsignado, decimal codEntidad)
    {
        // Zero is passed as the prestación because the routing decision rests on the entity's
        // flag.
        bool usarApi = await UsarApi(decimal.Zero, codEntidad);

        if (usarApi)
        {
            var response = await AuxilioApi(EnumAuxilioApiMetodo.ActualizarUsuarioAsignadoAuxilio, new()
            {
                ActualizarUsuarioAsignadoAuxilioRequest = new()
                {
                    CodPrestacionLista = codPrestacionLista,
                    UsuarioAsignado = usuarioAsignado
                }
            });

            return response.ActualizarUsuarioAsignadoAuxilioResponse.ValorLista;
        }
        else
        {
            return await ActualizarUsuarioAsignadoAuxilio(codPrestacionLista, usuarioAsignado);
        }
    }

    /// <summary>
    /// For each prestación, the user must hold the validation-liquidation role for its subtype and
    /// procedure type. Otherwise its requester code is collected and the prestación is left as it
    /// was.
    /// </summary>
    public async Task<List<decimal>> ActualizarUsuarioAsignadoAuxilio(List<decimal> codPrestacionLista, string usuarioAsignado)
    {
        List<decimal> codigosErrores = new();

        foreach (decimal codPrestacion in codPrestacionLista)
        {
            Auxilio_MPE auxilio = await SeleccionarAuxilio(codPrestacion);
            // The role name comes from the enum's Nombre and is combined with the prestación's
            // subtype and procedure type inside ValidarUsuarioRolxPrestacionEstado.
            var existeUsuario = await ValidarUsuarioRolxPrestacionEstado(auxilio, ((Enumerador)AuxilioAsignacionEnum.ValidacionLiquidacion).Nombre, usuarioAsignado);
            if (existeUsuario)
            {
                // The assignment is written under the validation-liquidation assignment code,
                // keyed by the code on the loaded record.
                await _prestacionEconomicaBD.ActualizarUsuarioAsignado(auxilio.CODPRESTACION, ((Enumerador)AuxilioAsignacionEnum.ValidacionLiquidacion).Id, usuarioAsignado);
            }
            else
            {
                // A prestación that cannot be loaded makes the read of its fields throw, so only
                // existing prestaciones reach this point.
                codigosErrores.Add(auxilio.CODSOLICITANTE);
            }
        }

        return codigosErrores;
    }

    /// <summary>
    /// Checks whether the user holds the role built for this prestación's subtype and procedure
    /// type.
    /// </summary>
    private async Task<bool> ValidarUsuarioRolxPrestacionEstado(Auxilio_MPE auxilio, string siglaRol, string usuarioAsignado)
    {
        // For example, sigla S, subtype 4 and procedure type 7 give "S-4-7", the same key format
        // used by ObtenerUsuario for distribution.
        string rolUsuario = $"{siglaRol}-{auxilio.CODSUBTIPOPRESTACION}-{auxilio.CODTIPOTRAMITE}";
        return await _prestacionEconomicaBD.ValidarUsuarioRolxPrestacionEstado(rolUsuario, usuarioAsignado);
    }

    /// <summary>
    /// Loads the auxilio record. Callers such as TransaccionSiguientePaso treat a null result as a
    /// missing prestación.
    /// </summary>
    public async Task<Auxilio_MPE> SeleccionarAuxilio(decimal codPrestacion)
    {
        return await _prestacionEconomicaBD.SeleccionarAuxilio(codPrestacion);
    }

    public async Task<AuxilioBeneficiario_MPE> SeleccionarAuxilioBeneficiario(decimal codAuxilioBeneficiario)
    {
        return await _prestacionEconomicaBD.SeleccionarAuxilioBeneficiario(codAuxilioBeneficiario);
    }

    /// <summary>
    /// Routes by the entity and prestación carried in the model itself, then saves the document
    /// observation remotely or locally.
    /// </summary>
    public async Task InsertarObservacionesApi(ObservacionDocumento modelo)
    {
        bool usarApi = await UsarApi(modelo.CodPrestacion, modelo.CodEntidad);

        if (usarApi)
        {
            await AuxilioApi(EnumAuxilioApiMetodo.InsertarObservaciones, new()
            {
                InsertarObservacionesAuxRequest = new()
                {
                    ObservacionDocumento = modelo
                }
            });
        }
        else
        {
            await InsertarObservaciones(modelo);
        }
    }

    public async Task InsertarObservaciones(ObservacionDocumento modelo)
    {
        await _prestacionEconomicaBD.InsertarObservaciones(modelo);
    }

    /// <summary>
    /// Same routing as InsertarObservacionesApi, applied to a general prestación observation.
    /// </summary>
    public async Task InsertarObservacionPEApi(ObservacionPE modelo)
    {
        bool usarApi = await UsarApi(modelo.CodPrestacion, modelo.CodEntidad);

        if (usarApi)
        {
            await AuxilioApi(EnumAuxilioApiMetodo.InsertarObservacionPE, new()
            {
                InsertarObservacionPEAuxRequest = new()
                {
                    ObservacionPE = modelo
                }
            });
        }
        else
        {
            await InsertarObservacionPE(modelo);
        }
    }

    public async Task InsertarObservacionPE(ObservacionPE modelo)
    {
        await _prestacionEconomicaBD.InsertarObservacionPE(modelo);
    }

    /// <summary>
    /// Returns the deadline rows used by ListaFiltroTerminos for one prestación in one state.
    /// </summary>
    private async Task<List<PrestacionTiempoAuxilio_MVPE>> ListaPrestacionTiempoAuxilio(decimal codPrestacion, decimal codSubtipoPrestacion, decimal codTipoTramite, decimal codEstadoPrestacion)
    {
        return await _prestacionEconomicaBD.ListaPrestacionTiempoAuxilio(codPrestacion, codSubtipoPrestacion, codTipoTramite, codEstadoPrestacion);
    }

    private async Task<List<AuxilioAsignacionDet_MPE>?> ObtenerasignacionLista(decimal codPrestacion)
    {
        return await _prestacionEconomicaBD.ObtenerasignacionAuxLista(codPrestacion);
    }

    /// <summary>
    /// Moves a prestación to a new step and state. It loads the auxilio and its process history,
    /// checks the Sustanciacion reassignment and then records the move after the latest process
    /// row.
    /// </summary>
    public async Task TransaccionSiguientePaso(decimal codPrestacion, decimal codEstadoPaso, decimal codPasoNuevo, decimal codEstadoNuevo, string obs = "")
    {
        // A missing prestación throws before anything is written.
        Auxilio_MPE auxilio = await SeleccionarAuxilio(codPrestacion) ??
                             throw new ApplicationException($"No se logro cargar la prestación {codPrestacion}");

        PrestacionAuxilioBD prestacionPensionBD = new PrestacionAuxilioBD(Motor);
        List<ProcesoPrestacionAuxilio_MPE> procesoPrestacionLista = await prestacionPensionBD.SeleccionarProcesoPrestacion(codPrestacion);
        if (procesoPrestacionLista == null || !procesoPrestacionLista.Any())
            throw new ApplicationException($"No se logro cargar el proceso de la prestación {codPrestacion}");

        // The latest process row is the one with the highest CODPROCESOPRESTACION. The move is
        // recorded against that row.
        ProcesoPrestacionAuxilio_MPE? procesoPrestacionActual = procesoPrestacionLista.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();
        // The new row carries only the step, the state and the outcome of the step being closed.
        // The remaining fields are left to MoverProcesoAuxilio.
        ProcesoPrestacionAuxilio_MPE procesoPrestacionNuevo = new()
        {
            CODPROCESOPASO = codPasoNuevo,
            CODESTADOPRESTACION = codEstadoNuevo,
            CODESTADOPASO = codEstadoPaso
        };

        // The in-memory auxilio is updated first, so the reassignment check below sees the new
        // state.
        auxilio.CODPROCESOPASO = procesoPrestacionNuevo.CODPROCESOPASO;
        auxilio.CODESTADOPRESTACION = procesoPrestacionNuevo.CODESTADOPRESTACION;

        // Runs before the move with user checking on. If the reassignment cannot find a user it
        // throws, and the move is not recorded.
        await ValidarAsignacion(auxilio.CODPRESTACION, (decimal)AuxilioAsignacionEnum.Sustanciacion.Id, auxilio.CODESTADOPRESTACION, auxilio.CODSUBTIPOPRESTACION, auxilio.CODTIPOTRAMITE, true);
        // Persists both the auxilio's new step and state and the new process row, with the
        // observation text.
        await prestacionPensionBD.MoverProcesoAuxilio(auxilio, procesoPrestacionActual.CODPROCESOPRESTACION, procesoPrestacionNuevo, obs);
    }

    /// <summary>
    /// Approves or returns the request-and-liquidation step, remotely or locally depending on the
    /// entity flag.
    /// </summary>
    public async Task GestionarSolicitudYLiquidacionApi(decimal codPrestacion, string obs, EnumEstadoPaso estadoPaso, decimal codEntidad)
    {
        bool usarApi = await UsarApi(codPrestacion, codEntidad);

        // Runs before the routing decision, so it applies to both the remote and the local path.
        _escalamientoPrc.ValidarProcesoActivo("BLOESC_AUX", codPrestacion);

        if (usarApi)
        {
            await AuxilioApi(EnumAuxilioApiMetodo.GestionarSolicitudYLiquidacionAuxilio, new()
            {
                GestionarSolicitudYLiquidacionAuxRequest = new()
                {
                    CodPrestacion = codPrestacion,
                    Obs = obs,
                    EstadoPaso = (decimal)estadoPaso
                }
            });
        }
        else
        {
            await GestionarSolicitudYLiquidacion(codPrestacion, obs, estadoPaso);
        }
    }

    /// <summary>
    /// Maps the step outcome to the next step and state, then delegates to
    /// TransaccionSiguientePaso. Any outcome other than approved or returned throws.
    /// </summary>
    public async Task GestionarSolicitudYLiquidacion(decimal codPrestacion, string obs, EnumEstadoPaso estadoPaso)
    {
        PrestacionAuxilioBD prestacionPensionBD = new PrestacionAuxilioBD(Motor);
        List<ProcesoPrestacionAuxilio_MPE> procesoPrestacion = await prestacionPensionBD.SeleccionarProcesoPrestacion(codPrestacion);

        if (procesoPrestacion == null || !procesoPrestacion.Any())
            throw new ApplicationException($"No se logro cargar el proceso del auxilio {codPrestacion}");
        // Throws a NullReferenceException only if the list had no rows, which the check above
        // already rules out.
        decimal codProcesoPrestacion = procesoPrestacion.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault().CODPROCESOPRESTACION;

        decimal codProcesoPaso = 0;
        decimal codEstadoPrestacion = 0;

        // Approved sends the prestación to Liquidacion with state LiquidacionAprobada.
        if (estadoPaso == EnumEstadoPaso.Aprobado)
        {
            codProcesoPaso = (decimal)ProcesoPasoAuxilioEnum.Liquidacion.Id;
            codEstadoPrestacion = (decimal)EstadoPrestacionAuxilioEnum.LiquidacionAprobada.Id;
        }
        else if (estadoPaso == EnumEstadoPaso.Devuelto)
        {
            // Returned sends it back to Sustanciacion with state DevueltaValidacionLiquidacion.
            codProcesoPaso = (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id;
            codEstadoPrestacion = (decimal)EstadoPrestacionAuxilioEnum.DevueltaValidacionLiquidacion.Id;
        }
        else
            throw new ApplicationException("Estado del paso desconocido");

        // The outcome itself is cast to decimal and stored as the step state of the closing step.
        await TransaccionSiguientePaso(codPrestacion, (decimal)estadoPaso, codProcesoPaso, codEstadoPrestacion, obs);
    }

    /// <summary>
    /// Approves or returns the administrative act step, remotely or locally depending on the entity
    /// flag.
    /// </summary>
    public async Task GestionarActoAdministrativoApi(decimal codPrestacion, string obs, EnumEstadoPaso estadoPaso, decimal codEntidad)
    {
        bool usarApi = await UsarApi(codPrestacion, codEntidad);

        _escalamientoPrc.ValidarProcesoActivo("BLOESC_AUX", codPrestacion);

        if (usarApi)
        {
            await AuxilioApi(EnumAuxilioApiMetodo.GestionarActoAdministrativoAuxilio, new()
            {
                GestionarActoAdministrativoAuxRequest = new()
                {
                    CodPrestacion = codPrestacion,
                    Obs = obs,
                    EstadoPaso = (decimal)estadoPaso
                }
            });
        }
        else
        {
            await GestionarActoAdministrativo(codPrestacion, obs, estadoPaso);
        }
    }

    /// <summary>
    /// Handles the current act's latest detail. Approval advances it along the configured act flow
    /// to the next user. A return marks it returned and sends the prestación back to Sustanciacion.
    /// </summary>
    public async Task GestionarActoAdministrativo(decimal codPrestacion, string obs, EnumEstadoPaso estadoPaso)
    {
        PrestacionAuxilioBD prestacionPensionBD = new PrestacionAuxilioBD(Motor);
        // The current act is the first one the data layer returns for the prestación.
        AuxilioActo_M auxilioActo = SeleccionarAuxilioActoActual(codPrestacion);
        // The detail being closed is the last entry of the act's detail list.
        AuxilioActoDet_M auxilioActoDet = auxilioActo?.AuxilioActoDetLista?.LastOrDefault();

        if (auxilioActo == null || auxilioActoDet == null)
            throw new ApplicationException("No fue posible cargar la información del acto");

        // The approval path leaves the prestación's own step and state unchanged and only advances
        // the act flow.
        if (estadoPaso == EnumEstadoPaso.Aprobado)
        {
            // The flow configuration is read through the prestación's own connection string.
            string cadenaConexion = Conexion.ObtenerCadenaConexionXNuevaPrestacion(Motor, codPrestacion);
            List<AuxilioActoFlujo_MPE> auxilioActoFlujoLista = prestacionPensionBD.SeleccionarAuxilioActoFlujoLista(cadenaConexion);
            AuxilioActoFlujo_MPE pasoActual = auxilioActoFlujoLista.FirstOrDefault(x => x.CODAUXILIOACTOFLUJO == auxilioActo.AuxilioActo.CODAUXILIOACTOFLUJO);
            // The next step is the one with the smallest ORDENPASO greater than the current
            // step's. For example, with orders 1, 2 and 4 and a current order of 2, order 4 is
            // chosen. After the last step, pasoSiguiente is null.
            AuxilioActoFlujo_MPE? pasoSiguiente = auxilioActoFlujoLista.OrderBy(x => x.ORDENPASO).Where(x => x.ORDENPASO > pasoActual.ORDENPASO)?.FirstOrDefault();

            string usuarioAsignar = null;
            // When the next step is configured to reuse the user of an earlier step, that earlier
            // step's assigned user is taken from this act's details.
            if (pasoSiguiente?.ASIGNARUSUARIOPASO != null)
            {
                AuxilioActoDet_M pasoUsuarioAsignar = auxilioActo.AuxilioActoDetLista.FirstOrDefault(x => x.AuxilioActoDet.CODAUXILIOACTOFLUJO == pasoSiguiente.ASIGNARUSUARIOPASO.Value);
                usuarioAsignar = pasoUsuarioAsignar?.AuxilioActoDet?.USUARIOASIGNADO;
            }

            // If no user was found, falls back to the prestación's assignment row for the fixed
            // code passed here, and throws when that row is absent.
            if (string.IsNullOrWhiteSpace(usuarioAsignar))
            {
                AuxilioAsignacionDet_MPE auxilioAsignacionDet = prestacionPensionBD.SeleccionarAuxilioAsignacionDet(codPrestacion, new(2));
                if(auxilioAsignacionDet == null )
                    throw new ApplicationException("No se encontró el usuario sustanciador asociado a la prestación");

                usuarioAsignar = auxilioAsignacionDet.USUARIO;
            }
            // "A" marks the closed detail as approved. The observation is replaced only when a
            // non-blank one was given, so a blank approval keeps the earlier text.
            auxilioActoDet.AuxilioActoDet.ESTADO = "A";
            if (!string.IsNullOrWhiteSpace(obs)) auxilioActoDet.AuxilioActoDet.OBSERVACIONES = obs;
            // Closes the current detail and opens the next step for the chosen user. pasoSiguiente
            // is passed as-is, including when it is null after the last step.
            prestacionPensionBD.InsertarGestionAuxilioActo(auxilioActoDet.AuxilioActoDet, pasoSiguiente, usuarioAsignar);
        }
        else if (estadoPaso == EnumEstadoPaso.Devuelto)
        {
            // "D" marks the detail as returned. The observation is always overwritten here, even
            // with an empty string.
            auxilioActoDet.AuxilioActoDet.ESTADO = "D";
            auxilioActoDet.AuxilioActoDet.OBSERVACIONES = obs;
            // No next step and no user: the act flow stops here.
            prestacionPensionBD.InsertarGestionAuxilioActo(auxilioActoDet.AuxilioActoDet, null, null);

            // Runs after the act update and moves the prestación to Sustanciacion with state
            // DevolucionActoAdministrativoGALBEDEX.
            await TransaccionSiguientePaso(codPrestacion, (decimal)estadoPaso,
                (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id, (decimal)EstadoPrestacionAuxilioEnum.DevolucionActoAdministrativoGALBEDEX.Id, obs);
        }
        else
            throw new ApplicationException("Estado del paso desconocido");
    }

    /// <summary>
    /// Fills display values (cities, bank, account type) on a freshly loaded request. The bank
    /// lookup needs the prestación's own connection string.
    /// </summary>
    private void CargarParametricas(SolicitudAuxilio_M modelo, string cadenaConexionParticular)
    {
        CargarCiudad(modelo);
        CargarBanco(modelo.PrestacionInfo, cadenaConexionParticular);
        CargarTipoCuenta(modelo.PrestacionInfo);
    }

    /// <summary>
    /// Residence and work cities are resolved only when both codes are present. If either one is
    /// missing, neither is filled.
    /// </summary>
    private void CargarCiudad(SolicitudAuxilio_M modelo)
    {
        if (modelo.PrestacionInfo != null && modelo.PrestacionInfo.CodCiudadResidencia.HasValue && modelo.PrestacionInfo.CodCiudadUbicacionLaboral.HasValue)
        {
            modelo.PrestacionInfo.CiudadResidencia = SeleccionarCiudadExtPorCodigo(modelo.PrestacionInfo.CodCiudadResidencia.Value);
            modelo.PrestacionInfo.CiudadUbicacionLaboral = SeleccionarCiudadExtPorCodigo(modelo.PrestacionInfo.CodCiudadUbicacionLaboral.Value);
        }

        // Representative and external requester cities are resolved independently, each only when
        // that party exists.
        if (modelo.Apoderado != null)
        {
            modelo.Apoderado.Ciudad = SeleccionarCiudadExtPorCodigo(modelo.Apoderado.CodCiudad);
        }

        if (modelo.SolicitanteExterno != null)
        {
            modelo.SolicitanteExterno.Ciudad = SeleccionarCiudadExtPorCodigo(modelo.SolicitanteExterno.CodCiudad);
        }
    }

    /// <summary>
    /// Leaves Banco untouched when there is no info or no bank code.
    /// </summary>
    private void CargarBanco(PrestacionInfo_M? data, string cadenaConexionParticular)
    {
        if (data is not null && data.CodBanco.HasValue)
        {
            data.Banco = SeleccionarBancoPorCodigo(data.CodBanco.Value, cadenaConexionParticular);
        }
    }

    /// <summary>
    /// The account type is looked up whenever info exists, even if its code is empty.
    /// </summary>
    private void CargarTipoCuenta(PrestacionInfo_M? data)
    {
        if (data is not null)
        {
            data.CuentaTipo = SeleccionarCuentaTipoPorCodigo(data.CodCuentaTipo);
        }
    }

    /// <summary>
    /// Recomputes whether a document is valid for a phase. It writes "S" only when every criterion
    /// of the phase has been recorded and all of them are "S", and writes "N" when all are recorded
    /// but one or more are not "S".
    /// </summary>
    private void ConfirmarDocumentoEsValido(decimal codPrestacion, decimal codTipoDocumento, decimal fase)
    {
        //Cargar criterios por TipoDocPreAux y Fase
        List<CriterioDocAuxilio_MPE> criterios = _prestacionEconomicaBD.SeleccionarTdocTauxCriterios(codPrestacion, codTipoDocumento);
        // The criteria configured for this document type are narrowed to the given phase.
        List<decimal> criteriosCodigoLista = criterios.Where(x => x.FASE == fase).Select(x => x.CODCRITERIODOCUMENTO).ToList();

        List<PresDocAuxCriterio_MPE> PresDocAuxCriterioLista = _prestacionEconomicaBD.SeleccionarDocAuxCriterio(codPrestacion, codTipoDocumento, criteriosCodigoLista);
        // Recorded answers are narrowed to the same phase before counting.
        List<PresDocAuxCriterio_MPE> docCriterios = PresDocAuxCriterioLista.Where(x => x.FASE == fase).ToList();

        int conteoCriterios = criteriosCodigoLista.Count();
        int conteoDocCriterios = docCriterios.Count();

        // If some criteria are still unanswered, the counts differ and the stored validity is left
        // unchanged. For example, 3 criteria with 2 answered leaves it as it was.
        if (conteoCriterios == conteoDocCriterios)
        {
            // For example, 3 criteria all recorded with 2 marked "S" writes "N". With all 3 marked
            // "S" it writes "S".
            int tdocCriterioCumple = docCriterios.Count(x => x.CUMPLE == "S");

            if (conteoDocCriterios == tdocCriterioCumple)
            {
                _prestacionEconomicaBD.ActualizarDocumentoEsValidoAuxilio(codPrestacion, codTipoDocumento, "S");
            }
            else
            {
                _prestacionEconomicaBD.ActualizarDocumentoEsValidoAuxilio(codPrestacion, codTipoDocumento, "N");
            }
        }
    }

    /// <summary>
    /// Loads the process log and, for entries in the configured act state, attaches the act details
    /// covering that process.
    /// </summary>
    private List<LogProcesoAuxilio_MPE> SeleccionarLogProcesoAuxilio(decimal codPrestacion)
    {
        List<LogProcesoAuxilio_MPE> lista = _prestacionEconomicaBD.SeleccionarLogProcesoAuxilio(codPrestacion);

        string cadenaConexion = Conexion.ObtenerCadenaConexionXNuevaPrestacion(Motor, codPrestacion);
        // The act state code is read from configuration "AUX_ESTPROACT", with the given text as
        // the fallback value.
        decimal codEstadoPrestacionActo = Convert.ToDecimal(_prestacionEconomicaBD.SeleccionarConfiguracion2(cadenaConexion, "AUX_ESTPROACT", "6"));

        // Every entry is reset first, so only entries in the act state carry the flag and a detail
        // list.
        foreach (LogProcesoAuxilio_MPE item in lista)
        {
            item.EsEstadoProcesoActo = false;
            if (item.CODESTADOPRESTACION == codEstadoPrestacionActo)
            {
                item.EsEstadoProcesoActo = true;
                item.AuxilioActoDetLista = SeleccionarAuxilioActoDetListaXProceso(cadenaConexion, codPrestacion, item.CODPROCESOPRESTACION, item.CODESTADOPRESTACION, item.FECHACREA);
            }
        }

        return lista;
    }

    /// <summary>
    /// Returns the act details belonging to one process entry, with each detail's start and end
    /// dates chained together. It returns null when no act can be matched.
    /// </summary>
    public List<AuxilioActoDet_M> SeleccionarAuxilioActoDetListaXProceso(string cadenaConexion, decimal codPrestacion, decimal codProcesoPrestacion, decimal codEstadoPrestacion, DateTime fechaProceso)
    {
        PrestacionAuxilioBD prestacionPensionBD = new PrestacionAuxilioBD(Motor);
        List<AuxilioActo_M> auxilioActoLista = prestacionPensionBD.SeleccionarAuxilioActoLista(codPrestacion, cadenaConexion);
        List<AuxilioActoDet_M> auxilioActoDetModelo = null;

        // The first choice is the act linked directly to this process entry.
        if (auxilioActoLista != null && auxilioActoLista.Any(x => x.AuxilioActo.CODPROCESOPRESTACION == codProcesoPrestacion))
        {
            decimal codAuxilioActo = auxilioActoLista.FirstOrDefault(x => x.AuxilioActo.CODPROCESOPRESTACION == codProcesoPrestacion).AuxilioActo.CODAUXILIOACTO;
            auxilioActoDetModelo = prestacionPensionBD.SeleccionarAuxilioActoDetLista(codAuxilioActo, cadenaConexion);
        }

        // Fallback by position. Log entries in the same state are ordered by process code, and
        // acts are ordered by act code, and the entry at index n is paired with the act at index
        // n.
        if (auxilioActoDetModelo == null || !auxilioActoDetModelo.Any())
        {
            List<LogProcesoAuxilio_MPE> logProcesoLista = _prestacionEconomicaBD.SeleccionarLogProcesoAuxilio(codPrestacion);
            List<LogProcesoAuxilio_MPE>? logProcesoSuspendidaLista = logProcesoLista?.Where(x => x.CODESTADOPRESTACION == codEstadoPrestacion)?.ToList();

            if (logProcesoSuspendidaLista is not null && logProcesoSuspendidaLista.Any() && auxilioActoLista is not null && auxilioActoLista.Any())
            {
                // For example, process entries 40, 55 and 70 in that state, with 55 requested,
                // give index 1. Acts 3, 8 and 12 then pair it with act 8.
                int index = logProcesoSuspendidaLista.OrderBy(x => x.CODPROCESOPRESTACION).ToList().FindIndex(x => x.CODPROCESOPRESTACION == codProcesoPrestacion);
                List<AuxilioActo_M> listaOrdenada = auxilioActoLista.OrderBy(x => x.AuxilioActo.CODAUXILIOACTO).ToList();
                // No match, or more entries than acts, leaves the result null.
                if (index != -1 && index < listaOrdenada.Count)
                {
                    decimal codAuxilioActoDetRelacionar = listaOrdenada[index].AuxilioActo.CODAUXILIOACTO;
                    auxilioActoDetModelo = prestacionPensionBD.SeleccionarAuxilioActoDetLista(codAuxilioActoDetRelacionar, cadenaConexion);
                }
            }
        }

        // Each detail starts when the previous one ended. The first detail starts at the process
        // entry's creation date.
        if (auxilioActoDetModelo != null && auxilioActoDetModelo.Any())
        {
            int cont = 0;
            DateTime? fechaIni = null;
            foreach (var item in auxilioActoDetModelo)
            {
                // For example, details dated D1 and D2 get spans (process date to D1) and (D1 to
                // D2).
                if (cont == 0) item.FechaIni = fechaProceso;
                else item.FechaIni = fechaIni;
                item.FechaFin = item.AuxilioActoDet.FECHA;

                fechaIni = item.AuxilioActoDet.FECHA;
                cont++;
            }
        }

        // May be null, so callers must handle a missing list.
        return auxilioActoDetModelo;
    }

    /// <summary>
    /// Uses the prestación's own connection string for both the request query and the parameter
    /// lookups.
    /// </summary>
    private async Task<SolicitudAuxilio_M> CargarSolicitudAuxilio(decimal codPrestacion)
    {
        var cadenaConexion = Conexion.ObtenerCadenaConexionXNuevaPrestacion(Motor, codPrestacion);
        SolicitudAuxilio_M modelo = await _prestacionEconomicaBD.CargarSolicitudAuxilio(codPrestacion, cadenaConexion);
        CargarParametricas(modelo, cadenaConexion);
        return modelo;
    }

    /// <summary>
    /// Only three states map to a document phase. Every other state yields 0.
    /// </summary>
    private static decimal ObtenerFase(decimal codEstadoPrestacion)
    {
        if ((decimal)EstadoPrestacionAuxilioEnum.ValidacionDocumentos.Id == codEstadoPrestacion)
        {
            return (decimal)FasesEnum.ValidacionDocumentos.Id;
        }
        else if ((decimal)EstadoPrestacionAuxilioEnum.Sustanciacion.Id == codEstadoPrestacion)
        {
            return (decimal)FasesEnum.Sustanciacion.Id;
        }
        else if ((decimal)EstadoPrestacionAuxilioEnum.ValidacionLiquidacion.Id == codEstadoPrestacion)
        {
            return (decimal)FasesEnum.ValidacionLiquidacionGalbedex.Id;
        }
        else
        {
            return decimal.Zero;
        }
    }

    /// <summary>
    /// Returns the first act in the data layer's order, or null when there is none.
    /// </summary>
    private AuxilioActo_M? SeleccionarAuxilioActoActual(decimal codPrestacion)
    {
        PrestacionAuxilioBD _prestacionAuxilioBD = new PrestacionAuxilioBD(Motor);
        string cadenaConexion = Conexion.ObtenerCadenaConexionXNuevaPrestacion(Motor, codPrestacion);
        List<AuxilioActo_M> lista = _prestacionAuxilioBD.SeleccionarAuxilioActoLista(codPrestacion, cadenaConexion);
        AuxilioActo_M modelo = lista?.FirstOrDefault();
        return modelo;
    }

    /// <summary>
    /// Keeps the first act returned, plus every act that has a detail list in which no detail has
    /// ESTADO "I".
    /// </summary>
    private List<AuxilioActo_M> SeleccionarAuxilioActoLista(decimal codPrestacion)
    {
        PrestacionAuxilioBD _prestacionAuxilioBD = new PrestacionAuxilioBD(Motor);
        string cadenaConexion = Conexion.ObtenerCadenaConexionXNuevaPrestacion(Motor, codPrestacion);
        List<AuxilioActo_M> lista = _prestacionAuxilioBD.SeleccionarAuxilioActoLista(codPrestacion, cadenaConexion);
        // When the list is null or empty this code falls back to 0, so no act is matched by code.
        var ultimoCodigo = lista?.FirstOrDefault()?.AuxilioActo?.CODAUXILIOACTO ?? 0;
        // For example, acts 9, 7 and 5 in that order, where act 7 has a detail marked "I", return
        // acts 9 and 5.
        List<AuxilioActo_M>? modelo = lista?.Where(x =>
            x.AuxilioActo.CODAUXILIOACTO == ultimoCodigo ||
            (x.AuxilioActoDetLista != null && !x.AuxilioActoDetLista.Any(y => y.AuxilioActoDet.ESTADO == "I"))
        )?.ToList();

        return modelo;
    }

    /// <summary>
    /// Loads one act by its code. Zero is passed as the prestación, since routing depends only on
    /// the entity.
    /// </summary>
    public async Task<AuxilioActo_MPE> SeleccionarAuxilioActoApi(decimal codAuxilioActo, decimal codEntidad)
    {
        bool usarApi = await UsarApi(decimal.Zero, codEntidad);

        if (usarApi)
        {
            var response = await AuxilioApi(EnumAuxilioApiMetodo.SeleccionarAuxilioActo, new()
            {
                SeleccionarAuxilioActoRequest = new()
                {
                    CodAuxilioActo = codAuxilioActo
                }
            });

            return response.SeleccionarAuxilioActoResponse.Modelo;
        }
        else
        {
            return SeleccionarAuxilioActo(codAuxilioActo);
        }
    }

    /// <summary>
    /// Local act lookup by act code through the auxilio data access.
    /// </summary>
    public AuxilioActo_MPE SeleccionarAuxilioActo(decimal codAuxilioActo)
    {
        PrestacionAuxilioBD prestacionPensionBD = new PrestacionAuxilioBD(Motor);
        return prestacionPensionBD.SeleccionarAuxilioActo(codAuxilioActo);
    }

    /// <summary>
    /// Loads the general prestación record through the auxilio data access.
    /// </summary>
    public async Task<Prestacion_MPE> SeleccionarPrestacion(decimal codPrestacion)
    {
        PrestacionAuxilioBD prestacionPensionBD = new PrestacionAuxilioBD(Motor);
        return await prestacionPensionBD.SeleccionarPrestacion(codPrestacion);
    }

    public async Task<PrestacionInfo_MPE> SeleccionarPrestacionInfo(decimal codPrestacion)
    {
        PrestacionAuxilioBD prestacionPensionBD = new PrestacionAuxilioBD(Motor);
        return await prestacionPensionBD.SeleccionarPrestacionInfo(codPrestacion);
    }

    public async Task<List<PrestacionLiquidacionDet_MPE>> SeleccionarPrestacionLiquidacionDetLista(decimal codPrestacion)
    {
        PrestacionAuxilioBD prestacionPensionBD = new PrestacionAuxilioBD(Motor);
        return await prestacionPensionBD.SeleccionarPrestacionLiquidacionDetLista(codPrestacion);
    }

    /// <summary>
    /// Response worklist, restricted to the ValidarRespuestaPEAuxilios role. Local and remote rows
    /// are merged and sorted by filing date.
    /// </summary>
    public async Task<List<RespuestaAuxiliosFiltroItem>> CargarFiltroRespuestaAuxiliosAsyncAPI(RespuestaAuxiliosFiltroViewModel filtro)
    {
        UsuarioBD usuarioBD = new UsuarioBD(Motor);
        //ValidarRespuestaPEAuxilios
        bool validaRol = await usuarioBD.TieneRol(Motor.Usuario, "ValidarRespuestaPEAuxilios");
        // The role check runs before any query, so an unauthorised user receives no data.
        if (!validaRol)
            throw new ApplicationException("No tiene permiso para efectuar esta acción. Rol = ValidarRespuestaPEAuxilios");

        List<RespuestaAuxiliosFiltroItem> filtroLista = new List<RespuestaAuxiliosFiltroItem>();
        List<RespuestaAuxiliosFiltroItem> lista = await CargarFiltroRespuestaAuxiliosAsync(filtro);
        if (lista != null && lista.Any()) filtroLista.AddRange(lista);

        // As with the other worklists, the remote part is added when any entity uses the API, not
        // only this user's entity.
        bool usarApi = await UsarApiFiltro();

        if (usarApi)
        {
            lista = await ClienteApiDorlenex.ConsumirApi<List<RespuestaAuxiliosFiltroItem>, RespuestaAuxiliosFiltroViewModel>(
                MetodosHttpEnum.Post,
                filtro,
                Motor,
                Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
                Motor.Settings.ClienteHttpConfig.ApiDorlenexUriFiltroAuxilioRespuesta);
            if (lista != null && lista.Any()) filtroLista.AddRange(lista);
        }

        // The sort is applied after the merge, interleaving local and remote rows by
        // FechaRadicado.
        return filtroLista.OrderBy(x => x.FechaRadicado).ToList();
    }

    public async Task<List<RespuestaAuxiliosFiltroItem>> CargarFiltroRespuestaAuxiliosAsync(RespuestaAuxiliosFiltroViewModel filtro)
    {
        return await _prestacionEconomicaBD.CargarFiltroRespuestaAuxiliosAsync(filtro);
    }

    public async Task<RespuestaAuxilioEncabezado> CargarEncabezadoAsync(decimal codPrestacion)
    {
        return await _prestacionEconomicaBD.CargarEncabezadoAsync(codPrestacion);
    }

    public async Task<RespuestaAuxilio> SeleccionarAuxilioRespuestaAsync(decimal codPrestacion)
    {
        return await _prestacionEconomicaBD.SeleccionarAuxilioRespuestaAsync(codPrestacion);
    }

    /// <summary>
    /// Saves an edited response, either by posting it to the configured remote URI or through the
    /// local EditarRespuesta.
    /// </summary>
    public async Task EditarRespuestaAPI(RespuestaAuxilio respuesta)
    {
        bool usarApi = await UsarApi(respuesta.CodPrestacion, respuesta.CodEntidad);

        if (usarApi)
        {
            await ClienteApiDorlenex.ConsumirApi<RespuestaEditarResponse, RespuestaAuxilio>(
                MetodosHttpEnum.Post,
                respuesta,
                Motor,
                Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
                Motor.Settings.ClienteHttpConfig.ApiDorlenexUriEditarAuxilioRespuesta);
        }
        else
        {
            await EditarRespuesta(respuesta);
        }
    }

    /// <summary>
    /// Saves the response, then uses the configured result to choose the next step: payment, or
    /// back to Sustanciacion.
    /// </summary>
    public async Task EditarRespuesta(RespuestaAuxilio respuesta)
    {
        // The edit is written before the result checks below.
        await _prestacionEconomicaBD.EditarRespuestaAsync(respuesta);

        // The result configuration is keyed by the prestación subtype and the chosen result code.
        AuxilioResultado_MPE auxilioResultado = await _prestacionEconomicaBD.SeleccionarAuxilioResultadoAsync(respuesta.CodSubTipoPrestacion, respuesta.CodGalbedexResultado);
        // The result must be marked "S" for APLICAAFOMAG, otherwise the step change is refused.
        if (auxilioResultado.APLICAAFOMAG != "S")
            throw new ApplicationException("Resultado inválido. Consulte con su proveedor");

        // At least one of the two flags must be set. Both null means the result is not configured.
        if (auxilioResultado.ESACEPTACION == null && auxilioResultado.ESNEGACION == null)
            throw new ApplicationException("Resultado acción no configurado. Consulte con su proveedor");

        // A blank or "N" acceptance flag gives the Revision outcome. Any other value gives
        // Aprobado.
        decimal codEstadoPaso = string.IsNullOrWhiteSpace(auxilioResultado.ESACEPTACION) || auxilioResultado.ESACEPTACION == "N" ? (decimal)EnumEstadoPaso.Revision : (decimal)EnumEstadoPaso.Aprobado;

        // When the computed step code equals 2 the prestación moves to GestionPago with state
        // AprobadaParaPago. Any other value sends it to Sustanciacion.
        if (new decimal(2) == codEstadoPaso)
        {
            await TransaccionSiguientePaso(respuesta.CodPrestacion, codEstadoPaso,
                (decimal)ProcesoPasoAuxilioEnum.GestionPago.Id, (decimal)EstadoPrestacionAuxilioEnum.AprobadaParaPago.Id, "");
        }
        else
        {
            await TransaccionSiguientePaso(respuesta.CodPrestacion, codEstadoPaso,
                (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id, (decimal)EstadoPrestacionAuxilioEnum.Sustanciacion.Id, "");
        }
    }

    /// <summary>
    /// Loads the notification of one act for a prestación, remotely or locally depending on the
    /// entity flag.
    /// </summary>
    public async Task<ActoNotifAuxilio_MPE> ObtenerNotificacionActoApi(decimal codPrestacion, decimal codActo, decimal codEntidad)
    {
        bool usarApi = await UsarApi(codPrestacion, codEntidad);

        if (usarApi)
        {
            var response = await AuxilioApi(EnumAuxilioApiMetodo.ObtenerNotificacionActoAuxilio, new()
            {
                ObtenerNotificacionActoAuxRequest = new()
                {
                    CodPrestacion = codPrestacion,
                    CodActo = codActo
                }
            });

            return response.ObtenerNotificacionActoAuxResponse.Modelo;
        }
        else
        {
            return ObtenerNotificacionActo(codPrestacion, codActo);
        }
    }

    public ActoNotifAuxilio_MPE ObtenerNotificacionActo(decimal codPrestacion, decimal codActo)
    {
        return _prestacionEconomicaBD.ObtenerNotificacionActoAuxilio(codPrestacion, codActo);
    }

    /// <summary>
    /// Returns the notification state text, or an empty string when the code is not found.
    /// </summary>
    public string EstadoNotificacion(decimal codNotificacionEstado)
    {
        var notif = _prestacionEconomicaBD.EstadoNotificacion(codNotificacionEstado);
        return notif is null ? string.Empty : notif.ACTONOTIFESTADO;
    }

    /// <summary>
    /// Turns an alias value such as "3,5,9" into the list 3, 5, 9.
    /// </summary>
    public List<decimal> ListaFiltroEstados(string codFiltro)
    {
        string filtro = CargarDatosAlias("PREAUXCONF", codFiltro);
        // An empty entry, as in "3,,9", makes the conversion below throw.
        string[] lista = filtro.Split(",");
        var result = lista.Select(x => Convert.ToDecimal(x)).ToList();
        return result;
    }

    /// <summary>
    /// Reads one entry of an alias group. The worklist state lists and the ordering switch all come
    /// from the "PREAUXCONF" group.
    /// </summary>
    public string CargarDatosAlias(string codAliasNumero, string codEntrada)
    {
        return _prestacionEconomicaBD.SeleccionarAliasNumeroDet(codAliasNumero, codEntrada);
    }

    /// <summary>
    /// Loads the salary history sorted by end date, then start date, then concept code.
    /// </summary>
    private async Task<List<HistoriaSalarialAuxilio_MPE>> SeleccionarHistoriaSalarialAuxilio(decimal codPrestacion)
    {
        PrestacionAuxilioBD prestacionAuxilioBD = new PrestacionAuxilioBD(Motor);
        List<HistoriaSalarialAuxilio_MPE> lista = await prestacionAuxilioBD.SeleccionarHistoriaSalarialAuxilio(codPrestacion);

        //Ordenar correctamente la lista ya que los campos de la tbl de auxilio poseen intercambiada la descripcion y concepto
        if (lista != null)
            return lista.OrderBy(x => x.FECHAFIN).ThenBy(x => x.FECHAINI).ThenBy(x => x.CODCONCEPTO).ToList();
        // A null list is returned as null, not as an empty list.
        return lista;
    }

    /// <summary>
    /// Builds display rows for the salary history in the same order as
    /// SeleccionarHistoriaSalarialAuxilio. It returns an empty list when there is no data.
    /// </summary>
    public async Task<List<HistoriaSalarialAuxilioView_M>> ObtenerHistoriaSalarialView(decimal codPrestacion)
    {
        PrestacionAuxilioBD prestacionAuxilioBD = new PrestacionAuxilioBD(Motor);
        List<HistoriaSalarialAuxilioView_M> listaView = new();
        //Ordenar correctamente la lista ya que los campos de la tbl de auxilio poseen intercambiada la descripcion y concepto
        List<HistoriaSalarialAuxilio_MPE> lista = await prestacionAuxilioBD.SeleccionarHistoriaSalarialAuxilio(codPrestacion);
        // Dates use the short date format of the current culture. Amounts use the "N" format, so
        // 1234.5 shows as "1,234.50" under an English culture, and a missing basic salary shows as
        // zero.
        if (lista != null)
            listaView = lista.OrderBy(x => x.FECHAFIN).ThenBy(x => x.FECHAINI).ThenBy(x => x.CODCONCEPTO)
                .Select(x => new HistoriaSalarialAuxilioView_M()
                {
                    FechaIni = x.FECHAINI.ToShortDateString(),
                    FechaFin = x.FECHAFIN.ToShortDateString(),
                    CodConcepto = x.CODCONCEPTO.ToUpperInvariant(),
                    Concepto = x.CONCEPTO.ToUpperInvariant(),
                    Valor = x.VALOR.ToString("N"),
                    Basico = x.BASICO.GetValueOrDefault().ToString("N"),
                    TipoConcepto = x.TIPOCONCEPTO
                }).ToList();

        return listaView;
    }

    /// <summary>
    /// Combines the liquidation, read through the base class, with the sorted salary history.
    /// </summary>
    public async Task<LiquidacionAuxilio_M> ObtenerLiquidacionAuxilio(decimal codPrestacion)
    {
        var modelo = new LiquidacionAuxilio_M();
        modelo.Liquidacion = ObtenerLiquidacion(codPrestacion);
        modelo.HistoriaSalarialLista = await SeleccionarHistoriaSalarialAuxilio(codPrestacion);
        return modelo;
    }

    /// <summary>
    /// Loads the recognized prestación for this auxilio, remotely or locally depending on the
    /// entity flag.
    /// </summary>
    public async Task<PrestacionReconocidaXAuxilio> CargarPrestacionReconocidaApi(decimal codPrestacion, decimal codEntidad)
    {
        bool usarApi = await UsarApi(codPrestacion, codEntidad);

        if (usarApi)
        {
            var response = await AuxilioApi(EnumAuxilioApiMetodo.CargarPrestacionReconocida, new()
            {
                CargarPrestacionReconocidaRequest = new()
                {
                    CodPrestacion = codPrestacion,
                }
            });

            return response.CargarPrestacionReconocidaResponse.Modelo;
        }
        else
        {
            return await CargarPrestacionReconocida(codPrestacion);
        }
    }

    public async Task<PrestacionReconocidaXAuxilio> CargarPrestacionReconocida(decimal codPrestacion)
    {
        return await _prestacionEconomicaBD.CargarPrestacionReconocida(codPrestacion);
    }

    /// <summary>
    /// True when any entity has USARAPI "S". Worklists use it to decide whether to add remote rows.
    /// </summary>
    public async Task<bool> UsarApiFiltro()
    {
        var entidad = (await SeleccionarEntidadListaAsync())
            .FirstOrDefault(x => x.USARAPI == "S");
        return entidad is not null;
    }

    /// <summary>
    /// Routing decision for the Api methods: true only when the entity looked up by codEntidad has
    /// USARAPI exactly "S".
    /// </summary>
    public async Task<bool> UsarApi(decimal codPrestacion, decimal codEntidad)
    {
        PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
        var entidad = await prestacionEconomicaPrc.SeleccionarEntidadAsync(codEntidad);
        // The entity is dereferenced without a null check, so an unknown entity code throws.
        return entidad.USARAPI == "S";
    }

    /// <summary>
    /// One remote endpoint, configured as "APIAUX_AUXVAR", serves many operations. The method code
    /// set on the request tells the service which one to run, and callers read the matching
    /// response member.
    /// </summary>
    public async Task<PrestacionAuxilioApiResponse?> AuxilioApi(EnumAuxilioApiMetodo auxilioApiMetodo, PrestacionAuxilioApiRequest request)
    {
        // Must be set before posting. Without it the service cannot tell which request member to
        // read.
        request.AuxilioApiMetodo = (decimal)auxilioApiMetodo;
        var response = await ClienteApiDorlenex.ConsumirApiConfigurada<PrestacionAuxilioApiResponse, PrestacionAuxilioApiRequest>(
            MetodosHttpEnum.Post, request, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APIAUX_AUXVAR");
        return response;
    }

    /// <summary>
    /// Loads an appeal record by its code. Zero is passed as the prestación, since routing depends
    /// only on the entity.
    /// </summary>
    public async Task<AuxilioRecurso_MPE> SeleccionarAuxilioRecursoApi(decimal codRecurso, decimal codEntidad)
    {
        bool usarApi = await UsarApi(decimal.Zero, codEntidad);

        if (usarApi)
        {
            var response = await AuxilioApi(EnumAuxilioApiMetodo.SeleccionarAuxilioRecurso, new()
            {
                SeleccionarAuxilioRecursoRequest = new()
                {
                    CodRecurso = codRecurso
                }
            });

            return response.SeleccionarAuxilioRecursoResponse.Modelo;
        }
        else
        {
            return await SeleccionarAuxilioRecurso(codRecurso);
        }
    }

    public async Task<AuxilioRecurso_MPE> SeleccionarAuxilioRecurso(decimal codRecurso)
    {
        PrestacionAuxilioBD prestacionBD = new(Motor);
        return await prestacionBD.SeleccionarAuxilioRecurso(codRecurso);
    }

    /// <summary>
    /// Returns the user record, including its INACTIVO flag, used when marking worklist rows.
    /// </summary>
    public async Task<Usuario_MH> ObtenerUsuarioGalbedex(string usuario)
    {
        return await _prestacionEconomicaBD.ObtenerUsuarioGalbedex(usuario);
    }

    /// <summary>
    /// Reassigns a prestación when its new state requires a distribution check and the currently
    /// assigned Sustanciacion user is inactive. Otherwise it does nothing.
    /// </summary>
    public async Task ValidarAsignacion(decimal codPrestacion, decimal codAsignacion,
        decimal codEstadoPrestacionNuevo, decimal codTipoPrestacion, decimal codTipoTramite, bool validarExistenciaUsuario = false)
    {
        // The state list comes from configuration "PREAUX_VALREP", with the given text as the
        // fallback. A non-numeric entry makes decimal.Parse throw.
        List<decimal> estadosValidaReparto = Motor.LeerConfiguracion2("PREAUX_VALREP", "15").Split(",").Select(decimal.Parse).ToList();

        // States outside the list skip the check entirely.
        if (!estadosValidaReparto.Contains(codEstadoPrestacionNuevo)) return;

        // With no current assignment for this code there is nothing to replace.
        var asignacionActual = await ObtenerActualAsignacion(codPrestacion, codAsignacion);
        
        if (asignacionActual is null)
            return;

        var cadenaConexionParticular = Conexion.ObtenerCadenaConexionXNuevaPrestacion(Motor, codPrestacion);
        // Only the Sustanciacion assignment is checked for inactivity. For any other assignment
        // code, usuarioInactivo stays "N" and nothing is reassigned.
        List<decimal> asignacionSED = new List<decimal> { (decimal)AuxilioAsignacionEnum.Sustanciacion.Id };
        string usuarioInactivo = "N";

        // The user's state is read through the prestación's own connection string.
        if (asignacionSED.Contains(codAsignacion))
        {
            var usuario = await UsuarioSED(asignacionActual.USUARIO, cadenaConexionParticular);
            usuarioInactivo = usuario?.INACTIVO;
        }

        // A null user record yields a null flag, which does not equal "S", so nothing is
        // reassigned.
        if (usuarioInactivo == "S")
        {
            // Builds a new assignment with the distributed user and saves it. With
            // validarExistenciaUsuario set, a missing user throws before anything is saved.
            await ActualizarAsignacion(await CargarAsignacion(codPrestacion, codAsignacion, codEstadoPrestacionNuevo, codTipoPrestacion, codTipoTramite, cadenaConexionParticular, validarExistenciaUsuario));
        }
    }

    /// <summary>
    /// Returns the prestación's assignment row for the given assignment code, or null when none
    /// exists.
    /// </summary>
    public async Task<AuxilioAsignacionDet_MPE?> ObtenerActualAsignacion(decimal codPrestacion, decimal codAsignacion)
    {
        var asignacionLista = await _prestacionEconomicaBD.ObtenerasignacionAuxLista(codPrestacion);
        return asignacionLista.FirstOrDefault(x => x.CODAUXILIOASIGNACION == codAsignacion);
    }

    /// <summary>
    /// Looks up a user in the prestación's own database to read its INACTIVO flag.
    /// </summary>
    public async Task<UsuarioXObjeto_VPE> UsuarioSED(string usuario, string cadenaConexionParticular)
    {
        return await _prestacionEconomicaBD.UsuarioSED(usuario, cadenaConexionParticular);
    }

    /// <summary>
    /// Builds an assignment row stamped with the current time and the Motor user as author. The
    /// assigned user comes from the distribution lookup.
    /// </summary>
    public async Task<AuxilioAsignacionDet_MPE> CargarAsignacion(decimal codPrestacion, decimal codAsignacion,
        decimal codEstadoPrestacionNuevo, decimal codTipoPrestacion, decimal codTipoTramite, string cadenaConexionParticular, bool validarExistenciaUsuario = false)
    {
        AuxilioAsignacionDet_MPE modelo = new()
        {
            CODPRESTACION = codPrestacion,
            CODESTADOPRESTACION = codEstadoPrestacionNuevo,
            CODAUXILIOASIGNACION = codAsignacion,
            USUARIO = await ObtenerUsuario(codTipoPrestacion, codTipoTramite, codAsignacion, cadenaConexionParticular, validarExistenciaUsuario),
            FECHA = DateTime.Now,
            QUIEN = Motor.Usuario
        };
        return modelo;
    }

    /// <summary>
    /// Picks the distribution user for an assignment code, keyed by role prefix, prestación type
    /// and procedure type.
    /// </summary>
    public async Task<string> ObtenerUsuario(decimal codTipoPrestacion, decimal codTipoTramite, decimal codAsignacion, string cadenaConexionParticular, bool validarExistenciaUsuario = false)
    {
        // Zero or negative assignment codes return an empty name without querying.
        if (codAsignacion <= decimal.Zero)
            return string.Empty;

        // The role prefix is the name of the enum entry whose id equals the assignment code.
        string siglaRol = ((Enumerador)AuxilioAsignacionEnum.FilterById((int)codAsignacion)).Nombre;
        // For example, prefix S, type 4 and procedure type 7 give "S-4-7".
        string accionObjeto = $"{siglaRol}-{codTipoPrestacion}-{codTipoTramite}";

        var usuario = await _prestacionEconomicaBD.ObtenerUsuarioRepartoAux(accionObjeto, codAsignacion, cadenaConexionParticular);

        // Throws only when the name is blank and validation was requested. Otherwise a blank name
        // is returned as-is.
        if (string.IsNullOrWhiteSpace(usuario) & validarExistenciaUsuario)
            throw new ApplicationException($"No fue posible cargar al usuario en el proceso de reparto. Objeto: {accionObjeto}");

        return usuario;
    }

    /// <summary>
    /// Saves an assignment row built by CargarAsignacion.
    /// </summary>
    public async Task ActualizarAsignacion(AuxilioAsignacionDet_MPE modelo)
    {
        await _prestacionEconomicaBD.ActualizarAuxAsignacion(modelo);
    }

    /// <summary>
    /// Loads the response detail, remotely through the "APIAUX_DETRES" endpoint with a query string
    /// or locally from header and response.
    /// </summary>
    public async Task<RespuestaAuxiliosViewModel> DetalleRespuestaAsyncAPI(decimal codPrestacion, decimal codEntidad)
    {
        RespuestaAuxiliosViewModel modelo = new RespuestaAuxiliosViewModel();
        bool usarApi = await UsarApi(codPrestacion, codEntidad);

        if (usarApi)
        {
            modelo = await ClienteApiDorlenex.ConsumirApiConfigurada<RespuestaAuxiliosViewModel, string>(
                MetodosHttpEnum.Get, "",
                Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
                "APIAUX_DETRES", null, "codPrestacion=" + codPrestacion);
        }
        else
        {
            modelo = await DetalleRespuestaAsync(codPrestacion);
        }

        return modelo;
    }

    /// <summary>
    /// Local detail: the header and the stored response, loaded one after the other.
    /// </summary>
    public async Task<RespuestaAuxiliosViewModel> DetalleRespuestaAsync(decimal codPrestacion)
    {
        RespuestaAuxiliosViewModel modelo = new RespuestaAuxiliosViewModel();
        modelo.Encabezado = await CargarEncabezadoAsync(codPrestacion);
        modelo.Respuesta = await SeleccionarAuxilioRespuestaAsync(codPrestacion);

        return modelo;
    }

    /// <summary>
    /// Throws when no states are configured, so callers can rely on a non-empty list.
    /// </summary>
    public async Task<List<EstadoPrestacionAuxilio_MPE>> ObtenerListaEstadoAuxilio()
    {
        List<EstadoPrestacionAuxilio_MPE> estados = await _prestacionEconomicaBD.ObtenerListaEstadoPrestacionAuxilio();
        if (estados == null || !estados.Any())
            throw new ApplicationException("No fue posible cargar los estados de la prestación auxilio");

        return estados;
    }
    /// <summary>
    /// Returns the state with the given code. It throws when the code is not in the configured
    /// list.
    /// </summary>
    public async Task<EstadoPrestacionAuxilio_MPE> ObteneEstadoAuxilio(decimal codEstado)
    {
        List<EstadoPrestacionAuxilio_MPE> estados = await ObtenerListaEstadoAuxilio();
        // The existence check makes the lookup below non-null for any code that passes.
        if (!estados.Any(x => x.CODESTADOPRESTACION == codEstado))
            throw new ApplicationException("El estado de la prestación auxilio no es válido");

        return estados?.FirstOrDefault(x => x.CODESTADOPRESTACION == codEstado);
    }
}
