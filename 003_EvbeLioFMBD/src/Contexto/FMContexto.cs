/*
 * Defines an Entity Framework 6 context built on HGContextoBase. Its DbSet properties expose
 * entity types drawn from several model namespaces. OnModelCreating maps each configured type to a
 * fixed table or view name with an explicit primary key, and sets precision on a few decimal
 * columns. The constructor passes its Motor to the base and turns off database initialization, so
 * the schema must already exist and match these mappings. EF builds the model once per context
 * type, on first use, running these mappings and then base.OnModelCreating.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.BD.Contexto;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using AccionObjeto_MH = EvbeLio.HG.Modelo.AccionObjeto_MH;
using ConciliacionAsigDet_MPE = FendaNo.Modelo.PE.ConciliacionAsigDet_MPE;
using Conciliacion_MPE = FendaNo.Modelo.PE.Conciliacion_MPE;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using Cronograma_MFM = FendaNo.Modelo.FM.Cronograma_MFM;
using Docente_MPP = FendaNo.Modelo.PE.PEParticular.Docente_MPP;
using EmbargoAplica_MFM = FendaNo.Modelo.FM.EmbargoAplica_MFM;
using EmbargoSuspension_MFM = FendaNo.Modelo.FM.EmbargoSuspension_MFM;
using Embargo_MFM = FendaNo.Modelo.FM.Embargo_MFM;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;
using Factor_MFM = FendaNo.Modelo.FM.Factor_MFM;
using FalloAsigDet_MPE = FendaNo.Modelo.PE.FalloAsigDet_MPE;
using LogServicioHosvital_MFM = FendaNo.Modelo.FM.LogServicioHosvital_MFM;
using NovPeriodica_MFM = FendaNo.Modelo.FM.NovPeriodica_MFM;
using NovedadDocumentoObs_MFM = FendaNo.Modelo.FM.NovedadDocumentoObs_MFM;
using NovedadDocumento_MFM = FendaNo.Modelo.FM.NovedadDocumento_MFM;
using NovedadError_MFM = FendaNo.Modelo.FM.NovedadError_MFM;
using NovedadObservacion_MFM = FendaNo.Modelo.FM.NovedadObservacion_MFM;
using NovedadVinculacionPension_MFM = FendaNo.Modelo.FM.NovedadVinculacionPension_MFM;
using Novedad_MFM = FendaNo.Modelo.FM.Novedad_MFM;
using PagoAuxilios_MFM = FendaNo.Modelo.FM.PagoAuxilios_MFM;
using PagoPensionadoCooperativa_MFM = FendaNo.Modelo.FM.PagoPensionadoCooperativa_MFM;
using PagoPensionadoEmbargo_MFM = FendaNo.Modelo.FM.PagoPensionadoEmbargo_MFM;
using PagoPresOT_MFM = FendaNo.Modelo.FM.PagoPresOT_MFM;
using PagoPrestacion_MFM = FendaNo.Modelo.FM.PagoPrestacion_MFM;
using ProcesoAccion_MFM = FendaNo.Modelo.Particular.FM.ProcesoAccion_MFM;
using ProcesoAnexoDoc_MFM = FendaNo.Modelo.FM.ProcesoAnexoDoc_MFM;
using ProcesoNovedad_MFM = FendaNo.Modelo.Particular.FM.ProcesoNovedad_MFM;
using RolAccion_MH = EvbeLio.HG.Modelo.RolAccion_MH;
using TipoDocumento_MPP = FendaNo.Modelo.PE.TipoDocumento_MPP;
using EmpleadoActualizacion_MPP = EvbeLio.FM.Modelo.EmpleadoActualizacion_MPP;

namespace EvbeLio.FM.BD.Contexto
{
    /// <summary>
    /// Data access for the FM area. Queries run through the DbSet properties, and table names and
    /// keys come from OnModelCreating rather than from EF naming conventions.
    /// </summary>
    public class FMContexto : HGContextoBase
    {
        /// <summary>
        /// The Motor is handed straight to HGContextoBase, and this constructor does nothing else
        /// with it.
        /// </summary>
        public FMContexto(Motor motor) : base(motor)
        {
            // A null initializer stops EF from creating the database, running migrations or
            // comparing the model against the schema. Any mismatch between these mappings and the
            // real tables shows up only as SQL errors when a query or save runs. The setting is
            // per context type, so each construction just stores the same value again.
            Database.SetInitializer<FMContexto>(null);
        }


        /// <summary>
        /// DbContext finds DbSet properties with public setters and fills them when the context is
        /// constructed. A type listed here but not configured in OnModelCreating would fall back to
        /// EF conventions for its table name and key.
        /// </summary>
        public DbSet<Afiliado_MFM> Afiliado_MFM { get; set; }
        public DbSet<ProcesoPaso_MFM> ProcesoPaso_MFM { get; set; }
        public DbSet<Novedad_MFM> Novedad_MFM { get; set; }
        public DbSet<ProcesoNovedad_MFM> ProcesoNovedad_MFM { get; set; }
        public DbSet<NovedadDocumento_MFM> NovedadDocumento_MFM { get; set; }
        public DbSet<NovedadDocumentoObs_MFM> NovedadDocumentoObs_MFM { get; set; }
        public DbSet<ProcesoAccion_MFM> ProcesoAccion_MFM { get; set; }
        public DbSet<PrestacionConsolidada_MFM> PrestacionConsolidada_MFM { get; set; }
        public DbSet<Familiar_VFP> Familiar_VFP { get; set; }
        public DbSet<Embargo_MFM> Embargo_MFM { get; set; }
        public DbSet<EmbargoAplica_MFM> EmbargoAplica_MFM { get; set; }
        public DbSet<EmbargoSuspension_MFM> EmbargoSuspension_MFM { get; set; }
        public DbSet<NovPeriodica_MFM> NovPeriodica_MFM { get; set; }
        /// <summary>
        /// Usuario_MFM has no alias, so its full namespace is written here and again in
        /// OnModelCreating.
        /// </summary>
        public DbSet<FendaNo.Modelo.FM.Usuario_MFM> Usuario_MFM { get; set; }
        public DbSet<FendaNo.Modelo.FM.NovedadMotivo_MFM> NovedadMotivo_MFM { get; set; }
        public DbSet<Factor_MFM> Factor_MFM { get; set; }
        public DbSet<NovedadObservacion_MFM> NovedadObservacion_MFM { get; set; }
        public DbSet<ConfiguracionGalbedex_MPP> ConfiguracionGalbedex_MPP { get; set; }
        public DbSet<AliasNumeroDet_M> AliasNumeroDet_M { get; set; }
        public DbSet<AliasNumeroDet_MFM> AliasNumeroDet_MFM { get; set; }
        public DbSet<ParentescoConfiguracion_MFM> ParentescoConfiguracion_MFM { get; set; }
        public DbSet<Conexion_MH> Conexion_MH { get; set; }
        public DbSet<Cronograma_MFM> Cronograma_MFM { get; set; }
        public DbSet<Afiliado_M> Afiliado_M { get; set; }
        public DbSet<PagoPrestacion_MFM> PagoPrestacion_MFM { get; set; }
        public DbSet<PagoAuxilios_MFM> PagoAuxilios_MFM { get; set; }
        public DbSet<RolUsuario_MH> RolUsuario_MH { get; set; }
        public DbSet<GestorConsulta_MFM> GestorConsulta_MFM { get; set; }
        public DbSet<Consulta_MFM> Consulta_MFM { get; set; }
        public DbSet<ConsultaReserva_MFM> ConsultaReserva_MFM { get; set; }
        public DbSet<Ciudad_MPP> Ciudad_MPP { get; set; }
        public DbSet<TipoFallo_MFM> TipoFallo_MFM { get; set; }
        public DbSet<PasoXProceso_MFM> PasoXProceso_MFM { get; set; }
        public DbSet<ProcesoXTipoNovedad_MFM> ProcesoXTipoNovedad_MFM { get; set; }
        public DbSet<Empleado_MPP> Empleado_MPP { get; set; }
        public DbSet<EmpleadoActualizacion_MPP> EmpleadoActualizacion_MPP { get; set; }
        public DbSet<Direccion_MTH> Direccion_MTH { get; set; }
        public DbSet<NovPendienteHosvital_MFM> NovPendienteHosvital_MFM { get; set; }
        public DbSet<Docente_MPP> Docente_MPP { get; set; }
        public DbSet<PagoPresOT_MFM> PagoPresOT_MFM { get; set; }
        public DbSet<NovedadError_MFM> NovedadError_MFM { get; set; }
        public DbSet<TipoPago_MFM> TipoPago_MFM { get; set; }
        public DbSet<MensualidadDePagoEdad_M> MensualidadDePagoEdad_M { get; set; }
        public DbSet<MensualidadDePagoVigencia_M> MensualidadDePagoVigencia_M { get; set; }
        public DbSet<DocumentoNovMensPago_MFM> DocumentoNovMensPago_MFM { get; set; }
        public DbSet<Usuario_MH> Usuario_MH { get; set; }
        public DbSet<RolAccion_MH> RolAccion_MH { get; set; }
        public DbSet<AccionObjeto_MH> AccionObjeto_MH { get; set; }
        public DbSet<Fallo_MPE> Fallo_MPE { get; set; }
        public DbSet<FalloAsigDet_MPE> FalloAsigDet_MPE { get; set; }
        public DbSet<Conciliacion_MPE> Conciliacion_MPE { get; set; }
        public DbSet<ConciliacionAsigDet_MPE> ConciliacionAsigDet_MPE { get; set; }
        /// <summary>
        /// The property name differs from the entity type name. That does not affect the table,
        /// which OnModelCreating sets explicitly with ToTable.
        /// </summary>
        public DbSet<LogServicioHosvital_MFM> LogServiceHosvital { get; set; }
        public DbSet<PagoPensionadoEmbargo_MFM> PagoPensionadoEmbargo_MFM { get; set; }
        public DbSet<PagoPensionadoCooperativa_MFM> PagoPensionadoCooperativa_MFM { get; set; }
        public DbSet<DocumentoEmbargo_MFM> DocumentoEmbargo_MFM { get; set; }
        public DbSet<DocumentoEmbargoObs_MFM> DocumentoEmbargoObs_MFM { get; set; }
        public DbSet<TipoDocumentoEmbargo_MFM> TipoDocumentoEmbargo_MFM { get; set; }
        /// <summary>
        /// The property name and the entity type carry different suffixes. The table name comes
        /// only from the ToTable call in OnModelCreating.
        /// </summary>
        public DbSet<PrestacionFormula_MPE> PrestacionFormula_MFM { get; set; }
        public DbSet<NovedadVinculacionPension_MFM> NovedadVinculacionPension_MFM { get; set; }
        public DbSet<TipoDocumento_MPP> TipoDocumento_MPP { get; set; }
        public DbSet<Terceros_MFM> Terceros_MFM { get; set; }
        public DbSet<Terceros_MCL> Terceros_MCL { get; set; }
        public DbSet<EmbargoTipo_MFM> EmbargoTipo_MFM { get; set; }
        public DbSet<NovedadVinculacionEstado_MFM> NovedadVinculacionEstado_MFM { get; set; }
        public DbSet<Reglas_MPP> Reglas_MPP { get; set; }
        public DbSet<ReglasHosvital_MPP> ReglasHosvital_MPP { get; set; }
        public DbSet<CronogramaDet_MFM> CronogramaDet_MFM { get; set; }
        public DbSet<CronogramaArchivoDet_MFM> CronogramaArchivoDet_MFM { get; set; }
        public DbSet<SincronizacionDatos_MFM> SincronizacionDatos_MFM { get; set; }
        public DbSet<ProcesoAnexoDoc_MFM> ProcesoAnexoDoc_MFM { get; set; }
        public DbSet<TramiteManualConfig_MPE> TramiteManualConfig_MPE { get; set; }




        /// <summary>
        /// EF calls this once per context type while building the model, not once per instance.
        /// Changes here therefore take effect only in a new process.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // ToTable is needed because EF6 would otherwise use a pluralized form of the class
            // name as the table name. HasKey is needed because key properties such as CODAFILIADO
            // do not match the Id or TypeNameId convention, and without it model building fails
            // for that type.
            modelBuilder.Entity<Afiliado_MFM>().ToTable("AFILIADO_TFM").HasKey(m => new { m.CODAFILIADO });
            modelBuilder.Entity<ProcesoPaso_MFM>().ToTable("PROCESOPASO_TFM").HasKey(m => new { m.CODPROCESOPASO });
            modelBuilder.Entity<Novedad_MFM>().ToTable("NOVEDAD_TFM").HasKey(m => new { m.CODNOVEDAD });
            modelBuilder.Entity<ProcesoNovedad_MFM>().ToTable("PROCESONOVEDAD_TFM").HasKey(m => new { m.CODPROCESONOVEDAD });
            // In a composite key, the order of the anonymous-type members is the key order. Find
            // must get its values in that order, for example Find(codNovedad, codTipoDocumento).
            // One novedad can have many rows, but only one per document type.
            modelBuilder.Entity<NovedadDocumento_MFM>().ToTable("NOVEDADDOCUMENTO_TFM").HasKey(m => new { m.CODNOVEDAD, m.CODTIPODOCUMENTO });
            modelBuilder.Entity<NovedadDocumentoObs_MFM>().ToTable("NOVEDADDOCUMENTOOBS_TFM").HasKey(m => new { m.CODNOVEDADDOCUMENTOOBS });
            modelBuilder.Entity<ProcesoAccion_MFM>().ToTable("PROCESOACCION_TFM").HasKey(m => new { m.CODPROCESOACCION });
            modelBuilder.Entity<PrestacionConsolidada_MFM>().ToTable("PRESTACIONCONSOLIDADA_TFM").HasKey(m => new { m.CODPRESTACIONCONSOLIDADA });
            // Rows are identified by employee plus CONSECUTIVO, so one CODEMPLEADO can own several
            // rows.
            modelBuilder.Entity<Familiar_VFP>().ToTable("FAMILIAR_VIPP").HasKey(m => new { m.CODEMPLEADO, m.CONSECUTIVO });
            modelBuilder.Entity<Embargo_MFM>().ToTable("EMBARGO_TFM").HasKey(m => new { m.CODEMBARGO });
            // EmbargoAplica is keyed by CODEMBARGO alone, so only one row per embargo can be
            // tracked. EmbargoSuspension on the next line adds CONSECUTIVO, which allows many
            // suspensions per embargo.
            modelBuilder.Entity<EmbargoAplica_MFM>().ToTable("EMBARGOAPLICA_TFM").HasKey(m => new { m.CODEMBARGO });
            modelBuilder.Entity<EmbargoSuspension_MFM>().ToTable("EMBARGOSUSPENSION_TFM").HasKey(m => new { m.CODEMBARGO, m.CONSECUTIVO });
            modelBuilder.Entity<NovPeriodica_MFM>().ToTable("NOVPERIODICA_TFM").HasKey(m => new { m.CODNOVPERIODICA });
            modelBuilder.Entity<FendaNo.Modelo.FM.Usuario_MFM>().ToTable("USUARIO_TFM").HasKey(m => new { m.IDUSUARIO });
            modelBuilder.Entity<FendaNo.Modelo.FM.NovedadMotivo_MFM>().ToTable("NOVEDADMOTIVO_TFM").HasKey(m => new { m.CODNOVEDADMOTIVO });
            // Entity<T>() returns the same configuration as the mapping above, so this adds to the
            // NovPeriodica_MFM setup rather than replacing it. Precision 18 with scale 6 describes
            // VALOR as up to 12 digits before the decimal point and 6 after, for example
            // 123456789012.123456.
            modelBuilder.Entity<NovPeriodica_MFM>()
                .Property(m => m.VALOR).HasPrecision(18, 6);
            modelBuilder.Entity<Factor_MFM>().ToTable("FACTOR_TFM").HasKey(m => new { m.CODFACTOR });
            modelBuilder.Entity<NovedadObservacion_MFM>().ToTable("NOVEDADBSERVACION_TFM").HasKey(m => new { m.CODNOVEDAD, m.CODOBSERVACION });
            modelBuilder.Entity<AliasNumeroDet_M>().ToTable("ALIASNUMERODET_TH").HasKey(m => new { m.CODALIASNUMERO, m.CODENTRADA });
            modelBuilder.Entity<ConfiguracionGalbedex_MPP>().ToTable("CONFIGURACIONFOMAG_TPP").HasKey(m => new { m.CODCONFIGURACIONFOMAG });
            modelBuilder.Entity<AliasNumeroDet_MFM>().ToTable("ALIASNUMERODET_TFM").HasKey(m => new { m.CODALIASNUMERO, m.CODENTRADA });
            modelBuilder.Entity<ParentescoConfiguracion_MFM>().ToTable("PARENTESCOCONFIGURACION_TFM").HasKey(m => new { m.CODPARENTESCOCONFIGURACION });
            modelBuilder.Entity<Conexion_MH>().ToTable("CONEXION_TH").HasKey(m => new { m.CODCONEXION });
            // A single property instead of an anonymous type gives the same one-column key. The
            // same form is used for Fallo_MPE and Conciliacion_MPE further down.
            modelBuilder.Entity<Cronograma_MFM>().ToTable("CRONOGRAMA_TFM").HasKey(m => m.CODCRONOGRAMA);
            modelBuilder.Entity<Afiliado_M>().ToTable("AFILIADO_VFM").HasKey(m => new { m.CODAFILIADO });
            modelBuilder.Entity<PagoPrestacion_MFM>().ToTable("PAGOPRESTACION_TFM").HasKey(m => new { m.CODPRESTACIONECONOMICA });
            modelBuilder.Entity<PagoAuxilios_MFM>().ToTable("PAGOAUXILIOS_TFM").HasKey(m => new { m.CODPRESTACION, m.CODAUXILIOBENEFICIARIO });
            // One row per role and user pair. Find takes the role first, then the user, following
            // the order written here.
            modelBuilder.Entity<RolUsuario_MH>().ToTable("ROLUSUARIO_TH").HasKey(m => new { m.ROL, m.USUARIO });
            modelBuilder.Entity<GestorConsulta_MFM>().ToTable("GESTORCONSULTA_TFM").HasKey(m => new { m.CODGESTORCONSULTA });
            modelBuilder.Entity<ConsultaReserva_MFM>().ToTable("CONSULTARESERVA_TFM").HasKey(m => new { m.CODCONSULTA, m.CODRESERVA });
            modelBuilder.Entity<Consulta_MFM>().ToTable("CONSULTA_TFM").HasKey(m => new { m.CODCONSULTA });
            modelBuilder.Entity<Ciudad_MPP>().ToTable("CIUDAD_VPP").HasKey(m => new { m.CODCIUDAD });
            modelBuilder.Entity<TipoFallo_MFM>().ToTable("TIPOFALLO_TFM").HasKey(m => new { m.CODTIPOFALLO });
            modelBuilder.Entity<ProcesoXTipoNovedad_MFM>().ToTable("PROCESOXTIPONOVEDAD_TFM").HasKey(m => new { m.CODTIPONOVEDAD, m.CODPROCESO });
            modelBuilder.Entity<PasoXProceso_MFM>().ToTable("PASOXPROCESO_TFM").HasKey(m => new { m.CODPROCESO, m.CODPROCESOPASO });
            modelBuilder.Entity<Empleado_MPP>().ToTable("EMPLEADO_TPP").HasKey(m => new { m.CODEMPLEADO });
            modelBuilder.Entity<EmpleadoActualizacion_MPP>().ToTable("EMPLEADOACTUALIZACION_TPP").HasKey(m => new { m.CODEMPLEADOACTUALIZACION });
            modelBuilder.Entity<Direccion_MTH>().ToTable("DIRECCION_TH").HasKey(m => new { m.CODDIRECCION });
            // SECUENCIA alone identifies a pending row, so rows are not grouped by any other
            // column in this model.
            modelBuilder.Entity<NovPendienteHosvital_MFM>().ToTable("NOVPENDIENTEHOSVITAL_TFM").HasKey(m => new { m.SECUENCIA });
            modelBuilder.Entity<Docente_MPP>().ToTable("DOCENTE_TPP").HasKey(m => new { m.NUMVINCULACION });
            modelBuilder.Entity<PagoPresOT_MFM>().ToTable("PAGOPRESOT_TFM").HasKey(m => new { m.CODPRESTACION, m.CODBENEFICIARIOOT });
            modelBuilder.Entity<LogServicioHosvital_MFM>().ToTable("LOGSERVICIOHOSVITAL_TFM").HasKey(m => new { m.IDLOG });
            modelBuilder.Entity<NovedadError_MFM>().ToTable("NOVEDADERROR_TFM").HasKey(m => new { m.CODNOVEDADERROR });
            modelBuilder.Entity<TipoPago_MFM>().ToTable("TIPOPAGO_TFM").HasKey(m => new { m.CODTIPOPAGO });
            // Both mensualidad types are keyed by CODNOVEDAD alone. If the source returns two rows
            // with the same CODNOVEDAD, a tracked query resolves them to one instance.
            modelBuilder.Entity<MensualidadDePagoEdad_M>().ToTable("MENSUALIDADDEPAGOEDAD_VFM").HasKey(m => new { m.CODNOVEDAD });
            modelBuilder.Entity<MensualidadDePagoVigencia_M>().ToTable("MENSUALIDADPAGOVIGENCIA_VFM").HasKey(m => new { m.CODNOVEDAD });
            // A third key part, PERIODOPAGO, lets the same novedad and document type appear once
            // for each payment period.
            modelBuilder.Entity<DocumentoNovMensPago_MFM>().ToTable("DOCUMENTONOVMENSPAGO_TFM").HasKey(m => new { m.CODNOVEDAD, m.CODTIPODOCUMENTO, m.PERIODOPAGO });
            modelBuilder.Entity<Usuario_MH>().ToTable("USUARIO_TH").HasKey(m => new { m.USUARIO });
            // Permissions are unique per action, object and permission value together, so the same
            // action can appear for several objects.
            modelBuilder.Entity<AccionObjeto_MH>().ToTable("ACCIONOBJETO_TH").HasKey(m => new { m.CODACCION, m.OBJETO, m.PERMISO });
            modelBuilder.Entity<RolAccion_MH>().ToTable("ROLACCION_TH").HasKey(m => new { m.CODACCION, m.ROL });
            modelBuilder.Entity<Fallo_MPE>().ToTable("FALLO_TPE").HasKey(m => m.CODPRESTACION);
            modelBuilder.Entity<FalloAsigDet_MPE>().ToTable("FALLOASIGDET_TPE").HasKey(m => new { m.CODPRESTACION, m.CODFALLOASIG });
            modelBuilder.Entity<Conciliacion_MPE>().ToTable("CONCILIACION_TPE").HasKey(m => m.CODCONCILIACION);
            modelBuilder.Entity<ConciliacionAsigDet_MPE>().ToTable("CONCILIACIONASIGDET_TPE").HasKey(m => new { m.CODCONCILIACION, m.CODCONCILIACIONASIG });
            // Five columns form the key, ending with the account type and number. One nómina and
            // document can therefore have one row for each distinct account.
            modelBuilder.Entity<PagoPensionadoEmbargo_MFM>().ToTable("PAGOPENSIONADOEMBARGO_TFM").HasKey(m => new { m.CODNOMINA, m.CODTIPODOCUMENTO, m.NUMERODOCUMENTO, m.CODTIPOCUENTA, m.NUMEROCUENTA });
            // Precision 17 with scale 7 allows 10 digits before the decimal point and 7 after, for
            // example 1234567890.1234567. PagoPensionadoCooperativa_MFM below uses the same
            // setting.
            modelBuilder.Entity<PagoPensionadoEmbargo_MFM>()
                .Property(m => m.VALOR).HasPrecision(17, 7);
            modelBuilder.Entity<PagoPensionadoCooperativa_MFM>().ToTable("PAGOPENSIONADOCOOPERATIVA_TFM").HasKey(m => new { m.CODNOMINA, m.CODTIPODOCUMENTO, m.NUMERODOCUMENTO, m.CODTIPOCUENTA, m.NUMEROCUENTA });
            modelBuilder.Entity<PagoPensionadoCooperativa_MFM>()
                .Property(m => m.VALOR).HasPrecision(17, 7);
            modelBuilder.Entity<DocumentoEmbargo_MFM>().ToTable("DOCUMENTOEMBARGO_TFM").HasKey(m => new { m.CODEMBARGO, m.CONSECUTIVO });
            // Observations hang off a specific embargo document. Their key repeats the document's
            // CODEMBARGO and CONSECUTIVO and adds CODOBSERVACION.
            modelBuilder.Entity<DocumentoEmbargoObs_MFM>().ToTable("DOCUMENTOEMBARGOOBS_TFM").HasKey(m => new { m.CODEMBARGO, m.CONSECUTIVO, m.CODOBSERVACION });
            modelBuilder.Entity<TipoDocumentoEmbargo_MFM>().ToTable("TIPODOCUMENTOEMBARGO_TFM").HasKey(m => new { m.CODTIPODOCUMENTOEMBARGO });
            // Four codes identify a formula row. Two rows differing only in CODFACTOR are separate
            // entities, so one prestación setup can carry several factors.
            modelBuilder.Entity<PrestacionFormula_MPE>().ToTable("PRESTACIONFORMULA_TFM").HasKey(m => new { m.CODTIPOPRESTACIONLIQ, m.CODTIPOPRESTACION, m.CODTIPOTRAMITE, m.CODFACTOR });
            modelBuilder.Entity<NovedadVinculacionPension_MFM>().ToTable("NOVEDADVINCULACIONPENSION_TFM").HasKey(m => new { m.CODNOVPERIODICA, m.NUMVINCULACIONPENSION });
            modelBuilder.Entity<TipoDocumento_MPP>().ToTable("TIPODOCUMENTO_TPP").HasKey(m => new { m.CODTIPODOCUMENTO });
            // Terceros_MFM and Terceros_MCL both key on CODTERCERO but map to different tables, so
            // equal codes in each are unrelated entities to EF.
            modelBuilder.Entity<Terceros_MFM>().ToTable("TERCEROS_TFM").HasKey(m => new { m.CODTERCERO });
            modelBuilder.Entity<Terceros_MCL>().ToTable("TERCEROS_TCL").HasKey(m => new { m.CODTERCERO });
            modelBuilder.Entity<EmbargoTipo_MFM>().ToTable("EMBARGOTIPO_TFM").HasKey(m => new { m.CODEMBARGOTIPO });
            modelBuilder.Entity<NovedadVinculacionEstado_MFM>().ToTable("NOVEDADVINCULACIONESTADO_TFM").HasKey(m => new { m.CODNOVEDADVINCULACIONESTADO });
            modelBuilder.Entity<Reglas_MPP>().ToTable("REGLAS_TPP").HasKey(m => new { m.CODREGLA });
            // The rule key is paired with the novedad type, so one CODREGLA can repeat across
            // novedad types.
            modelBuilder.Entity<ReglasHosvital_MPP>().ToTable("REGLASHOSVITAL_TPP").HasKey(m => new { m.CODTIPONOVEDAD,m.CODREGLA });
            modelBuilder.Entity<CronogramaDet_MFM>().ToTable("CRONOGRAMADET_TFM").HasKey(m => new { m.CODCRONOGRAMA, m.CONSECUTIVO });
            // Each cronograma file detail is identified by the cronograma plus a parent and child
            // petition code, in that order for Find.
            modelBuilder.Entity<CronogramaArchivoDet_MFM>().ToTable("CRONOGRAMAARCHIVODET_TFM").HasKey(m => new { m.CODCRONOGRAMA, m.CODPETICIONPADRE,m.CODPETICIONHIJO });
            // DESTINO alone is the key, so EF tracks at most one synchronization row per
            // destination value.
            modelBuilder.Entity<SincronizacionDatos_MFM>().ToTable("SINCRONIZACIONDATOS_TFM").HasKey(m => new { m.DESTINO });
            // Keyed by CODPROCESO only, so EF tracks at most one annex-document row per process.
            modelBuilder.Entity<ProcesoAnexoDoc_MFM>().ToTable("PROCESOANEXODOC_TFM").HasKey(m => new { m.CODPROCESO });
            // A six-part key ending in ORDEN. Rows that match on the first five codes and differ
            // only in ORDEN are distinct, so one type, prestación, trámite, estado and acción
            // combination can hold several ordered entries.
            modelBuilder.Entity<TramiteManualConfig_MPE>().ToTable("TRAMITEMANUALCONFIG_TPE").HasKey(m => new { m.CODTRAMITEMANUALTIPO,m.CODTIPOPRESTACION, m.CODTIPOTRAMITE, m.CODTRAMITEMANUALESTADO, m.CODTRAMITEMANUALACCION, m.ORDEN});
            // The base runs after the mappings above. If it configures the same entity, its calls
            // apply last and win for settings such as the table name. Moving this call first would
            // reverse that.
            base.OnModelCreating(modelBuilder);
        }




    }
}
