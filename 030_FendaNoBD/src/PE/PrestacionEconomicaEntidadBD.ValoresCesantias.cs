/*
 * Builds one employee's severance value rows by period, flags the rows covered by a prescription,
 * and drops rows whose amounts are all zero. Payments of the prescribed employees are joined to
 * the prescription records to find the prescribed periods, and earlier periods are then added from
 * the earliest one. Value rows without a linkage number are either merged into a linked row for
 * the same key or given a linkage from the employment records. The rows are then joined to entity
 * names and the prescription set, interest is zeroed before the fund cut-off year, and the
 * passed-in value objects are changed in place.
 */
using System.Data.SqlClient;
using System.Linq;
using Dapper;
using System;
using System.Collections.Generic;
using System.Transactions;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.FM;

namespace FendaNo.BD.PE
{
    public partial class PrestacionEconomicaEntidadBD : BaseBD, IDisposable
    {
        /// <summary>
        /// Works only on the lists passed in, apart from reading Entidad_MH from _contexto and
        /// calling ObtenerAfiliacionFondo, which is waited on synchronously.
        /// </summary>
        public List<ValoresCesantias_M> SeleccionarValoresCesantiasLista(decimal codEmpleado, int periodo, List<EmpleadoPrescripcion_MPE> listPrescripciones, List<VinculacionIntCesantias> vinculaciones, List<PagoCesantia_MCL> pagosCesantia, List<ValoresCesantias_MPE> valoresCesantia)
        {
            List<decimal> empleados = listPrescripciones.Select(x => x.CODEMPLEADO).ToList();

            // Keeps only payments with value type 1 and state 2 whose employee appears in some
            // prescription record.
            var cesantiasPrescritas = pagosCesantia
                .Where(x => empleados.Contains(x.CODEMPLEADO) && x.CODTIPOVALORCESANTIA == 1 && x.CODESTADOPAGOCESANTIA == 2)
                .ToList();

            // Matches on employee, linkage and entity. A payment period counts when it is no later
            // than the prescription's cut-off year and the prescription year is no later than
            // periodo. For example, cut-off 2015, prescription 2019 and periodo 2020 keep payments
            // of 2015 and earlier. Grouping collapses repeats when several prescription records
            // match.
            var prescripciones =
                (from ep in listPrescripciones
                 join pc in cesantiasPrescritas on
                     new { ep.CODEMPLEADO, ep.NUMVINCULACION, ep.CODENTIDAD }
                     equals new { pc.CODEMPLEADO, pc.NUMVINCULACION, pc.CODENTIDAD }
                 select new { ep, pc })
                     .Where(a => a.pc.PERIODO <= a.ep.FECHACORTE.Year && a.ep.FECHAPRESCRIPCION.Year <= periodo)
                     .GroupBy(a => new { a.pc.CODEMPLEADO, a.pc.CODENTIDAD, a.pc.PERIODO, a.pc.NUMVINCULACION })
                     .Select(gr =>
                         new PrescripcionesItem
                         {
                             CODEMPLEADO = gr.Key.CODEMPLEADO,
                             CODENTIDAD = gr.Key.CODENTIDAD,
                             PERIODO = gr.Key.PERIODO,
                             NUMVINCULACION = gr.Key.NUMVINCULACION,
                         }
                     ).ToList();

            if (prescripciones.Any())
            {
                // OrderBy is stable, so among equal periods the first item in list order wins.
                var primeraPrescripcion = prescripciones.OrderBy(x => x.PERIODO).FirstOrDefault();

                // No employee filter is applied here, so payments of every prescribed employee at
                // or before that period and linkage number are added.
                var prescripcionesFalta = cesantiasPrescritas.Where(pc => pc.PERIODO <= primeraPrescripcion.PERIODO && pc.NUMVINCULACION <= primeraPrescripcion.NUMVINCULACION)
                    .GroupBy(pc => new { pc.CODEMPLEADO, pc.CODENTIDAD, pc.PERIODO, pc.NUMVINCULACION })
                    .Select(gr => new PrescripcionesItem
                    {
                        CODEMPLEADO = gr.Key.CODEMPLEADO,
                        CODENTIDAD = gr.Key.CODENTIDAD,
                        PERIODO = gr.Key.PERIODO,
                        NUMVINCULACION = gr.Key.NUMVINCULACION,
                    }).ToList();

                prescripciones.AddRange(prescripcionesFalta);
            }

            // Removes the duplicates the AddRange above can create, keeping the first of each key.
            prescripciones = prescripciones.GroupBy(x => new { x.NUMVINCULACION, x.CODENTIDAD, x.CODEMPLEADO, x.PERIODO }).Select(g => g.First()).ToList();

            var valoresCesantia2 = valoresCesantia.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
            // The loop walks this separate list, so removing items from valoresCesantia2 inside it
            // does not disturb the enumeration.
            var valoresCesantia3 = valoresCesantia2.Where(x => !x.NUMVINCULACION.HasValue).ToList();

            foreach (var item in valoresCesantia3)
            {
                var encontrado = valoresCesantia2.FirstOrDefault(x => x.CODEMPLEADO == item.CODEMPLEADO && x.CODENTIDAD == item.CODENTIDAD && x.PERIODO == item.PERIODO && x.NUMVINCULACION != null);

                if (encontrado != null)
                {
                    // The unlinked amounts are folded into the linked row and the unlinked row is
                    // then removed, so the values are counted only once.
                    encontrado.VALORCESANTIAS = encontrado.VALORCESANTIAS + item.VALORCESANTIAS;
                    encontrado.VALORINTERESES = encontrado.VALORINTERESES + item.VALORINTERESES;
                    encontrado.VALORPRESTACIONESPAR = encontrado.VALORPRESTACIONESPAR + item.VALORPRESTACIONESPAR;
                    encontrado.VALORPRESTACIONESDEF = encontrado.VALORPRESTACIONESDEF + item.VALORPRESTACIONESDEF;

                    valoresCesantia2.Remove(item);
                }
                else
                {
                    // Picks the first employment that covers the period, with entry year at or
                    // before it and no retirement or a retirement year at or after it.
                    var vinculacion = vinculaciones.FirstOrDefault(x => x.CodEmpleado == item.CODEMPLEADO && x.CodEntidad == item.CODENTIDAD && x.FechaIngresoEmpresa.Year <= item.PERIODO && (x.FechaRetiro == null || x.FechaRetiro.Value.Year >= item.PERIODO));
                    if (vinculacion != null)
                    {
                        // Both sides of the linkage comparison are null here, so this returns the
                        // first unlinked row with the same key, normally item itself, and assigns
                        // it the found linkage.
                        var vinculacionEncontrar =
                            valoresCesantia2.FirstOrDefault(x => x.CODEMPLEADO == item.CODEMPLEADO && x.CODENTIDAD == item.CODENTIDAD && x.PERIODO == item.PERIODO && x.NUMVINCULACION == item.NUMVINCULACION);
                        vinculacionEncontrar.NUMVINCULACION = vinculacion.NumVinculacion;
                    }
                }
            }

            var entidades = _contexto.Entidad_MH.ToList();

            // The inner join drops rows whose entity is missing from Entidad_MH. The left join
            // leaves qp null for rows that are not prescribed.
            List<ValoresCesantias_M> valoresCesantias = (from vc in valoresCesantia2
                                                             join e in entidades on vc.CODENTIDAD equals e.CODENTIDAD
                                                             join qp in prescripciones on
                                                                 new { vc.CODEMPLEADO, vc.CODENTIDAD, vc.PERIODO, vc.NUMVINCULACION }
                                                                 equals new { qp.CODEMPLEADO, qp.CODENTIDAD, qp.PERIODO, qp.NUMVINCULACION }
                                                             into qp2
                                                             from qp in qp2.DefaultIfEmpty()
                                                             where vc.CODEMPLEADO == codEmpleado
                                                             orderby vc.PERIODO, vc.CODENTIDAD
                                                             select new
                                                             {
                                                                 vc,
                                                                 qp,
                                                                 e
                                                             })
                .Select(a => new ValoresCesantias_M
                {
                    ValoresCesantias = a.vc,
                    Entidad = a.e.ENTIDAD,
                    Prescribe = a.qp != null && a.qp.CODEMPLEADO > 0
                })
                .ToList();

            var afiliacion = ObtenerAfiliacionFondo(codEmpleado).Result;
            if (afiliacion != null)
            {
                // Prefers the benefit cut-off year and falls back to the affiliation year. With
                // 2010, periods up to 2009 lose their interest and 2010 keeps it.
                var fechaCorte = afiliacion.FECHACORTEPRESTACION != null ? afiliacion.FECHACORTEPRESTACION.GetValueOrDefault().Year : afiliacion.FECHAAFILIACION.Year;

                valoresCesantias.Where(q => q.ValoresCesantias.PERIODO < fechaCorte)
                    .ToList()
                    .ForEach(item => { item.ValoresCesantias.VALORINTERESES = 0; });
            }

            // Also drops rows whose only nonzero amount was interest that was just zeroed.
            // Ordering by period and then linkage replaces the earlier period-and-entity order.
            valoresCesantias = valoresCesantias.Where(x => x.ValoresCesantias.VALORCESANTIAS != 0 || x.ValoresCesantias.VALORINTERESES != 0 || x.ValoresCesantias.VALORPRESTACIONESPAR != 0 || x.ValoresCesantias.VALORPRESTACIONESDEF != 0)
                   .OrderBy(x => x.ValoresCesantias.PERIODO).ThenBy(x => x.ValoresCesantias.NUMVINCULACION).ToList();

            return valoresCesantias;
        }
    }
}
