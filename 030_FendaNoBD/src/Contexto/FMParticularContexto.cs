/*
 * Maps a fixed set of entity types to named database tables and chooses the database engine at run
 * time from a numeric provider setting. The constructor only stores the connection string and
 * settings. Entity Framework Core later calls OnConfiguring to pick Oracle or SQL Server, and
 * OnModelCreating to bind each entity type to its table and primary key. Callers query through the
 * DbSet properties, and every entity type they expose gets a table and key in OnModelCreating.
 */
using FendaNo.Comun;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.Particular.FM;
using FendaNo.Modelo.Pensionado;
using FendaNo.Modelo.PE.PEParticular;
using Microsoft.EntityFrameworkCore;
using System;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;

namespace FendaNo.BD.Contexto
{
    /// <summary>
    /// One context instance serves one connection string, and its provider is fixed by the settings
    /// passed in.
    /// </summary>
    public class FMParticularContexto : DbContext
    {
        /// <summary>
        /// Used only in OnConfiguring, for whichever provider the settings select.
        /// </summary>
        private readonly string _cadenaConexion;
        /// <summary>
        /// Only ProveedorBD is read from these settings.
        /// </summary>
        private readonly Settings_M _settings;
        /// <summary>
        /// Nothing is checked here; a null settings object or an unknown provider value only fails
        /// when Entity Framework first configures the context.
        /// </summary>
        public FMParticularContexto(string cadenaConexion, Settings_M settings)
        {
            _cadenaConexion = cadenaConexion;
            _settings = settings;
        }
        /// <summary>
        /// A ProveedorBD of 3 selects Oracle, with SQL generation limited to database version 19
        /// compatibility, and 1 selects SQL Server. Any other value, such as 0 or 2, throws
        /// ApplicationException on the first use of the context, not at construction.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            if (_settings.ProveedorBD == 3)
                optionsBuilder.UseOracle(_cadenaConexion, x => x.UseOracleSQLCompatibility(OracleSQLCompatibility.DatabaseVersion19));
            else if (_settings.ProveedorBD == 1)
                optionsBuilder.UseSqlServer(_cadenaConexion);
            else
                throw new ApplicationException("Proveedor de BD desconocido");
        }

        /// <summary>
        /// The null! initializers only silence nullable warnings, since the DbContext base class
        /// assigns these DbSet properties when the context is created.
        /// </summary>
        public DbSet<ProcesoNovedad_MFM> ProcesoNovedad_MFM { get; set; } = null!;
        public DbSet<ProcesoAccion_MFM> ProcesoAccion_MFM { get; set; } = null!;
        public DbSet<NovCotizante_MFM> NovCotizante_MFM { get; set; } = null!;
        public DbSet<Ciudad_MH> Ciudad_MH { get; set; } = null!;
        public DbSet<NovedadCotizanteIXDEDOR_MFM> NovedadCotizanteIXDEDOR_MFM { get; set; } = null!;
        public DbSet<AfiliadoCotizante_MFM> AfiliadoCotizante_MFM { get; set; } = null!;
        public DbSet<Proceso_MFM> Proceso_MFM { get; set; } = null!;
        /// <summary>
        /// This property name differs from its entity type, Terceros_MFM, so queries use
        /// Terceros_MCL while the rows come from TERCEROS_TCL.
        /// </summary>
        public DbSet<Terceros_MFM> Terceros_MCL { get; set; } = null!;
        public DbSet<Mensaje_MPE> Mensaje_MPE { get; set; } = null!;
        public DbSet<Empleado_MPP> Empleado_MPP { get; set; } = null!;
        public DbSet<NovPeriodica_MCL> NovPeriodica_MCL { get; set; } = null!;

        public DbSet<NovedadPadreCotizante_MFM> NovedadPadreCotizante_MFM { get; set; } = null!;
        public DbSet<Concepto_MCL> Concepto_MCL { get; set; } = null!;
        public DbSet<Factor_MFM> Factor_MFM { get; set; } = null!;
        public DbSet<FactorTipo_MFM> FactorTipo_MFM { get; set; } = null!;
        public DbSet<Dominio_MCL> Dominio_MCL { get; set; } = null!;
        public DbSet<ReglaValidacion_MCL> ReglaValidacion_MCL { get; set; } = null!;
        public DbSet<UnidadNovedad_MCL> UnidadNovedad_MCL { get; set; } = null!;
        /// <summary>
        /// Each entity gets an explicit table name, so table names do not follow the DbSet property
        /// names. Every key is a single column except the one for NovPeriodica_MCL.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<ProcesoNovedad_MFM>().ToTable("PROCESONOVEDAD_TFM").HasKey(m => new { m.CODPROCESONOVEDAD });
            modelBuilder.Entity<ProcesoAccion_MFM>().ToTable("PROCESOACCION_TFM").HasKey(m => new { m.CODPROCESOACCION });
            modelBuilder.Entity<NovCotizante_MFM>().ToTable("NOVCOTIZANTE_TFM").HasKey(m => new { m.SECUENCIA });
            modelBuilder.Entity<Ciudad_MH>().ToTable("CIUDAD_TH").HasKey(m => new { m.CODCIUDAD });
            modelBuilder.Entity<NovedadCotizanteIXDEDOR_MFM>().ToTable("NOVCOTIZANTEFNPSM_VFM").HasKey(m => new { m.SECUENCIA });
            modelBuilder.Entity<AfiliadoCotizante_MFM>().ToTable("AFILIADOCOTIZANTE_VFM").HasKey(m => new { m.SECUENCIA });
            modelBuilder.Entity<Proceso_MFM>().ToTable("PROCESO_TFM").HasKey(m => new { m.CODPROCESO });
            modelBuilder.Entity<Terceros_MFM>().ToTable("TERCEROS_TCL").HasKey(m => new { m.CODTERCERO });
            modelBuilder.Entity<Mensaje_MPE>().ToTable("MENSAJE_TPE").HasKey(m => new { m.CODMENSAJE });
            modelBuilder.Entity<Empleado_MPP>().ToTable("EMPLEADO_TPP").HasKey(m => new { m.CODEMPLEADO });
            // Rows are identified by the pair of values, so two rows may share a NUMVINCULACION
            // when their SECUENCIANOVPERIODICA values differ.
            modelBuilder.Entity<NovPeriodica_MCL>().ToTable("NOVPERIODICA_TCL").HasKey(m => new { m.NUMVINCULACION, m.SECUENCIANOVPERIODICA });
            modelBuilder.Entity<NovedadPadreCotizante_MFM>().ToTable("NOVEDADPADRECOTIZANTE_TFM").HasKey(m => new { m.CODNOVEDAD });
            modelBuilder.Entity<Concepto_MCL>().ToTable("CONCEPTO_TCL").HasKey(m => new { m.CODCONCEPTO });
            modelBuilder.Entity<Dominio_MCL>().ToTable("DOMINIO_TCL").HasKey(m => new { m.CODDOMINIO });
            modelBuilder.Entity<ReglaValidacion_MCL>().ToTable("REGLAVALIDACION_TCL").HasKey(m => new { m.CODREGLAVALIDACION });
            modelBuilder.Entity<UnidadNovedad_MCL>().ToTable("UNIDADNOVEDAD_TCL").HasKey(m => new { m.CODUNIDADNOVEDAD });
            modelBuilder.Entity<Factor_MFM>().ToTable("FACTOR_TFM").HasKey(m => new { m.CODFACTOR });
            modelBuilder.Entity<FactorTipo_MFM>().ToTable("FACTORTIPO_TFM").HasKey(m => new { m.CODFACTORTIPO });
            // The base call runs after the custom mappings, keeping the standard model-building
            // chain intact.
            base.OnModelCreating(modelBuilder);
        }
    }
}
