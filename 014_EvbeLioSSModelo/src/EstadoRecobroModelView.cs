/*
 * Data class with the same two members as EstadoRecobro_MSS.
 */
namespace EvbeLio.SS.Modelo
{
    public class EstadoRecobroModelView
    {
        public decimal CODESTADORECOBRO { get; set; }
        public string ESTADORECOBRO { get; set; }
    }
}
