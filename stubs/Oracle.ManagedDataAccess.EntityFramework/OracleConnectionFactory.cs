// Stand-in for Oracle.ManagedDataAccess.EntityFramework.OracleConnectionFactory (ODP.NET's EF6 connection factory,
// not served here): creates the connection through the .NET Framework's own System.Data.OracleClient.
using System.Data.Common;
using System.Data.Entity.Infrastructure;

namespace Oracle.ManagedDataAccess.EntityFramework
{
    public class OracleConnectionFactory : IDbConnectionFactory
    {
        public DbConnection CreateConnection(string nameOrConnectionString)
        {
            return new System.Data.OracleClient.OracleConnection(nameOrConnectionString);
        }
    }
}
