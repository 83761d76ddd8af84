/*
 * Reads query definitions, their origins and their parameters through the FM Entity Framework
 * context, and runs query text through a Dapper wrapper. The three entity methods filter by query
 * code. SeleccionarLista runs a SQL string from the caller and returns each row as a dictionary of
 * column names to values.
 */
using FendaNo.Modelo.FM;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.FM
{
    public class ConsultaBD : BaseBD
    {
        public ConsultaBD(Motor motor) : base(motor)
        {

        }

        public async Task<List<ConsultaFiltroItem>> CargarFiltro(ConsultaFiltro modelo)
        {
            // The inner join drops any query whose origin code matches no origin row. A null
            // CodConsulta skips the filter and returns every query, ordered by code.
            List<ConsultaFiltroItem> detalle = await Motor.FMContexto.Consulta_MFM.Join(Motor.FMContexto.ConsultaOrigen_MFM,
                c => c.CODCONSULTAORIGEN, o => o.CODCONSULTAORIGEN, (c, o) => new { c, o })
                .Where(h => !modelo.CodConsulta.HasValue || h.c.CODCONSULTA == modelo.CodConsulta.Value)
                .OrderBy(h => h.c.CODCONSULTA).Select(h => new ConsultaFiltroItem
                {
                    CodConsulta = h.c.CODCONSULTA,
                    Consulta = h.c.CONSULTA,
                    Origen = h.o.CONSULTAORIGEN
                }).ToListAsync();
            return detalle;
        }

        public async Task<Consulta_MFM> Seleccionar(decimal codConsulta)
        {
            // Returns null when no query has that code.
            Consulta_MFM detalle = await Motor.FMContexto.Consulta_MFM.FirstOrDefaultAsync(x => x.CODCONSULTA == codConsulta);
            return detalle;
        }

        public async Task<List<ConsultaParametro_MFM>> SeleccionarParametros(decimal codConsulta)
        {
            List<ConsultaParametro_MFM> detalle = await Motor.FMContexto.ConsultaParametro_MFM.Where(x => x.CODCONSULTA == codConsulta).ToListAsync();
            return detalle;
        }

        public async Task<List<IDictionary<string, object>>> SeleccionarLista(string consulta)
        {
            using DapperBD dapperBD = new DapperBD(Motor, Motor.CadenaConexionFM);
            // The text is wrapped as a derived table so that the Oracle ROWNUM limit caps the
            // result at 50 rows, whatever the inner query selects.
            string query = "SELECT * FROM ("+ consulta + ") T WHERE ROWNUM <= 50";
            var detalle = await dapperBD.SeleccionarListaDinamica(query);
            return detalle;
        }

    }
}
