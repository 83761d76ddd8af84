/*
 * Groups a concertación header with its compromiso and competencia lists; both lists start empty,
 * so only Cabecera is null until a caller assigns it.
 */
using System.Collections.Generic;

namespace EvbeLio.ED.Modelo
{
    public class EvaluacionConcertacionDetalle
    {
        public EvaluacionConcertacionItem Cabecera { get; set; }
        public List<EvaluacionCompromisoLabItem> CompromisosLaborales { get; set; }
            = new List<EvaluacionCompromisoLabItem>();
        public List<EvaluacionCompetenciaCompItem> CompetenciasComportamentales { get; set; }
            = new List<EvaluacionCompetenciaCompItem>();
    }
}
