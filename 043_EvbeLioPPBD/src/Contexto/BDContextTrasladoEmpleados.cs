/*
 * An Entity Framework 6 context over employee, linkage, occurrence, branch, cost-center, frequency
 * and occurrence-status tables, with its connection set up by HGContextoBase from the given Motor.
 * OnModelCreating binds each entity type to a fixed table name and primary key. Entity Framework
 * runs it once when it builds the model, before any query.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.BD.Contexto;
using EvbeLio.CL.Modelo;
using EvbeLio.EO.Modelo;
using EvbeLio.PP.Modelo;
using System.Data.Entity;

namespace EvbeLio.PP.BD.Contexto
{
    public class BDContextTrasladoEmpleados : HGContextoBase
    {
        public BDContextTrasladoEmpleados(Motor motor) : base(motor)
        {
            // Passing null turns off Entity Framework's database initializer, so this context
            // never creates or alters the schema and every mapped table must already exist.
            Database.SetInitializer<BDContextTrasladoEmpleados>(null);
        }

        public DbSet<Empleado_MVPP> Empleado_MVPP { get; set; }
        public DbSet<Vinculacion_MPP> Vinculacion_MPP { get; set; }
        public DbSet<VinculacionDet_MPP> VinculacionDet_MPP { get; set; }
        public DbSet<OcurrenciaHistoria_MEO> OcurrenciaHistoria_MEO { get; set; }
        public DbSet<InformacionTrasEmp_MVIPP> InformacionTrasEmp_MVEO { get; set; }
        public DbSet<OcurrenciaVacante_MVPP> OcurrenciaVacante_MVPP { get; set; }
        public DbSet<CargoDepOcurrencia_MEO> CargoDepOcurrencia_MEO { get; set; }
        public DbSet<Sucursal_MPP> Sucursal_MPP { get; set; }
        public DbSet<Frecuencia_MCL> Frecuencia_MCL { get; set; }


        public DbSet<Dependencia_MEO> Dependencia_MEO { get; set; }
        public DbSet<CentroCosto_MPP> CentroCosto_MPP { get; set; }
        public DbSet<CargoDepOcurrenciaHistoria_MEO> CargoDepOcurrenciaHistoria_MEO { get; set; }
        public DbSet<EstadoOcurrencia_M> EstadoOcurrencia_M { get; set; }


        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Empleado_MVPP>().ToTable("EMPLEADO_VIPP").HasKey(m => m.NUMDOCUMENTO);
            modelBuilder.Entity<Vinculacion_MPP>().ToTable("VINCULACION_TPP").HasKey(m => m.NUMVINCULACION);
            // The detail entity uses NUMVINCULACION as its only key, so Entity Framework tracks at
            // most one detail row per linkage number.
            modelBuilder.Entity<VinculacionDet_MPP>().ToTable("VINCULACIONDET_TPP").HasKey(m => m.NUMVINCULACION);
            modelBuilder.Entity<InformacionTrasEmp_MVIPP>().ToTable("INFORMACIONTRASEMP_VIPP").HasKey(m => m.CODEMPLEADO);
            modelBuilder.Entity<OcurrenciaVacante_MVPP>().ToTable("OCURRENCIAVACANTE_VIPP").HasKey(m => m.CODOCURRENCIA);
            modelBuilder.Entity<CargoDepOcurrencia_MEO>().ToTable("CARGODEPOCURRENCIA_TEO").HasKey(m => m.CODOCURRENCIA);
            modelBuilder.Entity<Sucursal_MPP>().ToTable("SUCURSAL_TPP").HasKey(m => m.CODSUCURSAL);
            modelBuilder.Entity<OcurrenciaHistoria_MEO>().ToTable("OCURRENCIAHISTORIA_TEO").HasKey(m => m.CODOCURRENCIAHISTORIA);
            modelBuilder.Entity<Frecuencia_MCL>().ToTable("FRECUENCIA_TCL").HasKey(m => m.CODFRECUENCIA);
            // This is a composite key: history rows are identified by occurrence code plus
            // CONSECUTIVO, so one occurrence can have several rows.
            modelBuilder.Entity<CargoDepOcurrenciaHistoria_MEO>().ToTable("CARGODEPOCURRENCIAHISTORIA_TEO").HasKey(m => new { m.CODOCURRENCIA, m.CONSECUTIVO });
            modelBuilder.Entity<Dependencia_MEO>().ToTable("DEPENDENCIA_TEO").HasKey(m => m.CODDEPENDENCIA);
            modelBuilder.Entity<CentroCosto_MPP>().ToTable("CENTROCOSTO_TPP").HasKey(m => m.CODCENTROCOSTO);
            // EstadoOcurrencia_M is read from ESTADOOCURRENCIAAMENAZA_VPP and keyed by
            // CODOCURRENCIAHISTORIA.
            modelBuilder.Entity<EstadoOcurrencia_M>().ToTable("ESTADOOCURRENCIAAMENAZA_VPP").HasKey(m => m.CODOCURRENCIAHISTORIA);

            // Hands the builder to HGContextoBase after the local mappings are registered.
            base.OnModelCreating(modelBuilder);
        }
    }
}
