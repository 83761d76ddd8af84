/*
 * Exposes the entity sets of PEContexto as EF Core DbSet<T> properties, one public get/set
 * property per model type, with the types drawn from the imported FendaNo namespaces. Code holding
 * a PEContexto instance reaches each mapped type through these properties. LINQ queries over a
 * DbSet are translated and run against the database only when enumerated. Add, Update or Remove on
 * a set only stage changes, which are written when SaveChanges is called on that same context
 * instance. All sets share the context's change tracker, so entities altered through different
 * sets are saved together in one SaveChanges call.
 */
using Microsoft.EntityFrameworkCore;
using FendaNo.Modelo;
using FendaNo.BD;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.AH;
namespace FendaNo.BD.Contexto
{
    public partial class PEContexto : DbContextoBase
    {

        /// <summary>
        /// EF Core assigns a DbSet instance to each public DbSet property that has a setter when a
        /// DbContext is constructed, so callers can use a property like this one without
        /// initialising it. Declaring the property is also how its entity type is brought into the
        /// model by convention, and every set below follows the same pattern.
        /// </summary>
        public DbSet<FalloAsig_MPE> FalloAsig_MPE { get; set; }

        public DbSet<FalloAsigDet_MPE> FalloAsigDet_MPE { get; set; }

        public DbSet<CriterioDocFallo_MPE> CriterioDocFallo_MPE { get; set; }

        public DbSet<FalloDocCriterio_MPE> FalloDocCriterio_MPE { get; set; }

        public DbSet<FiltroFallo_VPE> FiltroFallo_VPE { get; set; }

        public DbSet<FalloDocumentoObs_MPE> FalloDocumentoObs_MPE { get; set; }

        /// <summary>
        /// CorreoPlantilla_MH has to resolve from one of the imported namespaces. If a type of the
        /// same name existed in two of them, this reference would be ambiguous and the file would
        /// not compile.
        /// </summary>
        public DbSet<CorreoPlantilla_MH> CorreoPlantilla_MH { get; set; }

        public DbSet<LogProcesoFallo_MPE> LogProcesoFallo_MPE { get; set; }

        public DbSet<FalloLiquidacion_MPE> FalloLiquidacion_MPE { get; set; }

        public DbSet<InteresesTipo_TCL> InteresesTipo_TCL { get; set; }

        /// <summary>
        /// The sets from here to TipoOTInstancia_MPE carry OT in their type names. PrestacionOT_VPE
        /// and PrestacionOTFOMAG_VPE are separate types from the _MPE ones, so each is queried and
        /// tracked on its own.
        /// </summary>
        public DbSet<ProcesoPrestacionOT_MPE> ProcesoPrestacionOT_MPE { get; set; }

        public DbSet<PrestacionOTPen_MPE> PrestacionOTPen_MPE { get; set; }

        public DbSet<PrestacionOTCes_MPE> PrestacionOTCes_MPE { get; set; }

        public DbSet<PrestacionOTAux_MPE> PrestacionOTAux_MPE { get; set; }

        public DbSet<PrestacionOTFallo_MPE> PrestacionOTFallo_MPE { get; set; }

        public DbSet<PrestacionOTRepresenta_MPE> PrestacionOTRepresenta_MPE { get; set; }

        public DbSet<PrestacionOTFOMAG_VPE> PrestacionOTFOMAG_VPE { get; set; }

        public DbSet<PrestacionOT_VPE> PrestacionOT_VPE { get; set; }

        public DbSet<PrestacionOTConfigDoc_MPE> PrestacionOTConfigDoc_MPE { get; set; }

        public DbSet<CriterioDocOT_MPE> CriterioDocOT_MPE { get; set; }

        public DbSet<PrestacionDocOT_MPE> PrestacionDocOT_MPE { get; set; }

        public DbSet<PresDocOTCriterio_MPE> PresDocOTCriterio_MPE { get; set; }

        public DbSet<EstadoPrestacionOT_MPE> EstadoPrestacionOT_MPE { get; set; }

        public DbSet<TipoOTXTipoTramite_MPE> TipoOTXTipoTramite_MPE { get; set; }

        public DbSet<TipoTramiteOT_MPE> TipoTramiteOT_MPE { get; set; }

        public DbSet<TipoPrestacionOT_MPE> TipoPrestacionOT_MPE { get; set; }

        public DbSet<PresOTActo_MPE> PresOTActo_MPE { get; set; }

        public DbSet<PresOTActoDet_MPE> PresOTActoDet_MPE { get; set; }

        public DbSet<PresOTAsignacionDet_MPE> PresOTAsignacionDet_MPE { get; set; }

        public DbSet<ActoNotificaPresOT_MPE> ActoNotificaPresOT_MPE { get; set; }

        public DbSet<PrestacionOTBeneficiario_MPE> PrestacionOTBeneficiario_MPE { get; set; }
        
        public DbSet<TipoOTFallo_MPE> TipoOTFallo_MPE { get; set; }

        public DbSet<TipoOTInstancia_MPE> TipoOTInstancia_MPE { get; set; }

        /// <summary>
        /// Proceso_MH sits among the OT and Tutela sets. Its position has no effect, since EF Core
        /// does not depend on the order in which properties are declared.
        /// </summary>
        public DbSet<Proceso_MH> Proceso_MH { get; set; }

        public DbSet<TutelaAsignacion_MPE> TutelaAsignacion_MPE { get; set; }

        public DbSet<EstadoPrestacionTutela_MPE> EstadoPrestacionTutela_MPE { get; set; }

        public DbSet<TipoInstanciaTutela_MPE> TipoInstanciaTutela_MPE { get; set; }

        public DbSet<TipoTerminoTutela_MPE> TipoTerminoTutela_MPE { get; set; }

        /// <summary>
        /// The sets from TutelaAsignacion_MPE to TutelaDocObs_MPE share the Tutela stem, in the
        /// same state, step, process and document-criterion sequence that the Bono and Traslado
        /// blocks repeat below.
        /// </summary>
        public DbSet<PrestacionTutela_MPE> PrestacionTutela_MPE { get; set; }

        public DbSet<PreTutelaDocumento_MPE> PreTutelaDocumento_MPE { get; set; }

        public DbSet<EstadoPasoTutela_MPE> EstadoPasoTutela_MPE { get; set; }

        public DbSet<ProcesoPasoTutela_MPE> ProcesoPasoTutela_MPE { get; set; }

        public DbSet<ProcesoPrestacionTutela_MPE> ProcesoPrestacionTutela_MPE { get; set; }

        public DbSet<JuzgadoTutela_MPE> JuzgadoTutela_MPE { get; set; }                        

        public DbSet<TDocumentoXTutela_MPE> TDocumentoXTutela_MPE { get; set; }

        public DbSet<CriterioDocTutela_MPE> CriterioDocTutela_MPE { get; set; }

        public DbSet<PresDocTutCriterio_MPE> PresDocTutCriterio_MPE { get; set; }

        public DbSet<TutelaAsignacionDet_MPE> TutelaAsignacionDet_MPE { get; set; }

        public DbSet<TutelaDocObs_MPE> TutelaDocObs_MPE { get; set; }

        public DbSet<AFP_MH> AFP_MH { get; set; }

        public DbSet<PrestacionBono_MPE> PrestacionBono_MPE { get; set; }

        public DbSet<EstadoPrestacionBono_MPE> EstadoPrestacionBono_MPE { get; set; }

        public DbSet<ProcesoPasoBono_MPE> ProcesoPasoBono_MPE { get; set; }

        public DbSet<ProcesoPrestacionBono_MPE> ProcesoPrestacionBono_MPE { get; set; }

        /// <summary>
        /// The property name ends in _TPE while its element type is TipoPrestacionBono_MPE. Callers
        /// must write TipoPrestacionBono_TPE, and unless an explicit table mapping is configured,
        /// EF Core takes the default table name from this property name rather than from the type
        /// name.
        /// </summary>
        public DbSet<TipoPrestacionBono_MPE> TipoPrestacionBono_TPE { get; set; }

        /// <summary>
        /// Same mismatch as the previous set: the property ends in _TPE but holds
        /// TipoTramiteBono_MPE entities, and queries must use the property name as written.
        /// </summary>
        public DbSet<TipoTramiteBono_MPE> TipoTramiteBono_TPE { get; set; }                        

        public DbSet<TDocumentoXBono_MPE> TDocumentoXBono_MPE { get; set; }

        public DbSet<CriterioDocBono_MPE> CriterioDocBono_MPE { get; set; }

        public DbSet<BonoDocumento_MPE> BonoDocumento_MPE { get; set; }

        public DbSet<BonoDocCriterio_MPE> BonoDocCriterio_MPE { get; set; }

        public DbSet<BonoAsignacionDet_MPE> BonoAsignacionDet_MPE { get; set; }

        public DbSet<CalculoPrestacionBono_MPE> CalculoPrestacionBono_MPE { get; set; }

        public DbSet<PrestacionTiempoBono_MPE> PrestacionTiempoBono_MPE { get; set; }

        public DbSet<EstadoTiempoBono_MPE> EstadoTiempoBono_MPE { get; set; }

        /// <summary>
        /// PrestacionTiempoBono_VPE and PrestacionTiempoBono_MPE are distinct entity types. An
        /// entity changed through one set does not change a tracked instance of the other; the
        /// other only reflects the change after it is queried again following SaveChanges.
        /// </summary>
        public DbSet<PrestacionTiempoBono_VPE> PrestacionTiempoBono_VPE { get; set; }

        public DbSet<PrestacionBonoGalbedex_VPE> PrestacionBonoGalbedex_VPE { get; set; }

        public DbSet<Banco_MPE> Banco_MPE { get; set; }

        public DbSet<LogProcesoBono_MPE> LogProcesoBono_MPE { get; set; }

        public DbSet<BonoActo_MPE> BonoActo_MPE { get; set; }

        public DbSet<BonoActoDet_MPE> BonoActoDet_MPE { get; set; }

        public DbSet<ActoNotifiBono_MPE> ActoNotifiBono_MPE { get; set; }

        /// <summary>
        /// The Traslado block mirrors the Bono block one for one: prestación, estado, paso,
        /// proceso, tipo, trámite, documento, criterio, asignación, tiempo, log and acto sets. A
        /// change made to one block's model usually has a counterpart to check in the other.
        /// </summary>
        public DbSet<PrestacionTraslado_MPE> PrestacionTraslado_MPE { get; set; }

        public DbSet<EstadoPrestacionTraslado_MPE> EstadoPrestacionTraslado_MPE { get; set; }

        public DbSet<ProcesoPasoTraslado_MPE> ProcesoPasoTraslado_MPE { get; set; }

        public DbSet<ProcesoPrestacionTraslado_MPE> ProcesoPrestacionTraslado_MPE { get; set; }

        /// <summary>
        /// As with the Bono types, TipoPrestacionTraslado_TPE and TipoTramiteTraslado_TPE hold _MPE
        /// element types under _TPE property names.
        /// </summary>
        public DbSet<TipoPrestacionTraslado_MPE> TipoPrestacionTraslado_TPE { get; set; }

        public DbSet<TipoTramiteTraslado_MPE> TipoTramiteTraslado_TPE { get; set; }

        public DbSet<TDocumentoXTraslado_MPE> TDocumentoXTraslado_MPE { get; set; }

        public DbSet<CriterioDocTraslado_MPE> CriterioDocTraslado_MPE { get; set; }

        public DbSet<TrasladoDocumento_MPE> TrasladoDocumento_MPE { get; set; }

        public DbSet<TrasladoDocCriterio_MPE> TrasladoDocCriterio_MPE { get; set; }

        public DbSet<TrasladoAsignacionDet_MPE> TrasladoAsignacionDet_MPE { get; set; }

        public DbSet<PrestacionTiempoTraslado_MPE> PrestacionTiempoTraslado_MPE { get; set; }

        public DbSet<EstadoTiempoTraslado_MPE> EstadoTiempoTraslado_MPE { get; set; }

        public DbSet<PrestacionTiempoTraslado_VPE> PrestacionTiempoTraslado_VPE { get; set; }

        public DbSet<PrestacionTraslado_VPE> PrestacionTraslado_VPE { get; set; }

        public DbSet<RegistroSemanasTraslado_MPE> RegistroSemanasTraslado_MPE { get; set; }

        public DbSet<LogProcesoTraslado_MPE> LogProcesoTraslado_MPE { get; set; }

        public DbSet<PrestacionTrasladoGalbedex_VPE> PrestacionTrasladoGalbedex_VPE { get; set; }

        public DbSet<TrasladoActo_MPE> TrasladoActo_MPE { get; set; }

        public DbSet<TrasladoActoDet_MPE> TrasladoActoDet_MPE { get; set; }

        public DbSet<ActoNotifiTraslado_MPE> ActoNotifiTraslado_MPE { get; set; }

        public DbSet<PrestacionLiquidacion_MPE> PrestacionLiquidacion_MPE { get; set; }

        public DbSet<PreLiquidacion_H_MPE> PreLiquidacion_H_MPE { get; set; }

        public DbSet<PreLiquidacionDet_H_MPE> PreLiquidacionDet_H_MPE { get; set; }

        public DbSet<PreOtroDocumento_MPE> PreOtroDocumento_MPE { get; set; }

        public DbSet<TipoPreOtroDocumento_MPE> TipoPreOtroDocumento_MPE { get; set; }

        public DbSet<Peticion_MPE> Peticion_MPE { get; set; }

        public DbSet<PeticionArchivo_MPE> PeticionArchivo_MPE { get; set; }

        public DbSet<AuxilioRecurso_MPE> AuxilioRecurso_MPE { get; set; }

        public DbSet<PensionRecurso_MPE> PensionRecurso_MPE { get; set; }

        public DbSet<PresOTRecurso_MPE> PresOTRecurso_MPE { get; set; }

        public DbSet<PresOTFondoPrivado_MPE> PresOTFondoPrivado_MPE { get; set; }

        public DbSet<CuotasPartesPension_MPE> CuotasPartesPension_MPE { get; set; }

        public DbSet<CuotasPartesOT_MPE> CuotasPartesOT_MPE { get; set; }

        public DbSet<PensionSilencioAdmin_MPE> PensionSilencioAdmin_MPE { get; set; }

        /// <summary>
        /// Here, unlike the Bono and Traslado type sets, both the type and the property end in
        /// _TPE, so the property name and the element type name match.
        /// </summary>
        public DbSet<PresOTTipoCes_TPE> PresOTTipoCes_TPE { get; set; }

        public DbSet<PresOTCesMotivo_TPE> PresOTCesMotivo_TPE { get; set; }

        public DbSet<PrestacionPrevias_VPE> PrestacionPrevias_VPE { get; set; }

        public DbSet<PrestacionOTMotivo_VPE> PrestacionOTMotivo_VPE { get; set; }

        public DbSet<Registraduria_MH> Registraduria_MH { get; set; }

        public DbSet<EstadoDocRegistraduria_MH> EstadoDocRegistraduria_MH { get; set; }

        public DbSet<PensionMesada_MPE> PensionMesada_MPE { get; set; }

        public DbSet<FactorManualRef_MPE> FactorManualRef_MPE { get; set; }

        public DbSet<PrestacionObservacion_MPE> PrestacionObservacion_MPE { get; set; }

        public DbSet<TipoIndexacion_MPE> TipoIndexacion_MPE { get; set; }

        public DbSet<TipoTramitePension_MPE> TipoTramitePension_MPE { get; set; }

        public DbSet<ProcesoPasoAuxilio_MPE> ProcesoPasoAuxilio_MPE { get; set; }

        public DbSet<TipoPersonaAuxilio_MPE> TipoPersonaAuxilio_MPE { get; set; }

        public DbSet<PensionReconocida_VPE> PensionReconocida_VPE { get; set; }

        public DbSet<TipoPagoAuxilio_MPE> TipoPagoAuxilio_MPE { get; set; }

        public DbSet<AuxilioBeneficiarioControl_MPE> AuxilioBeneficiarioControl_MPE { get; set; }

        public DbSet<PrestacionOnBase_MPE> PrestacionOnBase_MPE { get; set; }

        public DbSet<PrestacionEstadoTramite_MPP> PrestacionEstadoTramite_MPP { get; set; }

        public DbSet<PrestacionAsignacion_MPE> PrestacionAsignacion_MPE { get; set; }

        public DbSet<ProcesoPasoPension_MPE> ProcesoPasoPension_MPE { get; set; }

        public DbSet<DireccionNomenclatura_MH> DireccionNomenclatura_MH { get; set; }

        public DbSet<PrestacionPension_MVPE> PrestacionPension_MVPE {get;set;}

        public DbSet<SubTipoPension_MPE> SubTipoPension_MPE {get;set;}

        public DbSet<PensionTipoCondicion_MPE> PensionTipoCondicion_MPE {get;set;}

        public DbSet<ProcesoPasoOT_MPE> ProcesoPasoOT_MPE { get; set; }

        public DbSet<PrestacionOTCtrl_MPE> PrestacionOTCtrl_MPE { get; set; }

        public DbSet<ParentescoRepresentante_MPE> ParentescoRepresentante_MPE {get;set;}

        public DbSet<ProcesoCertxMotivoCert_MPP> ProcesoCertxMotivoCert_MPP { get; set; }

        public DbSet<ProcesoAccionCert_MPP> ProcesoAccionCert_MPP { get; set; }

        public DbSet<PresOTRespuesta_MPE> PresOTRespuesta_MPE { get; set; }

        public DbSet<PresOTResultado_MPE> PresOTResultado_MPE { get; set; }

        /// <summary>
        /// Adding a set means adding one more property to this class. EF Core builds the model once
        /// per context type and by default caches it for the life of the process, so a running
        /// process keeps the model it built first.
        /// </summary>
        public DbSet<ObservacionEmbargoSXM_MPE> ObservacionEmbargoSXM_MPE { get; set; }
    }


}
