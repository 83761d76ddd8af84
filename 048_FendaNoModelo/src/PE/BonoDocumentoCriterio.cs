/*
 * Holds one criterion check for a document type of a prestación, with a Cumple string flag and a
 * decimal Fase.
 */
namespace FendaNo.Modelo.PE
{
    public class BonoDocumentoCriterio
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public decimal CodCriterio { get; set; }
        public string Criterio { get; set; }
        public string Cumple { get; set; }
        public decimal Fase { get; set; }
       

    }
}
