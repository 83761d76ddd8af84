using Dapper;
using System.Data.SqlClient;
using System.Data;

namespace FendaNo.BD
{
    /// <summary>
    /// Read repository: runs a stored procedure on the connection string given and maps each row to T by column name
    /// (NovedadBD.CargarFiltroAsync, TraerListadoNovedades).
    /// </summary>
    public static class RepositorioBase
    {
        public static async Task<List<T>> ObtenerRepositorioConsultaAsync<T>(string cadenaConexion, string procedimiento,
            List<SqlParameter> parametros)
        {
            DynamicParameters parametrosConsulta = new DynamicParameters();
            foreach (SqlParameter parametro in parametros)
                parametrosConsulta.Add(parametro.ParameterName, parametro.Value == DBNull.Value ? null : parametro.Value);

            using (SqlConnection conexion = new SqlConnection(cadenaConexion))
            {
                var resultado = await conexion.QueryAsync<T>(procedimiento, parametrosConsulta, commandType: CommandType.StoredProcedure);
                return resultado.ToList();
            }
        }
    }
}
