/*
 * Pairs a salary-history reason code with a salary-history state code.
 */
namespace EvbeLio.PP.Modelo
{
    public class MotivoEstadoHistoriaSal_MPP
    {
        public decimal CODMOTIVOHISTORIASAL { get; set; }
        public decimal CODESTADOHISTORIASAL { get; set; }
    }
}
