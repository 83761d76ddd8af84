/*
 * Data class matching EstadoRecobroTipo_MSS, each row carrying a CODESTADORECOBRO.
 */
namespace EvbeLio.SS.Modelo
{
    public class EstadoRecobroTipoModelView
    {
        public decimal CODESTADORECOBROTIPO { get; set; }
        public string ESTADORECOBROTIPO { get; set; }
        public decimal CODESTADORECOBRO { get; set; }
    }
}
