/*
 * Entity Framework 6 context for hour scheduling: it exposes sets for schedule headers and
 * details, employee links, job positions, calendars, accepted and executed hours and several
 * views, and OnModelCreating binds each entity to its table or view and its key. The connection
 * comes from the Motor handed to HGContextoBase. With the initializer turned off, the context
 * works against an existing schema and never creates or migrates it.
 */
using System.Data.Entity;
using EVROLIN.HG.BD.Contexto;
using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Each entity mapped below needs both ToTable and HasKey. Several names end in _VPP, and EF
    /// still requires a declared key for these.
    /// </summary>
    public class BDContextoProgramacionHoras : HGContextoBase
    {
        #region Propiedades
        public DbSet<ProgramacionHoras_MPP> ProgramacionHoras_MPP { get; set; }
        public DbSet<ProgramacionHorasDet_MPP> ProgramacionHorasDet_MPP { get; set; }
        /// <summary>
        /// Keyed by employee, link number and link detail together, so one employee can have many
        /// rows.
        /// </summary>
        public DbSet<EmpleadoVinculacionDet_MPP> EmpleadoVinculacionDet_MPP { get; set; }
        public DbSet<DistribucionBolsaHoras_VPP> DistribucionBolsaHoras_VPP { get; set; }
        public DbSet<ProgramacionHorasDet_VPP> ProgramacionHorasDet_VPP { get; set; }
        public DbSet<VinculacionDet_MPP> VinculacionDet_MPP { get; set; }
        public DbSet<Vinculacion_MPP> Vinculacion_MPP { get; set; }
        public DbSet<CalendarioDet_MH> CalendarioDet_MH { get; set; }
        public DbSet<EstadoProgramacionHoras_MPP> EstadoProgramacionHoras_MPP { get; set; }
        public DbSet<ProgramacionHoras_VPP> ProgramacionHoras_VPP { get; set; }
        public DbSet<SubTipoHoraProgramacion_MVPP> SubTipoHoraProgramacion_MVPP { get; set; }
        public DbSet<CargoEmpresa_MPP> CargoEmpresa_MPP { get; set; }
        public DbSet<Cargo_MPP> Cargo_MPP { get; set; }
        public DbSet<CargoTipo_MPP> CargoTipo_MPP { get; set; }
        public DbSet<HorasProgramacionSemana_VPP> HorasProgramacionSemana_VPP { get; set; }
        /// <summary>
        /// Resolves to the FendaNo Empleado_MPP through the using alias, not to any same-named type
        /// in the other imported namespaces.
        /// </summary>
        public DbSet<Empleado_MPP> Empleado_MPP { get; set; }
        public DbSet<ProgHorasAceptadas_MPP> ProgHorasAceptadas_MPP { get; set; }
        public DbSet<ProgHorasEjecutadas_MPP> ProgHorasEjecutadas_MPP { get; set; }
        public DbSet<DatoDigital_MH> DatoDigital_MH { get; set; }
        public DbSet<Frecuencia_MCL> Frecuencia_MCL { get; set; }
        public DbSet<NovOcasional_MCL> NovOcasional_MCL { get; set; }
        #endregion

        #region Constructores
        /// <summary>
        /// The Motor is passed straight to the base constructor, which decides how the connection
        /// is built.
        /// </summary>
        public BDContextoProgramacionHoras(Motor motor)
            : base(motor)
        {
            // The initializer is registered per context type, not per instance. Passing null stops
            // EF from creating, checking or seeding the database the first time any instance is
            // used.
            Database.SetInitializer<BDContextoProgramacionHoras>(null);
        }
        #endregion

        #region Metodos
        /// <summary>
        /// By default EF calls this once per context type and caches the resulting model, so
        /// mapping changes take effect only in a new process.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<ProgramacionHoras_MPP>().ToTable("PROGRAMACIONHORAS_TPP").HasKey(m => m.CODPROGRAMACION);
            // The order of properties in the anonymous type sets the composite key order, which
            // Find must follow.
            modelBuilder.Entity<ProgramacionHorasDet_MPP>().ToTable("PROGRAMACIONHORASDET_TPP").HasKey(m => new { m.CODPROGRAMACION, m.CODPROGRAMACIONDET });
            modelBuilder.Entity<EmpleadoVinculacionDet_MPP>().ToTable("EMPLEADOVINCULACIONDET_VPP").HasKey(m => new { m.CODEMPLEADO, m.NUMVINCULACION, m.VINCULACIONDET });
            modelBuilder.Entity<DistribucionBolsaHoras_VPP>().ToTable("DISTRUBUCIONBOLSAHORAS_VPP").HasKey(m => m.CODDISTRIBUCIOBOLSAHORA);
            modelBuilder.Entity<ProgramacionHorasDet_VPP>().ToTable("PROGRAMACIONHORASDET_VPP").HasKey(m => new { m.CODPROGRAMACION, m.CODPROGRAMACIONDET });
            modelBuilder.Entity<VinculacionDet_MPP>().ToTable("VINCULACIONDET_TPP").HasKey(m => new { m.NUMVINCULACION, m.VINCULACIONDET });
            // Concepto_MCL has no DbSet property but is still part of the model. It can be reached
            // through Set<Concepto_MCL>().
            modelBuilder.Entity<Concepto_MCL>().ToTable("CONCEPTO_TCL").HasKey(m => m.CODCONCEPTO);
            modelBuilder.Entity<Vinculacion_MPP>().ToTable("VINCULACION_TPP").HasKey(m => m.NUMVINCULACION);
            modelBuilder.Entity<CalendarioDet_MH>().ToTable("CALENDARIODET_TH").HasKey(m => new { m.CODCALENDARIO, m.FECHANOHABIL });
            modelBuilder.Entity<EstadoProgramacionHoras_MPP>().ToTable("ESTADOPROGRAMACIONHORAS_TPP").HasKey(m => m.CODESTADOPROGRAMACIONHORAS);
            modelBuilder.Entity<ProgramacionHoras_VPP>().ToTable("PROGRAMACIONHORAS_VPP").HasKey(m => m.CODPROGRAMACION);
            modelBuilder.Entity<SubTipoHoraProgramacion_MVPP>().ToTable("SUBTIPOHORAPROGRAMACION_VPP").HasKey(m => m.CODSUBTIPOHORA);
            modelBuilder.Entity<CargoEmpresa_MPP>().ToTable("CARGOEMPRESA_TPP").HasKey(m => m.CODCARGOEMPRESA);
            modelBuilder.Entity<Cargo_MPP>().ToTable("CARGO_TPP").HasKey(m => m.CODCARGO);
            modelBuilder.Entity<CargoTipo_MPP>().ToTable("CARGOTIPO_TPP").HasKey(m => m.CODCARGOTIPO);
            // This six-column key must be unique per row of the view. Rows sharing all six values
            // would be tracked as a single entity.
            modelBuilder.Entity<HorasProgramacionSemana_VPP>().ToTable("HORASPROGRAMACIONSEMANA_VPP").HasKey(m => new { m.CODPROGRAMACION, m.NUMVINCULACION, m.VINCULACIONDET, m.ANIO, m.MES, m.SEMANA });
            modelBuilder.Entity<Empleado_MPP>().ToTable("EMPLEADO_TPP").HasKey(m => m.CODEMPLEADO);
            modelBuilder.Entity<ProgHorasAceptadas_MPP>().ToTable("PROGHORASACEPTADAS_TPP").HasKey(m => m.CODPROGHORAACEPTADA);
            modelBuilder.Entity<ProgHorasEjecutadas_MPP>().ToTable("PROGHORASEJECUTADAS_TPP").HasKey(m => m.CODPROGHORAEJECUTADA);
            modelBuilder.Entity<DatoDigital_MH>().ToTable("DATODIGITAL_TH").HasKey(m => m.CODDATODIGITAL);
            modelBuilder.Entity<Frecuencia_MCL>().ToTable("FRECUENCIA_TCL").HasKey(m => m.CODFRECUENCIA);
            modelBuilder.Entity<NovOcasional_MCL>().ToTable("NOVOCASIONAL_TCL").HasKey(m => new { m.NUMVINCULACION, m.SECUENCIANOVOCASIONAL });
            // Runs HGContextoBase's own model configuration after the mappings above.
            base.OnModelCreating(modelBuilder);
        }
        #endregion
    }
}
