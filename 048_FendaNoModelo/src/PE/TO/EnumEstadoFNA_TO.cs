/*
 * Liquidado 1 and Confirmado 2, as in PE's EnumEstadoFNA; there is no 3 here.
 */
namespace FendaNo.Modelo.PE.TO
{
    public enum EnumEstadoFNA_TO
    {
        Liquidado = 1,
        Confirmado = 2,
    }
}
