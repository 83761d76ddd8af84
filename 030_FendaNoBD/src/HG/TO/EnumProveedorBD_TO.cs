/*
 * Names the database provider kind, SqlClient, Oledb or OracleClient, numbered from one to three.
 */
namespace FendaNo.BD.HG.TO
{
    public enum EnumProveedorBD_TO
    {
        SqlClient = 1,
        Oledb = 2,
        OracleClient = 3
    }
}
