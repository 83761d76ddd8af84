/*
 * Holds only the code of a pension document type.
 */
namespace EvbeLio.PP.Modelo
{
    public class PensionTipoDocumento_MPP
    {
        public decimal CODPENSIONTIPODOCUMENTO { get; set; }
    }
}
