/*
 * Two indicator codes, 1 and 2; an unset value of zero matches neither.
 */
namespace FendaNo.Modelo.FM
{
    public enum EnumIndicador
    {
        PrestacionesXEstado = 1,
        NovedadesXEstado = 2
    }
}
