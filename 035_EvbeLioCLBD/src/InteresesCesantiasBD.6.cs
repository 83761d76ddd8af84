/*
 * Reads ValoresCesantias_MPE, EmpleadoPrescripcion_MPE, PagoCesantia_MCL, PagoIndividual_MCL and
 * AsignadoIntCesantias_MFM rows through g_contextoRegDatos, using the entity SQL text from
 * General.Entidad<T>() as each query root. It then joins, groups and deduplicates the results in
 * memory with LINQ to Objects. Several methods split employee codes into batches of at most 2000
 * before building a Contains filter, and append each batch's rows to one list.
 * PE_TraerPeriodosCesFondosCorregidas and PE_TraerValoresCesantiasFondosCorregidas both treat a
 * null NUMVINCULACION as 1 before grouping, so period keys built by either use the same value.
 * IntCesXPortal_TraerPeriodosPrescripciones feeds its filtered prescriptions into
 * PE_TraerPeriodosPrescripciones, and both Conyugue methods pass their grouped joins through
 * INTCES_CON_EmpCorrigeDatosAuditLiq before the final projection.
 */
using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace EvbeLio.CL.BD
{
    public partial class InteresesCesantiasBD : BaseBD
    {
        // Trae los ultimos registros de la fecha de la prescripcion de cada empleado
        public List<AsignadoIntCesantias_MFM> TraerUltimoDiaAsignadoIntCesantias(DateTime? fecha = null)
        {
            // Returns one row per employee, the one with the latest FECHA. Without fecha it
            // considers every row of the entity; with fecha it considers only rows up to that day.
            List<AsignadoIntCesantias_MFM> ListaBD = null;

            if (fecha == null)
            {
                // No date given, so the whole entity is loaded with no WHERE clause.
                var queryLinq = g_contextoRegDatos.CreateQuery<AsignadoIntCesantias_MFM>($@"{General.Entidad<AsignadoIntCesantias_MFM>()}");
                ListaBD = queryLinq.ToList();
            }
            else
            {
                // The filter is inlined as a DATETIME literal at 00:00 of the given day, so only
                // its date part counts, and a row stamped later that same day (for example 14:30)
                // is left out.
                var queryLinq = g_contextoRegDatos.CreateQuery<AsignadoIntCesantias_MFM>($@"{General.Entidad<AsignadoIntCesantias_MFM>()} E WHERE E.FECHA <= DATETIME'{fecha.Value.ToString("yyyy-MM-dd 00:00")}'");
                ListaBD = queryLinq.ToList();
            }

            // The first GroupBy keeps one row per employee and date. After sorting newest first,
            // the second GroupBy keeps the first row of each employee, which is its latest. For
            // example, rows (7, Jan 5), (7, Mar 1) and (9, Feb 2) give (7, Mar 1) and (9, Feb 2).
            return ListaBD.GroupBy(x => new { x.CODEMPLEADO, x.FECHA }).Select(g => g.First()).OrderByDescending(x => x.FECHA).GroupBy(x => x.CODEMPLEADO).Select(g => g.First()).ToList();
        }

        // Trae los saldos de las cesantias de una prescripcion (o pago_cesantia)
        public List<ValoresCesantias_MPE> PE_TraerValoresCesantiasCertificadoInteres(List<EmpleadoPrescripcion_MPE> listaPrescs)
        {
            List<decimal> codEmpleados = listaPrescs.Select(x => x.CODEMPLEADO).ToList();
            List<ValoresCesantias_MPE> ListaBD = null;

            // The batch size is the code count, capped at 2000. For an empty list it is 0, the
            // loop never runs and the method returns null, not an empty list.
            int filtroEnLote = codEmpleados.Count <= 2000 ? codEmpleados.Count : 2000;

            for (int i = 0; i < codEmpleados.Count; i += filtroEnLote)
            {
                // fin is the count passed to GetRange, not an end index. For 4500 codes, i=0 and
                // i=2000 take 2000 each, and i=4000 takes min(2000, 500)=500.
                int fin = i + filtroEnLote <= codEmpleados.Count ? filtroEnLote : Math.Min(filtroEnLote, codEmpleados.Count - i);
                IEnumerable<decimal> filtroCE = codEmpleados.GetRange(i, fin);

                // Each batch runs its own query, so the Contains list sent to the database holds
                // at most 2000 codes.
                var fQueryLinq = g_contextoRegDatos.CreateQuery<ValoresCesantias_MPE>($@"{General.Entidad<ValoresCesantias_MPE>()}")
                                                   .Where(x => filtroCE.Contains(x.CODEMPLEADO));
                // The first batch starts the list; each later batch is concatenated into a newly
                // built list.
                ListaBD = ListaBD == null ? fQueryLinq.ToList() : ListaBD.Concat(fQueryLinq.ToList()).ToList();
            }

            return ListaBD;
        }
        // Trae los saldos de las cesantias
        public List<ValoresCesantias_MPE> PE_TraerValoresCesantiasCertificadoInteres(List<decimal> codEmplActivos)
        {
            // Same batching as the overload above, applied directly to the given codes; an empty
            // list again returns null.
            List<ValoresCesantias_MPE> ListaBD = null;

            int filtroEnLote = codEmplActivos.Count <= 2000 ? codEmplActivos.Count : 2000;

            for (int i = 0; i < codEmplActivos.Count; i += filtroEnLote)
            {
                int fin = i + filtroEnLote <= codEmplActivos.Count ? filtroEnLote : Math.Min(filtroEnLote, codEmplActivos.Count - i);
                IEnumerable<decimal> filtroCE = codEmplActivos.GetRange(i, fin);

                var fQueryLinq = g_contextoRegDatos.CreateQuery<ValoresCesantias_MPE>($@"{General.Entidad<ValoresCesantias_MPE>()}")
                                                   .Where(x => filtroCE.Contains(x.CODEMPLEADO));
                ListaBD = ListaBD == null ? fQueryLinq.ToList() : ListaBD.Concat(fQueryLinq.ToList()).ToList();
            }

            return ListaBD;
        }

        // Trae los periodos de las prescripciones y las consignaciones de la cesantia parcial (conyugal) de los empleados
        public List<PrescripcionesItem> PE_TraerPeriodosPrescripciones(List<EmpleadoPrescripcion_MPE> listaPrescs)
        {
            // Reads the prescriptions and PagoCesantia_MCL payments of the employees, keeps the
            // payments whose employee and NUMVINCULACION match a prescription, and turns them into
            // distinct period keys. Unlike the saldo methods above, an empty code list gives an
            // empty list here.
            List<decimal> codEmpleados = listaPrescs.Select(x => x.CODEMPLEADO).ToList();
            List<EmpleadoPrescripcion_MPE> ListaBD = new List<EmpleadoPrescripcion_MPE>();

            int filtroEnLote = codEmpleados.Count <= 2000 ? codEmpleados.Count : 2000;

            for (int i = 0; i < codEmpleados.Count; i += filtroEnLote)
            {
                int fin = i + filtroEnLote <= codEmpleados.Count ? filtroEnLote : Math.Min(filtroEnLote, codEmpleados.Count - i);
                IEnumerable<decimal> filtroCE = codEmpleados.GetRange(i, fin);

                var fQueryLinq = g_contextoRegDatos.CreateQuery<EmpleadoPrescripcion_MPE>($@"{General.Entidad<EmpleadoPrescripcion_MPE>()}")
                                                   .Where(x => filtroCE.Contains(x.CODEMPLEADO));
                ListaBD.AddRange(fQueryLinq.ToList());
            }

            List<PagoCesantia_MCL> ListaPagos = new List<PagoCesantia_MCL>();

            // Second batched pass over the same codes, using the same batch size as the first.
            for (int i = 0; i < codEmpleados.Count; i += filtroEnLote)
            {
                int fin = i + filtroEnLote <= codEmpleados.Count ? filtroEnLote : Math.Min(filtroEnLote, codEmpleados.Count - i);
                IEnumerable<decimal> filtroCE = codEmpleados.GetRange(i, fin);

                var fQueryLinq = g_contextoRegDatos.CreateQuery<PagoCesantia_MCL>($@"{General.Entidad<PagoCesantia_MCL>()}")
                                              .Where(x => filtroCE.Contains(x.CODEMPLEADO));
                ListaPagos.AddRange(fQueryLinq.ToList());
            }

            // Inner join: a payment appears once per matching prescription row, and these repeats
            // are collapsed by the grouping below.
            var resultadoJoin = ListaBD.Join(
                ListaPagos,
                ep => new { A = ep.CODEMPLEADO, B = ep.NUMVINCULACION },
                pc => new { A = pc.CODEMPLEADO, B = pc.NUMVINCULACION },
                (ep, pc) => new { ep, pc }
            );

            List<PrescripcionesItem> periodosCons = resultadoJoin.GroupBy(a => new { a.pc.CODEMPLEADO, a.pc.CODENTIDAD, a.pc.PERIODO, a.pc.NUMVINCULACION }, a => a.pc)
                                                                 .Select(gr => new PrescripcionesItem { CODEMPLEADO = gr.Key.CODEMPLEADO, CODENTIDAD = gr.Key.CODENTIDAD, PERIODO = gr.Key.PERIODO, NUMVINCULACION = gr.Key.NUMVINCULACION }).ToList();
            // periodos can repeat a value; it only feeds the Contains filter of the next query.
            List<decimal> periodos = periodosCons.Select(x => x.PERIODO).ToList();

            // This query is not batched. It reads every payment of the listed employees in any
            // found period, whatever its NUMVINCULACION, so a period found for one employee also
            // brings in another listed employee's payments in that period.
            var ListaBD_Con = g_contextoRegDatos.CreateQuery<PagoCesantia_MCL>($@"{General.Entidad<PagoCesantia_MCL>()}").Where(x => periodos.Contains(x.PERIODO) && codEmpleados.Contains(x.CODEMPLEADO)).ToList();

            periodosCons.AddRange(ListaBD_Con.GroupBy(pc => new { pc.CODEMPLEADO, pc.CODENTIDAD, pc.PERIODO, pc.NUMVINCULACION })
                                             .Select(gr => new PrescripcionesItem { CODEMPLEADO = gr.Key.CODEMPLEADO, CODENTIDAD = gr.Key.CODENTIDAD, PERIODO = gr.Key.PERIODO, NUMVINCULACION = gr.Key.NUMVINCULACION }));

            // The keys added just above repeat many found through the join, so a final GroupBy on
            // the four keys keeps one item each.
            return periodosCons.GroupBy(x => new { x.NUMVINCULACION, x.CODENTIDAD, x.CODEMPLEADO, x.PERIODO }).Select(g => g.First()).ToList();
        }
        // Trae los periodos de las cesantias de los fondos corregidas
        public List<PrescripcionesItem> PE_TraerPeriodosCesFondosCorregidas()
        {
            // Reads the whole ValoresCesantias_MPE entity with no employee filter and returns one
            // PrescripcionesItem per distinct employee, CODENTIDAD, PERIODO and NUMVINCULACION;
            // only these four fields are set.
            List<PrescripcionesItem> periodos = null;

            var fQueryLinq = g_contextoRegDatos.CreateQuery<ValoresCesantias_MPE>($@"{General.Entidad<ValoresCesantias_MPE>()}");
            List<ValoresCesantias_MPE> ListaBD = fQueryLinq.ToList();

            // Para empleados que no tengan registros de nov cesantia, puede llegar sin numVinculacion (cuando el modelo tiene el numVinculacion de default = null).
            ListaBD.Where(x => !x.NUMVINCULACION.HasValue).ToList().AsParallel().ForAll(x => x.NUMVINCULACION = 1);
            // The rows were changed in place, so entries without NUMVINCULACION are grouped under
            // 1 and merge with real vinculación 1 rows of the same key.
            periodos = ListaBD.GroupBy(x => new { x.CODEMPLEADO, x.CODENTIDAD, x.PERIODO, x.NUMVINCULACION })
                                    .Select(gr => new PrescripcionesItem { CODEMPLEADO = gr.Key.CODEMPLEADO, CODENTIDAD = gr.Key.CODENTIDAD, PERIODO = gr.Key.PERIODO, NUMVINCULACION = gr.Key.NUMVINCULACION }).ToList();

            return periodos;
        }

        // Trae los saldos de las cesantias 
        public void PE_TraerValoresCesantiasFondosCorregidas(ref List<PrescripcionesItem> periodos, List<PrescripcionesItem> excepciones = null)
        {
            // Without excepciones, only periods with no SALDOFINAL yet are looked up. With
            // excepciones, every period not in that list is looked up, compared by the item type's
            // own equality.
            List<PrescripcionesItem> fPeriodos = excepciones == null ? periodos.ToList().Where(x => !x.SALDOFINAL.HasValue).ToList() : periodos.Except(excepciones).ToList();
            // Nothing to look up and nothing to merge leaves periodos untouched.
            if ((fPeriodos == null || fPeriodos.Count == 0) && excepciones == null)
                return;

            excepciones = excepciones == null ? new List<PrescripcionesItem>() : excepciones;
            // Codes repeat when one employee has several periods.
            List<decimal> codEmpleados = fPeriodos.Select(x => x.CODEMPLEADO).ToList();
            List<decimal> periodosFiltro = fPeriodos.Select(x => x.PERIODO).Distinct().ToList();

            List<ValoresCesantias_MPE> ListaBD = null;

            int filtroEnLote = codEmpleados.Count <= 2000 ? codEmpleados.Count : 2000;

            for (int i = 0; i < codEmpleados.Count; i += filtroEnLote)
            {
                int fin = i + filtroEnLote <= codEmpleados.Count ? filtroEnLote : Math.Min(filtroEnLote, codEmpleados.Count - i);
                IEnumerable<decimal> filtroCE = codEmpleados.GetRange(i, fin);

                var fQueryLinq = g_contextoRegDatos.CreateQuery<ValoresCesantias_MPE>($@"{General.Entidad<ValoresCesantias_MPE>()}").Where(x => filtroCE.Contains(x.CODEMPLEADO));
                ListaBD = ListaBD == null ? fQueryLinq.ToList() : ListaBD.Concat(fQueryLinq.ToList()).ToList();
            }

            // Reached with an empty fPeriodos when excepciones was given: no batch ran, so
            // periodos is left as it was.
            if (ListaBD == null)
                return;

            // Same null-to-1 rule as PE_TraerPeriodosCesFondosCorregidas, so these rows line up
            // with period keys built there.
            ListaBD.Where(x => !x.NUMVINCULACION.HasValue).ToList().AsParallel().ForAll(x => x.NUMVINCULACION = 1);

            // Keeps the first row per four-part key, so the join below gives at most one balance
            // row per period.
            List<ValoresCesantias_MPE> datos = ListaBD.GroupBy(x => new { x.CODEMPLEADO, x.CODENTIDAD, x.PERIODO, x.NUMVINCULACION })
                                                           .Select(g => g.First()).ToList();

            // Periods with no matching value row drop out here.
            var resultadoJoin = fPeriodos.Join(
                datos,
                ep => new { CODEMPLEADO = ep.CODEMPLEADO, CODENTIDAD = ep.CODENTIDAD, PERIODO = ep.PERIODO, NUMVINCULACION = ep.NUMVINCULACION },
                vc => new { CODEMPLEADO = vc.CODEMPLEADO, CODENTIDAD = vc.CODENTIDAD, PERIODO = vc.PERIODO, NUMVINCULACION = vc.NUMVINCULACION },
                (ep, vc) => new { qp = ep, vc }
            );

            // New items carry only the four keys and the four balances from ValoresCesantias_MPE;
            // other fields of the input period, such as SALDOFINAL, are not copied.
            List<PrescripcionesItem> resul = resultadoJoin.Select(a => new PrescripcionesItem { CODEMPLEADO = a.vc.CODEMPLEADO, CODENTIDAD = a.vc.CODENTIDAD, PERIODO = a.vc.PERIODO, NUMVINCULACION = a.vc.NUMVINCULACION, SALDOCESANT = a.vc.CESANTIAS, SALDOCESANT_COMPENSADA = a.vc.CESCOMPENSABLE, SALDOCESANT_NOCOMPENSADA = a.vc.CESNOCOMPENSABLE, SALDOCESANT_PARCIAL = a.vc.CESPARCIAL }).ToList();

            // excepciones may be the caller's own list, which then grows by these results.
            excepciones.AddRange(resul);
            // periodos is replaced, not updated: it ends up holding excepciones plus the looked-up
            // periods. When no excepciones were given, periods that already had SALDOFINAL or
            // found no match are no longer in it.
            periodos = excepciones.Distinct().ToList();
        }

        // Trae los saldos de las prescripciones
        public List<SaldoCesantiaItem> PE_TraerSaldosPrescripcion(List<EmpleadoPrescripcion_MPE> listaPrescs)
        {
            List<decimal> codEmpleados = listaPrescs.Select(x => x.CODEMPLEADO).ToList();
            // One unbatched query reads every balance row of the listed employees.
            var ListaBD = g_contextoRegDatos.CreateQuery<ValoresCesantias_MPE>($@"{General.Entidad<ValoresCesantias_MPE>()}").Where(x => codEmpleados.Contains(x.CODEMPLEADO)).ToList();

            // Pairs each prescription with the value rows whose PERIODO equals its
            // PERIODO_PRESCRIPCION, across all entities and vinculaciones of that employee.
            var resultadoJoin = listaPrescs.Join(
                ListaBD,
                ep => new { A = ep.CODEMPLEADO, B = ep.PERIODO_PRESCRIPCION },
                vc => new { A = vc.CODEMPLEADO, B = vc.PERIODO },
                (ep, vc) => new { ep, vc }
            );
            // Keys and dates come from the prescription; CODENTIDAD and the balances come from the
            // value row.
            List<PrescripcionesItem> datos = resultadoJoin.Select(a => new PrescripcionesItem { CODEMPLEADO = a.ep.CODEMPLEADO, CODENTIDAD = a.vc.CODENTIDAD, NUMVINCULACION = a.ep.NUMVINCULACION, PERIODO = a.ep.PERIODO_PRESCRIPCION, FECHAINI_REDENCION = a.ep.FECHAINI_REDENCION, FECHAFIN_REDENCION = a.ep.FECHAFIN_REDENCION, FECHAPRESCRIPCION = a.ep.FECHAPRESC_CESANTIAS, EMPL_PAGLIB = a.ep.EMPL_PAGLIB, SALDOCESANT = a.vc.CESANTIAS, SALDOCESANT_COMPENSADA = a.vc.CESCOMPENSABLE, SALDOCESANT_NOCOMPENSADA = a.vc.CESNOCOMPENSABLE, SALDOCESANT_PARCIAL = a.vc.CESPARCIAL }).ToList();

            // The grouping key holds the four balances but not the period. Two periods of one
            // employee, entity and vinculación with equal balances therefore collapse into one
            // item whose period and dates come from the first. Null balances become 0.
            return datos.GroupBy(srp => new { srp.CODEMPLEADO, srp.CODENTIDAD, srp.NUMVINCULACION, srp.SALDOCESANT, srp.SALDOCESANT_COMPENSADA, srp.SALDOCESANT_NOCOMPENSADA, srp.SALDOCESANT_PARCIAL }).Select(g => new SaldoCesantiaItem { CODEMPLEADO = g.Key.CODEMPLEADO, CODENTIDAD = (short)g.Key.CODENTIDAD, NUMVINCULACION = (short)g.Key.NUMVINCULACION, SALDOCESANT = g.Key.SALDOCESANT.GetValueOrDefault(), SALDOCESANT_COMPENSADA = g.Key.SALDOCESANT_COMPENSADA.GetValueOrDefault(), SALDOCESANT_NOCOMPENSADA = g.Key.SALDOCESANT_NOCOMPENSADA.GetValueOrDefault(), SALDOCESANT_CONYUGE = g.Key.SALDOCESANT_PARCIAL.GetValueOrDefault(), PERIODO_PRESCRIPCION = (decimal)g.First().PERIODO, FECHAINI_REDENCION = g.First().FECHAINI_REDENCION, FECHAFIN_REDENCION = g.First().FECHAFIN_REDENCION, FECHAPRESCRIPCION = g.First().FECHAPRESCRIPCION, EMPL_PAGLIB = g.First().EMPL_PAGLIB }).ToList();
        }
        // Trae los saldos de las cesantias corregidas de los fondos
        public List<SaldoCesantiaItem> PE_TraerSaldosPrescripcionCorregidas(List<PrescripcionesItem> periodos)
        {
            List<decimal> codEmpleados = periodos.Select(x => x.CODEMPLEADO).ToList();
            var ListaBD = g_contextoRegDatos.CreateQuery<ValoresCesantias_MPE>($@"{General.Entidad<ValoresCesantias_MPE>()}").Where(x => codEmpleados.Contains(x.CODEMPLEADO)).ToList();

            // Joins on all four keys, so a period only takes balances from the row of its own
            // entity and vinculación.
            var resultadoJoin = periodos.Join(
                ListaBD,
                ep => new { ep.CODEMPLEADO, ep.CODENTIDAD, ep.PERIODO, ep.NUMVINCULACION },
                vc => new { vc.CODEMPLEADO, vc.CODENTIDAD, vc.PERIODO, vc.NUMVINCULACION },
                (ep, vc) => new { qp = ep, vc }
            );
            List<PrescripcionesItem> datos = resultadoJoin.Select(a => new PrescripcionesItem { CODEMPLEADO = a.vc.CODEMPLEADO, CODENTIDAD = (short)a.vc.CODENTIDAD, NUMVINCULACION = (short)a.vc.NUMVINCULACION, PERIODO = a.qp.PERIODO, PERIODO_PARCIAL = null, SALDOCESANT = a.vc.CESANTIAS, SALDOCESANT_COMPENSADA = a.vc.CESCOMPENSABLE, SALDOCESANT_NOCOMPENSADA = a.vc.CESNOCOMPENSABLE, SALDOCESANT_PARCIAL = a.vc.CESPARCIAL, FONDO_PENSIONES = a.vc.CODENTFONPENS }).ToList();

            // Same collapsing by balances as PE_TraerSaldosPrescripcion; the period comes from the
            // first item of each group.
            return datos.GroupBy(srp => new { srp.CODEMPLEADO, srp.CODENTIDAD, srp.NUMVINCULACION, srp.SALDOCESANT, srp.SALDOCESANT_COMPENSADA, srp.SALDOCESANT_NOCOMPENSADA, srp.SALDOCESANT_PARCIAL })
                        .Select(g => new SaldoCesantiaItem { CODEMPLEADO = g.Key.CODEMPLEADO, CODENTIDAD = (short)g.Key.CODENTIDAD, NUMVINCULACION = (short)g.Key.NUMVINCULACION, SALDOCESANT = g.Key.SALDOCESANT.GetValueOrDefault(), SALDOCESANT_COMPENSADA = g.Key.SALDOCESANT_COMPENSADA.GetValueOrDefault(), SALDOCESANT_NOCOMPENSADA = g.Key.SALDOCESANT_NOCOMPENSADA.GetValueOrDefault(), SALDOCESANT_CONYUGE = g.Key.SALDOCESANT_PARCIAL.GetValueOrDefault(), PERIODO_PRESCRIPCION = (decimal)g.First().PERIODO, INTERESES_CESANTIA_MESES = g.First().INTERESES_CESANTIA_MESES }).ToList();
        }

        // Trae los candidatos que tuvieron cesantias parciales en la matriz Conyugue (Datos tipo consignacion)
        public List<Candidato_M> PE_TraerCandidatosCesantParcConyugue(IEnumerable<SaldoCesantiaItem> pagos)
        {
            // ToList fixes the codes once, so both queries below use the same list.
            IEnumerable<decimal> codEmpleados = pagos.Select(x => x.CODEMPLEADO).ToList();
            var queryLinq = g_contextoRegDatos.CreateQuery<Candidato_M>($@"{General.Entidad<Candidato_M>()}").Where(x => codEmpleados.Contains(x.CODEMPLEADO)).ToList();

            // Only PagoIndividual_MCL rows with TIPOFONDO CESPENYPE are read.
            List<PagoIndividual_MCL> ListaBD = g_contextoRegDatos.CreateQuery<PagoIndividual_MCL>($@"{General.Entidad<PagoIndividual_MCL>()}").Where(x => codEmpleados.Contains(x.CODEMPLEADO) && x.TIPOFONDO == TipoFondoCe.CESPENYPE).ToList();
            // FECHA is overwritten in memory with F_VIGENCIA, so the latest-date pick below orders
            // by F_VIGENCIA.
            ListaBD.AsParallel().ForAll(x => x.FECHA = x.F_VIGENCIA);

            // Matches each balance item with that employee's payments whose PERIODO equals its
            // PERIODO_PRESCRIPCION, then gathers the distinct items and payments per employee.
            var resulJoin = pagos.Join(ListaBD,
                em => new { em.CODEMPLEADO, em.PERIODO_PRESCRIPCION },
                pc => new { pc.CODEMPLEADO, PERIODO_PRESCRIPCION = pc.PERIODO },
                (em, pc) => new { em, pc })
                .GroupBy(x => x.em.CODEMPLEADO)
                .Select(x => new
                {
                    CODEMPLEADO = x.Key,
                    em = x.Select(p => p.em).Distinct(),
                    pc = x.Select(p => p.pc).Distinct()
                }).ToList();

            // The grouped result passes through INTCES_CON_EmpCorrigeDatosAuditLiq and is
            // projected back to the same three fields.
            var resulJoin1 = INTCES_CON_EmpCorrigeDatosAuditLiq(resulJoin)
                            .Select(x => new
                            {
                                x.CODEMPLEADO,
                                x.em,
                                x.pc
                            }).ToList();

            // Only the first entry of each employee is used. FECHA_CES_PARCIAL is its latest
            // payment FECHA, and PAGOCESANTIAS is the sum of VALOR, 0 when none is set. For
            // example, payments of 100 on Mar 1 and 50 on Jun 1 give Jun 1 and 150.
            return resulJoin1.GroupBy(g => g.CODEMPLEADO).Select(emp => new Candidato_M
            {
                CODEMPLEADO = emp.Key,
                FECHA_CES_PARCIAL = emp.First().pc.ToList().OrderByDescending(y => y.FECHA).First().FECHA,
                PAGOCESANTIAS = emp.First().pc.ToList().Sum(vc => vc.VALOR).GetValueOrDefault()
            }).ToList();
        }

        // Trae los saldos de las cesantias parciales que se usaron para consignar en fondos
        public List<SaldoCesantiaItem> PE_TraerCesantParcConyugue(IEnumerable<Candidato_M> cons, bool PagoIndividual = true)
        {
            // Starting from the candidates, reads their balance rows and CESPENYPE payments, then
            // sums the balances of the periods paid on each candidate's FECHA_CES_PARCIAL.
            List<decimal> codEmpleados = cons.Select(x => x.CODEMPLEADO).ToList();
            var ListaBD = g_contextoRegDatos.CreateQuery<ValoresCesantias_MPE>($@"{General.Entidad<ValoresCesantias_MPE>()}").Where(x => codEmpleados.Contains(x.CODEMPLEADO)).ToList();

            List<PagoIndividual_MCL> ListaBD_p = g_contextoRegDatos.CreateQuery<PagoIndividual_MCL>($@"{General.Entidad<PagoIndividual_MCL>()}").Where(x => codEmpleados.Contains(x.CODEMPLEADO) && x.TIPOFONDO == TipoFondoCe.CESPENYPE).ToList();
            // As above, FECHA takes F_VIGENCIA, so the date match below compares against
            // F_VIGENCIA.
            ListaBD_p.AsParallel().ForAll(x => x.FECHA = x.F_VIGENCIA);

            // The first join compares only date parts, so a payment on the same day as
            // FECHA_CES_PARCIAL matches whatever its time. The second join adds the balance rows
            // of each matched payment's period.
            var resulJoin = cons.Join(ListaBD_p,
                                      em => new { em.CODEMPLEADO, DATE = em.FECHA_CES_PARCIAL.Date },
                                      pc => new { pc.CODEMPLEADO, DATE = pc.FECHA.Date },
                                      (em, pc) => new { em, pc })
                                .Join(ListaBD,
                                      em => new { em.pc.CODEMPLEADO, em.pc.PERIODO },
                                      vc => new { vc.CODEMPLEADO, vc.PERIODO },
                                      (items, vc) => new { em = items.em, pc = items.pc, vc = vc })
                                .GroupBy(x => x.em.CODEMPLEADO)
                                .Select(x => new
                                {
                                    CODEMPLEADO = x.Key,
                                    em = x.Select(p => p.em).Distinct(),
                                    pc = x.Select(p => p.pc).Distinct(),
                                    vc = x.Select(p => p.vc).Distinct()
                                }).ToList();

            // Same pass through INTCES_CON_EmpCorrigeDatosAuditLiq as in
            // PE_TraerCandidatosCesantParcConyugue, keeping the four fields.
            var resulJoin1 = INTCES_CON_EmpCorrigeDatosAuditLiq(resulJoin)
                            .Select(x => new
                            {
                                x.CODEMPLEADO,
                                x.em,
                                x.pc,
                                x.vc
                            }).ToList();

            // The key includes the vc sequence, compared by reference. Balances are summed over
            // the distinct value rows and then defaulted to 0. PERIODO_PRESCRIPCION is the sum of
            // the PERIODO values, which equals the period itself when one row matched.
            return resulJoin1.GroupBy(g => new { g.CODEMPLEADO, g.vc })
                        .Select(g => new SaldoCesantiaItem { CODEMPLEADO = g.Key.CODEMPLEADO, SALDOCESANT = g.Key.vc.Sum(x => x.CESANTIAS).GetValueOrDefault(), SALDOCESANT_COMPENSADA = g.Key.vc.Sum(x => x.CESCOMPENSABLE).GetValueOrDefault(), SALDOCESANT_NOCOMPENSADA = g.Key.vc.Sum(x => x.CESNOCOMPENSABLE).GetValueOrDefault(), SALDOCESANT_CONYUGE = g.Key.vc.Sum(x => x.CESPARCIAL).GetValueOrDefault(), PERIODO_PRESCRIPCION = g.Key.vc.Sum(x => x.PERIODO) }).ToList();
        }

        public List<ValoresCesantias_MPE> PE_TraerPeriodosCESCORREGIDAS(bool FrmPagosMasivos = true)
        {
            // Loads the whole entity, then keeps one row per employee, CODENTIDAD, PERIODO and
            // NUMVINCULACION for employees found in the codes returned by the active-entity
            // criterion.
            var queryLinq = g_contextoRegDatos.CreateQuery<ValoresCesantias_MPE>($@"{General.Entidad<ValoresCesantias_MPE>()}");
            List<ValoresCesantias_MPE> ListaBD = queryLinq.ToList();

            // Solo se requieren los que están vinculados (inactivos no deben aparecer) ni empleados que no existan en Humano.
            List<Entidad_MH> entidades = ListaBD.GroupBy(x => x.CODENTIDAD).Select(x => new Entidad_MH { CODIGO = x.Key }).ToList();
            Consulta query = new Consulta(forzarBase: true);
            // The criterion's DEFINICION is the numeric value of
            // EntidadHumano.EmpleadosxEntidadActiva written as text.
            List<CriteriosEntidad_MH> FORMULAS = new List<CriteriosEntidad_MH>() { new CriteriosEntidad_MH { DEFINICION = $@"{(int)EntidadHumano.EmpleadosxEntidadActiva}" } };
            // The returned codes are matched against CODEMPLEADO below, not against CODENTIDAD.
            List<decimal> entiActivas = query.ConsultarCodigosEntidades(FORMULAS, "", true);

            // Amounts come from the first row of each group; rows sharing a key with different
            // amounts are not added up.
            var resultadoJoin = ListaBD
                             .Join(entidades, p1 => p1.CODENTIDAD, p2 => p2.CODIGO, (p1, p2) => new { data = p1 })
                             .Where(p => entiActivas.Contains(p.data.CODEMPLEADO))
                             .GroupBy(x => new { x.data.CODEMPLEADO, x.data.CODENTIDAD, x.data.PERIODO, x.data.NUMVINCULACION })
                             .Select(x => new ValoresCesantias_MPE
                             {
                                 CODEMPLEADO = x.Key.CODEMPLEADO,
                                 CODENTIDAD = x.Key.CODENTIDAD,
                                 PERIODO = x.Key.PERIODO,
                                 NUMVINCULACION = x.Key.NUMVINCULACION,
                                 CESANTIAS = x.First().data.CESANTIAS,
                                 INTERESESCESANTIAS = x.First().data.INTERESESCESANTIAS,
                                 PAGOCESANTIAS = x.First().data.PAGOCESANTIAS,
                                 PAGOINTERESESCESANTIAS = x.First().data.PAGOINTERESESCESANTIAS
                             }).ToList();

            return resultadoJoin.Distinct().ToList();
        }

        // Filtros //
        // Filtra empleados segun si ya se les liquidoIntCesantias x el portal
        public List<PrescripcionesItem> IntCesXPortal_TraerPeriodosPrescripciones(DateTime fechaInicio, DateTime fechaFin, List<EmpleadoPrescripcion_MPE> listaPrescs, bool PagoCesantia = true)
        {
            List<EmpleadoPrescripcion_MPE> Prescripciones = new List<EmpleadoPrescripcion_MPE>();
            // Both date bounds are inclusive.
            List<EmpleadoPrescripcion_MPE> fPrescs = listaPrescs.Where(x => x.FECHAPRESC_CESANTIAS >= fechaInicio && x.FECHAPRESC_CESANTIAS <= fechaFin).ToList();

            // One period value per database, read from GeneralPE.PeriodoIntCesant, is handed to
            // the base-class lookup.
            Dictionary<BDEnum, decimal> periodosPorBD = new Dictionary<BDEnum, decimal>
            {
                { BDEnum.Prestaciones, GeneralPE.PeriodoIntCesant(BDEnum.Prestaciones) },
                { BDEnum.HistoricoRRHH, GeneralPE.PeriodoIntCesant(BDEnum.HistoricoRRHH) }
            };

            // Cast requires every element returned by TraerPeriodosPrescripciones to be an
            // EmpleadoPrescripcion_MPE.
            Prescripciones = PagoCesantia ? new BaseBD(BDEnum.Prestaciones).TraerPeriodosPrescripciones(periodosPorBD, fPrescs).Cast<EmpleadoPrescripcion_MPE>().ToList() : new BaseBD(BDEnum.Prestaciones).TraerPeriodosPrescripciones(periodosPorBD, fPrescs).Cast<EmpleadoPrescripcion_MPE>().ToList();

            // The prescriptions returned by the base lookup, not the raw date-filtered list,
            // decide which employees' periods are read.
            List<PrescripcionesItem> ListaBD = PE_TraerPeriodosPrescripciones(Prescripciones);

            return ListaBD;
        }
    }
}
