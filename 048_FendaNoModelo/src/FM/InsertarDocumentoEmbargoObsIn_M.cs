/*
 * Input for one observation: the CodEmbargo and Consecutivo pair and an optional text.
 */
namespace FendaNo.Modelo.FM
{
    public class InsertarDocumentoEmbargoObsIn_M
    {
        public decimal CodEmbargo { get; set; }
        public decimal Consecutivo { get; set; }
        public string? Observacion { get; set; }
    }
}
