/*
 * Carries the values written back for one beneficiary of a prestación. The three non-nullable
 * codes identify the record and its state, and every nullable or string field stays null when no
 * value is supplied.
 */
namespace EvbeLio.PE.Modelo
{
    public class BeneficiarioOT_Update
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodBeneficiario { get; set; }
        public decimal CodEstadoPrestacion { get; set; }

        public decimal? CodTipoPago { get; set; }
        public decimal? CodBanco { get; set; }
        public decimal? CodTipoCuenta { get; set; }
        public string NumeroCuenta { get; set; }
        public decimal? PorcentajePago { get; set; }
        public string Suspendido { get; set; }
        public string NoTieneDerecho { get; set; }
    }
}
