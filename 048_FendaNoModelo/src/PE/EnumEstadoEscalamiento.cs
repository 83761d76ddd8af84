/*
 * Escalation states 1 to 5, the same codes as HG.TO's EnumEstadoEscalamiento_TO.
 */
namespace FendaNo.Modelo.PE
{
    public enum EnumEstadoEscalamiento
    {
        Solicitado = 1,

        EnProceso = 2,

        Rechazado = 3,

        Completado = 4,

        Devuelto = 5
    }
}
