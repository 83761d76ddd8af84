/*
 * Builds the view data used when validating certification information: consolidated salary history
 * grouped by entity, month and concept, an index of periods and months over that history, an audit
 * log of salary changes, and a filtered consolidated labor history. The salary method loads raw
 * rows through HistoriaSalConsolidadaPrc. It can trim older months using a cutoff date computed
 * from "DIASL" rows, then groups and sums the values, drops zero totals and derives the period
 * index from what remains. Entity short names and state names are looked up in lists loaded once
 * per call. Each public method creates and disposes its own helper process bound to the shared
 * Motor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.PP.Modelo;
using Newtonsoft.Json;
using EVROLIN.HG.Comun;
using EvbeLio.PP.BD;
using HistoriaSalConsolidada = FendaNo.Modelo.PE.HistoriaSalConsolidada;
using PeriodoMes_M = FendaNo.Modelo.PE.PeriodoMes_M;
using HistoriaLabConsolidada = FendaNo.Modelo.PP.TO.HistoriaLabConsolidada_TO;
using Mes_M = FendaNo.Modelo.PE.Mes_M;

namespace EvbeLio.PP.Proceso
{
    public partial class ValidacionInformacionCertificacionPrc:EVROLIN.HG.Proceso.BasePrc
    {
        public HistoriaSalConsolidadaViewModel ObtenerModeloHistoriaSalConsolidadaViewModel(decimal codEmpleado, decimal? cantidadPeriodosAtras = null, decimal? codCertificacion = null)
        {
            using (HistoriaSalConsolidadaPrc historiaSalConsolidadaPrc = new HistoriaSalConsolidadaPrc(Motor))
            {
                HistoriaSalConsolidadaViewModel response = new HistoriaSalConsolidadaViewModel();

                List<HistoriaSalConsolidada_MPP> historiaSalarialLista = historiaSalConsolidadaPrc.SeleccionarListaXEmpleado(codEmpleado);
                List<AuditoriaHistorialSalarial> historiaSalarialListaLog = new List<AuditoriaHistorialSalarial>();

                // Entities, states, grouped history, period index, concepts and PermisoEliminar
                // are filled only when at least one row has TIPO "L". Otherwise the response keeps
                // its defaults, apart from the log.
                if (historiaSalarialLista.Any(x => x.TIPO == "L"))
                {
                    List<Entidad_MH> entidades = _procesoCertificacionPrc.CargarEntidades();

                    response.CodEntidadActual = entidades.Where(x => x.CODCONEXION == Motor.Certificado.Entidad).Select(x => x.CODENTIDAD).FirstOrDefault();

                    List<EstadoHistoriaSal_MPP> estados = historiaSalConsolidadaPrc.SeleccionarEstadoLista();

                    DateTime? fechaAtras = null;
                    // Without cantidadPeriodosAtras, fechaAtras stays null and every "L" row
                    // passes the filter, so estadosValidos matters only once a cutoff exists. In
                    // that case the valid state codes come from the comma-separated setting
                    // PPCER_HABPERESTVAL, which defaults to "0".
                    List<string> estadosValidos = new List<string>() { "0" };
                    if (cantidadPeriodosAtras != null)
                    {
                        estadosValidos = Motor.LeerConfiguracion2("PPCER_HABPERESTVAL", "0").Split(',').ToList();
                        fechaAtras = ObtenerFechaCantidadPeriodosAtras(historiaSalarialLista, Convert.ToInt32(cantidadPeriodosAtras.Value));
                    }

                    // A row older than the cutoff is still kept if its state code is in
                    // estadosValidos. Groups share entity, FECHAFIN year and month, and concept.
                    // Code, state and modification date come from the group's first row, which
                    // after the initial ordering has the lowest CODHISTORIASALCONSOLIDADA.
                    // EstadoTiempo uses the earliest FECHACREACION through .Value, so a group
                    // where every FECHACREACION is null throws.
                    response.HistoriaSalarialLista = historiaSalarialLista
                        .OrderBy(x => x.CODHISTORIASALCONSOLIDADA)
                        .Where(x => x.TIPO == "L" && (fechaAtras == null || x.FECHAFIN >= fechaAtras || estadosValidos.Contains(x.CODESTADOHISTORIASAL.ToString())))
                        .GroupBy(x => new { x.CODENTIDAD, x.FECHAFIN.Year, x.FECHAFIN.Month, x.CODCONCEPTO })
                        .Select(x => new HistoriaSalConsolidada()
                        {
                            CodHistoriaSalarial = x.Select(y => y.CODHISTORIASALCONSOLIDADA).FirstOrDefault(),
                            CodEntidad = x.Key.CODENTIDAD,
                            Periodo = x.Key.Year,
                            Entidad = entidades.FirstOrDefault(y => y.CODENTIDAD == x.Key.CODENTIDAD)?.NOMBRECORTE,
                            Mes = x.Key.Month,
                            FechaFin = x.Max(y => y.FECHAFIN),
                            FechaIni = x.Min(y => y.FECHAINI),
                            CodConcepto = x.Key.CODCONCEPTO,
                            Concepto = x.Max(y => y.CONCEPTO).ToUpperInvariant(),
                            Valor = x.Sum(y => y.VALOR),
                            TipoConcepto = x.Max(y => y.TIPOCONCEPTO),
                            Tipo = x.Max(y => y.TIPO),
                            CodEstadoHistoriaSal = x.Select(y => y.CODESTADOHISTORIASAL).FirstOrDefault(),
                            Estado = estados.FirstOrDefault(y => y.CODESTADOHISTORIASAL == x.Select(z => z.CODESTADOHISTORIASAL).FirstOrDefault())?.ESTADOHISTORIASAL,
                            EstadoTiempo = _certificacionPrc.CertificacionEstado(1, x.Min(y => y.FECHACREACION.Value)),
                            FechaModificacion = x.Select(y => y.FECHAMODIFICACION).FirstOrDefault()
                        })
                        .OrderBy(x => x.CodEntidad)
                        .ThenBy(x => x.Periodo)
                        .ThenBy(x => x.Mes)
                        .ThenBy(x => x.FechaIni)
                        .ThenBy(x => x.CodConcepto)
                        .ToList();
                    // Zero totals are removed after grouping. For example, two March rows for the
                    // same entity and concept with VALOR 100 and -100 form one group with Valor 0,
                    // and that group disappears here.
                    response.HistoriaSalarialLista = response.HistoriaSalarialLista.Where(x => x.Valor != 0).ToList();

                    // The index is built from the filtered list, so months whose concepts all
                    // summed to zero get no entry.
                    response.PeriodoLista = ObtenerPeriodoLista(response.HistoriaSalarialLista);

                    try
                    {
                        // If reading the concepts fails, the error is swallowed and the view gets
                        // an empty list instead.
                        response.Conceptos = Motor.LeerConceptos();
                    }
                    catch (Exception)
                    {
                        response.Conceptos = new List<ConceptoTpeModel>();
                    }

                    // Deletion is allowed unless PERELICONCERT is configured to something other
                    // than "S".
                    response.PermisoEliminar = Motor.LeerConfiguracion2("PERELICONCERT", "S") == "S";

                }

                // The log is loaded whenever a certification code is given, independently of
                // whether any "L" rows exist.
                if (codCertificacion != null)
                {
                    historiaSalarialListaLog = historiaSalConsolidadaPrc.seleccionarListaLog(codCertificacion.Value);
                    historiaSalarialListaLog.ForEach(x => 
                    { 
                        // Each log entry carries a JSON snapshot of a salary row. Invalid JSON
                        // makes JsonConvert throw out of the whole method.
                        x.HISTORIASALARIALMODEL = JsonConvert.DeserializeObject<EvbeLio.PP.Modelo.HistoriaSalConsolidada_MPP>(x.HISTORIASALARIAL);
                    });

                    response.HistoriaSalarialListaLog = historiaSalarialListaLog.OrderBy(x => x.FECHAHORA).ToList();
                }

                return response;
            }
        }

        /// <summary>
        /// Walks "DIASL" rows from newest to oldest FECHAFIN and adds up Fecha.DiferenciaDias for
        /// each until the total reaches cantidadPeriodosAtras times 360. It returns the first day
        /// of the month of the last row visited. For example, if the three newest rows together
        /// reach the target, the cutoff is the start of the third row's FECHAFIN month. If the
        /// target is never reached, the oldest row sets the month.
        /// </summary>
        private DateTime? ObtenerFechaCantidadPeriodosAtras(List<HistoriaSalConsolidada_MPP> lista, int cantidadPeriodosAtras)
        {
            var consolidadProceso = lista.Where(x => x.TIPO == "L" && x.CODCONCEPTO == "DIASL");

            // Without "DIASL" rows there is no cutoff, and the caller keeps every "L" row.
            if (consolidadProceso == null || !consolidadProceso.Any())
                return null;

            var diasTotal = cantidadPeriodosAtras *360;

            var totalFechas = 0;

            // This starting value is always overwritten, because at least one row is known to
            // exist here.
            DateTime fechaBuscada = DateTime.Now;

            foreach (var item in consolidadProceso.OrderByDescending(x => x.FECHAFIN))
            {
                fechaBuscada = item.FECHAFIN;
                totalFechas = totalFechas + Fecha.DiferenciaDias(item.FECHAINI, item.FECHAFIN);

                if(totalFechas >= diasTotal)
                    break;
            }

            return new DateTime(fechaBuscada.Year, fechaBuscada.Month, 1);
        }

        /// <summary>
        /// Groups by year, then within each year by month and entity together. A month shared by
        /// two entities therefore appears twice. The span of each entry takes the earliest FechaIni
        /// and latest FechaFin through .Value, so null dates throw.
        /// </summary>
        private List<PeriodoMes_M> ObtenerPeriodoLista(List<HistoriaSalConsolidada> historiaSalarialLista)
        {
            List<PeriodoMes_M> periodoLista = new List<PeriodoMes_M>();

            periodoLista = historiaSalarialLista
                .GroupBy(x => x.Periodo)
                .Select(x => new PeriodoMes_M()
                {
                    Periodo = x.Key,
                    Meses = x.GroupBy(y => new { y.Mes, y.CodEntidad, y.Entidad })
                            .Select(y => new Mes_M() { Mes = y.Key.Mes, CodEntidad = y.Key.CodEntidad, Entidad = y.Key.Entidad, FechaIni = y.Min(z => z.FechaIni.Value), FechaFin = y.Max(z => z.FechaFin.Value) })
                            .ToList()
                })
                .ToList();

            return periodoLista;
        }

        /// <summary>
        /// Keeps only rows whose ESNOVEDADVINCULACION is "N". The entity filter applies only when
        /// esSecretaria is true and codEntidadActual is nonzero. Dates are turned into
        /// culture-dependent short strings, and missing optional dates become empty strings.
        /// </summary>
        public List<HistoriaLabConsolidada> ObtenerModeloHistoriaLaboralConsolidadaViewModel(decimal codEmpleado, bool esSecretaria = false, decimal codEntidadActual = 0)
        {
            using (HistoriaLabConsolidadaPrc historiaLabConsolidadaPrc = new HistoriaLabConsolidadaPrc(Motor))
            {
                List<HistoriaLabConsolidada_MPP> historiaLaboralLista = historiaLabConsolidadaPrc.SeleccionarListaXEmpleado(codEmpleado);

                List<HistoriaLabConsolidada> lista = new List<HistoriaLabConsolidada>();

                // An empty history returns an empty list without loading entities or states.
                if (historiaLaboralLista.Count > 0)
                {
                    List<Entidad_MH> entidades = _procesoCertificacionPrc.CargarEntidades();
                    List<EstadoHistoriaLab_MPP> estados = historiaLabConsolidadaPrc.SeleccionarEstadoLista();

                    lista = historiaLaboralLista.Where(x => x.ESNOVEDADVINCULACION == "N" && (!esSecretaria || codEntidadActual == 0 || x.CODENTIDAD == codEntidadActual))
                        .OrderBy(x => x.FECHAINI)
                        .Select(x => new HistoriaLabConsolidada()
                        {
                            CodHistoriaLaboral = x.CODHISTORIALABCONSOLIDADA,
                            CodEntidad = x.CODENTIDAD,
                            Entidad = entidades.FirstOrDefault(y => y.CODENTIDAD == x.CODENTIDAD)?.NOMBRECORTE,
                            CodNovedad = x.CODNOVEDAD,
                            Novedad = x.NOVEDAD,
                            ActoAdministrativo = x.ACTOADMINISTRATIVO ?? "",
                            NumeroActoAdministrativo = x.NUMEROACTOADMINISTRATIVO ?? "",
                            FechaActoAdministrativo = x.FECHAACTOADMINISTRATIVO?.ToShortDateString() ?? "",
                            PosesionFecha = x.POSESIONFECHA?.ToShortDateString() ?? "",
                            FechaIni = x.FECHAINI.ToShortDateString() ?? "",
                            FechaFin = x.FECHAFIN?.ToShortDateString() ?? "",
                            CodEstadoHistoriaLab = x.CODESTADOHISTORIALAB,
                            Estado = estados.FirstOrDefault(y => y.CODESTADOHISTORIALAB == x.CODESTADOHISTORIALAB)?.ESTADOHISTORIALAB,
                            EstadoTiempo = _certificacionPrc.CertificacionEstado(1, x.FECHACREACION)
                        })
                        .ToList();

                }

                return lista;
            }

        }
    }
}
