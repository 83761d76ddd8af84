/*
 * Escalation states 1 to 5, matching PE's EnumEstadoEscalamiento number for number.
 */
namespace FendaNo.Modelo.HG.TO
{
    public enum EnumEstadoEscalamiento_TO
    {
        Solicitado = 1,

        EnProceso = 2,

        Rechazado = 3,

        Completado = 4,
        Devuelto = 5
    }
}
