/*
 * An Entity Framework Core context that exposes one DbSet per entity class. In OnModelCreating it
 * binds each class to a fixed table name and declares its primary key, either a single column or a
 * composite key. Construction goes through DbContextoBase, either with options typed to this
 * context plus an AuditoriaInfo_M, or with a Motor and a connection string. Queries and saves
 * through these sets use the table names and keys configured below.
 */
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM.TO;
using FendaNo.Modelo.PE.TO;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.Contexto.TO
{
    public class PreOTContexto_TO : DbContextoBase
    {
        /// <summary>
        /// The options are typed to this class, so they must be built for PreOTContexto_TO
        /// specifically. The audit info is handed to the base constructor together with them.
        /// </summary>
        public PreOTContexto_TO(DbContextOptions<PreOTContexto_TO> options, AuditoriaInfo_M auditoriaInfo)
            : base(options, auditoriaInfo) { }
        /// <summary>
        /// Builds the context directly from a Motor value and a connection string, without needing
        /// prebuilt options.
        /// </summary>
        public PreOTContexto_TO(Motor motor, string cadenaConexion)
            : base(motor, cadenaConexion) { }
        /// <summary>
        /// Each set's table and key come from OnModelCreating, not from the property name. The
        /// explicit HasKey calls matter because key properties such as CODPRESTACION don't match EF
        /// Core's Id or TypeNameId key convention.
        /// </summary>
        public DbSet<Prestacion_MPE_TO> Prestacion_MPE { get; set; }
        public DbSet<PrestacionInfo_MPE_TO> PrestacionInfo_MPE { get; set; }
        public DbSet<PrestacionOT_VPE_TO> PrestacionOT_VPE { get; set; }
        public DbSet<PresOTRespuesta_MPE_TO> PresOTRespuesta_MPE { get; set; }
        public DbSet<TipoPrestacionOT_MPE_TO> TipoPrestacionOT_MPE { get; set; }
        public DbSet<TipoTramiteOT_MPE_TO> TipoTramiteOT_MPE { get; set; }
        public DbSet<PresOTActo_MPE_TO> PresOTActo_MPE { get; set; }
        public DbSet<PresOTActoFlujo_MPE_TO> PresOTActoFlujo_MPE { get; set; }
        public DbSet<Peticion_MPE_TO> Peticion_MPE { get; set; }
        public DbSet<Reporte_MPE_TO> Reporte_MPE { get; set; }
        public DbSet<PresOTActoDet_MPE_TO> PresOTActoDet_MPE { get; set; }
        public DbSet<PresOTAsignacion_MPE_TO> PresOTAsignacion_MPE { get; set; }
        public DbSet<PresOTAsignacionDet_MPE_TO> PresOTAsignacionDet_MPE { get; set; }
        public DbSet<RolUsuario_MFM_TO> RolUsuario_MFM { get; set; }
        public DbSet<Usuario_MFM_TO> Usuario_MFM { get; set; }
        public DbSet<RolUsuario_MH_TO> RolUsuario_MH { get; set; }
        public DbSet<Usuario_MH_TO> Usuario_MH { get; set; }
        public DbSet<PresOTRecurso_MPE_TO> PresOTRecurso_MPE { get; set; }
        public DbSet<Entidad_MH_TO> Entidad_MH { get; set; }


        /// <summary>
        /// These two notification sets are configured at the end of OnModelCreating, like every
        /// other set here.
        /// </summary>
        public DbSet<ActoNotificaPresOT_MPE_TO> ActoNotificaPresOT_MPE { get; set; }
        public DbSet<ActoNotifEstado_MPE_TO> ActoNotifEstado_MPE { get; set; }

        /// <summary>
        /// EF Core builds and caches the model per context type, so changes here affect every
        /// instance of this context.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Prestacion_MPE_TO and PrestacionInfo_MPE_TO are both keyed on CODPRESTACION alone,
            // so the context tracks at most one instance of each per code.
            modelBuilder.Entity<Prestacion_MPE_TO>()
               .ToTable("PRESTACION_TPE")
               .HasKey(m => new
               {
                   m.CODPRESTACION
               });
            modelBuilder.Entity<PrestacionInfo_MPE_TO>()
               .ToTable("PRESTACIONINFO_TPE")
               .HasKey(m => new
               {
                   m.CODPRESTACION
               });
            // Also keyed by CODPRESTACION alone, so two rows sharing a code would be treated as
            // the same entity when tracked.
            modelBuilder.Entity<PrestacionOT_VPE_TO>()
               .ToTable("PRESTACIONOT_VPE")
               .HasKey(m => new
               {
                   m.CODPRESTACION
               });

            modelBuilder.Entity<PresOTRespuesta_MPE_TO>()
               .ToTable("PRESOTRESPUESTA_TPE")
               .HasKey(m => new
               {
                   m.CODPRESTACION
               });

            modelBuilder.Entity<TipoPrestacionOT_MPE_TO>()
                .ToTable("TIPOPRESTACIONOT_TPE")
               .HasKey(m => new
               {
                   m.CODTIPOPRESTACION
               });
            modelBuilder.Entity<TipoTramiteOT_MPE_TO>()
                .ToTable("TIPOTRAMITEOT_TPE")
               .HasKey(m => new
               {
                   m.CODTIPOTRAMITE
               });

            modelBuilder.Entity<PresOTActo_MPE_TO>()
               .ToTable("PRESOTACTO_TPE")
               .HasKey(m => new
               {
                   m.CODPRESOTACTO
               });

            modelBuilder.Entity<PresOTActoFlujo_MPE_TO>()
               .ToTable("PRESOTACTOFLUJO_TPE")
               .HasKey(m => new
               {
                   m.CODPRESOTACTOFLUJO
               });

            modelBuilder.Entity<Peticion_MPE_TO>()
              .ToTable("PETICION_TH")
              .HasKey(m => new
              {
                  m.CODPETICION
              });

            modelBuilder.Entity<Reporte_MPE_TO>()
               .ToTable("REPORTE_TH")
               .HasKey(m => new
               {
                   m.CODREPORTE
               });

            modelBuilder.Entity<PresOTActoDet_MPE_TO>()
                .ToTable("PRESOTACTODET_TPE")
               .HasKey(m => new
               {
                   m.CODPRESOTACTODET
               });

            modelBuilder.Entity<PresOTAsignacion_MPE_TO>()
               .ToTable("PRESOTASIGNACION_TPE")
               .HasKey(m => new
               {
                   m.CODASIGNACION
               });

            // A composite key: for example, (CODPRESTACION 5, CODASIGNACION 2) and (5, 3) are
            // distinct entities. Attaching a second (5, 2) to the same context conflicts with the
            // first.
            modelBuilder.Entity<PresOTAsignacionDet_MPE_TO>()
              .ToTable("PRESOTASIGNACIONDET_TPE")
              .HasKey(m => new
              {
                  m.CODPRESTACION,
                  m.CODASIGNACION
              });

            // A user can hold several roles, and a role several users, but each ROL/USUARIO pair
            // only once.
            modelBuilder.Entity<RolUsuario_MFM_TO>()
               .ToTable("ROLUSUARIO_TFM")
               .HasKey(m => new
               {
                   m.ROL,
                   m.USUARIO
               });

            modelBuilder.Entity<Usuario_MFM_TO>()
               .ToTable("USUARIO_TFM")
               .HasKey(m => new
               {
                   m.USUARIO
               });

            // Same composite ROL/USUARIO key as the _TFM mapping, but on a separate entity type
            // and table, so the two are tracked independently.
            modelBuilder.Entity<RolUsuario_MH_TO>()
               .ToTable("ROLUSUARIO_TH")
               .HasKey(m => new
               {
                   m.ROL,
                   m.USUARIO
               });

            modelBuilder.Entity<Usuario_MH_TO>()
               .ToTable("USUARIO_TH")
               .HasKey(m => new
               {
                   m.USUARIO
               });

            // This is the same single-column key as the other entities, just written on one line.
            modelBuilder.Entity<PresOTRecurso_MPE_TO>()
               .ToTable("PRESOTRECURSO_TPE")
               .HasKey(m => new { m.CODPRESOTRECURSO });

            modelBuilder.Entity<Entidad_MH_TO>()
              .ToTable("ENTIDAD_TH")
              .HasKey(m => new
              {
                  m.CODENTIDAD
              });

            // Keyed by the pair CODPRESTACION/CODPRESOTACTO, so each acto within a prestacion has
            // one notification entity.
            modelBuilder.Entity<ActoNotificaPresOT_MPE_TO>()
              .ToTable("ACTONOTIFICAPRESOT_TPE")
              .HasKey(m => new
              {
                  m.CODPRESTACION,
                  m.CODPRESOTACTO
              });

            modelBuilder.Entity<ActoNotifEstado_MPE_TO>()
              .ToTable("ACTONOTIFESTADO_TPE")
              .HasKey(m => new
              {
                  m.CODACTONOTIFESTADO
              });
            // The base runs after these mappings, so any configuration it applies to the same
            // entity types takes precedence, because later fluent calls overwrite earlier ones.
            base.OnModelCreating(modelBuilder);
        }

    }
}
