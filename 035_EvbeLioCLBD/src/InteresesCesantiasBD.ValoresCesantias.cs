/*
 * Builds an employee's list of severance-pay values per period, entity and employment link, each
 * tagged with its entity name and whether it is prescribed. Prescribed periods come from joining
 * prescriptions with paid payments, and are widened to earlier periods when any exist. The
 * employee's value rows are then deduplicated, rows without a link are merged into a linked twin
 * or given a link, and the rows are joined with entities and the prescribed keys. Interest is
 * zeroed before the fund cut-off year, and rows whose four main values are all zero are dropped.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvbeLio.CL.BD
{
    public partial class InteresesCesantiasBD : BaseBD
    {
        /// <summary>
        /// Traer los valores de cesantias de un empleado
        /// </summary>
        public List<ValoresCesantias_M> SeleccionarValoresCesantiasLista(decimal codEmpleado, int periodo, List<EmpleadoPrescripcion_MPE> listPrescripciones, List<VinculacionIntCesantias> vinculaciones, List<PagoCesantia_MCL> pagoCesantia, List<ValoresCesantias_MPE> valoresCesantias)
        {
            // With no prescriptions, only the requested employee's payments are considered, and
            // the join below yields nothing.
            var empleados = listPrescripciones.Select(x => x.CODEMPLEADO).ToList();
            if (!empleados.Any())
                empleados.Add(codEmpleado);

            // Keeps only payments whose value type is 1 and whose payment state is 2, for the
            // employees gathered above.
            List<PagoCesantia_MCL> listadoPagos = pagoCesantia.Where(x => empleados.Contains(x.CODEMPLEADO) && x.CODTIPOVALORCESANTIA == 1 && (x.CODESTADOPAGOCESANTIA == 2)).ToList();

            // A prescription and a payment match on employee, link and entity. The payment must be
            // no later than the prescription's cut-off year, and the prescription year must not
            // exceed the requested period.
            var valoresPrescripcion = listPrescripciones
                                            .Join(listadoPagos, ep => new { ep.CODEMPLEADO, ep.NUMVINCULACION, ep.CODENTIDAD }, pc => new { pc.CODEMPLEADO, pc.NUMVINCULACION, pc.CODENTIDAD }, (ep, pc) => new { ep, pc })
                                            .Where(a => a.pc.PERIODO <= a.ep.FECHACORTE.Year && a.ep.FECHAPRESCRIPCION.Year <= periodo)
                                            .GroupBy(a => new { a.pc.CODEMPLEADO, a.pc.CODENTIDAD, a.pc.PERIODO, a.pc.NUMVINCULACION }, a => a.pc)
                                            .Select(gr => new PrescripcionesItem
                                            {
                                                CODEMPLEADO = gr.Key.CODEMPLEADO,
                                                CODENTIDAD = gr.Key.CODENTIDAD,
                                                PERIODO = gr.Key.PERIODO,
                                                NUMVINCULACION = gr.Key.NUMVINCULACION
                                            });

            // Materialized so the list can be extended below.
            var prescripciones = valoresPrescripcion.ToList();

            if (prescripciones.Any()) // Si ya hay prescripciones se agregan los periodos anteriores a la primera
            {
                // Ordered by PERIODO only, so among equal periods the first in list order decides
                // the link limit used next.
                var primeraPrescripcion = prescripciones.OrderBy(x => x.PERIODO).FirstOrDefault();
                // Every paid payment up to the earliest prescribed period whose link number is at
                // most that one counts as prescribed, whatever its entity. For example, if the
                // earliest is period 2012 with link 2, payments from 2010 with links 1 or 2 are
                // added.
                var valoresPrescripcion1 = listadoPagos
                                            .Where(pc => pc.PERIODO <= primeraPrescripcion.PERIODO && pc.NUMVINCULACION <= primeraPrescripcion.NUMVINCULACION)
                                            .GroupBy(pc => new { pc.CODEMPLEADO, pc.CODENTIDAD, pc.PERIODO, pc.NUMVINCULACION })
                                            .Select(gr => new PrescripcionesItem
                                            {
                                                CODEMPLEADO = gr.Key.CODEMPLEADO,
                                                CODENTIDAD = gr.Key.CODENTIDAD,
                                                PERIODO = gr.Key.PERIODO,
                                                NUMVINCULACION = gr.Key.NUMVINCULACION
                                            });
                // These can repeat keys already present, which is why duplicates are removed next.
                prescripciones.AddRange(valoresPrescripcion1);
            }
            // Asegurar que no haya prescripciones repetidas
            prescripciones = prescripciones.GroupBy(x => new { x.NUMVINCULACION, x.CODENTIDAD, x.CODEMPLEADO, x.PERIODO }).Select(g => g.First()).ToList();

            // Only the requested employee's rows are kept, even when prescriptions cover other
            // employees.
            var valoresCesantias1 = valoresCesantias.Where(x => x.CODEMPLEADO == codEmpleado).ToList();

            // Agrupar por llave compuesta y tomar el primer elemento de cada grupo
            valoresCesantias1 = valoresCesantias1
                .GroupBy(x => new { x.CODEMPLEADO, x.CODENTIDAD, x.PERIODO, x.NUMVINCULACION })
                .Select(g => g.First())
                .ToList();

            // A separate list is taken so rows can be removed from the main list inside the loop
            // without breaking the enumeration.
            var valoresCesantiasSinVinc = valoresCesantias1.Where(x => !x.NUMVINCULACION.HasValue).ToList();

            // Sumar los valores con base en la misma llave y eliminar solo los sin vinculación que se usaron para sumar
            foreach (var item in valoresCesantiasSinVinc)
            {
                // Only a row that already has a link can absorb the unlinked row.
                var duplicado = valoresCesantias1.FirstOrDefault(x => x.CODEMPLEADO == item.CODEMPLEADO && x.CODENTIDAD == item.CODENTIDAD && x.PERIODO == item.PERIODO && x.NUMVINCULACION.HasValue);

                if (duplicado != null)
                {
                    // The rows are the caller's objects, so these sums also change the list passed
                    // in.
                    duplicado.VALORCESANTIAS += item.VALORCESANTIAS;
                    duplicado.VALORINTERESES += item.VALORINTERESES;
                    duplicado.VALORPRESTACIONESPAR += item.VALORPRESTACIONESPAR;
                    duplicado.VALORPRESTACIONESDEF += item.VALORPRESTACIONESDEF;
                    duplicado.VALORCESANTIASFNA += item.VALORCESANTIASFNA;
                    duplicado.VALORINTERESESFNA += item.VALORINTERESESFNA;
                    duplicado.VALORPRESTACIONESDEFFNA += item.VALORPRESTACIONESDEFFNA;
                    duplicado.VALORPRESTACIONESPARFNA += item.VALORPRESTACIONESPARFNA;

                    // The unlinked row disappears, which leaves a single row for that employee,
                    // entity and period.
                    valoresCesantias1.Remove(item); // Eliminar el elemento sin vinculación ya sumado
                }
                else
                {
                    // Buscar en vinculaciones el que se ajuste
                    var vinculacion = vinculaciones.FirstOrDefault(x => x.CodEmpleado == item.CODEMPLEADO && x.CodEntidad == item.CODENTIDAD && x.FechaIngresoEmpresa.Year <= item.PERIODO && (!x.FechaRetiro.HasValue || x.FechaRetiro.Value.Year >= item.PERIODO));
                    // When no link's year range covers the period, the row stays unlinked and can
                    // then match only unlinked prescription keys.
                    if (vinculacion != null)
                    {
                        // The keys are unique after the grouping above, so this finds the item
                        // itself (null equals null for nullable values) and assigns the first
                        // matching link number to it.
                        var valorCesantia = valoresCesantias1.FirstOrDefault(x => x.CODEMPLEADO == item.CODEMPLEADO && x.CODENTIDAD == item.CODENTIDAD && x.PERIODO == item.PERIODO && x.NUMVINCULACION == item.NUMVINCULACION);
                        valorCesantia.NUMVINCULACION = vinculacion.NumVinculacion;
                    }
                }
            }

            // Loads every entity into memory to join with the rows.
            var entidades = _contexto.Entidad_MH.ToList();
            // An inner join with entities drops rows with no matching entity. A left join with the
            // prescribed keys, which are unique per key, adds at most one match per row. Prescribe
            // is true only when a key matched.
            var valoresCesantias2 = valoresCesantias1
                .Join(entidades, vc => vc.CODENTIDAD, e => e.CODENTIDAD, (vc, e) => new { vc, e })
                .GroupJoin(
                    prescripciones,
                    a => new { a.vc.CODEMPLEADO, a.vc.CODENTIDAD, a.vc.PERIODO, a.vc.NUMVINCULACION },
                    qp => new { qp.CODEMPLEADO, qp.CODENTIDAD, qp.PERIODO, qp.NUMVINCULACION },
                    (a, qp2) => new { a, qp2 }
                )
                .SelectMany(a => a.qp2.DefaultIfEmpty(), (a, qp) => new { a, qp }) // LeftJoin en C#
                .Where(a => a.a.a.vc.CODEMPLEADO == codEmpleado)
                .OrderBy(a => a.a.a.vc.PERIODO)
                .ThenBy(a => a.a.a.vc.CODENTIDAD)
                .Select(a => new ValoresCesantias_M
                {
                    ValoresCesantias = a.a.a.vc,
                    Entidad = a.a.a.e.ENTIDAD,
                    Prescribe = a.qp == null ? false : a.qp.CODEMPLEADO > 0
                }).ToList();

            var vinculacionesIntCesantias = ObtenerAfiliacionFondo(codEmpleado);

            if (vinculacionesIntCesantias != null)
            {
                // The year of the prestaciones cut-off date is used, or the affiliation year when
                // that date is absent. For example, with a cut-off in 2015, the periods up to 2014
                // have their interest set to 0.
                var fechaCorte = (vinculacionesIntCesantias.FECHACORTEPRESTACION ?? vinculacionesIntCesantias.FECHAAFILIACION.Value).Year;
                var vcFiltrados = valoresCesantias2.Where(q => q.ValoresCesantias.PERIODO < fechaCorte).ToList();

                vcFiltrados.ForEach(item =>
                {
                    // This mutates the shared row objects, so the zero is visible both in the
                    // result and in the caller's input list.
                    item.ValoresCesantias.VALORINTERESES = 0;
                });
            }

            

            // The FNA amounts are ignored here, so a row with only FNA values is dropped. Rows are
            // reordered by period and then by link number.
            var valoresCesantias2Fil = valoresCesantias2.Where(x => x.ValoresCesantias.VALORCESANTIAS != 0 || x.ValoresCesantias.VALORINTERESES != 0 || x.ValoresCesantias.VALORPRESTACIONESPAR != 0 || x.ValoresCesantias.VALORPRESTACIONESDEF != 0).OrderBy(x => x.ValoresCesantias.PERIODO).ThenBy(x => x.ValoresCesantias.NUMVINCULACION).ToList();


            return valoresCesantias2Fil;
        }
    }
}
