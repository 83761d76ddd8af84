/*
 * Maps entity classes from several model namespaces onto named database tables for Entity
 * Framework 6 and exposes each as a queryable set. The constructor passes the given motor to the
 * base context and turns off database initialization for this context type. OnModelCreating then
 * sets each entity's table name and primary key, single or composite, before handing over to the
 * base model setup.
 */
using EvbeLio.PE.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.BD.Contexto;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using EvbeLio.FM.Modelo;
using EvbeLio.PP.Modelo;
using FendaNo.Modelo.PE;
using PresOTAsignacion_MPE = FendaNo.Modelo.PE.TO.PresOTAsignacion_MPE_TO;
using Reporte_MPE = FendaNo.Modelo.PE.TO.Reporte_MPE_TO;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using PresOTActoDet_MPE = EvbeLio.PE.Modelo.PresOTActoDet_MPE;
using PresOTActoFlujo_MPE = EvbeLio.PE.Modelo.PresOTActoFlujo_MPE;
using PresOTActo_MPE = EvbeLio.PE.Modelo.PresOTActo_MPE;
using PresOTRecurso_MPE = EvbeLio.PE.Modelo.PresOTRecurso_MPE;
using PresOTRespuesta_MPE = EvbeLio.PE.Modelo.PresOTRespuesta_MPE;
using PresOTResultadoEntidad_MPE = EvbeLio.PE.Modelo.PresOTResultadoEntidad_MPE;
using PresOTResultado_MPE = EvbeLio.PE.Modelo.PresOTResultado_MPE;
using PrestacionOT_VPE = EvbeLio.PE.Modelo.PrestacionOT_VPE;
using TipoPrestacionOT_MPE = EvbeLio.PE.Modelo.TipoPrestacionOT_MPE;

namespace EvbeLio.PE.BD.Contexto {

   public class PreOTContexto : HGContextoBase {

      public PreOTContexto(Motor motor) : base(motor) {
         // A null initializer means Entity Framework does not create, migrate or check the schema
         // for this context, so the tables mapped below must already exist with matching columns.
         Database.SetInitializer<PreOTContexto>(null);
      }

      /// <summary>
      /// Each set is queried and saved against the table and key that OnModelCreating gives its
      /// entity type.
      /// </summary>
      public DbSet<Prestacion_MPE> Prestacion_MPE { get; set; }
      public DbSet<PrestacionInfo_MPE> PrestacionInfo_MPE { get; set; }
      public DbSet<PrestacionOT_VPE> PrestacionOT_VPE { get; set; }
      public DbSet<PresOTRespuesta_MPE> PresOTRespuesta_MPE { get; set; }
      public DbSet<PresOTResultado_MPE> PresOTResultado_MPE { get; set; }
      public DbSet<PresOTResultadoEntidad_MPE> PresOTResultadoEntidad_MPE { get; set; }
      public DbSet<TipoPrestacionOT_MPE> TipoPrestacionOT_MPE { get; set; }
      public DbSet<TipoTramiteOT_MPE> TipoTramiteOT_MPE { get; set; }
      public DbSet<PresOTActo_MPE> PresOTActo_MPE { get; set; }
      public DbSet<PresOTActoFlujo_MPE> PresOTActoFlujo_MPE { get; set; }
      public DbSet<Peticion_MPE> Peticion_MPE { get; set; }
      public DbSet<Reporte_MPE> Reporte_MPE { get; set; }
      public DbSet<PresOTActoDet_MPE> PresOTActoDet_MPE { get; set; }
      public DbSet<PresOTAsignacion_MPE> PresOTAsignacion_MPE { get; set; }
      public DbSet<PresOTAsignacionDet_MPE> PresOTAsignacionDet_MPE { get; set; }
      public DbSet<RolUsuario_MFM> RolUsuario_MFM { get; set; }
      public DbSet<Usuario_MFM> Usuario_MFM { get; set; }
      public DbSet<RolUsuario_MH> RolUsuario_MH { get; set; }
      public DbSet<Usuario_MH> Usuario_MH { get; set; }
      public DbSet<PresOTRecurso_MPE> PresOTRecurso_MPE { get; set; }
      public DbSet<Entidad_MH> Entidad_MH { get; set; }
      public DbSet<ActoNotificaPresOT_MPE> ActoNotificaPresOT_MPE { get; set; }
      public DbSet<ActoNotifEstado_MPE> ActoNotifEstado_MPE { get; set; }
      public DbSet<PrestacionResultado_MPE> PrestacionResultado_MPE { get; set; }

      /// <summary>
      /// Every entity gets an explicit ToTable and HasKey, so table names come from the strings
      /// here rather than from the class names.
      /// </summary>
      protected override void OnModelCreating(DbModelBuilder modelBuilder) {

         // Prestacion_MPE, PrestacionInfo_MPE, PrestacionOT_VPE and PresOTRespuesta_MPE are all
         // keyed on CODPRESTACION alone, so each holds at most one row per prestacion code.
         modelBuilder.Entity<Prestacion_MPE>().ToTable("PRESTACION_TPE").HasKey(m => new { m.CODPRESTACION });
         modelBuilder.Entity<PrestacionInfo_MPE>().ToTable("PRESTACIONINFO_TPE").HasKey(m => new { m.CODPRESTACION });
         modelBuilder.Entity<PrestacionOT_VPE>().ToTable("PRESTACIONOT_VPE").HasKey(m => new { m.CODPRESTACION });
         modelBuilder.Entity<PresOTRespuesta_MPE>().ToTable("PRESOTRESPUESTA_TPE").HasKey(m => new { m.CODPRESTACION });
         // In a composite key the member order of the anonymous type is the key order, so Find
         // must take its values as tipo prestacion, tipo tramite, resultado. This entity and the
         // next share the same three-part key shape.
         modelBuilder.Entity<PresOTResultado_MPE>().ToTable("PRESOTRESULTADO_TPE").HasKey(m => new { m.CODTIPOPRESTACION, m.CODTIPOTRAMITE, m.CODPRESTACIONRESULTADO });
         modelBuilder.Entity<PresOTResultadoEntidad_MPE>().ToTable("PRESOTRESULTADOENTIDAD_TPE").HasKey(m => new { m.CODTIPOPRESTACION, m.CODTIPOTRAMITE, m.CODPRESTACIONRESULTADO });
         modelBuilder.Entity<TipoPrestacionOT_MPE>().ToTable("TIPOPRESTACIONOT_TPE").HasKey(m => new { m.CODTIPOPRESTACION});
         modelBuilder.Entity<TipoTramiteOT_MPE>().ToTable("TIPOTRAMITEOT_TPE").HasKey(m => new { m.CODTIPOTRAMITE });
         modelBuilder.Entity<PresOTActo_MPE>().ToTable("PRESOTACTO_TPE").HasKey(m => new { m.CODPRESOTACTO });
         modelBuilder.Entity<PresOTActoFlujo_MPE>().ToTable("PRESOTACTOFLUJO_TPE").HasKey(m => new { m.CODPRESOTACTOFLUJO });
         modelBuilder.Entity<Peticion_MPE>().ToTable("PETICION_TH").HasKey(m => new { m.CODPETICION });
         modelBuilder.Entity<Reporte_MPE>().ToTable("REPORTE_TH").HasKey(m => new { m.CODREPORTE });
         modelBuilder.Entity<PresOTActoDet_MPE>().ToTable("PRESOTACTODET_TPE").HasKey(m => new { m.CODPRESOTACTODET });
         modelBuilder.Entity<PresOTAsignacion_MPE>().ToTable("PRESOTASIGNACION_TPE").HasKey(m => new { m.CODASIGNACION });
         // The detail row is unique per prestacion and asignacion pair, so one prestacion can
         // appear once in each of several assignments.
         modelBuilder.Entity<PresOTAsignacionDet_MPE>().ToTable("PRESOTASIGNACIONDET_TPE").HasKey(m => new { m.CODPRESTACION, m.CODASIGNACION });
         // Both role tables use a ROL plus USUARIO key, so a user holds a given role at most once;
         // a Find call takes the role first, then the user.
         modelBuilder.Entity<RolUsuario_MFM>().ToTable("ROLUSUARIO_TFM").HasKey(m => new { m.ROL, m.USUARIO });
         modelBuilder.Entity<Usuario_MFM>().ToTable("USUARIO_TFM").HasKey(m => new { m.USUARIO });
         modelBuilder.Entity<RolUsuario_MH>().ToTable("ROLUSUARIO_TH").HasKey(m => new { m.ROL, m.USUARIO });
         modelBuilder.Entity<Usuario_MH>().ToTable("USUARIO_TH").HasKey(m => new { m.USUARIO });
         modelBuilder.Entity<PresOTRecurso_MPE>().ToTable("PRESOTRECURSO_TPE").HasKey(m => new { m.CODPRESOTRECURSO });
         modelBuilder.Entity<Entidad_MH>().ToTable("ENTIDAD_TH").HasKey(m => new { m.CODENTIDAD });
         // The key pairs a prestacion with an acto, allowing one row for each acto notified per
         // prestacion.
         modelBuilder.Entity<ActoNotificaPresOT_MPE>().ToTable("ACTONOTIFICAPRESOT_TPE").HasKey(m => new { m.CODPRESTACION,m.CODPRESOTACTO });
         modelBuilder.Entity<ActoNotifEstado_MPE>().ToTable("ACTONOTIFESTADO_TPE").HasKey(m => new { m.CODACTONOTIFESTADO });
         modelBuilder.Entity<PrestacionResultado_MPE>().ToTable("PRESTACIONRESULTADO_TPE").HasKey(m => new { m.CODPRESTACIONRESULTADO });
         // The base implementation runs after all mappings above are registered.
         base.OnModelCreating(modelBuilder);
      }
   }
}
