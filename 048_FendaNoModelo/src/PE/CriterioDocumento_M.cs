/*
 * Holds one document criterion keyed by CodPrestacion, CodTipoDocumento and CodCriterio, with
 * Cumple held as a string, not a bool.
 */
namespace FendaNo.Modelo.PE
{
    public class CriterioDocumento_M
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public decimal CodCriterio { get; set; }
        public string Criterio { get; set; }
        public string Cumple { get; set; }
        public decimal Fase { get; set; }
    }
}
