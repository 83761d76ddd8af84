/*
 * Defines the Entity Framework Core context for certification data: it exposes one DbSet per
 * entity, and OnModelCreating binds each tracked entity to its table and primary key. The table
 * names set here are what DbContextExtensions records as the audited object when tracked entries
 * change. A second group of sets is declared keyless, so their rows can be read as query results
 * but are never tracked or saved. Options and audit information arrive through the constructor and
 * go straight to DbContextoBase.
 */
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.AH;

namespace FendaNo.BD.Contexto
{
    /// <summary>
    /// Every set declared here gets either its table and key or its keyless flag in OnModelCreating
    /// below, and a new set needs the same.
    /// </summary>
    public class CertificacionContexto : DbContextoBase
    {
        #region Constructor

        /// <summary>
        /// Both arguments are passed unchanged to DbContextoBase; the options are typed to this
        /// context, not shared with other contexts.
        /// </summary>
        public CertificacionContexto(DbContextOptions<CertificacionContexto> options, AuditoriaInfo_M auditoriaInfo) : base(options, auditoriaInfo)
        {
        } 

        #endregion

        #region Voids Gestion Humano

        public DbSet<Entidad_MH> Entidad_MH { get; set; }
        public DbSet<EstadoCertificacion_MPP> EstadoCertificacion_MPP { get; set; }
        public DbSet<MotivoCertificacion_MPP> MotivoCertificacion_MPP { get; set; }
        public DbSet<Certificacion_MPP> Certificacion_MPP { get; set; }

        public DbSet<ProcesoCertificacion_MPP> ProcesoCertificacion_MPP { get; set; }

        public DbSet<CertificacionEmpleado_MPP> CertificacionEmpleado_MPP { get; set; }

        #endregion

        #region Voids Gestion Humano Particular

        public DbSet<EstadoInternoCertificacion_MPP> EstadoInternoCertificacion_MPP { get; set; }
        public DbSet<HistoriaLabConsolidada_MPP> HistoriaLabConsolidada_MPP { get; set; }
        public DbSet<EstadoHistoriaLab_MPP> EstadoHistoriaLab_MPP { get; set; }
        public DbSet<HistoriaSalConsolidada_MPP> HistoriaSalConsolidada_MPP { get; set; }
        public DbSet<EstadoHistoriaSal_MPP> EstadoHistoriaSal_MPP { get; set; }
        public DbSet<CertificacionDocumento_MPP> CertificacionDocumento_MPP { get; set; }
        public DbSet<TipoDocumentoPre_MPE> TipoDocumentoPre_MPE { get; set; }
        public DbSet<ProcesoPasoCert_MPP> ProcesoPasoCert_MPP { get; set; }
        public DbSet<EstadoPasoCert_MPP> EstadoPasoCert_MPP { get; set; }
        public DbSet<CertificacionTiempo_MVPP> CertificacionTiempo_MVPP { get; set; }
        /// <summary>
        /// These two property names are upper case, unlike the other sets, so code reading them
        /// must use these exact names.
        /// </summary>
        public DbSet<CertificacionTiempo_MPP> CERTIFICACIONTIEMPO_MPP { get; set; }
        public DbSet<EstadoTiempo_MPE> ESTADOTIEMPO_MPE { get; set; }
        public DbSet<PasoXProcesoCertificacion_MPP> PasoXProcesoCertificacion_MPP { get; set; }
        public DbSet<GestionHistoriaLaboral_MPP> GestionHistoriaLaboral_MPP { get; set; }
        public DbSet<GestionHistoriaSalarial_MPP> GestionHistoriaSalarial_MPP { get; set; }

        public DbSet<CertificacionAsignacion_MPP> CertificacionAsignacion_MPP { get; set; }

        /// <summary>
        /// From here to the end of the region, the sets hold result shapes that OnModelCreating
        /// configures as keyless, not tables this context writes to.
        /// </summary>
        public DbSet<CertificacionFiltroItem> CertificacionFiltroItem { get; set; }
        public DbSet<Certificacion_M> Certificacion_M { get; set; }
        public DbSet<HistoriaLabConsolidada_M> HistoriaLabConsolidada_M { get; set; }
        public DbSet<HistoriaSalConsolidada_M> HistoriaSalConsolidada_M { get; set; }
        public DbSet<CertificacionDocumento_M> CertificacionDocumento_M { get; set; }
        public DbSet<LogProcesoCertificacion_M> LogProcesoCertificacion_M { get; set; }
        #endregion









        /// <summary>
        /// EF runs this once when it builds the model, then caches that model and reuses it for
        /// later instances of this context.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {

            #region Maps Gestion Humano

            // Each mapping follows one pattern: ToTable names the table, and HasKey lists the key
            // columns through an anonymous type. One member gives a simple key; several give a
            // composite key in the listed order.
            modelBuilder.Entity<EstadoCertificacion_MPP>().ToTable("ESTADOCERTIFICACION_TPP").HasKey(m => new
            {
                m.CODESTADOCERTIFICACION
            });
            modelBuilder.Entity<MotivoCertificacion_MPP>().ToTable("MOTIVOCERTIFICACION_TPP").HasKey(m => new
            {
                m.CODMOTIVOCERTIFICACION
            });
            modelBuilder.Entity<Entidad_MH>().ToTable("ENTIDAD_TH").HasKey(m => new
            {
                m.CODENTIDAD
            });
            modelBuilder.Entity<Certificacion_MPP>().ToTable("CERTIFICACION_TPP").HasKey(m => new
             {
                 m.CODCERTIFICACION
             });
            modelBuilder.Entity<ProcesoCertificacion_MPP>().ToTable("PROCESOCERTIFICACION_TPP").HasKey(m => new
            {
                m.CODPROCESOCERTIFICACION
            });
            // The key is CODCERTIFICACION alone, so the context can track only one employee row
            // per certification. Attaching a second row with the same code throws.
            modelBuilder.Entity<CertificacionEmpleado_MPP>().ToTable("CERTIFICACIONEMPLEADO_TPP").HasKey(m => new
            {
                m.CODCERTIFICACION
            });


            #endregion

            #region Maps Gestion Humano Particular

            // Two mappings share this line: the internal state table first, then
            // HISTORIALABCONSOLIDADA_TPP keyed on CODHISTORIALABCONSOLIDADA.
            modelBuilder.Entity<EstadoInternoCertificacion_MPP>().ToTable("ESTADOINTERNOCERTIFICACION_TPP").HasKey(m => new
            {
                m.CODESTADOINTERNO
            }); modelBuilder.Entity<HistoriaLabConsolidada_MPP>().ToTable("HISTORIALABCONSOLIDADA_TPP").HasKey(m => new
            {
                m.CODHISTORIALABCONSOLIDADA
            });
            // Two mappings share this line as well: the labour history state table, then
            // HISTORIASALCONSOLIDADA_TPP keyed on CODHISTORIASALCONSOLIDADA.
            modelBuilder.Entity<EstadoHistoriaLab_MPP>().ToTable("ESTADOHISTORIALAB_TPP").HasKey(m => new
            {
                m.CODESTADOHISTORIALAB
            }); modelBuilder.Entity<HistoriaSalConsolidada_MPP>().ToTable("HISTORIASALCONSOLIDADA_TPP").HasKey(m => new
            {
                m.CODHISTORIASALCONSOLIDADA
            });
            modelBuilder.Entity<EstadoHistoriaSal_MPP>().ToTable("ESTADOHISTORIASAL_TPP").HasKey(m => new
            {
                m.CODESTADOHISTORIASAL
            });

            // The composite key allows one document row per pair of certification and pre-document
            // type. For example, certification 10 can hold type 1 and type 2, but not two rows of
            // type 1.
            modelBuilder.Entity<CertificacionDocumento_MPP>().ToTable("CERTIFICACIONDOCUMENTO_TPP").HasKey(m => new
            {
                m.CODCERTIFICACION,
                m.CODTIPODOCUMENTOPRE
            });

            modelBuilder.Entity<TipoDocumentoPre_MPE>().ToTable("TIPODOCUMENTOPRE_TPE").HasKey(m => new
            {
                m.CODTIPODOCUMENTOPRE
            });

            modelBuilder.Entity<ProcesoPasoCert_MPP>().ToTable("PROCESOPASOCERT_TPP").HasKey(m => new
            {
                m.CODPROCESOPASOCERT
            });

            modelBuilder.Entity<EstadoPasoCert_MPP>().ToTable("ESTADOPASOCERT_TPP").HasKey(m => new
            {
                m.CODESTADOPASOCERT
            });

            // Unlike CertificacionTiempo_MPP below, this type's key includes the certification
            // code, so its rows are identified per certification and state.
            modelBuilder.Entity<CertificacionTiempo_MVPP>().ToTable("CERTIFICACIONTIEMPO_VPP").HasKey(m => new
            {
                m.CODCERTIFICACION,
                m.CODESTADOCERTIFICACION
            });

            // The key is the certification state plus the time state, with no certification code,
            // so each row is identified by that state pair alone.
            modelBuilder.Entity<CertificacionTiempo_MPP>().ToTable("CERTIFICACIONTIEMPO_TPP").HasKey(m => new
            {
                m.CODESTADOCERTIFICACION,
                m.CODESTADOTIEMPO
            });

            modelBuilder.Entity<EstadoTiempo_MPE>().ToTable("ESTADOTIEMPO_TPE").HasKey(m => new
            {
                m.CODESTADOTIEMPO
            });
            // This table links processes to steps. The pair CODPROCESOCERT and CODPROCESOPASOCERT
            // is unique, so a step appears at most once in a given process.
            modelBuilder.Entity<PasoXProcesoCertificacion_MPP>().ToTable("PASOXPROCESOCERTIFICACION_TPP").HasKey(m => new
            {
                m.CODPROCESOCERT,
                m.CODPROCESOPASOCERT
            });

            // The table names here are shortened and differ from the type names, so they cannot be
            // worked out from the class name.
            modelBuilder.Entity<GestionHistoriaLaboral_MPP>().ToTable("GESTIONHISTORIALAB_TPP").HasKey(m => new
            {
                m.CODGESTIONHISTORIALABORAL
            });

            modelBuilder.Entity<GestionHistoriaSalarial_MPP>().ToTable("GESTIONHISTORIASAL_TPP").HasKey(m => new
            {
                m.CODGESTIONHISTORIASALARIAL
            });

            // Like CertificacionEmpleado_MPP, this type is keyed on the certification code alone.
            modelBuilder.Entity<CertificacionAsignacion_MPP>().ToTable("CERTIFICACIONASIGNACION_TPP").HasKey(m => new
            {
                m.CODCERTIFICACION
            });

            // Query results read by CertificacionBD (no key; read by the set's name)
            modelBuilder.Entity<CertificacionFiltroItem>().HasNoKey();
            // Keyless types are never tracked by the change tracker, so AgregarAuditoria never
            // sees them and writes no audit rows for them.
            modelBuilder.Entity<Certificacion_M>().HasNoKey();
            modelBuilder.Entity<HistoriaLabConsolidada_M>().HasNoKey();
            modelBuilder.Entity<HistoriaSalConsolidada_M>().HasNoKey();
            modelBuilder.Entity<CertificacionDocumento_M>().HasNoKey();
            modelBuilder.Entity<LogProcesoCertificacion_M>().HasNoKey();
            #endregion


            // This runs after the local mappings, so any configuration the base class applies is
            // added on top of them.
            base.OnModelCreating(modelBuilder);
        }















    }
}
