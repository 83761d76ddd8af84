/*
 * Carries the CodEmbargo and Consecutivo decimal pair as one input object.
 */
namespace FendaNo.Modelo.FM
{
    public class CargarDocumentoEmbargoObsIn_M
    {
        public decimal CodEmbargo { get; set; }
        public decimal Consecutivo { get; set; }
    }
}
