/*
 * Holds NumVinculacion, CodConcepto and Periodo as plain settable values.
 */
namespace EvbeLio.CL.Modelo
{
    public class ConceptoLog
    {
        public decimal NumVinculacion { get; set; }
        public string CodConcepto { get; set; }
        public string Periodo { get; set; }
    }
}
