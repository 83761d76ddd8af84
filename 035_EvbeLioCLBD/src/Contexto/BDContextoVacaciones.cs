/*
 * Builds an Entity Framework 6 context in which each of its 27 entity sets is given an explicit
 * table or view name and primary key, most keys being composite. The constructor passes the engine
 * object to the HG base context and turns off database initialization, so the schema is used as it
 * already exists. OnModelCreating configures the entities in groups, and queries and saves then go
 * through the DbSet properties using those mappings.
 */
using System.Data.Entity;
using System.Data.Common;
using EvbeLio.CL.Modelo;
using EvbeLio.PP.Modelo;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;
using NovVinculacion_MPP = FendaNo.Modelo.PE.PEParticular.NovVinculacion_MPP;

namespace EvbeLio.CL.BD.Contexto
{
    /// <summary>
    /// Layers its mappings on top of whatever the base context configures in its own
    /// OnModelCreating.
    /// </summary>
    public class BDContextoVacaciones : EVROLIN.HG.BD.Contexto.HGContextoBase
    {
        public BDContextoVacaciones(EVROLIN.HG.BD.Motor motor)
            : base(motor)
        {
            // A null initializer stops EF from creating, migrating or checking the database for
            // this context type, so the tables and views named below must already exist. The
            // setting is per type, so every instance shares it.
            Database.SetInitializer<BDContextoVacaciones>(null);
        }

        /// <summary>
        /// Each DbSet is the entry point for querying and saving one entity type, and its table and
        /// key come from OnModelCreating rather than from naming conventions.
        /// </summary>
        public DbSet<VacacionesInterrumpidas_MCL> VacacionesInterrumpidas_MCL { get; set; }
        public DbSet<VacacionesInterrumpidasDet_MCL> VacacionesInterrumpidasDet_MCL { get; set; }
        public DbSet<VacacionesMotivo_MCL> VacacionesMotivo_MCL { get; set; }
        public DbSet<ActoAdministrativo_MTH> ActoAdministrativo_MTH { get; set; }
        public DbSet<VacacionesTomadas_MCL> VacacionesTomadas_MCL { get; set; }
        public DbSet<VacacionesDias_MVICL> VacacionesDias_MVICL { get; set; }
        public DbSet<VacacionesInterrumpidasDet_MVICL> VacacionesInterrumpidasDet_MVICL { get; set; }
        public DbSet<VacacionesTomadasDet_MCL> VacacionesTomadasDet_MCL { get; set; }
        public DbSet<VacacionesTomadas2_MCL> VacacionesTomadas2_MCL { get; set; }
        public DbSet<NovPeriodica_MCL> NovPeriodica_MCL { get; set; }
        public DbSet<NovOcasional_MCL> NovOcasional_MCL { get; set; }
        public DbSet<Frecuencia_MCL> Frecuencia_MCL { get; set; }
        public DbSet<Liquidacion_MCL> Liquidacion_MCL { get; set; }
        public DbSet<AusenciaTipo_MSS> AusenciaTipo_MSS { get; set; }
        public DbSet<AusenciaSubtipo_MSS> AusenciaSubtipo_MSS { get; set; }
        public DbSet<Empleado_MPP> Empleado_MPP { get; set; }
        public DbSet<Concepto_MCL> Concepto_MCL { get; set; }
        public DbSet<Vinculacion_MPP> Vinculacion_MPP { get; set; }
        public DbSet<Proceso_MCL> Proceso_MCL { get; set; }
        public DbSet<ProcesoLiquidacion_MCL> ProcesoLiquidacion_MCL { get; set; }
        /// <summary>
        /// The property name ends in _MCL, but its element type is ProcesoLiquidacionDet_MVCL, so
        /// queries through it return rows of that type read from PROCESOLIQUIDACIONDET_TCL.
        /// </summary>
        public DbSet<ProcesoLiquidacionDet_MVCL> ProcesoLiquidacionDet_MCL { get; set; }
        public DbSet<Ausencia_MSS> Ausencia_MSS { get; set; }
        public DbSet<LiquidacionDet_MCL> LiquidacionDet_MCL { get; set; }
        public DbSet<VacacionesInterrumpidas_MVICL> VacacionesInterrumpidas_MVICL { get; set; }
        public DbSet<VacacionesDerecho_MCL> VacacionesDerecho_MCL { get; set; }
        public DbSet<ColeccionConcepto_MCL> ColeccionConcepto_MCL { get; set; }
        public DbSet<NovVinculacion_MPP> NovVinculacion_MPP { get; set; }

        /// <summary>
        /// EF identifies tracked entities by the key set here, so rows that share every key value
        /// materialize as a single instance.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            #region propiedades
            modelBuilder.Entity<VacacionesInterrumpidas_MCL>().ToTable("VACACIONESINTERRUMPIDAS_TCL")
                .HasKey(m => new { m.NUMVINCULACION, m.PROCESOINTERRUPCION });

            // The key extends the parent's NUMVINCULACION and PROCESOINTERRUPCION with PERIODO and
            // PROCESOREF, so one interruption can hold several rows for the same period, told
            // apart by PROCESOREF.
            modelBuilder.Entity<VacacionesInterrumpidasDet_MCL>().ToTable("VACACIONESINTERRUMPIDASDET_TCL")
                .HasKey(m => new { m.NUMVINCULACION, m.PROCESOINTERRUPCION, m.PERIODO, m.PROCESOREF });

            // The MOTIVO column is itself part of the key, so changing it changes the entity's
            // identity.
            modelBuilder.Entity<VacacionesMotivo_MCL>().ToTable("VACACIONESMOTIVO_TCL")
                .HasKey(m => new { m.CODVACACIONESMOTIVO, m.MOTIVO, m.CODVACACIONESORIGEN });

            modelBuilder.Entity<ActoAdministrativo_MTH>().ToTable("ACTOADMINISTRATIVO_TH")
                .HasKey(m => m.CODACTOADMINISTRATIVO);

            modelBuilder.Entity<VacacionesTomadas_MCL>().ToTable("VACACIONESTOMADAS_TCL")
                .HasKey(m => new { m.NUMVINCULACION, m.PROCESO });

            // Uses the same two key columns as VacacionesTomadas_MCL but reads a different object,
            // VACACIONESTOMADAS2_VUCL.
            modelBuilder.Entity<VacacionesTomadas2_MCL>().ToTable("VACACIONESTOMADAS2_VUCL")
                .HasKey(m => new { m.NUMVINCULACION, m.PROCESO });

            base.OnModelCreating(modelBuilder);

            modelBuilder.Entity<VacacionesTomadasDet_MCL>().ToTable("VACACIONESTOMADASDET_TCL")
                .HasKey(m => new { m.NUMVINCULACION, m.PROCESO });

            //vistas
            modelBuilder.Entity<VacacionesDias_MVICL>().ToTable("VACACIONESDIAS_VICL")
                .HasKey(m => m.NUMVINCULACION);

            // This view is keyed without PROCESOREF, so view rows with equal vinculation,
            // interruption and period resolve to one entity, whereas the detail table can hold
            // several such rows.
            modelBuilder.Entity<VacacionesInterrumpidasDet_MVICL>().ToTable("VACACIONINTERRUMPIDADET_VICL")
                .HasKey(m => new { m.NUMVINCULACION, m.PROCESOINTERRUPCION, m.PERIODO });

            #endregion

            #region LLAVES
            // This second configuration of VacacionesTomadasDet_MCL replaces the two-column key
            // set earlier, because a later HasKey call on the same entity supersedes the previous
            // one. The key in effect is vinculation, process, period and TIPODISFRUTE.
            modelBuilder.Entity<VacacionesTomadasDet_MCL>().ToTable("VACACIONESTOMADASDET_TCL")
                .HasKey(m => new { m.NUMVINCULACION, m.PROCESO, m.PERIODO, m.TIPODISFRUTE });

            modelBuilder.Entity<AusenciaSubtipo_MSS>().ToTable("AUSENCIASUBTIPO_TSS")
                .HasKey(m => new { m.CODAUSENCIATIPO, m.CODAUSENCIASUBTIPO });

            modelBuilder.Entity<AusenciaTipo_MSS>().ToTable("AUSENCIATIPO_TSS")
              .HasKey(m => m.CODAUSENCIATIPO);

            modelBuilder.Entity<NovPeriodica_MCL>().ToTable("NOVPERIODICA_TCL")
                .HasKey(m => new { m.NUMVINCULACION, m.CODCONCEPTO, m.SECUENCIANOVPERIODICA });

            modelBuilder.Entity<NovOcasional_MCL>().ToTable("NOVOCASIONAL_TCL")
                .HasKey(m => new { m.NUMVINCULACION, m.SECUENCIANOVOCASIONAL });

            // A liquidation row is unique only across all seven columns. For example, two rows
            // that differ only in CLAVELIQUIDACION are distinct entities.
            modelBuilder.Entity<Liquidacion_MCL>().ToTable("LIQUIDACION_TCL")
                .HasKey(p => new { p.NUMVINCULACION, p.CODCONCEPTO, p.CODPROCEDENCIA, p.CODNOMINA, p.SECUENCIA, p.CLASECONCEPTO, p.CLAVELIQUIDACION });

            base.OnModelCreating(modelBuilder);

            #endregion

            #region propiedades
            modelBuilder.Entity<Empleado_MPP>().ToTable("EMPLEADO_TPP")
                .HasKey(m => m.CODEMPLEADO);

            modelBuilder.Entity<Concepto_MCL>().ToTable("CONCEPTO_TCL")
               .HasKey(m => m.CODCONCEPTO);

            modelBuilder.Entity<Vinculacion_MPP>().ToTable("VINCULACION_TPP")
                .HasKey(m => m.NUMVINCULACION);

            modelBuilder.Entity<Proceso_MCL>().ToTable("PROCESO_TCL")
                .HasKey(m => m.CODPROCESO);

            modelBuilder.Entity<ProcesoLiquidacion_MCL>().ToTable("PROCESOLIQUIDACION_TCL")
                .HasKey(m => m.CODNOMINA);

            // CODNOMINA alone keys ProcesoLiquidacion_MCL, while here it is paired with
            // CODPROCESOLIQUIDACIONDET, so one nomina can have many detail rows.
            modelBuilder.Entity<ProcesoLiquidacionDet_MVCL>().ToTable("PROCESOLIQUIDACIONDET_TCL")
                .HasKey(m => new { m.CODNOMINA, m.CODPROCESOLIQUIDACIONDET });

            #endregion

            #region LLAVES
            modelBuilder.Entity<NovVinculacion_MPP>().ToTable("NOVVINCULACION_TPP")
                .HasKey(m => new { m.NUMVINCULACION, m.SECUENCIANOVVINCULACION });

            modelBuilder.Entity<Ausencia_MSS>().ToTable("AUSENCIA_TSS")
                .HasKey(m => new { m.NUMVINCULACION, m.SECUENCIAAUSENCIA });

            // The detail key reuses six columns of the LIQUIDACION_TCL key, dropping
            // CLAVELIQUIDACION and adding FECHA.
            modelBuilder.Entity<LiquidacionDet_MCL>().ToTable("LIQUIDACIONDET_TCL")
                .HasKey(m => new { m.NUMVINCULACION, m.CODCONCEPTO, m.FECHA, m.CODPROCEDENCIA, m.CODNOMINA, m.CLASECONCEPTO, m.SECUENCIA });

            #endregion

            #region Vistas

            modelBuilder.Entity<VacacionesInterrumpidas_MVICL>().ToTable("VACACIONESINTERRUMPIDAS_VICL")
                .HasKey(m => new { m.NUMVINCULACION, m.PROCESOINTERRUPCION });

            // An anonymous type with one member produces a single-column key, the same as passing
            // the property directly.
            modelBuilder.Entity<Frecuencia_MCL>().ToTable("FRECUENCIA_TCL")
                .HasKey(m => new { m.CODFRECUENCIA });

            modelBuilder.Entity<VacacionesDerecho_MCL>().ToTable("VACACIONESDERECHO_TCL")
                .HasKey(m => new { m.NUMVINCULACION, m.PERIODO });

            // A concept can appear in several collections and in several classes within one
            // collection, since all three columns are needed for uniqueness.
            modelBuilder.Entity<ColeccionConcepto_MCL>().ToTable("COLECCIONCONCEPTO_TCL")
                .HasKey(m => new { m.CODCOLECCION, m.CODCONCEPTO,m.CLASECONCEPTO });

            #endregion
        }
    }
}
