/*
 * Records whether one criterion is met for one document of a benefit, together with the phase it
 * was evaluated in.
 */
namespace EvbeLio.PE.Modelo
{
    public class AuxilioDocumentoCriterio
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public decimal CodCriterio { get; set; }
        public string Criterio { get; set; }
        public string Cumple { get; set; }
        public decimal Fase { get; set; }
    }
}
