/*
 * Matches EnumTipoBD member for member, with the same names and numbers.
 */
namespace FendaNo.BD.HG.TO
{
    public enum EnumTipoBD_TO
    {
        SqlServer = 1,
        Sybase = 2,
        Oracle = 3
    }
}
