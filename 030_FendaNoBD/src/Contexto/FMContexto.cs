/*
 * Defines the Entity Framework Core context for the FM area and for entities from several other
 * model namespaces. It exposes a DbSet property for each entity that queries use, and in
 * OnModelCreating it maps each entity to a table or view and sets its primary key. The context is
 * built either from injected DbContextOptions plus audit information or from an engine value and a
 * connection string, and both constructors only pass their arguments to DbContextoBase. By default
 * EF Core builds the model from OnModelCreating once per context type and caches it, so a mapping
 * change here applies to every instance. The keys set here decide which rows EF treats as the same
 * tracked entity and which values, in which order, Find expects.
 */
using FendaNo.Modelo.FM;
using Microsoft.EntityFrameworkCore;
using System.Data.Common;
using System.Linq.Expressions;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.PE;
using FendaNo.Comun;

namespace FendaNo.BD.Contexto
{
    public partial class FMContexto : DbContextoBase
    {
        /// <summary>
        /// Constructor for dependency injection. The typed options carry the provider and
        /// connection configured at registration, and auditoriaInfo is passed to DbContextoBase
        /// along with them; this class does nothing else with either argument.
        /// </summary>
        public FMContexto(DbContextOptions<FMContexto> options, AuditoriaInfo_M auditoriaInfo) : base(options, auditoriaInfo) { }
        /// <summary>
        /// Constructor for building the context by hand from an engine value and a connection
        /// string. How the engine choice becomes a database provider is decided in DbContextoBase.
        /// </summary>
        public FMContexto(Motor motor, string cadenaConexion) : base(motor, cadenaConexion) { }
        /// <summary>
        /// LINQ queries go through these property names, while the real table or view names come
        /// from OnModelCreating. For example, PrestacionEncabezado_MPE reads from
        /// PRESTACIONENCABEZADO_VPE.
        /// </summary>
        public DbSet<PrestacionEncabezado_MPE> PrestacionEncabezado_MPE { get; set; }
        public DbSet<Cronograma_MFM> Cronograma_MFM { get; set; }
        public DbSet<EstadoCronograma_MFM> EstadoCronograma_MFM { get; set; }
        /// <summary>
        /// The property name does not match the entity type. Queries on CronogramaFiltro_MFM return
        /// FiltroItem rows from the CRONOGRAMAFILTRO_VFM view, and CronogramaFiltroOT_MFM does the
        /// same with FiltroItemOT.
        /// </summary>
        public DbSet<FiltroItem> CronogramaFiltro_MFM { get; set; }
        public DbSet<FiltroItemOT> CronogramaFiltroOT_MFM { get; set; }
        public DbSet<Embargo_MFM> Embargo_MFM { get; set; }
        public DbSet<EmbargoAplica_MFM> EmbargoAplica_MFM { get; set; }
        public DbSet<EmbargoSuspension_MFM> EmbargoSuspension_MFM { get; set; }
        public DbSet<NovPeriodica_MFM> NovPeriodica_MFM { get; set; }
        public DbSet<Banco_MFM> Banco_MFM { get; set; }
        public DbSet<Terceros_MFM> Terceros_MFM { get; set; }
        public DbSet<EmbargoTipo_MFM> EmbargoTipo_MFM { get; set; }
        public DbSet<EmbargoSubTipo_MFM> EmbargoSubTipo_MFM { get; set; }
        public DbSet<Factor_MFM> Factor_MFM { get; set; }
        public DbSet<Alerta_MFM> Alerta_MFM { get; set; }
        public DbSet<AlertaRol_MFM> AlertaRol_MFM { get; set; }
        public DbSet<AlertaResultado_MFM> AlertaResultado_MFM { get; set; }
        public DbSet<DetalleAlertaViewModel> DetalleAlertaViewModel { get; set; }
        public DbSet<Novedad_MFM> Novedad_MFM { get; set; }
        public DbSet<NovedadFiltro_MFM> NovedadFiltro_MFM { get; set; }
        public DbSet<EstadoNovedad_MFM> EstadoNovedad_MFM { get; set; }
        public DbSet<EstadoTramite_MFM> EstadoTramite_MFM { get; set; }
        public DbSet<TipoSolicitante_MFM> TipoSolicitante_MFM { get; set; }
        public DbSet<Afiliado_M> Afiliado_M { get; set; }
        public DbSet<Afiliado_MFM> Afiliado_MFM { get; set; }
        public DbSet<TipoAfiliado_MFM> TipoAfiliado_MFM { get; set; }
        public DbSet<TablaMaestra_MFM> TablaMaestra_MFM { get; set; }
        public DbSet<NovedadDocumento_MFM> NovedadDocumento_MFM { get; set; }
        public DbSet<Rol_MH> Rol_MH { get; set; }
        public DbSet<RolUsuario_MH> RolUsuario_MH { get; set; }
        /// <summary>
        /// This set is exposed as TipoNovCotizante, without the suffix that its type and its table
        /// carry, so callers must use this shorter name.
        /// </summary>
        public DbSet<TipoNovCotizante_MFM> TipoNovCotizante { get; set; }
        public DbSet<NovedadObservacion_MFM> NovedadObservacion_MFM { get; set; }
        public DbSet<TipoDocumento_MFM> TipoDocumento_MFM { get; set; }
        public DbSet<NovedadDocumentoObs_MFM> NovedadDocumentoObs_MFM { get; set; }
        public DbSet<TipoCronograma_MFM> TipoCronograma_MFM { get; set; }
        public DbSet<NovedadIXDEDOR_MFM> NovedadIXDEDOR_MFM { get; set; }
        public DbSet<AliasNumeroDet_MFM> AliasNumeroDet_MFM { get; set; }
        public DbSet<AlertaTiempos> AlertaTiempos { get; set; }
        public DbSet<Parentesco_MFM> Parentesco_MFM { get; set; }
        public DbSet<PrestacionEconomica_MPE> PrestacionEconomica_MPE { get; set; }
        public DbSet<EstadoPrestacion_MPE> EstadoPrestacion_MPE { get; set; }
        public DbSet<PrestacionInformacion_MPE> PrestacionInformacion_MPE { get; set; }
        public DbSet<TipoNovedad_MFM> TipoNovedad_MFM { get; set; }
        public DbSet<PagoPrestacion_MFM> PagoPrestacion_MFM { get; set; }
        public DbSet<PagoAuxilios_MFM> PagoAuxilios_MFM { get; set; }
        public DbSet<Buscar_MH> Buscar_MH { get; set; }
        public DbSet<Alerta2_MFM> Alerta2_MFM { get; set; }
        public DbSet<AlertaRol2_MFM> AlertaRol2_MFM { get; set; }
        public DbSet<AlertaUsuario_MFM> AlertaUsuario_MFM { get; set; }
        public DbSet<Usuario_MFM> Usuario_MFM { get; set; }
        public DbSet<NovedadMotivo_MFM> NovedadMotivo_MFM { get; set; }
        public DbSet<MotivoRechazoNovedad_MFM> MotivoRechazoNovedad_MFM { get; set; }
        public DbSet<Consulta_MFM> Consulta_MFM { get; set; }
        public DbSet<ConsultaParametro_MFM> ConsultaParametro_MFM { get; set; }
        public DbSet<ConsultaOrigen_MFM> ConsultaOrigen_MFM { get; set; }
        public DbSet<AsignadoIntCesantias_MFM> AsignadoIntCesantias_MFM { get; set; }
        public DbSet<EstadoAsignado_MFM> EstadoAsignado_MFM { get; set; }
        public DbSet<Entidad_MH> Entidad_MH { get; set; }
        public DbSet<AsignadoObservacion_MFM> AsignadoObservacion_MFM { get; set; }
        public DbSet<AsignadoDocumento_MFM> AsignadoDocumento_MFM { get; set; }
        public DbSet<AsignadoNovedad_MFM> AsignadoNovedad_MFM { get; set; }
        public DbSet<TipoFallo_MFM> TipoFallo_MFM { get; set; }
        public DbSet<MotivoRetiroBeneficiario_MFM> MotivoRetiroBeneficiario_MFM { get; set; }
        public DbSet<NovedadPadreCotizante_MFM> NovedadPadreCotizante_MFM { get; set; }
        /// <summary>
        /// The full namespace binds this set to the Ciudad_MH type in FendaNo.Modelo.Particular.FM.
        /// The matching Entity call in OnModelCreating names the same type, so the CIUDAD_TH table
        /// and its key apply to this set.
        /// </summary>
        public DbSet<FendaNo.Modelo.Particular.FM.Ciudad_MH> Ciudad_MH { get; set; }
        public DbSet<ZonaCiudad_MH> ZonaCiudad_MH { get; set; }
        /// <summary>
        /// Rows of the OT schedule view that CronogramaBD.CargarFiltroOTAsync reads (no key).
        /// </summary>
        public DbSet<AplicarCronogramaOTItem> AplicarCronogramaOT_MFM { get; set; }
        public DbSet<MotivoDevolucionNovedad_MFM> MotivoDevolucionNovedad_MFM { get; set; }
        public DbSet<TDocumentoXTNovedad_MFM> TDocumentoXTNovedad_MFM { get; set; }
        public DbSet<Firma_MFM> Firma_MFM { get; set; }
        public DbSet<MensualidadPago_MFM> MensualidadPago_MFM { get; set; }
        public DbSet<MedioPago_MFM> MedioPago_MFM { get; set; }
        /// <summary>
        /// This set is reached through LogServiceHosvital, a name that differs from the
        /// LogServicioHosvital_MFM type; its table is LOGSERVICIOHOSVITAL_TFM.
        /// </summary>
        public DbSet<LogServicioHosvital_MFM> LogServiceHosvital { get; set; }
        public DbSet<MotivoRetiroPC_MFM> MotivoRetiroPC_MFM { get; set; }
        public DbSet<PagoPresOT_MFM> PagoPresOT_MFM { get; set; }
        public DbSet<NovedadError_MFM> NovedadError_MFM { get; set; }
        public DbSet<RangoUPC_MH> RangoUPC_MH { get; set; }
        public DbSet<Ciudad_MPP> Ciudad_MPP { get; set; }
        /// <summary>
        /// The full names bind these two sets to the types in FendaNo.Modelo.Pensionado and
        /// FendaNo.Modelo.PE.PEParticular, which are the same types configured in OnModelCreating.
        /// </summary>
        public DbSet<FendaNo.Modelo.Pensionado.Liquidacion_MCL> Liquidacion_MCL { get; set; }
        public DbSet<FendaNo.Modelo.PE.PEParticular.Vinculacion_MPP> Vinculacion_MPP { get; set; }
        public DbSet<Usuario_MH> Usuario_MH { get; set; }
        public DbSet<TipoPago_MFM> TipoPago_MFM { get; set; }
        public DbSet<MotivoDevolucionPagoMes_MFM> MotivoDevolucionPagoMes_MFM { get; set; }
        public DbSet<EstadoPago_MFM> EstadoPago_MFM { get; set; }
        public DbSet<TipoDocumento_MPP> TipoDocumento_MPP { get; set; }
        public DbSet<DocumentoNovMensPago_MFM> DocumentoNovMensPago_MFM { get; set; }
        public DbSet<CategoriaPago_MFM> CategoriaPago_MFM { get; set; }
        public DbSet<PagoPensionadoEmbargo_MFM> PagoPensionadoEmbargo_MFM { get; set; }
        public DbSet<PagoPensionadoCooperativa_MFM> PagoPensionadoCooperativa_MFM { get; set; }
        /// <summary>
        /// The property is named CausaRetiro_MPP but holds CausaRetiro_MFM entities, which map to
        /// the CAUSARETIRO_TPP table.
        /// </summary>
        public DbSet<CausaRetiro_MFM> CausaRetiro_MPP { get; set; }
        public DbSet<DocumentoEmbargo_MFM> DocumentoEmbargo_MFM { get; set; }
        public DbSet<DocumentoEmbargoObs_MFM> DocumentoEmbargoObs_MFM { get; set; }
        public DbSet<TipoDocumentoEmbargo_MFM> TipoDocumentoEmbargo_MFM { get; set; }
        public DbSet<TercerosDocumento_MFM> TercerosDocumento_MFM { get; set; }
        public DbSet<TerceroAuditoria_MFM> TerceroAuditoria_MFM { get; set; }
        public DbSet<ReprocesoCronograma_MFM> ReprocesoCronograma_MFM { get; set; }
        public DbSet<ReprocesoCronogramaDet_MFM> ReprocesoCronogramaDet_MFM { get; set; }
        public DbSet<Mensaje_MH> Mensaje_MH { get; set; }
        public DbSet<PrestacionFormula_MFM> PrestacionFormula_MFM { get; set; }
        public DbSet<NovedadVinculacionPension_MFM> NovedadVinculacionPension_MFM { get; set; }
        public DbSet<NovedadVinculacionEstado_MFM> NovedadVinculacionEstado_MFM { get; set; }
        public DbSet<TipoDocumentoHomologo_MFM> TipoDocumentoHomologo_MFM { get; set; }
        public DbSet<ProcesoPasoIntCes_MFM> ProcesoPasoIntCes_MFM { get; set; }
        public DbSet<ProcesoInteresesCes_MFM> ProcesoInteresesCes_MFM { get; set; }
        public DbSet<EstadoPasoCert_MPP> EstadoPasoCert_MPP { get; set; }
        public DbSet<ProcesoAnexoDoc_MFM> ProcesoAnexoDoc_MFM { get; set; }
        public DbSet<MotivoAcceso_MH> MotivoAcceso_MH { get; set; }
        public DbSet<TipoPrestacion_MPE> TipoPrestacion_MPE { get; set; }
        public DbSet<TipoPrestacionOT_MPE> TipoPrestacionOT_MPE { get; set; }
        public DbSet<TipoTramiteOT_MPE> TipoTramiteOT_MPE { get; set; }
        public DbSet<FactorTipo_MFM> FactorTipo_MFM { get; set; }

        /// <summary>
        /// When HasKey is given an anonymous type, it builds a composite key whose property order
        /// is the order written. DbSet.Find takes its values in that same order.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Six entities in this method use CODPRESTACIONECONOMICA as their whole key: this one,
            // DetalleAlertaViewModel, AlertaTiempos, PrestacionEconomica_MPE,
            // PrestacionInformacion_MPE and PagoPrestacion_MFM. Each is a separate entity on its
            // own table or view, and no relationship between them is configured here.
            modelBuilder.Entity<PrestacionEncabezado_MPE>().ToTable("PRESTACIONENCABEZADO_VPE").HasKey(m => new { m.CODPRESTACIONECONOMICA });
            modelBuilder.Entity<Cronograma_MFM>().ToTable("CRONOGRAMA_TFM").HasKey(m => new { m.CODCRONOGRAMA });
            modelBuilder.Entity<EstadoCronograma_MFM>().ToTable("ESTADOCRONOGRAMA_TFM").HasKey(m => new { m.CODESTADOCRONOGRAMA });
            // ToView marks CRONOGRAMAFILTRO_VFM as a view, so EF Core migrations do not try to
            // create it. The key on CODCRONOGRAMA still allows tracking, so in a tracking query
            // two rows with the same CODCRONOGRAMA resolve to a single FiltroItem instance.
            modelBuilder.Entity<FiltroItem>().ToView("CRONOGRAMAFILTRO_VFM").HasKey(m => new { m.CODCRONOGRAMA });
            modelBuilder.Entity<Embargo_MFM>().ToTable("EMBARGO_TFM").HasKey(m => new { m.CODEMBARGO });
            // This entity uses the same key column name as Embargo_MFM, so EF sees at most one
            // EmbargoAplica_MFM per CODEMBARGO. No relationship to EMBARGO_TFM is declared here.
            modelBuilder.Entity<EmbargoAplica_MFM>().ToTable("EMBARGOAPLICA_TFM").HasKey(m => new { m.CODEMBARGO });
            // This is a composite key in the order written. Find on EmbargoSuspension_MFM takes
            // the values for embargo 7 and consecutive 2 in that order; giving them reversed would
            // look up embargo 2, consecutive 7.
            modelBuilder.Entity<EmbargoSuspension_MFM>().ToTable("EMBARGOSUSPENSION_TFM").HasKey(m => new { m.CODEMBARGO, m.CONSECUTIVO });
            modelBuilder.Entity<NovPeriodica_MFM>().ToTable("NOVPERIODICA_TFM").HasKey(m => new { m.CODNOVPERIODICA });
            modelBuilder.Entity<Banco_MFM>().ToTable("BANCO_TFM").HasKey(m => new { m.CODBANCO });
            modelBuilder.Entity<Terceros_MFM>().ToTable("TERCEROS_TFM").HasKey(m => new { m.CODTERCERO });
            modelBuilder.Entity<EmbargoTipo_MFM>().ToTable("EMBARGOTIPO_TFM").HasKey(m => new { m.CODEMBARGOTIPO });
            modelBuilder.Entity<EmbargoSubTipo_MFM>().ToTable("EMBARGOSUBTIPO_TFM").HasKey(m => new { m.CODEMBARGOSUBTIPO });
            modelBuilder.Entity<Factor_MFM>().ToTable("FACTOR_TFM").HasKey(m => new { m.CODFACTOR });
            modelBuilder.Entity<Alerta_MFM>().ToTable("ALERTA_TFM").HasKey(m => new { m.CODALERTA });
            modelBuilder.Entity<AlertaRol_MFM>().ToTable("ALERTAROL_TFM").HasKey(m => new { m.CODALERTA, m.ROL });
            modelBuilder.Entity<AlertaResultado_MFM>().ToTable("RESULTADOALERTA_TFM").HasKey(m => new { m.CANTIDAD });
            modelBuilder.Entity<DetalleAlertaViewModel>().ToTable("ALERPRESTACIONDET_TFM").HasKey(m => new { m.CODPRESTACIONECONOMICA });
            modelBuilder.Entity<Novedad_MFM>().ToTable("NOVEDAD_TFM").HasKey(m => new { m.CODNOVEDAD });
            modelBuilder.Entity<NovedadFiltro_MFM>().ToTable("NOVEDADFILTRO_VFM").HasKey(m => new { m.CODNOVEDAD });
            modelBuilder.Entity<EstadoNovedad_MFM>().ToTable("ESTADONOVEDAD_TFM").HasKey(m => new { m.CODESTADONOVEDAD });
            modelBuilder.Entity<EstadoTramite_MFM>().ToTable("ESTADOTRAMITE_TFM").HasKey(m => new { m.CODESTADOTRAMITE });
            modelBuilder.Entity<TipoSolicitante_MFM>().ToTable("TIPOSOLICITANTE_TFM").HasKey(m => new { m.CODTIPOSOLICITANTE });
            // Afiliado_M reads AFILIADO_VFM keyed by document number plus document type, so the
            // same number under two document types counts as two entities. Afiliado_MFM on the
            // next line uses its own CODAFILIADO key instead.
            modelBuilder.Entity<Afiliado_M>().ToTable("AFILIADO_VFM").HasKey(m => new { m.NUMERODOCUMENTO, m.CODTIPODOCUMENTO });
            modelBuilder.Entity<Afiliado_MFM>().ToTable("AFILIADO_TFM").HasKey(m => new { m.CODAFILIADO });
            modelBuilder.Entity<TipoAfiliado_MFM>().ToTable("TIPOAFILIADO_TFM").HasKey(m => new { m.CODTIPOAFILIADO });
            modelBuilder.Entity<TablaMaestra_MFM>().ToTable("TABLAMAESTRA_TFM").HasKey(m => new { m.CODTABLA });
            // There is one row per pair of novedad and document type. A second document of the
            // same type for the same novedad has an equal key, so attaching it while the first is
            // tracked makes EF throw.
            modelBuilder.Entity<NovedadDocumento_MFM>().ToTable("NOVEDADDOCUMENTO_TFM").HasKey(m => new { m.CODNOVEDAD, m.CODTIPODOCUMENTO });
            modelBuilder.Entity<Rol_MH>().ToTable("ROL_TH").HasKey(m => new { m.ROL });
            modelBuilder.Entity<RolUsuario_MH>().ToTable("ROLUSUARIO_TH").HasKey(m => new { m.ROL, m.USUARIO });
            modelBuilder.Entity<TipoNovCotizante_MFM>().ToTable("TIPONOVCOTIZANTE_TFM").HasKey(m => new { m.CODTIPONOVCOTIZANTE });
            modelBuilder.Entity<NovedadObservacion_MFM>().ToTable("NOVEDADBSERVACION_TFM").HasKey(m => new { m.CODNOVEDAD, m.CODOBSERVACION });
            modelBuilder.Entity<TipoDocumento_MFM>().ToTable("TIPODOCUMENTO_TFM").HasKey(m => new { m.CODTIPODOCUMENTO });
            modelBuilder.Entity<NovedadDocumentoObs_MFM>().ToTable("NOVEDADDOCUMENTOOBS_TFM").HasKey(m => new { m.CODNOVEDADDOCUMENTOOBS });
            modelBuilder.Entity<TipoCronograma_MFM>().ToTable("TIPOCRONOGRAMA_TFM").HasKey(m => new { m.CODTIPOCRONOGRAMA });
            modelBuilder.Entity<NovedadIXDEDOR_MFM>().ToTable("NOVEDADFNPSM_TFM").HasKey(m => new { m.CODNOVEDAD });
            modelBuilder.Entity<AliasNumeroDet_MFM>().ToTable("ALIASNUMERODET_TFM").HasKey(m => new { m.CODALIASNUMERO, m.CODENTRADA });
            modelBuilder.Entity<AlertaTiempos>().ToTable("PRESTACIONTIEMPO_VAFM").HasKey(m => new { m.CODPRESTACIONECONOMICA });
            modelBuilder.Entity<PrestacionEconomica_MPE>().ToTable("PRESTACIONECONOMICA_TPE").HasKey(m => new { m.CODPRESTACIONECONOMICA });
            modelBuilder.Entity<EstadoPrestacion_MPE>().ToTable("ESTADOPRESTACION_TPE").HasKey(m => new { m.CODESTADOPRESTACION });
            modelBuilder.Entity<PrestacionInformacion_MPE>().ToTable("PRESTACIONINFORMACION_TPE").HasKey(m => new { m.CODPRESTACIONECONOMICA });
            modelBuilder.Entity<Parentesco_MFM>().ToTable("PARENTESCO_TFM").HasKey(m => new { m.CODPARENTESCO });
            modelBuilder.Entity<TipoNovedad_MFM>().ToTable("TIPONOVEDAD_TFM").HasKey(m => new { m.CODTIPONOVEDAD });
            modelBuilder.Entity<PagoPrestacion_MFM>().ToTable("PAGOPRESTACION_TFM").HasKey(m => new { m.CODPRESTACIONECONOMICA });
            // The member names inside the anonymous type only repeat the property names. EF reads
            // which properties are accessed, so this key is the same as m.CODPRESTACION followed
            // by m.CODAUXILIOBENEFICIARIO.
            modelBuilder.Entity<PagoAuxilios_MFM>().ToTable("PAGOAUXILIOS_TFM").HasKey(m => new { CODPRESTACION = m.CODPRESTACION, CODAUXILIOBENEFICIARIO = m.CODAUXILIOBENEFICIARIO });
            modelBuilder.Entity<Buscar_MH>().ToTable("BUSCAR_TH").HasKey(m => new { m.CODBUSCAR });
            modelBuilder.Entity<Alerta2_MFM>().ToTable("ALERTA2_TFM").HasKey(m => new { m.CODALERTA });

            modelBuilder.Entity<AlertaRol2_MFM>().ToTable("ALERTAROL2_TFM").HasKey(m => new { m.CODALERTA, m.ROL });
            modelBuilder.Entity<AlertaUsuario_MFM>().ToTable("ALERTAUSUARIO_TFM").HasKey(m => new { m.CODALERTA, m.USUARIO });
            modelBuilder.Entity<Usuario_MFM>().ToTable("USUARIO_TFM").HasKey(m => new { m.IDUSUARIO });
            modelBuilder.Entity<NovedadMotivo_MFM>().ToTable("NOVEDADMOTIVO_TFM").HasKey(m => new { m.CODNOVEDADMOTIVO });
            modelBuilder.Entity<MotivoRechazoNovedad_MFM>().ToTable("MOTIVORECHAZONOVEDAD_TFM").HasKey(m => new { m.CODMOTIVO });
            modelBuilder.Entity<Consulta_MFM>().ToTable("CONSULTA_TFM").HasKey(m => new { m.CODCONSULTA });
            modelBuilder.Entity<ConsultaParametro_MFM>().ToTable("CONSULTAPARAMETRO_TFM").HasKey(m => new { m.CODCONSULTA, m.CODPARAMETRO });
            modelBuilder.Entity<ConsultaOrigen_MFM>().ToTable("CONSULTAORIGEN_TFM").HasKey(m => new { m.CODCONSULTAORIGEN });
            // The key order here is CODENTIDAD, then CODASIGNADO. ProcesoInteresesCes_MFM further
            // down lists CODASIGNADO before CODENTIDAD, so Find calls on the two sets take those
            // two values in different positions.
            modelBuilder.Entity<AsignadoIntCesantias_MFM>().ToTable("ASIGNADOINTCESANTIAS_TFM").HasKey(m => new { m.CODENTIDAD, m.CODASIGNADO });
            modelBuilder.Entity<EstadoAsignado_MFM>().ToTable("ESTADOASIGNADO_TFM").HasKey(m => new { m.CODESTADOASIGNADO });
            modelBuilder.Entity<Entidad_MH>().ToTable("ENTIDAD_TH").HasKey(m => new { m.CODENTIDAD });
            modelBuilder.Entity<AsignadoObservacion_MFM>().ToTable("ASIGNADOOBSERVACION_TFM").HasKey(m => new { m.CODASIGNADOOBSERVACION });
            modelBuilder.Entity<AsignadoDocumento_MFM>().ToTable("ASIGNADODOCUMENTO_TFM").HasKey(m => new { m.CODASIGNADODOCUMENTO });
            modelBuilder.Entity<AsignadoNovedad_MFM>().ToTable("ASIGNADONOVEDAD_TFM").HasKey(m => new { m.CODASIGNADONOVEDAD });
            modelBuilder.Entity<TipoFallo_MFM>().ToTable("TIPOFALLO_TFM").HasKey(m => new { m.CODTIPOFALLO });
            modelBuilder.Entity<MotivoRetiroBeneficiario_MFM>().ToTable("MOTIVORETIROBENEFICIARIO_TFM").HasKey(m => new { m.CODMOTIVORETIROBENEFICIARIO });
            modelBuilder.Entity<NovedadPadreCotizante_MFM>().ToTable("NOVEDADPADRECOTIZANTE_TFM").HasKey(m => new { m.CODNOVEDAD });
            modelBuilder.Entity<FendaNo.Modelo.Particular.FM.Ciudad_MH>().ToTable("CIUDAD_TH").HasKey(m => new { m.CODCIUDAD });
            modelBuilder.Entity<ZonaCiudad_MH>().ToTable("ZONACIUDAD_TH").HasKey(m => new { m.CODZONACIUDAD });
            modelBuilder.Entity<MotivoDevolucionNovedad_MFM>().ToTable("MOTIVODEVOLUCIONNOVEDAD_TFM").HasKey(m => new { m.CODMOTIVO });
            modelBuilder.Entity<TDocumentoXTNovedad_MFM>().ToTable("TDOCUMENTOXTNOVEDAD_TFM").HasKey(m => new { m.CODTDOCUMENTOXTNOVEDAD });
            modelBuilder.Entity<Firma_MFM>().ToTable("FIRMA_TFM").HasKey(m => new { m.CODFIRMA });


            modelBuilder.Entity<MensualidadPago_MFM>().ToTable("MENSUALIDADPAGO_TFM").HasKey(m => new { m.CODNOVEDAD, m.CONSECUTIVO });
            modelBuilder.Entity<MedioPago_MFM>().ToTable("MEDIOPAGO_TFM").HasKey(m => new { m.CODMEDIOPAGO });
            modelBuilder.Entity<LogServicioHosvital_MFM>().ToTable("LOGSERVICIOHOSVITAL_TFM").HasKey(m => new { m.IDLOG });
            modelBuilder.Entity<MotivoRetiroPC_MFM>().ToTable("MOTIVORETIROPC_TFM").HasKey(m => new { m.CODMOTIVORETIROPC });
            // The key is CODPRESTACION and CODBENEFICIARIOOT together, so one prestacion with two
            // beneficiaries gives two distinct rows. PagoPrestacion_MFM, by contrast, allows only
            // one row per CODPRESTACIONECONOMICA.
            modelBuilder.Entity<PagoPresOT_MFM>().ToTable("PAGOPRESOT_TFM").HasKey(m => new { m.CODPRESTACION, m.CODBENEFICIARIOOT });
            modelBuilder.Entity<NovedadError_MFM>().ToTable("NOVEDADERROR_TFM").HasKey(m => new { m.CODNOVEDADERROR });
            modelBuilder.Entity<RangoUPC_MH>().ToTable("RANGOUPC_TH").HasKey(m => new { m.CODRANGOUPC });

            // Ciudad_MPP is read from the CIUDAD_VPP view and is separate from the Ciudad_MH
            // entity mapped to the CIUDAD_TH table above. The two types are not linked in this
            // method.
            modelBuilder.Entity<Ciudad_MPP>().ToView("CIUDAD_VPP").HasKey(m => new { m.CODCIUDAD });
            // This is a seven-column composite key, so Find on Liquidacion_MCL needs all seven
            // values in this order, with NUMVINCULACION first and SECUENCIA last.
            modelBuilder.Entity<FendaNo.Modelo.Pensionado.Liquidacion_MCL>().ToTable("LIQUIDACION_TCL").HasKey(m => new
            {
                m.NUMVINCULACION,
                m.CODCONCEPTO,
                m.FECHA,
                m.CODPROCEDENCIA,
                m.CODNOMINA,
                m.CLASECONCEPTO,
                m.SECUENCIA
            });
            modelBuilder.Entity<FendaNo.Modelo.PE.PEParticular.Vinculacion_MPP>().ToTable("VINCULACION_TPP").HasKey(m => new { m.NUMVINCULACION });
            modelBuilder.Entity<FendaNo.Modelo.Pensionado.Liquidacion_MCL>().ToTable("LIQUIDACION_TCL").HasKey(m => new
            {
                m.NUMVINCULACION,
                m.CODCONCEPTO,
                m.FECHA,
                m.CODPROCEDENCIA,
                m.CODNOMINA,
                m.CLASECONCEPTO,
                m.SECUENCIA
            });
            modelBuilder.Entity<Usuario_MH>().ToTable("USUARIO_TH").HasKey(m => new { m.USUARIO });
            modelBuilder.Entity<TipoPago_MFM>().ToTable("TIPOPAGO_TFM").HasKey(m => new { m.CODTIPOPAGO });
            modelBuilder.Entity<MotivoDevolucionPagoMes_MFM>().ToTable("MOTIVODEVOLUCIONPAGOMES_TFM").HasKey(m => new { m.CODMOTIVO });
            modelBuilder.Entity<EstadoPago_MFM>().ToTable("ESTADOPAGO_TFM").HasKey(m => new { m.CODESTADOPAGO });
            modelBuilder.Entity<TipoDocumento_MPP>().ToTable("TIPODOCUMENTO_TPP").HasKey(m => new { m.CODTIPODOCUMENTO });
            // Because PERIODOPAGO is part of the key, the same novedad and document type can
            // appear once for each payment period.
            modelBuilder.Entity<DocumentoNovMensPago_MFM>().ToTable("DOCUMENTONOVMENSPAGO_TFM").HasKey(m => new { m.CODNOVEDAD, m.CODTIPODOCUMENTO, m.PERIODOPAGO });
            modelBuilder.Entity<CategoriaPago_MFM>().ToTable("CATEGORIAPAGO_TFM").HasKey(m => new { m.CODCATEGORIAPAGO });
            // The embargo key has four columns, and the cooperative key in the next statement adds
            // NUMEROCUENTA. For one CODNOMINA, document and account type there can therefore be
            // several cooperative rows that differ only by NUMEROCUENTA, but only one embargo row.
            modelBuilder.Entity<PagoPensionadoEmbargo_MFM>().ToTable("PAGOPENSIONADOEMBARGO_TFM")
                .HasKey(m => new { m.CODNOMINA, m.CODTIPODOCUMENTO, m.NUMERODOCUMENTO, m.CODTIPOCUENTA });
            modelBuilder.Entity<PagoPensionadoCooperativa_MFM>().ToTable("PAGOPENSIONADOCOOPERATIVA_TFM")
                .HasKey(m => new { m.CODNOMINA, m.CODTIPODOCUMENTO, m.NUMERODOCUMENTO, m.CODTIPOCUENTA, m.NUMEROCUENTA });
            modelBuilder.Entity<CausaRetiro_MFM>().ToTable("CAUSARETIRO_TPP").HasKey(m => new { m.CODCAUSARETIRO });
            // DocumentoEmbargoObs_MFM on the next line extends this key with CODOBSERVACION, so
            // each document identified by CODEMBARGO and CONSECUTIVO can hold several
            // observations.
            modelBuilder.Entity<DocumentoEmbargo_MFM>().ToTable("DOCUMENTOEMBARGO_TFM").HasKey(m => new { m.CODEMBARGO, m.CONSECUTIVO });
            modelBuilder.Entity<DocumentoEmbargoObs_MFM>().ToTable("DOCUMENTOEMBARGOOBS_TFM").HasKey(m => new { m.CODEMBARGO, m.CONSECUTIVO, m.CODOBSERVACION });
            modelBuilder.Entity<TipoDocumentoEmbargo_MFM>().ToTable("TIPODOCUMENTOEMBARGO_TFM").HasKey(m => new { m.CODTIPODOCUMENTOEMBARGO });
            modelBuilder.Entity<TercerosDocumento_MFM>().ToTable("TERCEROSDOCUMENTO_TFM").HasKey(m => new { m.CODTERCERO, m.CODTIPODOCUMENTOTERCERO });
            modelBuilder.Entity<TerceroAuditoria_MFM>().ToTable("TERCEROAUDITORIA_TFM").HasKey(m => new { m.CODTERCERO, m.CONSECUTIVO });
            // The key is a single property, so HasKey takes it directly instead of through an
            // anonymous type; the result matches the other single-column keys.
            modelBuilder.Entity<ReprocesoCronograma_MFM>().ToTable("REPROCESOCRONOGRAMA_TFM")
                        .HasKey(r => r.CODREPROCESOCRONOGRAMA);
            modelBuilder.Entity<ReprocesoCronogramaDet_MFM>().ToTable("REPROCESOCRONOGRAMADET_TFM")
                        .HasKey(d => d.CODREPROCESOCRONOGRAMADET);
            // This call adds the one relationship configured in this method. Each detail points to
            // its ReprocesoCronograma through CODREPROCESOCRONOGRAMA and appears in that parent's
            // DETALLES collection. With Cascade, deleting a parent through the context also
            // deletes its loaded detail rows, and EF expects the database foreign key to cascade
            // for any that are not loaded.
            modelBuilder.Entity<ReprocesoCronogramaDet_MFM>().ToTable("REPROCESOCRONOGRAMADET_TFM")
                        .HasOne(d => d.ReprocesoCronograma)
                        .WithMany(r => r.DETALLES)
                        .HasForeignKey(d => d.CODREPROCESOCRONOGRAMA)
                        .OnDelete(DeleteBehavior.Cascade);

            modelBuilder.Entity<Mensaje_MH>().ToTable("MENSAJE_TH").HasKey(m => new { m.CODMENSAJE });
            // This is a four-column key, so there is one formula row per combination of
            // CODTIPOPRESTACIONLIQ, CODTIPOPRESTACION, CODTIPOTRAMITE and CODFACTOR.
            modelBuilder.Entity<PrestacionFormula_MFM>().ToTable("PRESTACIONFORMULA_TFM").HasKey(m => new { m.CODTIPOPRESTACIONLIQ, m.CODTIPOPRESTACION, m.CODTIPOTRAMITE, m.CODFACTOR });

            // Because the key is the pair of values, one CODNOVPERIODICA can appear with several
            // NUMVINCULACIONPENSION values, and the reverse.
            modelBuilder.Entity<NovedadVinculacionPension_MFM>().ToTable("NOVEDADVINCULACIONPENSION_TFM").HasKey(m => new { m.CODNOVPERIODICA, m.NUMVINCULACIONPENSION });
            modelBuilder.Entity<NovedadVinculacionEstado_MFM>().ToTable("NOVEDADVINCULACIONESTADO_TFM").HasKey(m => new { m.CODNOVEDADVINCULACIONESTADO });
            modelBuilder.Entity<TipoDocumentoHomologo_MFM>().ToTable("TIPODOCUMENTOHOMOLOGO_TFM").HasKey(m => new { m.CODTIPODOCUMENTOORIGINAL, m.CODTIPODOCUMENTOHOMOLOGO });
            modelBuilder.Entity<ProcesoPasoIntCes_MFM>().ToTable("PROCESOPASOINTCES_TFM").HasKey(m => new { m.CODPROCESOPASOINT });
            modelBuilder.Entity<ProcesoInteresesCes_MFM>().ToTable("PROCESOINTERESESCES_TFM").HasKey(m => new { m.CODPROCESOASIGNACIONINT, m.CODASIGNADO, m.CODENTIDAD });
            modelBuilder.Entity<EstadoPasoCert_MPP>().ToTable("ESTADOPASOCERT_TPP").HasKey(m => new { m.CODESTADOPASOCERT });
            modelBuilder.Entity<ProcesoAnexoDoc_MFM>().ToTable("PROCESOANEXODOC_TFM").HasKey(m => new { m.CODPROCESO });
            modelBuilder.Entity<MotivoAcceso_MH>().ToTable("MOTIVOACCESO_TH").HasKey(m => new { m.CODMOTIVOACCESO });
            modelBuilder.Entity<TipoPrestacion_MPE>().ToTable("TIPOPRESTACION_TPE").HasKey(m => new { m.CODTIPOPRESTACION });
            // This entity uses the same CODTIPOPRESTACION key name as TipoPrestacion_MPE but maps
            // to its own table, so equal codes in the two tables are separate entities.
            modelBuilder.Entity<TipoPrestacionOT_MPE>().ToTable("TIPOPRESTACIONOT_TPE").HasKey(m => new { m.CODTIPOPRESTACION });
            modelBuilder.Entity<TipoTramiteOT_MPE>().ToTable("TIPOTRAMITEOT_TPE").HasKey(m => new { m.CODTIPOTRAMITE });
            // Like FiltroItem, this entity is mapped as a view keyed on CODCRONOGRAMA, so
            // migrations leave CRONOGRAMAFILTROOT_VFM alone.
            modelBuilder.Entity<FiltroItemOT>().ToView("CRONOGRAMAFILTROOT_VFM").HasKey(m => new { m.CODCRONOGRAMA });
            modelBuilder.Entity<FactorTipo_MFM>().ToTable("FACTORTIPO_TFM").HasKey(m => new { m.CODFACTORTIPO });
            // Keyless entities are never tracked, and SaveChanges cannot insert, update or delete
            // them. With no ToTable or ToView call here, EF Core's convention names the mapped
            // object after the DbSet property, AplicarCronogramaOT_MFM.
            modelBuilder.Entity<AplicarCronogramaOTItem>().HasNoKey();
            // This call comes after every mapping above. Later fluent calls override earlier ones
            // for the same entity and setting, so anything DbContextoBase configures for these
            // entities takes precedence.
            base.OnModelCreating(modelBuilder);
        }

    }
}
