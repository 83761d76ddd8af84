/*
 * Declares the Entity Framework Core context that gives calling code one typed DbSet per mapped
 * model type, drawn from several model namespaces, so queries and saves over all of them share one
 * change tracker per context instance. Both constructors hand everything to DbContextoBase: one
 * takes injected DbContextOptions plus AuditoriaInfo_M, the other a Motor value and a connection
 * string, and neither body does any work of its own. EF Core fills every DbSet property when the
 * context is constructed, so callers use them directly without assigning them. Under EF Core's
 * default convention each set's table name follows the property name rather than the type name,
 * which matters wherever the two differ.
 */
using FendaNo.Modelo.AH;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using Microsoft.EntityFrameworkCore;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.Particular.FM;
using FendaNo.Modelo.Particular.PE;
using FendaNo.Modelo.PP;
using Ciudad_MH = FendaNo.Modelo.PE.Ciudad_MH;
using Departamento_MH = FendaNo.Modelo.PE.Departamento_MH;

namespace FendaNo.BD.Contexto
{
    public partial class PEContexto : DbContextoBase
    {

        /// <summary>
        /// Takes the generic options type so it can be resolved from a dependency-injection
        /// container registered for PEContexto. The auditoriaInfo argument is passed straight to
        /// DbContextoBase, which decides what to do with it, so a null value reaches the base
        /// unchanged.
        /// </summary>
        public PEContexto(DbContextOptions<PEContexto> options, AuditoriaInfo_M auditoriaInfo) : base(options, auditoriaInfo)
        {

        }
        /// <summary>
        /// Builds the context without injected options, for callers that only have the Motor value
        /// and a connection string. Choosing and configuring the provider from them is left
        /// entirely to DbContextoBase.
        /// </summary>
        public PEContexto(Motor motor, string cadenaConexion) : base(motor, cadenaConexion)
        { }

        /// <summary>
        /// Each DbSet below is the query root and the add and remove entry point for its type.
        /// Entities read through it are tracked by this context instance by default, and changes
        /// are written only when SaveChanges is called on that same instance.
        /// PrestacionEconomica_MFM here and PrestacionEconomica_MPE on the next line are different
        /// types from different namespaces, so code must pick the set that matches the type it
        /// holds.
        /// </summary>
        public DbSet<PrestacionEconomica_MFM> PrestacionEconomica_MFM { get; set; }
        public DbSet<PrestacionEconomica_MPE> PrestacionEconomica_MPE { get; set; }
        public DbSet<Empleado_MPE> Empleado_MPE { get; set; }
        public DbSet<SituacionLaboral_MPE> SituacionLaboral_MPE { get; set; }
        public DbSet<Clasificacion_MPE> Clasificacion_MPE { get; set; }
        public DbSet<TipoPrestacion_MPE> TipoPrestacion_MPE { get; set; }
        public DbSet<EstadoPrestacion_MPE> EstadoPrestacion_MPE { get; set; }
        public DbSet<Conexion_MH> Conexion_MH { get; set; }
        public DbSet<Entidad_MH> Entidad_MH { get; set; }
        /// <summary>
        /// The suffix of each type name (_MPE, _MPP, _MTH and so on) is what separates same-stem
        /// types such as the three TipoDocumento types. Choose a set by its full type name, not by
        /// its stem.
        /// </summary>
        public DbSet<TipoDocumento_MPE> TipoDocumento_MPE { get; set; }
        public DbSet<TipoDocumento_MPP> TipoDocumento_MPP { get; set; }
        public DbSet<CuentaTipo_MPP> CuentaTipo_MPP { get; set; }
        public DbSet<RespuestaPrestacion_MPE> RespuestaPrestacion_MPE { get; set; }
        public DbSet<ResultadoPrestacion_MPE> ResultadoPrestacion_MPE { get; set; }
        public DbSet<ActoAdministrativo_MH> ActoAdministrativo_MH { get; set; }
        public DbSet<TipoTramite_MPE> TipoTramite_MPE { get; set; }
        public DbSet<TipoSolicitante_MPE> TipoSolicitante_MPE { get; set; }
        public DbSet<Familiar_MVPP> Familiar_MVPP { get; set; }
        public DbSet<Parentesco_MPP> Parentesco_MPP { get; set; }
        public DbSet<Sexo_MPP> Sexo_MPP { get; set; }
        public DbSet<EstadoCivil_MPP> EstadoCivil_MPP { get; set; }
        public DbSet<GrupoSanguineo_MPP> GrupoSanguineo_MPP { get; set; }
        public DbSet<TipoDiscapacidad_MPP> TipoDiscapacidad_MPP { get; set; }
        public DbSet<GradoDiscapacidad_MPP> GradoDiscapacidad_MPP { get; set; }
        public DbSet<PagoCesantia_MCL> PagoCesantia_MCL { get; set; }
        /// <summary>
        /// From here on several properties are named differently from their types, such as
        /// TIPO_GENERICA_DATO for TipoGenericaDato_MPE, PERSONA and AS_CAUSAL_EVENTO. Queries must
        /// use the property name, and under the default convention that name, not the type name,
        /// also becomes the table name.
        /// </summary>
        public DbSet<TipoGenericaDato_MPE> TIPO_GENERICA_DATO { get; set; }
        public DbSet<Persona_MPE> PERSONA { get; set; }
        /// <summary>
        /// Vw_CronogramaTraslado_M holds CronogramaItemTraslado_M items. Under default conventions,
        /// renaming such a property changes the database object it maps to, so treat these names as
        /// part of the database contract.
        /// </summary>
        public DbSet<CronogramaItemTraslado_M> Vw_CronogramaTraslado_M { get; set; }
        public DbSet<CuentasxPagarDependencias_MPE> CuentasxPagarDependencias { get; set; }
        public DbSet<EntidadDetalle_MPE> EntidadDetalle { get; set; }
        public DbSet<CausalEvento_MPE> AS_CAUSAL_EVENTO { get; set; }
        /// <summary>
        /// EntidadDetalle_Vewi and EntidadDetalle above hold two distinct types, EntidadDetalle_VPE
        /// and EntidadDetalle_MPE, so the similar names cannot be swapped in queries. The property
        /// keeps its spelling for the same mapping reason.
        /// </summary>
        public DbSet<EntidadDetalle_VPE> EntidadDetalle_Vewi { get; set; }
        public DbSet<EstadoPagoCesantia_MCL> EstadoPagoCesantia_MCL { get; set; }
        public DbSet<TipoValorCesantia_MCL> TipoValorCesantia_MCL { get; set; }
        public DbSet<TipoFuncionario_MPE> TipoFuncionario_MPE { get; set; }
        public DbSet<PrestacionInformacion_MPE> PrestacionInformacion_MPE { get; set; }
        public DbSet<PrestacionEconomicaExt_MPE> PrestacionEconomicaExt_MPE { get; set; }
        public DbSet<PagoCesantiaExt_MCL> PagoCesantiaExt_MCL { get; set; }
        public DbSet<FNA_MCL> FNA_MCL { get; set; }
        /// <summary>
        /// Ciudad_MH and Departamento_MH resolve through the aliases at the top of the file to the
        /// FendaNo.Modelo.PE types. A using alias takes precedence over types brought in by
        /// using-namespace directives, so removing the aliases could make these references
        /// ambiguous or bind them to another type.
        /// </summary>
        public DbSet<Ciudad_MH> Ciudad_MH { get; set; }
        public DbSet<Departamento_MH> Departamento_MH { get; set; }
        public DbSet<EstadoTramite_MPE> EstadoTramite_MPE { get; set; }
        public DbSet<MotivoDesistimiento_MPE> MotivoDesistimiento_MPE { get; set; }
        public DbSet<RespuestaPrestacionExt_MPE> RespuestaPrestacionExt_MPE { get; set; }
        public DbSet<VinculacionEstado_MPP> VinculacionEstado_MPP { get; set; }
        public DbSet<NivelContratacion_MPP> NivelContratacion_MPP { get; set; }
        public DbSet<TipoPrestacionAuxilio_MPE> TipoPrestacionAuxilio_MPE { get; set; }
        public DbSet<TipoTramiteAuxilio_MPE> TipoTramiteAuxilio_MPE { get; set; }
        public DbSet<EstadoPrestacionAuxilio_MPE> EstadoPrestacionAuxilio_MPE { get; set; }
        public DbSet<Auxilio_MPE> Auxilio_MPE { get; set; }
        public DbSet<Prestacion_MPE> Prestacion_MPE { get; set; }
        public DbSet<PrestacionInfo_MPE> PrestacionInfo_MPE { get; set; }
        public DbSet<AuxilioApoderado_MPE> AuxilioApoderado_MPE { get; set; }
        public DbSet<AuxilioSolicitanteExterno_MPE> AuxilioSolicitanteExterno_MPE { get; set; }
        public DbSet<AuxilioBeneficiario_MPE> AuxilioBeneficiario_MPE { get; set; }
        public DbSet<PrestacionDocAuxilio_MPE> PrestacionDocAuxilio_MPE { get; set; }
        public DbSet<TdocumentoXTauxilio_MPE> TdocumentoXTauxilio_MPE { get; set; }
        public DbSet<CriterioDocAuxilio_MPE> CriterioDocAuxilio_MPE { get; set; }
        public DbSet<CriterioDocumento_MPE> CriterioDocumento_MPE { get; set; }
        public DbSet<PresDocAuxCriterio_MPE> PresDocAuxCriterio_MPE { get; set; }
        public DbSet<TipoDocumentoPre_MPE> TipoDocumentoPre_MPE { get; set; }
        public DbSet<PrestacionPensionGalbedex_VPE> PrestacionPensionGalbedex_VPE { get; set; }
        public DbSet<ProcesoPrestacionPension_MPE> ProcesoPrestacionPension_MPE { get; set; }
        public DbSet<PrestacionPension_MPE> PrestacionPension_MPE { get; set; }
        public DbSet<PrestacionReverso_MPE> PrestacionReverso_MPE { get; set; }
        public DbSet<ReversarNomina_MPP> ReversarNomina_MPP { get; set; }
        public DbSet<ReversarNominaDoc_MPP> ReversarNominaDoc_MPP { get; set; }
        public DbSet<PensionRepresenLegal_MPE> PensionRepresenLegal_MPE { get; set; }
        public DbSet<TipoPension_MPE> TipoPension_MPE { get; set; }
        public DbSet<VinculacionTipo_MPP> VinculacionTipo_MPP { get; set; }
        public DbSet<DependenciaGobiernaXTipo> DependenciaGobiernaXTipo { get; set; }
        public DbSet<Dependencia_MPE> Dependencia_MPE { get; set; }
        public DbSet<PensionFondoPrivado_MPE> PensionFondoPrivado_MPE { get; set; }
        public DbSet<FondoPrivado_MPE> FondoPrivado_MPE { get; set; }
        /// <summary>
        /// These pension document sets mirror the Auxilio ones above (TdocumentoXTauxilio_MPE,
        /// PrestacionDocAuxilio_MPE, CriterioDocAuxilio_MPE, PresDocAuxCriterio_MPE). Note the
        /// differing capitalisation of TdocumentoXTauxilio versus TDocumentoXTPension, since C#
        /// names are case-sensitive.
        /// </summary>
        public DbSet<TDocumentoXTPension_MPE> TDocumentoXTPension_MPE { get; set; }
        public DbSet<PrestacionDocPension_MPE> PrestacionDocPension_MPE { get; set; }
        public DbSet<CriterioDocPension_MPE> CriterioDocPension_MPE { get; set; }
        public DbSet<PresDocPenCriterio_MPE> PresDocPenCriterio_MPE { get; set; }
        public DbSet<CiudadColombia_VPP> CiudadColombia_VPP { get; set; }
        public DbSet<HistoriaLabConsolidada_MPP> HistoriaLabConsolidada_MPP { get; set; }
        public DbSet<EstadoHistoriaLab_MPP> EstadoHistoriaLab_MPP { get; set; }
        public DbSet<PrestacionLiquidacionDet_MPE> PrestacionLiquidacionDet_MPE { get; set; }
        public DbSet<PrestacionFactor_MPE> PrestacionFactor_MPE { get; set; }
        public DbSet<LogProcesoPension_MPE> LogProcesoPension_MPE { get; set; }
        public DbSet<LogProcesoAuxilio_MPE> LogProcesoAuxilio_MPE { get; set; }
        public DbSet<LogProcesoOT_MPE> LogProcesoOT_MPE { get; set; }
        public DbSet<PrestacionObs_MPE> PrestacionObs_MPE { get; set; }
        public DbSet<ProcesoPrestacionAuxilio_MPE> ProcesoPrestacionAuxilio_MPE { get; set; }
        public DbSet<AuxilioAsignacionDet_MPE> AuxilioAsignacionDet_MPE { get; set; }
        public DbSet<PensionAsignacionDet_MPE> PensionAsignacionDet_MPE { get; set; }
        public DbSet<PrestacionTiempoAuxilio_MVPE> PrestacionTiempoAuxilio_MVPE { get; set; }
        public DbSet<CausaFallecimientoAuxilio_MPE> CausaFallecimientoAuxilio_MPE { get; set; }
        public DbSet<PrestacionDocObs_MPE> PrestacionDocObs_MPE { get; set; }
        public DbSet<AuxilioActo_MPE> AuxilioActo_MPE { get; set; }
        public DbSet<PensionActo_MPE> PensionActo_MPE { get; set; }
        public DbSet<AuxilioActoDet_MPE> AuxilioActoDet_MPE { get; set; }
        public DbSet<PensionActoDet_MPE> PensionActoDet_MPE { get; set; }
        /// <summary>
        /// AliasNumeroDet_MFM here and AliasNumeroDet_MH further down are separate types, each with
        /// its own set, so an entity of one cannot be added through the other.
        /// </summary>
        public DbSet<AliasNumeroDet_MFM> AliasNumeroDet_MFM { get; set; }
        public DbSet<PensionBeneficiario_MPE> PensionBeneficiario_MPE { get; set; }
        public DbSet<HistoriaSalarialAuxilio_MPE> HistoriaSalarialAuxilio_MPE { get; set; }
        public DbSet<HistoriaSalConsolidada_MPP> HistoriaSalConsolidada_MPP { get; set; }
        public DbSet<EstadoHistoriaSal_MPP> EstadoHistoriaSal_MPP { get; set; }
        public DbSet<AfiliacionFondo_MFM> AfiliacionFondo_MFM { get; set; }
        public DbSet<PrestacionResultado_MPE> PrestacionResultado_MPE { get; set; }
        public DbSet<AuxilioRespuesta_MPE> AuxilioRespuesta_MPE { get; set; }
        public DbSet<AuxilioResultado_MPE> AuxilioResultado_MPE { get; set; }
        public DbSet<PensionSustitucion_MPE> PensionSustitucion_MPE { get; set; }
        public DbSet<EstadoCertificacion_MPP> EstadoCertificacion_MPP { get; set; }
        public DbSet<MotivoCertificacion_MPP> MotivoCertificacion_MPP { get; set; }
        public DbSet<ActoNotifAuxilio_MPE> ActoNotifAuxilio_MPE { get; set; }
        public DbSet<ActoNotifPension_MPE> ActoNotifPension_MPE { get; set; }
        public DbSet<ActoNotifEstado_MPE> ActoNotifEstado_MPE { get; set; }
        public DbSet<EstadoPrestacionPension_MPE> EstadoPrestacionPension_MPE { get; set; }
        public DbSet<MotivoInvalidez_MPE> MotivoInvalidez_MPE { get; set; }
        public DbSet<LiquidacionFactorDetalle_MPE> LiquidacionFactorDetalle_MPE { get; set; }
        public DbSet<Factor_MPE> Factor_MPE { get; set; }
        public DbSet<AliasNumeroDet_MH> AliasNumeroDet_MH { get; set; }
        public DbSet<PensionRespuesta_MPE> PensionRespuesta_MPE { get; set; }
        public DbSet<TipoPrestacionLiq_MPE> TipoPrestacionLiq_MPE { get; set; }
        public DbSet<TasaDTF_MPE> TasaDTF_MPE { get; set; }
        public DbSet<TasaBancaria_MPE> TasaBancaria_MPE { get; set; }
        public DbSet<TablaAjuste_MPE> TablaAjuste_MPE { get; set; }
        public DbSet<TablaAjusteDet_MPE> TablaAjusteDet_MPE { get; set; }
        public DbSet<NumeroParametro_MPE> NumeroParametro_MPE { get; set; }
        public DbSet<FNADet_MCL> FNADet_MCL { get; set; }
        public DbSet<AreaEscalamiento_MTH> AreaEscalamiento_MTH { get; set; }
        public DbSet<Escalamiento_MTH> Escalamiento_MTH { get; set; }
        public DbSet<EstadoEscalamiento_MTH> EstadoEscalamiento_MTH { get; set; }
        public DbSet<ModuloEscalamiento_MTH> ModuloEscalamiento_MTH { get; set; }
        public DbSet<MotivoEscalamiento_MTH> MotivoEscalamiento_MTH { get; set; }
        public DbSet<OrigenEscalamiento_MTH> OrigenEscalamiento_MTH { get; set; }
        public DbSet<SubAreaEscalamiento_MTH> SubAreaEscalamiento_MTH { get; set; }
        public DbSet<TipoOrigenEscalamiento_MTH> TipoOrigenEscalamiento_MTH { get; set; }
        public DbSet<TipoTramiteEscalamiento_MTH> TipoTramiteEscalamiento_MTH { get; set; }
        public DbSet<TipoEscalamiento_MTH> TipoEscalamiento_MTH { get; set; }
        public DbSet<AreaXAreaEscalar_MTH> AreaXAreaEscalar_MTH { get; set; }
        public DbSet<AreaXSubArea_MTH> AreaXSubArea_MTH { get; set; }
        public DbSet<EscalamientoDocumento_MTH> EscalamientoDocumento_MTH { get; set; }
        public DbSet<TipoDocumento_MTH> TipoDocumento_MTH { get; set; }
        public DbSet<TDocumentoXEscalamiento_MTH> TDocumentoXEscalamiento_MTH { get; set; }
        /// <summary>
        /// EscalamientonDocumento and EscalamientoDocumento_MTH three lines up are different types.
        /// The first has no suffix, so it resolves through whichever imported namespace declares
        /// it.
        /// </summary>
        public DbSet<EscalamientonDocumento> EscalamientonDocumento { get; set; }
        /// <summary>
        /// The property is named EscalamientoAsignacion_MTH but holds EscalamientoAsignacion_MH, so
        /// a search by either name alone will miss the other.
        /// </summary>
        public DbSet<EscalamientoAsignacion_MH> EscalamientoAsignacion_MTH { get; set; }
        public DbSet<ModeloPrestacion_MPE> ModeloPrestacion_MPE { get; set; }
        /// <summary>
        /// The conciliation sets from here on and the Fallo sets at the end follow the same shape.
        /// Each group has a document-type link set, a process-step set, a step-state set, a process
        /// set, a document set, a state set and a main record set, in that order.
        /// </summary>
        public DbSet<TDocumentoXConciliacion_MPE> TDocumentoXConciliacion_MPE { get; set; }
        public DbSet<ProcesoPasoConciliacion_MPE> ProcesoPasoConciliacion_MPE { get; set; }
        public DbSet<EstadoPasoConciliacion_MPE> EstadoPasoConciliacion_MPE { get; set; }
        public DbSet<ProcesoConciliacion_MPE> ProcesoConciliacion_MPE { get; set; }
        public DbSet<ConciliacionDocumento_MPE> ConciliacionDocumento_MPE { get; set; }
        public DbSet<EstadoConciliacion_MPE> EstadoConciliacion_MPE { get; set; }
        public DbSet<Conciliacion_MPE> Conciliacion_MPE { get; set; }
        public DbSet<CampoArchivoLegis_MPE> CampoArchivoLegis_MPE { get; set; }
        public DbSet<ConciliacionAsig_MPE> ConciliacionAsig_MPE { get; set; }
        public DbSet<ConciliacionAsigDet_MPE> ConciliacionAsigDet_MPE { get; set; }
        public DbSet<FiltroConciliacion_VPE> FiltroConciliacion_VPE { get; set; }
        public DbSet<CriterioDocConciliacion_MPE> CriterioDocConciliacion_MPE { get; set; }
        public DbSet<ConciliacionDocCriterio_MPE> ConciliacionDocCriterio_MPE { get; set; }
        public DbSet<TipoCasoXModelo_MPE> TipoCasoXModelo_MPE { get; set; }
        public DbSet<ConciliacionDocumentoObs_MPE> ConciliacionDocumentoObs_MPE { get; set; }
        public DbSet<LogProcesoConciliacion_MPE> LogProcesoConciliacion_MPE { get; set; }
        /// <summary>
        /// The Fallo group mirrors the first seven conciliation sets one for one. It has no
        /// counterparts to ConciliacionAsig_MPE, CriterioDocConciliacion_MPE,
        /// ConciliacionDocumentoObs_MPE or LogProcesoConciliacion_MPE, so code modelled on the
        /// conciliation flow must not expect those here.
        /// </summary>
        public DbSet<TDocumentoXFallo_MPE> TDocumentoXFallo_MPE { get; set; }
        public DbSet<ProcesoPasoFallo_MPE> ProcesoPasoFallo_MPE { get; set; }
        public DbSet<EstadoPasoFallo_MPE> EstadoPasoFallo_MPE { get; set; }
        public DbSet<ProcesoFallo_MPE> ProcesoFallo_MPE { get; set; }
        public DbSet<FalloDocumento_MPE> FalloDocumento_MPE { get; set; }
        public DbSet<EstadoFallo_MPE> EstadoFallo_MPE { get; set; }
        /// <summary>
        /// Adding a DbSet property for a new type is enough for EF Core to include that type in
        /// this context's model by convention. Removing one drops the type unless another mapped
        /// type still reaches it through a navigation.
        /// </summary>
        public DbSet<Fallo_MPE> Fallo_MPE { get; set; }
    }
}
