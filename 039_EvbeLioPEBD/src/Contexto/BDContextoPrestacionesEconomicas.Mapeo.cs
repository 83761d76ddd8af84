/*
 * Maps each model class this context uses to its database table and primary key with the Entity
 * Framework 6 fluent API, and sets the decimal precision of a few columns. EF calls
 * OnModelCreating when it first builds the model for this context type and caches the result, so
 * every instance shares these settings and a change here only shows up when the model is next
 * built. Each block repeats one pattern: Entity<T>() registers the class and returns its
 * configuration, ToTable names the table, and HasKey declares a single or composite key. The using
 * aliases decide which concrete class each short name means, and the base context's
 * OnModelCreating runs once all mappings are in place.
 */
#region Librerias

using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using CuentaTipo_MPE = FendaNo.Modelo.PE.TO.CuentaTipo_MPE_TO;
using EstadoPaso_MPE = FendaNo.Modelo.PE.TO.EstadoPaso_MPE_TO;
using EvbeLio.HG.Modelo;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Particular.PE;
using Inconsistencia_MPE = FendaNo.Modelo.PE.TO.Inconsistencia_MPE_TO;
using PrestacionDocumentoFallo_MPE = FendaNo.Modelo.PE.TO.PrestacionDocumentoFallo_MPE_TO;
using PrestacionDocumentoObs_MPE = FendaNo.Modelo.PE.TO.PrestacionDocumentoObs_MPE_TO;
using PrestacionFallo_MPE = FendaNo.Modelo.PE.TO.PrestacionFallo_MPE_TO;
using PrestacionRecurso_MPE = FendaNo.Modelo.PE.TO.PrestacionRecurso_MPE_TO;
using ProcesoActo_MPE = FendaNo.Modelo.PE.TO.ProcesoActo_MPE_TO;
using Reporte_MPE = FendaNo.Modelo.PE.TO.Reporte_MPE_TO;
using TipoFallo_MPE = FendaNo.Modelo.PE.TO.TipoFallo_MPE_TO;
using UsuarioExterno_MPE = FendaNo.Modelo.PE.TO.UsuarioExterno_MPE_TO;
using AliasNumeroDet_MH = EvbeLio.PP.Modelo.AliasNumeroDet_MH;
using Banco_MPE = EvbeLio.PE.Modelo.Banco_MPE;
using BeneficiarioRegla_MPE = EvbeLio.PE.Modelo.BeneficiarioRegla_MPE;
using CausaRetiro_MPP = EvbeLio.PE.Modelo.CausaRetiro_MPP;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using CriterioDocOT_MPE = EvbeLio.PE.Modelo.CriterioDocOT_MPE;
using CriterioDocPension_MPE = EvbeLio.PE.Modelo.CriterioDocPension_MPE;
using CriterioDocumento_MPE = EvbeLio.PE.Modelo.CriterioDocumento_MPE;
using EmbargoSubTipo_MFM = EvbeLio.FM.Modelo.EmbargoSubTipo_MFM;
using Empleado = EvbeLio.PP.Modelo.Empleado;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using FNA_MCL = EvbeLio.CL.Modelo.FNA_MCL;
using PagoCesantia_MCL = EvbeLio.PP.Modelo.PagoCesantia_MCL;
using PresDocOTCriterio_MPE = EvbeLio.PE.Modelo.PresDocOTCriterio_MPE;
using PresDocPenCriterio_MPE = EvbeLio.PE.Modelo.PresDocPenCriterio_MPE;
using PrestacionEstadoTramite_MPP = EvbeLio.PE.Modelo.PrestacionEstadoTramite_MPP;
using PrestacionInformacion_MPE = EvbeLio.PE.Modelo.PrestacionInformacion_MPE;
using PrestacionOT_VPE = EvbeLio.PE.Modelo.PrestacionOT_VPE;
using ProcesoPrestacion_MPE = EvbeLio.PE.Modelo.ProcesoPrestacion_MPE;
using RespuestaPrestacion_MPE = EvbeLio.PE.Modelo.RespuestaPrestacion_MPE;
using ResultadoPrestacion_MPE = EvbeLio.PE.Modelo.ResultadoPrestacion_MPE;
using SituacionLaboral_MPE = EvbeLio.PE.Modelo.SituacionLaboral_MPE;
using TipoPrestacionOT_MPE = EvbeLio.PE.Modelo.TipoPrestacionOT_MPE;
using Vinculacion_MPP = EvbeLio.PP.Modelo.Vinculacion_MPP;
using ParametroReporte_MPE = FendaNo.Modelo.PE.PEParticular.ParametroReporte_MH;
using ParametroTipoReporte_MPE = FendaNo.Modelo.PE.PEParticular.ParametroTipo_MH;
using FendaNo.Modelo.Pensionado;
using InformacionBancaria_MPP = EvbeLio.FM.Modelo.InformacionBancaria_MPP;
using HistoriaLaboral_MPE = FendaNo.Modelo.PE.TO.HistoriaLaboral_MPE_TO;

#endregion

namespace EvbeLio.PE.BD.Contexto
{
    /// <summary>
    /// Clase BDContextoPrestacionesEconomicas
    /// </summary>
    public partial class BDContextoPrestacionesEconomicas : EVROLIN.HG.BD.Contexto.HGContextoBase
    {
        /// <summary>
        /// Metodo que configura las entidades del modelo
        /// </summary>
        /// <param name="modelBuilder">Parametro de tipo DbModelBuilder</param>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // HasKey is needed for nearly every class here. EF6 only infers a key from a property
            // named Id or <ClassName>Id, for example TipoPrestacion_MPEId, and CODTIPOPRESTACION
            // matches neither, so without it model validation fails with no key defined. The
            // string given to ToTable is used as the table name exactly as written, with no
            // pluralizing.
            EntityTypeConfiguration<TipoPrestacion_MPE> entiTiPre = modelBuilder.Entity<TipoPrestacion_MPE>().ToTable("TIPOPRESTACION_TPE");
            entiTiPre.HasKey(m => new
            {
                m.CODTIPOPRESTACION
            });

            // CODPRESTACIONECONOMICA is the key here, and many tables below use the same column as
            // their whole key or as the first part of a composite key.
            EntityTypeConfiguration<PrestacionEconomica_MPE> entiPre = modelBuilder.Entity<PrestacionEconomica_MPE>().ToTable("PRESTACIONECONOMICA_TPE");
            entiPre.HasKey(m => new
            {
                m.CODPRESTACIONECONOMICA
            });

            // Keyed on CODPRESTACIONECONOMICA alone, so the model allows one row per value. If the
            // table held two rows with the same value, a tracking query would resolve both to the
            // same instance and return the first row twice.
            EntityTypeConfiguration<PrestacionInformacion_MPE> entiInfoPrest = modelBuilder.Entity<PrestacionInformacion_MPE>().ToTable("PRESTACIONINFORMACION_TPE");
            entiInfoPrest.HasKey(m => new
            {
                m.CODPRESTACIONECONOMICA
            });

            EntityTypeConfiguration<ProcesoPrestacion_MPE> entiProPre = modelBuilder.Entity<ProcesoPrestacion_MPE>().ToTable("PROCESOPRESTACION_TPE");
            entiProPre.HasKey(m => new
            {
                m.CODPROCESOPRESTACION
            });

            EntityTypeConfiguration<ProcesoPaso_MPE> entiProPaso = modelBuilder.Entity<ProcesoPaso_MPE>().ToTable("PROCESOPASO_TPE");
            entiProPaso.HasKey(m => new
            {
                m.CODPROCESOPASO
            });

            // The aliased Empleado class is mapped to VALIDACIONEMPLEADO_VIPE. Empleado_MPP,
            // mapped at the end of the method to EMPLEADO_TPP, is a separate class, so each table
            // is read through its own type.
            EntityTypeConfiguration<Empleado> entiValEmpl = modelBuilder.Entity<Empleado>().ToTable("VALIDACIONEMPLEADO_VIPE");
            entiValEmpl.HasKey(m => new
            {
                m.CODEMPLEADO
            });

            // The alias makes this the CuentaTipo_MPE_TO class from the TO namespace, mapped to
            // CUENTATIPO_TPP.
            EntityTypeConfiguration<CuentaTipo_MPE> cuetipo = modelBuilder.Entity<CuentaTipo_MPE>().ToTable("CUENTATIPO_TPP");
            cuetipo.HasKey(m => new
            {
                m.CODCUENTATIPO
            });

            EntityTypeConfiguration<Banco_MPE> banco = modelBuilder.Entity<Banco_MPE>().ToTable("BANCO_TH");
            banco.HasKey(m => new
            {
                m.CODBANCO
            });


            // Ciudad_MPE has no alias, so it is found through the namespace imports. If a second
            // imported namespace ever defined the same name, this line would stop compiling until
            // an alias picked one.
            EntityTypeConfiguration<Ciudad_MPE> ciudad = modelBuilder.Entity<Ciudad_MPE>().ToTable("CIUDAD_TH");
            ciudad.HasKey(m => new
            {
                m.CODCIUDAD
            });

            EntityTypeConfiguration<TipoTramite_MPE> tiptramite = modelBuilder.Entity<TipoTramite_MPE>().ToTable("TIPOTRAMITE_TPE");
            tiptramite.HasKey(m => new
            {
                m.CODTIPOTRAMITE
            });

            // Composite key: the same CODEMPLEADO may occur in several rows as long as NUMCUENTA
            // differs, and only the pair must be unique. The order inside the anonymous type sets
            // the key order, so Find takes the employee code first and the account number second.
            EntityTypeConfiguration<InformacionBancaria_MPP> inforban = modelBuilder.Entity<InformacionBancaria_MPP>().ToTable("INFORMACIONBANCARIA_TPP");
            inforban.HasKey(m => new
            {
                m.CODEMPLEADO,
                m.NUMCUENTA
            });

            // Keyed on CODEMPLEADO only, so the model expects at most one row per employee.
            // Duplicate codes in the table would come back as one repeated tracked instance.
            EntityTypeConfiguration<SituacionLaboral_MPE> situLaboral = modelBuilder.Entity<SituacionLaboral_MPE>().ToTable("SITUACIONLABORAL_VIPE");
            situLaboral.HasKey(m => new
            {
                m.CODEMPLEADO
            });

            // Same single-column key as the mapping above, with the same one-row-per-employee
            // expectation, on a different table.
            EntityTypeConfiguration<SituacionLaboralDoc_MPE> situLaboralDoc = modelBuilder.Entity<SituacionLaboralDoc_MPE>().ToTable("SITUACIONLABORALDOC_VIPE");
            situLaboralDoc.HasKey(m => new
            {
                m.CODEMPLEADO
            });

            EntityTypeConfiguration<HistoriaLaboral_MPE> histLaboral = modelBuilder.Entity<HistoriaLaboral_MPE>().ToTable("HISTORIALABORAL_TPE");
            histLaboral.HasKey(m => new
            {
                m.CODHISTORIALABORAL
            });

            EntityTypeConfiguration<Conexion_MH> conexionmh = modelBuilder.Entity<Conexion_MH>().ToTable("CONEXION_TH");
            conexionmh.HasKey(m => new
            {
                m.CODCONEXION
            });

            EntityTypeConfiguration<Entidad_MH> entidadmh = modelBuilder.Entity<Entidad_MH>().ToTable("ENTIDAD_TH");
            entidadmh.HasKey(m => new
            {
                m.CODENTIDAD
            });

            EntityTypeConfiguration<Inconsistencia_MPE> inconsis = modelBuilder.Entity<Inconsistencia_MPE>().ToTable("INCONSISTENCIA_TPE");
            inconsis.HasKey(m => new
            {
                m.CODINCONSISTENCIA
            });

            // Two-part key: one row per document type per prestación. For example, Find(100, 3)
            // looks up the row with CODPRESTACIONECONOMICA 100 and CODTIPODOCUMENTO 3, in that
            // order.
            EntityTypeConfiguration<PrestacionDocumento_MPE> PrestacionDocumento_MPEConfig = modelBuilder.Entity<PrestacionDocumento_MPE>().ToTable("PRESTACIONDOCUMENTO_TPE");
            PrestacionDocumento_MPEConfig.HasKey(m => new
            {
                m.CODPRESTACIONECONOMICA,
                m.CODTIPODOCUMENTO
            });

            // Same key shape as the document mapping above, but on PRESTACIONFALLODOC_TPE and for
            // the _TO class chosen by the alias. The table name does not follow the class name, so
            // it has to be kept exactly as written.
            EntityTypeConfiguration<PrestacionDocumentoFallo_MPE> PrestacionDocumentoFallo_MPEConfig = modelBuilder.Entity<PrestacionDocumentoFallo_MPE>().ToTable("PRESTACIONFALLODOC_TPE");
            PrestacionDocumentoFallo_MPEConfig.HasKey(m => new
            {
                m.CODPRESTACIONECONOMICA,
                m.CODTIPODOCUMENTO
            });

            EntityTypeConfiguration<PrestacionDocumentoObs_MPE> PrestacionDocumentoObs_MPEConfig = modelBuilder.Entity<PrestacionDocumentoObs_MPE>().ToTable("PRESTACIONDOCUMENTOOBS_TPE");
            PrestacionDocumentoObs_MPEConfig.HasKey(m => new
            {
                m.CODPRESTACIONDOCUMENTOOBS
            });

            // The table name is plural while the class name is not. Because ToTable is used
            // verbatim, renaming either side does not change the other.
            EntityTypeConfiguration<DescuentoPrestacion_MPE> descuePrest = modelBuilder.Entity<DescuentoPrestacion_MPE>().ToTable("DESCUENTOSPRESTACION_TPE");
            descuePrest.HasKey(m => new
            {
                m.CODPRESTACIONECONOMICA,
                m.CODTIPODESCUENTO
            });

            EntityTypeConfiguration<InformacionBancariaSolicitud_MPE> infBanSoli = modelBuilder.Entity<InformacionBancariaSolicitud_MPE>().ToTable("INFOBANCARIASOLICITUD_TPE");
            infBanSoli.HasKey(m => new
            {
                m.CODPRESTACIONECONOMICA
            });

            EntityTypeConfiguration<InformacionVivienda_MPE> infVivienda = modelBuilder.Entity<InformacionVivienda_MPE>().ToTable("INFORMACIONVIVIENDA_TPE");
            infVivienda.HasKey(m => new
            {
                m.CODPRESTACIONECONOMICA
            });

            // BeneficiarioEducacion is stored in BENEFICIARIOSOLICITUD_TPE. Its key
            // CODBENEFICIARIOSOLICITUD follows the table name, not the class name.
            EntityTypeConfiguration<BeneficiarioEducacion> BeneficiarioEducacionConfig = modelBuilder.Entity<BeneficiarioEducacion>().ToTable("BENEFICIARIOSOLICITUD_TPE");
            BeneficiarioEducacionConfig.HasKey(m => new
            {
                m.CODBENEFICIARIOSOLICITUD
            });
            // Entity<BeneficiarioEducacion>() returns the same configuration as
            // BeneficiarioEducacionConfig, so this adds to it. Precision 8 with scale 5 leaves
            // three integer digits, a maximum of 999.99999. A value of 1000 does not fit, and more
            // than five decimals cannot be kept. Without this line, EF6 would treat the decimal as
            // (18,2).
            modelBuilder.Entity<BeneficiarioEducacion>().Property(m => m.PORCENTAJE).HasPrecision(8, 5);

            EntityTypeConfiguration<ProcesoAccion_MPE> ProcesoAccion_MPEConfig = modelBuilder.Entity<ProcesoAccion_MPE>().ToTable("PROCESOACCION_TPE");
            ProcesoAccion_MPEConfig.HasKey(m => new
            {
                m.CODPROCESOACCION
            });

            EntityTypeConfiguration<HistoriaSalarial_MPE> HistoriaSalarialConfig = modelBuilder.Entity<HistoriaSalarial_MPE>().ToTable("HISTORIASALARIAL_TPE");
            HistoriaSalarialConfig.HasKey(m => new
            {
                m.CODHISTORIASALARIAL
            });

            EntityTypeConfiguration<InfoBancariaTercero_MPE> InfoBancariaTerceroConfig = modelBuilder.Entity<InfoBancariaTercero_MPE>().ToTable("INFOBANCARIATERCERO_TPE");
            InfoBancariaTerceroConfig.HasKey(m => new
            {
                m.CODPRESTACIONECONOMICA
            });

            EntityTypeConfiguration<PrestacionActo_MPE> PrestacionActoConfig = modelBuilder.Entity<PrestacionActo_MPE>().ToTable("PRESTACIONACTO_TPE");
            PrestacionActoConfig.HasKey(m => new
            {
                m.CODPRESTACIONACTO
            });

            EntityTypeConfiguration<EstadoActo_MPE> EstadoActoConfig = modelBuilder.Entity<EstadoActo_MPE>().ToTable("ESTADOACTO_TPE");
            EstadoActoConfig.HasKey(m => new
            {
                m.CODESTADOACTO
            });

            EntityTypeConfiguration<PrestacionRecurso_MPE> PrestacionRecursoConfig = modelBuilder.Entity<PrestacionRecurso_MPE>().ToTable("PRESTACIONRECURSO_TPE");
            PrestacionRecursoConfig.HasKey(m => new
            {
                m.CODPRESTACIONRECURSO
            });

            // Two-part key: several observations per prestación, each told apart by
            // CODOBSERVACION.
            EntityTypeConfiguration<PrestacionObservacion_MPE> PrestacionObservacionConfig = modelBuilder.Entity<PrestacionObservacion_MPE>().ToTable("PRESTACIONOBSERVACION_TPE");
            PrestacionObservacionConfig.HasKey(m => new
            {
                m.CODPRESTACIONECONOMICA,
                m.CODOBSERVACION
            });

            EntityTypeConfiguration<PrestacionFallo_MPE> PrestacionFalloConfig = modelBuilder.Entity<PrestacionFallo_MPE>().ToTable("PRESTACIONFALLO_TPE");
            PrestacionFalloConfig.HasKey(m => new
            {
                m.CODPRESTACIONECONOMICA
            });

            EntityTypeConfiguration<TipoSolicitante_MPE> TipoSolicitanteConfig = modelBuilder.Entity<TipoSolicitante_MPE>().ToTable("TIPOSOLICITANTE_TPE");
            TipoSolicitanteConfig.HasKey(m => new
            {
                m.CODTIPOSOLICITANTE
            });

            // The trailing comma after the only member is legal C# and adds nothing, so this is
            // still a single-column key. The same holds for the other blocks written this way
            // below.
            EntityTypeConfiguration<TipoFallo_MPE> TipoFalloConfig = modelBuilder.Entity<TipoFallo_MPE>().ToTable("TIPOFALLO_TPE");
            TipoFalloConfig.HasKey(m => new
            {
                m.CODTIPOFALLO,
            });

            EntityTypeConfiguration<PrestacionAjuste_MPE> PrestacionAjusteConfig = modelBuilder.Entity<PrestacionAjuste_MPE>().ToTable("PRESTACIONAJUSTE_TPE");
            PrestacionAjusteConfig.HasKey(m => new
            {
                m.CODPRESTACIONECONOMICA
            });

            EntityTypeConfiguration<MotivoAjuste_MPE> MotivoAjusteConfig = modelBuilder.Entity<MotivoAjuste_MPE>().ToTable("MOTIVOAJUSTE_TPE");
            MotivoAjusteConfig.HasKey(m => new
            {
                m.CODMOTIVOAJUSTE,
            });

            EntityTypeConfiguration<EstadoPrestacion_MPE> EstadoPrestacionConfig = modelBuilder.Entity<EstadoPrestacion_MPE>().ToTable("ESTADOPRESTACION_TPE");
            EstadoPrestacionConfig.HasKey(m => new
            {
                m.CODESTADOPRESTACION,
            });

            // The alias resolves PagoCesantia_MCL to the class in the PP model namespace, and this
            // maps it to PAGOCESANTIA_TCL.
            EntityTypeConfiguration<PagoCesantia_MCL> PagoCesantiaConfig = modelBuilder.Entity<PagoCesantia_MCL>().ToTable("PAGOCESANTIA_TCL");
            PagoCesantiaConfig.HasKey(m => new
            {
                m.CODPAGOCESANTIA,
            });

            EntityTypeConfiguration<FNA_MCL> FNAConfig = modelBuilder.Entity<FNA_MCL>().ToTable("FNA_TCL");
            FNAConfig.HasKey(m => new
            {
                m.CODFNA,
            });

            // CONSECUTIVO allows several detail rows per prestación, for example (100, 1), (100,
            // 2). LiquidacionFactor_MPE further down is keyed by the prestación alone and so holds
            // one row per prestación.
            EntityTypeConfiguration<LiquidacionFactorDetalle_MPE> LiquidacionFactorDetalle_MPEConfig = modelBuilder.Entity<LiquidacionFactorDetalle_MPE>().ToTable("LIQUIDACIONFACTORDETALLE_TPE");
            LiquidacionFactorDetalle_MPEConfig.HasKey(m => new
            {
                m.CODPRESTACIONECONOMICA,
                m.CONSECUTIVO
            });

            // Two-part key (CODALIASNUMERO, CODENTRADA). Find takes the values in that order.
            EntityTypeConfiguration<AliasNumeroDet_MH> AliasNumeroDet_MHConfig = modelBuilder.Entity<AliasNumeroDet_MH>().ToTable("ALIASNUMERODET_TH");
            AliasNumeroDet_MHConfig.HasKey(m => new
            {
                m.CODALIASNUMERO,
                m.CODENTRADA
            });

            EntityTypeConfiguration<TiempoServicio_MPE> TiempoServicioConfig = modelBuilder.Entity<TiempoServicio_MPE>().ToTable("TIEMPOSERVICIO_TPE");
            TiempoServicioConfig.HasKey(m => new
            {
                m.CODPRESTACIONECONOMICA
            });

            // Three-part key in the order prestación, NUMVINCULACION, CODENTIDAD. Both the
            // uniqueness and the order of values passed to Find follow this sequence.
            EntityTypeConfiguration<TiempoServicioVinculacion_MPE> TiempoServicioVinculacionConfig = modelBuilder.Entity<TiempoServicioVinculacion_MPE>().ToTable("TIEMPOSERVICIOVINCULACION_TPE");
            TiempoServicioVinculacionConfig.HasKey(m => new
            {
                m.CODPRESTACIONECONOMICA,
                m.NUMVINCULACION,
                m.CODENTIDAD
            });

            // Single-column key on the prestación, so each prestación has at most one
            // LiquidacionFactor row, while the detail rows mapped above can be many.
            EntityTypeConfiguration<LiquidacionFactor_MPE> LiquidacionFactorConfig = modelBuilder.Entity<LiquidacionFactor_MPE>().ToTable("LIQUIDACIONFACTOR_TPE");
            LiquidacionFactorConfig.HasKey(m => new
            {
                m.CODPRESTACIONECONOMICA
            });

            EntityTypeConfiguration<Factor_MPE> Factor_MPEConfig = modelBuilder.Entity<Factor_MPE>().ToTable("FACTOR_TPE");
            Factor_MPEConfig.HasKey(m => new
            {
                m.CODFACTOR
            });

            EntityTypeConfiguration<RespuestaPrestacion_MPE> RespuestaPrestacion_MPEConfig = modelBuilder.Entity<RespuestaPrestacion_MPE>().ToTable("RESPUESTAPRESTACION_TPE");
            RespuestaPrestacion_MPEConfig.HasKey(m => new
            {
                m.CODPRESTACIONECONOMICA
            });

            // EmpleadoPrestacion_MPE is keyed by CODEMPLEADO alone, so the model allows one row
            // per employee in EMPLEADOPRESTACION_TPE.
            EntityTypeConfiguration<EmpleadoPrestacion_MPE> EmpleadoPrestacion_MPEConfig = modelBuilder.Entity<EmpleadoPrestacion_MPE>().ToTable("EMPLEADOPRESTACION_TPE");
            EmpleadoPrestacion_MPEConfig.HasKey(m => new
            {
                m.CODEMPLEADO
            });

            EntityTypeConfiguration<ResultadoPrestacion_MPE> ResultadoPrestacion_MPEConfig = modelBuilder.Entity<ResultadoPrestacion_MPE>().ToTable("RESULTADOPRESTACION_TPE");
            ResultadoPrestacion_MPEConfig.HasKey(m => new
            {
                m.CODRESULTADOPRESTACION
            });

            EntityTypeConfiguration<NovPeriodica_MFM> NovPeriodica_MFMConfig = modelBuilder.Entity<NovPeriodica_MFM>().ToTable("NOVPERIODICA_TFM");
            NovPeriodica_MFMConfig.HasKey(m => new
            {
                m.CODNOVPERIODICA
            });

            // Precision 18 with scale 6 leaves twelve integer digits, a maximum of
            // 999,999,999,999.999999. Without this, EF6's default decimal(18,2) would keep only
            // two decimals of VALOR.
            modelBuilder.Entity<NovPeriodica_MFM>().Property(m => m.VALOR).HasPrecision(18, 6);

            EntityTypeConfiguration<Embargo_MFM> EmbargoConfig = modelBuilder.Entity<Embargo_MFM>().ToTable("EMBARGO_TFM");
            EmbargoConfig.HasKey(m => new
            {
                m.CODEMBARGO
            });

            // The fully qualified name ties this mapping to the Afiliado_MFM class in
            // EvbeLio.FM.Modelo, whatever the imported namespaces contain.
            EntityTypeConfiguration<EvbeLio.FM.Modelo.Afiliado_MFM> AfiliadoConfig = modelBuilder.Entity<EvbeLio.FM.Modelo.Afiliado_MFM>().ToTable("AFILIADO_TFM");
            AfiliadoConfig.HasKey(m => new
            {
                m.CODAFILIADO
            });

            EntityTypeConfiguration<BeneficiarioRegla_MPE> BeneficiarioRegla_MPEConfig = modelBuilder.Entity<BeneficiarioRegla_MPE>().ToTable("BENEFICIARIOREGLA_TPE");
            BeneficiarioRegla_MPEConfig.HasKey(m => new
            {
                m.CODBENEFICIARIOREGLA
            });

            // Keyed by NUMVINCULACION alone, so each vinculación number identifies one row in
            // VINCULACION_TPP.
            EntityTypeConfiguration<Vinculacion_MPP> Vinculacion_MPPConfig = modelBuilder.Entity<Vinculacion_MPP>().ToTable("VINCULACION_TPP");
            Vinculacion_MPPConfig.HasKey(m => new
            {
                m.NUMVINCULACION,
            });

            EntityTypeConfiguration<CausaRetiro_MPP> CausaRetiro_MPPConfig = modelBuilder.Entity<CausaRetiro_MPP>().ToTable("CAUSARETIRO_TPP");
            CausaRetiro_MPPConfig.HasKey(m => new
            {
                m.CODCAUSARETIRO,
            });

            // Reporte_MPE here is the _TO class chosen by the alias, mapped to REPORTE_TH.
            EntityTypeConfiguration<Reporte_MPE> Reporte_MPEConfig = modelBuilder.Entity<Reporte_MPE>().ToTable("REPORTE_TH");
            Reporte_MPEConfig.HasKey(m => new
            {
                m.CODREPORTE
            });

            // Through the alias this configures ParametroReporte_MH. The key (CODREPORTE,
            // CODPARAMETRO) allows many parameters per report, each parameter once.
            EntityTypeConfiguration<ParametroReporte_MPE> ParametroReporte_MPEConfig = modelBuilder.Entity<ParametroReporte_MPE>().ToTable("PARAMETROREPORTE_TH");
            ParametroReporte_MPEConfig.HasKey(m => new
            {
                m.CODREPORTE,
                m.CODPARAMETRO
            });

            EntityTypeConfiguration<ParametroTipoReporte_MPE> ParametroTipoReporte_MPEConfig = modelBuilder.Entity<ParametroTipoReporte_MPE>().ToTable("PARAMETROTIPO_TH");
            ParametroTipoReporte_MPEConfig.HasKey(m => new
            {
                m.CODPARAMETROTIPO
            });

            EntityTypeConfiguration<PasoActo_MPE> PasoActo_MPEConfig = modelBuilder.Entity<PasoActo_MPE>().ToTable("PASOACTO_TPE");
            PasoActo_MPEConfig.HasKey(m => new
            {
                m.CODPASOACTO
            });

            EntityTypeConfiguration<ProcesoActo_MPE> ProcesoActo_MPEConfig = modelBuilder.Entity<ProcesoActo_MPE>().ToTable("PROCESOACTO_TPE");
            ProcesoActo_MPEConfig.HasKey(m => new
            {
                m.CODPROCESOACTO
            });

            // Two-part key: one row per ROL and USUARIO pair, in that order.
            EntityTypeConfiguration<RolUsuario_MPE> RolUsuario_MPEConfig = modelBuilder.Entity<RolUsuario_MPE>().ToTable("ROLUSUARIO_TH");
            RolUsuario_MPEConfig.HasKey(m => new
            {
                m.ROL, m.USUARIO
            });

            // Several files per petición, at most one per TIPOARCHIVO. The key starts with
            // CODPETICION, which is also the whole key of Peticion_MPE below.
            EntityTypeConfiguration<PeticionArchivo_MPE> PeticionArchivo_MPEConfig = modelBuilder.Entity<PeticionArchivo_MPE>().ToTable("PETICIONARCHIVO_TH");
            PeticionArchivo_MPEConfig.HasKey(m => new
            {
                m.CODPETICION, m.TIPOARCHIVO
            });

            EntityTypeConfiguration<Peticion_MPE> Peticion_MPEConfig = modelBuilder.Entity<Peticion_MPE>().ToTable("PETICION_TH");
            Peticion_MPEConfig.HasKey(m => new
            {
                m.CODPETICION
            });

            EntityTypeConfiguration<CorreoPlantilla_MH> CorreoPlantilla_MHConfig = modelBuilder.Entity<CorreoPlantilla_MH>().ToTable("CORREOPLANTILLA_TH");
            CorreoPlantilla_MHConfig.HasKey(m => new
            {
                m.CODCORREOPLANTILLA
            });

            EntityTypeConfiguration<PrestacionOtroDocumento_MPE> PrestacionOtroDocumento_MPEConfig = modelBuilder.Entity<PrestacionOtroDocumento_MPE>().ToTable("PRESTACIONOTRODOCUMENTO_TPE");
            PrestacionOtroDocumento_MPEConfig.HasKey(m => new
            {
                m.CODPRESTACIONOTRODOCUMENTO
            });

            // Two-part key: one row per PASO within a CODPETICION.
            EntityTypeConfiguration<FirmaDigitalGestionar_MPE> FirmaDigitalGestionar_MPEConfig = modelBuilder.Entity<FirmaDigitalGestionar_MPE>().ToTable("FIRMADIGITALGESTIONAR_TFD");
            FirmaDigitalGestionar_MPEConfig.HasKey(m => new
            {
                m.CODPETICION,
                m.PASO
            });

            // CONSECUTIVO numbers the anticipo rows of a prestación, and the same pattern is used
            // for the cesantía payments mapped next.
            EntityTypeConfiguration<PrestacionAnticipo_MPE> PrestacionAnticipo_MPEConfig = modelBuilder.Entity<PrestacionAnticipo_MPE>().ToTable("PRESTACIONANTICIPO_TPE");
            PrestacionAnticipo_MPEConfig.HasKey(m => new
            {
                m.CODPRESTACIONECONOMICA, m.CONSECUTIVO
            });

            EntityTypeConfiguration<PrestacionPagoCesantia_MPE> PrestacionPagoCesantia_MPEConfig = modelBuilder.Entity<PrestacionPagoCesantia_MPE>().ToTable("PRESTACIONPAGOCESANTIA_TPE");
            PrestacionPagoCesantia_MPEConfig.HasKey(m => new
            {
                m.CODPRESTACIONECONOMICA,
                m.CONSECUTIVO
            });

            // This shorter single-line form of HasKey is equivalent to the multi-line blocks
            // above.
            EntityTypeConfiguration<UsuarioExterno_MPE> UsuarioExterno_MPEConfig = modelBuilder.Entity<UsuarioExterno_MPE>().ToTable("USUARIOEXTERNO_TH");
            UsuarioExterno_MPEConfig.HasKey(m => new { m.CODTIPODOCUMENTO, m.NUMERODOCUMENTO });

            EntityTypeConfiguration<TipoProcesoFallo_MPE> TipoProcesoFallo_MPEConfig = modelBuilder.Entity<TipoProcesoFallo_MPE>().ToTable("TIPOPROCESOFALLO_TPE");
            TipoProcesoFallo_MPEConfig.HasKey(m => new { m.CODTIPOPROCESOFALLO });

            // Three-part key: one row per entity, benefit type and VIGENCIA, in that order.
            EntityTypeConfiguration<PrestacionSecuencia_MPE> PrestacionSecuencia_MPEConfig = modelBuilder.Entity<PrestacionSecuencia_MPE>().ToTable("PRESTACIONSECUENCIA_TPE");
            PrestacionSecuencia_MPEConfig.HasKey(m => new { m.CODENTIDAD, m.CODTIPOPRESTACION, m.VIGENCIA });

            EntityTypeConfiguration<PrestacionAsignacion_MPE> PrestacionAsignacion_MPEConfig = modelBuilder.Entity<PrestacionAsignacion_MPE>().ToTable("PRESTACIONASIGNACION_TPE");
            PrestacionAsignacion_MPEConfig.HasKey(m => new { m.CODPRESTACIONECONOMICA });

            EntityTypeConfiguration<TipoOtroDocumento_MPE> TipoOtroDocumento_MPEConfig = modelBuilder.Entity<TipoOtroDocumento_MPE>().ToTable("TIPOOTRODOCUMENTO_TPE");
            TipoOtroDocumento_MPEConfig.HasKey(m => new { m.CODTIPOOTRODOCUMENTO });

            EntityTypeConfiguration<EstadoPaso_MPE> EstadoPaso_MPEConfig = modelBuilder.Entity<EstadoPaso_MPE>().ToTable("ESTADOPASO_TPE");
            EstadoPaso_MPEConfig.HasKey(m => new { m.CODESTADOPASO });

            EntityTypeConfiguration<PrestacionEconomicaEstado_MPE> PrestacionEconomicaEstado_MPEConfig = modelBuilder.Entity<PrestacionEconomicaEstado_MPE>().ToTable("PRESTACIONECONOMICAESTADO_TPE");
            PrestacionEconomicaEstado_MPEConfig.HasKey(m => new { m.CODPRESTACIONECONOMICA });

            // Prestacion_MPE and PrestacionPension_MPE below both use CODPRESTACION as their whole
            // key, each on its own table.
            EntityTypeConfiguration<Prestacion_MPE> Prestacion_MPEConfig = modelBuilder.Entity<Prestacion_MPE>().ToTable("PRESTACION_TPE");
            Prestacion_MPEConfig.HasKey(m => new { m.CODPRESTACION });

            EntityTypeConfiguration<PrestacionPension_MPE> PrestacionPension_MPEConfig = modelBuilder.Entity<PrestacionPension_MPE>().ToTable("PRESTACIONPENSION_TPE");
            PrestacionPension_MPEConfig.HasKey(m => new { m.CODPRESTACION });

            EntityTypeConfiguration<PrestacionDocPension_MPE> PrestacionDocPension_MPEConfig = modelBuilder.Entity<PrestacionDocPension_MPE>().ToTable("PRESTACIONDOCPENSION_TPE");
            PrestacionDocPension_MPEConfig.HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE });

            EntityTypeConfiguration<TipoDocumentoPre_MPE> TipoDocumentoPre_MPEConfig = modelBuilder.Entity<TipoDocumentoPre_MPE>().ToTable("TIPODOCUMENTOPRE_TPE");
            TipoDocumentoPre_MPEConfig.HasKey(m => new { m.CODTIPODOCUMENTOPRE });

            EntityTypeConfiguration<CriterioDocumento_MPE> CriterioDocumento_MPEConfig = modelBuilder.Entity<CriterioDocumento_MPE>().ToTable("CRITERIODOCUMENTO_TPE");
            CriterioDocumento_MPEConfig.HasKey(m => new { m.CODCRITERIODOCUMENTO });

            // Two-part key pairing CODTDOCUMENTOXTPENSION with CODCRITERIODOCUMENTO, in that
            // order.
            EntityTypeConfiguration<CriterioDocPension_MPE> CriterioDocPension_MPEConfig = modelBuilder.Entity<CriterioDocPension_MPE>().ToTable("CRITERIODOCPENSION_TPE");
            CriterioDocPension_MPEConfig.HasKey(m => new { m.CODTDOCUMENTOXTPENSION, m.CODCRITERIODOCUMENTO });

            EntityTypeConfiguration<TDocumentoXTPension_MPE> TDocumentoXTPension_MPEConfig = modelBuilder.Entity<TDocumentoXTPension_MPE>().ToTable("TDOCUMENTOXTPENSION_TPE");
            TDocumentoXTPension_MPEConfig.HasKey(m => new { m.CODTDOCUMENTOXTPENSION });

            EntityTypeConfiguration<PrestacionDocObs_MPE> PrestacionDocObs_MPEConfig = modelBuilder.Entity<PrestacionDocObs_MPE>().ToTable("PRESTACIONDOCOBS_TPE");
            PrestacionDocObs_MPEConfig.HasKey(m => new { m.CODPRESTACIONDOCOBS });

            // Three-part key: one row per prestación, document type and criterion, in that order.
            EntityTypeConfiguration<PresDocPenCriterio_MPE> PresDocPenCriterio_MPEConfig = modelBuilder.Entity<PresDocPenCriterio_MPE>().ToTable("PRESDOCPENCRITERIO_TPE");
            PresDocPenCriterio_MPEConfig.HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE, m.CODCRITERIODOCUMENTO });

            // The alias resolves PrestacionOT_VPE to the class in EvbeLio.PE.Modelo, keyed here by
            // CODPRESTACION.
            EntityTypeConfiguration<PrestacionOT_VPE> PrestacionOT_VPEConfig = modelBuilder.Entity<PrestacionOT_VPE>().ToTable("PRESTACIONOT_VPE");
            PrestacionOT_VPEConfig.HasKey(m => new { m.CODPRESTACION });

            EntityTypeConfiguration<PrestacionOTConfigDoc_MPE> PrestacionOTConfigDoc_MPEConfig = modelBuilder.Entity<PrestacionOTConfigDoc_MPE>().ToTable("PRESTACIONOTCONFIGDOC_TPE");
            PrestacionOTConfigDoc_MPEConfig.HasKey(m => new { m.CODPRESTACIONOTCONFIG });

            EntityTypeConfiguration<TipoPrestacionOT_MPE> TipoPrestacionOT_MPEConfig = modelBuilder.Entity<TipoPrestacionOT_MPE>().ToTable("TIPOPRESTACIONOT_TPE");
            TipoPrestacionOT_MPEConfig.HasKey(m => new { m.CODTIPOPRESTACION });

            // FASE is part of the key, so the same criterion can appear once for each fase under
            // one configuration.
            EntityTypeConfiguration<CriterioDocOT_MPE> CriterioDocOT_MPEConfig = modelBuilder.Entity<CriterioDocOT_MPE>().ToTable("CRITERIODOCOT_TPE");
            CriterioDocOT_MPEConfig.HasKey(m => new { m.CODPRESTACIONOTCONFIG, m.CODCRITERIODOCUMENTO, m.FASE });

            EntityTypeConfiguration<PrestacionDocOT_MPE> PrestacionDocOT_MPEConfig = modelBuilder.Entity<PrestacionDocOT_MPE>().ToTable("PRESTACIONDOCOT_TPE");
            PrestacionDocOT_MPEConfig.HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE });

            // Four-part key (prestación, document type, criterion, FASE). Find needs all four
            // values in this order.
            EntityTypeConfiguration<PresDocOTCriterio_MPE> PresDocOTCriterio_MPEConfig = modelBuilder.Entity<PresDocOTCriterio_MPE>().ToTable("PRESDOCOTCRITERIO_TPE");
            PresDocOTCriterio_MPEConfig.HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE, m.CODCRITERIODOCUMENTO, m.FASE });

            // Docente_MPP shares the single NUMVINCULACION key with Vinculacion_MPP, each on its
            // own table.
            EntityTypeConfiguration<Docente_MPP> docente = modelBuilder.Entity<Docente_MPP>().ToTable("DOCENTE_TPP");
            docente.HasKey(m => new
            {
                m.NUMVINCULACION
            });

            // Three-part key (CODPRESTACION, CODRESULTADO, CONSECUTIVO). The two mappings for
            // PRESECONOMICACONSIDE_TPE and PRESECONOMICARESOLUTIVA_TPE below use the same shape.
            EntityTypeConfiguration<PrestacionEconomicaMotivo_MPE> PrestacionEconomicaMotivo_MPEConfig = modelBuilder.Entity<PrestacionEconomicaMotivo_MPE>().ToTable("PRESECONOMICAMOTIVO_TPE");
            PrestacionEconomicaMotivo_MPEConfig.HasKey(m => new { m.CODPRESTACION, m.CODRESULTADO, m.CONSECUTIVO });

            EntityTypeConfiguration<PrestacionEstadoTramite_MPP> PrestacionEstadoTramite_MPPConfig = modelBuilder.Entity<PrestacionEstadoTramite_MPP>().ToTable("PRESTACIONESTADOTRAMITE_TPP");
            PrestacionEstadoTramite_MPPConfig.HasKey(m => new { m.CODPRESTACIONESTADOTRAMITE });

            EntityTypeConfiguration<PrestacionDescuento_MPE> PrestacionDescuento_MPEConfig = modelBuilder.Entity<PrestacionDescuento_MPE>().ToTable("PRESTACIONDESCUENTO_TPE");
            PrestacionDescuento_MPEConfig.HasKey(m => new { m.CODPRESTACIONECONOMICA });
            // Precision 15 with scale 5 leaves ten integer digits, a maximum of
            // 9,999,999,999.99999, for this property and the next. Without these lines, EF6 would
            // use decimal(18,2).
            modelBuilder.Entity<PrestacionDescuento_MPE>().Property(m => m.PARTEFNA).HasPrecision(15, 5);
            modelBuilder.Entity<PrestacionDescuento_MPE>().Property(m => m.PARTEFOMAG).HasPrecision(15, 5);

            EntityTypeConfiguration<EmbargoSubTipo_MFM> EmbargoSubTipoConfig = modelBuilder.Entity<EmbargoSubTipo_MFM>().ToTable("EMBARGOSUBTIPO_TFM");
            EmbargoSubTipoConfig.HasKey(m => new { m.CODEMBARGOSUBTIPO });

            EntityTypeConfiguration<LiquidacionFactorMensaje_MPE> LiquidacionFactorMensaje_MPEConfig = modelBuilder.Entity<LiquidacionFactorMensaje_MPE>().ToTable("LIQUIDACIONFACTORMENSAJE_TPE");
            LiquidacionFactorMensaje_MPEConfig.HasKey(m => new { m.CODPRESTACIONECONOMICA, m.CONSECUTIVO });

            // The fully qualified name ties this mapping to the Empresa_MPP class in
            // EvbeLio.CL.Modelo.
            EntityTypeConfiguration<EvbeLio.CL.Modelo.Empresa_MPP> Empresa_MPPConfig = modelBuilder.Entity<EvbeLio.CL.Modelo.Empresa_MPP>().ToTable("EMPRESA_TPP");
            Empresa_MPPConfig.HasKey(m => new { m.CODEMPRESA });

            EntityTypeConfiguration<PresOTAsignacionDet_MPE> PresOTAsignacionDet_MPEConfig = modelBuilder.Entity<PresOTAsignacionDet_MPE>().ToTable("PRESOTASIGNACIONDET_TPE");
            PresOTAsignacionDet_MPEConfig.HasKey(m => new { m.CODPRESTACION, m.CODASIGNACION });

            // EmbargoAplica_MFM is keyed by CODEMBARGO alone, the same value that keys
            // Embargo_MFM, so each embargo has at most one row here.
            EntityTypeConfiguration<EmbargoAplica_MFM> EmbargoAplicaConfig = modelBuilder.Entity<EmbargoAplica_MFM>().ToTable("EMBARGOAPLICA_TFM");
            EmbargoAplicaConfig.HasKey(m => new { m.CODEMBARGO });
            
            // The table name here does not follow the class name. The key allows one row per
            // prestación and CODNOVPERIODICA.
            EntityTypeConfiguration<PrestacionDescuentoGALBEDEX_MPE> PrestacionDescuentoGALBEDEX_MPEConfig = modelBuilder.Entity<PrestacionDescuentoGALBEDEX_MPE>().ToTable("PRESTACIONDESCUENTOFOMAG_TPE");
            PrestacionDescuentoGALBEDEX_MPEConfig.HasKey(m => new { m.CODPRESTACIONECONOMICA, m.CODNOVPERIODICA });
            // VALORINICIAL and VALOR both get (18,6), the same precision as VALOR in
            // NovPeriodica_MFM, so values copied between them keep all six decimals.
            modelBuilder.Entity<PrestacionDescuentoGALBEDEX_MPE>().Property(m => m.VALORINICIAL).HasPrecision(18, 6);
            modelBuilder.Entity<PrestacionDescuentoGALBEDEX_MPE>().Property(m => m.VALOR).HasPrecision(18, 6);

            EntityTypeConfiguration<PrestacionEconomicaError_MPE> PrestacionEconomicaError_MPEConfig = modelBuilder.Entity<PrestacionEconomicaError_MPE>().ToTable("PRESTACIONECONOMICAERROR_TPE");
            PrestacionEconomicaError_MPEConfig.HasKey(m => new { m.CODPRESTACIONECONOMICA, m.CONSECUTIVO });

            EntityTypeConfiguration<PresEconomicaConside_MPE> PresEconomicaConside_MPEConfig = modelBuilder.Entity<PresEconomicaConside_MPE>().ToTable("PRESECONOMICACONSIDE_TPE");
            PresEconomicaConside_MPEConfig.HasKey(m => new { m.CODPRESTACION, m.CODRESULTADO, m.CONSECUTIVO });

            EntityTypeConfiguration<PresEconomicaResolutiva_MPE> PresEconomicaResolutiva_MPEConfig = modelBuilder.Entity<PresEconomicaResolutiva_MPE>().ToTable("PRESECONOMICARESOLUTIVA_TPE");
            PresEconomicaResolutiva_MPEConfig.HasKey(m => new { m.CODPRESTACION, m.CODRESULTADO, m.CONSECUTIVO });

            // One certification row per prestación, while the process rows mapped next can be many
            // per prestación, numbered by CONSECUTIVO.
            EntityTypeConfiguration<CertificacionCesantias_MPE> CertificacionCesantias_MPEConfig = modelBuilder.Entity<CertificacionCesantias_MPE>().ToTable("CERTIFICACIONCESANTIAS_TPE");
            CertificacionCesantias_MPEConfig.HasKey(m => new { m.CODPRESTACIONECONOMICA });

            EntityTypeConfiguration<CertificacionCesProceso_MPE> CertificacionCesProceso_MPEConfig = modelBuilder.Entity<CertificacionCesProceso_MPE>().ToTable("CERTIFICACIONCESPROCESO_TPE");
            CertificacionCesProceso_MPEConfig.HasKey(m => new { m.CODPRESTACIONECONOMICA, m.CONSECUTIVO });

            EntityTypeConfiguration<CertificacionCesMotivo_MPE> CertificacionCesMotivo_MPEConfig = modelBuilder.Entity<CertificacionCesMotivo_MPE>().ToTable("CERTIFICACIONCESMOTIVO_TPE");
            CertificacionCesMotivo_MPEConfig.HasKey(m => new { m.CODCERTIFICACIONCESMOTIVO });

            EntityTypeConfiguration<CertificacionCesEstado_MPE> CertificacionCesEstado_MPEConfig = modelBuilder.Entity<CertificacionCesEstado_MPE>().ToTable("CERTIFICACIONCESESTADO_TPE");
            CertificacionCesEstado_MPEConfig.HasKey(m => new { m.CODCERTIFICACIONCESESTADO });

            EntityTypeConfiguration<CertificacionCesPaso_MPE> CertificacionCesPaso_MPEConfig = modelBuilder.Entity<CertificacionCesPaso_MPE>().ToTable("CERTIFICACIONCESPASO_TPE");
            CertificacionCesPaso_MPEConfig.HasKey(m => new { m.CODCERTIFICACIONCESPASO });

            // Two-part key: one row per CODPRESTACION and CODPENSIONASIGNACION.
            EntityTypeConfiguration<PensionAsignacionDet_MPE> PensionAsignacionDet_MPEConfig = modelBuilder.Entity<PensionAsignacionDet_MPE>().ToTable("PENSIONASIGNACIONDET_TPE");
            PensionAsignacionDet_MPEConfig.HasKey(m => new { m.CODPRESTACION, m.CODPENSIONASIGNACION });

            // Empleado_MPP is mapped to EMPLEADO_TPP, separate from the aliased Empleado class
            // mapped to VALIDACIONEMPLEADO_VIPE earlier.
            EntityTypeConfiguration<Empleado_MPP> Empleado_MPPConfig = modelBuilder.Entity<Empleado_MPP>().ToTable("EMPLEADO_TPP");
            Empleado_MPPConfig.HasKey(m => new
            {
                m.CODEMPLEADO
            });

            // The base context's configuration runs last, after every mapping in this method. If
            // it configures any of these entities, its settings are applied after the ones here,
            // so moving this call changes which settings are applied last.
            base.OnModelCreating(modelBuilder);
        }
    }
}
