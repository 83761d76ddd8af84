/*
 * Decides from payment records already in memory whether one employee should be reported, and for
 * which entities. It also reads that employee's fund affiliation from the database. The filter
 * looks only at the employee's rows from their latest period. When one of those rows matches, the
 * entity list it reports is drawn from all of the employee's rows.
 */
using FendaNo.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using Dapper;

using System.Data;

namespace FendaNo.BD.PE
{
    public partial class PrestacionEconomicaBD:BaseBD
    {
        /// <summary>
        /// Returns at most one entry, for codEmpleado, and only when some payment to codEntidad has
        /// value type 1 and payment status 2 in its latest period; otherwise the list is empty.
        /// </summary>
        public List<InfoEmpleadosMultiEntidad> ObtenerEmpleadoPrescripcion(decimal codEntidad, decimal codEmpleado, DateTime fecha, List<PagoCesantia_MCL> pagoCesantia) {
            // Kept as a whole because the entity list below draws on every period of these rows.
            var pagos = pagoCesantia.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
            // With one employee there is one group. Rows tied at the maximum PERIODO are all kept,
            // and an empty input yields nothing.
            var personasmaxpagos = pagos
                .GroupBy(pcs => pcs.CODEMPLEADO)
                .Select(g => new { Periodomaximo = g.Max(x => x.PERIODO), g})
                .SelectMany(a => a.g.Where(x => x.PERIODO == a.Periodomaximo), (a, pcMax) => pcMax); 
              // Rows for entities 5 and 7 in period 3 and entity 9 in period 1: a match on 5
              // reports 5, 7 and 9.
              var result = personasmaxpagos.Where(pc => 
                                          pc.CODENTIDAD == codEntidad &&
                                          pc.CODEMPLEADO == codEmpleado &&
                                          pc.CODTIPOVALORCESANTIA == 1 &&
                                          pc.CODESTADOPAGOCESANTIA == 2).Select(pc => new { codEmpleado, entidades = pagos.Where(pcsc => pcsc.CODEMPLEADO == codEmpleado).Select(pcsc => pcsc.CODENTIDAD).Distinct().ToList() }).ToList();
            // Several matching rows carry the same list, so the first of them is kept.
            var datos = result.GroupBy(x => x.codEmpleado).Select(g => new InfoEmpleadosMultiEntidad() { CodEmpleado = g.First().codEmpleado, Entidades = g.First().entidades }).ToList();
            return datos;
        }
        public async Task<AfiliacionFondo_MFM> ObtenerAfiliacionFondo(decimal codEmpleado)
        {
            using (var conn = BD.ObtenerConexion("GestionHumana_Pro"))
            {
                conn.Open();
                // Yields null when no row matches.
                var respuesta = conn.QueryFirstOrDefault<AfiliacionFondo_MFM>(Sql.Actualizar.FMP.EmpleadosFondoPension.consultarAfiliacionFondo, new { codEmpleado });
                conn.Close();
                return respuesta;
            }
        }
    }
}
