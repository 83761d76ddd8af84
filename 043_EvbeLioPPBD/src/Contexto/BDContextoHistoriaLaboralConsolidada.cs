/*
 * Entity Framework context that maps seven entity classes to existing tables for consolidated work
 * histories, their states, reasons, reason-state links, management records, employees and
 * entities. The constructor passes the engine object to the base context and turns off schema
 * initialization. OnModelCreating binds each class to its table name and key, then runs the base
 * configuration.
 */
using System.Data.Entity;
using EVROLIN.HG.BD.Contexto;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.BD.Contexto
{
    public class BDContextoHistoriaLaboralConsolidada : HGContextoBase
    {
        #region Constructors

        public BDContextoHistoriaLaboralConsolidada(EVROLIN.HG.BD.Motor motor)
            : base(motor)
        {
            // A null initializer stops Entity Framework from creating or checking the schema, so
            // every mapped table must already exist with the names below.
            Database.SetInitializer<BDContextoHistoriaLaboralConsolidada>(null);
        }

        #endregion

        public DbSet<HistoriaLabConsolidada_MPP> HistoriaLabConsolidada_MPP { get; set; }
        public DbSet<EstadoHistoriaLab_MPP> EstadoHistoriaLab_MPP { get; set; }
        public DbSet<MotivoHistoriaLab_MPP> MotivoHistoriaLab_MPP { get; set; }
        public DbSet<MotivoEstadoHistoriaLab_MPP> MotivoEstadoHistoriaLab_MPP { get; set; }
        public DbSet<EmpleadoBasico_M> EmpleadoBasico_M { get; set; }

        public DbSet<GestionHistoriaLaboral_MPP> GestionHistoriaLaboral_MPP { get; set; }
        public DbSet<Entidad_MH> Entidad_MH { get; set; }



        #region Methods

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {

            modelBuilder.Entity<HistoriaLabConsolidada_MPP>().
                ToTable("HISTORIALABCONSOLIDADA_TPP").HasKey(n => new { n.CODHISTORIALABCONSOLIDADA });

            modelBuilder.Entity<EstadoHistoriaLab_MPP>().
                ToTable("ESTADOHISTORIALAB_TPP").HasKey(n => new { n.CODESTADOHISTORIALAB });

            modelBuilder.Entity<MotivoHistoriaLab_MPP>().
                ToTable("MOTIVOHISTORIALAB_TPP").HasKey(n => new { n.CODMOTIVOHISTORIALAB });

            // Composite key: each row is unique per reason and state pair, so one reason can be
            // linked to several states.
            modelBuilder.Entity<MotivoEstadoHistoriaLab_MPP>().
                ToTable("MOTIVOESTADOHISTORIALAB_TPP").
                HasKey(n => new { n.CODMOTIVOHISTORIALAB, n.CODESTADOHISTORIALAB});

            modelBuilder.Entity<EmpleadoBasico_M>().
                ToTable("EMPLEADO_VIPP").HasKey(n => new { n.CODEMPLEADO });


            // Keyed by management code plus consolidated-history code, tying each management
            // record to one consolidated history.
            modelBuilder.Entity<GestionHistoriaLaboral_MPP>().
                ToTable("GESTIONHISTORIALAB_TPP").HasKey(n => new { n.CODGESTIONHISTORIALABORAL, n.CODHISTORIALABCONSOLIDADA });

            modelBuilder.Entity<Entidad_MH>().
                ToTable("ENTIDAD_TH").HasKey(n => new { n.CODENTIDAD });

            // Called after the mappings above, so any base-class model configuration is applied
            // last.
            base.OnModelCreating(modelBuilder);
        }
        #endregion
    }
}
