/*
 * Gathers and derives the data shown for a bono request identified by codPrestacion, and records
 * document review results. CargarSolicitudBonoAsync builds the request model from the data layer
 * and adds several derived parts: service time from the employee's work history, the process log,
 * the liquidation with its salary periods, and the current administrative act. Service days come
 * from vinculation periods that are first trimmed against each other and capped at the date of the
 * last pension certification. Each saved document criterion triggers a new check of whether the
 * whole document is valid for its phase. Salary history is grouped into monthly totals per entity
 * and concept.
 */
using FendaNo.BD;
using FendaNo.BD.AH;
using FendaNo.BD.PE;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.Particular;
using System.Resources;

namespace FendaNo.Proceso.PE
{
    public partial class BonoPensionalPrc : BasePrc
    {
        /// <summary>
        /// If the role lookup fails, the error is swallowed and the user is treated as not holding
        /// CoordinarBonosFM, so the filter still loads with the non-coordinator view. The result is
        /// written into filtro.FiltroLista rather than returned.
        /// </summary>
        public async Task CargarFiltroAsync(BonoPensionalFiltroViewModel filtro)
        {
            bool usuarioCordinador = false;
            try
            {
                
                UsuarioBD usuarioBD = new UsuarioBD(Motor);
                usuarioCordinador = await usuarioBD.TieneRol(Motor.Usuario, "CoordinarBonosFM");
                
            }
            catch
            {
                usuarioCordinador = false;
            }
             filtro.FiltroLista = await _bonoPensionalBD.CargarFiltroAsync(filtro, usuarioCordinador);
        }
        /// <summary>
        /// Unlike CargarFiltroAsync, errors from the role lookup reach the caller here.
        /// </summary>
        public async Task<bool> EsCoordinador()
        {  
            UsuarioBD usuarioBD = new UsuarioBD(Motor);
            return await usuarioBD.TieneRol(Motor.Usuario, "CoordinarBonosFM");
        }


        /// <summary>
        /// Builds the full request model from the base request plus one separate call per part.
        /// ObtenerModeloTiemposDeServicioAsync loads the request again for its own use.
        /// CargarLiquidacionBono throws if the liquidation has no FechaCorteSalario.
        /// </summary>
        public async Task<SolicitudBono_M> CargarSolicitudBonoAsync(decimal codPrestacion)
        {

            SolicitudBono_M modelo = await _bonoPensionalBD.CargarSolicitudBono(codPrestacion);
            // Documents are loaded synchronously with the fixed argument 9.
            modelo.Documentos = _bonoPensionalBD.CargarDocumentos(codPrestacion, 9);
            modelo.TiempoServicio = await ObtenerModeloTiemposDeServicioAsync(codPrestacion);
            modelo.LogProceso = SeleccionarLogProceso(codPrestacion);
            modelo.LiquidacionPrestacion = CargarLiquidacionBono(codPrestacion);
            modelo.BonoActo = SeleccionarBonoActoActual(codPrestacion);

            return modelo;
        }
         
        /// <summary>
        /// Returns null when the data layer gives no list or an empty one. Otherwise it returns the
        /// act with the highest CODBONOACTO and, within that act, the row whose flow step has the
        /// highest ORDENPASO, with its detail list attached. The connection string is resolved per
        /// request and used for both queries.
        /// </summary>
        public BonoActo_M SeleccionarBonoActoActual(decimal codPrestacion)
        {
            string strCnnx = Particular.Conexion.ObtenerCadenaConexionXNuevaPrestacion(Motor, codPrestacion);
            var bonoActoLista = _bonoPensionalBD.SeleccionarBonoActoLista(codPrestacion, strCnnx);
            if (bonoActoLista == null)
                return null;

            // Sorting ascending and taking the last row picks the newest act at its most advanced
            // step. For example, act 7 with step 1 and act 8 with steps 1 and 2 give act 8, step
            // 2.
            var bonoActo = bonoActoLista.OrderBy(x => x.BonoActo.CODBONOACTO)
                                    .ThenBy(x => x.BonoActoDet.BonoActoFlujo.ORDENPASO)
                                    .LastOrDefault();
            if (bonoActo != null)
                bonoActo.BonoActoDetLista = _bonoPensionalBD.SeleccionarBononActoDetLista(bonoActo.BonoActo.CODBONOACTO, strCnnx);

            return bonoActo;
        }

        public async Task<List<ObservacionPE>> CargarObservacionPE(decimal codPrestacion)
        {
            return await _prestacionEconomicaBD.CargarObservacionesPE(codPrestacion);
        }

        public async Task InsertarObservacionPE(ObservacionPE modelo)
        {
            await _prestacionEconomicaBD.InsertarObservacionPE(modelo);
        }

        #region TiempoServicio

        /// <summary>
        /// Fills the service-time view from three sources: vinculation periods, other history rows,
        /// and private fund history. The lists use the entity entry date as the cut-off for open
        /// periods. The day totals come from CalcularDiasTotalesCotizados, which caps periods at
        /// the last pension certification instead.
        /// </summary>
        public async Task<TiemposDeServicioBonosTrasladosViewModel> ObtenerModeloTiemposDeServicioAsync(decimal codPrestacion)
        {

            var modelo = new TiemposDeServicioBonosTrasladosViewModel { CodPrestacion = codPrestacion };
            var infoBono = await _bonoPensionalBD.CargarSolicitudBono(codPrestacion);
            var prestacion = infoBono.Bono;
            var prestacionInfo = infoBono.PrestacionInfo;
            modelo.SituacionesAdministrativas = await CargarSituacionesAdministrativasViewModel(prestacion.CodEmpleado, prestacion.FechaEntradaVigenciaEntidad);
            modelo.Novedades = await CargarHistoriaLaboralConsolidadaViewModel(prestacion.CodEmpleado, prestacion.FechaEntradaVigenciaEntidad);
            modelo.EntidadesPrivadas = await CargarEntidadesPrivadasViewModel(prestacion.CodPrestacion);
            // Index 0 holds the service days and index 1 the absence days.
            List<decimal> diasCotizadosTotal = CalcularDiasTotalesCotizados(prestacion.CodEmpleado);

            modelo.TiempoServicioDiasSE = diasCotizadosTotal[0];
            modelo.TiempoAusenciaDiasSE = diasCotizadosTotal[1];
            // Dividing by 7m keeps the fraction, so 100 days gives 14.29 weeks.
            modelo.TiempoServicioSemanasSE = Decimal.Round((decimal)((int)modelo.TiempoServicioDiasSE / 7m), 2);
            // The (int) cast drops any fraction of a day before dividing.
            modelo.TiempoAusenciaSemanasSE = Decimal.Round((decimal)((int)modelo.TiempoAusenciaDiasSE / 7m), 2);
            // The total is the service day count itself; absence days are reported separately and
            // not subtracted.
            modelo.TiempoTotalDiasSE = diasCotizadosTotal[0];
            modelo.TiempoTotalSemanasSE = Decimal.Round((decimal)((int)modelo.TiempoTotalDiasSE / 7m), 2);
            modelo.TiempoServicioTotalDias = diasCotizadosTotal[0];
            modelo.TiempoServicioTotalSemanas = Decimal.Round((decimal)((int)modelo.TiempoServicioTotalDias / 7m), 2);
            modelo.PuedeRecargarTiempos = true;
            return modelo;

        }

        /// <summary>
        /// Lists only rows flagged ESNOVEDADVINCULACION "S", oldest first. An open period shows
        /// fechaCorte as Hasta and its days are counted up to that date. With no history the method
        /// returns an empty list and skips the entity and state lookups.
        /// </summary>
        public async Task<List<HistoriaLabConsolidadaViewModel>> CargarSituacionesAdministrativasViewModel(decimal codSolicitante, DateTime fechaCorte)
        {
            List<HistoriaLabConsolidada_MPP> lista = SeleccionarListaXEmpleado(codSolicitante);

            List<HistoriaLabConsolidadaViewModel> listaView = new List<HistoriaLabConsolidadaViewModel>();
            if (lista.Count > 0)
            {
                List<Entidad_MH> entidades = await CargarEntidades();
                List<EstadoHistoriaLab_MPP> estados = SeleccionarEstadoLista();
                // Entity and state names are matched in memory and stay null when nothing matches.
                // FechaAfiliacion runs one fund lookup per row and waits for it inside the
                // projection.
                listaView = lista.Where(x => x.ESNOVEDADVINCULACION == "S")
                            .OrderBy(x => x.FECHAINI)
                            .Select(x => new HistoriaLabConsolidadaViewModel
                            {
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
                                CodEstado = x.CODESTADOHISTORIALAB.ToString(),
                                PosesionNumero = x.POSESIONNUMERO,
                                Estado = estados.FirstOrDefault(y => y.CODESTADOHISTORIALAB == x.CODESTADOHISTORIALAB)?.ESTADOHISTORIALAB,
                                Dias = (decimal)Util.DiferenciaDias(x.FECHAINI, x.FECHAFIN ?? fechaCorte),
                                Semanas = Decimal.Round((decimal)(Util.DiferenciaDias(x.FECHAINI, x.FECHAFIN ?? fechaCorte) / 7m), 2),
                                DiasAusencia = x.DIASAUSENCIAS.GetValueOrDefault(),
                                FechaAfiliacion = FechaAfiliacionFondo(x.CODENTIDAD, x.CODEMPLEADO, x.NUMVINCULACION).Result
                            }).ToList();
            }

            return listaView;

        }
        /// <summary>
        /// Keeps the rows the vinculation list leaves out, flagged "N", plus retirement rows. Here
        /// an open period leaves Hasta blank, yet Dias still runs to fechaCorte. Dias is a plain
        /// TimeSpan day count rather than Util.DiferenciaDias, and no weeks are computed.
        /// </summary>
        private async Task<List<HistoriaLabConsolidadaViewModel>> CargarHistoriaLaboralConsolidadaViewModel(decimal codEmpleado, DateTime fechaCorte)
        {
            List<HistoriaLabConsolidada_MPP> lista = SeleccionarListaXEmpleado(codEmpleado);

            List<HistoriaLabConsolidadaViewModel> listaView = new List<HistoriaLabConsolidadaViewModel>();
            if (lista.Count > 0)
            {
                List<Entidad_MH> entidades = await CargarEntidades();
                List<EstadoHistoriaLab_MPP> estados = SeleccionarEstadoLista();
                listaView = lista.Where(x => x.ESNOVEDADVINCULACION == "N" || x.EsNovedadRetiro)
                            .OrderBy(x => x.FECHAINI)
                            .Select(x => new HistoriaLabConsolidadaViewModel
                            {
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
                                CodEstado = x.CODESTADOHISTORIALAB.ToString(),
                                Estado = estados.FirstOrDefault(y => y.CODESTADOHISTORIALAB == x.CODESTADOHISTORIALAB)?.ESTADOHISTORIALAB,
                                Dias = ((x.FECHAFIN ?? fechaCorte) - x.FECHAINI).Days,
                                DiasAusencia = x.DIASAUSENCIAS.GetValueOrDefault()
                            }).ToList();
            }

            return listaView;
        }

        /// <summary>
        /// Sums the days of all private fund periods for the request; an empty history gives 0 days
        /// and 0 weeks.
        /// </summary>
        private async Task<EntidadesPrivadasBonosTrasladosViewModel> CargarEntidadesPrivadasViewModel(decimal codPrestacion)
        {

            var modelo = new EntidadesPrivadasBonosTrasladosViewModel();
            {
                modelo.Entidades = await CargarHistoriaFondosPrivados(codPrestacion);

                modelo.DiasCotizadas = modelo.Entidades.Sum(x => x.Dias);
                // Here the int cast comes first and the division is decimal, so 100 days gives
                // 14.29 weeks, as in the service-time totals.
                modelo.SemanasCotizadas = Decimal.Round((decimal)(int)modelo.Entidades.Sum(x => x.Dias) / 7, 2);

            };

            return modelo;
        }

        /// <summary>
        /// fechaDesde defaults to null and is passed on to the data layer unchanged.
        /// </summary>
        private async Task<List<HistoriaFondoPrivado_M>> CargarHistoriaFondosPrivados(decimal codPrestacion, DateTime? fechaDesde = null)
        {
            return await _bonoPensionalBD.CargarHistoriaFondosPrivados(codPrestacion, fechaDesde);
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
        /// May return null, which leaves FechaAfiliacion null in the view row.
        /// </summary>
        private async Task<DateTime?> FechaAfiliacionFondo(decimal codEntidad, decimal codEmpleado, decimal numVinculacion)
        {
            return await _bonoPensionalBD.FechaAfiliacionFondo(codEntidad, codEmpleado, numVinculacion);
        }

        //aca sacamos los datos para el tiempo de servicio solo si se encuentra certificacion Pensiones acepta 
        public List<decimal> CalcularDiasTotalesCotizados(decimal codEmpleado)
        {
            // Returns a two-item list: first the days worked over the trimmed vinculation periods,
            // then their absence days.
            List<decimal> lista = new List<decimal>();

            int diasOcupados = 0;
            int diasAusencias = 0;
            var certificacionPensiones = _certificacionPrc.SeleccionarXEmpleado(codEmpleado);
            // With no certification for the employee no cap applies. Otherwise the creation date
            // of the last one caps every period end.
            var certificacionPensionesAcepta = certificacionPensiones.LastOrDefault()?.FECHACREACION;

            //busca esos ultimos datos de Tiempos
            List<HistoriaLabConsolidada_MPP> historiaLabLista = this.SeleccionarListaXEmpleado(codEmpleado).FindAll(x => x.ESNOVEDADVINCULACION == "S");
            // Normalizing trims overlaps so shared days are counted once. It also caps each end at
            // the certification date, so a period still open is closed on that date instead of
            // today.
            List<HistoriaLabConsolidada_MPP> historiaLabListaNormalizada = CargarHistoriaLabNormalizada(historiaLabLista, certificacionPensionesAcepta);

            foreach (HistoriaLabConsolidada_MPP historia in historiaLabListaNormalizada)
            {
                diasOcupados += Convert.ToInt32(Util.DiferenciaDias(historia.FECHAINI, historia.FECHAFIN ?? DateTime.Today));
                // Absence days are taken whole from each kept period, even when its dates were
                // trimmed.
                diasAusencias += Convert.ToInt32(historia.DIASAUSENCIAS.GetValueOrDefault());

            }


            lista.Add(diasOcupados);
            lista.Add(diasAusencias);


            return lista;
        }

        /// <summary>
        /// Walks the periods in start order and clips each one against the periods already kept. A
        /// period's end is FECHAFIN, else fechaFinPrestacion, else today, and never goes past
        /// fechaFinPrestacion when one is given. Example with day numbers: if days 1–180 are kept,
        /// a new period 60–365 becomes 181–365. A new period 30–120 gets start 181 and end 0, so it
        /// is dropped. Kept rows are new objects holding only the code, the dates and the absence
        /// days.
        /// </summary>
        public List<HistoriaLabConsolidada_MPP> CargarHistoriaLabNormalizada(List<HistoriaLabConsolidada_MPP> lista, DateTime? fechaFinPrestacion = null)
        {
            //para agrupacio semanas

            List<HistoriaLabConsolidada_MPP> normalizadaLista = new List<HistoriaLabConsolidada_MPP>();

            foreach (var item in lista.OrderBy(x => x.FECHAINI))
            {
                DateTime fechaInicioAhistorial = item.FECHAINI;
                DateTime fechaFinAhistorial = (item.FECHAFIN.HasValue ? item.FECHAFIN.Value : fechaFinPrestacion.HasValue ? fechaFinPrestacion.Value : DateTime.Today);
                if (fechaFinPrestacion.HasValue)
                    fechaFinAhistorial = (fechaFinAhistorial > fechaFinPrestacion.Value ? fechaFinPrestacion.Value : fechaFinAhistorial);

                // Tests for overlap with kept periods, which always have an end date because both
                // branches below set one.
                List<HistoriaLabConsolidada_MPP> listaFiltrada = normalizadaLista.Where(x =>
                                                        x.FECHAINI <= fechaFinAhistorial && (
                                                                x.FECHAFIN >= fechaInicioAhistorial
                )).ToList();

                if (listaFiltrada != null && listaFiltrada.Any())
                {
                    //se le hace un ajuste a la fecha
                    foreach (HistoriaLabConsolidada_MPP itemFil in listaFiltrada)
                    {
                        fechaInicioAhistorial = (fechaInicioAhistorial >= itemFil.FECHAINI ? (itemFil.FECHAFIN ?? fechaFinPrestacion ?? DateTime.Today).AddDays(1) : fechaInicioAhistorial);
                        fechaFinAhistorial = (fechaFinAhistorial > itemFil.FECHAFIN ? fechaFinAhistorial : itemFil.FECHAINI.AddDays(-1));
                    }
                    // An empty range means the period lies wholly inside time already kept.
                    if (fechaInicioAhistorial <= fechaFinAhistorial)
                    {
                        HistoriaLabConsolidada_MPP modelo = new HistoriaLabConsolidada_MPP
                        {
                            CODHISTORIALABCONSOLIDADA = item.CODHISTORIALABCONSOLIDADA,
                            FECHAINI = fechaInicioAhistorial,
                            FECHAFIN = fechaFinAhistorial,
                            DIASAUSENCIAS = item.DIASAUSENCIAS,
                        };

                        normalizadaLista.Add(modelo);
                    }
                }
                else
                {
                    normalizadaLista.Add(new HistoriaLabConsolidada_MPP
                    {
                        CODHISTORIALABCONSOLIDADA = item.CODHISTORIALABCONSOLIDADA,
                        FECHAINI = fechaInicioAhistorial,
                        FECHAFIN = fechaFinAhistorial,
                        DIASAUSENCIAS = item.DIASAUSENCIAS,
                    });
                }


            }

            return normalizadaLista;

        }

        /// <summary>
        /// Inside this class, one-argument calls bind to the private overload above, because C#
        /// prefers the candidate that needs no default value. This overload is reached there only
        /// when fechaDesde is passed.
        /// </summary>
        public List<HistoriaLabConsolidada_MPP> SeleccionarListaXEmpleado(decimal codEmpleado, DateTime? fechaDesde = null)
            => _prestacionEconomicaBD.SeleccionarListaXEmpleado(codEmpleado, fechaDesde);

        #endregion TiempoServicio

        #region LogProceso

        private List<LogProcesoBono_MPE> SeleccionarLogProceso(decimal codPrestacion)
            => _prestacionEconomicaBD.SeleccionarLogProcesoBono(codPrestacion);


        #endregion


        #region Documentos

        /// <summary>
        /// Inserts the criterion result for this phase if none exists, otherwise updates it. It
        /// then recomputes the document's overall validity. cumple is stored as given.
        /// </summary>
        public void GuardarDocumentoCriterio(decimal codBono, decimal codTipoDocumento, decimal codCriterio, decimal fase, string cumple)
        {
            if (_bonoPensionalBD.ExisteDocumentoCriterio(codBono, codTipoDocumento, codCriterio, fase))
            {
                _bonoPensionalBD.ActualizarDocumentoCriterio(codBono, codTipoDocumento, codCriterio, fase, cumple);
            }
            else
            {
                BonoDocCriterio_MPE bonoDocCriterio = new BonoDocCriterio_MPE() { CODPRESTACION = codBono, CODTIPODOCUMENTOPRE = codTipoDocumento, CODCRITERIODOCUMENTO = codCriterio, CUMPLE = cumple, FASE = fase };
                _bonoPensionalBD.InsertarDocumentoCriterio(bonoDocCriterio);
            }

            ConfirmarDocumentoEsValido(codBono, codTipoDocumento, fase);


        }

        public List<BonoDocumento> CargarDocumentosBono(decimal codBono, decimal fase)
        {
            return _bonoPensionalBD.CargarDocumentosBono(codBono, fase);
        }

        public async Task<BonoDocumentoObservacion> CargarObservaciones(decimal codBono, decimal codTipoDocumento)
        {
            return await _bonoPensionalBD.CargarObservaciones(codBono, codTipoDocumento);
        }

        public async Task InsertarObservaciones(ObservacionDocumentoBono modelo)
        {
            await _bonoPensionalBD.InsertarObservaciones(modelo);
        }

        public BonoDocumento_MPE Seleccionar(decimal codBono, decimal codTipoDocumento)
        {
            return _bonoPensionalBD.SeleccionarDocumento(codBono, codTipoDocumento);
        }

        /// <summary>
        /// Marks the document valid ("S") only when every criterion defined for the phase has a
        /// stored result in that phase and every one of those results is "S". Example: 3 criteria
        /// with 3 results, 2 of them "S", give "N"; 3 criteria with only 2 results give "N" at
        /// once. With no criteria at all both counts are 0, so the document is marked "S".
        /// </summary>
        private void ConfirmarDocumentoEsValido(decimal codBono, decimal codTipoDocumento, decimal fase)
        {
            List<CriterioDocBono_MPE> CriterioLista = _bonoPensionalBD.SeleccionarCriteriosDocumento(codBono, codTipoDocumento, fase);
            List<decimal> CriterioListaId = CriterioLista.Select(x => x.CODCRITERIODOCUMENTO).ToList();

            List<BonoDocCriterio_MPE> bonoDocCriterioLista = _bonoPensionalBD.SeleccionarBonoDocumentoCriterio(codBono, codTipoDocumento, CriterioListaId);
            // Stored results may span several phases, so only those of the requested phase are
            // counted.
            List<BonoDocCriterio_MPE> bonoDocCriterioListaXfase = bonoDocCriterioLista.Where(x => x.FASE == fase).ToList();

            int criterioCnt = CriterioListaId.Count();
            int bonoDocCnt = bonoDocCriterioListaXfase.Count();


            if (criterioCnt == bonoDocCnt)
            {
                int criterioCumpleCnt = bonoDocCriterioListaXfase.Count(x => x.CUMPLE == "S");
                string esValido = bonoDocCnt == criterioCumpleCnt ? "S" : "N";

                _bonoPensionalBD.ActualizarDocumentoEsValido(codBono, codTipoDocumento, esValido);
            }
            else
            {
                _bonoPensionalBD.ActualizarDocumentoEsValido(codBono, codTipoDocumento, "N");
            }
        }

        #endregion Documentos

        #region Liquidacion

        /// <summary>
        /// Attaches the planta salary periods of the 24-month window that ObtenerBasicoPromedio
        /// builds; only its period list is kept. FechaCorteSalario must be set, or .Value throws.
        /// </summary>
        public LiquidacionBono_M CargarLiquidacionBono(decimal codPrestacion)
        {
            var liquidacion = _bonoPensionalBD.CargarLiquidacionBono(codPrestacion);

            var basicoPromedio = ObtenerBasicoPromedio(liquidacion.Bono.CodEmpleado, liquidacion.CalculoBono.FechaCorteSalario.Value);
            liquidacion.LiqVinculacionDetLista = basicoPromedio.Item2?.ToList();

            return liquidacion;
        }

        /// <summary>
        /// Returns the basico of the latest-starting planta period in a 24-month window, together
        /// with all planta periods overlapping that window. Throws ApplicationException naming the
        /// range when no planta period overlaps it.
        /// </summary>
        public Tuple<decimal, IEnumerable<LiqVinculacionPreDet>> ObtenerBasicoPromedio(decimal codEmpleado, DateTime fechaCorte)
        {
            decimal basico = default;
            IEnumerable<LiqVinculacionPreDet> liqVinculacionPreLista;

            var historiaLabLista = SeleccionarHistoriaLaboral(codEmpleado);
            var meses = 24;
            // Open periods run to fechaCorte, so the window ends at fechaCorte when any period is
            // open or none has an end, and otherwise at the latest closed end.
            var fechaFin = historiaLabLista.Any(x => x.FECHAFIN == null) ? fechaCorte : historiaLabLista.Max(x => x.FECHAFIN) ?? fechaCorte;
            // Example: a fechaFin on the 30th of a month gives a start on the 1st of the next
            // month, 24 months earlier.
            var fechaIni = fechaFin.AddMonths(meses * -1).AddDays(1);

            if (historiaLabLista == null || !historiaLabLista.Any(x => x.ESNOVEDADVINCULACION == "N"
                                                        && x.FECHAINI <= fechaFin && (x.FECHAFIN == null || x.FECHAFIN >= fechaIni)))
                throw new ApplicationException($"No fue posible cargar la información de planta en el rango de fechas "
                                    + $"del {fechaIni.ToShortDateString()} al {fechaFin.ToShortDateString()}");

            //se obtiene los ultimos registros de planta
            historiaLabLista = historiaLabLista.Where(x => x.ESNOVEDADVINCULACION == "N"
                                && x.FECHAINI <= fechaFin && (x.FECHAFIN == null || x.FECHAFIN >= fechaIni))
                                .OrderBy(x => x.FECHAINI)
                                .ToList();

            // Open periods get fechaCorte as their end in the returned detail.
            var liqVinculacionLista = historiaLabLista.Select(x => new LiqVinculacionPreDet
            {
                FECHAINI = x.FECHAINI,
                FECHAFIN = x.FECHAFIN.GetValueOrDefault(fechaCorte),
                BASICO = x.BASICO,
                BASICOENCARGO = x.BASICOENCARGO
            }).ToList();

            // The returned basico comes from the row with the latest FECHAINI.
            var maxBasico = liqVinculacionLista.OrderBy(x => x.FECHAINI).LastOrDefault().BASICO;
            var promedioBasico = liqVinculacionLista.Average(x => x.BASICO);
            basico = maxBasico;
            liqVinculacionPreLista = liqVinculacionLista;

            return new Tuple<decimal, IEnumerable<LiqVinculacionPreDet>>(basico, liqVinculacionPreLista);

        }
        public List<HistoriaLabConsolidada_MPP> SeleccionarHistoriaLaboral(decimal codEmpleado)
            => _prestacionEconomicaBD.SeleccionarListaXEmpleado(codEmpleado);
        #endregion

        #region HistoriaSalConsolidada
        /// <summary>
        /// Loads the request's employee and builds monthly salary lines from rows of TIPO "L" only.
        /// With no such rows the view model is returned with its lists untouched.
        /// </summary>
        public async Task<HistoriaSalConsolidadaViewModel> ObtenerModeloHistoriaSalConsolidadaViewModel(decimal codPrestacion)
        {
            var prestacion = await _bonoPensionalBD.CargarSolicitudBono(codPrestacion);
            var historiaSalConsolidadaViewModel = new HistoriaSalConsolidadaViewModel();

            var lista = await SeleccionarListaXEmpleadoSal(prestacion.Bono.CodEmpleado);

            if (lista.Any(x => x.TIPO == "L"))
            {
                var entidades = await SeleccionarEntidadListaAsync();
                var estados = await SeleccionarEstadoHistoriaSal();

                // Rows are grouped by entity, year and month of FECHAFIN, and concept, and their
                // values are summed. The code and state come from the first row of each group,
                // which has the lowest CODHISTORIASALCONSOLIDADA because the ordering runs before
                // grouping. Example: two rows for one concept ending in the same month, worth 100
                // and 50, become one line of 150.
                historiaSalConsolidadaViewModel.HistoriaSalarialLista = lista.OrderBy(x => x.CODHISTORIASALCONSOLIDADA)
                    .Where(x => x.TIPO == "L")
                    .GroupBy(x => new { x.CODENTIDAD, x.FECHAFIN.Year, x.FECHAFIN.Month, x.CODCONCEPTO })
                    .Select(x => new HistoriaSalConsolidada
                    {
                        CodHistoriaSalarial = x.Select(y => y.CODHISTORIASALCONSOLIDADA).FirstOrDefault(),
                        CodEntidad = x.Key.CODENTIDAD,
                        Periodo = x.Key.Year,
                        Entidad = entidades.FirstOrDefault(y => y.CODENTIDAD == x.Key.CODENTIDAD).NOMBRECORTE,
                        Mes = x.Key.Month,
                        FechaFin = x.Max(y => y.FECHAFIN),
                        FechaIni = x.Min(y => y.FECHAINI),
                        CodConcepto = x.Key.CODCONCEPTO,
                        Concepto = x.Max(y => y.CONCEPTO).ToUpperInvariant(),
                        Valor = x.Sum(y => y.VALOR),
                        TipoConcepto = x.Max(y => y.TIPOCONCEPTO),
                        Tipo = x.Max(y => y.TIPO),
                        CodEstadoHistoriaSal = x.Select(y => y.CODESTADOHISTORIASAL).FirstOrDefault(),
                        Estado = estados.FirstOrDefault(y => y.CODESTADOHISTORIASAL == x.Select(z => z.CODESTADOHISTORIASAL).FirstOrDefault())?.ESTADOHISTORIASAL
                    })
                    .OrderBy(x => x.CodEntidad)
                    .ThenBy(x => x.Periodo)
                    .ThenBy(x => x.Mes)
                    .ThenBy(x => x.FechaIni)
                    .ThenBy(x => x.CodConcepto)
                    .ToList();

                // Zero totals are dropped after summing, so a concept whose values cancel out
                // within a month disappears too.
                historiaSalConsolidadaViewModel.HistoriaSalarialLista = historiaSalConsolidadaViewModel.HistoriaSalarialLista.Where(x => x.Valor != Decimal.Zero).ToList();

                historiaSalConsolidadaViewModel.PeriodoLista = ObtenerPeriodoLista(historiaSalConsolidadaViewModel.HistoriaSalarialLista);
            }
            return historiaSalConsolidadaViewModel;
        }

        public async Task<List<HistoriaSalConsolidada_MPP>> SeleccionarListaXEmpleadoSal(decimal codEmpleado)
        {

            return await _bonoPensionalBD.SeleccionarListaXEmpleado(codEmpleado);

        }
        public async Task<List<EstadoHistoriaSal_MPP>> SeleccionarEstadoHistoriaSal()
        {

            return await _bonoPensionalBD.SeleccionarEstadoHistoriaSal();

        }

        /// <summary>
        /// Groups lines by year, then by month and entity, giving each month its earliest start and
        /// latest end. If two entities have lines in the same month, that month gets two entries.
        /// </summary>
        private List<PeriodoMes_M> ObtenerPeriodoLista(List<HistoriaSalConsolidada> historiaSalarialLista)
        {

            var periodoMesLista = new List<PeriodoMes_M>();

            periodoMesLista = historiaSalarialLista.GroupBy(x => x.Periodo).Select(x => new PeriodoMes_M
            {
                Periodo = x.Key,
                Meses = x.GroupBy(y => new { y.Mes, y.CodEntidad, y.Entidad }).Select(y => new Mes_M
                {
                    Mes = y.Key.Mes,
                    CodEntidad = y.Key.CodEntidad,
                    Entidad = y.Key.Entidad,
                    FechaIni = y.Min(z => z.FechaIni.Value),
                    FechaFin = y.Max(z => z.FechaFin.Value),
                }).ToList()
            }).ToList();

            return periodoMesLista;
        }


        #endregion HistoriaSalConsolidada


    }
}
