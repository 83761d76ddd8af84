/*
 * An Entity Framework 6 context on HGContextoBase that maps the consolidated labor and salary
 * histories, their states and reasons, a basic employee set and the concept collection rows. The
 * constructor turns off database initialisation, and OnModelCreating names each table and key by
 * hand before calling the base.
 */
using System.Data.Entity;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.BD.Contexto;
using EvbeLio.CL.Modelo;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PE.BD.Contexto
{
    /// <summary>
    /// Contexto de las historias laboral y salarial consolidadas, su gestión (estados y motivos) y las
    /// colecciones de conceptos con que se suman los factores salariales. Escrito sobre HGContextoBase
    /// con las tablas y llaves de BDContextoHistoriaLaboralConsolidada (PP).
    /// </summary>
    public class HistoriaLabConsolidadaContexto : HGContextoBase
    {
        public HistoriaLabConsolidadaContexto(Motor motor)
            : base(motor)
        {
            // Passing null to SetInitializer stops EF from creating or checking the schema for
            // this context type, so the tables must already exist. The setting is per type, and
            // repeating it on each construction has the same effect.
            Database.SetInitializer<HistoriaLabConsolidadaContexto>(null);
        }

        public DbSet<HistoriaLabConsolidada_MPP> HistoriaLabConsolidada_MPP { get; set; }
        public DbSet<HistoriaSalConsolidada_MPP> HistoriaSalConsolidada_MPP { get; set; }
        public DbSet<EstadoHistoriaLab_MPP> EstadoHistoriaLab_MPP { get; set; }
        public DbSet<MotivoHistoriaLab_MPP> MotivoHistoriaLab_MPP { get; set; }
        public DbSet<MotivoEstadoHistoriaLab_MPP> MotivoEstadoHistoriaLab_MPP { get; set; }
        public DbSet<EmpleadoBasico_M> EmpleadoBasico_M { get; set; }
        public DbSet<GestionHistoriaLaboral_MPP> GestionHistoriaLaboral_MPP { get; set; }
        public DbSet<ColeccionConcepto_MCL> ColeccionConcepto_MCL { get; set; }

        /// <summary>
        /// Detalle de las colecciones de conceptos: las mismas filas de COLECCIONCONCEPTO_TCL (par colección y concepto).
        /// </summary>
        public IQueryable<ColeccionConcepto_MCL> ColeccionConceptoDet_MPE
        {
            // Returns the same DbSet, so both names query COLECCIONCONCEPTO_TCL. Exposed as
            // IQueryable, this name only reads and cannot add rows.
            get { return ColeccionConcepto_MCL; }
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<HistoriaLabConsolidada_MPP>().
                ToTable("HISTORIALABCONSOLIDADA_TPP").HasKey(n => new { n.CODHISTORIALABCONSOLIDADA });

            modelBuilder.Entity<HistoriaSalConsolidada_MPP>().
                ToTable("HISTORIASALCONSOLIDADA_TPP").HasKey(n => new { n.CODHISTORIASALCONSOLIDADA });

            modelBuilder.Entity<EstadoHistoriaLab_MPP>().
                ToTable("ESTADOHISTORIALAB_TPP").HasKey(n => new { n.CODESTADOHISTORIALAB });

            modelBuilder.Entity<MotivoHistoriaLab_MPP>().
                ToTable("MOTIVOHISTORIALAB_TPP").HasKey(n => new { n.CODMOTIVOHISTORIALAB });

            // With the two-part key, each reason and state pair is one row, and one reason can
            // pair with several states.
            modelBuilder.Entity<MotivoEstadoHistoriaLab_MPP>().
                ToTable("MOTIVOESTADOHISTORIALAB_TPP").HasKey(n => new { n.CODMOTIVOHISTORIALAB, n.CODESTADOHISTORIALAB });

            modelBuilder.Entity<EmpleadoBasico_M>().
                ToTable("EMPLEADO_VIPP").HasKey(n => new { n.CODEMPLEADO });

            modelBuilder.Entity<GestionHistoriaLaboral_MPP>().
                ToTable("GESTIONHISTORIALAB_TPP").HasKey(n => new { n.CODGESTIONHISTORIALABORAL, n.CODHISTORIALABCONSOLIDADA });

            // Here the key is the collection and concept pair, so in tracked queries rows sharing
            // that pair come back as one object. PEPrestacionContexto maps the same table with
            // CLASECONCEPTO as a third key part.
            modelBuilder.Entity<ColeccionConcepto_MCL>().
                ToTable("COLECCIONCONCEPTO_TCL").HasKey(n => new { n.CODCOLECCION, n.CODCONCEPTO });

            // The base call comes after the mappings so any configuration HGContextoBase adds is
            // still applied.
            base.OnModelCreating(modelBuilder);
        }
    }
}
