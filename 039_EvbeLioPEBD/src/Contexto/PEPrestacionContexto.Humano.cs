/*
 * Declares one part of the partial Entity Framework 6 context PEPrestacionContexto, which derives
 * from HGContextoBase and adds only DbSet properties here, one per entity type, so callers can
 * query and save these entities through a single context instance. The properties hold no logic;
 * EF finds them by reflection when it builds the model, and their element types come from the
 * model namespaces imported above. Other partial parts of the class merge with this one at compile
 * time, so a property name declared here must not be repeated in them.
 */
using EvbeLio.PE.Modelo;
using EVROLIN.HG.BD.Contexto;
using System.Data.Entity;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.PP.Modelo;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Particular.PE;
using CausaRetiro_MPP = EvbeLio.PE.Modelo.CausaRetiro_MPP;
using FactorManualRef_MPE = EvbeLio.PE.Modelo.FactorManualRef_MPE;
using PagoCesantia_MCL = EvbeLio.PP.Modelo.PagoCesantia_MCL;
using PensionMesada_MPE = EvbeLio.PE.Modelo.PensionMesada_MPE;
using PreOtroDocumento_MPE = EvbeLio.PE.Modelo.PreOtroDocumento_MPE;
using PresOTFondoPrivado_MPE = EvbeLio.PE.Modelo.PresOTFondoPrivado_MPE;
using PresOTOnOffCtrl_MPE = EvbeLio.PE.Modelo.PresOTOnOffCtrl_MPE;
using PresOTRespuesta_MPE = EvbeLio.PE.Modelo.PresOTRespuesta_MPE;
using PrestacionOTCtrl_MPE = EvbeLio.PE.Modelo.PrestacionOTCtrl_MPE;
using PrestacionPrevias_VPE = EvbeLio.PE.Modelo.PrestacionPrevias_VPE;
using TipoPreOtroDocumento_MPE = EvbeLio.PE.Modelo.TipoPreOtroDocumento_MPE;

namespace EvbeLio.PE.BD.Contexto
{
    public partial class PEPrestacionContexto : HGContextoBase
    {
        /*  
         *   sección de las tabla del modelo X.Humano
         */
        public DbSet<PrestacionTiempoTraslado_MPE> PrestacionTiempoTraslado_MPE { get; set; }
        /// <summary>
        /// Each DbSet&lt;T&gt; gives LINQ queries and Add or Remove over entity T. Nothing is read
        /// until a query is enumerated, and changes reach the database only when SaveChanges runs
        /// on the context.
        /// </summary>
        public DbSet<EstadoTiempoTraslado_MPE> EstadoTiempoTraslado_MPE { get; set; }
        public DbSet<PrestacionTiempoTraslado_VPE> PrestacionTiempoTraslado_VPE { get; set; }
        public DbSet<PrestacionTraslado_VPE> PrestacionTraslado_VPE { get; set; }
        public DbSet<RegistroSemanasTraslado_MPE> RegistroSemanasTraslado_MPE { get; set; }
        public DbSet<TrasladoRespuesta_MPE> TrasladoRespuesta_MPE { get; set; }
        public DbSet<TrasladoActo_MPE> TrasladoActo_MPE { get; set; }
        public DbSet<TrasladoActoDet_MPE> TrasladoActoDet_MPE { get; set; }
        public DbSet<TrasladoActoFlujo_MPE> TrasladoActoFlujo_MPE { get; set; }
        public DbSet<TrasladoResultado_MPE> TrasladoResultado_MPE { get; set; }
        public DbSet<ActoNotifiTraslado_MPE> ActoNotifiTraslado_MPE { get; set; }
        public DbSet<TrasladoRecurso_MPE> TrasladoRecurso_MPE { get; set; }
        public DbSet<AuxilioActoFlujo_MPE> AuxilioActoFlujo_MPE { get; set; }
        public DbSet<TipoOTXTipoTramite_MPE> TipoOTXTipoTramite_MPE { get; set; }
        public DbSet<PresOTFondoPrivado_MPE> PresOTFondoPrivado_MPE { get; set; }
        public DbSet<PrestacionOTCtrl_MPE> PrestacionOTCtrl_MPE { get; set; }
        public DbSet<CuotasPartesOT_MPE> CuotasPartesOT_MPE { get; set; }
        public DbSet<CuotasPartesOT_H_MPE> CuotasPartesOT_H_MPE { get; set; }
        public DbSet<PreLiquidacion_H_MPE> PreLiquidacion_H_MPE { get; set; }
        public DbSet<PreLiquidacionDet_H_MPE> PreLiquidacionDet_H_MPE { get; set; }
        public DbSet<PreOTSancionMora_MPE> PreOTSancionMora_MPE { get; set; }
        public DbSet<PreOTSancionMoraArchivo_MPE> PreOTSancionMoraArchivo_MPE { get; set; }
        public DbSet<SancionMoraRespuesta_MPE> SancionMoraRespuesta_MPE { get; set; }
    
        /// <summary>
        /// EF6 does not allow two DbSet properties of the same entity type in one context. An
        /// entity already exposed in another part of this class should therefore not be added here
        /// again.
        /// </summary>
        public DbSet<PreOtroDocumento_MPE> PreOtroDocumento_MPE { get; set; }
        public DbSet<TipoPreOtroDocumento_MPE> TipoPreOtroDocumento_MPE { get; set; }

        /// <summary>
        /// The types from here on come from the other imported model namespaces. They share this
        /// context with the PE entities, so a single SaveChanges call can cover changes to all of
        /// them.
        /// </summary>
        public DbSet<Concepto_MCL> Concepto_MCL { get; set; }
        public DbSet<Coleccion_MH> Coleccion_MH { get; set; }
        public DbSet<ColeccionConcepto_MCL> ColeccionConcepto_MCL { get; set; }
        public DbSet<PrestacionMotivo_MPE> PrestacionMotivo_MPE { get; set; }
        public DbSet<PresOTOnOffCtrl_MPE> PresOTOnOffCtrl_MPE { get; set; }
        public DbSet<FactorManualRef_MPE> FactorManualRef_MPE { get; set; }
        public DbSet<TipoPensionHomologo_MPE> TipoPensionHomologo_MPE { get; set; }
        public DbSet<PensionMesada_MPE> PensionMesada_MPE { get; set; }
        public DbSet<NumeroParametro_MPE> NumeroParametro_MPE { get; set; }
        
        public DbSet<Empresa_MPP> Empresa_MPP { get; set; }
        public DbSet<ActoNotificaPresOT_MPE> ActoNotificaPresOT_MPE { get; set; }
        public DbSet<Departamento_MH> Departamento_MH { get; set; }
        public DbSet<CausaRetiro_MPP> CausaRetiro_MPP { get; set; }
        public DbSet<PensionadoRUAF_MPE> PensionadoRUAF_MPE { get; set; }
        public DbSet<TiempoServicio_MPE> TiempoServicio_MPE { get; set; }
        public DbSet<ColeccionFactor_MPE> ColeccionFactor_MPE { get; set; }
        public DbSet<CertificadoIRGalbedex_MFM> CertificadoIRGalbedex_MFM { get; set; }
        public DbSet<PagoCesantia_MCL> PagoCesantia_MCL { get; set; }
        public DbSet<PrestacionConsiderativa_MPE> PrestacionConsiderativa_MPE { get; set; }
        public DbSet<PrestacionResolutiva_MPE> PrestacionResolutiva_MPE { get; set; }
        public DbSet<PresOTRespuesta_MPE> PresOTRespuesta_MPE { get; set; }
        /// <summary>
        /// The property names differ from their element types here: the sets are singular Embargo…,
        /// while the types are plural Embargos…. Queries must use the property names.
        /// </summary>
        public DbSet<Embargos_MFM> Embargo_MFM { get; set; }
        public DbSet<EmbargosTipo_MFM> EmbargoTipo_MFM { get; set; }
        public DbSet<EmbargosAplica_MFM> EmbargoAplica_MFM { get; set; }
        public DbSet<EmbargosSubTipo_MFM> EmbargoSubTipo_MFM { get; set; }
        /// <summary>
        /// This is the reverse case: the property name is plural and the Tercero_MFM type is
        /// singular.
        /// </summary>
        public DbSet<Tercero_MFM> Terceros_MFM { get; set; }
        /// <summary>
        /// The property name is singular, while the NovPeriodicas_MFM type is plural.
        /// </summary>
        public DbSet<NovPeriodicas_MFM> NovPeriodica_MFM { get; set; }
        public DbSet<MotivoNegacionSXM_MPE> MotivoNegacionSXM_MPE { get; set; }
        
        public DbSet<PresOTFormOnOff_MPE> PresOTFormOnOff_MPE { get; set; }
        public DbSet<PresOTFormReq_MPE> PresOTFormReq_MPE { get; set; }
        public DbSet<PrestacionPrevias_VPE> PrestacionPrevias_VPE { get; set; }
        public DbSet<PrestacionFalloCapital_MPE> PrestacionFalloCapital_MPE { get; set; }
        public DbSet<ObservacionEmbargoSXM_MPE> ObservacionEmbargoSXM_MPE { get; set; }
    }
    
}
