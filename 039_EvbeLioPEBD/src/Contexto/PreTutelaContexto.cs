/*
 * Entity Framework 6 context that maps model classes from several namespaces onto existing tables
 * for the tutela flow, plus user, role and entity tables. The constructor hands the Motor to the
 * base context and turns off the database initializer, so the schema is never created or changed
 * from the model. OnModelCreating then binds each DbSet type to a fixed table name and declares
 * its primary key, several of them composite. Both steps are needed before queries or saves work,
 * because Entity Framework cannot track or update an entity with no key.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.BD.Contexto;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using System.Data.Entity;
using EvbeLio.PP.Modelo;
using FendaNo.Modelo.PE;
using CriterioDocTutela_MPE = EvbeLio.PE.Modelo.CriterioDocTutela_MPE;
using CriterioDocumento_MPE = EvbeLio.PE.Modelo.CriterioDocumento_MPE;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using JuzgadoTutela_MPE = EvbeLio.PE.Modelo.JuzgadoTutela_MPE;
using PresDocTutCriterio_MPE = EvbeLio.PE.Modelo.PresDocTutCriterio_MPE;
using TDocumentoXTutela_MPE = EvbeLio.PE.Modelo.TDocumentoXTutela_MPE;
using TipoInstanciaTutela_MPE = EvbeLio.PE.Modelo.TipoInstanciaTutela_MPE;

namespace EvbeLio.PE.BD.Contexto
{
    /// <summary>
    /// Every DbSet type below needs a ToTable and HasKey entry in OnModelCreating, otherwise model
    /// building fails for a keyless type or falls back to a conventional table name.
    /// </summary>
    public class PreTutelaContexto : HGContextoBase

   {
        /// <summary>
        /// Constructor de la clase, ejecuta el constructor de la clase padre
        /// </summary>
        /// <param name="motor"></param>
        public PreTutelaContexto( Motor motor) : base(motor)
        {
            //Deshabilitar la caracteristiva de Database.First create que trae EntityFramework.
            Database.SetInitializer<PreTutelaContexto>(null);         

        }





        /////
        /// Especificar cada uno de las entidades mapeas para aplicar el método CRUD
        //
        /// 





        public DbSet<TutelaAsignacion_MPE> TutelaAsignacion_MPE { get; set; }

        /// <summary>
        /// The DbSets from here on are the tutela-specific tables, all mapped to names ending in
        /// _TPE.
        /// </summary>
        public DbSet<EstadoPrestacionTutela_MPE> EstadoPrestacionTutela_MPE { get; set; }

        public DbSet<TipoInstanciaTutela_MPE> TipoInstanciaTutela_MPE { get; set; }

        public DbSet<TipoTerminoTutela_MPE> TipoTerminoTutela_MPE { get; set; }

        public DbSet<PrestacionTutela_MPE> PrestacionTutela_MPE { get; set; }

        public DbSet<PreTutelaDocumento_MPE> PreTutelaDocumento_MPE { get; set; }

        public DbSet<EstadoPasoTutela_MPE> EstadoPasoTutela_MPE { get; set; }

        public DbSet<ProcesoPasoTutela_MPE> ProcesoPasoTutela_MPE { get; set; }

        public DbSet<ProcesoPrestacionTutela_MPE> ProcesoPrestacionTutela_MPE { get; set; }

        public DbSet<JuzgadoTutela_MPE> JuzgadoTutela_MPE { get; set; }

        /// <summary>
        /// The _MFM and _MH user and role types are distinct classes bound to separate tables
        /// (USUARIO_TFM versus USUARIO_TH), so the same user code may exist in both.
        /// </summary>
        public DbSet<RolUsuario_MFM> RolUsuario_MFM { get; set; }

        public DbSet<Usuario_MFM> Usuario_MFM { get; set; }

        public DbSet<RolUsuario_MH> RolUsuario_MH { get; set; }

        public DbSet<Usuario_MH> Usuario_MH { get; set; }

        /// <summary>
        /// The using alias resolves Entidad_MH to the PP.Modelo type, which is the class mapped to
        /// ENTIDAD_TH.
        /// </summary>
        public DbSet<Entidad_MH> Entidad_MH { get; set; }

        public DbSet<TDocumentoXTutela_MPE> TDocumentoXTutela_MPE { get; set; }

        public DbSet<TipoDocumentoPre_MPE> TipoDocumentoPre_MPE { get; set; }

        public DbSet<CriterioDocTutela_MPE> CriterioDocTutela_MPE { get; set; }

        public DbSet<PresDocTutCriterio_MPE> PresDocTutCriterio_MPE { get; set; }

        public DbSet<CriterioDocumento_MPE> CriterioDocumento_MPE { get; set; }

        public DbSet<TutelaAsignacionDet_MPE> TutelaAsignacionDet_MPE { get; set; }

        public DbSet<TutelaDocObs_MPE> TutelaDocObs_MPE { get; set; }



        //////
        /// Especificar la llave primaria de cada una de las entidades mapeadas
        //
        /////
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            //Especifica las lave primaria de la entidades
            modelBuilder.Entity<RolUsuario_MFM>().ToTable("ROLUSUARIO_TFM").HasKey(m => new { m.ROL, m.USUARIO });
            modelBuilder.Entity<Usuario_MFM>().ToTable("USUARIO_TFM").HasKey(m => new { m.USUARIO });          
            // Role membership is keyed by the pair ROL plus USUARIO, so a user may hold many roles
            // but each role only once.
            modelBuilder.Entity<RolUsuario_MH>().ToTable("ROLUSUARIO_TH").HasKey(m => new { m.ROL, m.USUARIO });
            modelBuilder.Entity<Usuario_MH>().ToTable("USUARIO_TH").HasKey(m => new { m.USUARIO });
            modelBuilder.Entity<Entidad_MH>().ToTable("ENTIDAD_TH").HasKey(m => new { m.CODENTIDAD });

            modelBuilder.Entity<TutelaAsignacion_MPE>().ToTable("TUTELAASIGNACION_TPE").HasKey(m => new { m.CODTUTELAASIGNACION });
            modelBuilder.Entity<EstadoPrestacionTutela_MPE>().ToTable("ESTADOPRESTACIONTUTELA_TPE").HasKey(m => new { m.CODESTADOPRESTACION });
            modelBuilder.Entity<TipoInstanciaTutela_MPE>().ToTable("TIPOINSTANCIATUTELA_TPE").HasKey(m => new { m.CODTIPOINSTANCIA });
            modelBuilder.Entity<TipoTerminoTutela_MPE>().ToTable("TIPOTERMINOTUTELA_TPE").HasKey(m => new { m.CODTIPOTERMINO });
            // The table name is plural (JUZGADOSTUTELA_TPE) while the type name is singular, so
            // this mapping must not be replaced by a naming convention.
            modelBuilder.Entity<JuzgadoTutela_MPE>().ToTable("JUZGADOSTUTELA_TPE").HasKey(m => new { m.CODJUZGADO });
            modelBuilder.Entity<PrestacionTutela_MPE>().ToTable("PRESTACIONTUTELA_TPE").HasKey(m => new { m.CODPRESTACION });

            // One row per prestación and document type; saving a second row with the same pair is
            // a key conflict.
            modelBuilder.Entity<PreTutelaDocumento_MPE>().ToTable("PRETUTELADOCUMENTO_TPE").HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCPRESTACION });
            modelBuilder.Entity<EstadoPasoTutela_MPE>().ToTable("ESTADOPASOTUTELA_TPE").HasKey(m => new { m.CODESTADOPASO });
            modelBuilder.Entity<ProcesoPasoTutela_MPE>().ToTable("PROCESOPASOTUTELA_TPE").HasKey(m => new { m.CODPROCEOPASO });
            modelBuilder.Entity<ProcesoPrestacionTutela_MPE>().ToTable("PROCESOPRETUTELA_TPE").HasKey(m => new { m.CODPROCESO });

            modelBuilder.Entity<TDocumentoXTutela_MPE>().ToTable("TDOCUMENTOXTUTELA_TPE").HasKey(m => new { m.CODTDOCXTUTELA });
            modelBuilder.Entity<TipoDocumentoPre_MPE>().ToTable("TIPODOCUMENTOPRE_TPE").HasKey(m => new { m.CODTIPODOCUMENTOPRE });

            // FASE is part of the key, so the same criterion on the same document-per-tutela row
            // can appear once in each phase.
            modelBuilder.Entity<CriterioDocTutela_MPE>().ToTable("CRITERIODOCTUTELA_TPE").HasKey(m => new { m.CODTDOCUMENTOXTUTELA, m.CODCRITERIODOCUMENTO, m.FASE });
            // A four-part key, for example prestación 10, criterion 3, document type 7, phase 1,
            // identifies exactly one evaluation row.
            modelBuilder.Entity<PresDocTutCriterio_MPE>().ToTable("PRESDOCTUTCRITERIO_TPE").HasKey(m => new { m.CODPRESTACION, m.CODCRITERIODOCUMENTO, m.CODTIPODOCUMENTOPRE, m.FASE });
            modelBuilder.Entity<CriterioDocumento_MPE>().ToTable("CRITERIODOCUMENTO_TPE").HasKey(m => new { m.CODCRITERIODOCUMENTO });

            // Detail rows are keyed by assignment and tramite, so an assignment can list many
            // tramites without repeats.
            modelBuilder.Entity<TutelaAsignacionDet_MPE>().ToTable("TUTELAASIGNACIONDET_TPE").HasKey(m => new { m.CODTUTELAASIGNACION, m.CODTRAMITE });

            // Keyed only by CODPRESTACION, so the context tracks at most one observation row per
            // prestación.
            modelBuilder.Entity<TutelaDocObs_MPE>().ToTable("TUTELADOCOBS_TPE").HasKey(m => new { m.CODPRESTACION });

            // The base call runs last, after every mapping above has been registered.
            base.OnModelCreating(modelBuilder);
        }
    }
}
