/*
 * One beneficiary row of a queried pension, with identity, share and amount of the monthly
 * payment, and age. The share and amount are nullable decimals, while Edad is a non-nullable int
 * and reads 0 when unset.
 */
namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Un beneficiario de la pensión consultada (PensionadoConsultaEmpleado.PensionadoConsultaBeneficiarioLista).
    /// </summary>
    public class PensionadoConsultaBeneficiario
    {
        public decimal CodEmpleado { get; set; }
        public decimal NumVinculacion { get; set; }
        public string TipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public string Beneficiario { get; set; }
        public decimal? PorcentajeMesada { get; set; }
        public decimal? ValorMesada { get; set; }
        public int Edad { get; set; }
    }
}
