/*
 * Gives an Entity Framework 6 context over the tables named in OnModelCreating, opened on a given
 * Motor through HGContextoBase. The constructor turns off database initialization. The DbSet
 * properties give typed query access. OnModelCreating binds each entity type to an existing table
 * and primary key, and Entity Framework builds its model from those mappings on first use.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.BD.Contexto;
using EvbeLio.PP.Modelo;
using EvbeLio.EO.Modelo;
using EvbeLio.CL.Modelo;
using System.Data.Entity;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;
using Ciudad_MH = EvbeLio.FM.Modelo.Ciudad_MH;
using TipoDocumentoNom_MPP = FendaNo.Modelo.FM.TipoDocumento_MFM;
using Parentesco_MPP = FendaNo.Modelo.FM.Parentesco_MFM;

namespace EvbeLio.EO.BD.Contexto {
    public class BDContextoEquipoTrabajo : HGContextoBase {
        /// <summary>
        /// Passing null as the initializer stops Entity Framework from creating, checking or
        /// migrating the schema, so the mapped tables must already exist with matching columns.
        /// </summary>
        public BDContextoEquipoTrabajo(Motor motor) : base(motor) { Database.SetInitializer<BDContextoEquipoTrabajo>(null); }
        public DbSet<EquipoTrabajo_MEO> EquipoTrabajo_MEO { get; set; }
        public DbSet<Vinculacion_MPP> Vinculacion_MPP { get; set; }
        public DbSet<VinculacionDet_MPP> VinculacionDet_MPP { get; set; }
        public DbSet<Empleado_MPP> Empleado_MPP { get; set; }
        public DbSet<Academica_MPP> Academica_MPP { get; set; }
        public DbSet<ModalidadAcademica_MPP> ModalidadAcademica_MPP { get; set; }
        public DbSet<NivelEducacion_MPP> NivelEducacion_MPP { get; set; }
        public DbSet<Institucion_MH> Institucion_MH { get; set; }
        public DbSet<IdiomaEmpleado_MPP> IdiomaEmpleado_MPP { get; set; }
        public DbSet<Familiar_MPP> Familiar_MPP { get; set; }
        /// <summary>
        /// The property is named Ciudad_MTH, but its type Ciudad_MH is mapped to CIUDAD_TH below;
        /// queries go through the property name, while the table name comes from the mapping.
        /// </summary>
        public DbSet<Ciudad_MH> Ciudad_MTH { get; set; }
        public DbSet<CargoEmpresa_MPP> CargoEmpresa_MPP { get; set; }
        /// <summary>
        /// TipoDocumentoNom_MPP is an alias for TipoDocumento_MFM from FendaNo, as Empleado_MPP and
        /// Parentesco_MPP are for FendaNo types, so these sets use model types defined in that
        /// library.
        /// </summary>
        public DbSet<TipoDocumentoNom_MPP> TipoDocumentoNom_MPP { get; set; }
        public DbSet<Parentesco_MPP> Parentesco_MPP { get; set; }
        public DbSet<Idioma_MPP> Idioma_MPP { get; set; }
        public DbSet<IdiomaNivel_MPP> IdiomaNivel_MPP { get; set; }
        public DbSet<IdiomaDestreza_MPP> IdiomaDestreza_MPP { get; set; }
        public DbSet<VacacionesDerecho_MCL> VacacionesDerecho_MCL { get; set; }
        public DbSet<VacacionesTomadasDet_MCL> VacacionesTomadasDet_MCL { get; set; }
        public DbSet<VacacionesTomadas_MCL> VacacionesTomadas_MCL { get; set; }
        public DbSet<VacacionesAplazadas_MCL> VacacionesAplazadas_MCL { get; set; }
        public DbSet<VacacionesAplazadasDet_MCL> VacacionesAplazadasDet_MCL { get; set; }

        /// <summary>
        /// Entity Framework 6 runs this once per context type and caches the resulting model, so a
        /// change here only takes effect in a new process. Each entity names its table explicitly
        /// rather than relying on convention-based pluralized names.
        /// </summary>
        protected override void OnModelCreating(System.Data.Entity.DbModelBuilder modelBuilder) {
            // A row is identified by the team code, the employee and the parent employee together,
            // so one employee can appear under several parents in the same team.
            modelBuilder.Entity<EquipoTrabajo_MEO>().ToTable("EQUIPOTRABAJO_TEO").HasKey(m => new { m.CODEQUIPOTRABAJO, m.CODEMPLEADO, m.CODEMPLEADOPADRE });
            modelBuilder.Entity<Vinculacion_MPP>().ToTable("VINCULACION_TPP").HasKey(m => m.NUMVINCULACION);
            modelBuilder.Entity<VinculacionDet_MPP>().ToTable("VINCULACIONDET_TPP").HasKey(m => new { m.NUMVINCULACION, m.VINCULACIONDET });
            modelBuilder.Entity<Empleado_MPP>().ToTable("EMPLEADO_TPP").HasKey(m => m.CODEMPLEADO);
            // Academic, language and family records are keyed by employee code alone, so the
            // context tracks at most one entity of each of these types per employee.
            modelBuilder.Entity<Academica_MPP>().ToTable("ACADEMICA_TPP").HasKey(m => m.CODEMPLEADO);
            modelBuilder.Entity<IdiomaEmpleado_MPP>().ToTable("IDIOMAEMPLEADO_TPP").HasKey(m => m.CODEMPLEADO);
            modelBuilder.Entity<Familiar_MPP>().ToTable("FAMILIAR_TPP").HasKey(m => m.CODEMPLEADO);
            modelBuilder.Entity<Ciudad_MH>().ToTable("CIUDAD_TH").HasKey(m => m.CODCIUDAD);
            modelBuilder.Entity<CargoEmpresa_MPP>().ToTable("CARGOEMPRESA_TPP").HasKey(m => m.CODCARGOEMPRESA);
            modelBuilder.Entity<TipoDocumentoNom_MPP>().ToTable("TIPODOCUMENTO_TPP").HasKey(m => m.CODTIPODOCUMENTO);
            modelBuilder.Entity<ModalidadAcademica_MPP>().ToTable("MODALIDADACADEMICA_TPP").HasKey(m => m.CODMODALIDADACADEMICA);
            modelBuilder.Entity<NivelEducacion_MPP>().ToTable("NIVELEDUCACION_TPP").HasKey(m => m.CODNIVELEDUCACION);
            modelBuilder.Entity<Institucion_MH>().ToTable("INSTITUCION_TH").HasKey(m => m.CODINSTITUCION);
            modelBuilder.Entity<Parentesco_MPP>().ToTable("PARENTESCO_TPP").HasKey(m => m.CODPARENTESCO);
            modelBuilder.Entity<Idioma_MPP>().ToTable("IDIOMA_TPP").HasKey(m => m.CODIDIOMA);
            modelBuilder.Entity<IdiomaNivel_MPP>().ToTable("IDIOMANIVEL_TPP").HasKey(m => m.CODIDIOMANIVEL);
            modelBuilder.Entity<IdiomaDestreza_MPP>().ToTable("IDIOMADESTREZA_TPP").HasKey(m => m.CODIDIOMADESTREZA);
            // Vacation tables are keyed by link number plus a period or process code; for example,
            // link 10 with period 2 and link 10 with period 3 are separate entitlement rows.
            modelBuilder.Entity<VacacionesDerecho_MCL>().ToTable("VACACIONESDERECHO_TCL").HasKey(m => new { m.NUMVINCULACION, m.PERIODO });
            modelBuilder.Entity<VacacionesTomadasDet_MCL>().ToTable("VACACIONESTOMADASDET_TCL").HasKey(m => new { m.NUMVINCULACION, m.PERIODO });
            modelBuilder.Entity<VacacionesTomadas_MCL>().ToTable("VACACIONESTOMADAS_TCL").HasKey(m => new { m.NUMVINCULACION, m.PROCESO });
            modelBuilder.Entity<VacacionesAplazadas_MCL>().ToTable("VACACIONESAPLAZADAS_TCL").HasKey(m => new { m.NUMVINCULACION, m.PROCESOAPLAZAMIENTO });
            // The deferral detail table uses the same two-column key as its header table
            // VACACIONESAPLAZADAS_TCL.
            modelBuilder.Entity<VacacionesAplazadasDet_MCL>().ToTable("VACACIONESAPLAZADASDET_TCL").HasKey(m => new { m.NUMVINCULACION, m.PROCESOAPLAZAMIENTO });
            // Any model configuration in the base context is applied after these mappings.
            base.OnModelCreating(modelBuilder);
        }
    }
}
