/*
 * Opens a separate EF Core context for the audit table AUDITORIA_TFM, picking the database
 * provider from settings rather than from injected options.
 */
using FendaNo.Comun;
using FendaNo.Modelo.AH;
using Microsoft.EntityFrameworkCore;
using System;

namespace FendaNo.BD.Contexto
{
    public class AuditoriaContexto : DbContext
    {
        private readonly string _cadenaConexion;
        private readonly Settings_M _settings;
        public AuditoriaContexto(string cadenaConexion, Settings_M settings)
        {
            _cadenaConexion = cadenaConexion;
            _settings = settings;
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // Provider code 3 selects Oracle in version 19 compatibility mode, 1 selects SQL
            // Server, and any other value throws; this runs when the context is first used, not in
            // the constructor.
            if (_settings.ProveedorBD == 3) // Oracle
                optionsBuilder.UseOracle(_cadenaConexion, x => x.UseOracleSQLCompatibility(OracleSQLCompatibility.DatabaseVersion19));
            else if (_settings.ProveedorBD == 1) // SqlServer
                optionsBuilder.UseSqlServer(_cadenaConexion);
            else
                throw new ApplicationException("Proveedor de BD desconocido");
        }

        public DbSet<Auditoria_MFM> Auditoria_MFM { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Auditoria_MFM>().ToTable("AUDITORIA_TFM").HasKey(m => new { ID = m.ID }); base.OnModelCreating(modelBuilder);
        }
    }
}
