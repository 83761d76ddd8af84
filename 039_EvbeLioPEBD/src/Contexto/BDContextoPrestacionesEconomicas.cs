/*
 * Exposes a set of entity types as an Entity Framework 6 DbContext over a database connection
 * supplied through the base class. The constructor hands the engine object to HGContextoBase and
 * turns off database initialization, so the context only reads and writes an existing schema. Each
 * DbSet property registers one entity type with the model and gives callers a queryable,
 * change-tracked collection for it; SaveChanges on the shared context writes pending changes
 * across all of them together. The using aliases fix which of several same-named model types each
 * set binds to.
 */
using EvbeLio.HG.Modelo;
using EVROLIN.HG.BD.Contexto;
using EvbeLio.PE.Modelo;
using System.Data.Entity;
using EvbeLio.FM.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.CL.Modelo;
using CuentaTipo_MPE = FendaNo.Modelo.PE.TO.CuentaTipo_MPE_TO;
using EstadoPaso_MPE = FendaNo.Modelo.PE.TO.EstadoPaso_MPE_TO;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Particular.PE;
using FendaNo.Modelo.Pensionado;
using Inconsistencia_MPE = FendaNo.Modelo.PE.TO.Inconsistencia_MPE_TO;
using PrestacionDocumentoFallo_MPE = FendaNo.Modelo.PE.TO.PrestacionDocumentoFallo_MPE_TO;
using PrestacionDocumentoObs_MPE = FendaNo.Modelo.PE.TO.PrestacionDocumentoObs_MPE_TO;
using PrestacionFallo_MPE = FendaNo.Modelo.PE.TO.PrestacionFallo_MPE_TO;
using PrestacionRecurso_MPE = FendaNo.Modelo.PE.TO.PrestacionRecurso_MPE_TO;
using ProcesoActo_MPE = FendaNo.Modelo.PE.TO.ProcesoActo_MPE_TO;
using Reporte_MPE = FendaNo.Modelo.PE.TO.Reporte_MPE_TO;
using TipoFallo_MPE = FendaNo.Modelo.PE.TO.TipoFallo_MPE_TO;
using UsuarioExterno_MPE = FendaNo.Modelo.PE.TO.UsuarioExterno_MPE_TO;
using Afiliado_MFM = EvbeLio.FM.Modelo.Afiliado_MFM;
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
using InformacionBancaria_MPP = EvbeLio.FM.Modelo.InformacionBancaria_MPP;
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
using HistoriaLaboral_MPE = FendaNo.Modelo.PE.TO.HistoriaLaboral_MPE_TO;

namespace EvbeLio.PE.BD.Contexto
{
    public partial class BDContextoPrestacionesEconomicas :  HGContextoBase
    {
        /// <summary>
        /// The engine object is passed straight to HGContextoBase, which is where the connection
        /// comes from; this constructor adds only the initializer setting.
        /// </summary>
        public BDContextoPrestacionesEconomicas(EVROLIN.HG.BD.Motor motor) : base(motor)
        {
            // A null initializer stops Entity Framework 6 from creating, dropping or checking the
            // database against the model when the context is first used, so the schema must
            // already match these entity types. SetInitializer is static and keyed by context
            // type, so the setting holds for every instance in the application domain, and calling
            // it again on each construction leaves it the same.
            Database.SetInitializer<BDContextoPrestacionesEconomicas>(null);
        }
        /// <summary>
        /// Each DbSet property below adds its entity type to the model built for this context; a
        /// type left off the list is only mapped if it is reachable through navigation properties
        /// of a listed type.
        /// </summary>
        public DbSet<TipoPrestacion_MPE> TipoPrestacion_MPE { get; set; }
        public DbSet<PrestacionEconomica_MPE> PrestacionEconomica_MPE { get; set; }
        public DbSet<PrestacionInformacion_MPE> PrestacionInformacion_MPE { get; set; }
        public DbSet<ProcesoPrestacion_MPE> ProcesoPrestacion_MPE { get; set; }
        public DbSet<ProcesoPaso_MPE> ProcesoPaso_MPE { get; set; }
        /// <summary>
        /// Empleado is the EvbeLio.PP.Modelo class via its alias, a different CLR type from
        /// Empleado_MPP at the end of the list, so the two sets are tracked and queried separately.
        /// </summary>
        public DbSet<Empleado> Empleado { get; set; }
        public DbSet<CuentaTipo_MPE> CuentaTipo_MPE { get; set; }
        public DbSet<Banco_MPE> Banco_MPE { get; set; }
        public DbSet<Ciudad_MPE> Ciudad_MPE { get; set; }
        public DbSet<TipoTramite_MPE> TipoTramite_MPE { get; set; }
        /// <summary>
        /// The property name ends in _MPE but the entity type is InformacionBancaria_MPP from
        /// EvbeLio.FM.Modelo; Entity Framework 6 takes the table from the entity type or its
        /// mapping, not from this property name, so renaming the property does not change the
        /// table.
        /// </summary>
        public DbSet<InformacionBancaria_MPP> InformacionBancaria_MPE { get; set; }
        public DbSet<SituacionLaboral_MPE> SituacionLaboral_MPE { get; set; }
        public DbSet<SituacionLaboralDoc_MPE> SituacionLaboralDoc_MPE { get; set; }
        public DbSet<HistoriaLaboral_MPE> HistoriaLaboral_MPE { get; set; }
        /// <summary>
        /// Conexion_MH and Entidad_MH come from the aliased HG and PP model namespaces, so this
        /// context can also query and save those entities alongside its own.
        /// </summary>
        public DbSet<Conexion_MH> Conexion_MH { get; set; }
        public DbSet<Entidad_MH> Entidad_MH { get; set; }
        public DbSet<Inconsistencia_MPE> Inconsistencia_MPE { get; set; }
        public DbSet<PrestacionDocumento_MPE> PrestacionDocumento_MPE { get; set; }
        public DbSet<PrestacionDocumentoFallo_MPE> PrestacionDocumentoFallo_MPE { get; set; }
        public DbSet<PrestacionDocumentoObs_MPE> PrestacionDocumentoObs_MPE { get; set; }
        public DbSet<DescuentoPrestacion_MPE> DescuentoPrestacion_MPE { get; set; }
        public DbSet<InformacionBancariaSolicitud_MPE> InformacionBancariaSolicitud_MPE { get; set; }
        public DbSet<InformacionVivienda_MPE> InformacionVivienda_MPE { get; set; }
        /// <summary>
        /// BeneficiarioEducacion has no alias and no suffix, so it binds to whichever imported
        /// namespace declares that name; adding a same-named type to another imported namespace
        /// would make this line ambiguous.
        /// </summary>
        public DbSet<BeneficiarioEducacion> BeneficiarioEducacion { get; set; }
        public DbSet<ProcesoAccion_MPE> ProcesoAccion_MPE { get; set; }
        public DbSet<HistoriaSalarial_MPE> HistoriaSalarial_MPE { get; set; }
        public DbSet<InfoBancariaTercero_MPE> InfoBancariaTercero_MPE { get; set; }
        public DbSet<PrestacionActo_MPE> PrestacionActo_MPE { get; set; }
        public DbSet<EstadoActo_MPE> EstadoActo_MPE { get; set; }
        public DbSet<PrestacionRecurso_MPE> PrestacionRecurso_MPE { get; set; }
        public DbSet<PrestacionObservacion_MPE> PrestacionObservacion_MPE { get; set; }
        public DbSet<PrestacionFallo_MPE> PrestacionFallo_MPE { get; set; }
        public DbSet<TipoSolicitante_MPE> TipoSolicitante_MPE { get; set; }
        public DbSet<TipoFallo_MPE> TipoFallo_MPE { get; set; }
        public DbSet<PrestacionAjuste_MPE> PrestacionAjuste_MPE { get; set; }
        public DbSet<MotivoAjuste_MPE> MotivoAjuste_MPE { get; set; }
        public DbSet<EstadoPrestacion_MPE> EstadoPrestacion_MPE { get; set; }
        /// <summary>
        /// PagoCesantia_MCL and FNA_MCL are aliased to classes in EvbeLio.PP.Modelo and
        /// EvbeLio.CL.Modelo respectively, despite the shared _MCL suffix.
        /// </summary>
        public DbSet<PagoCesantia_MCL> PagoCesantia_MCL { get; set; }
        public DbSet<FNA_MCL> FNA_MCL { get; set; }
        public DbSet<LiquidacionFactorDetalle_MPE> LiquidacionFactorDetalle_MPE { get; set; }
        public DbSet<AliasNumeroDet_MH> AliasNumeroDet_MH { get; set; }
        public DbSet<TiempoServicio_MPE> TiempoServicio_MPE { get; set; }
        public DbSet<TiempoServicioVinculacion_MPE> TiempoServicioVinculacion_MPE { get; set; }
        public DbSet<LiquidacionFactor_MPE> LiquidacionFactor_MPE { get; set; }
        public DbSet<Factor_MPE> Factor_MPE { get; set; }
        public DbSet<RespuestaPrestacion_MPE> RespuestaPrestacion_MPE { get; set; }
        public DbSet<EmpleadoPrestacion_MPE> EmpleadoPrestacion_MPE { get; set; }
        public DbSet<ResultadoPrestacion_MPE> ResultadoPrestacion_MPE { get; set; }
        /// <summary>
        /// The _MFM sets without aliases resolve through the imported FM namespaces, while
        /// Afiliado_MFM and EmbargoSubTipo_MFM are pinned by alias to EvbeLio.FM.Modelo.
        /// </summary>
        public DbSet<NovPeriodica_MFM> NovPeriodica_MFM { get; set; }
        public DbSet<Embargo_MFM> Embargo_MFM { get; set; }
        public DbSet<Afiliado_MFM> Afiliado_MFM { get; set; }
        public DbSet<BeneficiarioRegla_MPE> BeneficiarioRegla_MPE { get; set; }
        public DbSet<Vinculacion_MPP> Vinculacion_MPP { get; set; }
        public DbSet<CausaRetiro_MPP> CausaRetiro_MPP { get; set; }
        public DbSet<Reporte_MPE> Reporte_MPE { get; set; }
        /// <summary>
        /// Both report-parameter sets use the renamed _MH classes from
        /// FendaNo.Modelo.PE.PEParticular set up by the aliases at the top.
        /// </summary>
        public DbSet<ParametroReporte_MPE> ParametroReporte_MPE { get; set; }
        public DbSet<ParametroTipoReporte_MPE> ParametroTipoReporte_MPE { get; set; }
        public DbSet<PasoActo_MPE> PasoActo_MPE { get; set; }
        public DbSet<ProcesoActo_MPE> ProcesoActo_MPE { get; set; }
        public DbSet<RolUsuario_MPE> RolUsuario_MPE { get; set; }
        public DbSet<PeticionArchivo_MPE> PeticionArchivo_MPE { get; set; }
        public DbSet<Peticion_MPE> Peticion_MPE { get; set; }
        public DbSet<CorreoPlantilla_MH> CorreoPlantilla_MH { get; set; }
        public DbSet<PrestacionOtroDocumento_MPE> PrestacionOtroDocumento_MPE { get; set; }
        public DbSet<FirmaDigitalGestionar_MPE> FirmaDigitalGestionar_MPE { get; set; }
        public DbSet<PrestacionAnticipo_MPE> PrestacionAnticipo_MPE { get; set; }
        public DbSet<PrestacionPagoCesantia_MPE> PrestacionPagoCesantia_MPE { get; set; }
        public DbSet<UsuarioExterno_MPE> UsuarioExterno_MPE { get; set; }
        public DbSet<TipoProcesoFallo_MPE> TipoProcesoFallo_MPE { get; set; }
        public DbSet<PrestacionSecuencia_MPE> PrestacionSecuencia_MPE { get; set; }
        public DbSet<PrestacionAsignacion_MPE> PrestacionAsignacion_MPE { get; set; }
        public DbSet<TipoOtroDocumento_MPE> TipoOtroDocumento_MPE { get; set; }
        /// <summary>
        /// EstadoPaso_MPE is the TO class EstadoPaso_MPE_TO through its alias, while
        /// ProcesoPaso_MPE above binds to whatever unaliased type carries that name.
        /// </summary>
        public DbSet<EstadoPaso_MPE> EstadoPaso_MPE { get; set; }
        public DbSet<PrestacionEconomicaEstado_MPE> PrestacionEconomicaEstado_MPE { get; set; }
        public DbSet<PrestacionDocPension_MPE> PrestacionDocPension_MPE { get; set; }
        public DbSet<Prestacion_MPE> Prestacion_MPE { get; set; }
        public DbSet<PrestacionPension_MPE> PrestacionPension_MPE { get; set; }
        public DbSet<TipoDocumentoPre_MPE> TipoDocumentoPre_MPE { get; set; }
        public DbSet<TDocumentoXTPension_MPE> TDocumentoXTPension_MPE { get; set; }
        public DbSet<PrestacionDocObs_MPE> PrestacionDocObs_MPE { get; set; }
        public DbSet<CriterioDocumento_MPE> CriterioDocumento_MPE { get; set; }
        public DbSet<CriterioDocPension_MPE> CriterioDocPension_MPE { get; set; }
        public DbSet<PresDocPenCriterio_MPE> PresDocPenCriterio_MPE { get; set; }
        /// <summary>
        /// PrestacionOT_VPE is aliased to EvbeLio.PE.Modelo and is registered like any other
        /// entity, so the mapping of that class, not this declaration, decides what it reads from.
        /// </summary>
        public DbSet<PrestacionOT_VPE> PrestacionOT_VPE { get; set; }
        public DbSet<PrestacionOTConfigDoc_MPE> PrestacionOTConfigDoc_MPE { get; set; }
        public DbSet<TipoPrestacionOT_MPE> TipoPrestacionOT_MPE { get; set; }
        public DbSet<CriterioDocOT_MPE> CriterioDocOT_MPE { get; set; }
        public DbSet<PrestacionDocOT_MPE> PrestacionDocOT_MPE { get; set; }
        public DbSet<PresDocOTCriterio_MPE> PresDocOTCriterio_MPE { get; set; }
        public DbSet<Docente_MPP> Docente_MPP { get; set; }
        public DbSet<PrestacionEconomicaMotivo_MPE> PrestacionEconomicaMotivo_MPE { get; set; }
        public DbSet<PrestacionEstadoTramite_MPP> PrestacionEstadoTramite_MPP { get; set; }
        public DbSet<PrestacionDescuento_MPE> PrestacionDescuento_MPE { get; set; }
        public DbSet<EmbargoSubTipo_MFM> EmbargoSubTipo_MFM { get; set; }
        public DbSet<LiquidacionFactorMensaje_MPE> LiquidacionFactorMensaje_MPE { get; set; }
        public DbSet<Empresa_MPP> Empresa_MPP { get; set; }
        public DbSet<PresOTAsignacionDet_MPE> PresOTAsignacionDet_MPE { get; set; }
        public DbSet<EmbargoAplica_MFM> EmbargoAplica_MFM { get; set; }
        /// <summary>
        /// PrestacionDescuentoGALBEDEX_MPE is a separate entity type from PrestacionDescuento_MPE,
        /// so rows are tracked and saved through each set on its own.
        /// </summary>
        public DbSet<PrestacionDescuentoGALBEDEX_MPE> PrestacionDescuentoGALBEDEX_MPE { get; set; }
        public DbSet<PrestacionEconomicaError_MPE> PrestacionEconomicaError_MPE { get; set; }
        public DbSet<PresEconomicaConside_MPE> PresEconomicaConside_MPE { get; set; }
        public DbSet<PresEconomicaResolutiva_MPE> PresEconomicaResolutiva_MPE { get; set; }
        public DbSet<CertificacionCesantias_MPE> CertificacionCesantias_MPE { get; set; }
        public DbSet<CertificacionCesProceso_MPE> CertificacionCesProceso_MPE { get; set; }
        public DbSet<CertificacionCesMotivo_MPE> CertificacionCesMotivo_MPE { get; set; }
        public DbSet<CertificacionCesEstado_MPE> CertificacionCesEstado_MPE { get; set; }
        public DbSet<CertificacionCesPaso_MPE> CertificacionCesPaso_MPE { get; set; }
        public DbSet<PensionAsignacionDet_MPE> PensionAsignacionDet_MPE { get; set; }
        /// <summary>
        /// Empleado_MPP has no alias and resolves through the imported namespaces; it is distinct
        /// from the aliased Empleado type registered near the top of the list.
        /// </summary>
        public DbSet<Empleado_MPP> Empleado_MPP { get; set; }
    }
}
