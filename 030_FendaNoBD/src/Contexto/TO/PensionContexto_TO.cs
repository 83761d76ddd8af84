/*
 * Maps pension and auxilio (benefit) records, along with user roles, to their database tables for
 * Entity Framework Core. Both constructors only forward their arguments to DbContextoBase, one
 * taking options built by registration plus audit info, the other an engine and a connection
 * string. Each DbSet exposes one entity for querying and saving. OnModelCreating binds every
 * entity to a fixed table name and primary key before handing the builder to the base class.
 */
using FendaNo.Modelo;
using FendaNo.Modelo.FM.TO;
using FendaNo.Modelo.PE.TO;
using FendaNo.Modelo.PP.TO;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.Contexto.TO
{
    public class PensionContexto_TO : DbContextoBase
    {
        /// <summary>
        /// Takes options typed to this context, plus audit info, and hands both to DbContextoBase
        /// without reading them here.
        /// </summary>
        public PensionContexto_TO(DbContextOptions<PensionContexto_TO> options, Modelo.AH.AuditoriaInfo_M auditoriaInfo) : base(options, auditoriaInfo)
        {

        }

        /// <summary>
        /// Builds the context from an engine value and a connection string instead of prebuilt
        /// options, forwarding both to DbContextoBase.
        /// </summary>
        public PensionContexto_TO(Motor motor, string cadenaConexion) : base(motor, cadenaConexion)
        {
        }

        /// <summary>
        /// The table each set reads and writes is the one named by ToTable in OnModelCreating,
        /// which replaces the table name EF Core would otherwise derive from the property name.
        /// </summary>
        public DbSet<PrestacionInfo_MPE_TO> PrestacionInfo_MPE { get; set; }
        public DbSet<PrestacionPension_MPE_TO> PrestacionPension_MPE { get; set; }
        public DbSet<PensionRespuesta_MPE_TO> PensionRespuesta_MPE { get; set; }
        public DbSet<TipoPension_MPE_TO> TipoPension_MPE { get; set; }
        public DbSet<PensionActo_MPE_TO> PensionActo_MPE { get; set; }
        public DbSet<PensionActoFlujo_MPE_TO> PensionActoFlujo_MPE { get; set; }
        public DbSet<PensionActoDet_MPE_TO> PensionActoDet_MPE { get; set; }
        public DbSet<RolUsuario_MH_TO> RolUsuario_MH { get; set; }
        public DbSet<Auxilio_MPE_TO> Auxilio_MPE { get; set; }
        public DbSet<TipoPrestacionAuxilio_MPE_TO> TipoPrestacionAuxilio_MPE { get; set; }
        public DbSet<AuxilioResultado_MPE_TO> AuxilioResultado_MPE { get; set; }
        public DbSet<AuxilioRespuesta_MPE_TO> AuxilioRespuesta_MPE { get; set; }
        public DbSet<AuxilioActo_MPE_TO> AuxilioActo_MPE { get; set; }
        public DbSet<AuxilioActoDet_MPE_TO> AuxilioActoDet_MPE { get; set; }
        public DbSet<AuxilioActoFlujo_MPE_TO> AuxilioActoFlujo_MPE { get; set; }
        public DbSet<PensionRecurso_MPE_TO> PensionRecurso_MPE { get; set; }
        public DbSet<AuxilioRecurso_MPE_TO> AuxilioRecurso_MPE { get; set; }
        public DbSet<Pensionado_MPP_TO> Pensionado_MPP { get; set; }
        public DbSet<ProcesoPrestacionPension_MPE_TO> ProcesoPrestacionPension_MPE { get; set; }
        public DbSet<ProcesoPrestacionAuxilio_MPE_TO> ProcesoPrestacionAuxilio_MPE { get; set; }
        public DbSet<ActoNotifPension_MPE_TO> ActoNotifPension_MPE { get; set; }
        public DbSet<ActoNotifAuxilio_MPE_TO> ActoNotifAuxilio_MPE { get; set; }
        public DbSet<ActoNotifEstado_MPE_TO> ActoNotifEstado_MPE { get; set; }

        /// <summary>
        /// EF Core runs this while building the model for this context type, and keys declared here
        /// decide how tracked entities are told apart.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Keyed by employee code alone, so the table holds at most one row per employee.
            modelBuilder.Entity<Pensionado_MPP_TO>().ToTable("PENSIONADO_TPE").HasKey(m => new { m.CODEMPLEADO });
            // PrestacionInfo, PrestacionPension, PensionRespuesta, Auxilio and AuxilioRespuesta
            // are each keyed by CODPRESTACION alone, so each of those tables allows one row per
            // prestacion code.
            modelBuilder.Entity<PrestacionInfo_MPE_TO>().ToTable("PRESTACIONINFO_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<PrestacionPension_MPE_TO>().ToTable("PRESTACIONPENSION_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<PensionRespuesta_MPE_TO>().ToTable("PENSIONRESPUESTA_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<TipoPension_MPE_TO>().ToTable("TIPOPENSION_TPE").HasKey(m => new { m.CODTIPOPENSION });
            modelBuilder.Entity<PensionActo_MPE_TO>().ToTable("PENSIONACTO_TPE").HasKey(m => new { m.CODPENSIONACTO });
            modelBuilder.Entity<PensionActoFlujo_MPE_TO>().ToTable("PENSIONACTOFLUJO_TPE").HasKey(m => new { m.CODPENSIONACTOFLUJO });
            modelBuilder.Entity<PensionActoDet_MPE_TO>().ToTable("PENSIONACTODET_TPE").HasKey(m => new { m.CODPENSIONACTODET });
            // Composite key: a user may hold several roles, for example ROL 1 and ROL 2 for the
            // same USUARIO, but each role and user pair appears only once.
            modelBuilder.Entity<RolUsuario_MH_TO>().ToTable("ROLUSUARIO_TH").HasKey(m => new { m.ROL,  m.USUARIO });
            modelBuilder.Entity<Auxilio_MPE_TO>().ToTable("AUXILIO_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<TipoPrestacionAuxilio_MPE_TO>().ToTable("TIPOPRESTACIONAUXILIO_TPE").HasKey(m => new { m.CODTIPOPRESTACION });
            // One result row per pair of subtype and result code; the same result code may repeat
            // under different subtypes.
            modelBuilder.Entity<AuxilioResultado_MPE_TO>().ToTable("AUXILIORESULTADO_TPE").HasKey(m => new { m.CODSUBTIPOPRESTACION,m.CODPRESTACIONRESULTADO });
            modelBuilder.Entity<AuxilioRespuesta_MPE_TO>().ToTable("AUXILIORESPUESTA_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<AuxilioActo_MPE_TO>().ToTable("AUXILIOACTO_TPE").HasKey(m => new { m.CODAUXILIOACTO });
            modelBuilder.Entity<AuxilioActoDet_MPE_TO>().ToTable("AUXILIOACTODET_TPE").HasKey(m => new { m.CODAUXILIOACTODET });
            modelBuilder.Entity<AuxilioActoFlujo_MPE_TO>().ToTable("AUXILIOACTOFLUJO_TPE").HasKey(m => new { m.CODAUXILIOACTOFLUJO });
            modelBuilder.Entity<PensionRecurso_MPE_TO>().ToTable("PENSIONRECURSO_TPE").HasKey(m => new { m.CODPENSIONRECURSO });
            modelBuilder.Entity<AuxilioRecurso_MPE_TO>().ToTable("AUXILIORECURSO_TPE").HasKey(m => new { m.CODAUXILIORECURSO });
            modelBuilder.Entity<ProcesoPrestacionPension_MPE_TO>().ToTable("PROCESOPRESTACIONPENSION_TPE").HasKey(m => new { m.CODPROCESOPRESTACIONPENSION });
            modelBuilder.Entity<ProcesoPrestacionAuxilio_MPE_TO>().ToTable("PROCESOPRESTACIONAUXILIO_TPE").HasKey(m => new { m.CODPROCESOPRESTACION });
            // One notification row per prestacion and act pair, so tracking a second entity with
            // the same pair in one context makes EF Core throw.
            modelBuilder.Entity<ActoNotifPension_MPE_TO>().ToTable("ACTONOTIFPENSION_TPE").HasKey(m => new { m.CODPRESTACION, m.CODPENSIONACTO });
            modelBuilder.Entity<ActoNotifAuxilio_MPE_TO>().ToTable("ACTONOTIFAUXILIO_TPE").HasKey(m => new { m.CODPRESTACION, m.CODAUXILIOACTO });
            modelBuilder.Entity<ActoNotifEstado_MPE_TO>().ToTable("ACTONOTIFESTADO_TPE").HasKey(m => new { m.CODACTONOTIFESTADO });
            // Runs after the mappings above, so any configuration the base class adds is applied
            // on top of them.
            base.OnModelCreating(modelBuilder);
        }


    }
}
