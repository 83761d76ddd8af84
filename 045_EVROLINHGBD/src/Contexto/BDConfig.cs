using System.Data.Entity;
using System.Data.Entity.SqlServer;

namespace EVROLIN.HG.BD.Contexto
{
    /// <summary>
    /// Configuracion de Entity Framework que HGContextoBase declara con DbConfigurationType:
    /// registra el proveedor de SQL Server (la fabrica de conexiones la elige HGContextoBase segun el Certificado).
    /// </summary>
    public class BDConfig : DbConfiguration
    {
        public BDConfig()
        {
            SetProviderServices(SqlProviderServices.ProviderInvariantName, SqlProviderServices.Instance);
        }
    }
}
