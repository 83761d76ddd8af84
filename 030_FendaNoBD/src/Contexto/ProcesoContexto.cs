/*
 * Maps twelve entity types from the FM, PE and AH model namespaces onto fixed table names for
 * Entity Framework Core, and picks Oracle or SQL Server separately for each instance. The
 * constructor only stores the connection string and the settings. Nothing reads them until EF
 * first needs options and calls OnConfiguring, so an unknown provider value shows up on first use,
 * not at construction. OnModelCreating then declares each table name and its primary key, which is
 * either one column or a composite.
 */
using FendaNo.Comun;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using Oracle.EntityFrameworkCore;
using Oracle.EntityFrameworkCore.Infrastructure;
using System;


namespace FendaNo.BD.Contexto
{
    public class ProcesoContexto : DbContext
    {
        /// <summary>
        /// Read only in OnConfiguring and passed as given to whichever provider is chosen.
        /// </summary>
        private readonly string _cadenaConexion;
        /// <summary>
        /// Only its ProveedorBD value is read, and it is compared against EnumProveedorBD members
        /// cast to int.
        /// </summary>
        private readonly Settings_M _settings;

        public ProcesoContexto(string cadenaConexion, Settings_M settings)
        {
            _cadenaConexion = cadenaConexion;
            _settings = settings;
        }

        /// <summary>
        /// The context has no options constructor, so this is the only place a provider is set. A
        /// ProveedorBD matching neither enum member throws ApplicationException here.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // The Oracle branch sets DatabaseVersion19 compatibility, so the provider generates
            // SQL that Oracle Database 19 accepts.
            if (_settings.ProveedorBD == (int)EnumProveedorBD.Oracle)
                optionsBuilder.UseOracle(_cadenaConexion, x => x.UseOracleSQLCompatibility(OracleSQLCompatibility.DatabaseVersion19));
            else if (_settings.ProveedorBD == (int)EnumProveedorBD.SQLServer)
                optionsBuilder.UseSqlServer(_cadenaConexion); // Usa SQL Server
            else
                throw new ApplicationException("Proveedor de BD desconocido");

        }

        /// <summary>
        /// EF Core assigns these set properties when the context is created, and each entity type
        /// also gets an explicit table and key below.
        /// </summary>
        public DbSet<Proceso_MFM> Proceso_MFM { get; set; }
        public DbSet<PrestacionEconomica_MPE> PrestacionEconomica_MPE { get; set; }
        public DbSet<EstadoPrestacion_MPE> EstadoPrestacion_MPE { get; set; }
        public DbSet<Novedad_MFM> Novedad_MFM { get; set; }
        public DbSet<EstadoNovedad_MFM> EstadoNovedad_MFM { get; set; }
        public DbSet<Alerta2_MFM> Alerta2_MFM { get; set; }
        public DbSet<AlertaRol2_MFM> AlertaRol2_MFM { get; set; }
        public DbSet<RolUsuario_MH> RolUsuario_MH { get; set; }
        public DbSet<AlertaUsuario_MFM> AlertaUsuario_MFM { get; set; }
        public DbSet<Log_MFM> Log_MFM { get; set; }
        public DbSet<Indicador_MFM> Indicador_MFM { get; set; }
        public DbSet<AliasNumeroDet_MFM> AliasNumeroDet_MFM { get; set; }

        /// <summary>
        /// Table names are stated explicitly rather than taken from the set names. Keys are given
        /// as anonymous types whose member order sets the column order of a composite key.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Proceso_MFM>().ToTable("PROCESO_TFM")
                .HasKey(m => new { CODPROCESO = m.CODPROCESO });
            modelBuilder.Entity<PrestacionEconomica_MPE>().ToTable("PRESTACIONECONOMICA_TPE")
                .HasKey(m => new { CODPRESTACIONECONOMICA = m.CODPRESTACIONECONOMICA });
            modelBuilder.Entity<EstadoPrestacion_MPE>().ToTable("ESTADOPRESTACION_TPE")
                .HasKey(m => new { CODESTADOPRESTACION = m.CODESTADOPRESTACION });
            modelBuilder.Entity<Novedad_MFM>().ToTable("NOVEDAD_TFM")
                .HasKey(m => new { CODNOVEDAD = m.CODNOVEDAD });
            modelBuilder.Entity<EstadoNovedad_MFM>().ToTable("ESTADONOVEDAD_TFM")
                .HasKey(m => new { CODESTADONOVEDAD = m.CODESTADONOVEDAD });
            modelBuilder.Entity<Alerta2_MFM>().ToTable("ALERTA2_TFM")
                .HasKey(m => new { CODALERTA = m.CODALERTA });

            // From here the keys are composite: each CODALERTA and ROL pair is unique, so one
            // alert can link to many roles but to each role only once.
            modelBuilder.Entity<AlertaRol2_MFM>().ToTable("ALERTAROL2_TFM")
                .HasKey(m => new { CODALERTA = m.CODALERTA, ROL = m.ROL });
            // In the same way, ROLUSUARIO_TH allows one row per ROL and USUARIO pair, and
            // ALERTAUSUARIO_TFM allows one row per CODALERTA and USUARIO pair.
            modelBuilder.Entity<RolUsuario_MH>().ToTable("ROLUSUARIO_TH")
                .HasKey(m => new { ROL = m.ROL, USUARIO = m.USUARIO });
            modelBuilder.Entity<AlertaUsuario_MFM>().ToTable("ALERTAUSUARIO_TFM")
                .HasKey(m => new { CODALERTA = m.CODALERTA, USUARIO = m.USUARIO });
            modelBuilder.Entity<Log_MFM>().ToTable("LOG_TFM")
                .HasKey(m => new { ID = m.ID });
            modelBuilder.Entity<Indicador_MFM>().ToTable("INDICADOR_TFM")
                .HasKey(m => new { CODINDICADOR = m.CODINDICADOR });
            // Keyed by CODALIASNUMERO plus CODENTRADA, so one alias number can hold many entries,
            // each CODENTRADA appearing once under it.
            modelBuilder.Entity<AliasNumeroDet_MFM>().ToTable("ALIASNUMERODET_TFM")
                .HasKey(m => new
                {
                    CODALIASNUMERO = m.CODALIASNUMERO,
                    CODENTRADA = m.CODENTRADA
                });

            // Runs after all the mappings above, so these mappings are already on the builder when
            // base model building runs.
            base.OnModelCreating(modelBuilder);
        }
    }
}
