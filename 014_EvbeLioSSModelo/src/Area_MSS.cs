/*
 * Data class holding a decimal CODAREA with two text columns, AREA and PREFIJOCUENTA.
 */
namespace EvbeLio.SS.Modelo
{
    public class Area_MSS
    {
        public decimal CODAREA { get; set; }
        public string AREA { get; set; }
        public string PREFIJOCUENTA { get; set; }
    }
}
