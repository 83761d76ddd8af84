/*
 * Access reason codes 1 and 3 to 6; no member takes 2 or 0.
 */
namespace FendaNo.Modelo.FM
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
