/*
 * Entity Framework 6 context for the consolidated salary history database, built on
 * HGContextoBase. The constructor hands the engine to the base class and turns off database
 * initialization. OnModelCreating maps each of the nine exposed entity types to its table name and
 * declares its primary key before the base configuration runs.
 */
using EVROLIN.HG.BD.Contexto;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using EvbeLio.PP.Modelo;
using Certificacion_MPP = FendaNo.Modelo.PE.Certificacion_MPP;


namespace EvbeLio.PP.BD.Contexto
{
    /// <summary>
    /// Representa el contexto de datos (EntityFramework) que se tiene a la base de datos de la historia salarial consolidada
    /// </summary>
    public class BDContextoHistoriaSalarialConsolidada : HGContextoBase
    {

        /// <summary>
        /// Setting a null initializer stops Entity Framework from creating or checking the schema,
        /// so the tables must already exist. This setting applies to the context type and is
        /// repeated on each construction.
        /// </summary>
        public BDContextoHistoriaSalarialConsolidada(EVROLIN.HG.BD.Motor motor) : base(motor) => Database.SetInitializer<BDContextoHistoriaSalarialConsolidada>(null);

        public DbSet<HistoriaSalConsolidada_MPP> HistoriaSalConsolidada_MPP { get; set; }
        public DbSet<EstadoHistoriaSal_MPP> EstadoHistoriaSal_MPP { get; set; }
        public DbSet<MotivoHistoriaSal_MPP> MotivoHistoriaSal_MPP { get; set; }
        public DbSet<MotivoEstadoHistoriaSal_MPP> MotivoEstadoHistoriaSal_MPP { get; set; }
        public DbSet<EmpleadoBasico_M> EmpleadoBasico_M { get; set; }
        public DbSet<GestionHistoriaSalarial_MPP> GestionHistoriaSalarial_MPP { get; set; }
        public DbSet<Entidad_MH> Entidad_MH { get; set; }
        public DbSet<AuditoriaHistorialSalarial_MH> AuditoriaHistorialSalarial_MH { get; set; }
        /// <summary>
        /// This type comes from the Certificacion_MPP alias to FendaNo.Modelo.PE, not from
        /// EvbeLio.PP.Modelo.
        /// </summary>
        public DbSet<Certificacion_MPP> Certificacion_MPP { get; set; }


        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<HistoriaSalConsolidada_MPP>().ToTable("HISTORIASALCONSOLIDADA_TPP").HasKey(m => new { m.CODHISTORIASALCONSOLIDADA });
            modelBuilder.Entity<EstadoHistoriaSal_MPP>().ToTable("ESTADOHISTORIASAL_TPP").HasKey(m => new { m.CODESTADOHISTORIASAL });
            modelBuilder.Entity<MotivoHistoriaSal_MPP>().ToTable("MOTIVOHISTORIASAL_TPP").HasKey(m => new { m.CODMOTIVOHISTORIASAL });
            // This entity reads from EMPLEADO_VIPP and is keyed only by CODEMPLEADO.
            modelBuilder.Entity<EmpleadoBasico_M>().ToTable("EMPLEADO_VIPP").HasKey(m => new { m.CODEMPLEADO });
            // The composite key makes a management row unique per pair of
            // CODGESTIONHISTORIASALARIAL and CODHISTORIASALCONSOLIDADA.
            modelBuilder.Entity<GestionHistoriaSalarial_MPP>().ToTable("GESTIONHISTORIASAL_TPP").HasKey(m => new { m.CODGESTIONHISTORIASALARIAL , m.CODHISTORIASALCONSOLIDADA });
            modelBuilder.Entity<GestionHistoriaSalarial_MPP>().ToTable("GESTIONHISTORIASAL_TPP").HasKey(m => new { m.CODGESTIONHISTORIASALARIAL, m.CODHISTORIASALCONSOLIDADA });
            // Links reasons to states, so each reason and state pair can appear only once.
            modelBuilder.Entity<MotivoEstadoHistoriaSal_MPP>().ToTable("MOTIVOESTADOHISTORIASAL_TPP").HasKey(m => new { m.CODMOTIVOHISTORIASAL, m.CODESTADOHISTORIASAL });
            modelBuilder.Entity<Entidad_MH>().ToTable("ENTIDAD_TH").HasKey(m => new { m.CODENTIDAD });
            modelBuilder.Entity<AuditoriaHistorialSalarial_MH>().ToTable("AUDITORIAHISTORIALSALARIAL_TH").HasKey(m => new { m.CODAUDITORIA });
            modelBuilder.Entity<Certificacion_MPP>().ToTable("CERTIFICACION_TPP").HasKey(m => new { m.CODCERTIFICACION });
            // The base call runs after the mappings above, so HGContextoBase applies its own
            // configuration last.
            base.OnModelCreating(modelBuilder);
        }

    }
}
