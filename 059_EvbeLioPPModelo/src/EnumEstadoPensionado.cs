/*
 * Two pensioner states coded 1 and 2; the default value 0 names neither.
 */
namespace EvbeLio.PP.Modelo
{
    public enum EnumEstadoPensionado
    {
        Nuevo = 1,
        Confirmado = 2
    }
}
