/*
 * Maps existing database tables to entity types for Entity Framework 6. The constructor hands a
 * Motor to the base context and turns off database initialization. Each DbSet property exposes one
 * mapped type for queries and changes. OnModelCreating binds every type to a fixed table name and
 * primary key when the model is first built. Nothing here creates tables, so the schema must
 * already match these mappings.
 */
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;
using System.Data.Entity;
using AliasNumeroDet_MH = EvbeLio.PP.Modelo.AliasNumeroDet_MH;
using Direccion_MTH = EvbeLio.FM.Modelo.Direccion_MTH;
using Empleado_MPP = FendaNo.Modelo.Pensionado.Empleado_MPP;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;


namespace EVROLIN.HG.BD.Contexto
{
    public class HGContexto : HGContextoBase
    {
        public HGContexto(Motor motor) : base(motor)
        {
            // Passing null turns off EF's initializer for this context type, so EF neither creates
            // nor checks the schema. The setting is static per context type, so repeating it on
            // every construction just sets the same value again.
            Database.SetInitializer<HGContexto>(null);
        }

        /// <summary>
        /// Each property exposes one mapped type. EF6 assigns these DbSet properties through their
        /// public setters when the context is constructed, so they are never null in use.
        /// </summary>
        public DbSet<Direccion_MTH> Direccion_MTH { get; set; }
        public DbSet<ConexionEntidad_MTH> ConexionEntidad_MTH { get; set; }
        public DbSet<EmpleadoAccion_MTH> EmpleadoAccion_MTH { get; set; }
        public DbSet<UsuarioExterno_MH> UsuarioExterno_MH { get; set; }
        public DbSet<UsuarioExternoEmpleado_MH> UsuarioExternoEmpleado_MH { get; set; }
        public DbSet<UsuarioExternoApi_MH> UsuarioExternoApi_MH { get; set; }
        public DbSet<UsuarioExternoAcceso_MH> UsuarioExternoAcceso_MH { get; set; }
        public DbSet<Conexion_MH> Conexion_MH { get; set; }
        public DbSet<Entidad_MH> Entidad_MH { get; set; }
        public DbSet<TipoDatoDigital_MH> TipoDatoDigital_MH { get; set; }
        public DbSet<Repositorio_MH> Repositorio_MH { get; set; }
        public DbSet<Funcionalidad_MH> Funcionalidad_MH { get; set; }
        public DbSet<DatoDigital_MH> DatoDigital_MH { get; set; }
        public DbSet<DatoDigXMotivoSolicitud_MTTL> DatoDigXMotivoSolicitud_MTTL { get; set; }
        public DbSet<DatoDigXFuncionalidad_MH> DatoDigXFuncionalidad_MH { get; set; }
        public DbSet<NotificacionEL_MH> NotificacionEL_MH { get; set; }
        public DbSet<NotificacionELEmpleado_MH> NotificacionELEmpleado_MH { get; set; }
        public DbSet<ProcesoContinuo_MH> ProcesoContinuo_MH { get; set; }
        public DbSet<MotivoAcceso_TH> MotivoAcceso_TH { get; set; }
        public DbSet<ConfiguracionFTP_MH> ConfiguracionFTP_MH { get; set; }
        public DbSet<ConfiguracionFTPReporte_MH> ConfiguracionFTPReporte_MH { get; set; }
        public DbSet<ConfiguracionEncriptacion_MH> ConfiguracionEncriptacion_MH { get; set; }
        public DbSet<ConfiguracionEncReporte_MH> ConfiguracionEncReporte_MH { get; set; }
        public DbSet<ReporteEnvio_MH> ReporteEnvio_MH { get; set; }
        public DbSet<Peticion_MH> Peticion_MH { get; set; }
        public DbSet<ProcesoContinuoError_MH> ProcesoContinuoError_MH { get; set; }
        public DbSet<LogHabeasData_MH> LogHabeasData_MH { get; set; }
        public DbSet<AFP_MH> AFP_MH { get; set; }
        /// <summary>
        /// ALIASNUMERODET_TFM and AliasNumeroDet_MH share the key shape CODALIASNUMERO plus
        /// CODENTRADA, but they map to separate tables, ALIASNUMERODET_TFM and ALIASNUMERODET_TH.
        /// </summary>
        public DbSet<ALIASNUMERODET_TFM> AliasNumeroDet_TFM { get; set; }
        public DbSet<AccionObjeto_MH> AccionObjeto_MH { get; set; }
        public DbSet<RolAccion_MH> RolAccion_MH { get; set; }
        public DbSet<RolUsuario_MH> RolUsuario_MH { get; set; }
        public DbSet<Configuracion_MH> Configuracion_MH { get; set; }
        public DbSet<Configuracion2_MH> Configuracion2_MH { get; set; }
        public DbSet<AliasNumeroDet_MH> AliasNumeroDet_MH { get; set; }
        public DbSet<Registraduria_MH> Registraduria_MH { get; set; }
        public DbSet<DocumentoRegistraduria_MH> DocumentoRegistraduria_MH { get; set; }
        public DbSet<Empleado_MPP> Empleado_MPP { get; set; }
        public DbSet<Proceso_MH> Proceso_MH { get; set; }
        public DbSet<ProcesoApiLogs_TIH> ProcesoApiLogs_TIH { get; set; }
        public DbSet<Configuracion2_MFM> Configuracion2_MFM { get; set; }
        public DbSet<TablaMaestraRegla_MH> TablaMaestraRegla_MH { get; set; }



        /// <summary>
        /// EF runs this once per context type when the model is first needed and reuses the built
        /// model for later instances. Each call chains ToTable and HasKey, so a type missing here
        /// falls back to EF's naming and key conventions.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Direccion_MTH>().ToTable("DIRECCION_TH").HasKey(m => m.CODDIRECCION);
            modelBuilder.Entity<ConexionEntidad_MTH>().ToTable("CONEXIONENTIDAD_TH").HasKey(m => m.CODCONEXION);
            // For composite keys the anonymous type lists the key properties, and EF6 keeps that
            // order for DbSet.Find. For example, Find for EmpleadoAccion_MTH takes the CODEMPLEADO
            // value first and the CODACCION value second.
            modelBuilder.Entity<EmpleadoAccion_MTH>().ToTable("EMPLEADOACCION_TH").HasKey(m => new {m.CODEMPLEADO, m.CODACCION});
            modelBuilder.Entity<UsuarioExterno_MH>().ToTable("USUARIOEXTERNO_TH").HasKey(m => new {m.CODTIPODOCUMENTO, m.NUMERODOCUMENTO});
            modelBuilder.Entity<UsuarioExternoEmpleado_MH>().ToTable("USUARIOEXTERNOEMPLEADO_TH").HasKey(m => new {m.CODTIPODOCUMENTO, m.NUMERODOCUMENTO, m.CODEMPLEADO});
            // All three properties form the key, so rows that differ only in CLAVE or ACTIVO are
            // distinct entities. EF does not allow key properties of a tracked entity to be
            // modified, so changing either one means removing the entity and adding a new one.
            modelBuilder.Entity<UsuarioExternoApi_MH>().ToTable("USUARIOEXTERNOAPI_TH").HasKey(m => new {m.USUARIOEXTERNOAPI, m.CLAVE, m.ACTIVO});
            modelBuilder.Entity<UsuarioExternoAcceso_MH>().ToTable("USUARIOEXTERNOACCESO_TH").HasKey(m => m.CODUSUARIOEXTERNOACCESO);
            modelBuilder.Entity<Conexion_MH>().ToTable("CONEXION_TH").HasKey(m => m.CODCONEXION);
            // Entidad_MH is keyed on CODCONEXION, the same property name Conexion_MH uses as its
            // key. A context can therefore track at most one Entidad_MH per connection code.
            modelBuilder.Entity<Entidad_MH>().ToTable("ENTIDAD_TH").HasKey(m => m.CODCONEXION);
            modelBuilder.Entity<TipoDatoDigital_MH>().ToTable("TIPODATODIGITAL_TH").HasKey(m => m.CODTIPODATODIGITAL);
            modelBuilder.Entity<Repositorio_MH>().ToTable("REPOSITORIO_TH").HasKey(m => m.CODREPOSITORIO);
            modelBuilder.Entity<Funcionalidad_MH>().ToTable("FUNCIONALIDAD_TH").HasKey(m => m.CODFUNCIONALIDAD);
            modelBuilder.Entity<DatoDigital_MH>().ToTable("DATODIGITAL_TH").HasKey(m => m.CODDATODIGITAL);
            modelBuilder.Entity<DatoDigXMotivoSolicitud_MTTL>().ToTable("DATODIGXMOTIVOSOLICITUD_TTL").HasKey(m => new {m.CODMOTIVOSOLICITUD, m.CODTIPODATODIGITAL});
            modelBuilder.Entity<DatoDigXFuncionalidad_MH>().ToTable("DATODIGXFUNCIONALIDAD_TH").HasKey(m => new {m.CODFUNCIONALIDAD, m.CODTIPODATODIGITAL});
            modelBuilder.Entity<NotificacionEL_MH>().ToTable("NOTIFICACIONEL_TH").HasKey(m => m.CODNOTIFICACIONEL);
            modelBuilder.Entity<NotificacionELEmpleado_MH>().ToTable("NOTIFICACIONELEMPLEADO_TH").HasKey(m => new {m.CODEMPLEADO, m.CODNOTIFICACIONEL});
            modelBuilder.Entity<ProcesoContinuo_MH>().ToTable("PROCESOCONTINUO_TH").HasKey(m => m.CODPROCESOCONTINUO);
            modelBuilder.Entity<MotivoAcceso_TH>().ToTable("MOTIVOACCESO_TH").HasKey(m => m.CODMOTIVOACCESO);
            modelBuilder.Entity<ConfiguracionFTP_MH>().ToTable("CONFIGURACIONFTP_TH").HasKey(m => m.CODCONFIGURACIONFTP);
            modelBuilder.Entity<ConfiguracionFTPReporte_MH>().ToTable("CONFIGURACIONFTPREPORTE_TH").HasKey(m => new {m.CODCONFIGURACIONFTP, m.CODREPORTE});
            modelBuilder.Entity<ConfiguracionEncriptacion_MH>().ToTable("CONFIGURACIONENCRIPTACION_TH").HasKey(m => m.CODCONFIGURACIONENCRIPTACION);
            modelBuilder.Entity<ConfiguracionEncReporte_MH>().ToTable("CONFIGURACIONENCREPORTE_TH").HasKey(m => new {m.CODCONFIGURACIONENCRIPTACION, m.CODREPORTE});
            modelBuilder.Entity<ReporteEnvio_MH>().ToTable("REPORTEENVIO_TH").HasKey(m => new {m.CODREPORTE, m.CODPETICION});
            modelBuilder.Entity<Peticion_MH>().ToTable("PETICION_TH").HasKey(m => m.CODPETICION);
            modelBuilder.Entity<ProcesoContinuoError_MH>().ToTable("PROCESOCONTINUOERROR_TH").HasKey(m => m.CODPROCESOCONTINUOERROR);
            modelBuilder.Entity<LogHabeasData_MH>().ToTable("LOGHABEASDATA_TH").HasKey(m => m.CODLOGHABEASDATA);
            // AFP_MH uses the same document-type and document-number key pair as
            // UsuarioExterno_MH, but it maps to its own table.
            modelBuilder.Entity<AFP_MH>().ToTable("AFP_TH").HasKey(m => new {m.CODTIPODOCUMENTO, m.NUMERODOCUMENTO});
            modelBuilder.Entity<ALIASNUMERODET_TFM>().ToTable("ALIASNUMERODET_TFM").HasKey(m => new {m.CODALIASNUMERO, m.CODENTRADA});
            modelBuilder.Entity<AccionObjeto_MH>().ToTable("ACCIONOBJETO_TH").HasKey(m => new {m.CODACCION, m.OBJETO, m.PERMISO});
            modelBuilder.Entity<RolAccion_MH>().ToTable("ROLACCION_TH").HasKey(m => new {m.ROL, m.CODACCION});
            modelBuilder.Entity<RolUsuario_MH>().ToTable("ROLUSUARIO_TH").HasKey(m => new {m.ROL, m.USUARIO});
            modelBuilder.Entity<Configuracion_MH>().ToTable("CONFIGURACION_TH").HasKey(m => m.CODCONFIGURACION);
            modelBuilder.Entity<Configuracion2_MH>().ToTable("CONFIGURACION2_TH").HasKey(m => m.CODCONFIGURACION);
            modelBuilder.Entity<AliasNumeroDet_MH>().ToTable("ALIASNUMERODET_TH").HasKey(m => new {m.CODALIASNUMERO, m.CODENTRADA});
            modelBuilder.Entity<Registraduria_MH>().ToTable("REGISTRADURIA_TH").HasKey(m => m.NUMDOCUMENTO);
            // The table name ARCHIVOREGISTRADURIA_TH differs from the type name. Rows are keyed by
            // CODEMPLEADO alone, so EF identifies a single document row per employee code.
            modelBuilder.Entity<DocumentoRegistraduria_MH>().ToTable("ARCHIVOREGISTRADURIA_TH").HasKey(m => m.CODEMPLEADO);
            modelBuilder.Entity<Empleado_MPP>().ToTable("EMPLEADO_TPP").HasKey(m => m.CODEMPLEADO);
            modelBuilder.Entity<Proceso_MH>().ToTable("PROCESO_TH").HasKey(m => m.CODPROCESO);
            // Like Proceso_MH, this log type is keyed by CODPROCESO only, so two log rows with the
            // same process code resolve to the same tracked entity.
            modelBuilder.Entity<ProcesoApiLogs_TIH>().ToTable("PROCESOAPILOGS_TIH").HasKey(m => m.CODPROCESO);
            modelBuilder.Entity<Configuracion2_MFM>().ToTable("CONFIGURACION2_TFM").HasKey(m => m.CODCONFIGURACION);
            // This key pairs the TABLA value with the rule-type code, so each table name can hold
            // one row per rule type.
            modelBuilder.Entity<TablaMaestraRegla_MH>().ToTable("TABLAMAESTRAREGLA_TH").HasKey(m => new {m.TABLA, m.CODTABLAMAESTRATIPOREGLA});

            // Hands the builder to the base type after all of these mappings have been registered.
            base.OnModelCreating(modelBuilder);
        }
    }
}
