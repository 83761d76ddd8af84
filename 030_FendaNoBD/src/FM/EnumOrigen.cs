/*
 * Tells apart the Novedad and Embargo origins with the fixed values one and two.
 */
namespace FendaNo.BD.FM
{
    public enum EnumOrigen
    {
        Novedad = 1,
        Embargo = 2,
    }
}
