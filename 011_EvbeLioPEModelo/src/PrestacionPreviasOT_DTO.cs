/*
 * Groups the four reference objects used by the solicitud and sustanciacion stages. Here they have
 * no initializers, so each starts as null.
 */
namespace EvbeLio.PE.Modelo
{
    public class PrestacionPreviasOT_DTO
    {
        public OTPrestacionReferencia_DTO PrestacionReferencia { get; set; }
        public OTPrestacionReferenciaPension_DTO PensionReferencia { get; set; }
        public OTPrestacionReferenciaCesantia_DTO CesantiaReferencia { get; set; }
        public OTPrestacionReferenciaAuxilio_DTO AuxilioReferencia { get; set; }
    }
}
