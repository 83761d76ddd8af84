/*
 * Finds the severance-payment rows in one employee's latest period, checks the employee's hire
 * date against a cutoff built from the year of fecha and each row's month, and returns the
 * employee with the entities from all their payment rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using Newtonsoft.Json;
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.FM;

namespace FendaNo.BD.PE
{
    public partial class PrestacionEconomicaBD : BaseBD
    {
        public List<InfoEmpleadosMultiEntidad> ObtenerEmpleadoPrescripcion(decimal codEntidad, decimal codEmpleado, DateTime fecha)
        {
            // Obtiene empleados filtrados
            List<Empleado_MPE> empleados = _contexto.Empleado_MPE.Where(x => x.CODEMPLEADO == codEmpleado).ToList();

            // Only the year of fecha is used. With a row's MES it forms the cutoff: fecha
            // 2023-06-15 and MES 3 give 1 March 2023, so a hire on 2023-04-10 passes the
            // yearly-payment branch.
            decimal periodo = Convert.ToDecimal(fecha.Year);

            // Obtiene los pagos del usuario y encuentra el máximo por empleado
            var pagos = _contexto.PagoCesantia_MCL
                .Where(x => x.CODEMPLEADO == codEmpleado)
                .ToList();

            // Keeps every row whose PERIODO equals the employee's highest, so tied rows all stay.
            // The query is deferred and runs during the join below.
            IEnumerable<PagoCesantia_MCL> pagosMaximos = pagos
                .GroupBy(pcs => pcs.CODEMPLEADO)
                .Select(g => new { g, pcMax = g.Max(x => x.PERIODO) })
                .SelectMany(a => a.g, (a, pcMax) => new { a, pcMax })
                .Where(a => a.pcMax.PERIODO == a.a.pcMax)
                .Select(a => a.pcMax);

            // Obtener datos de empleados relacionados
            var empleadosJoin = (from e in empleados
                                 join pc in pagosMaximos on e.CODEMPLEADO equals pc.CODEMPLEADO
                                 where e.FECHA_INGRESO_EMPRESA != null && ((pc.IND_PAGOCESANTIASxANNO == "S" && e.FECHA_INGRESO_EMPRESA.Value.Date > new DateTime((int)periodo, (int)pc.MES.Value, 1)) ||
                                                                           (pc.IND_PAGOCESANTIASxANTICIPADO == "S" && e.FECHA_INGRESO_EMPRESA.Value.Date <= new DateTime((int)periodo, (int)pc.MES.Value, 1)))
                                 select new { Empleado = e, Entidades = pagos.Where(p => p.CODEMPLEADO == e.CODEMPLEADO).Select(p => p.ENTIDAD).ToList() }).ToList();

            // Grouping collapses duplicate join rows from tied periods into one result per
            // employee. The list is empty when no row passes the filter.
            return empleadosJoin.GroupBy(x => x.Empleado.CODEMPLEADO)
                .Select(g => new InfoEmpleadosMultiEntidad { CodEmpleado = g.First().Empleado.CODEMPLEADO, Entidades = g.First().Entidades }).ToList();
        }
    }
}
