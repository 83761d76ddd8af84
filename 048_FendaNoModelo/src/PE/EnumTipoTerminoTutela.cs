/*
 * Two term units, Horas 1 and Dias 2; zero names neither.
 */
namespace FendaNo.Modelo.PE
{
    public enum EnumTipoTerminoTutela
    {
        Horas = 1,
        Dias = 2
    }
}
