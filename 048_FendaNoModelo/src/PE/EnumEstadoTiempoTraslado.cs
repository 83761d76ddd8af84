/*
 * Six term states 1 to 6, the same codes as EnumEstadoTiempoBono.
 */
namespace FendaNo.Modelo.PE
{
    public enum EnumEstadoTiempoTraslado
    {
        EnTerminos = 1,
        PorVencer = 2,
        Vencida = 3,
        VencidaAutomaticamente = 4,
        Desistimiento = 5,
        CerrarSolicitud = 6
    }
}
