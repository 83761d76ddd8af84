/*
 * Drives the contribution-transfer workflow for an economic benefit. It loads a transfer request
 * together with its documents, service time, process log, liquidation and current administrative
 * act, and it moves the request between process steps. Service time comes from the employee's
 * consolidated work history, split by the ESNOVEDADVINCULACION flag ("S" versus "N"); the "S"
 * ranges are merged where they overlap before their days are counted. ObtenerBasicoPromedio
 * expands each "N" record into calendar months, each priced with a contribution percentage and an
 * adjustment factor read through a per-entity connection string. Document checks store one answer
 * per criterion and phase and then recompute whether the document is valid.
 */
using FendaNo.Modelo.PE;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.Proceso.PE;

/// <summary>
/// Gets Motor from BasePrc, and passes that same Motor to every data-access object it creates, so
/// all reads and writes go through one context.
/// </summary>
public class TrasladoAportePrc : BasePrc
{
    /// <summary>
    /// Reads and writes the transfer tables: requests, documents, criteria, process steps, acts and
    /// the per-entity rate lookups.
    /// </summary>
    private FendaNo.BD.PE.TrasladoAporteBD _trasladoAporteBD;
    /// <summary>
    /// Supplies the consolidated work history, the entity and state catalogs, the observations and
    /// the transfer process log.
    /// </summary>
    private FendaNo.BD.PE.PrestacionEconomicaBD _prestacionEconomicaBD;
    /// <summary>
    /// Used only by CalcularDiasTotalesCotizados, to find the latest certification date, which caps
    /// the merged work-history ranges.
    /// </summary>
    private CertificacionPrc? _certificacionPrc;

    public TrasladoAportePrc(FendaNo.BD.Motor motor) : base(motor)
    {
        _prestacionEconomicaBD = new(motor);
        _trasladoAporteBD = new BD.PE.TrasladoAporteBD(motor);
        _certificacionPrc = new CertificacionPrc(motor);
    }

    /// <summary>
    /// A failed role check is treated as "not a coordinator", so the filter still loads with the
    /// narrower view instead of failing.
    /// </summary>
    public async Task CargarFiltroAsync(TrasladoAporteFiltroViewModel filtro)
    {
        bool usuarioCordinador;
        try
        {
            var usuarioBD = new FendaNo.BD.AH.UsuarioBD(Motor);
            usuarioCordinador = await usuarioBD.TieneRol(Motor.Usuario, "CoordinarTrasladoFM");
        }
        catch
        {
            usuarioCordinador = false;
        }
        filtro.FiltroLista = await _trasladoAporteBD.CargarFiltroAsync(filtro, usuarioCordinador);
    }

    /// <summary>
    /// Unlike CargarFiltroAsync, any error from the role check propagates to the caller.
    /// </summary>
    public async Task<bool> EsCoordinador()
    {
        var usuarioBD = new FendaNo.BD.AH.UsuarioBD(Motor);
        return await usuarioBD.TieneRol(Motor.Usuario, "CoordinarTrasladoFM");
    }

    /// <summary>
    /// Builds the full request view. Each helper below does its own reads, and the request itself
    /// is read again inside ObtenerModeloTiemposDeServicioAsync and CargarLiquidacionTraslado.
    /// </summary>
    public async Task<SolicitudTraslado_M> CargarSolicitudTrasladoAsync(decimal codPrestacion)
    {
        var modelo = _trasladoAporteBD.CargarSolicitudTraslado(codPrestacion);
        modelo.Documentos = _trasladoAporteBD.CargarDocumentos(codPrestacion, (decimal)Modelo.PE.EnumTipoFormato.Solicitud_traslado_regimen);
        // Fails with ApplicationException when the employee has no "N" history overlapping the
        // vigencia window, because it goes through ObtenerBasicoPromedio.
        modelo.TiempoServicio = await ObtenerModeloTiemposDeServicioAsync(codPrestacion);
        modelo.LogProceso = SeleccionarLogProceso(codPrestacion);
        modelo.LiquidacionPrestacion = CargarLiquidacionTraslado(codPrestacion);
        modelo.TrasladoActo = SeleccionarTrasladoActoActual(codPrestacion);
        return modelo;
    }

    public async Task<List<ObservacionPE>> CargarObservacionPE(decimal codPrestacion)
    {
        return await _prestacionEconomicaBD.CargarObservacionesPE(codPrestacion);
    }

    public async Task InsertarObservacionPE(ObservacionPE modelo)
    {
        await _prestacionEconomicaBD.InsertarObservacionPE(modelo);
    }

    /// <summary>
    /// Day counts are converted to weeks by dividing by 7 and rounding to 2 decimals with
    /// decimal.Round's default to-even rounding. For example, 3650 days gives 521.428..., which
    /// becomes 521.43.
    /// </summary>
    public async Task<TiemposDeServicioBonosTrasladosViewModel> ObtenerModeloTiemposDeServicioAsync(decimal codPrestacion)
    {
        var modelo = new TiemposDeServicioBonosTrasladosViewModel
        {
            CodPrestacion = codPrestacion,
        };

        var infoTraslado = _trasladoAporteBD.CargarSolicitudTraslado(codPrestacion);
        var prestacion = infoTraslado.Traslado;
        var prestacionInfo = infoTraslado.PrestacionInfo;
        modelo.SituacionesAdministrativas = await CargarSituacionesAdministrativasViewModel(prestacion.CodEmpleado, prestacion.FechaEntradaVigenciaEntidad);
        modelo.Novedades = await CargarHistoriaLaboralConsolidadaViewModel(prestacion.CodEmpleado, prestacion.FechaEntradaVigenciaEntidad);
        modelo.EntidadesPrivadas = await CargarEntidadesPrivadasViewModel(prestacion.CodPrestacion);
        // Element 0 holds the merged service days and element 1 the absence days, both from the
        // "S" history only.
        var diasCotizadosTotal = CalcularDiasTotalesCotizados(prestacion.CodEmpleado);

        modelo.TiempoServicioDiasSE = diasCotizadosTotal[0];
        modelo.TiempoAusenciaDiasSE = diasCotizadosTotal[1];
        modelo.TiempoServicioSemanasSE = decimal.Round((int)modelo.TiempoServicioDiasSE / 7m, 2);
        modelo.TiempoAusenciaSemanasSE = decimal.Round(Convert.ToInt32(modelo.TiempoAusenciaDiasSE) / 7m, 2);
        modelo.TiempoTotalDiasSE = diasCotizadosTotal[0];
        modelo.TiempoTotalSemanasSE = decimal.Round(Convert.ToInt32(modelo.TiempoTotalDiasSE) / 7m, 2);

        modelo.TiempoServicioTotalDias = diasCotizadosTotal[0];
        modelo.TiempoServicioTotalSemanas = decimal.Round(Convert.ToInt32(modelo.TiempoServicioTotalDias) / 7m, 2);
        modelo.PuedeRecargarTiempos = true;
        // The liquidation months are cut at the current moment. CodEntidad must have a value,
        // because .Value throws on a null.
        var response = ObtenerBasicoPromedio(prestacion.CodEmpleado, DateTime.Now, prestacion.FechaEntradaVigenciaEntidad, prestacion.CodEntidad.Value);
        modelo.LiqVinculacionDetLista = response.Item2?.ToList();
        return modelo;
    }

    /// <summary>
    /// Returns only the "S" records, ordered by start date. An open record (FECHAFIN null) is shown
    /// and counted up to fechaCorte. With no history, it returns an empty list and skips the
    /// catalog lookups.
    /// </summary>
    public async Task<List<HistoriaLabConsolidadaViewModel>> CargarSituacionesAdministrativasViewModel(decimal codSolicitante, DateTime fechaCorte)
    {
        var lista = SeleccionarListaXEmpleado(codSolicitante);
        var listaView = new List<HistoriaLabConsolidadaViewModel>();
        if (lista.Count > 0)
        {
            List<Entidad_MH> entidades = await CargarEntidades();
            var estados = SeleccionarEstadoLista();
            // FechaAfiliacion is fetched with one blocking call per row, in row order, while the
            // list is built.
            listaView = lista.Where(x => x.ESNOVEDADVINCULACION == "S").OrderBy(x => x.FECHAINI).
                        Select(x => new HistoriaLabConsolidadaViewModel
                        {
                            //HistoriaLaboral
                            CodHistoriaLabConsolidada = x.CODHISTORIALABCONSOLIDADA.ToString(),
                            CodEntidad = x.CODENTIDAD.ToString(),
                            Entidad = entidades.FirstOrDefault(y => y.CODENTIDAD == x.CODENTIDAD)?.NOMBRECORTE,
                            CodNovedad = x.CODNOVEDAD.ToString(),
                            Novedad = x.NOVEDAD,
                            TipoAA = x.ACTOADMINISTRATIVO,
                            NumeroAA = x.NUMEROACTOADMINISTRATIVO ?? "",
                            FechaAA = x.FECHAACTOADMINISTRATIVO?.ToShortDateString() ?? "",
                            FechaPosesion = x.POSESIONFECHA?.ToShortDateString() ?? "",
                            Desde = x.FECHAINI.ToShortDateString() ?? "",
                            Hasta = x.FECHAFIN?.ToShortDateString() ?? fechaCorte.ToShortDateString(),
                            //VinculacionDet
                            CodEstado = x.CODESTADOHISTORIALAB.ToString(),
                            PosesionNumero = x.POSESIONNUMERO,
                            Estado = estados.FirstOrDefault(y => y.CODESTADOHISTORIALAB == x.CODESTADOHISTORIALAB)?.ESTADOHISTORIALAB,
                            Dias = (decimal)FendaNo.Comun.Util.DiferenciaDias(x.FECHAINI, x.FECHAFIN ?? fechaCorte),
                            Semanas = decimal.Round((decimal)(FendaNo.Comun.Util.DiferenciaDias(x.FECHAINI, x.FECHAFIN ?? fechaCorte) / 7m), 2),
                            DiasAusencia = x.DIASAUSENCIAS ?? 0,
                            FechaAfiliacion = FechaAfiliacionFondo((decimal)x.CODENTIDAD, (decimal)x.CODEMPLEADO, (decimal)x.NUMVINCULACION).Result,
                        }).ToList();
        }
        return listaView;
    }

    /// <summary>
    /// Returns the "N" records plus any record flagged EsNovedadRetiro. Here an open record shows
    /// an empty Hasta, yet its Dias still run to fechaCorte. Dias is the TimeSpan day difference,
    /// so 1 Jan to 31 Jan gives 30.
    /// </summary>
    private async Task<List<HistoriaLabConsolidadaViewModel>> CargarHistoriaLaboralConsolidadaViewModel(decimal codEmpleado, DateTime fechaCorte)
    {
        var lista = SeleccionarListaXEmpleado(codEmpleado);
        var listaView = new List<HistoriaLabConsolidadaViewModel>();
        if (lista.Count > 0)
        {
            List<Entidad_MH> entidades = await CargarEntidades();
            var estados = SeleccionarEstadoLista();
            listaView = lista.Where(x => x.ESNOVEDADVINCULACION == "N" || x.EsNovedadRetiro).OrderBy(x => x.FECHAINI).
                        Select(x => new HistoriaLabConsolidadaViewModel
                        {
                            //HistoriaLaboral
                            CodHistoriaLabConsolidada = x.CODHISTORIALABCONSOLIDADA.ToString(),
                            CodEntidad = x.CODENTIDAD.ToString(),
                            Entidad = entidades.FirstOrDefault(y => y.CODENTIDAD == x.CODENTIDAD)?.NOMBRECORTE,
                            CodNovedad = x.CODNOVEDAD.ToString(),
                            Novedad = x.NOVEDAD,
                            TipoAA = x.ACTOADMINISTRATIVO,
                            NumeroAA = x.NUMEROACTOADMINISTRATIVO ?? "",
                            FechaAA = x.FECHAACTOADMINISTRATIVO?.ToShortDateString() ?? "",
                            FechaPosesion = x.POSESIONFECHA?.ToShortDateString() ?? "",
                            Desde = x.FECHAINI.ToShortDateString() ?? "",
                            Hasta = x.FECHAFIN?.ToShortDateString() ?? "",
                            //VinculacionDet
                            CodEstado = x.CODESTADOHISTORIALAB.ToString(),
                            Estado = estados.FirstOrDefault(y => y.CODESTADOHISTORIALAB == x.CODESTADOHISTORIALAB)?.ESTADOHISTORIALAB,
                            Dias = ((x.FECHAFIN ?? fechaCorte) - x.FECHAINI).Days,
                            DiasAusencia = x.DIASAUSENCIAS ?? 0,
                        }).ToList();
        }
        return listaView;
    }

    /// <summary>
    /// Days are summed over all private-fund entries. Weeks are that sum divided by 7 and rounded
    /// to 2 decimals, so 700 days gives 100.00.
    /// </summary>
    private async Task<EntidadesPrivadasBonosTrasladosViewModel> CargarEntidadesPrivadasViewModel(decimal codPrestacion)
    {
        var modelo = new EntidadesPrivadasBonosTrasladosViewModel();

        modelo.Entidades = await CargarHistoriaFondosPrivados(codPrestacion);
        modelo.DiasCotizadas = modelo.Entidades.Sum(x => x.Dias);
        modelo.SemanasCotizadas = decimal.Round((int)modelo.Entidades.Sum(x => x.Dias) / 7m, 2);

        return modelo;
    }

    private async Task<List<HistoriaFondoPrivado_M>> CargarHistoriaFondosPrivados(decimal codPrestacion, DateTime? fechaDesde = null)
    {
        return await _trasladoAporteBD.CargarHistoriaFondosPrivados(codPrestacion, fechaDesde);
    }

    private List<HistoriaLabConsolidada_MPP> SeleccionarListaXEmpleado(decimal codEmpleado)
    {
        return _prestacionEconomicaBD.SeleccionarListaXEmpleado(codEmpleado);
    }
    private async Task<List<Entidad_MH>> CargarEntidades()
    {
        return await _prestacionEconomicaBD.SeleccionarEntidadListaAsync();
    }
    private List<EstadoHistoriaLab_MPP> SeleccionarEstadoLista()
    {
        return _prestacionEconomicaBD.SeleccionarEstadoLista();
    }

    /// <summary>
    /// Looks up the fund affiliation date for one employee linkage in one entity. It may be null
    /// when nothing is found.
    /// </summary>
    private async Task<DateTime?> FechaAfiliacionFondo(decimal codEntidad, decimal codEmpleado, decimal numVinculacion)
    {
        return await _trasladoAporteBD.FechaAfiliacionFondo(codEntidad, codEmpleado, numVinculacion);
    }
    /// <summary>
    /// Returns a two-element list: [total merged service days, total absence days]. Both are
    /// counted only over the "S" history, after CargarHistoriaLabNormalizada has removed overlaps.
    /// </summary>
    public List<decimal> CalcularDiasTotalesCotizados(decimal codEmpleado)
    {
        List<decimal> respuesta = new();
        int diasTotales = 0;
        int diasAusenciasTotal = 0;
        var certificaciones = _certificacionPrc.SeleccionarXEmpleado(codEmpleado);
        // Takes the FECHACREACION of the last certification in the order returned, with no sorting
        // here. It is null when the employee has none, and then open ranges run to today.
        var fechaMaxCertificacion = certificaciones.LastOrDefault()?.FECHACREACION;
        var historiaLabLista = SeleccionarListaXEmpleado(codEmpleado).FindAll(x => x.ESNOVEDADVINCULACION == "S");
        var historiaLabLista_L = CargarHistoriaLabNormalizada(historiaLabLista, fechaMaxCertificacion);

        foreach (var item in historiaLabLista_L)
        {
            // Each merged range adds DiferenciaDias between its bounds. Absence days are added as
            // stored, and a null counts as 0.
            diasTotales += FendaNo.Comun.Util.DiferenciaDias(item.FECHAINI, item.FECHAFIN ?? DateTime.Today);
            diasAusenciasTotal += Convert.ToInt32(item.DIASAUSENCIAS ?? 0);
        }
        respuesta.Add(diasTotales);
        respuesta.Add(diasAusenciasTotal);
        return respuesta;
    }

    /// <summary>
    /// Merges ranges so that no day is counted twice. Input is taken in FECHAINI order, and each
    /// new range is trimmed against the ranges already kept. Every kept range has both dates set
    /// and never ends after fechaFinPrestacion when that date is given.
    /// </summary>
    public List<HistoriaLabConsolidada_MPP> CargarHistoriaLabNormalizada(List<HistoriaLabConsolidada_MPP> lista, DateTime? fechaFinPrestacion = null)
    {
        var listaNormalizada = new List<HistoriaLabConsolidada_MPP>();
        DateTime FECHAINI;
        DateTime FECHAFIN;
        foreach (var item in lista.OrderBy(x => x.FECHAINI))
        {
            FECHAINI = item.FECHAINI;
            // An open range ends at fechaFinPrestacion, or at today when none is given. A range
            // that ends later than fechaFinPrestacion is clipped to it.
            FECHAFIN = item.FECHAFIN ?? fechaFinPrestacion ?? DateTime.Today;
            if (fechaFinPrestacion != null && FECHAFIN > fechaFinPrestacion)
            {
                FECHAFIN = (DateTime)fechaFinPrestacion;
            }

            // Overlap test: a kept range overlaps when it starts on or before the new end and ends
            // on or after the new start.
            var repetido = listaNormalizada.Where(x => x.FECHAINI <= FECHAFIN && x.FECHAFIN >= FECHAINI).ToList();
            if (repetido != null && repetido.Any())
            {
                foreach (var itemR in repetido)
                {
                    // The start moves to the day after the kept range's end, unless it is already
                    // earlier than the kept start. The end moves to the day before the kept start,
                    // unless it already extends beyond the kept end. For example, new 1 Mar–30 Apr
                    // against kept 1 Jan–31 Mar becomes 1 Apr–30 Apr.
                    FECHAINI = FECHAINI < itemR.FECHAINI ? FECHAINI : (DateTime)(itemR.FECHAFIN ?? fechaFinPrestacion ?? DateTime.Today).AddDays(1);
                    FECHAFIN = FECHAFIN > itemR.FECHAFIN ? FECHAFIN : itemR.FECHAINI.AddDays(-1);
                }
                // A range lying wholly inside a kept one ends up with its start after its end
                // and is dropped. For example, new 1 Feb–28 Feb against kept 1 Jan–31 Mar
                // becomes 1 Apr to 31 Dec of the prior year. With several overlaps, the bounds
                // carry over from one kept range to the next, and the surviving result is
                // added once as a single piece.
                if (FECHAINI <= FECHAFIN)
                {
                    var detTemp = new HistoriaLabConsolidada_MPP
                    {
                        CODHISTORIALABCONSOLIDADA = item.CODHISTORIALABCONSOLIDADA,
                        FECHAINI = FECHAINI,
                        FECHAFIN = FECHAFIN,
                        DIASAUSENCIAS = item.DIASAUSENCIAS,
                    };
                    listaNormalizada.Add(detTemp);
                }
            }
            else
            {
                listaNormalizada.Add(new HistoriaLabConsolidada_MPP
                {
                    CODHISTORIALABCONSOLIDADA = item.CODHISTORIALABCONSOLIDADA,
                    FECHAINI = FECHAINI,
                    FECHAFIN = FECHAFIN,
                    DIASAUSENCIAS = item.DIASAUSENCIAS,
                });
            }
        }
        return listaNormalizada;
    }

    public List<HistoriaLabConsolidada_MPP> SeleccionarListaXEmpleado(decimal codEmpleado, DateTime? fechaDesde = null)
    {
        return _prestacionEconomicaBD.SeleccionarListaXEmpleado(codEmpleado, fechaDesde);
    }

    private List<LogProcesoTraslado_MPE> SeleccionarLogProceso(decimal codPrestacion)
    {
        return _prestacionEconomicaBD.SeleccionarLogProcesoTraslado(codPrestacion);
    }

    /// <summary>
    /// Saves a criterion answer as an upsert keyed by transfer, document type, criterion and phase.
    /// It then recomputes document validity, which must come after the write so the new answer is
    /// counted.
    /// </summary>
    public void GuardarDocumentoCriterio(decimal codTraslado, decimal codTipoDocumento, decimal codCriterio, decimal fase, string cumple)
    {
        if (_trasladoAporteBD.ExisteDocumentoCriterio(codTraslado, codTipoDocumento, codCriterio, fase))
        {
            _trasladoAporteBD.ActualizarDocumentoCriterio(codTraslado, codTipoDocumento, codCriterio, fase, cumple);
        }
        else
        {
            var modelo = new TrasladoDocCriterio_MPE
            {
                CODPRESTACION = codTraslado,
                CODTIPODOCUMENTOPRE = codTipoDocumento,
                CODCRITERIODOCUMENTO = codCriterio,
                CUMPLE = cumple,
                FASE = fase,
            };

            _trasladoAporteBD.InsertarDocumentoCriterio(modelo);
        }

        ConfirmarDocumentoEsValido(codTraslado, codTipoDocumento, fase);
    }

    public List<TrasladoDocumento> CargarDocumentosTraslado(decimal codTraslado, decimal fase)
    {
        return _trasladoAporteBD.CargarDocumentosTraslado(codTraslado, fase);
    }

    public async Task<TrasladoDocumentoObservacion> CargarObservaciones(decimal codTraslado, decimal codTipoDocumento)
    {
        return await _trasladoAporteBD.CargarObservaciones(codTraslado, codTipoDocumento);
    }

    public async Task InsertarObservaciones(ObservacionDocumentoTraslado modelo)
    {
        await _trasladoAporteBD.InsertarObservaciones(modelo);
    }

    public TrasladoDocumento_MPE Seleccionar(decimal codTraslado, decimal codTipoDocumento)
    {
        return _trasladoAporteBD.SeleccionarDocumento(codTraslado,codTipoDocumento);
    }

    /// <summary>
    /// A document is "S" only when every criterion configured for it in this phase has a saved
    /// answer in this phase and all of them are "S". For example, 3 criteria with 3 answers, 2 of
    /// them "S", give "N", and 3 criteria with 2 answers give "N". With no criteria and no answers,
    /// both counts are 0 and the result is "S".
    /// </summary>
    private void ConfirmarDocumentoEsValido(decimal codTraslado, decimal codTipoDocumento, decimal fase)
    {
        var listaCriterios = _trasladoAporteBD.SeleccionarCriteriosDocumento(codTraslado, codTipoDocumento, fase);
        var listaCodigosCriterios = listaCriterios.Select(x => x.CODCRITERIODOCUMENTO).ToList();
        var trasladoDocumentoCriterio = _trasladoAporteBD.SeleccionarTrasladoDocumentoCriterio(codTraslado, codTipoDocumento, listaCodigosCriterios);
        var trasladoDocumentoCriterio_L = trasladoDocumentoCriterio.Where(x => x.FASE == fase).ToList();

        int totalCriterios = listaCodigosCriterios.Count();
        int totalCriteriosGuardados = trasladoDocumentoCriterio_L.Count();

        if (totalCriterios == totalCriteriosGuardados)
        {
            int totalCumple = trasladoDocumentoCriterio_L.Count(x => x.CUMPLE == "S");
            var valorDocumentoEsValido = totalCriterios == totalCumple ? "S" : "N";
            _trasladoAporteBD.ActualizarDocumentoEsValido(codTraslado, codTipoDocumento, valorDocumentoEsValido);
        }
        else
        {
            _trasladoAporteBD.ActualizarDocumentoEsValido(codTraslado, codTipoDocumento, "N");
        }
    }

    /// <summary>
    /// Loads the stored liquidation and attaches the monthly detail cut at the current moment. It
    /// throws the same ApplicationException as ObtenerBasicoPromedio when there is no planta
    /// history in range.
    /// </summary>
    public LiquidacionTraslado_M CargarLiquidacionTraslado(decimal codPrestacion)
    {
        var modelo = _trasladoAporteBD.CargarLiquidacionTraslado(codPrestacion);

        var response = ObtenerBasicoPromedio(modelo.Traslado.CodEmpleado, DateTime.Now, modelo.Traslado.FechaEntradaVigenciaEntidad, modelo.Traslado.CodEntidad.Value);
        modelo.LiqVinculacionDetLista = response.Item2?.ToList();

        return modelo;
    }

    /// <summary>
    /// Returns a tuple: the BASICO of the latest-starting "N" record in the window from
    /// fechaEntradaVigencia to the computed end, and one detail row per calendar month of each such
    /// record. codentidad selects the connection used for the rate and factor lookups.
    /// </summary>
    public Tuple<decimal, IEnumerable<LiqVinculacionTrasladoPreDet>> ObtenerBasicoPromedio(decimal codEmpleado, DateTime fechaCorte, DateTime fechaEntradaVigencia, decimal codentidad)
    {
        decimal basicoPromedio = 0;
        IEnumerable<LiqVinculacionTrasladoPreDet> headerVinculDet;
        var historiaLaboral = SeleccionarHistoriaLaboral(codEmpleado);
        var cantidadMesesPlanta = 24;
        // Open records run to fechaCorte, so the window ends at fechaCorte when any record is
        // open or the list is empty, and otherwise at the latest closed end.
        var fechaFin = historiaLaboral.Any(x => x.FECHAFIN == null) ? fechaCorte : historiaLaboral.Max(x => x.FECHAFIN).GetValueOrDefault(fechaCorte);
        var fechaIni = fechaEntradaVigencia;
        // Requires at least one "N" record overlapping the window. Otherwise it throws, with the
        // window dates in the message.
        if (historiaLaboral == null || !historiaLaboral.Any(x => x.ESNOVEDADVINCULACION == "N" && x.FECHAINI <= fechaFin && ((x.FECHAFIN == null || x.FECHAFIN >= fechaIni))))
            throw new ApplicationException("No fue posible cargar la información de planta en el rango de fechas del " +
                                            fechaIni.ToShortDateString() +
                                            " al " +
                                            fechaFin.ToShortDateString());
        historiaLaboral = historiaLaboral.Where(x => x.ESNOVEDADVINCULACION == "N"
                                        && x.FECHAINI <= fechaFin
                                        && ((x.FECHAFIN == null || x.FECHAFIN >= fechaIni))
                                        ).OrderBy(x => x.FECHAINI).ToList();

        // Rates are looked up once per record, at its end date, or at fechaCorte when the record
        // is open. ObtenerIPC is called twice: once for the raw factor and once for the
        // capitalization ratio.
        List<LiqVinculacionTrasladoPreDet> historiaLaboralDetalladaList = historiaLaboral.Select(x => new LiqVinculacionTrasladoPreDet
        {
            CODENTIDAD = x.CODENTIDAD,
            FECHAINI = x.FECHAINI,
            FECHAFIN = x.FECHAFIN.GetValueOrDefault(fechaCorte),
            BASICO = x.BASICO,
            BASICOENCARGO = x.BASICOENCARGO,
            PORCENTAJEAPORTE = ConsultarPorcentajeAporte(x.NUMVINCULACION, x.VINCULACIONDET, x.FECHAINI, x.FECHAFIN.GetValueOrDefault(fechaCorte), codentidad),
            IPC = ObtenerIPC(x.FECHAFIN.GetValueOrDefault(fechaCorte), false, codentidad),
            FACTORCAPITALIZACION = ObtenerIPC(x.FECHAFIN.GetValueOrDefault(fechaCorte), true, codentidad),
        }).ToList();
        List<LiqVinculacionTrasladoPreDet> historiaLaboralDetalladaFinalList = new List<LiqVinculacionTrasladoPreDet>();
        var entidadTemp = "";
        DateTime fechaBase;
        DateTime fechaInicioMes;
        DateTime fechaFinMes;
        int dias = 0;
        bool esPrimerRegistro = true;

        int sinNovedades = 0;
        foreach (var item in historiaLaboralDetalladaList)
        {
            // The entity name is fetched once per record and copied onto each of that record's
            // monthly rows.
            entidadTemp = _trasladoAporteBD.ObtenerInformacionEntidad(item.CODENTIDAD).ENTIDAD;
            fechaBase = item.FECHAINI;
            // The month count is the whole months between the two dates, counting both ends. For
            // example, 15 Mar to 10 May gives 0*12 + 5 - 3 + 1 = 3 months.
            var fechaFinMesTemp = item.FECHAFIN;
            // Generar lista de meses entre fechaBase y fechaFinMesTemp
            var mesesEnRango = Enumerable.Range(0, (fechaFinMesTemp.Year - fechaBase.Year) * 12 + fechaFinMesTemp.Month - fechaBase.Month + 1)
                .Select(offset => fechaBase.AddMonths(offset));
            // Resets per record, so that only the first month of each record keeps the record's
            // own start day.
            esPrimerRegistro = true;

            foreach (var mes in mesesEnRango)
            {
                // Only the first month starts on the record's own start day. Later months start on
                // day 1. Every month runs to its last calendar day, except that no month runs past
                // the record's end date.
                fechaInicioMes = esPrimerRegistro ? fechaBase : new DateTime(mes.Year, mes.Month, 1);
                fechaFinMes = new DateTime(fechaInicioMes.Year, fechaInicioMes.Month, 1).AddMonths(1).AddDays(-1);
                if (fechaFinMes > fechaFinMesTemp)
                    fechaFinMes = fechaFinMesTemp;
                // Counts both ends. Continuing the example, March 15–31 gives 17, April gives 30,
                // and May 1–10 gives 10.
                dias = (fechaFinMes.Day - fechaInicioMes.Day) + 1;

                // DIAS uses a 30-day month. Counts over 30 become 30, so a full January of 31
                // gives 30. A full February also becomes 30, whether it has 28 or 29 days, while a
                // partial February such as 1–15 keeps 15. APORTE is percentage times BASICO for
                // each month regardless of its days, and APORTEACTUALIZADO also multiplies by the
                // capitalization factor.
                var historiaLaboralDetalleNormalizada = new LiqVinculacionTrasladoPreDet
                {
                    CODENTIDAD = item.CODENTIDAD,
                    NOMBRENTIDAD = entidadTemp,
                    DIAS = dias <= 30 && (fechaInicioMes.Month != 2 || dias < DateTime.DaysInMonth(fechaInicioMes.Year, 2)) ? dias : 30,
                    FECHAINI = fechaInicioMes,
                    FECHAFIN = fechaFinMes,
                    BASICO = item.BASICO,
                    BASICOENCARGO = item.BASICOENCARGO,
                    PORCENTAJEAPORTE = item.PORCENTAJEAPORTE,
                    APORTE = item.PORCENTAJEAPORTE * item.BASICO,
                    IPC = item.IPC,
                    FACTORCAPITALIZACION = item.FACTORCAPITALIZACION,
                    APORTEACTUALIZADO = item.PORCENTAJEAPORTE * item.BASICO * item.FACTORCAPITALIZACION,
                };
                historiaLaboralDetalladaFinalList.Add(historiaLaboralDetalleNormalizada);
                esPrimerRegistro = false;
            }
        }

        // After the guard, the filtered list has at least one record, so this and the average
        // below never run on an empty sequence.
        var ultimoRegistroBasicoFinal = historiaLaboralDetalladaList.OrderBy(x => x.FECHAINI).LastOrDefault()?.BASICO ?? 0.0m;
        var promedioBasico = historiaLaboralDetalladaList.Average(x => x.BASICO);
        basicoPromedio = ultimoRegistroBasicoFinal;
        headerVinculDet = historiaLaboralDetalladaFinalList;
        return new Tuple<decimal, IEnumerable<LiqVinculacionTrasladoPreDet>>(basicoPromedio, headerVinculDet);
    }

    public List<HistoriaLabConsolidada_MPP> SeleccionarHistoriaLaboral(decimal codEmpleado)
    {
        return _prestacionEconomicaBD.SeleccionarListaXEmpleado(codEmpleado);
    }

    /// <summary>
    /// Reads the employee's linkage detail through the entity's connection, then returns the value
    /// stored under "PRAFP" for that detail's scheme as of fechaFin. fechaIni does not take part in
    /// the lookup.
    /// </summary>
    public decimal ConsultarPorcentajeAporte(decimal numVinculacion, decimal vinculacionDet, DateTime fechaIni, DateTime fechaFin, decimal codEntidad)
    {
        var cadenaConexion = Particular.Conexion.ObtenerCadenaConexionXEntidad(Motor, codEntidad);
        var vinculacionDet_M = _trasladoAporteBD.ObtenerVinculacionDet(numVinculacion, vinculacionDet, cadenaConexion);
        var result = _trasladoAporteBD.ObtenerVinculacionDet("PRAFP", fechaFin, vinculacionDet_M.CODESQUEMA, cadenaConexion);

        return result.VALOR;
    }

    /// <summary>
    /// Returns the adjustment FACTOR in force at fechaCorte. With factorCapita set, it returns that
    /// factor divided by the factor in force now. For example, 80 at the cut and 100 now give 0.8.
    /// </summary>
    public decimal ObtenerIPC(DateTime fechaCorte, bool factorCapita, decimal codEntidad)
    {
        var cadenaConexion = Particular.Conexion.ObtenerCadenaConexionXEntidad(Motor, codEntidad);

        var tablaAjusteDet = _trasladoAporteBD.ObtenerIPC(fechaCorte, cadenaConexion);
        if (factorCapita)
        {
            var tablaAjusteDetInicio = _trasladoAporteBD.ObtenerIPC(DateTime.Now, cadenaConexion);
            var facorRelacion = tablaAjusteDet.FACTOR / tablaAjusteDetInicio.FACTOR;
            return facorRelacion;
        }
        return tablaAjusteDet.FACTOR;
    }

    /// <summary>
    /// Builds the salary view only from rows with TIPO "L". When there are none, it returns an
    /// empty view with no lists set.
    /// </summary>
    public async Task<HistoriaSalConsolidadaViewModel> ObtenerModeloHistoriaSalConsolidadaViewModel(decimal codPrestacion)
    {
        var prestacion = _trasladoAporteBD.CargarSolicitudTraslado(codPrestacion);

        var historiaSalConsolidadaViewModel = new HistoriaSalConsolidadaViewModel();

        var lista = await SeleccionarListaXEmpleadoSal(prestacion.Traslado.CodEmpleado);
        if (lista.Any(x => x.TIPO == "L"))
        {
            List<Entidad_MH> entidades = await SeleccionarEntidadListaAsync();
            List<EstadoHistoriaSal_MPP> estados = await SeleccionarEstadoHistoriaSal();

            // Groups by entity, by year and month of FECHAFIN, and by concept. Rows are sorted by
            // CODHISTORIASALCONSOLIDADA before grouping, so the code and state taken from each
            // group come from its lowest-coded row. VALOR is summed, and the dates span the
            // minimum start to the maximum end.
            historiaSalConsolidadaViewModel.HistoriaSalarialLista = lista
            .Where(x => x.TIPO == "L")
            .OrderBy(x => x.CODHISTORIASALCONSOLIDADA)
            .GroupBy(x => new { x.CODENTIDAD, PERIODO = x.FECHAFIN.Year, MES = x.FECHAFIN.Month, x.CODCONCEPTO })
            .Select(x => new HistoriaSalConsolidada
            {
                CodHistoriaSalarial = x.Select(y => y.CODHISTORIASALCONSOLIDADA).FirstOrDefault(),
                CodEntidad = x.Key.CODENTIDAD,
                Periodo = x.Key.PERIODO,
                Entidad = entidades.FirstOrDefault(y => y.CODENTIDAD == x.Key.CODENTIDAD).NOMBRECORTE,
                Mes = x.Key.MES,
                FechaFin = x.Max(y => y.FECHAFIN),
                FechaIni = x.Min(y => y.FECHAINI),
                CodConcepto = x.Key.CODCONCEPTO,
                Concepto = x.Max(y => y.CONCEPTO).ToUpperInvariant(),
                Valor = x.Sum(y => y.VALOR),
                TipoConcepto = x.Max(y => y.TIPOCONCEPTO),
                Tipo = x.Max(y => y.TIPO),
                CodEstadoHistoriaSal = x.Select(y => y.CODESTADOHISTORIASAL).FirstOrDefault(),
                Estado = estados.FirstOrDefault(y => y.CODESTADOHISTORIASAL == x.Select(z => z.CODESTADOHISTORIASAL).FirstOrDefault())?.ESTADOHISTORIASAL,
            })
            .OrderBy(x => x.CodConcepto)
            .OrderBy(x => x.FechaIni)
            .OrderBy(x => x.Mes)
            .OrderBy(x => x.Periodo)
            .OrderBy(x => x.CodEntidad)
            .ToList();
            // Zero totals are dropped after grouping, so a concept whose values cancel out within
            // a month disappears. The period list is built from what remains.
            historiaSalConsolidadaViewModel.HistoriaSalarialLista = historiaSalConsolidadaViewModel.HistoriaSalarialLista.Where(x => x.Valor != 0).ToList();
            historiaSalConsolidadaViewModel.PeriodoLista = ObtenerPeriodoLista(historiaSalConsolidadaViewModel.HistoriaSalarialLista);
        }

        return historiaSalConsolidadaViewModel;
    }

    public async Task<List<HistoriaSalConsolidada_MPP>> SeleccionarListaXEmpleadoSal(decimal codEmpleado)
    {
        return await _trasladoAporteBD.SeleccionarListaXEmpleado(codEmpleado);
    }

    public async Task<List<EstadoHistoriaSal_MPP>> SeleccionarEstadoHistoriaSal()
    {
        return await _trasladoAporteBD.SeleccionarEstadoHistoriaSal();
    }

    /// <summary>
    /// Nests the salary rows by year, then by month and entity. For each month and entity, it keeps
    /// the earliest start and the latest end.
    /// </summary>
    private List<PeriodoMes_M> ObtenerPeriodoLista(List<HistoriaSalConsolidada> historiaSalarialLista)
    {
        List<PeriodoMes_M> listaPeriodo = new List<PeriodoMes_M>();
        listaPeriodo = historiaSalarialLista.GroupBy(x => x.Periodo)
            .Select(x => new PeriodoMes_M
            {
                Periodo = x.Key,
                Meses = x.GroupBy(y => new { y.Mes, y.CodEntidad, y.Entidad })
                .Select(y => new Mes_M
                {
                    Mes = y.Key.Mes,
                    CodEntidad = y.Key.CodEntidad,
                    Entidad = y.Key.Entidad,
                    FechaIni = y.Min(z => z.FechaIni.Value),
                    FechaFin = y.Max(z => z.FechaFin.Value)
                }).ToList(),
            }).ToList();
        return listaPeriodo;
    }

    /// <summary>
    /// Permite mover el traslado a otro paso de la máquina de estados
    /// </summary>
    /// <param name="codPrestacion"></param>
    /// <param name="obs"></param>
    /// <param name="estadoPaso"></param>
    /// <returns></returns>
    public async Task GestionarSolicitudYLiquidacion(decimal codPrestacion, string obs, Modelo.FM.EnumEstadoPaso estadoPaso)
    {
        // The current process record is the one with the highest CODPROCESOPRESTACIONTRASLADO.
        var procesoPasoLista = await _trasladoAporteBD.SeleccionarProcesoPaso(codPrestacion);
        if (procesoPasoLista == null || !procesoPasoLista.Any())
            throw new ApplicationException($"No se logro cargar el proceso del traslado {codPrestacion}");
        var codProcesoPrestacionActual = procesoPasoLista.OrderBy(x => x.CODPROCESOPRESTACIONTRASLADO).LastOrDefault().CODPROCESOPRESTACIONTRASLADO;
        var codEstadoPasoActual = (decimal)estadoPaso;
        decimal codProcesoPasoNuevo;
        decimal codPrestacionEstadoNuevo;
        // Only Aprobar and Devolver are accepted. Any other step state throws before anything is
        // written.
        if (estadoPaso == Modelo.FM.EnumEstadoPaso.Aprobar) //aprobado -> DTH Liquidación
        {
            codProcesoPasoNuevo = (decimal)Modelo.PE.EnumProcesoPasoTraslado.DTHFPLiquidacio;
            codPrestacionEstadoNuevo = (decimal)Modelo.PE.EnumEstadoPrestTraslado.En_proceso;
        }
        else if (estadoPaso == Modelo.FM.EnumEstadoPaso.Devolver) //devuelto -> solicitud devuelta para subsanar Solicitu-traslado
        {
            codProcesoPasoNuevo = (decimal)Modelo.PE.EnumProcesoPasoTraslado.DTHFSubsanarSolici;
            codPrestacionEstadoNuevo = (decimal)Modelo.PE.EnumEstadoPrestTraslado.Devuelta;
        }
        else
            throw new ApplicationException("Estado del paso desconocido");

        await _trasladoAporteBD.MoverProcesoTraslado(
                            codPrestacion,
                            codProcesoPrestacionActual,
                            codEstadoPasoActual,
                            codProcesoPasoNuevo,
                            codPrestacionEstadoNuevo,
                            obs);
    }

    /// <summary>
    /// Permite obtener los traslados para un estado y paso
    /// </summary>
    /// <param name="filtro"></param>
    /// <returns></returns>
    public async Task<List<TrasladosFiltroItem>> CargarFiltroRepartoTrasladoAsync(TrasladoRepartoFiltroViewModel filtro)
    {
        var lista = await _trasladoAporteBD.CargarFiltroRepartoTrasladoAsync(filtro);
        return lista;
    }

    /// <summary>
    /// Only users with the CoordinarTrasladoFM role may assign. Each item is processed in turn, so
    /// an unparsable item throws after the earlier items have already been handled.
    /// </summary>
    public async Task<string> AsignarMasivo(List<string> prestaciones, string usuarioAsignado)
    {
        var usuarioBD = new FendaNo.BD.AH.UsuarioBD(Motor);
        bool esCoordinador = await usuarioBD.TieneRol(Motor.Usuario, "CoordinarTrasladoFM");

        if (!esCoordinador)
            throw new ApplicationException($"No tiene permiso para efectuar esta acción. Rol = CoordinarTrasladoFM");

        var codigosErrores = new List<decimal>();
        foreach (var item in prestaciones)
        {
            //para poder cargar desde los botones de bandeja se concatena el codigo de la prestacion con el codigo de la entidad
            //el codigo de la prestacion
            var codPrestacion = Convert.ToDecimal(item.Split("-")[0]);
            //el codigo de la entidad
            var codEntidad = Convert.ToDecimal(item.Split("-")[1]);
            decimal? codigoError = await ActualizarUsuarioAsignadoTraslado(codPrestacion, usuarioAsignado);

            if (codigoError.HasValue)
                codigosErrores.Add(codigoError.Value);
        }
        // Returns an empty string when every assignment succeeded. Otherwise it returns a message
        // that lists the solicitant codes returned for the failures.
        return codigosErrores.Count() > 0 ?
            $"El usuario no tiene privilegios para gestionar las prestaciones de los solicitantes: {string.Join(", ", codigosErrores.ToArray())}" :
            "";
    }

    /// <summary>
    /// Assigns the user only when they hold the LiquidarTraslado role. On success it returns null,
    /// and on refusal it returns the request's CodSolicitante rather than the benefit code.
    /// </summary>
    public async Task<decimal?> ActualizarUsuarioAsignadoTraslado(decimal codPrestacion, string usuarioAsignado)
    {
        var traslado = _trasladoAporteBD.CargarSolicitudTraslado(codPrestacion);

        var existeUsuario = await ValidarUsuarioRolxPrestacionEstado("LiquidarTraslado", usuarioAsignado);
        if (existeUsuario)
        {
            await _trasladoAporteBD.ActualizarUsuarioAsignadoTraslado(traslado.Traslado.CodPrestacion, 3, usuarioAsignado);
            return null;
        }
        else
        {
            return traslado.Traslado.CodSolicitante;
        }
    }
    private async Task<bool> ValidarUsuarioRolxPrestacionEstado(string rol, string usuarioAsignado)
    {
        return await _trasladoAporteBD.ValidarUsuarioRolxPrestacionEstado(rol, usuarioAsignado);

    }

    /// <summary>
    /// Picks the most recent act, taken as the highest CODTRASLADOACTO, at its furthest flow step
    /// by ORDENPASO. It returns null when the list is null or empty, and loads the act's detail
    /// list only when an act is found.
    /// </summary>
    public TrasladoActo_M SeleccionarTrasladoActoActual(decimal codPrestacion)
    {
        var cadenaConexion = Particular.Conexion.ObtenerCadenaConexionXNuevaPrestacion(Motor, codPrestacion);
        var trasladosActoLista = _trasladoAporteBD.SeleccionarTrasladoActoLista(codPrestacion, cadenaConexion);

        TrasladoActo_M trasladoActo = trasladosActoLista?
                                        .OrderBy(x => x.TrasladoActo.CODTRASLADOACTO)
                                        .ThenBy(x => x.TrasladoActoDet.TrasladoActoFlujo.ORDENPASO)
                                        .LastOrDefault();
        if (trasladoActo != null)
            trasladoActo.TrasladoActoDetLista = _trasladoAporteBD.SeleccionarTrasladoActoDetLista(trasladoActo.TrasladoActo.CODTRASLADOACTO, cadenaConexion);

        return trasladoActo;
    }

    /// <summary>
    /// Expects a current act to exist for the benefit. Aprobar advances the act to the next flow
    /// step, and Devolver records the return and then sends the whole request back to correction.
    /// </summary>
    public async Task GestionarActoAdministrativo(decimal codPrestacion, string obs, Modelo.FM.EnumEstadoPaso estadoPaso)
    {
        var trasladoActo = SeleccionarTrasladoActoActual(codPrestacion);
        if (estadoPaso == Modelo.FM.EnumEstadoPaso.Aprobar)//aprobado
        {
            var cadenaConexion = Particular.Conexion.ObtenerCadenaConexionXNuevaPrestacion(Motor, codPrestacion);
            var trasladoActoFlujoLista = _trasladoAporteBD.SeleccionarTrasladoActoFlujoLista(cadenaConexion);
            var pasoActual = trasladoActoFlujoLista.FirstOrDefault(x => x.CODTRASLADOACTOFLUJO == trasladoActo.TrasladoActo.CODTRASLADOACTOFLUJO);
            // Takes the step with the smallest ORDENPASO above the current one. With orders 1, 2
            // and 3 and the current step at 2, it picks 3. At the last step it is null, and null
            // is what gets passed on.
            var pasoSiguiente = trasladoActoFlujoLista.OrderBy(x => x.ORDENPASO).Where(x => x.ORDENPASO > pasoActual.ORDENPASO)?.FirstOrDefault();
            // The act moves forward under the user stored in the assignment detail selected with
            // the value 2. It throws when that detail is missing.
            var trasladoAsignacionDet = _trasladoAporteBD.SeleccionarTrasladoAsignacionDet(codPrestacion, 2);
            if (trasladoAsignacionDet == null)
                throw new ApplicationException("No se encontró el usuario sustanciador asociado a la prestación");

            trasladoActo.TrasladoActoDet.TrasladoActoDet.ESTADO = "A";
            if (!string.IsNullOrWhiteSpace(obs))
                trasladoActo.TrasladoActoDet.TrasladoActoDet.OBSERVACIONES = obs;

            _trasladoAporteBD.InsertarGestionTrasladoActo(trasladoActo.TrasladoActoDet.TrasladoActoDet, pasoSiguiente, trasladoAsignacionDet.USUARIO);
        }
        else if (estadoPaso == Modelo.FM.EnumEstadoPaso.Devolver)//devuelto
        {
            trasladoActo.TrasladoActoDet.TrasladoActoDet.ESTADO = "D";
            trasladoActo.TrasladoActoDet.TrasladoActoDet.OBSERVACIONES = obs;

            // The act is recorded before the process is moved, and the return carries no next step
            // and no user.
            _trasladoAporteBD.InsertarGestionTrasladoActo(trasladoActo.TrasladoActoDet.TrasladoActoDet, null, null);

            await TransaccionSiguientePaso(
                                        codPrestacion,
                                        (decimal)estadoPaso,
                                        (decimal)Modelo.PE.EnumProcesoPasoTraslado.DTHFSubsanarSolici, //ver y analista
                                        22m,//subsanar devuelta
                                        obs);
        }
        else
            throw new ApplicationException("Estado del paso desconocido");
    }

    /// <summary>
    /// Appends a process record with the given step, state and step-state after the current record,
    /// which is the one with the highest code. It throws when the benefit or its process history
    /// cannot be loaded.
    /// </summary>
    public async Task TransaccionSiguientePaso(decimal codPrestacion, decimal codEstadoPaso, decimal codPasoNuevo, decimal codEstadoNuevo, string obs = "")
    {

        var traslado = await _trasladoAporteBD.SeleccionarPrestacionTraslado(codPrestacion);
        if (traslado == null)
            throw new ApplicationException($"No se logro cargar la prestación {codPrestacion}");

        var procesoPrestacionLista = await _trasladoAporteBD.SeleccionarProcesoPrestacion(codPrestacion);
        if (procesoPrestacionLista == null || !procesoPrestacionLista.Any())
            throw new ApplicationException($"No se logro cargar el proceso de la prestación {codPrestacion}");
        var procesoPrestacionActual = procesoPrestacionLista.OrderBy(x => x.CODPROCESOPRESTACIONTRASLADO).LastOrDefault();

        var procesoPrestacionNuevo = new ProcesoPrestacionTraslado_MPE
        {
            CODPROCESOPASOTRASLADO = codPasoNuevo,
            CODESTADOPRESTACIONTRASLADO = codEstadoNuevo,
            CODESTADOPASO = codEstadoPaso,
        };

        // The benefit's own state is set to the new state before the call, so the benefit and the
        // process record are passed to the write together with matching states.
        traslado.CODESTADOPRESTACIONTRASLADO = procesoPrestacionNuevo.CODESTADOPRESTACIONTRASLADO;

        await _trasladoAporteBD.MoverProcesoTraslado(traslado, procesoPrestacionActual.CODPROCESOPRESTACIONTRASLADO, procesoPrestacionNuevo, obs);
    }

}
