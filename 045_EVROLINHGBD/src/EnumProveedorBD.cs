/*
 * Numbers the database access providers by fixed value; SqlServer and PostgreSQL are aliases with
 * the same values as SqlClient and Postgres.
 */
namespace EVROLIN.HG.BD
{
    public enum EnumProveedorBD
    {
        SqlClient = 1,
        Oledb = 2,
        OracleClient = 3,
        Firebird = 4,
        Postgres = 5,
        MySql = 6,
        SQLite = 7,
        Odbc = 8,
        BDInformix = 9,
        Web = 10,
        EntityFramework = 11,
        SqlServer = SqlClient,
        PostgreSQL = Postgres
    }
} 
