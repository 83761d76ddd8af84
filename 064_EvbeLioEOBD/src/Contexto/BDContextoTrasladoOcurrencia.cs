/*
 * Exposes ten entity sets from several model namespaces through one Entity Framework 6 context
 * built on HGContextoBase, which receives the Motor passed in. The constructor turns off database
 * initialization, and OnModelCreating binds each entity to a fixed table name and its key before
 * handing the builder to the base class.
 */
namespace EvbeLio.EO.BD.Contexto
{
    using System.Data.Entity;

    using EVROLIN.HG.BD.Contexto;
    using EvbeLio.CL.Modelo;
    using EvbeLio.EO.Modelo;
    using EvbeLio.PP.Modelo;
    using EvbeLio.SS.Modelo;
    using EVROLIN.HG.BD;
    
    public class BDContextoTrasladoOcurrencia : HGContextoBase
    {
        public BDContextoTrasladoOcurrencia(Motor motor) : base(motor)
        {
            // A null initializer stops Entity Framework from creating, dropping or checking the
            // schema, so every mapped table must already exist. The setting is static per context
            // type, so it covers every instance once the first one is built.
            Database.SetInitializer<BDContextoTrasladoOcurrencia>(null);
        }

        public DbSet<CargoDependencia_MEO> CargoDependencia_MEO { get; set; }
        public DbSet<CargoEmpresa_MPP> CargoEmpresa_MPP { get; set; }
        public DbSet<CargoDepOcurrencia_MEO> CargoDepOcurrencia_MEO { get; set; }
        public DbSet<PlantaViabilizadaTipo_MH> PlantaViabilizadaTipo_MH { get; set; }
        public DbSet<VinculacionDet_MPP> VinculacionDet_MPP { get; set; }
        public DbSet<Vinculacion_MPP> Vinculacion_MPP { get; set; }
        public DbSet<OcurrenciaHistoria_MEO> OcurrenciaHistoria_MEO { get; set; }
        public DbSet<OcurrenciaHistoriaDetalle_VUEO> OcurrenciaHistoriaDetalle_VUEO { get; set; }
        public DbSet<Frecuencia_MCL> Frecuencia_MCL { get; set; }
        public DbSet<Dependencia_MEO> Dependencia_MEO { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Three columns form this key, and calls to Find must pass their values in the order
            // listed: CODDEPENDENCIA, then CODCARGOEMPRESA, then CONSECUTIVO.
            modelBuilder.Entity<CargoDependencia_MEO>().ToTable("CARGODEPENDENCIA_TEO").HasKey(m => new { m.CODDEPENDENCIA, m.CODCARGOEMPRESA, m.CONSECUTIVO });
            modelBuilder.Entity<CargoEmpresa_MPP>().ToTable("CARGOEMPRESA_TPP").HasKey(m => new { m.CODCARGOEMPRESA });
            modelBuilder.Entity<CargoDepOcurrencia_MEO>().ToTable("CARGODEPOCURRENCIA_TEO").HasKey(m => new { m.CODOCURRENCIA });
            modelBuilder.Entity<PlantaViabilizadaTipo_MH>().ToTable("PLANTAVIABILIZADATIPO_TH").HasKey(m => new { m.CODPLANTAVIABILIZADATIPO });
            // Each detail row is identified by its NUMVINCULACION together with VINCULACIONDET, so
            // Find needs both values in that order.
            modelBuilder.Entity<VinculacionDet_MPP>().ToTable("VINCULACIONDET_TPP").HasKey(m => new { m.NUMVINCULACION, m.VINCULACIONDET });
            modelBuilder.Entity<Vinculacion_MPP>().ToTable("VINCULACION_TPP").HasKey(m => new { m.NUMVINCULACION });
            modelBuilder.Entity<OcurrenciaHistoriaDetalle_VUEO>().ToTable("OCURRENCIAHISTORIADETALLE_VUEO").HasKey(m => new { m.CODOCURRENCIA });
            modelBuilder.Entity<OcurrenciaHistoria_MEO>().ToTable("OCURRENCIAHISTORIA_TEO").HasKey(m => new { m.CODOCURRENCIAHISTORIA });
            modelBuilder.Entity<Frecuencia_MCL>().ToTable("FRECUENCIA_TCL").HasKey(m => new { m.CODFRECUENCIA });
            modelBuilder.Entity<Dependencia_MEO>().ToTable("DEPENDENCIA_TEO").HasKey(m => new { m.CODDEPENDENCIA });

            // The base class gets the builder only after these mappings, so anything it configures
            // for the same entities is applied afterwards.
            base.OnModelCreating(modelBuilder);
        }    
    }
}
