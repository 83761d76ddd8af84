/*
 * Three actions on the mesada coded 1 to 3; the default value 0 names none.
 */
namespace EvbeLio.PP.Modelo
{
    public enum EnumVinDetAccion
    {
        MesadaSuperaMonto = 1,
        CambioMesada = 2,
        ActualizacionMesada = 3
    }
}
