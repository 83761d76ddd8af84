/*
 * Queries the inherited `_contexto` for employee, employment-link and severance-payment rows used
 * in severance-interest work. `ObtenerEmpleadoPrescripcion` combines employees, their
 * latest-period severance payments and the `TiposPagoCesantia` type lookup into one entry per
 * qualifying employee. `ListaUltimaVinculacion` joins employment links with their detail rows and
 * stamps each row with the caller's entity code and name. The other methods are plain filters by
 * employee code, each running its query at once with `ToList`.
 */
using EVROLIN.HG.BD;
using EvbeLio.CL.BD.Contexto;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.PE.Modelo;
using System.Data;
using System.Data.Entity;
using System.Runtime.Remoting.Contexts;
using EvbeLio.PP.Modelo;


namespace EvbeLio.CL.BD
{
    public partial class InteresesCesantiasBD : BaseBD
    {
        /// <summary>
        /// Returns one entry per employee, and only when that employee has at least one severance
        /// payment of type "P" or "Y" in its latest period; otherwise the list is empty.
        /// </summary>
        public List<InfoEmpleadosMultiEntidad> ObtenerEmpleadoPrescripcion(decimal codEntidad, decimal codEmpleado, DateTime fecha)
        {
            decimal perido = Convert.ToDecimal(fecha.Year);

            var empleados = _contexto.Empleado_MPP
                .Where(x => x.CODEMPLEADO == codEmpleado).ToList();

            var pagos = _contexto.PagoCesantia_MCL
                .Where(x => x.CODEMPLEADO == codEmpleado).ToList();

            // Keeps every payment whose PERIODO equals that employee's highest PERIODO, so ties
            // all survive. Example: periods 2019, 2020, 2020 yield both 2020 rows.
            var pagosMax = from pcs in pagos
                           group pcs by pcs.CODEMPLEADO into g
                           select new { g, pcMax = (from x in g select x.PERIODO).Max() } into a
                           from pcMax in a.g
                           where pcMax.PERIODO == a.pcMax
                           select pcMax;

            // Maps each payment's CODPAGOCESANTIA to a type code, which the filter below reads
            // through the indexer.
            var tiposPago = TiposPagoCesantia(codEmpleado);
            // One row per qualifying latest-period payment. Entidades is built from all of the
            // employee's payments across every period, not only the latest one.
            var listado = empleados.Join(pagosMax,
                                e => e.CODEMPLEADO,
                                pc => pc.CODEMPLEADO,
                                (e, pc) => new { e, pc }).Where(cc => tiposPago[cc.pc.CODPAGOCESANTIA] == "P" || tiposPago[cc.pc.CODPAGOCESANTIA] == "Y")
                                .Select(ee => new
                                {
                                    Empleado = ee.e,
                                    Entidades = pagos.Where(v => v.CODEMPLEADO == ee.e.CODEMPLEADO).Select(v => v.CODENTIDAD).ToList()
                                }).ToList();

            // Collapses the rows made by several qualifying latest-period payments into a single
            // entry per employee, keeping the first.
            var listadoTotal = listado.GroupBy(x => x.Empleado.CODEMPLEADO)
                .Select(g => new InfoEmpleadosMultiEntidad()
                {
                    Empleado = g.First().Empleado,
                    Entidades = g.First().Entidades
                })
                .ToList();

            return listadoTotal;
        }

        /// <summary>
        /// Filters only by employee code and applies no entity filter.
        /// </summary>
        public List<Vinculacion_MPP> ObtenerVinculacionesXEntidad(decimal codEmpleado)
        {
            return _contexto.Vinculacion_MPP
                .Where(x => x.CODEMPLEADO == codEmpleado).ToList();
        }

        /// <summary>
        /// Every matching detail row is returned, not only one per employee, so a caller wanting
        /// the most recent link must choose it. ENTIDAD and CODENTIDAD come from the parameters,
        /// not from the data.
        /// </summary>
        public List<EmpleadoEntidadActiva> ListaUltimaVinculacion(List<decimal> listaCodEmpelado, decimal codEntidad, string entidad)
        {
            // Only detail rows whose TIPOREG is 1 or 2 are kept.
            List<decimal> lisTiporeg = new List<decimal>() { 1, 2 };

            // The query is deferred until `ToList`. The FECHAINI.HasValue test is what makes the
            // `.Value` read below valid, and only links with category 1 pass.
            var vinculaciones = _contexto.Vinculacion_MPP
                .Join(_contexto.VinculacionDet_MPP,
                    vinculacion => vinculacion.NUMVINCULACION,
                    vinculaciondet => vinculaciondet.NUMVINCULACION,
                        (vinculacion, vinculaciondet) => new { vinculacion, vinculaciondet })
                .Where(h => listaCodEmpelado.Contains(h.vinculacion.CODEMPLEADO) && lisTiporeg.Contains(h.vinculaciondet.TIPOREG) && h.vinculaciondet.FECHAINI.HasValue && h.vinculacion.CODVINCULACIONCATEGORIA == 1)
                .Select(h => new EmpleadoEntidadActiva
                {
                    CODSITUACIONLABORAL = h.vinculaciondet.CODSITUACIONLABORAL,
                    FECHAINGRESOEMPRESA = h.vinculacion.FECHAINGRESOEMPRESA,
                    RETIROFECHA = h.vinculacion.RETIROFECHA,
                    NUMVINCULACION = h.vinculacion.NUMVINCULACION,
                    CODNIVELCONTRATACION = h.vinculaciondet.CODNIVELCONTRATACION,
                    POSESIONFECHA = h.vinculacion.POSESIONFECHA,
                    FECHAINI = h.vinculaciondet.FECHAINI.Value,
                    ENTIDAD = entidad,
                    CODENTIDAD = codEntidad,
                    CODEMPLEADO = h.vinculacion.CODEMPLEADO,
                    RETIROCONFIRMADO = h.vinculacion.RETIROCONFIRMADO.ToString(),
                    CODCALENDARIO = h.vinculacion.CODCALENDARIO
                });

            return vinculaciones.ToList();
        }

        public List<PagoCesantia_MCL> ObtenerPagoCensatiaEmpelados(List<decimal> listaCodEmpelado)
        {
            // The returned entities stay tracked by the context, unlike the `AsNoTracking` query
            // below. An empty list gives an empty result.
            return _contexto.PagoCesantia_MCL.Where(pago => listaCodEmpelado.Contains(pago.CODEMPLEADO))
                .ToList();
        }

        public List<ValoresCesantias_MPE> ObtenerValoresCensatiasEmpelados(List<decimal> listaCodEmpelado)
        {
            return _contexto.ValoresCesantias_MPE.AsNoTracking()
                .Where(pago => listaCodEmpelado.Contains(pago.CODEMPLEADO))
                .ToList();
        }
    }
}
