/*
 * Looks up a single description column in a given table by a code value, querying Oracle through
 * Dapper.
 */
using System.Linq;
using Dapper;
using Oracle.ManagedDataAccess.Client;


namespace FendaNo.BD.PE.TO
{
    public class ClasesGeneralesBD_TO : BaseBD
    {
        private readonly System.Data.IDbConnection _dbConnection;

        public ClasesGeneralesBD_TO(Motor motor) : base(motor)
        {
            _dbConnection = new OracleConnection(motor.CadenaConexionGeneral);
        }

        public string ObtenerDescripcion(string tabla, string campoCodigo, string valor, string campoDescripcion, string condicionAdicional = "")
        {
            string strSql = $"SELECT {campoDescripcion} FROM {tabla} WHERE {campoCodigo} = :valor";
            if (!string.IsNullOrEmpty(condicionAdicional))
            {
                strSql += " AND " + condicionAdicional;
            }
            
            // Only the code value is bound as :valor; with no matching row the result is null, and
            // with several rows the first one returned is used.
            return _dbConnection.Query<string>(strSql, new { valor }).FirstOrDefault();
        }
    }
}
