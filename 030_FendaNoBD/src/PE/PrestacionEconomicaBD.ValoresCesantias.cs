/*
 * Builds the list of severance values (cesantías) for one employee, pairing each row with its
 * entity name and a flag for whether it prescribes. First it derives distinct keys (employee,
 * entity, period, vinculación) from qualifying payments that fall within prescriptions. It then
 * merges or links the employee's rows that have no NUMVINCULACION. Next it joins the rows to the
 * entities and left-joins them to the prescription keys. Finally it zeroes interest before the
 * fund cut-off year and drops rows whose four amounts are all zero.
 */
using Dapper;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;



namespace FendaNo.BD.PE
{
    /// <summary>
    /// Clase para encapsulación de los métodos del diccionario de datos para PRESTACIÓN ECONÓMICA
    /// </summary>
    public partial class PrestacionEconomicaBD : BaseBD
    {
        #region SELECT


        public List<ValoresCesantias_M> SeleccionarValoresCesantiasLista(decimal codEmpleado, int periodo, List<EmpleadoPrescripcion_MPE> listPrescripciones, List<VinculacionIntCesantias> vinculaciones, List<PagoCesantia_MCL> pagosCesantia, List<ValoresCesantias_MPE> valoresCesantia)
        {
            List<ValoresCesantias_M> valoresCesantiasLista;

            List<decimal> empleados = listPrescripciones.Select(x => x.CODEMPLEADO).ToList();

            // Payments are limited to employees present in the prescription list and to type code
            // 1 with state code 2; all later prescription keys come only from these payments.
            List<PagoCesantia_MCL> pcParticular = pagosCesantia.Where(x => empleados.Contains(x.CODEMPLEADO) && x.CODTIPOVALORCESANTIA == 1 && x.CODESTADOPAGOCESANTIA == 2).ToList();

            // A payment counts when its period is no later than the prescription's cut-off year
            // and the prescription year is no later than the requested period. Grouping reduces
            // several payments of the same key to one item.
            IEnumerable<PrescripcionesItem> prescripcionesActivas = from ep in listPrescripciones
                                                                    join pc in pcParticular on new { ep.CODEMPLEADO, ep.NUMVINCULACION, ep.CODENTIDAD } equals new { pc.CODEMPLEADO, pc.NUMVINCULACION, pc.CODENTIDAD }
                                                                    where pc.PERIODO <= ep.FECHACORTE.Year && ep.FECHAPRESCRIPCION.Year <= periodo
                                                                    group pc by new { pc.CODEMPLEADO, pc.CODENTIDAD, pc.PERIODO, pc.NUMVINCULACION } into gr
                                                                    select new PrescripcionesItem
                                                                    {
                                                                        CODEMPLEADO = gr.Key.CODEMPLEADO,
                                                                        CODENTIDAD = gr.Key.CODENTIDAD,
                                                                        PERIODO = gr.Key.PERIODO,
                                                                        NUMVINCULACION = gr.Key.NUMVINCULACION
                                                                    };
            List<PrescripcionesItem> prescripcionesItem = prescripcionesActivas.ToList();


            if (prescripcionesItem.Any())
            {
                // The list is non-empty here, so the earliest-period item is never null.
                var primeraPrescripcion = prescripcionesItem.OrderBy(x => x.PERIODO).FirstOrDefault();
                // Every filtered payment, of any employee or entity, whose period and
                // NUMVINCULACION are both at or below the earliest item's becomes a key. Example:
                // earliest item period 2012, vinculación 2 adds payments of 2010 with vinculación
                // 1.
                var prescripcionesActivasNumVinculacionPasadas = pcParticular.Where(pc => pc.PERIODO <= primeraPrescripcion.PERIODO && pc.NUMVINCULACION <= primeraPrescripcion.NUMVINCULACION).GroupBy(pc => new { pc.CODEMPLEADO, pc.CODENTIDAD, pc.PERIODO, pc.NUMVINCULACION }).Select(gr => new PrescripcionesItem
                {
                    CODEMPLEADO = gr.Key.CODEMPLEADO,
                    CODENTIDAD = gr.Key.CODENTIDAD,
                    PERIODO = gr.Key.PERIODO,
                    NUMVINCULACION = gr.Key.NUMVINCULACION
                }).ToList();

                prescripcionesItem.AddRange(prescripcionesActivasNumVinculacionPasadas);
            }

            // Removes duplicates added by the previous step, keeping the first item per key.
            prescripcionesItem = prescripcionesItem.GroupBy(x => new { x.NUMVINCULACION, x.CODENTIDAD, x.CODEMPLEADO, x.PERIODO }).Select(g => g.First()).ToList();


            List<ValoresCesantias_MPE> vcCesantia = valoresCesantia.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
            var vcSinVinculacion = vcCesantia.Where(x => !x.NUMVINCULACION.HasValue).ToList();

            // Iterates a separate list, so removing from vcCesantia inside the loop is allowed.
            foreach (var item in vcSinVinculacion)
            {
                // Matches the first row with the same employee, entity and period that has a
                // vinculación. If an earlier pass of this loop assigned a number to a row with the
                // same key, that row matches here, and the duplicate unlinked row is merged into
                // it.
                var vcConVinculacion = vcCesantia.FirstOrDefault(x => x.CODEMPLEADO == item.CODEMPLEADO && x.CODENTIDAD == item.CODENTIDAD && x.PERIODO == item.PERIODO && x.NUMVINCULACION.HasValue);

                if (vcConVinculacion != null)
                {
                    // Si se encuentra un registro con NUMVINCULACION, se suman los valores y se elimina el registro sin NUMVINCULACION
                    vcConVinculacion.VALORCESANTIAS += item.VALORCESANTIAS;
                    vcConVinculacion.VALORINTERESES += item.VALORINTERESES;
                    vcConVinculacion.VALORPRESTACIONESPAR += item.VALORPRESTACIONESPAR;
                    vcConVinculacion.VALORPRESTACIONESDEF += item.VALORPRESTACIONESDEF;
                    // The merged row is removed so its amounts are not counted twice.
                    vcCesantia.Remove(item);
                }
                else
                {
                    // Si no se encuentra ningún registro con NUMVINCULACION, se busca en la lista vinculaciones la vinculación vigente en el periodo y se asigna su NUMVINCULACION al registro
                    var vinculacionMasReciente = vinculaciones.FirstOrDefault(x => x.CodEmpleado == item.CODEMPLEADO && x.CodEntidad == item.CODENTIDAD && x.FechaIngresoEmpresa.Year <= item.PERIODO && (x.FechaRetiro == null || x.FechaRetiro.Value.Year >= item.PERIODO));

                    if (vinculacionMasReciente != null)
                    {
                        // Comparing with item's NUMVINCULACION, which is null, finds the first
                        // unlinked row with this key. That row is item itself or an earlier one.
                        var vcSinNumVinculacion = vcCesantia.FirstOrDefault(x => x.CODEMPLEADO == item.CODEMPLEADO && x.CODENTIDAD == item.CODENTIDAD && x.PERIODO == item.PERIODO && x.NUMVINCULACION == item.NUMVINCULACION);
                        vcSinNumVinculacion.NUMVINCULACION = vinculacionMasReciente.NumVinculacion;
                    }
                }
            }

            //Validar las entidades que no vengan en los parámetros
            List<Entidad_MH> listaEntidades = _contexto.Entidad_MH.ToList();


            // The inner join drops rows whose entity is not in Entidad_MH. GroupJoin with
            // DefaultIfEmpty is a left join, so rows without a prescription key stay with a null
            // match.
            valoresCesantiasLista = vcCesantia.Join(
                    listaEntidades,
                    vc => vc.CODENTIDAD,
                    e => e.CODENTIDAD,
                    (vc, e) => new { vc, e }
                )
                .GroupJoin(
                    prescripcionesItem,
                    a => new { a.vc.CODEMPLEADO, a.vc.CODENTIDAD, a.vc.PERIODO, a.vc.NUMVINCULACION },
                    qp => new { qp.CODEMPLEADO, qp.CODENTIDAD, qp.PERIODO, qp.NUMVINCULACION },
                    (a, qp) => new { a, qp }
                )
                .SelectMany(
                    a => a.qp.DefaultIfEmpty(),
                    (a, qp) => new { a = a, qp = qp }
                )
                .Where(a => a.a.a.vc.CODEMPLEADO == codEmpleado)
                .OrderBy(a => a.a.a.vc.PERIODO)
                .ThenBy(a => a.a.a.vc.CODENTIDAD)
                .Select(a => new ValoresCesantias_M
                {
                    ValoresCesantias = a.a.a.vc,
                    Entidad = a.a.a.e.ENTIDAD,
                    Prescribe = a.qp != null && a.qp.CODEMPLEADO > 0
                }).ToList();


            // Blocks on the asynchronous fund affiliation lookup.
            AfiliacionFondo_MFM prescripcionVigente = ObtenerAfiliacionFondo(codEmpleado).Result;
            if (prescripcionVigente != null)
            {
                // The cut-off year comes from FECHACORTEPRESTACION when it is set, otherwise from
                // FECHAAFILIACION.
                var fechaCorte = prescripcionVigente.FECHACORTEPRESTACION != null ? prescripcionVigente.FECHACORTEPRESTACION.Value.Year : prescripcionVigente.FECHAAFILIACION.Year;
                valoresCesantiasLista.Where(q => q.ValoresCesantias.PERIODO < fechaCorte).ToList().ForEach(item =>
                {
                    // With a cut-off of 2015, rows of 2014 and earlier lose their interest and
                    // 2015 keeps it. This changes the row objects themselves.
                    item.ValoresCesantias.VALORINTERESES = 0;
                });
            }

            // A row whose only non-zero amount was interest zeroed above is dropped here. The
            // result is re-sorted by period and then vinculación.
            var resultado = valoresCesantiasLista
                .Where(x => x.ValoresCesantias.VALORCESANTIAS != 0 || x.ValoresCesantias.VALORINTERESES != 0 || x.ValoresCesantias.VALORPRESTACIONESPAR != 0 || x.ValoresCesantias.VALORPRESTACIONESDEF != 0)
                .OrderBy(x => x.ValoresCesantias.PERIODO)
                .ThenBy(x => x.ValoresCesantias.NUMVINCULACION)
                .ToList();


            return resultado;
        }


        #endregion





    }

}
