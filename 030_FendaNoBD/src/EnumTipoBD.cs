/*
 * Numbers the database engine kinds from one to three, so zero matches no member.
 */
namespace FendaNo.BD
{
    public enum EnumTipoBD
    {
        SqlServer = 1,
        Sybase = 2,
        Oracle = 3
    }
}
