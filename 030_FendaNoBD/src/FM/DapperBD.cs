/*
 * Runs raw SQL text against one Oracle connection through Dapper. The select methods map rows
 * either to typed objects or to dictionaries keyed by column name. EjecutarQuery first records an
 * audit row through AuditoriaContexto and only then executes the statement. The audit step holds
 * the semaphore shared with DbContextExtensions while it computes the next ID and saves.
 */
using Dapper;
using FendaNo.BD.Contexto;
using FendaNo.Modelo.AH;
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
namespace FendaNo.BD.FM
{
    public class DapperBD : IDisposable
    {
        private bool _disposed;
        private readonly IDbConnection _dbConnection;
        private readonly Motor _motor;
        public DapperBD(Motor motor, string cadenaConexion)
        {
            // The connection is only created here; Dapper opens and closes a closed connection
            // around each call.
            this._dbConnection = new OracleConnection(cadenaConexion);
            this._motor = motor;
        }
        ~DapperBD()
        {
            // Passes false so the finalizer does not touch the managed connection.
            this.Dispose(false);
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (this._disposed)
                return;
            if (disposing)
                this._dbConnection.Dispose();

            this._disposed = true;
        }
        public async Task<List<T>> SeleccionarLista<T>(string query)
        {
            var queryResult = await this._dbConnection.QueryAsync<T>(query);
            return queryResult.ToList();
        }
        public async Task<T> SeleccionarRegistro<T>(string query)
        {
            var queryResult = await this._dbConnection.QueryAsync<T>(query);
            // Returns default(T) when the query yields no rows.
            return queryResult.FirstOrDefault();
        }
        public async Task<List<IDictionary<string, object>>> SeleccionarListaDinamica(string query, object parametros = null)
        {
            var queryResult = await this._dbConnection.QueryAsync<object>(query, parametros);
            List<IDictionary<string, object>> lista = new List<IDictionary<string, object>>();
            foreach (var item in queryResult)
            {
                // Dapper's dynamic rows implement IDictionary<string, object>, so each row's keys
                // are its column names.
                var row = item as IDictionary<string, object>;
                lista.Add(row);
            }
            return lista;
        }
        public async Task<IDictionary<string, object>> SeleccionarRegistroDinamico(string query)
        {
            var queryResult = await this._dbConnection.QueryAsync<object>(query);
            // Null when the query returns no rows.
            return queryResult.FirstOrDefault() as IDictionary<string, object>;
        }
        public async Task EjecutarQuery(string query)
        {
            // The audit row is saved before execution, so a failing statement still leaves an
            // audit entry, and a failing audit stops the statement from running.
            this.AgregarAuditoria(query);
            await this._dbConnection.ExecuteAsync(query);
        }
        private void AgregarAuditoria(string query)
        {
            // The same lock as DbContextExtensions, as both take the next ID of AUDITORIA_TFM.
            DbContextExtensions._consecutivoLock.Wait();
            try
            {
            using (AuditoriaContexto contexto = new AuditoriaContexto(_motor.CadenaConexionFM, _motor.Settings))
            {
                // An empty table starts numbering at 1; a current maximum of 41 gives 42.
                decimal numeroId = 1;
                if (contexto.Auditoria_MFM.Any())
                {
                    numeroId = contexto.Auditoria_MFM.Max(x => x.ID) + 1;
                }
                // The checks are plain substring tests in the order INSERT, UPDATE, DELETE, so an
                // UPDATE whose text contains "INSERT" anywhere is tagged "I".
                string accion = query.ToUpperInvariant().Contains("INSERT")
                    ? "I"
                    : query.ToUpperInvariant().Contains("UPDATE")
                        ? "U"
                        : query.ToUpperInvariant().Contains("DELETE")
                            ? "D"
                            : "NA";
                Auditoria_MFM auditoriaModelo = new Auditoria_MFM()
                {
                    ID = numeroId,
                    ACCION = accion,
                    OBJETO = "QUERY",
                    VALOR = JsonConvert.SerializeObject(query),
                    VALORANTERIOR = null,
                    FECHA = DateTime.Now,
                    USUARIO = this._motor.Usuario
                };
                // VALOR holds the query serialized as a JSON string, with quotes and escapes, cut
                // to its first 2000 characters.
                if (auditoriaModelo.VALOR.Length > 2000)
                    auditoriaModelo.VALOR = auditoriaModelo.VALOR.Substring(0, 2000);
                contexto.Auditoria_MFM.Add(auditoriaModelo);
                contexto.SaveChanges();
            }
            }
            finally
            {
                DbContextExtensions._consecutivoLock.Release();
            }
        }
    }
}
