/*
 * Base Entity Framework Core context that either receives prebuilt options with audit info or
 * builds its own audit info from a Motor and picks the database provider itself. Both save
 * overrides run the audit step on the stored audit info before delegating to the base save.
 */
#pragma warning disable IDE0040 // Agregar modificadores de accesibilidad
using FendaNo.Modelo.AH;
using Microsoft.EntityFrameworkCore;
using Oracle.EntityFrameworkCore;

namespace FendaNo.BD.Contexto
{
    public abstract class DbContextoBase : DbContext
    {
        private readonly AuditoriaInfo_M? _auditoriaInfo;
        private readonly string? _cadenaConexion;
        private readonly Comun.Settings_M? _settings;
        /// <summary>
        /// This path leaves the connection string and settings null, so OnConfiguring adds no
        /// provider and the passed options must already carry one.
        /// </summary>
        public DbContextoBase(DbContextOptions options, AuditoriaInfo_M auditoriaInfo) : base(options)
        {
            _auditoriaInfo = auditoriaInfo;
        }

        public DbContextoBase(Motor motor, string cadenaConexion)
        {
            _auditoriaInfo = new AuditoriaInfo_M()
            {
                Usuario = motor.Usuario,
                CadenaConexion = motor.CadenaConexionFM,
                Settings = motor.Settings
            };
            _cadenaConexion = cadenaConexion;
            _settings = motor.Settings;
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // Configuring happens only when both a non-blank connection string and settings exist,
            // which is true only for the Motor constructor.
            if (!string.IsNullOrWhiteSpace(_cadenaConexion) && _settings is not null)
            {
                // Any ProveedorBD value other than Oracle or SQLServer throws when the context is
                // first configured.
                if (_settings.ProveedorBD == (int)Comun.EnumProveedorBD.Oracle)
                    optionsBuilder.UseOracle(_cadenaConexion, x => x.UseOracleSQLCompatibility(OracleSQLCompatibility.DatabaseVersion19));
                else if (_settings.ProveedorBD == (int)Comun.EnumProveedorBD.SQLServer)
                    optionsBuilder.UseSqlServer(_cadenaConexion);
                else
                    throw new ApplicationException("Proveedor de BD desconocido");
            }
        }

        public override int SaveChanges()
        {
            // Auditing runs before the base save, so any changes it makes to tracked entities are
            // saved in the same call.
            this.AgregarAuditoria(_auditoriaInfo);
            int registrosAfectados = base.SaveChanges();
            return registrosAfectados;
        }

        public async override Task<int> SaveChangesAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            await this.AgregarAuditoriaAsync(_auditoriaInfo);
            int resultado = await base.SaveChangesAsync(cancellationToken);
            return resultado;
        }
    }
}
