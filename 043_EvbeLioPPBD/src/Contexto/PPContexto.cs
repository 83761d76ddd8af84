/*
 * Gives Entity Framework 6 a data context for this module. The constructor hands the engine value
 * to HGContextoBase and turns off database initialization. The DbSet properties expose the mapped
 * entity sets for querying and saving, and OnModelCreating binds each entity type to a table name
 * and primary key before the base configuration runs. Every DbSet declared here has a matching
 * ToTable and HasKey call. Several types come from other namespaces through using aliases, so a
 * property name such as Docente_MPP or TipoDocumentoNom_MPP can differ from the class it holds.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.BD.Contexto;
using EvbeLio.GE.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using Docente_MPP = FendaNo.Modelo.PP.TO.Docente_MPP_TO;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;
using FNA_MCL = EvbeLio.CL.Modelo.FNA_MCL;
using OrigenVincDocumento_MPP = FendaNo.Modelo.PE.PEParticular.OrigenVincDocumento_MPP;
using PrestacionEconomica_MPE = FendaNo.Modelo.PE.PrestacionEconomica_MPE;
using SituacionLaboral_MPP = FendaNo.Modelo.PP.TO.SituacionLaboral_MPP_TO;
using TipoDocOrigenVinculacion_MPP = FendaNo.Modelo.PE.PEParticular.TipoDocOrigenVinculacion_MPP;
using TipoDocumentoNom_MPP = FendaNo.Modelo.PE.TipoDocumento_MPP;
using ValidacionEmpleado_MPP = FendaNo.Modelo.PE.ValidacionEmpleado_MVPP;

namespace EvbeLio.PP.BD.Contexto
{
    /// <summary>
    /// Shares its connection setup with other contexts through HGContextoBase and adds only this
    /// module's entity sets and mappings.
    /// </summary>
    public class PPContexto : HGContextoBase
    {
        /// <summary>
        /// The Motor value is passed unchanged to the base constructor, so connection details are
        /// decided there rather than in this class.
        /// </summary>
        public PPContexto(Motor motor) : base(motor)
        {
            // A null initializer stops EF from creating, migrating or checking the schema for this
            // context type, so the tables named in OnModelCreating must already exist. This is a
            // static per-type setting, so repeating it on every construction has the same effect
            // each time.
            Database.SetInitializer<PPContexto>(null);
        }

        /// <summary>
        /// Each property name matches the type or alias it holds. EF uses these sets to know which
        /// types belong to the model.
        /// </summary>
        public DbSet<Academica_MPP> Academica_MPP { get; set; }

        public DbSet<CargoEmpresa_MPP> CargoEmpresa_MPP { get; set; }

        public DbSet<Dotacion_MPP> Dotacion_MPP { get; set; }

        public DbSet<Empleado_MPP> Empleado_MPP { get; set; }

        public DbSet<ElementoDotacion_MPP> ElementoDotacion_MPP { get; set; }

        public DbSet<DotacionEntrega_MPP> DotacionEntrega_MPP { get; set; }

        public DbSet<DotacionEntregaDet_MPP> DotacionEntregaDet_MPP { get; set; }

        public DbSet<Vinculacion_MPP> Vinculacion_MPP { get; set; }

        public DbSet<VinculacionDet_MPP> VinculacionDet_MPP { get; set; }

        public DbSet<Familiar_MPP> Familiar_MPP { get; set; }

        /// <summary>
        /// Docente_MPP is an alias for Docente_MPP_TO, so queries on this set return that class.
        /// </summary>
        public DbSet<Docente_MPP> Docente_MPP { get; set; }

        public DbSet<Colsanitas_MPP> Colsanitas_MPP { get; set; }

        public DbSet<AliasNumeroDet_MH> AliasNumeroDet_MH { get; set; }

        public DbSet<Famisanar_MPP> Famisanar_MPP { get; set; }

        public DbSet<ListaValor_MTH> ListaValor_MTH { get; set; }

        public DbSet<HistoriaLaboral_MPP> HistoriaLaboral_MPP { get; set; }

        public DbSet<Conexion_MH> Conexion_MH { get; set; }

        public DbSet<Entidad_MH> Entidad_MH { get; set; }

        public DbSet<SituacionLaboral_MPP> SituacionLaboral_MPP { get; set; }

        public DbSet<EscalafonHistoria_MGE> EscalafonHistoria_MGE { get; set; }

        public DbSet<ValidacionEmpleado_MPP> ValidacionEmpleado_MPP { get; set; }

        public DbSet<ActoAdministrativo_MTH> ActoAdministrativo_MTH { get; set; }

        /// <summary>
        /// This is a different class from VinculacionDet_MPP, mapped to its own table with a
        /// shorter key.
        /// </summary>
        public DbSet<VinculacionDet_VIPP> VinculacionDet_VIPP { get; set; }

        public DbSet<AfiliacionFondo_MFM> AfiliacionFondo_MFM { get; set; }

        public DbSet<TipoDocOrigenVinculacion_MPP> TipoDocOrigenVinculacion_MPP { get; set; }

        public DbSet<OrigenVincDocumento_MPP> OrigenVincDocumento_MPP { get; set; }

        public DbSet<EmpresaDirectorio_MH> EmpresaDirectorio_MH { get; set; }

        public DbSet<ReversoVinculacion_MPP> ReversoVinculacion_MPP { get; set; }

        public DbSet<PrestacionEconomica_MPE> PrestacionEconomica_MPE { get; set; }

        public DbSet<EmpleadoActualizacion_MPP> EmpleadoActualizacion_MPP { get; set; }

        public DbSet<ReglasValidacionOV_MPP> ReglasValidacionOV_MPP { get; set; }

        /// <summary>
        /// The alias renames TipoDocumento_MPP so this property name can differ from the class it
        /// holds.
        /// </summary>
        public DbSet<TipoDocumentoNom_MPP> TipoDocumentoNom_MPP { get; set; }

        public DbSet<PagoCesantia_MCL> PagoCesantia_MCL { get; set; }

        public DbSet<PagoCesantiaExt_MCL> PagoCesantiaExt_MCL { get; set; }

        public DbSet<PrestacionInformacion_MPE> PrestacionInformacion_MPE { get; set; }

        public DbSet<FNA_MCL> FNA_MCL { get; set; }

        public DbSet<Reporte_MTH> Reporte_MTH { get; set; }

        /// <summary>
        /// EF6 builds this model once per context type and caches it for the process, so the
        /// mappings below are read on first use, not on every new context.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // For composite keys, the order of members in the anonymous type is the key order. For
            // example, DbSet.Find on Academica_MPP must receive the employee code first and the
            // consecutive second.
            modelBuilder.Entity<Academica_MPP>().ToTable("ACADEMICA_TPP").HasKey(m => new { CODEMPLEADO = m.CODEMPLEADO, CONSECUTIVO = m.CONSECUTIVO });
            modelBuilder.Entity<CargoEmpresa_MPP>().ToTable("CARGOEMPRESA_TPP").HasKey(m => m.CODCARGOEMPRESA);
            modelBuilder.Entity<Dotacion_MPP>().ToTable("DOTACION_TPP").HasKey(m => new { CODEMPLEADO = m.CODEMPLEADO, CODELEMENTODOTACION = m.CODELEMENTODOTACION });
            modelBuilder.Entity<Empleado_MPP>().ToTable("EMPLEADO_TPP").HasKey(m => m.CODEMPLEADO);
            modelBuilder.Entity<ElementoDotacion_MPP>().ToTable("ELEMENTODOTACION_TPP").HasKey(m => m.CODELEMENTODOTACION);
            modelBuilder.Entity<DotacionEntrega_MPP>().ToTable("DOTACIONENTREGA_TPP").HasKey(m => m.CODDOTACIONENTREGA);
            // A delivery detail row is identified by delivery, element and link number together.
            // The same element can therefore appear once for each link number within one delivery.
            modelBuilder.Entity<DotacionEntregaDet_MPP>().ToTable("DOTACIONENTREGADET_TPP").HasKey(m => new { CODDOTACIONENTREGA = m.CODDOTACIONENTREGA, CODELEMENTODOTACION = m.CODELEMENTODOTACION, NUMVINCULACION = m.NUMVINCULACION });

            modelBuilder.Entity<Vinculacion_MPP>().ToTable("VINCULACION_TPP").HasKey(m => m.NUMVINCULACION);
            modelBuilder.Entity<VinculacionDet_MPP>().ToTable("VINCULACIONDET_TPP").HasKey(m => new { NUMVINCULACION = m.NUMVINCULACION, VINCULACIONDET = m.VINCULACIONDET });

            modelBuilder.Entity<Familiar_MPP>().ToTable("FAMILIAR_TPP").HasKey(m => new { CODEMPLEADO = m.CODEMPLEADO, CONSECUTIVO = m.CONSECUTIVO });

            // A single-member anonymous type is equivalent to HasKey(m => m.NUMVINCULACION).
            modelBuilder.Entity<Docente_MPP>().ToTable("DOCENTE_TPP").HasKey(m => new { NUMVINCULACION = m.NUMVINCULACION });

            // The key spans four columns, so two rows for the same document and holder that differ
            // only in PERIODOFINAL are separate entities. Find needs all four values in this
            // order.
            modelBuilder.Entity<Colsanitas_MPP>().ToTable("COLSANITAS_TCL").HasKey(m => new { NUMDOCUMENTO = m.NUMDOCUMENTO, NUMDOCUMENTOTITULAR = m.NUMDOCUMENTOTITULAR, PERIODOINICIAL = m.PERIODOINICIAL, PERIODOFINAL = m.PERIODOFINAL });

            modelBuilder.Entity<Famisanar_MPP>().ToTable("FAMISANAR_TCL").HasKey(m => new { NUMDOCUMENTO = m.NUMDOCUMENTO, NUMDOCUMENTOTITULAR = m.NUMDOCUMENTOTITULAR, PERIODOINICIAL = m.PERIODOINICIAL, PERIODOFINAL = m.PERIODOFINAL });

            modelBuilder.Entity<AliasNumeroDet_MH>().ToTable("ALIASNUMERODET_TH").HasKey(m => new { CODALIASNUMERO = m.CODALIASNUMERO, CODENTRADA = m.CODENTRADA });

            // Because VALOR1 and VALOR2 are part of the key, one CODLISTAVALOR can hold many rows,
            // one per value pair.
            modelBuilder.Entity<ListaValor_MTH>().ToTable("LISTAVALOR_TH").HasKey(m => new { CODLISTAVALOR = m.CODLISTAVALOR, VALOR1 = m.VALOR1, VALOR2 = m.VALOR2 });

            modelBuilder.Entity<Conexion_MH>().ToTable("CONEXION_TH").HasKey(m => new { CODCONEXION = m.CODCONEXION });

            modelBuilder.Entity<Entidad_MH>().ToTable("ENTIDAD_TH").HasKey(m => new { CODENTIDAD = m.CODENTIDAD });

            modelBuilder.Entity<HistoriaLaboral_MPP>().ToTable("HISTORIALABORAL_MPP").HasKey(m => new { CODHISTORIALABORAL = m.CODHISTORIALABORAL });

            modelBuilder.Entity<SituacionLaboral_MPP>().ToTable("SITUACIONLABORAL_VPP").HasKey(m => new { CODEMPLEADO = m.CODEMPLEADO });

            modelBuilder.Entity<EscalafonHistoria_MGE>().ToTable("ESCALAFONHISTORIA_TGE").HasKey(m => new { CODEMPLEADO = m.CODEMPLEADO, GRADO = m.GRADO });

            modelBuilder.Entity<ValidacionEmpleado_MPP>().ToTable("VALIDACIONEMPLEADO_VPP").HasKey(m => new { CODEMPLEADO = m.CODEMPLEADO });

            modelBuilder.Entity<ActoAdministrativo_MTH>().ToTable("ACTOADMINISTRATIVO_TH").HasKey(m => new { CODACTOADMINISTRATIVO = m.CODACTOADMINISTRATIVO });

            // Only NUMVINCULACION is the key here. Within one context, rows sharing a
            // NUMVINCULACION resolve to the same tracked entity, unlike VinculacionDet_MPP, which
            // also keys on VINCULACIONDET.
            modelBuilder.Entity<VinculacionDet_VIPP>().ToTable("VINCULACIONDET_VIPP").HasKey(m => new { NUMVINCULACION = m.NUMVINCULACION });

            modelBuilder.Entity<AfiliacionFondo_MFM>().ToTable("AFILIACIONFONDO_TFM").HasKey(m => new { CODENTIDAD = m.CODENTIDAD, CODEMPLEADO = m.CODEMPLEADO, NUMVINCULACION = m.NUMVINCULACION });

            modelBuilder.Entity<TipoDocOrigenVinculacion_MPP>().ToTable("TIPODOCORIGENVINCULACION_TPP").HasKey(m => new { CODTIPODOCORIGENVINC = m.CODTIPODOCORIGENVINC });
            // Pairs a link number with a document-type code, so each link holds at most one row
            // per document type from TIPODOCORIGENVINCULACION_TPP.
            modelBuilder.Entity<OrigenVincDocumento_MPP>().ToTable("ORIGENVINCDOCUMENTO_TPP").HasKey(m => new { NUMVINCULACION = m.NUMVINCULACION, CODTIPODOCORIGENVINC = m.CODTIPODOCORIGENVINC });

            modelBuilder.Entity<EmpresaDirectorio_MH>().ToTable("EMPRESADIRECTORIO_TH").HasKey(m => new { CODEMPRESA = m.CODEMPRESA });

            modelBuilder.Entity<ReversoVinculacion_MPP>().ToTable("REVERSOVINCULACION_TPP").HasKey(m => new { NUMVINCULACION = m.NUMVINCULACION, CODEMPLEADO = m.CODEMPLEADO });

            modelBuilder.Entity<PrestacionEconomica_MPE>().ToTable("PRESTACIONECONOMICA_TPE").HasKey(m => new { CODPRESTACIONECONOMICA = m.CODPRESTACIONECONOMICA });

            modelBuilder.Entity<EmpleadoActualizacion_MPP>().ToTable("EMPLEADOACTUALIZACION_TPP").HasKey(m => new { CODEMPLEADOACTUALIZACION = m.CODEMPLEADOACTUALIZACION });

            modelBuilder.Entity<ReglasValidacionOV_MPP>().ToTable("REGLASVALIDACIONOV_TPP").HasKey(m => new { CODREGLASVALIDACIONOV = m.CODREGLASVALIDACIONOV });

            modelBuilder.Entity<TipoDocumentoNom_MPP>().ToTable("TIPODOCUMENTO_TPP").HasKey(m => new { CODTIPODOCUMENTO = m.CODTIPODOCUMENTO });

            // PagoCesantia_MCL and PagoCesantiaExt_MCL both key on CODPAGOCESANTIA. No
            // relationship between them is configured here, so each is loaded and saved on its
            // own.
            modelBuilder.Entity<PagoCesantia_MCL>().ToTable("PAGOCESANTIA_TCL").HasKey(m => new { CODPAGOCESANTIA = m.CODPAGOCESANTIA });
            modelBuilder.Entity<PagoCesantiaExt_MCL>().ToTable("PAGOCESANTIAEXT_TCL").HasKey(m => new { CODPAGOCESANTIA = m.CODPAGOCESANTIA });

            // Uses the same key name as PrestacionEconomica_MPE above, but no relationship is
            // configured between the two in this method.
            modelBuilder.Entity<PrestacionInformacion_MPE>().ToTable("PRESTACIONINFORMACION_TPE").HasKey(m => new { CODPRESTACIONECONOMICA = m.CODPRESTACIONECONOMICA });

            modelBuilder.Entity<FNA_MCL>().ToTable("FNA_TCL").HasKey(m => new { CODFNA = m.CODFNA });

            modelBuilder.Entity<Reporte_MTH>().ToTable("REPORTE_TH").HasKey(m => new { CODREPORTE = m.CODREPORTE });

            // The base configuration runs after these mappings, so on any entity type both
            // configure, the base's settings are applied last.
            base.OnModelCreating(modelBuilder);
        }
    }
}
