/*
 * Exposes seven model sets to Entity Framework 6, each mapped to one existing table with a
 * single-column key, over the motor handed to HGContextoBase. The null initializer set in the
 * constructor keeps Entity Framework from creating or migrating that schema. Empleado_MPP is taken
 * from the FendaNo model through an alias, and the other models come from the imported model
 * namespaces.
 */
using EVROLIN.HG.BD.Contexto;
using EvbeLio.EO.Modelo;
using EvbeLio.PP.Modelo;
using System.Data.Entity;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;

namespace EvbeLio.PP.BD.Contexto {
    public class BDContextoNombramientos : HGContextoBase {
        public BDContextoNombramientos(EVROLIN.HG.BD.Motor motor) : base(motor) {
            // SetInitializer is static per context type, so each construction sets the same null
            // value again.
            Database.SetInitializer<BDContextoNombramientos>(null);
        }

        public DbSet<Empleado_MPP> Empleado_MPP { get; set; }
        public DbSet<Empleado_MVPP> Empleado_MVPP { get; set; }
        public DbSet<CargoDepOcurrencia_MEO> CargoDepOcurrencia_MEO { get; set; }
        public DbSet<Vinculacion_MPP> Vinculacion_MPP { get; set; }
        public DbSet<ActoAdministrativo_MTH> ActoAdministrativo_MTH { get; set; }
        public DbSet<VinculacionDet_MPP> VinculacionDet_MPP { get; set; }
        public DbSet<NivelContratacion_MPP> NivelContratacion_MPP { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder) {

            modelBuilder.Entity<Empleado_MPP>().
                ToTable("EMPLEADO_TPP").
                HasKey(m => m.CODEMPLEADO);

            modelBuilder.Entity<Empleado_MVPP>().
                ToTable("EMPLEADO_VIPP").
                HasKey(m => m.CODEMPLEADO);

            modelBuilder.Entity<CargoDepOcurrencia_MEO>().
                ToTable("CARGODEPOCURRENCIA_TEO").
                HasKey(m => m.CODOCURRENCIA);

            modelBuilder.Entity<Vinculacion_MPP>().
                ToTable("VINCULACION_TPP").
                HasKey(m => m.NUMVINCULACION);

            modelBuilder.Entity<ActoAdministrativo_MTH>().
                ToTable("ACTOADMINISTRATIVO_TH").
                HasKey(m => m.CODACTOADMINISTRATIVO);

            // NUMVINCULACION alone is the key here, as it is for Vinculacion_MPP, so one context
            // tracks at most one detail entity per NUMVINCULACION.
            modelBuilder.Entity<VinculacionDet_MPP>().
                ToTable("VINCULACIONDET_TPP").
                HasKey(m => m.NUMVINCULACION);

            modelBuilder.Entity<NivelContratacion_MPP>().
                ToTable("NIVELCONTRATACION_TPP").
                HasKey(m => m.CODNIVELCONTRATACION);

            base.OnModelCreating(modelBuilder);
        }
    }
}
