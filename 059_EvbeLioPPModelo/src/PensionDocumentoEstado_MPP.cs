/*
 * Holds only a pension document state code, the value that PensionDocumento_M carries.
 */
namespace EvbeLio.PP.Modelo
{
    public class PensionDocumentoEstado_MPP
    {
        public decimal CODPENSIONDOCUMENTOESTADO { get; set; }
    }
}
