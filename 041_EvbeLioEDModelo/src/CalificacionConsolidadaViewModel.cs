/*
 * Display copy of a CalificacionConsolidada_MED record, filled by the mapping constructor or left
 * empty by the parameterless one.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.ED.Modelo
{
    public class CalificacionConsolidadaViewModel
    {
        public CalificacionConsolidadaViewModel()
        {

        }
        /// <summary>
        /// Copies the code, name and description only; AplicaPlanMejora has no source field and
        /// keeps 0. A null argument is tolerated and leaves every property at its default instead
        /// of throwing.
        /// </summary>
        public CalificacionConsolidadaViewModel(CalificacionConsolidada_MED calificacionConsolidada_MED)
        {
            if(calificacionConsolidada_MED != null)
            {
                this.CodCalificacionConsolidada = calificacionConsolidada_MED.CODCALIFICACIONCONSOLIDADA;
                this.CalificacionConsolidada = calificacionConsolidada_MED.CALIFICACIONCONSOLIDADA;
                this.Descripcion = calificacionConsolidada_MED.DESCRIPCION;
            }

        }

        public decimal CodCalificacionConsolidada { get; set; }
        public string CalificacionConsolidada { get; set; }
        public string Descripcion { get; set; }
        public int AplicaPlanMejora { get; set; }
    }
}
