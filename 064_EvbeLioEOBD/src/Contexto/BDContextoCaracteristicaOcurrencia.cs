/*
 * Defines the database context that gives access to occurrence characteristics and their view,
 * occurrence reasons, position-department occurrences, occurrence history, linkages and their
 * details, alias number details, absences and frequencies. Each set is mapped to a fixed table or
 * view with its key in OnModelCreating, and the constructor hands the motor to the base context.
 */
using EVROLIN.HG.BD.Contexto;
using System.Data.Entity;
using SelectJR = EvbeLio.EO.Modelo.CaracteristicaOcurrencia_VEO;
namespace EvbeLio.EO.BD.Contexto
{
    public class BDContextoCaracteristicaOcurrencia : HGContextoBase
    {

        public DbSet<Modelo.CaracteristicaOcurrencia_MEO> CaracteristicaOcurrencia_MEO { get; set; }
        public DbSet<PP.Modelo.Vinculacion_MPP> Vinculacion_MPP { get; set; }
        public DbSet<PP.Modelo.VinculacionDet_MPP> VinculacionDet_MPP { get; set; }
        /// <summary>
        /// SelectJR is the alias for the CaracteristicaOcurrencia_VEO model, which is read from a
        /// view rather than a table.
        /// </summary>
        public DbSet<SelectJR> CaracteristicaOcurrencia_VEO { get; set; }
        public DbSet<Modelo.MotivoOcurrencia_MEO> MotivoOcurrencia_MEO { get; set; }
        public DbSet<Modelo.CargoDepOcurrencia_MEO> CargoDepOcurrencia_MEO { get; set; }
        public DbSet<Modelo.OcurrenciaHistoria_MEO> OcurrenciaHistoria_MEO { get; set; }

        public DbSet<PP.Modelo.AliasNumeroDet_MH> AliasNumeroDet_MH { get; set; }
        public DbSet<CL.Modelo.Ausencia_MSS> Ausencia_MSS { get; set; }
        public DbSet<CL.Modelo.Frecuencia_MCL> Frecuencia_MCL { get; set; }

        public BDContextoCaracteristicaOcurrencia(EVROLIN.HG.BD.Motor motor) : base(motor)
        {
            // Passing null turns off the database initializer for this context type, so Entity
            // Framework neither creates nor checks the schema and the tables must already exist.
            Database.SetInitializer<BDContextoCaracteristicaOcurrencia>(null);
        }

        // See MSDN "Configuring/Mapping Properties and Types with the Fluent API": http://go.microsoft.com/fwlink/?LinkId=246556
        // See MSDN "Configure a Code First Model": http://go.microsoft.com/fwlink/?LinkId362477
        // See MSDN "Migrations Overview": http://go.microsoft.com/fwlink/?LinkId=301884
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Modelo.CaracteristicaOcurrencia_MEO>().HasKey(m => new { m.CODOCURRENCIA, m.CODCARACTERISTICAOCURRENCIA }).ToTable("CARACTERISTICAOCURRENCIA_TEO");
            // Entity Framework needs a key even for a view, so these six columns together identify
            // a row, and rows matching on all six map to one tracked entity.
            modelBuilder.Entity<SelectJR>().ToTable("CARACTERISTICAOCURRENCIA_VEO").HasKey(m => new { m.CODOCURRENCIA, m.VACANTEDEFINITIVACONTINUIDAD, m.VACANTETEMPORALPRORROGA, m.FECHAFINAL, m.FECHAINICIAL, m.CODEMPLEADOTITULAR });
            modelBuilder.Entity<Modelo.MotivoOcurrencia_MEO>().HasKey(m => new { m.CODMOTIVOOCURRENCIA }).ToTable("MOTIVOOCURRENCIA_TEO");
            modelBuilder.Entity<Modelo.CargoDepOcurrencia_MEO>().HasKey(m => new { m.CODOCURRENCIA }).ToTable("CARGODEPOCURRENCIA_TEO");
            // Key order matters for Find: values go number of linkage first, then detail.
            modelBuilder.Entity<PP.Modelo.VinculacionDet_MPP>().HasKey(m => new { m.NUMVINCULACION, m.VINCULACIONDET }).ToTable("VINCULACIONDET_TPP");
            modelBuilder.Entity<PP.Modelo.Vinculacion_MPP>().HasKey(m => new { m.NUMVINCULACION }).ToTable("VINCULACION_TPP");
            modelBuilder.Entity<Modelo.OcurrenciaHistoria_MEO>().HasKey(m => new { m.CODOCURRENCIAHISTORIA }).ToTable("OCURRENCIAHISTORIA_TEO");
            modelBuilder.Entity<PP.Modelo.AliasNumeroDet_MH>().HasKey(m => new { m.CODALIASNUMERO, m.CODENTRADA }).ToTable("ALIASNUMERODET_TH");
            // Absences are keyed by sequence and then linkage number, so Find takes them in that
            // order.
            modelBuilder.Entity<CL.Modelo.Ausencia_MSS>().HasKey(x => new { x.SECUENCIAAUSENCIA, x.NUMVINCULACION }).ToTable("AUSENCIA_TSS");
            modelBuilder.Entity<CL.Modelo.Frecuencia_MCL>().HasKey(m => new { m.CODFRECUENCIA }).ToTable("FRECUENCIA_TCL");

            base.OnModelCreating(modelBuilder);
        }

    }
}
