/*
 * Notification place codes 1 to 3; zero, the default, has no member.
 */
namespace EvbeLio.PE.Proceso
{
    public enum LugarNotificacionEnum
    {
        Residencia =1,
        Lugar_Trabajo = 2,
        Otro = 3
    }
}
