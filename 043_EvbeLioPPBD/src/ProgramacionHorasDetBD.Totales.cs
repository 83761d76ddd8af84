#region Referencias

using EvbeLio.PP.Modelo;

using System.Linq;
using EVROLIN.HG.BD;

#endregion

namespace EvbeLio.PP.BD {
    public partial class ProgramacionHorasDetBD : BaseBD {

        /// <summary>
        /// Obtiene las horas finalizadas que tiene un programa
        /// </summary>
        /// <param name="modelo">Parámetros según los que se obtendrá la totalidad</param>
        /// <returns>Total de horas finalizadas</returns>
        public decimal ObtenerTotalidadHorasFinalizadas(ProgramacionHorasDet_MPP modelo) {
            // Sum runs the query at once, so it finishes before the context is disposed.
            using (BDContextoProgramacionHoras contexto = new BDContextoProgramacionHoras(Motor)) {
                // The three-part key ties each execution record to its own detail row. Being an
                // inner join, details with no execution record add nothing, and a detail with
                // several records counts each of them. Null hours count as zero.
                return (
                            from phd in contexto.ProgramacionHorasDet_VPP
                            join pe in contexto.ProgHorasEjecutadas_MPP
                                on new { x1 = phd.CODPROGRAMACION, x2 = phd.CODPROGRAMACIONDET, x3 = phd.NUMVINCULACION } equals new { x1 = pe.CODPROGRAMACION, x2 = pe.CODPROGRAMACIONDET, x3 = pe.NUMVINCULACION }
                            where 
                                phd.CODPROGRAMACION == modelo.CODPROGRAMACION &&
                                pe.ESFINALIZADO == "S"
                            select pe.HORASEJECUTADAS
                       ).Sum();
            }
        }

        /// <summary>
        /// Obtiene las horas ejecutadas que tiene un programa
        /// </summary>
        /// <param name="modelo">Parámetros según los que se obtendrá la totalidad</param>
        /// <returns>Total de horas ejecutadas</returns>
        public decimal ObtenerTotalidadHorasEjecutadas(ProgramacionHorasDet_MPP modelo) {
            using (BDContextoProgramacionHoras contexto = new BDContextoProgramacionHoras(Motor)) {
                // Same join as the finished total, but this filter is on the detail's state code
                // instead of the record's finished flag, so the two totals can cover different
                // rows.
                return (
                            from phd in contexto.ProgramacionHorasDet_VPP
                            join pe in contexto.ProgHorasEjecutadas_MPP
                                on new { x1 = phd.CODPROGRAMACION, x2 = phd.CODPROGRAMACIONDET, x3 = phd.NUMVINCULACION } equals new { x1 = pe.CODPROGRAMACION, x2 = pe.CODPROGRAMACIONDET, x3 = pe.NUMVINCULACION }
                            where 
                                phd.CODPROGRAMACION == modelo.CODPROGRAMACION &&
                                phd.CODESTADOEJECUCIONHORA == 4 
                            select pe.HORASEJECUTADAS
                       ).Sum();

            }
        }

    }

}
