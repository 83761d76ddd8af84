/*
 * Shows one criterion for a conciliation document type: its code and text, whether it is met as a
 * Cumple string, and the phase.
 */
namespace FendaNo.Modelo.PE
{
    public class CriterioDocumentoCon_M
    {
        public decimal CodConciliacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public decimal CodCriterio { get; set; }
        public string Criterio { get; set; }
        public string Cumple { get; set; }
        public decimal Fase { get; set; }
    }
}
