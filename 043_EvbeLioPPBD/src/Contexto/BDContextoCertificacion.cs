#region Directivas
using System.Data.Entity;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.BD.Contexto;
using EvbeLio.CL.Modelo;
using EvbeLio.PP.Modelo.Cetil.Entity;
using CertificacionDocumento_MPP = FendaNo.Modelo.PE.CertificacionDocumento_MPP;
using CertificacionEmpleado_MPP = FendaNo.Modelo.PE.CertificacionEmpleado_MPP;
using CertificacionTiempo_MVPP = FendaNo.Modelo.PE.CertificacionTiempo_MVPP;
using Certificacion_MPP = FendaNo.Modelo.PE.Certificacion_MPP;
using EstadoCertificacion_MPP = FendaNo.Modelo.PE.EstadoCertificacion_MPP;
using FiltroCertificacion_VPP = FendaNo.Modelo.PE.FiltroCertificacion_VPP;
using MotivoCertificacion_MPP = FendaNo.Modelo.PP.TO.MotivoCertificacion_MPP_TO;
using PasoXProcesoCertificacion_MPP = FendaNo.Modelo.PP.TO.PasoXProcesoCertificacion_MPP_TO;
using ProcesoAccionCert_MPP = FendaNo.Modelo.PE.ProcesoAccionCert_MPP;
using ProcesoCertificacion_MPP = FendaNo.Modelo.PE.ProcesoCertificacion_MPP;
using ProcesoCertxMotivoCert_MPP = FendaNo.Modelo.PE.ProcesoCertxMotivoCert_MPP;
using ProcesoPasoCert_MPP = FendaNo.Modelo.PE.ProcesoPasoCert_MPP;
using TDocumentoXCertificacion_MPP = FendaNo.Modelo.PP.TO.TDocumentoXCertificacion_MPP_TO;
#endregion
namespace EvbeLio.PP.BD.Contexto
{
    /// <summary>
    /// This context maps the certification module's entities onto existing tables and views.
    /// Connection data comes from the Motor passed to HGContextoBase.
    /// </summary>
    public class BDContextoCertificacion : HGContextoBase
    {
        /// <summary>
        /// 
        /// Constructor de la clase BDContextoCertificacion, llama al constructor base, el cual recibe los datos de conexion de la base de datos
        /// 
        /// </summary>
        /// <param name="motor">motor de base de datos</param>
        public BDContextoCertificacion(Motor motor)
            : base(motor)
        {
            // Passing null turns off Entity Framework's database initializer for this context
            // type, so it never creates, migrates or checks the schema. All tables and views
            // mapped below must already exist, and model changes do not alter them. The setting is
            // static per context type and must be in place before first use, which is why it runs
            // in the constructor; repeating it on every instance has no further effect.
            Database.SetInitializer<BDContextoCertificacion>(null);
        }
        #region Propiedades
        /// <summary>
        /// 
        /// Contexto sobre el modelo ProcesoCertificacion_MPP, se llamara por cada una de las interfaces
        /// 
        /// </summary>
        public DbSet<ProcesoCertificacion_MPP> ProcesoCertificacion_MPP { get; set; }
        /// <summary>
        /// 
        /// Contexto sobre el modelo ProcesoAccionCert_MPP, se llamara por cada una de las interfaces
        /// 
        /// </summary>
        public DbSet<ProcesoAccionCert_MPP> ProcesoAccionCert_MPP { get; set; }
        /// <summary>
        /// 
        /// Contexto sobre el modelo ProcesoPasoCert_MPP, se llamara por cada una de las interfaces
        /// 
        /// </summary>
        public DbSet<ProcesoPasoCert_MPP> ProcesoPasoCert_MPP { get; set; }
        /// <summary>
        /// 
        /// Contexto sobre el modelo Certificacion_MPP, se llamara por cada una de las interfaces
        /// 
        /// </summary>
        public DbSet<Certificacion_MPP> Certificacion_MPP { get; set; }
        /// <summary>
        /// 
        /// Contexto sobre el modelo CertificacionEmpleado_MPP, se llamara por cada una de las interfaces
        /// 
        /// </summary>
        public DbSet<CertificacionEmpleado_MPP> CertificacionEmpleado_MPP { get; set; }
        /// <summary>
        /// 
        /// Contexto sobre el modelo EstadoCertificacion_MPP, se llamara por cada una de las interfaces
        /// 
        /// </summary>
        public DbSet<EstadoCertificacion_MPP> EstadoCertificacion_MPP { get; set; }
        /// <summary>
        /// 
        /// Contexto sobre el modelo PasoXProcesoCertificacion_MPP, se llamara por cada una de las interfaces
        /// 
        /// </summary>
        public DbSet<PasoXProcesoCertificacion_MPP> PasoXProcesoCertificacion_MPP { get; set; }
        /// <summary>
        /// 
        /// Contexto sobre el modelo MotivoCertificacion_MPP, se llamara por cada una de las interfaces
        /// 
        /// </summary>
        public DbSet<MotivoCertificacion_MPP> MotivoCertificacion_MPP { get; set; }
        /// <summary>
        /// 
        /// Contexto sobre el modelo ProcesoCertxMotivoCert_MPP, se llamara por cada una de las interfaces
        /// 
        /// </summary>     
        public DbSet<ProcesoCertxMotivoCert_MPP> ProcesoCertxMotivoCert_MPP { get; set; }
        /// <summary>
        /// 
        /// Contexto sobre el modelo CertificacionAsignacion_MPP, se llamara por cada una de las interfaces
        /// 
        /// </summary> 
        public DbSet<CertificacionAsignacion_MPP> CertificacionAsignacion_MPP { get; set; }
        /// <summary>
        /// 
        /// Contexto sobre el modelo FiltroCertificacion_VPP, se llamara por cada una de las interfaces
        /// 
        /// </summary> 
        public DbSet<FiltroCertificacion_VPP> FiltroCertificacion_VPP { get; set; }
        /// <summary>
        /// 
        /// Contexto sobre el modelo Entidad_MH, se llamara por cada una de las interfaces
        /// 
        /// </summary>
        public DbSet<Entidad_MH> Entidad_MH { get; set; }
        /// <summary>
        /// 
        /// Contexto sobre el modelo CertificacionDocumento_MPP, se llamara por cada una de las interfaces
        /// 
        /// </summary> 
        public DbSet<CertificacionDocumento_MPP> CertificacionDocumentos_MPP { get; set; }

        /// <summary>
        /// 
        /// Contexto sobre el modelo TDocumentoXCertificacion_MPP, se llamara por cada una de las interfaces
        /// 
        /// </summary> 
        public DbSet<TDocumentoXCertificacion_MPP> TDocumentoXCertificacion_MPP { get; set; }

        /// <summary>
        /// 
        /// Contexto sobre el modelo CetilCodRespuesta_TPP, se llamara por cada una de las interfaces
        /// 
        /// </summary> 
        public DbSet<CetilCodRespuesta_TPP> CetilCodRespuesta_TPP { get; set; }

        /// <summary>
        /// 
        /// Contexto sobre el modelo CetilSolicitud_TPP, se llamara por cada una de las interfaces
        /// 
        /// </summary> 
        public DbSet<CetilSolicitud_TPP> CetilSolicitud_TPP { get; set; }

        /// <summary>
        /// 
        /// Contexto sobre el modelo CetilHistorialSolicitud_TPP, se llamara por cada una de las interfaces
        /// 
        /// </summary> 
        public DbSet<CetilHistorialSolicitud_TPP> CetilHistorialSolicitud_TPP { get; set; }

        /// <summary>
        /// 
        /// Contexto sobre el modelo CetilTipoDestinoCertificacion_TPP, se llamara por cada una de las interfaces
        /// 
        /// </summary> 
        public DbSet<CetilTipoDestinoCertificacion_TPP> CetilTipoDestinoCertificacion_TPP { get; set; }

        /// <summary>
        /// 
        /// Contexto sobre el modelo CetilTipoCertificacionLaboral_TPP, se llamara por cada una de las interfaces
        /// 
        /// </summary> 
        public DbSet<CetilTipoCertificacionLaboral_TPP> CetilTipoCertificacionLaboral_TPP { get; set; }

        /// <summary>
        /// 
        /// Contexto sobre el modelo CetilCodEstadoSolicitud_TPP, se llamara por cada una de las interfaces
        /// 
        /// </summary> 
        public DbSet<CetilCodEstadoSolicitud_TPP> CetilCodEstadoSolicitud_TPP { get; set; }

        /// <summary>
        /// 
        /// Contexto sobre el modelo CetilConfig_TPP, se llamara por cada una de las interfaces
        /// 
        /// </summary> 
        public DbSet<CetilConfig_TPP> CetilConfig_TPP { get; set; }

        /// <summary>
        /// 
        /// Contexto sobre el modelo CetilEmpleadores_TPP, se llamara por cada una de las interfaces
        /// 
        /// </summary> 
        public DbSet<CetilEmpleadores_TPP> CetilEmpleadores_TPP { get; set; }

        /// <summary>
        /// 
        /// Contexto sobre el modelo CetilCertLaboralDestino, se llamara por cada una de las interfaces
        /// 
        /// </summary> 
        public DbSet<CetilCertLaboralDestino> CetilCertLaboralDestino { get; set; }

        /// <summary>
        /// 
        /// Contexto sobre el modelo CetilTipoDocumento_TPP, se llamara por cada una de las interfaces
        /// 
        /// </summary> 
        public DbSet<CetilTipoDocumento_TPP> CetilTipoDocumento_TPP { get; set; }

        /// <summary>
        /// 
        /// Contexto sobre el modelo CertificacionTiempo_MVPP, se llamara por cada una de las interfaces
        /// 
        /// </summary>
        public DbSet<CertificacionTiempo_MVPP> CertificacionTiempo_MVPP { get; set; }
        
        /// <summary>
        /// 
        /// Contexto sobre el modelo EmpleadoBasico_M, se llamara por cada una de las interfaces
        /// 
        /// </summary> 
        public DbSet<EmpleadoBasico_M> EmpleadoBasico_M { get; set; }
        /// <summary>
        /// 
        /// Contexto sobre el modelo HistoriaLabConsolidada_MPP, se llamara por cada una de las interfaces
        /// 
        /// </summary> 
        public DbSet<HistoriaLabConsolidada_MPP> HistoriaLabConsolidada_MPP { get; set; }
        
        /// <summary>
        /// 
        /// Contexto sobre el modelo HistoriaSalConsolidada_MPP, se llamara por cada una de las interfaces
        /// 
        /// </summary> 
        public DbSet<HistoriaSalConsolidada_MPP> HistoriaSalConsolidada_MPP { get; set; }
        
        /// <summary>
        /// 
        /// Contexto sobre el modelo CertificacionControl_MPP, se llamara por cada una de las interfaces
        /// 
        /// </summary> 
        public DbSet<CertificacionControl_MPP> CertificacionControl_MPP { get; set; }

        /// <summary>
        /// 
        /// Contexto sobre el modelo HistoriaSalConfiguracion_MPP, se llamara por cada una de las interfaces
        /// 
        /// </summary> 
        public DbSet<HistoriaSalConfiguracion_MPP> HistoriaSalConfiguracion_MPP { get; set; }

        /// <summary>
        /// 
        /// Contexto sobre el modelo CetilHistoriaLaboral_MPP, se llamara por cada una de las interfaces
        /// 
        /// </summary> 
        public DbSet<CetilHistoriaLaboral_MPP> CetilHistoriaLaboral_MPP { get; set; }

        /// <summary>
        /// 
        /// Contexto sobre el modelo CetilHistoriaSalarial_MPP, se llamara por cada una de las interfaces
        /// 
        /// </summary> 
        public DbSet<CetilHistoriaSalarial_MPP> CetilHistoriaSalarial_MPP { get; set; }

        /// <summary>
        /// 
        /// Contexto sobre el modelo HisSalConfigEntidad_MPP, se llamara por cada una de las interfaces
        /// 
        /// </summary> 
        public DbSet<HisSalConfigEntidad_MPP> HisSalConfigEntidad_MPP { get; set; }
        /// <summary>
        /// 
        /// Contexto sobre el modelo Empresa_MPP, se llamara por cada una de las interfaces
        /// 
        /// </summary> 
        public DbSet<Empresa_MPP> Empresa_MPP { get; set; }
        /// <summary>
        /// 
        /// Contexto sobre el modelo Concepto_MCL, se llamara por cada una de las interfaces
        /// 
        /// </summary> 
        public DbSet<Concepto_MCL> Concepto_MCL { get; set; }
        /// <summary>
        /// 
        /// Contexto sobre el modelo Coleccion_MH, se llamara por cada una de las interfaces
        /// 
        /// </summary> 
        public DbSet<Coleccion_MH> Coleccion_MH { get; set; }
        /// <summary>
        /// 
        /// Contexto sobre el modelo ColeccionConcepto_MCL, se llamara por cada una de las interfaces
        /// 
        /// </summary> 
        public DbSet<ColeccionConcepto_MCL> ColeccionConcepto_MCL { get; set; }
        #endregion
        /// <summary>
        /// 
        /// Implementacion de los mapeos relacionados entre el contexto y la base de datos
        /// 
        /// </summary> 
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Table names and keys are set explicitly because Entity Framework conventions would
            // derive a different table name from the class name. They would also find no key,
            // since no key property is named Id or TypeName plus Id, and model validation would
            // then fail.
            modelBuilder.Entity<ProcesoCertificacion_MPP>().ToTable("PROCESOCERTIFICACION_TPP").HasKey(m => new { m.CODPROCESOCERTIFICACION });
            modelBuilder.Entity<ProcesoAccionCert_MPP>().ToTable("PROCESOACCIONCERT_TPP").HasKey(m => new { m.CODPROCESOACCIONCERT });
            modelBuilder.Entity<ProcesoPasoCert_MPP>().ToTable("PROCESOPASOCERT_TPP").HasKey(m => new { m.CODPROCESOPASOCERT });
            modelBuilder.Entity<Certificacion_MPP>().ToTable("CERTIFICACION_TPP").HasKey(m => new { m.CODCERTIFICACION });
            // The key is CODCERTIFICACION alone, so each certification is treated as having one
            // employee row. If the table holds two rows with the same CODCERTIFICACION, Entity
            // Framework returns the same tracked instance for both.
            modelBuilder.Entity<CertificacionEmpleado_MPP>().ToTable("CERTIFICACIONEMPLEADO_TPP").HasKey(m => new { m.CODCERTIFICACION });
            modelBuilder.Entity<EstadoCertificacion_MPP>().ToTable("ESTADOCERTIFICACION_TPP").HasKey(m => new { m.CODESTADOCERTIFICACION });
            // For a composite key, the order of the anonymous-type members sets the key order.
            // Find therefore takes (CODPROCESOCERT, CODPROCESOPASOCERT), for example Find(3, 7)
            // for step 7 of process 3.
            modelBuilder.Entity<PasoXProcesoCertificacion_MPP>().ToTable("PASOXPROCESOCERTIFICACION_TPP").HasKey(m => new { m.CODPROCESOCERT, m.CODPROCESOPASOCERT });
            // This key lists the reason before the process, the reverse of the step mapping above.
            // Find takes (CODMOTIVOCERTIFICACION, CODPROCESOCERT).
            modelBuilder.Entity<ProcesoCertxMotivoCert_MPP>().ToTable("PROCESOCERTXMOTIVOCERT_TPP").HasKey(m => new { m.CODMOTIVOCERTIFICACION, m.CODPROCESOCERT });
            modelBuilder.Entity<MotivoCertificacion_MPP>().ToTable("MOTIVOCERTIFICACION_TPP").HasKey(m => new { m.CODMOTIVOCERTIFICACION });
            // As with the employee row, the key is CODCERTIFICACION only, so only one assignment
            // per certification can be tracked at a time.
            modelBuilder.Entity<CertificacionAsignacion_MPP>().ToTable("CERTIFICACIONASIGNACION_TPP").HasKey(m => new { m.CODCERTIFICACION });
            modelBuilder.Entity<Entidad_MH>().ToTable("ENTIDAD_TH").HasKey(m => new { m.CODENTIDAD });
            // This maps a view with CODEMPLEADO as its key. Each employee must appear once, or
            // repeated rows come back as the same entity instance.
            modelBuilder.Entity<FiltroCertificacion_VPP>().ToTable("FILTROCERTIFICACION_VPP").HasKey(m => new { m.CODEMPLEADO });
            // The key is CODCERTIFICACION only, so each certification resolves to a single
            // document row in this context.
            modelBuilder.Entity<CertificacionDocumento_MPP>().ToTable("CERTIFICACIONDOCUMENTO_TPP").HasKey(m => new { m.CODCERTIFICACION });
            modelBuilder.Entity<TDocumentoXCertificacion_MPP>().ToTable("TDOCUMENTOXCERTIFICACION_TPP").HasKey(m => new { m.CODTDOCUMENTOXCERT });
            modelBuilder.Entity<CetilCodRespuesta_TPP>().ToTable("CETILCODRESPUESTA_TPP").HasKey(m => new { m.CODRESPUESTA });
            modelBuilder.Entity<CetilSolicitud_TPP>().ToTable("CETILSOLICITUD_TPP").HasKey(m => new { m.CODSOLICITUD });
            modelBuilder.Entity<CetilHistorialSolicitud_TPP>().ToTable("CETILHISTORIALSOLIC_TPP").HasKey(m => new { m.CODHISTORIAL });
            modelBuilder.Entity<CetilTipoDestinoCertificacion_TPP>().ToTable("CETILTIPODESTINOCERT_TPP").HasKey(m => new { m.CODTIPODESTINOCERT });
            modelBuilder.Entity<CetilTipoCertificacionLaboral_TPP>().ToTable("CETILTIPOCERTLABORAL_TPP").HasKey(m => new { m.CODTIPOCERTLABORAL });
            modelBuilder.Entity<CetilCodEstadoSolicitud_TPP>().ToTable("CETILCODESTADOSOLIC_TPP").HasKey(m => new { m.CODESTADO });
            modelBuilder.Entity<CetilConfig_TPP>().ToTable("CETILCONFIG_TPP").HasKey(m => new { m.CODCONFIG });
            // The employer key pairs NITEMPLEADOR with CODSECCIONAL, so one NIT can have one row
            // per seccional.
            modelBuilder.Entity<CetilEmpleadores_TPP>().ToTable("CETILEMPLEADORES_TPP").HasKey(m => new { m.NITEMPLEADOR, m.CODSECCIONAL });
            // The table name is spelled differently from the class name, so this ToTable call is
            // what connects the two.
            modelBuilder.Entity<CetilCertLaboralDestino>().ToTable("CETILCERTLABORALXDESTINO_TPP").HasKey(m => new { m.CODCERTLABORALXDESTINO });
            modelBuilder.Entity<CetilTipoDocumento_TPP>().ToTable("CETILTIPODOCUMENTO_TPP").HasKey(m => new { m.CODTIPODOCUMENTO });
            // One certification can appear several times here. Each row is unique only by
            // certification, certification state and time state together, and Find takes them in
            // that order.
            modelBuilder.Entity<CertificacionTiempo_MVPP>().ToTable("CERTIFICACIONTIEMPO_VPP").HasKey(m => new { m.CODCERTIFICACION, m.CODESTADOCERTIFICACION, m.CODESTADOTIEMPO });
            // This maps a view keyed by employee code, so each employee must appear in only one
            // row.
            modelBuilder.Entity<EmpleadoBasico_M>().ToTable("EMPLEADO_VIPP").HasKey(m => new { m.CODEMPLEADO });
            modelBuilder.Entity<HistoriaLabConsolidada_MPP>().ToTable("HISTORIALABCONSOLIDADA_TPP").HasKey(m => new { m.CODHISTORIALABCONSOLIDADA });
            modelBuilder.Entity<HistoriaSalConsolidada_MPP>().ToTable("HISTORIASALCONSOLIDADA_TPP").HasKey(m => new { m.CODHISTORIASALCONSOLIDADA });
            // Control rows are unique per employee, entity and TIPO. An employee can have one row
            // for each TIPO within each entity.
            modelBuilder.Entity<CertificacionControl_MPP>().ToTable("CERTIFICACIONCONTROL_TPP").HasKey(m => new { m.CODEMPLEADO, m.CODENTIDAD, m.TIPO });
            modelBuilder.Entity<HistoriaSalConfiguracion_MPP>().ToTable("HISTORIASALCONFIGURACION_TPP").HasKey(m => new { m.CODHISTORIASALCONFIGURACION });
            // Labour history rows are numbered by CONSECUTIVO within each employee. The pair must
            // be unique, and Find takes employee first.
            modelBuilder.Entity<CetilHistoriaLaboral_MPP>().ToTable("CETILHISTORIALABORAL_TPP").HasKey(m => new { m.CODEMPLEADO, m.CONSECUTIVO });
            // Salary history uses the same employee and CONSECUTIVO key, in the same order, as the
            // labour history above.
            modelBuilder.Entity<CetilHistoriaSalarial_MPP>().ToTable("CETILHISTORIASALARIAL_TPP").HasKey(m => new { m.CODEMPLEADO, m.CONSECUTIVO });
            // The key is CODENTIDAD alone, so each entity has at most one salary-history
            // configuration row.
            modelBuilder.Entity<HisSalConfigEntidad_MPP>().ToTable("HISSALCONFIGENTIDAD_TPP").HasKey(m => new { m.CODENTIDAD });
            modelBuilder.Entity<Empresa_MPP>().ToTable("EMPRESA_TPP").HasKey(m => new { m.CODEMPRESA });
            modelBuilder.Entity<Concepto_MCL>().ToTable("CONCEPTO_TCL").HasKey(m => new { m.CODCONCEPTO });
            modelBuilder.Entity<Coleccion_MH>().ToTable("COLECCION_TH").HasKey(m => new { m.CODCOLECCION });
            // The link row is unique per collection and concept pair, with collection first in
            // Find.
            modelBuilder.Entity<ColeccionConcepto_MCL>().ToTable("COLECCIONCONCEPTO_TCL").HasKey(m => new { m.CODCOLECCION, m.CODCONCEPTO });
            // The base configuration runs after the mappings above, so anything it sets for these
            // same types is applied later.
            base.OnModelCreating(modelBuilder);
        }
    }
}
