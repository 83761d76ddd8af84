/*
 * Holds only the code of a salary-history reason, with no other data.
 */
namespace EvbeLio.PP.Modelo
{
    public class MotivoHistoriaSal_MPP
    {
        public decimal CODMOTIVOHISTORIASAL { get; set; }
    }
}
