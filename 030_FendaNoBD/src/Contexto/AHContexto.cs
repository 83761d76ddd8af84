/*
 * Maps entity classes onto database tables for Entity Framework Core, giving each one a table name
 * and a primary key. The context is built either from typed options plus audit info, as a
 * dependency-injection container would supply them, or directly from a Motor and a connection
 * string; both paths hand their arguments to DbContextoBase. Each DbSet lets callers query and
 * save one entity type, and the key set in OnModelCreating is what EF Core uses to identify and
 * track rows of that type.
 */
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.Contexto
{
    public class AHContexto : DbContextoBase
    {
        /// <summary>
        /// The options are typed to AHContexto so a container can tell them apart from options
        /// meant for another context, and the AuditoriaInfo_M goes to the base class unchanged.
        /// </summary>
        public AHContexto(DbContextOptions<AHContexto> options, AuditoriaInfo_M auditoriaInfo)
            : base(options, auditoriaInfo)
        {
        }

        /// <summary>
        /// Builds the context without injected options; the base class receives the Motor and
        /// connection string.
        /// </summary>
        public AHContexto(Motor motor, string cadenaConexion)
            : base(motor, cadenaConexion)
        {

        }
        #region AH
        public DbSet<FendaNo.Modelo.AH.Usuario_MH> Usuario_MH { get; set; }

        public DbSet<FendaNo.Modelo.AH.Buscar_MH> Buscar_MH { get; set; }

        public DbSet<FendaNo.Modelo.AH.ResultadoBusqueda_MH> ResultadoBusqueda_MH { get; set; }
        public DbSet<FendaNo.Modelo.AH.SecuenciaGlobal_MH> SecuenciaGlobal_MH { get; set; }

        public DbSet<FendaNo.Modelo.AH.Peticion_MH> Peticion_MH { get; set; }
        public DbSet<FendaNo.Modelo.AH.Empleado_MH> Empleado_MH { get; set; }
        public DbSet<FendaNo.Modelo.AH.TipoPeticion_MH> TipoPeticion_MH { get; set; }
        public DbSet<FendaNo.Modelo.AH.EstadoPeticion_MH> EstadoPeticion_MH { get; set; }
        public DbSet<FendaNo.Modelo.AH.PeticionArchivo_MH> PeticionArchivo_MH { get; set; }
        public DbSet<FendaNo.Modelo.AH.Proceso_MH> Proceso_MH { get; set; }
        public DbSet<FendaNo.Modelo.FM.RolUsuario_MH> RolUsuario_MH { get; set; }
        public DbSet<FendaNo.Modelo.AH.Log_MFM> Log_MFM { get; set; }
        public DbSet<FendaNo.Modelo.AH.TablaColumna_M> TablaColumna_M { get; set; }
        public DbSet<FendaNo.Modelo.AH.GestorConsulta_MFM> GestorConsulta_MFM { get; set; }
        public DbSet<FendaNo.Modelo.FM.Indicador_MFM> Indicador_MFM { get; set; }
        public DbSet<FendaNo.Modelo.FM.Rol_MH> Rol_MH { get; set; }
        public DbSet<FendaNo.Modelo.AH.PermisoIgnorar_MH> PermisoIgnorar_MH { get; set; }
        public DbSet<FendaNo.Modelo.AH.Menu_MH> Menu_MH { get; set; }
        public DbSet<FendaNo.Modelo.AH.Reporte_MFM> Reporte_MFM { get; set; }
        public DbSet<FendaNo.Modelo.AH.Firma_MFM> Firma_MFM { get; set; }
        public DbSet<FendaNo.Modelo.AH.ReporteFirma_MFM> ReporteFirma_MFM { get; set; }
        public DbSet<FendaNo.Modelo.AH.RolMenu_MH> RolMenu_MH { get; set; }
        public DbSet<FendaNo.Modelo.AH.ReporteConsulta_MFM> ReporteConsulta_MFM { get; set; }
        public DbSet<FendaNo.Modelo.AH.ReporteImagen_MFM> ReporteImagen_MFM { get; set; }
        public DbSet<FendaNo.Modelo.AH.Configuracion2_MH> Configuracion2_MH { get; set; }
        public DbSet<FendaNo.Modelo.AH.RolAccion_MH> RolAccion_MH { get; set; }
        public DbSet<FendaNo.Modelo.AH.AccionObjeto_MH> AccionObjeto_MH { get; set; }
        public DbSet<FendaNo.Modelo.AH.ValidacionGeneral_MH> ValidacionGeneral_MH { get; set; }
        public DbSet<FendaNo.Modelo.AH.ConfiguracionSMTP_MH> ConfiguracionSMTP_MH { get; set; }
        public DbSet<FendaNo.Modelo.PE.Escalamiento_MTH> Escalamiento_MTH { get; set; }
        /// <summary>
        /// The property is named EscalamientoAsignacion_MTH while its element type is
        /// EscalamientoAsignacion_MH.
        /// </summary>
        public DbSet<FendaNo.Modelo.PE.EscalamientoAsignacion_MH> EscalamientoAsignacion_MTH { get; set; }
        #endregion

        /// <summary>
        /// Only table names and primary keys are set here; other mapping details come from EF Core
        /// conventions or from the model classes themselves.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            #region AH

            // A one-member anonymous type gives the same single-property key as selecting the
            // property directly.
            modelBuilder.Entity<FendaNo.Modelo.AH.Usuario_MH>().ToTable("USUARIO_TH").HasKey(m => new { USUARIO = m.USUARIO });

            modelBuilder.Entity<FendaNo.Modelo.AH.Buscar_MH>().ToTable("BUSCAR_TH").HasKey(m => new { CODBUSCAR = m.CODBUSCAR });

            // DESCRIPCION is the key, so within one context instance EF Core resolves rows with
            // the same description to a single tracked entity.
            modelBuilder.Entity<FendaNo.Modelo.AH.ResultadoBusqueda_MH>().ToTable("RESULTADOBUSQUEDA_TH").HasKey(m => new { DESCRIPCION = m.DESCRIPCION });
            modelBuilder.Entity<FendaNo.Modelo.AH.SecuenciaGlobal_MH>().ToTable("SECUENCIAGLOBAL_TH").HasKey(m => new { CODSECUENCIA = m.CODSECUENCIA });

            modelBuilder.Entity<FendaNo.Modelo.AH.Peticion_MH>().ToTable("PETICION_TH").HasKey(m => new { CODPETICION = m.CODPETICION });
            // Here the anonymous member takes the property's own name, which yields the same key
            // as the named form on the other lines.
            modelBuilder.Entity<FendaNo.Modelo.AH.Empleado_MH>().ToTable("EMPLEADO_TH").HasKey(m => new { m.CODTRABAJADOR });
            modelBuilder.Entity<FendaNo.Modelo.AH.TipoPeticion_MH>().ToTable("TIPOPETICION_TH").HasKey(m => new { m.CODTIPOPETICION });
            modelBuilder.Entity<FendaNo.Modelo.AH.EstadoPeticion_MH>().ToTable("ESTADOPETICION_TH").HasKey(m => new { m.ESTADO });

            // Composite key: a row is identified by request code and file type together, and EF
            // Core's Find expects the values in that order, e.g. Find(codPeticion, tipoArchivo).
            modelBuilder.Entity<FendaNo.Modelo.AH.PeticionArchivo_MH>().ToTable("PETICIONARCHIVO_TH").HasKey(m => new { CODPETICION = m.CODPETICION, TIPOARCHIVO = m.TIPOARCHIVO });

            modelBuilder.Entity<FendaNo.Modelo.AH.Proceso_MH>().ToTable("PROCESO_TH").HasKey(m => new { CODPROCESO = m.CODPROCESO });

            // One row per role and user pair; ROL comes first in the key, so Find takes the role
            // before the user.
            modelBuilder.Entity<FendaNo.Modelo.FM.RolUsuario_MH>().ToTable("ROLUSUARIO_TH").HasKey(m => new { ROL = m.ROL, USUARIO = m.USUARIO });

            modelBuilder.Entity<FendaNo.Modelo.AH.Log_MFM>().ToTable("LOG_TFM").HasKey(m => new { ID = m.ID });

            // USER_TAB_COLS is the Oracle data dictionary view of the current user's table
            // columns, so this entity reads catalog metadata keyed by table and column name.
            modelBuilder.Entity<FendaNo.Modelo.AH.TablaColumna_M>().ToTable("USER_TAB_COLS").HasKey(m => new { TABLE_NAME = m.TABLE_NAME, COLUMN_NAME = m.COLUMN_NAME });

            modelBuilder.Entity<FendaNo.Modelo.AH.GestorConsulta_MFM>().ToTable("GESTORCONSULTA_TFM").HasKey(m => new { CODGESTORCONSULTA = m.CODGESTORCONSULTA });

            modelBuilder.Entity<FendaNo.Modelo.FM.Indicador_MFM>().ToTable("INDICADOR_TFM").HasKey(m => new { CODINDICADOR = m.CODINDICADOR });

            modelBuilder.Entity<FendaNo.Modelo.FM.Rol_MH>().ToTable("ROL_TH").HasKey(m => new { ROL = m.ROL });

            modelBuilder.Entity<FendaNo.Modelo.AH.PermisoIgnorar_MH>().ToTable("PERMISOIGNORAR_TH").HasKey(m => new { CODPERMISOIGNORAR = m.CODPERMISOIGNORAR });

            modelBuilder.Entity<FendaNo.Modelo.AH.Menu_MH>().ToTable("MENU_TH").HasKey(m => new { CODMENU = m.CODMENU });
            modelBuilder.Entity<FendaNo.Modelo.AH.Reporte_MFM>().ToTable("REPORTE_TFM").HasKey(m => new { CODREPORTE = m.CODREPORTE });
            modelBuilder.Entity<FendaNo.Modelo.AH.Firma_MFM>().ToTable("FIRMA_TFM").HasKey(m => new { CODFIRMA = m.CODFIRMA });
            modelBuilder.Entity<FendaNo.Modelo.AH.ReporteFirma_MFM>().ToTable("REPORTEFIRMA_TFM").HasKey(m => new { CODREPORTE = m.CODREPORTE, CODFIRMA = m.CODFIRMA });
            modelBuilder.Entity<FendaNo.Modelo.AH.RolMenu_MH>().ToTable("ROLMENU_TH").HasKey(m => new { ROL = m.ROL, CODMENU = m.CODMENU });
            modelBuilder.Entity<FendaNo.Modelo.AH.ReporteConsulta_MFM>().ToTable("REPORTECONSULTA_TFM").HasKey(m => new { CODREPORTE = m.CODREPORTE });
            modelBuilder.Entity<FendaNo.Modelo.AH.ReporteImagen_MFM>().ToTable("REPORTEIMAGEN_TFM").HasKey(m => new { CODREPORTE = m.CODREPORTE, CODREPORTEIMAGEN = m.CODREPORTEIMAGEN });
            modelBuilder.Entity<FendaNo.Modelo.AH.Configuracion2_MH>().ToTable("CONFIGURACION2_TH").HasKey(m => new { CODCONFIGURACION = m.CODCONFIGURACION });
            // Three-part key: a row is unique only by action code, object and permission together.
            modelBuilder.Entity<FendaNo.Modelo.AH.AccionObjeto_MH>().ToTable("ACCIONOBJETO_TH").HasKey(m => new { CODACCION = m.CODACCION, OBJETO = m.OBJETO, PERMISO = m.PERMISO });
            modelBuilder.Entity<FendaNo.Modelo.AH.RolAccion_MH>().ToTable("ROLACCION_TH").HasKey(m => new { CODACCION = m.CODACCION, ROL = m.ROL });

            modelBuilder.Entity<FendaNo.Modelo.AH.ValidacionGeneral_MH>().ToTable("VALIDACIONGENERAL_TH").HasKey(m => new { TIPO = m.TIPO, IDENTIFICADOR = m.IDENTIFICADOR });

            // Keyed by host and mail address together, so one host may appear with several sender
            // addresses.
            modelBuilder.Entity<FendaNo.Modelo.AH.ConfiguracionSMTP_MH>().ToTable("CONFIGURACIONSMTP_TH").HasKey(m => new { SMTPHOST = m.SMTPHOST, SMTPMAIL = m.SMTPMAIL });
            modelBuilder.Entity<FendaNo.Modelo.PE.Escalamiento_MTH>().ToTable("ESCALAMIENTO_TH").HasKey(m => new { CODESCALAMIENTO = m.CODESCALAMIENTO });
            // The assignment key pairs an escalation code with a user.
            modelBuilder.Entity<FendaNo.Modelo.PE.EscalamientoAsignacion_MH>().ToTable("ESCALAMIENTOASIGNACION_TH").HasKey(m => new { CODESCALAMIENTO = m.CODESCALAMIENTO, USUARIO = m.USUARIO });
            #endregion
            // The base configuration runs after these mappings, so anything it sets for the same
            // entities is applied on top of them.
            base.OnModelCreating(modelBuilder);
        }
    }
}
