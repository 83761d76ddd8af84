/*
 * Company position row with string codes, a decimal cost, and ESJEFEINMEDIATO kept as a string
 * flag rather than a bool.
 */
namespace EvbeLio.PP.Modelo
{
    public class CargoEmpresa_MPP
    {
        public string CARGOEMPRESA { get; set; }
        public string CODCARGO { get; set; }
        public string CODCARGOEMPRESA { get; set; }
        public decimal COSTO { get; set; }
        public string ESJEFEINMEDIATO { get; set; }
    }
}
