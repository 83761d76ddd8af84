/*
 * Separates the Cesantias value from its interest, coded 1 and 2.
 */
namespace EvbeLio.PP.Modelo
{
    public enum EnumTipoValorCesantia
    {
        Cesantias = 1,
        InteresesCesantias = 2
    }
}
