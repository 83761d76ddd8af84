/*
 * Novedad states coded 1 to 5, plus 10 and 97 to 99 for solicitud and beneficiary-change states.
 */
namespace EvbeLio.FM.Modelo
{
    public enum EnumFMEstadoNovedad
    {
        NovedadReportada = 1, NovedadAprobada = 2, NovedadRechazada =3,NovedadCancelada =4,NovedadDevuelta =5,
        AprobadoPorReportar = 10,
        CambioBeneficiario = 97, 
        SolicitudIniciada = 98,
        SolicitudFinalizada = 99,
    }
}
