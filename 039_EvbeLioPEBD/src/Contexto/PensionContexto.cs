using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.BD.Contexto;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using AuxilioResultadoEntidad_MPE = FendaNo.Modelo.PE.TO.AuxilioResultadoEntidad_MPE_TO;
using EvbeLio.HG.Modelo;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Pensionado;
using PensionAsignacion_MPE = FendaNo.Modelo.PE.TO.PensionAsignacion_MPE_TO;
using PensionResultadoEntidad_MPE = FendaNo.Modelo.PE.TO.PensionResultadoEntidad_MPE_TO;
using PensionResultado_MPE = FendaNo.Modelo.PE.TO.PensionResultado_MPE_TO;
using PensionRespuesta_MPE = FendaNo.Modelo.PE.TO.PensionRespuesta_MPE_TO;
using Reporte_MPE = FendaNo.Modelo.PE.TO.Reporte_MPE_TO;
using AuxilioRecurso_MPE = FendaNo.Modelo.PE.AuxilioRecurso_MPE; // the class AuxilioRecurso_M_TO lists
using Auxilio_MPE = EvbeLio.PE.Modelo.Auxilio_MPE;
using Empleado_MVPP = EvbeLio.PP.Modelo.Empleado_MVPP;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using Registraduria_MH = EvbeLio.HG.Modelo.Registraduria_MH;
using RolUsuario_MH = EvbeLio.HG.Modelo.RolUsuario_MH;
using VinculacionDet_MPP = EvbeLio.PP.Modelo.VinculacionDet_MPP;
using Vinculacion_MPP = EvbeLio.PP.Modelo.Vinculacion_MPP;
using AuxilioRespuesta_MPE = FendaNo.Modelo.PE.TO.AuxilioRespuesta_MPE_TO;

namespace EvbeLio.PE.BD.Contexto
{
    /// <summary>
    /// Entity Framework context for the pensions and benefits tables. Every entity is mapped by
    /// hand in OnModelCreating with an explicit table name and key, because the class names do not
    /// match the tables. A new DbSet needs its own ToTable and HasKey there; otherwise its table
    /// name and key fall back to Entity Framework conventions and may not match any real table.
    /// </summary>
    public class PensionContexto :  HGContextoBase
    {
        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="PensionContexto" />.
        /// </summary>
        /// <param name="motor">El motor.</param>
        public PensionContexto(Motor motor) :
            base(motor)
        {
            // A null initializer turns off database creation and model checks for this context
            // type, so the schema must already exist. A change to an entity or mapping is not
            // checked against the database, and a mismatch only shows up when a query runs. The
            // setting is static per context type, so repeating it for each new instance has no
            // further effect.
            Database.SetInitializer<PensionContexto>(null);
        }

        /// <summary>
        /// Gets or sets the prestacion m pe.
        /// </summary>
        /// <value>The prestacion m pe.</value>
        public DbSet<Prestacion_MPE> Prestacion_MPE { get; set; }
        /// <summary>
        /// Gets or sets the prestacion info m pe.
        /// </summary>
        /// <value>The prestacion info m pe.</value>
        public DbSet<PrestacionInfo_MPE> PrestacionInfo_MPE { get; set; }
        /// <summary>
        /// Gets or sets the prestacion pension m pe.
        /// </summary>
        /// <value>The prestacion pension m pe.</value>
        public DbSet<PrestacionPension_MPE> PrestacionPension_MPE { get; set; }
        /// <summary>
        /// Gets or sets the pension respuesta m pe.
        /// </summary>
        /// <value>The pension respuesta m pe.</value>
        public DbSet<PensionRespuesta_MPE> PensionRespuesta_MPE { get; set; }
        /// <summary>
        /// Gets or sets the pension resultado m pe.
        /// </summary>
        /// <value>The pension resultado m pe.</value>
        public DbSet<PensionResultado_MPE> PensionResultado_MPE { get; set; }
        public DbSet<PensionResultadoEntidad_MPE> PensionResultadoEntidad_MPE { get; set; }
        /// <summary>
        /// Gets or sets the tipo pension m pe.
        /// </summary>
        /// <value>The tipo pension m pe.</value>
        public DbSet<TipoPension_MPE> TipoPension_MPE { get; set; }
        /// <summary>
        /// Gets or sets the pension acto m pe.
        /// </summary>
        /// <value>The pension acto m pe.</value>
        public DbSet<PensionActo_MPE> PensionActo_MPE { get; set; }
        /// <summary>
        /// Gets or sets the pension acto flujo m pe.
        /// </summary>
        /// <value>The pension acto flujo m pe.</value>
        public DbSet<PensionActoFlujo_MPE> PensionActoFlujo_MPE { get; set; }
        /// <summary>
        /// Gets or sets the peticion m pe.
        /// </summary>
        /// <value>The peticion m pe.</value>
        public DbSet<Peticion_MPE> Peticion_MPE { get; set; }
        /// <summary>
        /// Gets or sets the reporte m pe.
        /// </summary>
        /// <value>The reporte m pe.</value>
        public DbSet<Reporte_MPE> Reporte_MPE { get; set; }

        /// <summary>
        /// Gets or sets the pension acto det m pe.
        /// </summary>
        /// <value>The pension acto det m pe.</value>
        public DbSet<PensionActoDet_MPE> PensionActoDet_MPE { get; set; }
        /// <summary>
        /// Gets or sets the pension asignacion m pe.
        /// </summary>
        /// <value>The pension asignacion m pe.</value>
        public DbSet<PensionAsignacion_MPE> PensionAsignacion_MPE { get; set; }
        /// <summary>
        /// Gets or sets the pension asignacion det m pe.
        /// </summary>
        /// <value>The pension asignacion det m pe.</value>
        public DbSet<PensionAsignacionDet_MPE> PensionAsignacionDet_MPE { get; set; }
        /// <summary>
        /// Gets or sets the rol usuario_ m pfm.
        /// </summary>
        /// <value>The rol usuario m pfm.</value>
        public DbSet<RolUsuario_MFM> RolUsuario_MFM { get; set; }
        /// <summary>
        /// Gets or sets the usuario_ m pfm.
        /// </summary>
        /// <value>The usuario m pfm.</value>
        public DbSet<Usuario_MFM> Usuario_MFM { get; set; }
        /// <summary>
        /// Gets or sets the rol usuario_ m th.
        /// </summary>
        /// <value>The rol usuario m th.</value>
        public DbSet<RolUsuario_MH> RolUsuario_MH { get; set; }
        /// <summary>
        /// Gets or sets the usuario_ m th.
        /// </summary>
        /// <value>The usuario m th.</value>
        public DbSet<Usuario_MH> Usuario_MH { get; set; }
        /// <summary>
        /// Gets or sets the auxilio m pe.
        /// </summary>
        /// <value>The auxilio m pe.</value>
        public DbSet<Auxilio_MPE> Auxilio_MPE { get; set; }
        /// <summary>
        /// Gets or sets the tipo prestacion auxilio m pe.
        /// </summary>
        /// <value>The tipo prestacion auxilio m pe.</value>
        public DbSet<TipoPrestacionAuxilio_MPE> TipoPrestacionAuxilio_MPE { get; set; }
        /// <summary>
        /// Gets or sets the auxilio asignacion det m pe.
        /// </summary>
        /// <value>The auxilio asignacion det m pe.</value>
        public DbSet<AuxilioAsignacionDet_MPE> AuxilioAsignacionDet_MPE { get; set; }
        /// <summary>
        /// Gets or sets the auxilio resultado m pe.
        /// </summary>
        /// <value>The auxilio resultado m pe.</value>
        public DbSet<AuxilioResultado_MPE> AuxilioResultado_MPE { get; set; }
        /// <summary>
        /// Gets or sets the auxilio resultado entidad m pe.
        /// </summary>
        /// <value>The auxilio resultado entidad m pe.</value>
        public DbSet<AuxilioResultadoEntidad_MPE> AuxilioResultadoEntidad_MPE { get; set; }
        /// <summary>
        /// Gets or sets the auxilio respuesta m pe.
        /// </summary>
        /// <value>The auxilio respuesta m pe.</value>
        public DbSet<AuxilioRespuesta_MPE> AuxilioRespuesta_MPE { get; set; }
        /// <summary>
        /// Gets or sets the auxilio acto m pe.
        /// </summary>
        /// <value>The auxilio acto m pe.</value>
        public DbSet<AuxilioActo_MPE> AuxilioActo_MPE { get; set; }
        /// <summary>
        /// Gets or sets the auxilio acto det m pe.
        /// </summary>
        /// <value>The auxilio acto det m pe.</value>
        public DbSet<AuxilioActoDet_MPE> AuxilioActoDet_MPE { get; set; }
        /// <summary>
        /// Gets or sets the auxilio acto flujo m pe.
        /// </summary>
        /// <value>The auxilio acto flujo m pe.</value>
        public DbSet<AuxilioActoFlujo_MPE> AuxilioActoFlujo_MPE { get; set; }
        /// <summary>
        /// Gets or sets the pension recurso m pe.
        /// </summary>
        /// <value>The pension recurso m pe.</value>
        public DbSet<PensionRecurso_MPE> PensionRecurso_MPE { get; set; }
        /// <summary>
        /// Gets or sets the auxilio recurso m pe.
        /// </summary>
        /// <value>The auxilio recurso m pe.</value>
        public DbSet<AuxilioRecurso_MPE> AuxilioRecurso_MPE { get; set; }
        /// <summary>
        /// Gets or sets the entidad_ m th.
        /// </summary>
        /// <value>The entidad m th.</value>
        public DbSet<Entidad_MH> Entidad_MH { get; set; }
        /// <summary>
        /// Gets or sets the prestacion resultado m pe.
        /// </summary>
        /// <value>The prestacion resultado m pe.</value>
        public DbSet<PrestacionResultado_MPE> PrestacionResultado_MPE { get; set; }
        /// <summary>
        /// Gets or sets the vinculacion m pp.
        /// </summary>
        /// <value>The vinculacion m pp.</value>
        public DbSet<Vinculacion_MPP> Vinculacion_MPP { get; set; }
        /// <summary>
        /// Gets or sets the vinculacion vista m pp.
        /// </summary>
        /// <value>The vinculacion m vpp.</value>
        public DbSet<Vinculacion_MVPP> Vinculacion_MVPP { get; set; }
        /// <summary>
        /// Gets or sets the vinculacion det m pp.
        /// </summary>
        /// <value>The vinculacion det m pp.</value>
        public DbSet<VinculacionDet_MPP> VinculacionDet_MPP { get; set; }
        /// <summary>
        /// Gets or sets the empleado m pp.
        /// </summary>
        /// <value>The empleado m pp.</value>
        public DbSet<Empleado_MPP> Empleado_MPP { get; set; }
        /// <summary>
        /// Gets or sets the empleado vista m pp.
        /// </summary>
        /// <value>The empleado m vpp.</value>
        public DbSet<Empleado_MVPP> Empleado_MVPP { get; set; }
        /// <summary>
        /// Gets or sets the causa retiro m pp.
        /// </summary>
        /// <value>The causa retiro m pp.</value>
        public DbSet<CausaRetiro_MPP> CausaRetiro_MPP { get; set; }
        /// <summary>
        /// Gets or sets the prestacion doc pension m pe.
        /// </summary>
        /// <value>The prestacion doc pension m pe.</value>
        public DbSet<PrestacionDocPension_MPE> PrestacionDocPension_MPE { get; set; }
        /// <summary>
        /// Gets or sets the tipo documento pre m pe.
        /// </summary>
        /// <value>The tipo documento pre m pe.</value>
        public DbSet<TipoDocumentoPre_MPE> TipoDocumentoPre_MPE { get; set; }
        /// <summary>
        /// Gets or sets the proceso prestacion pension m pe.
        /// </summary>
        /// <value>The proceso prestacion pension m pe.</value>
        public DbSet<ProcesoPrestacionPension_MPE> ProcesoPrestacionPension_MPE { get; set; }
        /// <summary>
        /// Gets or sets the proceso prestacion auxilio m pe.
        /// </summary>
        /// <value>The proceso prestacion auxilio m pe.</value>
        public DbSet<ProcesoPrestacionAuxilio_MPE> ProcesoPrestacionAuxilio_MPE { get; set; }
        /// <summary>
        /// Gets or sets the acto notif pension m pe.
        /// </summary>
        /// <value>The acto notif pension m pe.</value>
        public DbSet<ActoNotifPension_MPE> ActoNotifPension_MPE { get; set; }
        /// <summary>
        /// Gets or sets the acto notif auxilio m pe.
        /// </summary>
        /// <value>The acto notif auxilio m pe.</value>
        public DbSet<ActoNotifAuxilio_MPE> ActoNotifAuxilio_MPE { get; set; }
        /// <summary>
        /// Gets or sets the acto notif estado m pe.
        /// </summary>
        /// <value>The acto notif estado m pe.</value>
        public DbSet<ActoNotifEstado_MPE> ActoNotifEstado_MPE { get; set; }
        /// <summary>
        /// Gets or sets the registraduria_ m th.
        /// </summary>
        /// <value>The registraduria m th.</value>
        public DbSet<Registraduria_MH> Registraduria_MH { get; set; }
        /// <summary>
        /// Gets or sets the pension beneficiario_ m pe.
        /// </summary>
        /// <value>The pension beneficiario_ m pe.</value>
        public DbSet<PensionBeneficiario> PensionBeneficiario_MPE { get; set; }
        /// <summary>
        /// Gets or sets the pensionado representante_ m pp.
        /// </summary>
        /// <value>The pensionado representante_ m pp.</value>
        public DbSet<PensionadoRepresentante_MPP> PensionadoRepresentante_MPP { get; set; }

        /// <summary>
        /// Este método se llama cuando el modelo para un contexto se ha inicializado, pero
        ///  antes de que se haya bloqueado y se utilice para inicialiarlo. este método
        /// proporciona una oportunidad para configurar aún más el modelo que se haya descubierto
        ///  por convención y Atributos anotación antes de que quede bloqueado y se
        /// utiliza para inicialiarlo. Cualquier configuración que se realiza aquí se tendrá en cuenta
        /// preferencia a cualquier configuración que se haya realizado utilizando los atributos DataAnnotation.
        /// </summary>
        /// <param name="modelBuilder">The model builder.</param>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Prestacion, PrestacionInfo, PrestacionPension and PensionRespuesta are each keyed by
            // CODPRESTACION alone, so each holds at most one row per prestacion.
            modelBuilder.Entity<Prestacion_MPE>().ToTable("PRESTACION_TPE")
                .HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<PrestacionInfo_MPE>()
                .ToTable("PRESTACIONINFO_TPE")
                .HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<PrestacionPension_MPE>()
                .ToTable("PRESTACIONPENSION_TPE")
                .HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<PensionRespuesta_MPE>()
                .ToTable("PENSIONRESPUESTA_TPE")
                .HasKey(m => new { m.CODPRESTACION });
            // The order of members in a composite key is the order DbSet.Find expects its values.
            // Here it is Find(codTipoPension, codPrestacionResultado), and swapping the members
            // would silently change how existing Find calls read their arguments.
            modelBuilder.Entity<PensionResultado_MPE>()
                .ToTable("PENSIONRESULTADO_TPE")
                .HasKey(m => new { m.CODTIPOPENSION, m.CODPRESTACIONRESULTADO });
            // Keep this key identical to PensionResultado: one row per tipo pension and resultado
            // pair.
            modelBuilder.Entity<PensionResultadoEntidad_MPE>()
                .ToTable("PENSIONRESULTADOENTIDAD_TPE")
                .HasKey(m => new { m.CODTIPOPENSION, m.CODPRESTACIONRESULTADO });
            modelBuilder.Entity<TipoPension_MPE>().ToTable("TIPOPENSION_TPE")
                .HasKey(m => new { m.CODTIPOPENSION });
            modelBuilder.Entity<PensionActo_MPE>().ToTable("PENSIONACTO_TPE")
                .HasKey(m => new { m.CODPENSIONACTO });

            modelBuilder.Entity<PensionActoFlujo_MPE>().ToTable("PENSIONACTOFLUJO_TPE")
                .HasKey(m => new { m.CODPENSIONACTOFLUJO });

            // Peticion and Reporte belong to this module's model but live in _TH tables, not _TPE
            // tables, so the entity suffix does not tell you the table family.
            modelBuilder.Entity<Peticion_MPE>().ToTable("PETICION_TH")
                .HasKey(m => new { m.CODPETICION });
            modelBuilder.Entity<Reporte_MPE>().ToTable("REPORTE_TH")
                .HasKey(m => new { m.CODREPORTE });
            modelBuilder.Entity<PensionActoDet_MPE>().ToTable("PENSIONACTODET_TPE")
                .HasKey(m => new { m.CODPENSIONACTODET });
            modelBuilder.Entity<PensionAsignacion_MPE>().ToTable("PENSIONASIGNACION_TPE")
                .HasKey(m => new { m.CODPENSIONASIGNACION });
            // Composite key: a prestacion can appear in many assignments, but only once in each
            // one.
            modelBuilder.Entity<PensionAsignacionDet_MPE>()
                .ToTable("PENSIONASIGNACIONDET_TPE")
                .HasKey(m => new { m.CODPRESTACION, m.CODPENSIONASIGNACION });
            // There are two separate user and role stores, _TFM and _TH, with identical key
            // shapes. Key (ROL, USUARIO) lets a user hold each role only once per store.
            modelBuilder.Entity<RolUsuario_MFM>().ToTable("ROLUSUARIO_TFM")
                .HasKey(m => new { m.ROL, m.USUARIO });
            modelBuilder.Entity<Usuario_MFM>().ToTable("USUARIO_TFM")
                .HasKey(m => new { m.USUARIO });
            modelBuilder.Entity<RolUsuario_MH>().ToTable("ROLUSUARIO_TH")
                .HasKey(m => new { m.ROL, m.USUARIO });
            modelBuilder.Entity<Usuario_MH>().ToTable("USUARIO_TH")
                .HasKey(m => new { m.USUARIO });

            // Auxilio and AuxilioRespuesta follow the same one-row-per-CODPRESTACION rule as the
            // pension tables.
            modelBuilder.Entity<Auxilio_MPE>().ToTable("AUXILIO_TPE")
                .HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<TipoPrestacionAuxilio_MPE>()
                .ToTable("TIPOPRESTACIONAUXILIO_TPE")
                .HasKey(m => new { m.CODTIPOPRESTACION });
            modelBuilder.Entity<AuxilioAsignacionDet_MPE>()
                .ToTable("AUXILIOASIGNACIONDET_TPE")
                .HasKey(m => new { m.CODPRESTACION, m.CODAUXILIOASIGNACION });
            // Auxilio results are keyed by CODSUBTIPOPRESTACION, while pension results use
            // CODTIPOPENSION. Find takes (codSubtipoPrestacion, codPrestacionResultado).
            modelBuilder.Entity<AuxilioResultado_MPE>()
                .ToTable("AUXILIORESULTADO_TPE")
                .HasKey(m => new { m.CODSUBTIPOPRESTACION, m.CODPRESTACIONRESULTADO });
            modelBuilder.Entity<AuxilioResultadoEntidad_MPE>()
                .ToTable("AUXILIORESULTADOENTIDAD_TPE")
                .HasKey(m => new { m.CODSUBTIPOPRESTACION, m.CODPRESTACIONRESULTADO });
            modelBuilder.Entity<AuxilioRespuesta_MPE>()
                .ToTable("AUXILIORESPUESTA_TPE")
                .HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<AuxilioActo_MPE>().ToTable("AUXILIOACTO_TPE")
                .HasKey(m => new { m.CODAUXILIOACTO });
            modelBuilder.Entity<AuxilioActoDet_MPE>().ToTable("AUXILIOACTODET_TPE")
                .HasKey(m => new { m.CODAUXILIOACTODET });
            modelBuilder.Entity<AuxilioActoFlujo_MPE>()
                .ToTable("AUXILIOACTOFLUJO_TPE")
                .HasKey(m => new { m.CODAUXILIOACTOFLUJO });
            modelBuilder.Entity<PensionRecurso_MPE>().ToTable("PENSIONRECURSO_TPE")
                .HasKey(m => new { m.CODPENSIONRECURSO });
            modelBuilder.Entity<AuxilioRecurso_MPE>().ToTable("AUXILIORECURSO_TPE")
                .HasKey(m => new { m.CODAUXILIORECURSO });
            modelBuilder.Entity<Entidad_MH>().ToTable("ENTIDAD_TH")
                .HasKey(m => new { m.CODENTIDAD });
            modelBuilder.Entity<PrestacionResultado_MPE>()
                .ToTable("PRESTACIONRESULTADO_TPE")
                .HasKey(m => new { m.CODPRESTACIONRESULTADO });

            // Employment links are keyed by NUMVINCULACION, not by a COD column. The detail, view
            // and representative mappings below reuse that name.
            modelBuilder.Entity<Vinculacion_MPP>().ToTable("VINCULACION_TPP")
                .HasKey(m => new { m.NUMVINCULACION });
            // The _VIPP targets are read through a declared key, which Entity Framework requires
            // for every entity. Rows sharing the same NUMVINCULACION are materialized as one
            // tracked instance, so the key must be unique in that source.
            modelBuilder.Entity<Vinculacion_MVPP>().ToTable("VINCULACION_VIPP")
                .HasKey(m => new { m.NUMVINCULACION });
            // Key (NUMVINCULACION, VINCULACIONDET): each detail number is unique only within its
            // vinculacion.
            modelBuilder.Entity<VinculacionDet_MPP>().ToTable("VINCULACIONDET_TPP")
                .HasKey(m => new { m.NUMVINCULACION, m.VINCULACIONDET });
            modelBuilder.Entity<Empleado_MPP>().ToTable("EMPLEADO_TPP")
                .HasKey(m => new { m.CODEMPLEADO });
            // As with VINCULACION_VIPP, CODEMPLEADO must be unique in EMPLEADO_VIPP, or duplicate
            // rows collapse into one entity.
            modelBuilder.Entity<Empleado_MVPP>().ToTable("EMPLEADO_VIPP")
                .HasKey(m => new { m.CODEMPLEADO });
            modelBuilder.Entity<CausaRetiro_MPP>().ToTable("CAUSARETIRO_TPP")
                .HasKey(m => new { m.CODCAUSARETIRO });

            // One document row per prestacion and document type. A second document of the same
            // type for the same prestacion collides on the key.
            modelBuilder.Entity<PrestacionDocPension_MPE>()
                .ToTable("PRESTACIONDOCPENSION_TPE")
                .HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE });
            modelBuilder.Entity<TipoDocumentoPre_MPE>()
                .ToTable("TIPODOCUMENTOPRE_TPE")
                .HasKey(m => new { m.CODTIPODOCUMENTOPRE });
            modelBuilder.Entity<ProcesoPrestacionPension_MPE>()
                .ToTable("PROCESOPRESTACIONPENSION_TPE")
                .HasKey(m => new { m.CODPROCESOPRESTACIONPENSION });
            modelBuilder.Entity<ProcesoPrestacionAuxilio_MPE>()
                .ToTable("PROCESOPRESTACIONAUXILIO_TPE")
                .HasKey(m => new { m.CODPROCESOPRESTACION });
            // One notification row per prestacion and act. Find takes (codPrestacion,
            // codPensionActo) in that order.
            modelBuilder.Entity<ActoNotifPension_MPE>()
                .ToTable("ACTONOTIFPENSION_TPE")
                .HasKey(m => new { m.CODPRESTACION, m.CODPENSIONACTO });
            // Same shape as the pension notifications, with CODAUXILIOACTO as the second key
            // member.
            modelBuilder.Entity<ActoNotifAuxilio_MPE>()
                .ToTable("ACTONOTIFAUXILIO_TPE")
                .HasKey(m => new { m.CODPRESTACION, m.CODAUXILIOACTO });
            modelBuilder.Entity<ActoNotifEstado_MPE>()
                .ToTable("ACTONOTIFESTADO_TPE")
                .HasKey(m => new { m.CODACTONOTIFESTADO });
            // Registry rows are keyed by document number alone, so only one row per NUMDOCUMENTO
            // can be tracked.
            modelBuilder.Entity<Registraduria_MH>().ToTable("REGISTRADURIA_TH")
                .HasKey(m => new { m.NUMDOCUMENTO });
            // The entity type has no _MPE suffix, although its DbSet does. Key (NUMDOCUMENTO,
            // CODPRESTACION) lets one person be a beneficiary of several prestaciones, once each.
            modelBuilder.Entity<PensionBeneficiario>()
                .ToTable("PENSIONBENEFICIARIO_TPE")
                .HasKey(m => new { m.NUMDOCUMENTO, m.CODPRESTACION });
            // The document column here is NUMERODOCUMENTO, not NUMDOCUMENTO as in the registry and
            // beneficiary tables. Key (NUMERODOCUMENTO, NUMVINCULACION) allows one row per
            // representative and vinculacion.
            modelBuilder.Entity<PensionadoRepresentante_MPP>()
                .ToTable("PENSIONADOREPRESENTANTE_TPP")
                .HasKey(m => new { m.NUMERODOCUMENTO, m.NUMVINCULACION });
            // The base configuration runs after the mappings above. If it configures any of the
            // same entities, its settings are applied last and take precedence.
            base.OnModelCreating(modelBuilder);
        }
    }
}
