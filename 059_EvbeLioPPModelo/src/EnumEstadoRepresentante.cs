/*
 * Active or inactive representative state, coded 1 and 2, leaving 0 unnamed.
 */
namespace EvbeLio.PP.Modelo
{
    public enum EnumEstadoRepresentante
    {
        Activo = 1,
        Inactivo = 2
    }
}
