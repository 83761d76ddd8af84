/*
 * Six term states 1 to 6, the same codes as EnumEstadoTiempoTraslado.
 */
namespace FendaNo.Modelo.PE
{
    public enum EnumEstadoTiempoBono
    {
        EnTerminos = 1,
        PorVencer = 2,
        Vencida = 3,
        VencidaAutomaticamente = 4,
        Desistimiento = 5,
        CerrarSolicitud = 6
    }
}
