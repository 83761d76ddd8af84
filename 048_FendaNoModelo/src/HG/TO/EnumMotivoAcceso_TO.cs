/*
 * Same access reason codes as FM's EnumMotivoAcceso_TO: 1, then 3 to 6.
 */
namespace FendaNo.Modelo.HG.TO
{
    public enum EnumMotivoAcceso_TO
    {
        PrestacionEconomicaCesantia = 1,

        Certificaciones = 3,

        Pension = 4,

        Auxilio = 5,

        BonoTraslado = 6,
    }
}
