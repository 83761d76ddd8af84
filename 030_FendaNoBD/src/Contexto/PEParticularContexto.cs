/*
 * Defines the Entity Framework Core context through which the program queries and saves its
 * database tables and views, on either Oracle or SQL Server. A caller builds it with a connection
 * string and a settings object, and nothing touches the database at that point. On first use EF
 * calls OnConfiguring, which picks the provider from the settings value and hands it the
 * connection string. The DbSet properties expose one queryable set per entity type, and
 * OnModelCreating binds those types to database object names and primary keys, many of them
 * composite. The using aliases pin names that exist in more than one imported namespace to one
 * chosen type, so the DbSets and mappings below resolve without ambiguity.
 */
using System;
using FendaNo.Comun;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.Particular.PE;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.Pensionado;
using Microsoft.EntityFrameworkCore;
using Oracle.EntityFrameworkCore;
using RolAccion_MH = FendaNo.Modelo.AH.RolAccion_MH;
using AccionObjeto_MH = FendaNo.Modelo.AH.AccionObjeto_MH;
using SecuenciaGlobal_MH = FendaNo.Modelo.PE.PEParticular.SecuenciaGlobal_MH;
using Vinculacion_MPP = FendaNo.Modelo.PE.PEParticular.Vinculacion_MPP;
using VinculacionDet_MPP = FendaNo.Modelo.PE.PEParticular.VinculacionDet_MPP;
using Configuracion2_MH = FendaNo.Modelo.PE.PEParticular.Configuracion2_MH;

namespace FendaNo.BD.Contexto
{
    /// <summary>
    /// Unit-of-work context: each instance carries its own connection string and settings.
    /// Configuration is split in two. OnConfiguring runs per instance and chooses the provider.
    /// OnModelCreating describes the mapping that EF builds for the context type. Entities are
    /// tracked per instance, so changes made through one instance are not seen by another until
    /// saved and re-queried.
    /// </summary>
    public class PEParticularContexto : DbContext
    {
        /// <summary>
        /// Connection string passed unchanged to whichever provider OnConfiguring selects. It is
        /// not parsed or checked here, so its format must suit that provider. An Oracle-style
        /// string used while the settings select SQL Server fails only when the first connection
        /// opens.
        /// </summary>
        private readonly string _cadenaConexion;
        /// <summary>
        /// Settings read only in OnConfiguring, where ProveedorBD decides the provider. The
        /// reference is kept as given, so a change to that object's ProveedorBD before the
        /// context's first use affects which branch runs.
        /// </summary>
        private readonly Settings_M _settings;

        /// <summary>
        /// Only stores its arguments and does no validation. Any problem surfaces later, when EF
        /// first configures the instance for a query or SaveChanges. For example, a ProveedorBD of
        /// 2 throws at the first query, not here. A null settings object gives a
        /// NullReferenceException at that same moment.
        /// </summary>
        public PEParticularContexto(string cadenaConexion, Settings_M settings)
        {
            _cadenaConexion = cadenaConexion;
            _settings = settings;
        }

        /// <summary>
        /// EF invokes this while initializing the instance, before its first database operation.
        /// The method does not check optionsBuilder.IsConfigured, so the provider chosen here is
        /// always applied on top of any options already present.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // Provider selection by exact value. 3 selects Oracle, with the SQL compatibility
            // level set to DatabaseVersion19, which controls which SQL constructs the Oracle
            // provider emits. 1 selects SQL Server with default options. Any other value, such as
            // 0 or 2, reaches the else branch and throws ApplicationException, so the context
            // cannot be used at all.
            if (_settings.ProveedorBD == 3)
                optionsBuilder.UseOracle(_cadenaConexion, x => x.UseOracleSQLCompatibility(OracleSQLCompatibility.DatabaseVersion19));
            else if (_settings.ProveedorBD == 1)
                optionsBuilder.UseSqlServer(_cadenaConexion);
            else
                throw new ApplicationException("Proveedor de BD desconocido");
        }

        /// <summary>
        /// Query entry points, one per entity type. Callers use these property names, which need
        /// not match database names: the table or view name comes from ToTable or ToView in
        /// OnModelCreating. Without that call, EF's convention would name the table after the DbSet
        /// property.
        /// </summary>
        public DbSet<InformacionBancariaSolicitud_MPE> InformacionBancariaSolicitud_MPE { get; set; }
        public DbSet<InfoBancariaTercero_MPE> InfoBancariaTercero_MPE { get; set; }
        public DbSet<BeneficiarioSolicitud_MPE> BeneficiarioSolicitud_MPE { get; set; }
        public DbSet<InformacionVivienda_MPE> InformacionVivienda_MPE { get; set; }
        public DbSet<PrestacionDocumento_MPE> PrestacionDocumento_MPE { get; set; }
        public DbSet<TipoVivienda_MPE> TipoVivienda_MPE { get; set; }
        public DbSet<Banco_MH> Banco_MH { get; set; }
        public DbSet<CuentaTipo_MPP> CuentaTipo_MPP { get; set; }
        public DbSet<TiempoServicio_MPE> TiempoServicio_MPE { get; set; }
        public DbSet<Novedad_MPE> Novedad_MPE { get; set; }
        public DbSet<Factor_MPE> Factor_MPE { get; set; }
        public DbSet<LiquidacionFactorDetalle_MPE> LiquidacionFactorDetalle_MPE { get; set; }
        public DbSet<Configuracion_MH> Configuracion_MH { get; set; }
        public DbSet<PrestacionActo_MPE> PrestacionActo_MPE { get; set; }
        public DbSet<ProcesoPrestacion_MPE> ProcesoPrestacion_MPE { get; set; }
        public DbSet<ProcesoAccion_MPE> ProcesoAccion_MPE { get; set; }
        public DbSet<PrestacionEconomicaP_MPE> PrestacionEconomicaP_MPE { get; set; }
        public DbSet<ProcesoPaso_MPE> ProcesoPaso_MPE { get; set; }
        public DbSet<PrestacionXProceso_MPE> PrestacionXProceso_MPE { get; set; }
        /// <summary>
        /// ProcesoPaso_M and ProcesoPaso_MPE above are two distinct entity types. OnModelCreating
        /// maps them to PROCESOPASO_VPE and PROCESOPASO_TPE respectively. Instances of one are
        /// tracked separately from the other even when they carry the same CODPROCESOPASO.
        /// </summary>
        public DbSet<ProcesoPaso_M> ProcesoPaso_M { get; set; }
        /// <summary>
        /// The property name carries "Particular" while its entity type is EstadoPrestacion_MPE.
        /// Queries must go through EstadoPrestacionParticular_MPE, and the rows come from
        /// ESTADOPRESTACION_TPE.
        /// </summary>
        public DbSet<EstadoPrestacion_MPE> EstadoPrestacionParticular_MPE { get; set; }
        public DbSet<ResultadoPago_MPE> ResultadoPago_MPE { get; set; }
        public DbSet<HistoriaLaboral_MPE> HistoriaLaboral_MPE { get; set; }
        public DbSet<HistoriaSalarial_MPE> HistoriaSalarial_MPE { get; set; }
        public DbSet<AliasNumeroDet_MH> AliasNumeroDet_MH { get; set; }
        public DbSet<PrestacionOtroDocumento_MPE> PrestacionOtroDocumento_MPE { get; set; }
        /// <summary>
        /// Vinculacion_MPP and VinculacionDet_MPP here resolve through the using aliases to the
        /// PE.PEParticular types. The alias wins over any same-named type in the other imported
        /// namespaces.
        /// </summary>
        public DbSet<Vinculacion_MPP> Vinculacion_MPP { get; set; }
        public DbSet<VinculacionEstado_MPP> VinculacionEstado_MPP { get; set; }
        public DbSet<VinculacionDet_MPP> VinculacionDet_MPP { get; set; }
        public DbSet<Ciudad_MH> Ciudad_MH { get; set; }
        public DbSet<Departamento_MH> Departamento_MH { get; set; }
        public DbSet<NivelContratacion_MPP> NivelContratacion_MPP { get; set; }
        public DbSet<CargoEmpresa_MPP> CargoEmpresa_MPP { get; set; }
        public DbSet<AfiliacionFondo_MFM> AfiliacionFondo_MFM { get; set; }
        public DbSet<NovVinculacion_MPP> NovVinculacion_MPP { get; set; }
        public DbSet<SituacionLaboral_MPP> SituacionLaboral_MPP { get; set; }
        public DbSet<VinculacionNovedad_MPP> VinculacionNovedad_MPP { get; set; }
        public DbSet<CausaRetiro_MPP> CausaRetiro_MPP { get; set; }
        /// <summary>
        /// Empleado_M, VinculacionDet_M, Vinculacion_M and Docente_M are mapped to names ending in
        /// _VUPP. Several of them parallel _MPP types mapped to _TPP names, but with different
        /// keys. For example, Vinculacion_M is keyed by NUMVINCULACION plus CODEMPLEADO, while
        /// Vinculacion_MPP is keyed by NUMVINCULACION alone.
        /// </summary>
        public DbSet<Empleado_M> Empleado_M { get; set; }
        public DbSet<VinculacionDet_M> VinculacionDet_M { get; set; }
        public DbSet<Vinculacion_M> Vinculacion_M { get; set; }
        public DbSet<Docente_M> Docente_M { get; set; }
        public DbSet<TipoDocOrigenVinculacion_MPP> TipoDocOrigenVinculacion_MPP { get; set; }
        public DbSet<OrigenVincDocumento_MPP> OrigenVincDocumento_MPP { get; set; }
        public DbSet<Docente_MPP> Docente_MPP { get; set; }
        public DbSet<Ausencia_MSS> Ausencia_MSS { get; set; }
        public DbSet<Ausencia_M> Ausencia_M { get; set; }
        public DbSet<AuxilioActo_MPE> AuxilioActo_MPE { get; set; }
        public DbSet<AuxilioActoDet_MPE> AuxilioActoDet_MPE { get; set; }
        public DbSet<AuxilioActoFlujo_MPE> AuxilioActoFlujo_MPE { get; set; }
        public DbSet<PensionActo_MPE> PensionActo_MPE { get; set; }
        public DbSet<PensionActoDet_MPE> PensionActoDet_MPE { get; set; }
        public DbSet<PensionActoFlujo_MPE> PensionActoFlujo_MPE { get; set; }
        public DbSet<PrestacionInfo_MPE> PrestacionInfo_MPE { get; set; }
        public DbSet<PrestacionPension_MPE> PrestacionPension_MPE { get; set; }
        public DbSet<TipoPension_MPE> TipoPension_MPE { get; set; }
        public DbSet<VinculacionTipo_MPP> VinculacionTipo_MPP { get; set; }
        public DbSet<Empleado_MPE> Empleado_MPE { get; set; }
        public DbSet<DependenciaGobiernaXTipo> DependenciaGobiernaXTipo { get; set; }
        public DbSet<Dependencia_MPE> Dependencia_MPE { get; set; }
        public DbSet<FiltroCertificacion_VPP> FiltroCertificacion_VPP { get; set; }
        public DbSet<SituacionLaboral_VPP> SituacionLaboral_VPP { get; set; }
        public DbSet<PresOTActo_MPE> PresOTActo_MPE { get; set; }
        public DbSet<PresOTActoDet_MPE> PresOTActoDet_MPE { get; set; }
        public DbSet<PresOTActoFlujo_MPE> PresOTActoFlujo_MPE { get; set; }
        public DbSet<ActoNotifAuxilio_MPE> ActoNotifAuxilio_MPE { get; set; }
        public DbSet<ActoNotifPension_MPE> ActoNotifPension_MPE { get; set; }
        public DbSet<ActoNotificaPresOT_MPE> ActoNotificaPresOT_MPE { get; set; }
        public DbSet<PrestacionOT_VPE> PrestacionOT_VPE { get; set; }
        public DbSet<TipoPrestacionOT_MPE> TipoPrestacionOT_MPE { get; set; }
        public DbSet<TipoTramiteOT_MPE> TipoTramiteOT_MPE { get; set; }
        public DbSet<Mensaje_MPE> Mensaje_MPE { get; set; }
        public DbSet<Homologacion_MFM> Homologacion_MFM { get; set; }
        public DbSet<VariableEsquema_MCL> VariableEsquema_MCL { get; set; }
        public DbSet<TablaAjusteDet_MCL> TablaAjusteDet_MCL { get; set; }
        public DbSet<NovPeriodica_MCL> NovPeriodica_MCL { get; set; }
        public DbSet<TipoTramitePension_MPE> TipoTramitePension_MPE { get; set; }
        public DbSet<RegimenPension_MPE> RegimenPension_MPE { get; set; }
        public DbSet<RegimenCesantiasFG_MPP> RegimenCesantiasFG_MPP { get; set; }
        /// <summary>
        /// Written with its full namespace, yet this is the same type the Configuracion2_MH alias
        /// names. It is a separate entity from Configuracion_MH, although OnModelCreating keys both
        /// by CODCONFIGURACION.
        /// </summary>
        public DbSet<FendaNo.Modelo.PE.PEParticular.Configuracion2_MH> Configuracion2_MH { get; set; }
        public DbSet<BonoActoFlujo_MPE> BonoActoFlujo_MPE { get; set; }
        public DbSet<BonoActo_MPE> BonoActo_MPE { get; set; }
        public DbSet<BonoActoDet_MPE> BonoActoDet_MPE { get; set; }
        public DbSet<ActoNotifiBono_MPE> ActoNotifiBono_MPE { get; set; }
        public DbSet<TrasladoActoFlujo_MPE> TrasladoActoFlujo_MPE { get; set; }
        public DbSet<TrasladoActo_MPE> TrasladoActo_MPE { get; set; }
        public DbSet<TrasladoActoDet_MPE> TrasladoActoDet_MPE { get; set; }
        public DbSet<ActoNotifiTraslado_MPE> ActoNotifiTraslado_MPE { get; set; }
        public DbSet<ActoNotifEstado_MPE> ActoNotifEstado_MPE { get; set; }
        public DbSet<Liquidacion_MCL> Liquidacion_MCL { get; set; }
        public DbSet<Novedad_MFM> Novedad_MFM { get; set; }
        public DbSet<TipoDocumento_MFM> TipoDocumento_MFM { get; set; }
        public DbSet<Entidad_MH> Entidad_MH { get; set; }
        public DbSet<MedioPago_MFM> MedioPago_MFM { get; set; }
        public DbSet<AuxilioRecurso_MPE> AuxilioRecurso_MPE { get; set; }
        public DbSet<PensionRecurso_MPE> PensionRecurso_MPE { get; set; }
        public DbSet<PresOTRecurso_MPE> PresOTRecurso_MPE { get; set; }
        public DbSet<TipoDocumento_MPP> TipoDocumento_MPP { get; set; }
        public DbSet<ValoresCesantias_MPE> ValoresCesantias_MPE { get; set; }
        public DbSet<PagoCesantia_MCL> PagoCesantia_MCL { get; set; }
        public DbSet<EmpleadoPrescripcion_MPE> EmpleadoPrescripcion_MPE { get; set; }
        public DbSet<Reporte_MH> Reporte_MH { get; set; }
        public DbSet<ParametroReporte_MH> ParametroReporte_MH { get; set; }
        public DbSet<ParametroTipo_MH> ParametroTipo_MH { get; set; }
        public DbSet<Peticion_MPE> Peticion_MPE { get; set; }
        public DbSet<PeticionArchivo_MPE> PeticionArchivo_MPE { get; set; }
        public DbSet<Empresa_MPE> Empresa_MPE { get; set; }
        public DbSet<PensionadoRUAF_MPE> PensionadoRUAF_MPE { get; set; }
        public DbSet<Afiliado_MFM> Afiliado_MFM { get; set; }
        public DbSet<Embargo_MFM> Embargo_MFM { get; set; }
        public DbSet<NovPeriodica_MFM> NovPeriodica_MFM { get; set; }
        public DbSet<PrestacionInformacion_MPE> PrestacionInformacion_MPE { get; set; }
        public DbSet<UsuarioXObjeto_VPE> UsuarioXObjeto_VPE { get; set; }
        public DbSet<EmbargoTipo_MFM> EmbargoTipo_MFM { get; set; }
        public DbSet<EmbargoAplica_MFM> EmbargoAplica_MFM { get; set; }
        public DbSet<EmbargoSubTipo_MFM> EmbargoSubTipo_MFM { get; set; }
        public DbSet<Factor_MFM> Factor_MFM { get; set; }
        public DbSet<Terceros_MFM> Terceros_MFM { get; set; }
        public DbSet<SituacionLaboral_MIPE> SituacionLaboral_MIPE { get; set; }
        public DbSet<Usuario_MH> Usuario_MH { get; set; }
        public DbSet<RolUsuario_MH> RolUsuario_MH { get; set; }
        /// <summary>
        /// RolAccion_MH and AccionObjeto_MH resolve through the aliases to the AH namespace types.
        /// Any other type with the same simple name in the imported namespaces is not used here.
        /// </summary>
        public DbSet<RolAccion_MH> RolAccion_MH { get; set; }
        public DbSet<AccionObjeto_MH> AccionObjeto_MH { get; set; }
        public DbSet<TipoPrestacion_MPE> TipoPrestacion_MPE { get; set; }
        public DbSet<TipoTramite_MPE> TipoTramite_MPE { get; set; }
        public DbSet<PasoXProceso_MPE> PasoXProceso_MPE { get; set; }
        public DbSet<EstadoActo_MPE> EstadoActo_MPE { get; set; }
        public DbSet<InformacionBancaria_MPP> InformacionBancaria_MPP { get; set; }
        public DbSet<DescuentoPrestacion_MPE> DescuentoPrestacion_MPE { get; set; }
        public DbSet<BeneficiarioRegla_MPE> BeneficiarioRegla_MPE { get; set; }
        public DbSet<Prestacion_MPE> Prestacion_MPE { get; set; }
        public DbSet<PrestacionOTGest_MVPE> PrestacionOTGest_MVPE { get; set; }
        public DbSet<PresOTOnOffCtrl_MPE> PresOTOnOffCtrl_MPE { get; set; }
        public DbSet<ValidacionEmpleado_MVPP> ValidacionEmpleado_MVPP { get; set; }
        public DbSet<PrestacionFactorManual_MPE> PrestacionFactorManual_MPE { get; set; }
        public DbSet<FactorManualTipoOperacion_MPE> FactorManualTipoOperacion_MPE { get; set; }
        public DbSet<FactorManualTipoValor_MPE> FactorManualTipoValor_MPE { get; set; }
        public DbSet<TipoUsusarioExterno_MH> TipoUsusarioExterno_MH { get; set; }
        public DbSet<UsuarioExterno_MH> UsuarioExterno_MH { get; set; }
        public DbSet<UsuarioExternoEmpleado_MH> UsuarioExternoEmpleado_MH { get; set; }
        /// <summary>
        /// SecuenciaGlobal_MH resolves through its alias to the PE.PEParticular type and maps to
        /// SECUENCIAGLOBAL_TH.
        /// </summary>
        public DbSet<SecuenciaGlobal_MH> SecuenciaGlobal_MH { get; set; }
        public DbSet<MensualidadPago_MFM> MensualidadPago_MFM { get; set; }
        public DbSet<EstadoPago_MFM> EstadoPago_MFM { get; set; }
        public DbSet<Concepto_MCL> Concepto_MCL { get; set; }
        public DbSet<Terceros_MCL> Terceros_MCL { get; set; }
        public DbSet<UnidadNovedad_MCL> UnidadNovedad_MCL { get; set; }
        public DbSet<ReglaValidacion_MCL> ReglaValidacion_MCL { get; set; }
        public DbSet<Dominio_MCL> Dominio_MCL { get; set; }

        /// <summary>
        /// Each block names the database object and declares the primary key. Properties not
        /// configured here follow EF conventions, so each column takes its property's name. EF
        /// builds this model once for the context type and reuses it for later instances rather
        /// than rebuilding it per instance. This method declares no relationships between entities.
        /// Any link depends on the entity classes themselves or on explicit joins in queries.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // A one-member anonymous key behaves like keying on that property directly.
            // CODPRESTACIONECONOMICA is also the sole key of several other entities here,
            // including InfoBancariaTercero_MPE, InformacionVivienda_MPE, TiempoServicio_MPE and
            // PrestacionInformacion_MPE. Each of those tables therefore holds at most one row per
            // prestación code.
            modelBuilder.Entity<InformacionBancariaSolicitud_MPE>()
                        .ToTable("INFOBANCARIASOLICITUD_TPE")
                        .HasKey(m => new { m.CODPRESTACIONECONOMICA });

            modelBuilder.Entity<InfoBancariaTercero_MPE>()
                        .ToTable("INFOBANCARIATERCERO_TPE")
                        .HasKey(m => new { m.CODPRESTACIONECONOMICA });

            // Keyed by its own CODBENEFICIARIOSOLICITUD, not by the prestación code. This lets
            // several beneficiary rows share one prestación.
            modelBuilder.Entity<BeneficiarioSolicitud_MPE>()
                        .ToTable("BENEFICIARIOSOLICITUD_TPE")
                        .HasKey(m => new { m.CODBENEFICIARIOSOLICITUD });

            modelBuilder.Entity<InformacionVivienda_MPE>()
                        .ToTable("INFORMACIONVIVIENDA_TPE")
                        .HasKey(m => new { m.CODPRESTACIONECONOMICA });

            // In a composite key, the listed order is the order DbSet.Find expects. Here that
            // means Find(codPrestacionEconomica, codTipoDocumento). A given document type can
            // appear only once per prestación.
            modelBuilder.Entity<PrestacionDocumento_MPE>()
                        .ToTable("PRESTACIONDOCUMENTO_TPE")
                        .HasKey(m => new { m.CODPRESTACIONECONOMICA, m.CODTIPODOCUMENTO });

            modelBuilder.Entity<TipoVivienda_MPE>()
                        .ToTable("TIPOVIVIENDA_TPE")
                        .HasKey(m => new { m.CODTIPOVIVIENDA });

            modelBuilder.Entity<Banco_MH>()
                        .ToTable("BANCO_TH")
                        .HasKey(m => new { m.CODBANCO });

            modelBuilder.Entity<CuentaTipo_MPP>()
                        .ToTable("CUENTATIPO_TPP")
                        .HasKey(m => new { m.CODCUENTATIPO });

            modelBuilder.Entity<TiempoServicio_MPE>()
                        .ToTable("TIEMPOSERVICIO_TPE")
                        .HasKey(m => new { m.CODPRESTACIONECONOMICA });

            // Three-part key. Lookups use Find(codFactor, codEmpleado, consecutivo). The same
            // factor and employee can repeat only with a different CONSECUTIVO, e.g. (10, 500, 1)
            // and (10, 500, 2).
            modelBuilder.Entity<Novedad_MPE>()
                        .ToTable("NOVEDAD_TPE")
                        .HasKey(m => new { m.CODFACTOR, m.CODEMPLEADO, m.CONSECUTIVO });

            modelBuilder.Entity<Factor_MPE>()
                        .ToTable("FACTOR_TPE")
                        .HasKey(m => new { m.CODFACTOR });

            // One prestación can have many detail lines, each told apart by CONSECUTIVO.
            modelBuilder.Entity<LiquidacionFactorDetalle_MPE>()
                        .ToTable("LIQUIDACIONFACTORDETALLE_TPE")
                        .HasKey(m => new { m.CODPRESTACIONECONOMICA, m.CONSECUTIVO });

            modelBuilder.Entity<Configuracion_MH>()
                        .ToTable("CONFIGURACION_TH")
                        .HasKey(m => new { m.CODCONFIGURACION });

            modelBuilder.Entity<PrestacionActo_MPE>()
                        .ToTable("PRESTACIONACTO_TPE")
                        .HasKey(m => new { m.CODPRESTACIONACTO });

            modelBuilder.Entity<ProcesoPrestacion_MPE>()
                        .ToTable("PROCESOPRESTACION_TPE")
                        .HasKey(m => new { m.CODPROCESOPRESTACION });

            modelBuilder.Entity<ProcesoAccion_MPE>()
                        .ToTable("PROCESOACCION_TPE")
                        .HasKey(m => new { m.CODPROCESOACCION });

            // The class name has an extra P, but it maps to PRESTACIONECONOMICA_TPE, keyed by the
            // prestación code.
            modelBuilder.Entity<PrestacionEconomicaP_MPE>()
                        .ToTable("PRESTACIONECONOMICA_TPE")
                        .HasKey(m => new { m.CODPRESTACIONECONOMICA });

            modelBuilder.Entity<ProcesoPaso_MPE>()
                        .ToTable("PROCESOPASO_TPE")
                        .HasKey(m => new { m.CODPROCESOPASO });

            // One row per combination of process, prestación type and tramite type. Find takes
            // them in that order: CODPROCESO, CODTIPOPRESTACION, CODTIPOTRAMITE.
            modelBuilder.Entity<PrestacionXProceso_MPE>()
                        .ToTable("PRESTACIONXPROCESO_TPE")
                        .HasKey(m => new { m.CODPROCESO, m.CODTIPOPRESTACION, m.CODTIPOTRAMITE });

            // Mapped to PROCESOPASO_VPE, while ProcesoPaso_MPE above maps to PROCESOPASO_TPE. Both
            // use the same key column, but they remain separate entity types in the model.
            modelBuilder.Entity<ProcesoPaso_M>()
                        .ToTable("PROCESOPASO_VPE")
                        .HasKey(m => new { m.CODPROCESOPASO });

            modelBuilder.Entity<EstadoPrestacion_MPE>()
                        .ToTable("ESTADOPRESTACION_TPE")
                        .HasKey(m => new { m.CODESTADOPRESTACION });

            // Four-part key. A row is unique only for the full combination of cronograma,
            // prestación, employee and beneficiary. Find arguments follow that same order.
            modelBuilder.Entity<ResultadoPago_MPE>()
                        .ToTable("RESULTADOPAGO_TPE")
                        .HasKey(m => new { m.CODCRONOGRAMA, m.CODPRESTACIONECONOMICA, m.CODEMPLEADO, m.CODBENEFICIARIOSOLICITUD });

            modelBuilder.Entity<HistoriaLaboral_MPE>()
                        .ToTable("HISTORIALABORAL_TPE")
                        .HasKey(m => new { m.CODHISTORIALABORAL });

            modelBuilder.Entity<HistoriaSalarial_MPE>()
                        .ToTable("HISTORIASALARIAL_TPE")
                        .HasKey(m => new { m.CODHISTORIASALARIAL });

            modelBuilder.Entity<AliasNumeroDet_MH>()
                        .ToTable("ALIASNUMERODET_TH")
                        .HasKey(m => new { m.CODALIASNUMERO, m.CODENTRADA });

            modelBuilder.Entity<PrestacionOtroDocumento_MPE>()
                        .ToTable("PRESTACIONOTRODOCUMENTO_TPE")
                        .HasKey(m => new { m.CODPRESTACIONOTRODOCUMENTO });

            // A vinculación is keyed by NUMVINCULACION alone. The detail entity below adds
            // VINCULACIONDET, so one vinculación can carry several detail rows.
            modelBuilder.Entity<Vinculacion_MPP>()
                        .ToTable("VINCULACION_TPP")
                        .HasKey(m => new { m.NUMVINCULACION });

            modelBuilder.Entity<VinculacionEstado_MPP>()
                        .ToTable("VINCULACIONESTADO_TPP")
                        .HasKey(m => new { m.CODVINCULACIONESTADO });

            modelBuilder.Entity<VinculacionDet_MPP>()
                        .ToTable("VINCULACIONDET_TPP")
                        .HasKey(m => new { m.NUMVINCULACION, m.VINCULACIONDET });

            modelBuilder.Entity<Ciudad_MH>()
                        .ToTable("CIUDAD_TH")
                        .HasKey(m => new { m.CODCIUDAD });

            modelBuilder.Entity<Departamento_MH>()
                        .ToTable("DEPARTAMENTO_TH")
                        .HasKey(m => new { m.CODDEPARTAMENTO });

            modelBuilder.Entity<NivelContratacion_MPP>()
                        .ToTable("NIVELCONTRATACION_TPP")
                        .HasKey(m => new { m.CODNIVELCONTRATACION });

            modelBuilder.Entity<CargoEmpresa_MPP>()
                        .ToTable("CARGOEMPRESA_TPP")
                        .HasKey(m => new { m.CODCARGOEMPRESA });

            // An employee may hold affiliations with several entities and across several
            // vinculaciones. Only the full triple must be unique.
            modelBuilder.Entity<AfiliacionFondo_MFM>()
                        .ToTable("AFILIACIONFONDO_TFM")
                        .HasKey(m => new { m.CODEMPLEADO, m.CODENTIDAD, m.NUMVINCULACION });

            // Novelties of a vinculación are numbered by SECUENCIANOVVINCULACION within each
            // NUMVINCULACION.
            modelBuilder.Entity<NovVinculacion_MPP>()
                        .ToTable("NOVVINCULACION_TPP")
                        .HasKey(m => new { m.NUMVINCULACION, m.SECUENCIANOVVINCULACION });

            modelBuilder.Entity<SituacionLaboral_MPP>()
                        .ToTable("SITUACIONLABORAL_TPP")
                        .HasKey(m => new { m.CODSITUACIONLABORAL });

            modelBuilder.Entity<VinculacionNovedad_MPP>()
                        .ToTable("VINCULACIONNOVEDAD_TPP")
                        .HasKey(m => new { m.CODVINCULACIONNOVEDAD });

            modelBuilder.Entity<CausaRetiro_MPP>()
                        .ToTable("CAUSARETIRO_TPP")
                        .HasKey(m => new { m.CODCAUSARETIRO });

            // Mapped with ToTable even though the name ends in _VUPP. EF therefore treats it as a
            // table for migrations and SaveChanges, unlike the three ToView mappings further down.
            modelBuilder.Entity<Empleado_M>()
                        .ToTable("EMPLEADO_VUPP")
                        .HasKey(m => new { m.CODEMPLEADO });

            modelBuilder.Entity<VinculacionDet_M>()
                        .ToTable("VINCULACIONDET_VUPP")
                        .HasKey(m => new { m.NUMVINCULACION, m.CODEMPLEADO, m.VINCULACIONDET });

            // Key is NUMVINCULACION plus CODEMPLEADO. By contrast, Vinculacion_MPP is keyed by
            // NUMVINCULACION alone.
            modelBuilder.Entity<Vinculacion_M>()
                        .ToTable("VINCULACION_VUPP")
                        .HasKey(m => new { m.NUMVINCULACION, m.CODEMPLEADO });

            // Docente_M and Docente_MPP below are both keyed by NUMVINCULACION, so each holds at
            // most one row per vinculación.
            modelBuilder.Entity<Docente_M>()
                        .ToTable("DOCENTE_VUPP")
                        .HasKey(m => new { m.NUMVINCULACION });

            modelBuilder.Entity<TipoDocOrigenVinculacion_MPP>()
                        .ToTable("TIPODOCORIGENVINCULACION_TPP")
                        .HasKey(m => new { m.CODTIPODOCORIGENVINC });

            // A document-origin type can be recorded only once per vinculación.
            modelBuilder.Entity<OrigenVincDocumento_MPP>()
                        .ToTable("ORIGENVINCDOCUMENTO_TPP")
                        .HasKey(m => new { m.NUMVINCULACION, m.CODTIPODOCORIGENVINC });

            modelBuilder.Entity<Docente_MPP>()
                        .ToTable("DOCENTE_TPP")
                        .HasKey(m => new { m.NUMVINCULACION });

            // Ausencia_MSS and Ausencia_M below share the key column SECUENCIAAUSENCIA but map to
            // AUSENCIA_TSS and AUSENCIA_VUSS respectively.
            modelBuilder.Entity<Ausencia_MSS>()
                        .ToTable("AUSENCIA_TSS")
                        .HasKey(m => new { m.SECUENCIAAUSENCIA });

            modelBuilder.Entity<Ausencia_M>()
                        .ToTable("AUSENCIA_VUSS")
                        .HasKey(m => new { m.SECUENCIAAUSENCIA });

            // The auxilio acto, its detail and its flow each have their own single-column code as
            // key. The same three-entity pattern repeats below for pensión, PresOT, bono and
            // traslado actos.
            modelBuilder.Entity<AuxilioActo_MPE>()
                        .ToTable("AUXILIOACTO_TPE")
                        .HasKey(m => new { m.CODAUXILIOACTO });

            modelBuilder.Entity<AuxilioActoDet_MPE>()
                        .ToTable("AUXILIOACTODET_TPE")
                        .HasKey(m => new { m.CODAUXILIOACTODET });

            modelBuilder.Entity<AuxilioActoFlujo_MPE>()
                        .ToTable("AUXILIOACTOFLUJO_TPE")
                        .HasKey(m => new { m.CODAUXILIOACTOFLUJO });

            modelBuilder.Entity<PensionActo_MPE>()
                        .ToTable("PENSIONACTO_TPE")
                        .HasKey(m => new { m.CODPENSIONACTO });

            modelBuilder.Entity<PensionActoDet_MPE>()
                        .ToTable("PENSIONACTODET_TPE")
                        .HasKey(m => new { m.CODPENSIONACTODET });

            modelBuilder.Entity<PensionActoFlujo_MPE>()
                        .ToTable("PENSIONACTOFLUJO_TPE")
                        .HasKey(m => new { m.CODPENSIONACTOFLUJO });

            // PrestacionInfo_MPE and PrestacionPension_MPE below are keyed by CODPRESTACION, so
            // each holds at most one row per prestación.
            modelBuilder.Entity<PrestacionInfo_MPE>()
                        .ToTable("PRESTACIONINFO_TPE")
                        .HasKey(m => new { m.CODPRESTACION });

            modelBuilder.Entity<PrestacionPension_MPE>()
                        .ToTable("PRESTACIONPENSION_TPE")
                        .HasKey(m => new { m.CODPRESTACION });

            modelBuilder.Entity<TipoPension_MPE>()
                        .ToTable("TIPOPENSION_TPE")
                        .HasKey(m => new { m.CODTIPOPENSION });

            modelBuilder.Entity<VinculacionTipo_MPP>()
                        .ToTable("VINCULACIONTIPO_TPP")
                        .HasKey(m => new { m.CODVINCULACIONTIPO });

            // Empleado_MPE maps to VALIDACIONEMPLEADO_VIPE with ToTable. ValidacionEmpleado_MVPP
            // maps to VALIDACIONEMPLEADO_VPP with ToView. They are two entity types over two
            // different names.
            modelBuilder.Entity<Empleado_MPE>()
                        .ToTable("VALIDACIONEMPLEADO_VIPE")
                        .HasKey(m => new { m.CODEMPLEADO });

            modelBuilder.Entity<DependenciaGobiernaXTipo>()
                        .ToTable("DEPENDENCIAGOBIERNAXTIPO_VREO")
                        .HasKey(m => new { m.CODDEPENDENCIA });

            modelBuilder.Entity<Dependencia_MPE>()
                        .ToTable("DEPENDENCIA_TEO")
                        .HasKey(m => new { m.CODDEPENDENCIA });

            // Keyed by CODEMPLEADO. EF requires key values to be unique, so with tracking queries
            // any two rows sharing a CODEMPLEADO come back as one instance. The same applies to
            // SituacionLaboral_VPP below.
            modelBuilder.Entity<FiltroCertificacion_VPP>()
                        .ToTable("FILTROCERTIFICACION_VPP")
                        .HasKey(m => new { m.CODEMPLEADO });

            modelBuilder.Entity<SituacionLaboral_VPP>()
                        .ToTable("SITUACIONLABORAL_VPP")
                        .HasKey(m => new { m.CODEMPLEADO });

            modelBuilder.Entity<PresOTActo_MPE>()
                        .ToTable("PRESOTACTO_TPE")
                        .HasKey(m => new { m.CODPRESOTACTO });

            modelBuilder.Entity<PresOTActoDet_MPE>()
                        .ToTable("PRESOTACTODET_TPE")
                        .HasKey(m => new { m.CODPRESOTACTODET });

            modelBuilder.Entity<PresOTActoFlujo_MPE>()
                        .ToTable("PRESOTACTOFLUJO_TPE")
                        .HasKey(m => new { m.CODPRESOTACTOFLUJO });

            modelBuilder.Entity<PrestacionOT_VPE>()
                        .ToTable("PRESTACIONOT_VPE")
                        .HasKey(m => new { m.CODPRESTACION });

            modelBuilder.Entity<TipoPrestacionOT_MPE>()
                        .ToTable("TIPOPRESTACIONOT_TPE")
                        .HasKey(m => new { m.CODTIPOPRESTACION });

            modelBuilder.Entity<TipoTramiteOT_MPE>()
                        .ToTable("TIPOTRAMITEOT_TPE")
                        .HasKey(m => new { m.CODTIPOTRAMITE });

            // This entity and its PENSION, PRESOT, BONO and TRASLADO counterparts pair a
            // prestación with an acto. The composite key allows each pair only once, while one
            // prestación can link to several actos.
            modelBuilder.Entity<ActoNotifAuxilio_MPE>()
                        .ToTable("ACTONOTIFAUXILIO_TPE")
                        .HasKey(m => new { m.CODPRESTACION, m.CODAUXILIOACTO });

            modelBuilder.Entity<ActoNotifPension_MPE>()
                        .ToTable("ACTONOTIFPENSION_TPE")
                        .HasKey(m => new { m.CODPRESTACION, m.CODPENSIONACTO });

            modelBuilder.Entity<ActoNotificaPresOT_MPE>()
                        .ToTable("ACTONOTIFICAPRESOT_TPE")
                        .HasKey(m => new { m.CODPRESTACION, m.CODPRESOTACTO });

            modelBuilder.Entity<Mensaje_MPE>()
                        .ToTable("MENSAJE_TPE")
                        .HasKey(m => new { m.CODMENSAJE });

            // The key property is lowercase idhomo, unlike the rest of the model. By convention
            // the column name follows this spelling.
            modelBuilder.Entity<Homologacion_MFM>()
                        .ToTable("HOMOLOGACION_TFM")
                        .HasKey(m => new { m.idhomo });
            
            modelBuilder.Entity<VariableEsquema_MCL>()
                        .ToTable("VARIABLEESQUEMA_TCL")
                        .HasKey(m => new { m.CODVARIABLE, m.SECUENCIA});

            // One adjustment row per table code, PERIODO and MES. For example, (5, 2020, 3) and
            // (5, 2020, 4) are distinct rows.
            modelBuilder.Entity<TablaAjusteDet_MCL>()
                        .ToTable("TABLAAJUSTEDET_TCL")
                        .HasKey(m => new { m.CODTABLAAJUSTE, m.PERIODO, m.MES});

            // Keyed per vinculación plus SECUENCIANOVPERIODICA. NovPeriodica_MFM further down is a
            // different entity keyed only by CODNOVPERIODICA.
            modelBuilder.Entity<NovPeriodica_MCL>()
                        .ToTable("NOVPERIODICA_TCL")
                        .HasKey(m => new { m.NUMVINCULACION, m.SECUENCIANOVPERIODICA });

            modelBuilder.Entity<TipoTramitePension_MPE>()
                       .ToTable("TIPOTRAMITEPENSION_TPE")
                       .HasKey(m => new { m.CODTIPOTRAMITEPENSION });

            // Type name is singular, while the table name REGIMENPENSIONES_TPP and key
            // CODREGIMENPENSIONES are plural.
            modelBuilder.Entity<RegimenPension_MPE>()
                       .ToTable("REGIMENPENSIONES_TPP")
                       .HasKey(m => new { m.CODREGIMENPENSIONES });

            modelBuilder.Entity<RegimenCesantiasFG_MPP>()
                       .ToTable("REGIMENCESANTIASFG_TPP")
                       .HasKey(m => new { m.CODREGIMENCESANTIASFG });

            // Resolved through the alias to the PE.PEParticular type. It is kept apart from
            // Configuracion_MH, which maps to CONFIGURACION_TH with the same key column.
            modelBuilder.Entity<Configuracion2_MH>()
                        .ToTable("CONFIGURACION2_TH")
                        .HasKey(m => new { m.CODCONFIGURACION });

            modelBuilder.Entity<BonoActoFlujo_MPE>()
                        .ToTable("BONOACTOFLUJO_TPE")
                        .HasKey(m => new { m.CODBONOACTOFLUJO });

            modelBuilder.Entity<BonoActo_MPE>()
                        .ToTable("BONOACTO_TPE")
                        .HasKey(m => new { m.CODBONOACTO });

            modelBuilder.Entity<BonoActoDet_MPE>()
                        .ToTable("BONOACTODET_TPE")
                        .HasKey(m => new { m.CODBONOACTODET });

            modelBuilder.Entity<ActoNotifiBono_MPE>()
                        .ToTable("ACTONOTIFIBONO_TPE")
                        .HasKey(m => new { m.CODPRESTACION, m.CODBONOACTO });

            modelBuilder.Entity<TrasladoActoFlujo_MPE>()
                        .ToTable("TRASLADOACTOFLUJO_TPE")
                        .HasKey(m => new { m.CODTRASLADOACTOFLUJO });

            modelBuilder.Entity<TrasladoActo_MPE>()
                        .ToTable("TRASLADOACTO_TPE")
                        .HasKey(m => new { m.CODTRASLADOACTO });

            modelBuilder.Entity<TrasladoActoDet_MPE>()
                        .ToTable("TRASLADOACTODET_TPE")
                        .HasKey(m => new { m.CODTRASLADOACTODET });

            modelBuilder.Entity<ActoNotifiTraslado_MPE>()
                        .ToTable("ACTONOTIFITRASLADO_TPE")
                        .HasKey(m => new { m.CODPRESTACION, m.CODTRASLADOACTO});

            modelBuilder.Entity<ActoNotifEstado_MPE>()
                        .ToTable("ACTONOTIFESTADO_TPE")
                        .HasKey(m => new { m.CODACTONOTIFESTADO });

            // Liquidation rows are numbered by SECUENCIA within each NUMVINCULACION.
            modelBuilder.Entity<Liquidacion_MCL>()
                        .ToTable("LIQUIDACION_TCL")
                        .HasKey(m => new { m.NUMVINCULACION, m.SECUENCIA });

            modelBuilder.Entity<Novedad_MFM>()
                        .ToTable("NOVEDAD_TFM")
                        .HasKey(m => new { m.CODNOVEDAD });

            modelBuilder.Entity<TipoDocumento_MFM>()
                        .ToTable("TIPODOCUMENTO_TFM")
                        .HasKey(m => new { m.CODTIPODOCUMENTO });

            modelBuilder.Entity<Entidad_MH>()
                       .ToTable("ENTIDAD_TH")
                       .HasKey(m => new { m.CODENTIDAD});

            modelBuilder.Entity<MedioPago_MFM>()
                       .ToTable("MEDIOPAGO_TFM")
                       .HasKey(m => new { m.CODMEDIOPAGO});

            modelBuilder.Entity<AuxilioRecurso_MPE>()
                        .ToTable("AUXILIORECURSO_TPE")
                        .HasKey(m => new { m.CODAUXILIORECURSO});

            modelBuilder.Entity<PensionRecurso_MPE>()
                        .ToTable("PENSIONRECURSO_TPE")
                        .HasKey(m => new { m.CODPENSIONRECURSO});

            modelBuilder.Entity<PresOTRecurso_MPE>()
                        .ToTable("PRESOTRECURSO_TPE")
                        .HasKey(m => new { m.CODPRESOTRECURSO });

            modelBuilder.Entity<TipoDocumento_MPP>()
                        .ToTable("TIPODOCUMENTO_TPP")
                        .HasKey(m => new { m.CODTIPODOCUMENTO });

            // One row per employee, entity and PERIODO. Find takes the values in that order.
            modelBuilder.Entity<ValoresCesantias_MPE>()
                        .ToTable("VALORESCESANTIAS_VPE")
                        .HasKey(m => new { m.CODEMPLEADO, m.CODENTIDAD, m.PERIODO});

            modelBuilder.Entity<PagoCesantia_MCL>()
                        .ToTable("PAGOCESANTIA_TCL")
                        .HasKey(m => new {m.CODPAGOCESANTIA});

            // Keyed by employee and vinculación, so an employee appears once per vinculación.
            modelBuilder.Entity<EmpleadoPrescripcion_MPE>()
                       .ToTable("EMPLEADOPRESCRIPCION_VPE")
                       .HasKey(m => new {m.CODEMPLEADO, m.NUMVINCULACION});

            modelBuilder.Entity<Reporte_MH>()
                        .ToTable("REPORTE_TH")
                        .HasKey(m => new { m.CODREPORTE });

            // Parameter codes are unique only within a report. Two reports may each own a
            // parameter with the same CODPARAMETRO.
            modelBuilder.Entity<ParametroReporte_MH>()
                        .ToTable("PARAMETROREPORTE_TH")
                        .HasKey(m => new { m.CODREPORTE,m.CODPARAMETRO });

            modelBuilder.Entity<ParametroTipo_MH>()
                        .ToTable("PARAMETROTIPO_TH")
                        .HasKey(m => new { m.CODPARAMETROTIPO });

            // A PE-namespace type mapped to PETICION_TH. Its attachments below add TIPOARCHIVO to
            // the key, giving one file per type per petición.
            modelBuilder.Entity<Peticion_MPE>()
                        .ToTable("PETICION_TH")
                        .HasKey(m => new { m.CODPETICION });
            
            modelBuilder.Entity<PeticionArchivo_MPE>()
                        .ToTable("PETICIONARCHIVO_TH")
                        .HasKey(m => new { m.CODPETICION, m.TIPOARCHIVO});

            modelBuilder.Entity<Empresa_MPE>()
                        .ToTable("EMPRESA_TPP")
                        .HasKey(m => new { m.CODEMPRESA });

            // Keyed by NUMVINCULACION, giving at most one row per vinculación.
            modelBuilder.Entity<PensionadoRUAF_MPE>()
                        .ToTable("PENSIONADORUAF_VTPP")
                        .HasKey(m => new { m.NUMVINCULACION });

            modelBuilder.Entity<Afiliado_MFM>()
                        .ToTable("AFILIADO_TFM")
                        .HasKey(m => new { m.CODAFILIADO });

            modelBuilder.Entity<Embargo_MFM>()
                        .ToTable("EMBARGO_TFM")
                        .HasKey(m => new { m.CODEMBARGO});

            modelBuilder.Entity<NovPeriodica_MFM>()
                        .ToTable("NOVPERIODICA_TFM")
                        .HasKey(m => new { m.CODNOVPERIODICA});

            modelBuilder.Entity<PrestacionInformacion_MPE>()
                        .ToTable("PRESTACIONINFORMACION_TPE")
                        .HasKey(m => new {m.CODPRESTACIONECONOMICA});

            // First of three ToView mappings. EF migrations do not create objects mapped as views,
            // so the view must already exist in the database.
            modelBuilder.Entity<UsuarioXObjeto_VPE>()
                        .ToView("USUARIOXOBJETO_VPE")
                        .HasKey(m => new { m.USUARIO });

            modelBuilder.Entity<EmbargoTipo_MFM>()
                        .ToTable("EMBARGOTIPO_TFM")
                        .HasKey(m => new { m.CODEMBARGOTIPO });

            // Shares CODEMBARGO as its sole key with Embargo_MFM, so it holds at most one row per
            // embargo.
            modelBuilder.Entity<EmbargoAplica_MFM>()
                      .ToTable("EMBARGOAPLICA_TFM")
                      .HasKey(m => new { m.CODEMBARGO });

            modelBuilder.Entity<EmbargoSubTipo_MFM>()
                      .ToTable("EMBARGOSUBTIPO_TFM")
                      .HasKey(m => new { m.CODEMBARGOSUBTIPO});

            modelBuilder.Entity<Factor_MFM>()
                      .ToTable("FACTOR_TFM")
                      .HasKey(m => new {m.CODFACTOR});

            modelBuilder.Entity<Terceros_MFM>()
                      .ToTable("TERCEROS_TFM")
                      .HasKey(m => new { m.CODTERCERO});

            modelBuilder.Entity<SituacionLaboral_MIPE>()
                        .ToTable("SITUACIONLABORAL_VIPE")
                        .HasKey(m => new { m.CODEMPLEADO });

            // Users, roles and actions chain through shared columns. RolUsuario_MH pairs ROL with
            // USUARIO. RolAccion_MH pairs CODACCION with ROL. AccionObjeto_MH adds OBJETO and
            // PERMISO. Each composite key keeps a pairing from being stored twice.
            modelBuilder.Entity<Usuario_MH>()
                        .ToTable("USUARIO_TH")
                        .HasKey(m => new { m.USUARIO });

            modelBuilder.Entity<RolUsuario_MH>()
                        .ToTable("ROLUSUARIO_TH")
                        .HasKey(m => new { m.ROL, m.USUARIO });

            modelBuilder.Entity<RolAccion_MH>()
                        .ToTable("ROLACCION_TH")
                        .HasKey(m => new { m.CODACCION, m.ROL });

            modelBuilder.Entity<AccionObjeto_MH>()
                        .ToTable("ACCIONOBJETO_TH")
                        .HasKey(m => new { m.CODACCION, m.OBJETO, m.PERMISO });

            modelBuilder.Entity<TipoPrestacion_MPE>()
                        .ToTable("TIPOPRESTACION_TPE")
                        .HasKey(m => new { m.CODTIPOPRESTACION });

            modelBuilder.Entity<TipoTramite_MPE>()
                        .ToTable("TIPOTRAMITE_TPE")
                        .HasKey(m => new { m.CODTIPOTRAMITE });

            // A step may belong to several processes, but appears at most once in each one.
            modelBuilder.Entity<PasoXProceso_MPE>()
                        .ToTable("PASOXPROCESO_TPE")
                        .HasKey(m => new { m.CODPROCESO,m.CODPROCESOPASO });

            modelBuilder.Entity<EstadoActo_MPE>()
                        .ToTable("ESTADOACTO_TPE")
                        .HasKey(m => new { m.CODESTADOACTO });

            // Bank data keyed by employee and account number, so one employee can register several
            // accounts. InformacionBancariaSolicitud_MPE, by contrast, is keyed only per
            // prestación.
            modelBuilder.Entity<InformacionBancaria_MPP>()
                        .ToTable("INFORMACIONBANCARIA_TPP")
                        .HasKey(m => new { m.CODEMPLEADO, m.NUMCUENTA });

            // The table name is plural, DESCUENTOSPRESTACION_TPE. Each discount type can appear
            // once per prestación.
            modelBuilder.Entity<DescuentoPrestacion_MPE>()
                        .ToTable("DESCUENTOSPRESTACION_TPE")
                        .HasKey(m => new { m.CODPRESTACIONECONOMICA, m.CODTIPODESCUENTO });

            modelBuilder.Entity<BeneficiarioRegla_MPE>()
                        .ToTable("BENEFICIARIOREGLA_TPE")
                        .HasKey(m => new { m.CODBENEFICIARIOREGLA });

            modelBuilder.Entity<Prestacion_MPE>()
                        .ToTable("PRESTACION_TPE")
                        .HasKey(m => new { m.CODPRESTACION });

            // Mapped with ToView, so migrations do not create it. Rows must stay unique by
            // CODPRESTACION to satisfy the key.
            modelBuilder.Entity<PrestacionOTGest_MVPE>()
                        .ToView("PRESTACIONOTGEST_VPE")
                        .HasKey(m => new { m.CODPRESTACION });

            // One control row per prestación type and tramite type pair.
            modelBuilder.Entity<PresOTOnOffCtrl_MPE>()
                       .ToTable("PRESOTONOFFCTRL_TPE")
                       .HasKey(m => new { m.CODTIPOPRESTACION, m.CODTIPOTRAMITE});

            // Last of the ToView mappings. It is keyed by CODEMPLEADO, so rows must be unique per
            // employee.
            modelBuilder.Entity<ValidacionEmpleado_MVPP>()
                        .ToView("VALIDACIONEMPLEADO_VPP")
                        .HasKey(m => new { m.CODEMPLEADO });

            // Each factor may be set manually once per prestación. The VALOR column gets an
            // explicit precision on the next statement.
            modelBuilder.Entity<PrestacionFactorManual_MPE>()
                        .ToTable("PRESTACIONFACTORMANUAL_TPE")
                        .HasKey(m => new { m.CODPRESTACION, m.CODFACTOR });

            // Stores VALOR as a decimal of 15 digits, 5 of them after the point. The largest
            // magnitude is therefore 9999999999.99999, with 10 digits before the point. Without
            // this call EF would use the provider's default decimal mapping instead.
            modelBuilder.Entity<PrestacionFactorManual_MPE>().Property(m => m.VALOR).HasPrecision(15, 5);

            modelBuilder.Entity<FactorManualTipoOperacion_MPE>()
                        .ToTable("FACTORMANUALTIPOOPERACION_TPE")
                        .HasKey(m => new { m.CODFACTORMANUALTIPOOPERACION });

            modelBuilder.Entity<FactorManualTipoValor_MPE>()
                        .ToTable("FACTORMANUALTIPOVALOR_TPE")
                        .HasKey(m => new { m.CODFACTORMANUALTIPOVALOR });

            modelBuilder.Entity<TipoUsusarioExterno_MH>()
                        .ToTable("TIPOUSUARIOEXTERNO_TH")
                        .HasKey(m => new { m.CODTIPOUSUARIOEXTERNO });

            // External users are identified by document type plus number. The link entity below
            // adds CODEMPLEADO, so one external user can be tied to several employees.
            modelBuilder.Entity<UsuarioExterno_MH>()
                        .ToTable("USUARIOEXTERNO_TH")
                        .HasKey(m => new { m.CODTIPODOCUMENTO, m.NUMERODOCUMENTO });

            modelBuilder.Entity<UsuarioExternoEmpleado_MH>()
                        .ToTable("USUARIOEXTERNOEMPLEADO_TH")
                        .HasKey(m => new { m.CODTIPODOCUMENTO, m.NUMERODOCUMENTO, m.CODEMPLEADO });

            modelBuilder.Entity<SecuenciaGlobal_MH>()
                        .ToTable("SECUENCIAGLOBAL_TH")
                        .HasKey(m => new { m.CODSECUENCIA });

            modelBuilder.Entity<EstadoPago_MFM>()
                        .ToTable("ESTADOPAGO_TFM")
                        .HasKey(m => new { m.CODESTADOPAGO });

            // Monthly payments are numbered by CONSECUTIVO within each CODNOVEDAD.
            modelBuilder.Entity<MensualidadPago_MFM>()
                        .ToTable("MENSUALIDADPAGO_TFM")
                        .HasKey(m => new { m.CODNOVEDAD, m.CONSECUTIVO });

            modelBuilder.Entity<Concepto_MCL>()
                        .ToTable("CONCEPTO_TCL")
                        .HasKey(m => new { m.CODCONCEPTO });

            // Clearing the base type makes Terceros_MCL a root entity, even if its class derives
            // from another mapped entity. This is required before HasKey, because EF rejects a key
            // declared on a derived type. It also keeps TERCEROS_TCL separate instead of being
            // folded into a parent's table hierarchy.
            modelBuilder.Entity<Terceros_MCL>()
                        .HasBaseType((Type)null)
                        .ToTable("TERCEROS_TCL")
                        .HasKey(m => new { m.CODTERCERO });

            modelBuilder.Entity<UnidadNovedad_MCL>()
                        .ToTable("UNIDADNOVEDAD_TCL")
                        .HasKey(m => new { m.CODUNIDADNOVEDAD });

            modelBuilder.Entity<ReglaValidacion_MCL>()
                        .ToTable("REGLAVALIDACION_TCL")
                        .HasKey(m => new { m.CODREGLAVALIDACION });

            modelBuilder.Entity<Dominio_MCL>()
                        .ToTable("DOMINIO_TCL")
                        .HasKey(m => new { m.CODDOMINIO });

            // Called after all mappings above, so anything the base implementation configures is
            // applied last.
            base.OnModelCreating(modelBuilder);
        }
    }
}
