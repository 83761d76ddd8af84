/*
 * An Entity Framework 6 context that maps seventeen entity types from several model namespaces
 * onto their tables, each with a single-column primary key. Most entities come in pairs: one on a
 * base table and one on a table whose name ends in EXT, both with the same key column. No
 * relationships between them are declared here. The constructor hands the engine object to the
 * shared base context and turns off database initialization, so the tables must already exist.
 * Queries go through the DbSet properties, and OnModelCreating supplies table names and keys
 * before the base class runs its own configuration.
 */
using EvbeLio.PE.Modelo;
using System.Data.Entity;
using AfiliadoExt_MFM = FendaNo.Modelo.PE.TO.AfiliadoExt_MFM_TO;
using Afiliado_MPE = FendaNo.Modelo.PE.TO.Afiliado_MPE_TO;
using EmbargoExt_MFM = FendaNo.Modelo.PE.TO.EmbargoExt_MFM_TO;
using Embargo_MPE = FendaNo.Modelo.PE.TO.Embargo_MPE_TO;
using EvbeLio.PP.Modelo;
using FendaNo.Modelo.PE;
using NovPeriodicaExt_MFM = FendaNo.Modelo.PE.TO.NovPeriodicaExt_MFM_TO;
using NovPeriodica_MPE = FendaNo.Modelo.PE.TO.NovPeriodica_MPE_TO;
using PrestacionInformacionExt_MPE = FendaNo.Modelo.PE.TO.PrestacionInformacionExt_MPE_TO;
using PagoCesantiaExt_MCL = EvbeLio.PP.Modelo.PagoCesantiaExt_MCL;
using PagoCesantia_MCL = EvbeLio.PP.Modelo.PagoCesantia_MCL;
using PrestacionEstadoTramite_MPP = EvbeLio.PE.Modelo.PrestacionEstadoTramite_MPP;
using PrestacionInformacion_MPE = EvbeLio.PE.Modelo.PrestacionInformacion_MPE;
using RespuestaPrestacion_MPE = EvbeLio.PE.Modelo.RespuestaPrestacion_MPE;

namespace EvbeLio.PE.BD.Contexto
{
    public class PrestacionExternaContexto : EVROLIN.HG.BD.Contexto.HGContextoBase
    {
        public PrestacionExternaContexto(EVROLIN.HG.BD.Motor motor) : base(motor)
        {
            // Passing null removes the default initializer, so EF neither creates the database nor
            // compares its model against it. A mismatch between these mappings and the real tables
            // shows up only when a query runs.
            Database.SetInitializer<PrestacionExternaContexto>(null);
        }

        /// <summary>
        /// Each set here has exactly one matching ToTable and HasKey line in OnModelCreating. A new
        /// entity needs both, or EF falls back to its own conventions for the table name and key.
        /// </summary>
        public DbSet<PrestacionEconomica_MPE> PrestacionEconomica_MPE { get; set; }
        public DbSet<PrestacionInformacion_MPE> PrestacionInformacion_MPE { get; set; }
        public DbSet<RespuestaPrestacion_MPE> RespuestaPrestacion_MPE { get; set; }
        public DbSet<PagoCesantia_MCL> PagoCesantia_MCL { get; set; }
        public DbSet<Afiliado_MPE> Afiliado_MPE { get; set; }
        public DbSet<NovPeriodica_MPE> NovPeriodica_MPE { get; set; }
        public DbSet<Embargo_MPE> Embargo_MPE { get; set; }
        public DbSet<PrestacionEconomicaExt_MPE> PrestacionEconomicaExt_MPE { get; set; }
        public DbSet<PrestacionInformacionExt_MPE> PrestacionInformacionExt_MPE { get; set; }
        public DbSet<RespuestaPrestacionExt_MPE> RespuestaPrestacionExt_MPE { get; set; }
        public DbSet<PagoCesantiaExt_MCL> PagoCesantiaExt_MCL { get; set; }
        public DbSet<AfiliadoExt_MFM> AfiliadoExt_MFM { get; set; }
        public DbSet<NovPeriodicaExt_MFM> NovPeriodicaExt_MFM { get; set; }
        public DbSet<EmbargoExt_MFM> EmbargoExt_MFM { get; set; }
        public DbSet<TipoPrestacion_MPE> TipoPrestacion_MPE { get; set; }
        public DbSet<EstadoPrestacion_MPE> EstadoPrestacion_MPE { get; set; }
        public DbSet<PrestacionEstadoTramite_MPP> PrestacionEstadoTramite_MPP { get; set; }
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<PrestacionEconomica_MPE>().ToTable("PRESTACIONECONOMICA_TPE").HasKey(m => new { m.CODPRESTACIONECONOMICA });
            // Both these and PrestacionEconomica_MPE are keyed by CODPRESTACIONECONOMICA, so each
            // table holds at most one row per value of that code. No link between the tables is
            // configured here.
            modelBuilder.Entity<PrestacionInformacion_MPE>().ToTable("PRESTACIONINFORMACION_TPE").HasKey(m => new { m.CODPRESTACIONECONOMICA });
            modelBuilder.Entity<RespuestaPrestacion_MPE>().ToTable("RESPUESTAPRESTACION_TPE").HasKey(m => new { m.CODPRESTACIONECONOMICA });
            modelBuilder.Entity<PagoCesantia_MCL>().ToTable("PAGOCESANTIA_TCL").HasKey(m => new { m.CODPAGOCESANTIA });
            modelBuilder.Entity<Afiliado_MPE>().ToTable("AFILIADO_TFM").HasKey(m => new { m.CODAFILIADO });
            modelBuilder.Entity<NovPeriodica_MPE>().ToTable("NOVPERIODICA_TFM").HasKey(m => new { m.CODNOVPERIODICA });
            modelBuilder.Entity<Embargo_MPE>().ToTable("EMBARGO_TFM").HasKey(m => new { m.CODEMBARGO });
            // Each EXT table uses the same key column as its base counterpart. For example,
            // PAGOCESANTIAEXT_TCL is keyed by CODPAGOCESANTIA, like PAGOCESANTIA_TCL.
            modelBuilder.Entity<PrestacionEconomicaExt_MPE>().ToTable("PRESTACIONECONOMICAEXT_TPE").HasKey(m => new { m.CODPRESTACIONECONOMICA });
            modelBuilder.Entity<PrestacionInformacionExt_MPE>().ToTable("PRESTACIONINFORMACIONEXT_TPE").HasKey(m => new { m.CODPRESTACIONECONOMICA });
            modelBuilder.Entity<RespuestaPrestacionExt_MPE>().ToTable("RESPUESTAPRESTACIONEXT_TPE").HasKey(m => new { m.CODPRESTACIONECONOMICA });
            modelBuilder.Entity<PagoCesantiaExt_MCL>().ToTable("PAGOCESANTIAEXT_TCL").HasKey(m => new { m.CODPAGOCESANTIA });
            modelBuilder.Entity<AfiliadoExt_MFM>().ToTable("AFILIADOEXT_TFM").HasKey(m => new { m.CODAFILIADO });
            modelBuilder.Entity<NovPeriodicaExt_MFM>().ToTable("NOVPERIODICAEXT_TFM").HasKey(m => new { m.CODNOVPERIODICA });
            modelBuilder.Entity<EmbargoExt_MFM>().ToTable("EMBARGOEXT_TFM").HasKey(m => new { m.CODEMBARGO });
            modelBuilder.Entity<TipoPrestacion_MPE>().ToTable("TIPOPRESTACION_TPE").HasKey(m => new { m.CODTIPOPRESTACION });
            modelBuilder.Entity<EstadoPrestacion_MPE>().ToTable("ESTADOPRESTACION_TPE").HasKey(m => new { m.CODESTADOPRESTACION });
            modelBuilder.Entity<PrestacionEstadoTramite_MPP>().ToTable("PRESTACIONESTADOTRAMITE_TPP").HasKey(m => new { m.CODPRESTACIONESTADOTRAMITE });
            // The base call comes last, so HGContextoBase applies its own model setup after these
            // table and key mappings.
            base.OnModelCreating(modelBuilder);
        }
    }
}
