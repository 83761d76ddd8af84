/*
 * Holds the constructor and most DbSet properties of the Entity Framework 6 context
 * PEPrestacionContexto; the other partial files add the bond, act, notification and transfer sets
 * to the same class. A caller builds the context with a Motor, which goes straight to
 * HGContextoBase, and then queries, adds or removes entities through the typed properties. The
 * type aliases at the top and the PP and FM namespace aliases decide which model namespace
 * supplies each element type. As a result a short name may resolve to a PE, PP, HG or FendaNo
 * class, sometimes one with a _TO suffix, so check the alias before changing a type or adding a
 * set.
 */
using System.Data.Entity;

using EVROLIN.HG.BD;
using EVROLIN.HG.BD.Contexto;

using EvbeLio.PE.Modelo;
using CuentaTipo_MPE = FendaNo.Modelo.PE.TO.CuentaTipo_MPE_TO;
using Empleado_MIPP = FendaNo.Modelo.PE.TO.Empleado_MIPP_TO;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PE;
using FiltroPensionValDocumentos_VPE = FendaNo.Modelo.PE.TO.FiltroPensionValDocumentos_VPE_TO;
using Parentesco_MPP = FendaNo.Modelo.PE.TO.Parentesco_MPP_TO;
using PensionAsignacion_MPE = FendaNo.Modelo.PE.TO.PensionAsignacion_MPE_TO;
using PensionPorcentajeControl_MPE = FendaNo.Modelo.PE.TO.PensionPorcentajeControl_MPE_TO;
using PrestacionError_MPE = FendaNo.Modelo.PE.TO.PrestacionError_MPE_TO;
using PrestacionPension_VPE = FendaNo.Modelo.PE.TO.PrestacionPension_VPE_TO;
using Reporte_MPE = FendaNo.Modelo.PE.TO.Reporte_MPE_TO;
using UsuarioExterno_MPE = FendaNo.Modelo.PE.TO.UsuarioExterno_MPE_TO;
using AFP_MH = EvbeLio.HG.Modelo.AFP_MH;
using AuxilioSolicitanteExterno_MPE = EvbeLio.PE.Modelo.AuxilioSolicitanteExterno_MPE;
using Auxilio_MPE = EvbeLio.PE.Modelo.Auxilio_MPE;
using Banco_MPE = EvbeLio.PE.Modelo.Banco_MPE;
using CriterioDocOT_MPE = EvbeLio.PE.Modelo.CriterioDocOT_MPE;
using CriterioDocPension_MPE = EvbeLio.PE.Modelo.CriterioDocPension_MPE;
using CriterioDocumento_MPE = EvbeLio.PE.Modelo.CriterioDocumento_MPE;
using Empleado = EvbeLio.PP.Modelo.Empleado;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using EstadoPrestacionOT_MPE = EvbeLio.PE.Modelo.EstadoPrestacionOT_MPE;
using FactorManualTipoOperacion_MPE = EvbeLio.PE.Modelo.FactorManualTipoOperacion_MPE;
using FactorManualTipoValor_MPE = EvbeLio.PE.Modelo.FactorManualTipoValor_MPE;
using PensionSilencioAdmin_MPE = EvbeLio.PE.Modelo.PensionSilencioAdmin_MPE;
using PensionSustitucion_MPE = EvbeLio.PE.Modelo.PensionSustitucion_MPE;
using PresDocOTCriterio_MPE = EvbeLio.PE.Modelo.PresDocOTCriterio_MPE;
using PresDocPenCriterio_MPE = EvbeLio.PE.Modelo.PresDocPenCriterio_MPE;
using PrestacionFactorManual_MPE = EvbeLio.PE.Modelo.PrestacionFactorManual_MPE;
using PrestacionOTRepresenta_MPE = EvbeLio.PE.Modelo.PrestacionOTRepresenta_MPE;
using PrestacionOT_VPE = EvbeLio.PE.Modelo.PrestacionOT_VPE;
using PrestacionReverso_MPE = EvbeLio.PE.Modelo.PrestacionReverso_MPE;
using ReversarNomina_MPP = EvbeLio.PE.Modelo.ReversarNomina_MPP;
using SubTipoPension_MPE = EvbeLio.PE.Modelo.SubTipoPension_MPE;
using TipoOTFallo_MPE = EvbeLio.PE.Modelo.TipoOTFallo_MPE;
using TipoOTInstancia_MPE = EvbeLio.PE.Modelo.TipoOTInstancia_MPE;
using TipoPrestacionOT_MPE = EvbeLio.PE.Modelo.TipoPrestacionOT_MPE;
using Vinculacion_MPP = EvbeLio.PP.Modelo.Vinculacion_MPP;

namespace EvbeLio.PE.BD.Contexto
{
    using PP = EvbeLio.PP.Modelo;
    using FM = EvbeLio.FM.Modelo;

    public partial class PEPrestacionContexto : HGContextoBase
    {
        /// <summary>
        /// Nothing besides the initializer call below runs here. The Motor argument is passed
        /// through to HGContextoBase unchanged, and this class never keeps its own copy.
        /// </summary>
        public PEPrestacionContexto(Motor motor) : base(motor)
        {
            // A null initializer turns off EF6 database initialization for this context type, so
            // no create, migrate or model-compatibility check runs and the existing schema must
            // already match the mapping. The setting is global per context type and is read on
            // first use, so repeating it in every constructor only rewrites the same value.
            Database.SetInitializer<PEPrestacionContexto>(null);
        }

        /// <summary>
        /// Each set has a public setter because the EF6 DbContext constructor assigns a DbSet
        /// instance to every such property; a getter-only property would not be filled in and would
        /// stay null.
        /// </summary>
        public DbSet<Prestacion_MPE> Prestacion_MPE { get; set; }

        public DbSet<PrestacionInfo_MPE> PrestacionInfo_MPE { get; set; }

        public DbSet<PrestacionPension_MPE> PrestacionPension_MPE { get; set; }

        public DbSet<ProcesoPrestacionPension_MPE> ProcesoPrestacionPension_MPE { get; set; }

        public DbSet<ProcesoPasoPension_MPE> ProcesoPasoPension_MPE { get; set; }

        public DbSet<EstadoPrestacionPension_MPE> EstadoPrestacionPension_MPE { get; set; }

        public DbSet<TipoPension_MPE> TipoPension_MPE { get; set; }

        public DbSet<RegimenPension_MPE> RegimenPension_MPE { get; set; }

        /// <summary>
        /// Qualified with PP, so this set uses the type from EvbeLio.PP.Modelo, not the
        /// unqualified RegimenPension_MPE above. The two are separate entity types.
        /// </summary>
        public DbSet<PP.RegimenPension_MPP> RegimenPension_MPP { get; set; }

        /// <summary>
        /// The property name is plural while its element type RegimenCesantia_MPE is singular, so
        /// code uses RegimenCesantias_MPE to reach the set but RegimenCesantia_MPE in
        /// Set&lt;T&gt;() calls or type checks.
        /// </summary>
        public DbSet<RegimenCesantia_MPE> RegimenCesantias_MPE { get; set; }

        public DbSet<PP.RegimenCesantiasFG_MPP> RegimenCesantiasFG_MPP { get; set; }

        public DbSet<TipoTramitePension_MPE> TipoTramitePension_MPE { get; set; }

        public DbSet<PrestacionDocPension_MPE> PrestacionDocPension_MPE { get; set; }

        public DbSet<TipoDocumentoPre_MPE> TipoDocumentoPre_MPE { get; set; }

        public DbSet<TDocumentoXTPension_MPE> TDocumentoXTPension_MPE { get; set; }

        public DbSet<PrestacionDocObs_MPE> PrestacionDocObs_MPE { get; set; }

        public DbSet<PensionRepresenLegal_MPE> PensionRepresenLegal_MPE { get; set; }

        public DbSet<PensionBeneficiario> PensionBeneficiario { get; set; }

        /// <summary>
        /// CuentaTipo_MPE is an alias for FendaNo.Modelo.PE.TO.CuentaTipo_MPE_TO, so entities read
        /// from this set are of that _TO class even though the property keeps the shorter name.
        /// </summary>
        public DbSet<CuentaTipo_MPE> CuentaTipo_MPE { get; set; }

        public DbSet<Banco_MPE> Banco_MPE { get; set; }

        public DbSet<AliasNumeroDet_MH> AliasNumeroDet_MH { get; set; }

        /// <summary>
        /// FendaNo.Modelo.Pensionado is not imported, so it is written in full. This file has three
        /// separate employee sets, each with a different element type: Empleado_MPP, from
        /// FendaNo.Modelo.Pensionado; Empleado, aliased to EvbeLio.PP.Modelo.Empleado; and
        /// Empleado_MIPP, aliased to FendaNo.Modelo.PE.TO.Empleado_MIPP_TO.
        /// </summary>
        public DbSet<FendaNo.Modelo.Pensionado.Empleado_MPP> Empleado_MPP { get; set; }

        public DbSet<Vinculacion_MPP> Vinculacion_MPP { get; set; }

        public DbSet<PP.VinculacionDet_MPP> VinculacionDet_MPP { get; set; }

        public DbSet<VinculacionTipo_MPP> VinculacionTipo_MPP { get; set; }

        public DbSet<FendaNo.Modelo.PE.PEParticular.Docente_MPP> Docente_MPP { get; set; }

        public DbSet<Empleado> Empleado { get; set; }

        public DbSet<PP.CargoEmpresa_MPP> CargoEmpresa_MPP { get; set; }

        public DbSet<Dependencia_MPE> Dependencia_MPE { get; set; }

        public DbSet<DependenciaGobiernaXTipo> DependenciaGobiernaXTipo { get; set; }

        public DbSet<FondoPrivado_MPE> FondoPrivado_MPE { get; set; }

        public DbSet<PensionFondoPrivado_MPE> PensionFondoPrivado_MPE { get; set; }

        public DbSet<PensionTipoCondicion_MPE> PensionTipoCondicion_MPE { get; set; }

        public DbSet<PensionTipoCondicion2_MPE> PensionTipoCondicion2_MPE { get; set; }

        /// <summary>
        /// FM resolves to EvbeLio.FM.Modelo, and only members written with FM. take their
        /// type from there.
        /// </summary>
        public DbSet<FM.Afiliado_MFM> Afiliado_MFM { get; set; }

        /// <summary>
        /// This set and PrestacionPension_VPE below resolve through aliases to FendaNo.Modelo.PE.TO
        /// classes with a _TO suffix, so queries on them return those classes.
        /// </summary>
        public DbSet<FiltroPensionValDocumentos_VPE> FiltroPensionValDocumentos_VPE { get; set; }

        public DbSet<PrestacionPension_VPE> PrestacionPension_VPE { get; set; }

        public DbSet<TipoTramiteAuxilio_MPE> TipoTramiteAuxilio_MPE { get; set; }

        public DbSet<ProcesoPrestacionAuxilio_MPE> ProcesoPrestacionAuxilio_MPE { get; set; }

        public DbSet<ProcesoPasoAuxilio_MPE> ProcesoPasoAuxilio_MPE { get; set; }

        public DbSet<EstadoPrestacionAuxilio_MPE> EstadoPrestacionAuxilio_MPE { get; set; }

        /// <summary>
        /// Auxilio_MPE and AuxilioSolicitanteExterno_MPE are aliased to EvbeLio.PE.Modelo, which
        /// fixes their namespace no matter what FendaNo.Modelo.PE, also imported, declares.
        /// </summary>
        public DbSet<Auxilio_MPE> Auxilio_MPE { get; set; }

        public DbSet<AuxilioApoderado_MPE> AuxilioApoderado_MPE { get; set; }

        public DbSet<AuxilioSolicitanteExterno_MPE> AuxilioSolicitanteExterno_MPE { get; set; }

        public DbSet<AuxilioBeneficiario_MPE> AuxilioBeneficiario_MPE { get; set; }

        public DbSet<TipoPrestacionAuxilio_MPE> TipoPrestacionAuxilio_MPE { get; set; }

        public DbSet<EstadoPasoAuxilio_MPE> EstadoPasoAuxilio_MPE { get; set; }

        public DbSet<Empleado_MIPP> Empleado_MIPP { get; set; }

        public DbSet<TipoPersonaAuxilio_MPE> TipoPersonaAuxilio_MPE { get; set; }

        public DbSet<TipoDocumento_MPP> TipoDocumento_MPP { get; set; }

        /// <summary>
        /// Parentesco_MPP is an alias for FendaNo.Modelo.PE.TO.Parentesco_MPP_TO, so this set's
        /// element type comes from the TO namespace, not from EvbeLio.PP.Modelo.
        /// </summary>
        public DbSet<Parentesco_MPP> Parentesco_MPP { get; set; }

        public DbSet<TdocumentoXTauxilio_MPE> TdocumentoXTauxilio_MPE { get; set; }

        public DbSet<CriterioDocAuxilio_MPE> CriterioDocAuxilio_MPE { get; set; }

        public DbSet<PrestacionDocAuxilio_MPE> PrestacionDocAuxilio_MPE { get; set; }

        public DbSet<PresDocAuxCriterio_MPE> PresDocAuxCriterio_MPE { get; set; }

        public DbSet<Usuario_MH> Usuario_MH { get; set; }

        public DbSet<RolAccion_MH> RolAccion_MH { get; set; }

        /// <summary>
        /// Written with FM., so this role type comes from EvbeLio.FM.Modelo; the Usuario_MH and
        /// RolAccion_MH sets just above are unqualified and resolve through the file-level imports
        /// instead.
        /// </summary>
        public DbSet<FM.RolUsuario_MH> RolUsuario_MH { get; set; }

        public DbSet<TipoSolicitante_MPE> TipoSolicitante_MPE { get; set; }

        public DbSet<CriterioDocumento_MPE> CriterioDocumento_MPE { get; set; }

        public DbSet<EstadoTiempoAuxilio_MPE> EstadoTiempoAuxilio_MPE { get; set; }

        public DbSet<PrestacionTiempoAuxilio_MPE> PrestacionTiempoAuxilio_MPE { get; set; }

        /// <summary>
        /// Entidad_MH is aliased to EvbeLio.PP.Modelo.Entidad_MH, so the element type comes from
        /// the PP model even though EvbeLio.HG.Modelo is imported too.
        /// </summary>
        public DbSet<Entidad_MH> Entidad_MH { get; set; }

        public DbSet<PrestacionTiempoAuxilio_MVPE> PrestacionTiempoAuxilio_MVPE { get; set; }

        /// <summary>
        /// PrestacionError_MPE is an alias for FendaNo.Modelo.PE.TO.PrestacionError_MPE_TO;
        /// entities read here are of that _TO class.
        /// </summary>
        public DbSet<PrestacionError_MPE> PrestacionError_MPE { get; set; }

        public DbSet<HistoriaSalarialAuxilio_MPE> HistoriaSalarialAuxilio_MPE { get; set; }

        public DbSet<PrestacionTiempoPension_MVPE> PrestacionTiempoPension_MVPE { get; set; }

        /// <summary>
        /// The element type is FendaNo.Modelo.PE.TO.PensionAsignacion_MPE_TO through its alias,
        /// while PensionAsignacionDet_MPE on the next set is unqualified and found through the
        /// imports.
        /// </summary>
        public DbSet<PensionAsignacion_MPE> PensionAsignacion_MPE { get; set; }

        public DbSet<PensionAsignacionDet_MPE> PensionAsignacionDet_MPE { get; set; }

        public DbSet<CriterioDocPension_MPE> CriterioDocPension_MPE { get; set; }

        public DbSet<PresDocPenCriterio_MPE> PresDocPenCriterio_MPE { get; set; }

        /// <summary>
        /// UsuarioExterno_MPE aliases FendaNo.Modelo.PE.TO.UsuarioExterno_MPE_TO, so this set's
        /// element type is that _TO class.
        /// </summary>
        public DbSet<UsuarioExterno_MPE> UsuarioExterno_MPE { get; set; }

        public DbSet<AuxilioAsignacion_MPE> AuxilioAsignacion_MPE { get; set; }

        public DbSet<AuxilioAsignacionDet_MPE> AuxilioAsignacionDet_MPE { get; set; }

        public DbSet<PrestacionLiquidacionDet_MPE> PrestacionLiquidacionDet_MPE { get; set; }

        public DbSet<CuotasPartesPension_MPE> CuotasPartesPension_MPE { get; set; }

        public DbSet<PrestacionLiquidacion_MPE> PrestacionLiquidacion_MPE { get; set; }

        public DbSet<PrestacionObs_MPE> PrestacionObs_MPE { get; set; }

        public DbSet<FM.Usuario_MFM> Usuario_MFM { get; set; }

        /// <summary>
        /// Unqualified, so RolUsuario_MFM is found through the file-level imports, unlike
        /// Usuario_MFM just above, which is pinned to EvbeLio.FM.Modelo by the FM. prefix.
        /// </summary>
        public DbSet<RolUsuario_MFM> RolUsuario_MFM { get; set; }

        /// <summary>
        /// PensionPorcentajeControl_MPE aliases a FendaNo.Modelo.PE.TO class, while
        /// AuxilioPorcentajeControl_MPE on the next set has no alias.
        /// </summary>
        public DbSet<PensionPorcentajeControl_MPE> PensionPorcentajeControl_MPE { get; set; }

        public DbSet<AuxilioPorcentajeControl_MPE> AuxilioPorcentajeControl_MPE { get; set; }

        public DbSet<PrestacionFactor_MPE> PrestacionFactor_MPE { get; set; }

        public DbSet<PrestacionFormula_MPE> PrestacionFormula_MPE { get; set; }

        public DbSet<TipoPrestacionLiq_MPE> TipoPrestacionLiq_MPE { get; set; }

        /// <summary>
        /// EvbeLio.CL.Modelo is not imported, so the type is written in full; TablaAjusteDet_MCL
        /// further down is unqualified and therefore resolves through the imports rather than
        /// through this namespace.
        /// </summary>
        public DbSet<EvbeLio.CL.Modelo.VariableEsquema_MCL> VariableEsquema_MCL { get; set; }

        public DbSet<IndemnizacionMeses_MPE> IndemnizacionMeses_MPE { get; set; }

        public DbSet<TablaAjusteDet_MCL> TablaAjusteDet_MCL { get; set; }

        public DbSet<CuotasPartesPension_H_MPE> CuotasPartesPension_H_MPE { get; set; }

        public DbSet<Peticion_MPE> Peticion_MPE { get; set; }

        public DbSet<PeticionArchivo_MPE> PeticionArchivo_MPE { get; set; }

        public DbSet<AuxilioBeneficiarioControl_MPE> AuxilioBeneficiarioControl_MPE { get; set; }

        /// <summary>
        /// Taken from EvbeLio.PP.Modelo through the PP alias, not from the FM alias.
        /// </summary>
        public DbSet<PP.AfiliacionFondo_MFM> AfiliacionFondo_MFM { get; set; }

        public DbSet<ProcesoPasoOT_MPE> ProcesoPasoOT_MPE { get; set; }

        public DbSet<ProcesoPrestacionOT_MPE> ProcesoPrestacionOT_MPE { get; set; }

        public DbSet<Ciudad_MPE> Ciudad_MPE { get; set; }

        public DbSet<PrestacionOTCes_MPE> PrestacionOTCes_MPE { get; set; }

        public DbSet<PrestacionOTPen_MPE> PrestacionOTPen_MPE { get; set; }

        public DbSet<PrestacionOTAux_MPE> PrestacionOTAux_MPE { get; set; }

        public DbSet<EstadoPrestacionOT_MPE> EstadoPrestacionOT_MPE { get; set; }

        public DbSet<TipoPrestacionOT_MPE> TipoPrestacionOT_MPE { get; set; }

        public DbSet<TipoTramiteOT_MPE> TipoTramiteOT_MPE { get; set; }

        public DbSet<PrestacionOT_VPE> PrestacionOT_VPE { get; set; }

        public DbSet<NivelContratacion_MPE> NivelContratacion_MPE { get; set; }

        public DbSet<PresOTAsignacionDet_MPE> PresOTAsignacionDet_MPE { get; set; }

        public DbSet<PrestacionOTConfigDoc_MPE> PrestacionOTConfigDoc_MPE { get; set; }

        public DbSet<CriterioDocOT_MPE> CriterioDocOT_MPE { get; set; }

        public DbSet<PrestacionDocOT_MPE> PrestacionDocOT_MPE { get; set; }

        public DbSet<PresDocOTCriterio_MPE> PresDocOTCriterio_MPE { get; set; }

        public DbSet<PrestacionOTGest_VPE> PrestacionOTGest_VPE { get; set; }

        public DbSet<PrestacionOTRepresenta_MPE> PrestacionOTRepresenta_MPE { get; set; }

        public DbSet<PrestacionOTFallo_MPE> PrestacionOTFallo_MPE { get; set; }

        public DbSet<SubTipoPension_MPE> SubTipoPension_MPE { get; set; }

        public DbSet<SubTipoXTipoPension_MPE> SubTipoXTipoPension_MPE { get; set; }

        /// <summary>
        /// The full FendaNo.Modelo.Pensionado name is needed because that namespace is not
        /// imported, as with Empleado_MPP and TipoPrestacion_MPP.
        /// </summary>
        public DbSet<FendaNo.Modelo.Pensionado.Pensionado_MPP> Pensionado_MPP { get; set; }

        public DbSet<PensionSilencioAdmin_MPE> PensionSilencioAdmin_MPE { get; set; }

        public DbSet<PrestacionEmpleado_MPE> PrestacionEmpleado_MPE { get; set; }

        public DbSet<PensionSustitucion_MPE> PensionSustitucion_MPE { get; set; }

        /// <summary>
        /// Pension_MPP comes from EvbeLio.PP.Modelo via PP, next to the PE-side sets
        /// PensionSilencioAdmin_MPE and PensionSustitucion_MPE, which are aliased to
        /// EvbeLio.PE.Modelo.
        /// </summary>
        public DbSet<PP.Pension_MPP> Pension_MPP { get; set; }

        public DbSet<FendaNo.Modelo.Pensionado.TipoPrestacion_MPP> TipoPrestacion_MPP { get; set; }

        public DbSet<PrestacionOTBeneficiario> PrestacionOTBeneficiario { get; set; }

        public DbSet<PensionBeneficiarioControl_MPE> PensionBeneficiarioControl_MPE { get; set; }

        public DbSet<AccionObjeto_MH> AccionObjeto_MH { get; set; }

        /// <summary>
        /// Written in full for the same reason as VariableEsquema_MCL: EvbeLio.CL.Modelo has no
        /// using directive in this file.
        /// </summary>
        public DbSet<EvbeLio.CL.Modelo.Liquidacion_MCL> Liquidacion_MCL { get; set; }

        public DbSet<PrestacionFactorManual_MPE> PrestacionFactorManual_MPE { get; set; }

        public DbSet<FactorManualConfiguracion_MPE> FactorManualConfiguracion_MPE { get; set; }

        public DbSet<FactorManualTipoOperacion_MPE> FactorManualTipoOperacion_MPE { get; set; }

        public DbSet<FactorManualTipoValor_MPE> FactorManualTipoValor_MPE { get; set; }

        public DbSet<LiquidacionFactor_MPE> LiquidacionFactor_MPE { get; set; }

        public DbSet<LiquidacionFactorDetalle_MPE> LiquidacionFactorDetalle_MPE { get; set; }

        /// <summary>
        /// Factor_MPE is spelled out in full, so its type is fixed to
        /// FendaNo.Modelo.PE.PEParticular; PrestacionFactor_MPE and the LiquidacionFactor sets are
        /// unqualified and depend on the imports.
        /// </summary>
        public DbSet<FendaNo.Modelo.PE.PEParticular.Factor_MPE> Factor_MPE { get; set; }

        public DbSet<ProcesoPrestacion_MPE> ProcesoPrestacion_MPE { get; set; }

        public DbSet<PrestacionTiempoOT_MVPE> PrestacionTiempoOT_MVPE { get; set; }

        public DbSet<TipoPrestacion_MPE> TipoPrestacion_MPE { get; set; }

        public DbSet<PrestacionEstado_MPE> PrestacionEstado_MPE { get; set; }

        public DbSet<TipoOTFallo_MPE> TipoOTFallo_MPE { get; set; }

        public DbSet<TipoOTInstancia_MPE> TipoOTInstancia_MPE { get; set; }

        /// <summary>
        /// Reporte_MPE is an alias for FendaNo.Modelo.PE.TO.Reporte_MPE_TO, so the property name
        /// and the element type differ.
        /// </summary>
        public DbSet<Reporte_MPE> Reporte_MPE { get; set; }

        public DbSet<PensionActo_MPE> PensionActo_MPE { get; set; }

        public DbSet<AuxilioActo_MPE> AuxilioActo_MPE { get; set; }

        public DbSet<PrestacionReverso_MPE> PrestacionReverso_MPE { get; set; }

        /// <summary>
        /// The alias binds ReversarNomina_MPP to EvbeLio.PE.Modelo, while ReversarNominaDoc_MPP on
        /// the next set has no alias and resolves through the imports.
        /// </summary>
        public DbSet<ReversarNomina_MPP> ReversarNomina_MPP { get; set; }

        public DbSet<ReversarNominaDoc_MPP> ReversarNominaDoc_MPP { get; set; }

        public DbSet<PrestacionOTPensionado_MPE> PrestacionOTPensionado_MPE { get; set; }

        public DbSet<ProcesoPasoXTipo_MPE> ProcesoPasoXTipo_MPE { get; set; }

        public DbSet<ProcesoAccionSM_MPE> ProcesoAccionSM_MPE { get; set; }

        /// <summary>
        /// AFP_MH is aliased to EvbeLio.HG.Modelo.AFP_MH. When adding a set here or in another
        /// part, keep the property name unique across all parts, and expose any entity type through
        /// only one DbSet, since EF6 model building throws when two sets share a type.
        /// </summary>
        public DbSet<AFP_MH> AFP_MH { get; set; }
    }
}
