/*
 * Builds the Entity Framework 6 model of PEPrestacionContexto. OnModelCreating binds each entity
 * class to a table by name and declares its primary key, then calls the base class. The using
 * aliases at the top fix which namespace each short class name means. Because the file imports
 * several model namespaces at once, an alias decides which class, and so which columns, a mapping
 * uses when a name could resolve in more than one of them. PP and FM serve the same purpose for
 * names written with a prefix. Keys set here decide how DbSet.Find looks rows up and which rows EF
 * treats as the same object in tracked queries.
 */
using AFP_MH = EvbeLio.HG.Modelo.AFP_MH;
using AuxilioSolicitanteExterno_MPE = EvbeLio.PE.Modelo.AuxilioSolicitanteExterno_MPE;
using Auxilio_MPE = EvbeLio.PE.Modelo.Auxilio_MPE;
using Banco_MPE = EvbeLio.PE.Modelo.Banco_MPE;
using BonoAsignacionDet_MPE = EvbeLio.PE.Modelo.BonoAsignacionDet_MPE;
using CausaRetiro_MPP = EvbeLio.PE.Modelo.CausaRetiro_MPP;
using CriterioDocOT_MPE = EvbeLio.PE.Modelo.CriterioDocOT_MPE;
using CriterioDocPension_MPE = EvbeLio.PE.Modelo.CriterioDocPension_MPE;
using CriterioDocumento_MPE = EvbeLio.PE.Modelo.CriterioDocumento_MPE;
using CuentaTipo_MPE = FendaNo.Modelo.PE.TO.CuentaTipo_MPE_TO;
using EVROLIN.HG.BD.Contexto;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using Empleado = EvbeLio.PP.Modelo.Empleado;
using Empleado_MIPP = FendaNo.Modelo.PE.TO.Empleado_MIPP_TO;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using EstadoPrestacionOT_MPE = EvbeLio.PE.Modelo.EstadoPrestacionOT_MPE;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using FactorManualRef_MPE = EvbeLio.PE.Modelo.FactorManualRef_MPE;
using FactorManualTipoOperacion_MPE = EvbeLio.PE.Modelo.FactorManualTipoOperacion_MPE;
using FactorManualTipoValor_MPE = EvbeLio.PE.Modelo.FactorManualTipoValor_MPE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Particular.PE;
using FiltroPensionValDocumentos_VPE = FendaNo.Modelo.PE.TO.FiltroPensionValDocumentos_VPE_TO;
using LinqKit;
using PagoCesantia_MCL = EvbeLio.PP.Modelo.PagoCesantia_MCL;
using Parentesco_MPP = FendaNo.Modelo.PE.TO.Parentesco_MPP_TO;
using PensionAsignacion_MPE = FendaNo.Modelo.PE.TO.PensionAsignacion_MPE_TO;
using PensionMesada_MPE = EvbeLio.PE.Modelo.PensionMesada_MPE;
using PensionPorcentajeControl_MPE = FendaNo.Modelo.PE.TO.PensionPorcentajeControl_MPE_TO;
using PensionSilencioAdmin_MPE = EvbeLio.PE.Modelo.PensionSilencioAdmin_MPE;
using PensionSustitucion_MPE = EvbeLio.PE.Modelo.PensionSustitucion_MPE;
using PreOtroDocumento_MPE = EvbeLio.PE.Modelo.PreOtroDocumento_MPE;
using PresDocOTCriterio_MPE = EvbeLio.PE.Modelo.PresDocOTCriterio_MPE;
using PresDocPenCriterio_MPE = EvbeLio.PE.Modelo.PresDocPenCriterio_MPE;
using PresOTFondoPrivado_MPE = EvbeLio.PE.Modelo.PresOTFondoPrivado_MPE;
using PresOTOnOffCtrl_MPE = EvbeLio.PE.Modelo.PresOTOnOffCtrl_MPE;
using PresOTRespuesta_MPE = EvbeLio.PE.Modelo.PresOTRespuesta_MPE;
using PrestacionBono_MPE = EvbeLio.PE.Modelo.PrestacionBono_MPE;
using PrestacionError_MPE = FendaNo.Modelo.PE.TO.PrestacionError_MPE_TO;
using PrestacionFactorManual_MPE = EvbeLio.PE.Modelo.PrestacionFactorManual_MPE;
using PrestacionOTCtrl_MPE = EvbeLio.PE.Modelo.PrestacionOTCtrl_MPE;
using PrestacionOTRepresenta_MPE = EvbeLio.PE.Modelo.PrestacionOTRepresenta_MPE;
using PrestacionOT_VPE = EvbeLio.PE.Modelo.PrestacionOT_VPE;
using PrestacionPension_VPE = FendaNo.Modelo.PE.TO.PrestacionPension_VPE_TO;
using PrestacionPrevias_VPE = EvbeLio.PE.Modelo.PrestacionPrevias_VPE;
using PrestacionReverso_MPE = EvbeLio.PE.Modelo.PrestacionReverso_MPE;
using Reporte_MPE = FendaNo.Modelo.PE.TO.Reporte_MPE_TO;
using ReversarNomina_MPP = EvbeLio.PE.Modelo.ReversarNomina_MPP;
using SubTipoPension_MPE = EvbeLio.PE.Modelo.SubTipoPension_MPE;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Data.Entity;
using System.Linq.Expressions;
using TDocumentoXBono_MPE = EvbeLio.PE.Modelo.TDocumentoXBono_MPE;
using TDocumentoXTraslado_MPE = EvbeLio.PE.Modelo.TDocumentoXTraslado_MPE;
using TipoOTFallo_MPE = EvbeLio.PE.Modelo.TipoOTFallo_MPE;
using TipoOTInstancia_MPE = EvbeLio.PE.Modelo.TipoOTInstancia_MPE;
using TipoPreOtroDocumento_MPE = EvbeLio.PE.Modelo.TipoPreOtroDocumento_MPE;
using TipoPrestacionBono_MPE = EvbeLio.PE.Modelo.TipoPrestacionBono_MPE;
using TipoPrestacionOT_MPE = EvbeLio.PE.Modelo.TipoPrestacionOT_MPE;
using UsuarioExterno_MPE = FendaNo.Modelo.PE.TO.UsuarioExterno_MPE_TO;
using Vinculacion_MPP = EvbeLio.PP.Modelo.Vinculacion_MPP;

namespace EvbeLio.PE.BD.Contexto
{
    using PP = EvbeLio.PP.Modelo;
    using FM = EvbeLio.FM.Modelo;

    /// <summary>
    /// Tablas y llaves de las entidades de PEPrestacionContexto (sin ellas EF6 no arma el modelo y toda consulta falla antes
    /// de llegar a la base). Tomadas de los otros contextos que mapean la misma entidad (EF6 de EvbeLio y, si no, los de
    /// FendaNo.BD); las marcadas "supuestas" no las mapea ningún contexto: tabla por el nombre de la clase, llave por sus códigos.
    /// </summary>
    public partial class PEPrestacionContexto
    {
        /// <summary>
        /// EF6 calls this once when the model for this context type is first built and caches the
        /// result for later instances, so a change here takes effect on the next start of the
        /// process, not per context.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Keyed by the time-state and bond-state pair without a prestación, so each pair is a
            // single row. The per-prestación terms are read through PrestacionTiempoBono_VPE two
            // lines below.
            modelBuilder.Entity<PrestacionTiempoBono_MPE>().ToTable("PRESTACIONTIEMPOBONO_TPE").HasKey(m => new { m.CODESTADOTIEMPOBONO, m.CODESTADOPRESTACIONBONO });
            modelBuilder.Entity<EstadoTiempoBono_MPE>().ToTable("ESTADOTIEMPOBONO_TPE").HasKey(m => new { m.CODESTADOTIEMPOBONO });
            // SeleccionarBonoXEstado joins this set on CODPRESTACION and CODESTADOPRESTACIONBONO.
            // Since the key includes CODESTADOTIEMPOBONO, one bond can match several rows, which
            // that method collapses by grouping.
            modelBuilder.Entity<PrestacionTiempoBono_VPE>().ToTable("PRESTACIONTIEMPOBONO_VPE").HasKey(m => new { m.CODPRESTACION, m.CODESTADOTIEMPOBONO });
            // CargarProcesoPrestacionFiltro reads bond rows from this set joined by CODPRESTACION.
            // With that single-column key, each prestación is one entity object in tracked
            // queries.
            modelBuilder.Entity<PrestacionBono_VPE>().ToTable("PRESTACIONBONO_VPE").HasKey(m => m.CODPRESTACION);   // tabla y llave supuestas
            modelBuilder.Entity<BonoRespuesta_MPE>().ToTable("BONORESPUESTA_TPE").HasKey(m => m.CODPRESTACION);   // tabla y llave supuestas
            modelBuilder.Entity<ResultBonosTraslados_MPE>().ToTable("RESULTBONOSTRASLADOS_TPE").HasKey(m => m.CODRESULTBONOSTRASLADOS);   // tabla y llave supuestas
            modelBuilder.Entity<BonoActo_MPE>().ToTable("BONOACTO_TPE").HasKey(m => new { m.CODBONOACTO });
            modelBuilder.Entity<BonoActoDet_MPE>().ToTable("BONOACTODET_TPE").HasKey(m => new { m.CODBONOACTODET });
            modelBuilder.Entity<BonoActoFlujo_MPE>().ToTable("BONOACTOFLUJO_TPE").HasKey(m => new { m.CODBONOACTOFLUJO });
            modelBuilder.Entity<BonoResultado_MPE>().ToTable("BONORESULTADO_TPE").HasKey(m => m.CODBONORESULTADO);   // tabla y llave supuestas
            // One notification row per prestación and bond act. Find takes CODPRESTACION first,
            // then CODBONOACTO.
            modelBuilder.Entity<ActoNotifiBono_MPE>().ToTable("ACTONOTIFIBONO_TPE").HasKey(m => new { m.CODPRESTACION, m.CODBONOACTO });
            modelBuilder.Entity<BonoRecurso_MPE>().ToTable("BONORECURSO_TPE").HasKey(m => m.CODBONORECURSO);   // tabla y llave supuestas
            // One bond row per prestación. BonoPensionalBD relies on this when it takes
            // FirstOrDefault by CODPRESTACION and counts a bond once per prestación.
            modelBuilder.Entity<PrestacionBono_MPE>().ToTable("PRESTACIONBONO_TPE").HasKey(m => new { m.CODPRESTACION });
            // ExisteSolicitudPrestacionEnCurso and the bond loaders join on this key to read
            // ESESTADOFINAL and the state name.
            modelBuilder.Entity<EstadoPrestacionBono_MPE>().ToTable("ESTADOPRESTACIONBONO_TPE").HasKey(m => new { m.CODESTADOPRESTACIONBONO });
            modelBuilder.Entity<ProcesoPasoBono_MPE>().ToTable("PROCESOPASOBONO_TPE").HasKey(m => new { m.CODPROCESOPASOBONO });
            // BonoPensionalBD takes the highest value of this key per prestación as the current
            // step, so later steps need higher codes for that choice to hold.
            modelBuilder.Entity<ProcesoPrestacionBono_MPE>().ToTable("PROCESOPRESTACIONBONO_TPE").HasKey(m => new { m.CODPROCESOPRESTACIONBONO });
            modelBuilder.Entity<TipoPrestacionBono_MPE>().ToTable("TIPOPRESTACIONBONO_TPE").HasKey(m => m.CODTIPOPRESTACION);
            modelBuilder.Entity<TipoTramiteBono_MPE>().ToTable("TIPOTRAMITEBONO_TPE").HasKey(m => m.CODTIPOTRAMITE);
            // CargarDocumentos reads TDOCUMENTOXBONO_TPE through raw SQL, so this mapping does not
            // shape that query.
            modelBuilder.Entity<TDocumentoXBono_MPE>().ToTable("TDOCUMENTOXBONO_TPE").HasKey(m => m.CODTDOCXBONO);
            // FASE is part of the key, so the same document and criterion pair can hold one row
            // per phase. The criterion mappings for traslados, auxilios and OT follow the same
            // rule.
            modelBuilder.Entity<CriterioDocBono_MPE>().ToTable("CRITERIODOCBONO_TPE").HasKey(m => new { m.CODTDOCXBONO, m.CODCRITERIODOCUMENTO, m.FASE });
            // One stored document per prestación and document type in the model. CargarDocumentos
            // left-joins BONODOCUMENTO_TPE on the same two columns, giving one row per configured
            // type while the table holds each pair once.
            modelBuilder.Entity<BonoDocumento_MPE>().ToTable("BONODOCUMENTO_TPE").HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE});
            modelBuilder.Entity<BonoDocCriterio_MPE>().ToTable("BONODOCCRITERIO_TPE").HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE, m.CODCRITERIODOCUMENTO, m.FASE });
            // A prestación can appear in several assignments, once in each.
            modelBuilder.Entity<BonoAsignacionDet_MPE>().ToTable("BONOASIGNACIONDET_TPE").HasKey(m => new { m.CODPRESTACION, m.CODBONOASIGNACION });
            // Calculations have their own key rather than the prestación's, so one prestación can
            // have several. The payment list keeps only those with ESTADO "A".
            modelBuilder.Entity<CalculoPrestacionBono_MPE>().ToTable("CALCULOPRESTACIONBONO_TPE").HasKey(m => new { m.CODCALCULOPRESTACIONBONO });
            // The traslado mappings from here on largely follow the bond layout above, table for
            // table, with the same key shapes.
            modelBuilder.Entity<PrestacionTraslado_MPE>().ToTable("PRESTACIONTRASLADO_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<EstadoPrestacionTraslado_MPE>().ToTable("ESTADOPRESTACIONTRASLADO_TPE").HasKey(m => new { m.CODESTADOPRESTACIONTRASLADO });
            modelBuilder.Entity<ProcesoPasoTraslado_MPE>().ToTable("PROCESOPASOTRASLADO_TPE").HasKey(m => new { m.CODPROCESOPASOTRASLADO });
            modelBuilder.Entity<ProcesoPrestacionTraslado_MPE>().ToTable("PROCESOPRESTACIONTRASLADO_TPE").HasKey(m => new { m.CODPROCESOPRESTACIONTRASLADO });
            modelBuilder.Entity<TipoPrestacionTraslado_MPE>().ToTable("TIPOPRESTACIONTRASLADO_TPE").HasKey(m => m.CODTIPOPRESTACION);
            modelBuilder.Entity<TipoTramiteTraslado_MPE>().ToTable("TIPOTRAMITETRASLADO_TPE").HasKey(m => m.CODTIPOTRAMITE);
            modelBuilder.Entity<TDocumentoXTraslado_MPE>().ToTable("TDOCUMENTOXTRASLADO_TPE").HasKey(m => m.CODTDOCXTRASLADO);
            modelBuilder.Entity<CriterioDocTraslado_MPE>().ToTable("CRITERIODOCTRASLADO_TPE").HasKey(m => new { m.CODTDOCXTRASLADO, m.CODCRITERIODOCUMENTO, m.FASE });
            modelBuilder.Entity<TrasladoDocumento_MPE>().ToTable("TRASLADODOCUMENTO_TPE").HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE });
            modelBuilder.Entity<TrasladoDocCriterio_MPE>().ToTable("TRASLADODOCCRITERIO_TPE").HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE, m.CODCRITERIODOCUMENTO, m.FASE });
            modelBuilder.Entity<ActoNotifEstado_MPE>().ToTable("ACTONOTIFESTADO_TPE").HasKey(m => new { m.CODACTONOTIFESTADO });
            modelBuilder.Entity<ActoNotifAuxilio_MPE>().ToTable("ACTONOTIFAUXILIO_TPE").HasKey(m => new { m.CODPRESTACION, m.CODAUXILIOACTO });
            modelBuilder.Entity<ActoNotifPension_MPE>().ToTable("ACTONOTIFPENSION_TPE").HasKey(m => new { m.CODPRESTACION, m.CODPENSIONACTO });
            modelBuilder.Entity<TrasladoAsignacionDet_MPE>().ToTable("TRASLADOASIGNACIONDET_TPE").HasKey(m => new { m.CODPRESTACION, m.CODTRASLADOASIGNACION });
            // Keyed by the state pair only, like the bond term table. The per-prestación rows come
            // from PrestacionTiempoTraslado_VPE below.
            modelBuilder.Entity<PrestacionTiempoTraslado_MPE>().ToTable("PRESTACIONTIEMPOTRASLADO_TPE").HasKey(m => new { m.CODESTADOTIEMPOTRASLADO, m.CODESTADOPRESTACIONTRASLADO });
            modelBuilder.Entity<EstadoTiempoTraslado_MPE>().ToTable("ESTADOTIEMPOTRASLADO_TPE").HasKey(m => new { m.CODESTADOTIEMPOTRASLADO });
            modelBuilder.Entity<PrestacionTiempoTraslado_VPE>().ToTable("PRESTACIONTIEMPOTRASLADO_VPE").HasKey(m => new { m.CODPRESTACION, m.CODESTADOTIEMPOTRASLADO });
            modelBuilder.Entity<PrestacionTraslado_VPE>().ToTable("PRESTACIONTRASLADO_VPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<RegistroSemanasTraslado_MPE>().ToTable("REGISTROSEMENASTRASLADO_TPE").HasKey(m => new { m.CODREGISTROSEMENASTRASLADO });
            modelBuilder.Entity<TrasladoRespuesta_MPE>().ToTable("TRASLADORESPUESTA_TPE").HasKey(m => m.CODPRESTACION);   // tabla y llave supuestas
            modelBuilder.Entity<TrasladoActo_MPE>().ToTable("TRASLADOACTO_TPE").HasKey(m => new { m.CODTRASLADOACTO });
            modelBuilder.Entity<TrasladoActoDet_MPE>().ToTable("TRASLADOACTODET_TPE").HasKey(m => new { m.CODTRASLADOACTODET });
            modelBuilder.Entity<TrasladoActoFlujo_MPE>().ToTable("TRASLADOACTOFLUJO_TPE").HasKey(m => new { m.CODTRASLADOACTOFLUJO });
            // TrasladoResultado_MPE shares the key property name CODRESULTBONOSTRASLADOS with
            // ResultBonosTraslados_MPE but maps to its own table, so the two sets hold separate
            // rows.
            modelBuilder.Entity<TrasladoResultado_MPE>().ToTable("TRASLADORESULTADO_TPE").HasKey(m => m.CODRESULTBONOSTRASLADOS);   // tabla y llave supuestas
            modelBuilder.Entity<ActoNotifiTraslado_MPE>().ToTable("ACTONOTIFITRASLADO_TPE").HasKey(m => new { m.CODPRESTACION, m.CODTRASLADOACTO});
            modelBuilder.Entity<TrasladoRecurso_MPE>().ToTable("TRASLADORECURSO_TPE").HasKey(m => m.CODTRASLADORECURSO);   // tabla y llave supuestas
            modelBuilder.Entity<AuxilioActoFlujo_MPE>().ToTable("AUXILIOACTOFLUJO_TPE").HasKey(m => new { m.CODAUXILIOACTOFLUJO });
            modelBuilder.Entity<TipoOTXTipoTramite_MPE>().ToTable("TIPOOTXTIPOTRAMITE_TPE").HasKey(m => new { m.CODTIPOPRESTACION, m.CODTIPOTRAMITE });
            modelBuilder.Entity<PresOTFondoPrivado_MPE>().ToTable("PRESOTFONDOPRIVADO_TPE").HasKey(m => new { m.CODPENSIONFONDOPRIVADO });
            modelBuilder.Entity<PrestacionOTCtrl_MPE>().ToTable("PRESTACIONOTCTRL_TPE").HasKey(m => new { m.CODTIPOPRESTACION, m.CODTIPOTRAMITE });
            // The fund comes first in this key, so Find takes CODFONDO before CODPRESTACION.
            modelBuilder.Entity<CuotasPartesOT_MPE>().ToTable("CUOTASPARTESOT_TPE").HasKey(m => new { m.CODFONDO, m.CODPRESTACION });
            modelBuilder.Entity<CuotasPartesOT_H_MPE>().ToTable("CUOTASPARTESOT_H_TPE").HasKey(m => m.CODCUOTASPARTESOT);   // tabla y llave supuestas
            // Each prestación keeps numbered history entries by CONSECUTIVO. The detail below adds
            // CODFACTOR, giving one row per factor in each entry.
            modelBuilder.Entity<PreLiquidacion_H_MPE>().ToTable("PRELIQUIDACION_H_TPE").HasKey(m => new { m.CODPRESTACION, m.CONSECUTIVO });
            modelBuilder.Entity<PreLiquidacionDet_H_MPE>().ToTable("PRELIQUIDACIONDET_H_TPE").HasKey(m => new { m.CODPRESTACION, m.CONSECUTIVO, m.CODFACTOR });
            modelBuilder.Entity<PreOTSancionMora_MPE>().ToTable("PREOTSANCIONMORA_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<PreOTSancionMoraArchivo_MPE>().ToTable("PREOTSANCIONMORAARCHIVO_TPE").HasKey(m => new { m.CODPRESTACION, m.CODARCHIVO });
            modelBuilder.Entity<SancionMoraRespuesta_MPE>().ToTable("SANCIONMORARESPUESTA_TPE").HasKey(m => new { m.CODSANCIONMORARESPUESTA });
            modelBuilder.Entity<PreOtroDocumento_MPE>().ToTable("PREOTRODOCUMENTO_TPE").HasKey(m => new { m.CODPRESTACION, m.CONSECUTIVO });
            modelBuilder.Entity<TipoPreOtroDocumento_MPE>().ToTable("TIPOPREOTRODOCUMENTO_TPE").HasKey(m => new { m.CODTIPOPREOTRODOCUMENTO });
            modelBuilder.Entity<Concepto_MCL>().ToTable("CONCEPTO_TCL").HasKey(m => m.CODCONCEPTO);
            modelBuilder.Entity<Coleccion_MH>().ToTable("COLECCION_TH").HasKey(m => new { m.CODCOLECCION });
            // CLASECONCEPTO is a third key part here, so rows that differ only by class are
            // separate entities. HistoriaLabConsolidadaContexto keys the same table by two parts.
            modelBuilder.Entity<ColeccionConcepto_MCL>().ToTable("COLECCIONCONCEPTO_TCL").HasKey(m => new { m.CODCOLECCION, m.CODCONCEPTO,m.CLASECONCEPTO });
            // One motive row per prestación, result and consecutive. The considerativa and
            // resolutiva mappings further down use the same three-part key.
            modelBuilder.Entity<PrestacionMotivo_MPE>().ToTable("PRESTACIONMOTIVO_TPE").HasKey(m => new { m.CODPRESTACION, m.CODRESULTADO, m.CONSECUTIVO });   // tabla y llave supuestas
            modelBuilder.Entity<PresOTOnOffCtrl_MPE>().ToTable("PRESOTONOFFCTRL_TPE").HasKey(m => new { m.CODTIPOPRESTACION, m.CODTIPOTRAMITE});
            modelBuilder.Entity<FactorManualRef_MPE>().ToTable("FACTORMANUALREF_TPE").HasKey(m => new { m.CODPRESTACION, m.CODFACTOR });
            modelBuilder.Entity<TipoPensionHomologo_MPE>().ToTable("TIPOPENSIONHOMOLOGO_TPE").HasKey(m => m.CODPENSIONHOMOLOGO);   // tabla y llave supuestas
            modelBuilder.Entity<PensionMesada_MPE>().ToTable("PENSIONMESADA_TPE").HasKey(m => m.CODPRESTACION);
            // Keyed by the NOMBREFUNCION text, so each function name maps to one parameter row.
            modelBuilder.Entity<NumeroParametro_MPE>().ToTable("NUMEROPARAMETRO_TPE").HasKey(m => new { m.NOMBREFUNCION });
            modelBuilder.Entity<Empresa_MPP>().ToTable("EMPRESA_TPP").HasKey(m => new { m.CODEMPRESA });
            modelBuilder.Entity<ActoNotificaPresOT_MPE>().ToTable("ACTONOTIFICAPRESOT_TPE").HasKey(m => new { m.CODPRESTACION,m.CODPRESOTACTO });
            modelBuilder.Entity<Departamento_MH>().ToTable("DEPARTAMENTO_TH").HasKey(m => new { m.CODDEPARTAMENTO });
            modelBuilder.Entity<CausaRetiro_MPP>().ToTable("CAUSARETIRO_TPP").HasKey(m => new { m.CODCAUSARETIRO });
            modelBuilder.Entity<PensionadoRUAF_MPE>().ToTable("PENSIONADORUAF_VTPP").HasKey(m => new { m.NUMVINCULACION });
            modelBuilder.Entity<TiempoServicio_MPE>().ToTable("TIEMPOSERVICIO_TPE").HasKey(m => new { m.CODPRESTACIONECONOMICA });
            modelBuilder.Entity<ColeccionFactor_MPE>().ToTable("COLECCIONFACTOR_TPE").HasKey(m => new { m.CODCOLECCIONFACTOR, m.CODFACTOR });   // tabla y llave supuestas
            modelBuilder.Entity<CertificadoIRGalbedex_MFM>().ToTable("CERTIFICADOIRGALBEDEX_TFM").HasKey(m => new { m.CODEMPLEADO, m.VIGENCIA, m.FUENTE, m.CODCONCEPTO });   // tabla y llave supuestas
            modelBuilder.Entity<PagoCesantia_MCL>().ToTable("PAGOCESANTIA_TCL").HasKey(m => new { m.CODPAGOCESANTIA, });
            modelBuilder.Entity<PrestacionConsiderativa_MPE>().ToTable("PRESTACIONCONSIDERATIVA_TPE").HasKey(m => new { m.CODPRESTACION, m.CODRESULTADO, m.CONSECUTIVO });   // tabla y llave supuestas
            modelBuilder.Entity<PrestacionResolutiva_MPE>().ToTable("PRESTACIONRESOLUTIVA_TPE").HasKey(m => new { m.CODPRESTACION, m.CODRESULTADO, m.CONSECUTIVO });   // tabla y llave supuestas
            modelBuilder.Entity<PresOTRespuesta_MPE>().ToTable("PRESOTRESPUESTA_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<Embargos_MFM>().ToTable("EMBARGO_TFM").HasKey(m => new { m.CODEMBARGO });
            modelBuilder.Entity<EmbargosTipo_MFM>().ToTable("EMBARGOTIPO_TFM").HasKey(m => new { m.CODEMBARGOTIPO });
            // EmbargosAplica_MFM shares CODEMBARGO as its key with Embargos_MFM, so the model
            // allows at most one applied row per embargo.
            modelBuilder.Entity<EmbargosAplica_MFM>().ToTable("EMBARGOAPLICA_TFM").HasKey(m => new { m.CODEMBARGO });
            modelBuilder.Entity<EmbargosSubTipo_MFM>().ToTable("EMBARGOSUBTIPO_TFM").HasKey(m => new { m.CODEMBARGOSUBTIPO });
            modelBuilder.Entity<Tercero_MFM>().ToTable("TERCEROS_TFM").HasKey(m => new { m.CODTERCERO });
            modelBuilder.Entity<NovPeriodicas_MFM>().ToTable("NOVPERIODICA_TFM").HasKey(m => new { m.CODNOVPERIODICA });
            modelBuilder.Entity<MotivoNegacionSXM_MPE>().ToTable("MOTIVONEGACIONSXM_TPE").HasKey(m => m.CODMOTIVONEGACION);   // tabla y llave supuestas
            modelBuilder.Entity<PresOTFormOnOff_MPE>().ToTable("PRESOTFORMONOFF_TPE").HasKey(m => new { m.CODTIPOPRESTACION, m.CODTIPOTRAMITE });   // tabla y llave supuestas
            modelBuilder.Entity<PresOTFormReq_MPE>().ToTable("PRESOTFORMREQ_TPE").HasKey(m => new { m.CODTIPOPRESTACION, m.CODTIPOTRAMITE });   // tabla y llave supuestas
            // The same CODPRESTACIONECONOMICA can appear under different TIPO values, and the pair
            // identifies a row.
            modelBuilder.Entity<PrestacionPrevias_VPE>().ToTable("PRESTACIONPREVIAS_VPE").HasKey(m => new { m.TIPO, m.CODPRESTACIONECONOMICA });
            modelBuilder.Entity<PrestacionFalloCapital_MPE>().ToTable("PRESTACIONFALLOCAPITAL_TPE").HasKey(m => new { m.CODPRESTACION, m.NUMVINCULACION, m.FECHA, m.CODCONCEPTO });   // tabla y llave supuestas
            modelBuilder.Entity<ObservacionEmbargoSXM_MPE>().ToTable("OBSERVACIONEMBARGOSXM_TPE").HasKey(m => new { m.CODPRESTACIONECONOMICA, m.CODOBSERVACION });
            // Prestacion_MPE and PrestacionInfo_MPE are both keyed by CODPRESTACION, which is the
            // column BonoPensionalBD joins them on to the bond. At most one info row per
            // prestación exists in the model.
            modelBuilder.Entity<Prestacion_MPE>().ToTable("PRESTACION_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<PrestacionInfo_MPE>().ToTable("PRESTACIONINFO_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<PrestacionPension_MPE>().ToTable("PRESTACIONPENSION_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<ProcesoPrestacionPension_MPE>().ToTable("PROCESOPRESTACIONPENSION_TPE").HasKey(m => new { m.CODPROCESOPRESTACIONPENSION });
            modelBuilder.Entity<ProcesoPasoPension_MPE>().ToTable("PROCESOPASOPENSION_TPE").HasKey(m => new { m.CODPROCESOPASOPENSION });
            modelBuilder.Entity<EstadoPrestacionPension_MPE>().ToTable("ESTADOPRESTACIONPENSION_TPE").HasKey(m => new { m.CODESTADOPRESTACIONPENSION });
            modelBuilder.Entity<TipoPension_MPE>().ToTable("TIPOPENSION_TPE").HasKey(m => new { m.CODTIPOPENSION });
            // RegimenPension_MPE maps to REGIMENPENSIONES_TPP, while PP.RegimenPension_MPP maps to
            // REGIMENPENSION_TPP, so the class used in a query decides which table it reads.
            modelBuilder.Entity<RegimenPension_MPE>().ToTable("REGIMENPENSIONES_TPP").HasKey(m => new { m.CODREGIMENPENSIONES });
            modelBuilder.Entity<PP.RegimenPension_MPP>().ToTable("REGIMENPENSION_TPP").HasKey(m => m.CODREGIMENPENSION);   // tabla y llave supuestas
            modelBuilder.Entity<RegimenCesantia_MPE>().ToTable("REGIMENCESANTIA_TPP").HasKey(m => m.CODREGIMENCESANTIA);
            modelBuilder.Entity<PP.RegimenCesantiasFG_MPP>().ToTable("REGIMENCESANTIASFG_TPP").HasKey(m => m.CODREGIMENCESANTIASFG);
            modelBuilder.Entity<TipoTramitePension_MPE>().ToTable("TIPOTRAMITEPENSION_TPE").HasKey(m => new { m.CODTIPOTRAMITEPENSION });
            modelBuilder.Entity<PrestacionDocPension_MPE>().ToTable("PRESTACIONDOCPENSION_TPE").HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE });
            modelBuilder.Entity<TipoDocumentoPre_MPE>().ToTable("TIPODOCUMENTOPRE_TPE").HasKey(m => new { m.CODTIPODOCUMENTOPRE });
            modelBuilder.Entity<TDocumentoXTPension_MPE>().ToTable("TDOCUMENTOXTPENSION_TPE").HasKey(m => new { m.CODTDOCUMENTOXTPENSION });
            modelBuilder.Entity<PrestacionDocObs_MPE>().ToTable("PRESTACIONDOCOBS_TPE").HasKey(m => new { m.CODPRESTACIONDOCOBS });
            modelBuilder.Entity<PensionRepresenLegal_MPE>().ToTable("PENSIONREPRESENLEGAL_TPE").HasKey(m => new { m.CODPRESTACION });
            // The document number comes first in this key, so Find takes NUMDOCUMENTO before
            // CODPRESTACION.
            modelBuilder.Entity<PensionBeneficiario>().ToTable("PENSIONBENEFICIARIO_TPE").HasKey(m => new { m.NUMDOCUMENTO, m.CODPRESTACION });
            modelBuilder.Entity<CuentaTipo_MPE>().ToTable("CUENTATIPO_TPP").HasKey(m => m.CODCUENTATIPO);
            // SeleccionarPagoBono reads this whole set when it is asked for the bank list.
            modelBuilder.Entity<Banco_MPE>().ToTable("BANCO_TH").HasKey(m => new { m.CODBANCO });
            modelBuilder.Entity<EvbeLio.PP.Modelo.AliasNumeroDet_MH>().ToTable("ALIASNUMERODET_TH").HasKey(m => new {m.CODALIASNUMERO, m.CODENTRADA});
            // This is the same class BonoTransladoGeneralBD aliases as Empleado_MPP and queries by
            // CODEMPLEADO.
            modelBuilder.Entity<FendaNo.Modelo.Pensionado.Empleado_MPP>().ToTable("EMPLEADO_TPP").HasKey(m => m.CODEMPLEADO);
            modelBuilder.Entity<Vinculacion_MPP>().ToTable("VINCULACION_TPP").HasKey(m => new { m.NUMVINCULACION });
            modelBuilder.Entity<PP.VinculacionDet_MPP>().ToTable("VINCULACIONDET_TPP").HasKey(m => new { m.NUMVINCULACION, m.VINCULACIONDET });
            modelBuilder.Entity<VinculacionTipo_MPP>().ToTable("VINCULACIONTIPO_TPP").HasKey(m => new { m.CODVINCULACIONTIPO });
            modelBuilder.Entity<FendaNo.Modelo.PE.PEParticular.Docente_MPP>().ToTable("DOCENTE_TPP").HasKey(m => new { m.NUMVINCULACION });
            // Three employee classes read three different sources: Empleado here, Empleado_MPP
            // from EMPLEADO_TPP, and Empleado_MIPP from EMPLEADO_VIPP further down.
            modelBuilder.Entity<Empleado>().ToTable("VALIDACIONEMPLEADO_VIPE").HasKey(m => new { m.CODEMPLEADO });
            modelBuilder.Entity<PP.CargoEmpresa_MPP>().ToTable("CARGOEMPRESA_TPP").HasKey(m => m.CODCARGOEMPRESA);
            // The class name ends in _MPE, but the rows come from DEPENDENCIA_TEO.
            modelBuilder.Entity<Dependencia_MPE>().ToTable("DEPENDENCIA_TEO").HasKey(m => m.CODDEPENDENCIA);
            modelBuilder.Entity<DependenciaGobiernaXTipo>().ToTable("DEPENDENCIAGOBIERNAXTIPO_VREO").HasKey(m => new { m.CODDEPENDENCIA });
            modelBuilder.Entity<FondoPrivado_MPE>().ToTable("FONDOPRIVADO_TPE").HasKey(m => new { m.CODFONDOPRIVADO });
            modelBuilder.Entity<PensionFondoPrivado_MPE>().ToTable("PENSIONFONDOPRIVADO_TPE").HasKey(m => new { m.CODPENSIONFONDOPRIVADO });
            modelBuilder.Entity<PensionTipoCondicion_MPE>().ToTable("PENSIONTIPOCONDICION_TPE").HasKey(m => new { m.CODPENSIONTIPOCONDICION});
            modelBuilder.Entity<PensionTipoCondicion2_MPE>().ToTable("PENSIONTIPOCONDICION2_TPE").HasKey(m => m.CODPENSIONTIPOCONDICION);   // tabla y llave supuestas
            modelBuilder.Entity<FM.Afiliado_MFM>().ToTable("AFILIADO_TFM").HasKey(m => new { m.CODAFILIADO });
            modelBuilder.Entity<FiltroPensionValDocumentos_VPE>().ToTable("FILTROPENSIONVALDOCUMENTOS_VPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<PrestacionPension_VPE>().ToTable("PRESTACIONPENSION_VPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<TipoTramiteAuxilio_MPE>().ToTable("TIPOTRAMITEAUXILIO_TPE").HasKey(m => new { m.CODTIPOTRAMITE });
            modelBuilder.Entity<ProcesoPrestacionAuxilio_MPE>().ToTable("PROCESOPRESTACIONAUXILIO_TPE").HasKey(m => new { m.CODPROCESOPRESTACION });
            modelBuilder.Entity<ProcesoPasoAuxilio_MPE>().ToTable("PROCESOPASOAUXILIO_TPE").HasKey(m => new { m.CODPROCESOPASO });
            modelBuilder.Entity<EstadoPrestacionAuxilio_MPE>().ToTable("ESTADOPRESTACIONAUXILIO_TPE").HasKey(m => new { m.CODESTADOPRESTACION });
            modelBuilder.Entity<Auxilio_MPE>().ToTable("AUXILIO_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<AuxilioApoderado_MPE>().ToTable("AUXILIOAPODERADO_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<AuxilioSolicitanteExterno_MPE>().ToTable("AUXILIOSOLICITANTEEXTERNO_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<AuxilioBeneficiario_MPE>().ToTable("AUXILIOBENEFICIARIO_TPE").HasKey(m => new { m.CODAUXILIOBENEFICIARIO });
            modelBuilder.Entity<TipoPrestacionAuxilio_MPE>().ToTable("TIPOPRESTACIONAUXILIO_TPE").HasKey(m => new { m.CODTIPOPRESTACION });
            // Ignore keeps the class out of the model altogether, so it needs no table or HasKey.
            // The other Ignore lines below work the same way.
            modelBuilder.Ignore<EstadoPasoAuxilio_MPE>();   // clase sin columnas: nada la lee
            modelBuilder.Entity<Empleado_MIPP>().ToTable("EMPLEADO_VIPP").HasKey(m => new { m.CODEMPLEADO });
            modelBuilder.Entity<TipoPersonaAuxilio_MPE>().ToTable("TIPOPERSONAAUXILIO_TPE").HasKey(m => new { m.CODTIPOPERSONA });
            modelBuilder.Entity<TipoDocumento_MPP>().ToTable("TIPODOCUMENTO_TPP").HasKey(m => m.CODTIPODOCUMENTO);
            modelBuilder.Entity<Parentesco_MPP>().ToTable("PARENTESCO_TPP").HasKey(m => m.CODPARENTESCO);
            modelBuilder.Entity<TdocumentoXTauxilio_MPE>().ToTable("TDOCUMENTOXTAUXILIO_TPE").HasKey(m => new { m.CODTDOCUMENTOXTAUXILIO });
            modelBuilder.Entity<CriterioDocAuxilio_MPE>().ToTable("CRITERIODOCAUXILIO_TPE").HasKey(m => new { m.CODTDOCUMENTOXTAUXILIO, m.CODCRITERIODOCUMENTO, m.FASE });
            modelBuilder.Entity<PrestacionDocAuxilio_MPE>().ToTable("PRESTACIONDOCAUXILIO_TPE").HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE });
            modelBuilder.Entity<PresDocAuxCriterio_MPE>().ToTable("PRESDOCAUXCRITERIO_TPE").HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE, m.CODCRITERIODOCUMENTO, m.FASE });
            // User rows are keyed by the USUARIO text. The role table below pairs ROL and USUARIO,
            // so a user holds each role once.
            modelBuilder.Entity<Usuario_MH>().ToTable("USUARIO_TH").HasKey(m => new { m.USUARIO });
            modelBuilder.Entity<RolAccion_MH>().ToTable("ROLACCION_TH").HasKey(m => new {m.ROL, m.CODACCION});
            modelBuilder.Entity<FM.RolUsuario_MH>().ToTable("ROLUSUARIO_TH").HasKey(m => new {m.ROL, m.USUARIO});
            modelBuilder.Entity<TipoSolicitante_MPE>().ToTable("TIPOSOLICITANTE_TPE").HasKey(m => new { m.CODTIPOSOLICITANTE });
            modelBuilder.Entity<CriterioDocumento_MPE>().ToTable("CRITERIODOCUMENTO_TPE").HasKey(m => new { m.CODCRITERIODOCUMENTO });
            modelBuilder.Ignore<EstadoTiempoAuxilio_MPE>();   // clase sin columnas: nada la lee
            modelBuilder.Entity<PrestacionTiempoAuxilio_MPE>().ToTable("PRESTACIONTIEMPOAUXILIO_TPE").HasKey(m => new { m.CODESTADOTIEMPO, m.CODESTADOPRESTACION });   // tabla y llave supuestas
            // The key is CODCONEXION, while BonoTransladoGeneralBD.SeleccionarEntidad filters by
            // CODENTIDAD with a Where. Two ENTIDAD_TH rows sharing CODCONEXION would come back as
            // one object in tracked queries.
            modelBuilder.Entity<Entidad_MH>().ToTable("ENTIDAD_TH").HasKey(m => new { m.CODCONEXION });
            modelBuilder.Entity<PrestacionTiempoAuxilio_MVPE>().ToTable("PRESTACIONTIEMPOAUXILIO_VPE").HasKey(m => new { m.CODPRESTACION, m.CODESTADOTIEMPO });
            modelBuilder.Entity<PrestacionError_MPE>().ToTable("PRESTACIONERROR_TPE").HasKey(m => new { m.CODPRESTACIONERROR });
            modelBuilder.Entity<HistoriaSalarialAuxilio_MPE>().ToTable("HISTORIASALARIALAUXILIO_TPE").HasKey(m => new { m.CODHISTORIASALARIAL });
            modelBuilder.Entity<PrestacionTiempoPension_MVPE>().ToTable("PRESTACIONTIEMPOPENSION_VPE").HasKey(m => new { m.CODPRESTACION, m.CODESTADOPRESTACION });   // tabla y llave supuestas
            modelBuilder.Entity<PensionAsignacion_MPE>().ToTable("PENSIONASIGNACION_TPE").HasKey(m => new { m.CODPENSIONASIGNACION });
            modelBuilder.Entity<PensionAsignacionDet_MPE>().ToTable("PENSIONASIGNACIONDET_TPE").HasKey(m => new { m.CODPRESTACION, m.CODPENSIONASIGNACION });
            // Unlike the bond, traslado, auxilio and OT criterion mappings, this key has no FASE,
            // so there is one row per pension document and criterion.
            modelBuilder.Entity<CriterioDocPension_MPE>().ToTable("CRITERIODOCPENSION_TPE").HasKey(m => new { m.CODTDOCUMENTOXTPENSION, m.CODCRITERIODOCUMENTO });
            modelBuilder.Entity<PresDocPenCriterio_MPE>().ToTable("PRESDOCPENCRITERIO_TPE").HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE, m.CODCRITERIODOCUMENTO });
            // The same document number under two document types gives two separate external users.
            modelBuilder.Entity<UsuarioExterno_MPE>().ToTable("USUARIOEXTERNO_TH").HasKey(m => new { m.CODTIPODOCUMENTO, m.NUMERODOCUMENTO });
            modelBuilder.Ignore<AuxilioAsignacion_MPE>();   // clase sin columnas: nada la lee
            modelBuilder.Entity<AuxilioAsignacionDet_MPE>().ToTable("AUXILIOASIGNACIONDET_TPE").HasKey(m => new { m.CODPRESTACION, m.CODAUXILIOASIGNACION });
            modelBuilder.Entity<PrestacionLiquidacionDet_MPE>().ToTable("PRESTACIONLIQUIDACIONDET_TPE").HasKey(m => new { m.CODPRESTACION, m.CODFACTOR});
            modelBuilder.Entity<CuotasPartesPension_MPE>().ToTable("CUOTASPARTESPENSION_TPE").HasKey(m => new { m.CODFONDO, m.CODPRESTACION });
            modelBuilder.Entity<PrestacionLiquidacion_MPE>().ToTable("PRESTACIONLIQUIDACION_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<PrestacionObs_MPE>().ToTable("PRESTACIONOBS_TPE").HasKey(m => new { m.CODPRESTACIONOBS });
            // These map the USUARIO_TFM and ROLUSUARIO_TFM tables, distinct from the USUARIO_TH
            // and ROLUSUARIO_TH mappings above, with the same key shapes.
            modelBuilder.Entity<FM.Usuario_MFM>().ToTable("USUARIO_TFM").HasKey(m => new { m.USUARIO });
            modelBuilder.Entity<RolUsuario_MFM>().ToTable("ROLUSUARIO_TFM").HasKey(m => new { m.ROL, m.USUARIO });
            // The control tables are keyed by COMBINACION and CONSECUTIVO, so each combination
            // holds a numbered series of rows. The auxilio and beneficiary control mappings use
            // the same shape.
            modelBuilder.Entity<PensionPorcentajeControl_MPE>().ToTable("PENSIONPORCENTAJECONTROL_TPE").HasKey(m => new { m.COMBINACION, m.CONSECUTIVO });   // tabla y llave supuestas
            modelBuilder.Entity<AuxilioPorcentajeControl_MPE>().ToTable("AUXILIOPORCENTAJECONTROL_TPE").HasKey(m => new { m.COMBINACION, m.CONSECUTIVO });
            modelBuilder.Entity<PrestacionFactor_MPE>().ToTable("PRESTACIONFACTOR_TPE").HasKey(m => new { m.CODFACTOR });
            // One row per factor for each liquidation type, prestación type and trámite. The table
            // name ends in _TFM although the class is _MPE.
            modelBuilder.Entity<PrestacionFormula_MPE>().ToTable("PRESTACIONFORMULA_TFM").HasKey(m => new { m.CODTIPOPRESTACIONLIQ, m.CODTIPOPRESTACION, m.CODTIPOTRAMITE, m.CODFACTOR });
            modelBuilder.Entity<TipoPrestacionLiq_MPE>().ToTable("TIPOPRESTACIONLIQ_TPE").HasKey(m => new { m.CODTIPOPRESTACIONLIQ });
            modelBuilder.Entity<EvbeLio.CL.Modelo.VariableEsquema_MCL>().ToTable("VARIABLEESQUEMA_TCL").HasKey(m => new { m.CODVARIABLE, m.SECUENCIA });
            // Keyed by PORCENTAJE, so two rows with the same percentage are read as one entity in
            // tracked queries.
            modelBuilder.Entity<IndemnizacionMeses_MPE>().ToTable("INDEMNIZACIONMESES_TPE").HasKey(m => m.PORCENTAJE);   // tabla y llave supuestas
            // One adjustment row per table, period and month.
            modelBuilder.Entity<TablaAjusteDet_MCL>().ToTable("TABLAAJUSTEDET_TCL").HasKey(m => new { m.CODTABLAAJUSTE, m.PERIODO, m.MES});
            modelBuilder.Entity<CuotasPartesPension_H_MPE>().ToTable("CUOTASPARTESPENSION_H_TPE").HasKey(m => m.CODCUOTASPARTESPENSION);   // tabla y llave supuestas
            modelBuilder.Entity<Peticion_MPE>().ToTable("PETICION_TH").HasKey(m => new { m.CODPETICION });
            modelBuilder.Entity<PeticionArchivo_MPE>().ToTable("PETICIONARCHIVO_TH").HasKey(m => new { m.CODPETICION, m.TIPOARCHIVO });
            modelBuilder.Entity<AuxilioBeneficiarioControl_MPE>().ToTable("AUXILIOBENEFICIARIOCONTROL_TPE").HasKey(m => new { m.COMBINACION, m.CONSECUTIVO });
            // The member names in the anonymous type have no effect. Their order sets the key
            // order for Find: entity, employee, then vinculación.
            modelBuilder.Entity<PP.AfiliacionFondo_MFM>().ToTable("AFILIACIONFONDO_TFM").HasKey(m => new { CODENTIDAD = m.CODENTIDAD, CODEMPLEADO = m.CODEMPLEADO, NUMVINCULACION = m.NUMVINCULACION });
            modelBuilder.Entity<ProcesoPasoOT_MPE>().ToTable("PROCESOPASOOT_TPE").HasKey(m => new { m.CODPROCESOPASO });
            modelBuilder.Entity<ProcesoPrestacionOT_MPE>().ToTable("PROCESOPRESTACIONOT_TPE").HasKey(m => new { m.CODPROCESOPRESTACION });
            modelBuilder.Entity<Ciudad_MPE>().ToTable("CIUDAD_TH").HasKey(m => new { m.CODCIUDAD });
            modelBuilder.Entity<PrestacionOTCes_MPE>().ToTable("PRESTACIONOTCES_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<PrestacionOTPen_MPE>().ToTable("PRESTACIONOTPEN_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<PrestacionOTAux_MPE>().ToTable("PRESTACIONOTAUX_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<EstadoPrestacionOT_MPE>().ToTable("ESTADOPRESTACIONOT_TPE").HasKey(m => new { m.CODESTADOPRESTACION });
            modelBuilder.Entity<TipoPrestacionOT_MPE>().ToTable("TIPOPRESTACIONOT_TPE").HasKey(m => new { m.CODTIPOPRESTACION});
            modelBuilder.Entity<TipoTramiteOT_MPE>().ToTable("TIPOTRAMITEOT_TPE").HasKey(m => new { m.CODTIPOTRAMITE });
            modelBuilder.Entity<PrestacionOT_VPE>().ToTable("PRESTACIONOT_VPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<NivelContratacion_MPE>().ToTable("NIVELCONTRATACION_TPP").HasKey(m => new { m.CODNIVELCONTRATACION });
            modelBuilder.Entity<PresOTAsignacionDet_MPE>().ToTable("PRESOTASIGNACIONDET_TPE").HasKey(m => new { m.CODPRESTACION, m.CODASIGNACION });
            modelBuilder.Entity<PrestacionOTConfigDoc_MPE>().ToTable("PRESTACIONOTCONFIGDOC_TPE").HasKey(m => new { m.CODPRESTACIONOTCONFIG });
            modelBuilder.Entity<CriterioDocOT_MPE>().ToTable("CRITERIODOCOT_TPE").HasKey(m => new { m.CODPRESTACIONOTCONFIG, m.CODCRITERIODOCUMENTO, m.FASE });
            modelBuilder.Entity<PrestacionDocOT_MPE>().ToTable("PRESTACIONDOCOT_TPE").HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE });
            modelBuilder.Entity<PresDocOTCriterio_MPE>().ToTable("PRESDOCOTCRITERIO_TPE").HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE, m.CODCRITERIODOCUMENTO, m.FASE });
            modelBuilder.Entity<PrestacionOTGest_VPE>().ToTable("PRESTACIONOTGEST_VPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<PrestacionOTRepresenta_MPE>().ToTable("PRESTACIONOTREPRESENTA_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<PrestacionOTFallo_MPE>().ToTable("PRESTACIONOTFALLO_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<SubTipoPension_MPE>().ToTable("SUBTIPOPENSION_TPE").HasKey(m => new { m.CODSUBTIPOPENSION });
            modelBuilder.Entity<SubTipoXTipoPension_MPE>().ToTable("SUBTIPOXTIPOPENSION_TPE").HasKey(m => new { m.CODTIPOPENSION, m.CODPENSIONTIPOPENSIONADO });
            modelBuilder.Entity<FendaNo.Modelo.Pensionado.Pensionado_MPP>().ToTable("PENSIONADO_TPP").HasKey(m => m.NUMVINCULACION);
            modelBuilder.Entity<PensionSilencioAdmin_MPE>().ToTable("PENSIONSILENCIOADMIN_TPE").HasKey(m => m.CODPRESTACION);
            // One row per employee and TIPOPROCESO.
            modelBuilder.Entity<PrestacionEmpleado_MPE>().ToTable("PRESTACIONEMPLEADO_TPE").HasKey(m => new { m.CODEMPLEADO, m.TIPOPROCESO });   // tabla y llave supuestas
            modelBuilder.Entity<PensionSustitucion_MPE>().ToTable("PENSIONSUSTITUCION_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<PP.Pension_MPP>().ToTable("PENSION_TPP").HasKey(m => m.CODPENSION);
            modelBuilder.Entity<FendaNo.Modelo.Pensionado.TipoPrestacion_MPP>().ToTable("TIPOPRESTACION_TPP").HasKey(m => m.CODTIPOPRESTACION);
            modelBuilder.Entity<PrestacionOTBeneficiario>().ToTable("PRESTACIONOTBENEFICIARIO_TPE").HasKey(m => m.CODPRESTACIONOTBENEFICIARIO);
            modelBuilder.Entity<PensionBeneficiarioControl_MPE>().ToTable("PENSIONBENEFICIARIOCONTROL_TPE").HasKey(m => new { m.COMBINACION, m.CONSECUTIVO });   // tabla y llave supuestas
            modelBuilder.Entity<AccionObjeto_MH>().ToTable("ACCIONOBJETO_TH").HasKey(m => new {m.CODACCION, m.OBJETO, m.PERMISO});
            // The key has seven parts, and Find needs all seven values in exactly this order.
            modelBuilder.Entity<EvbeLio.CL.Modelo.Liquidacion_MCL>().ToTable("LIQUIDACION_TCL").HasKey(m => new { m.NUMVINCULACION, m.CODCONCEPTO, m.FECHA, m.CODPROCEDENCIA, m.CODNOMINA, m.CLASECONCEPTO, m.SECUENCIA });
            modelBuilder.Entity<PrestacionFactorManual_MPE>().ToTable("PRESTACIONFACTORMANUAL_TPE").HasKey(m => new { m.CODPRESTACION, m.CODFACTOR });
            modelBuilder.Entity<FactorManualConfiguracion_MPE>().ToTable("FACTORMANUALCONFIGURACION_TPE").HasKey(m => new { m.CODFACTORMANUALTIPO, m.CODTIPOPRESTACION, m.CODTIPOTRAMITE });   // tabla y llave supuestas
            modelBuilder.Entity<FactorManualTipoOperacion_MPE>().ToTable("FACTORMANUALTIPOOPERACION_TPE").HasKey(m => new { m.CODFACTORMANUALTIPOOPERACION });
            modelBuilder.Entity<FactorManualTipoValor_MPE>().ToTable("FACTORMANUALTIPOVALOR_TPE").HasKey(m => new { m.CODFACTORMANUALTIPOVALOR });
            modelBuilder.Entity<LiquidacionFactor_MPE>().ToTable("LIQUIDACIONFACTOR_TPE").HasKey(m => new { m.CODPRESTACIONECONOMICA });
            modelBuilder.Entity<LiquidacionFactorDetalle_MPE>().ToTable("LIQUIDACIONFACTORDETALLE_TPE").HasKey(m => new { m.CODPRESTACIONECONOMICA, m.CONSECUTIVO });
            modelBuilder.Entity<FendaNo.Modelo.PE.PEParticular.Factor_MPE>().ToTable("FACTOR_TPE").HasKey(m => new { m.CODFACTOR });
            modelBuilder.Entity<EvbeLio.PE.Modelo.ProcesoPrestacion_MPE>().ToTable("PROCESOPRESTACION_TPE").HasKey(m => new { m.CODPROCESOPRESTACION });
            modelBuilder.Ignore<PrestacionTiempoOT_MVPE>();   // clase sin columnas: nada la lee
            modelBuilder.Entity<TipoPrestacion_MPE>().ToTable("TIPOPRESTACION_TPE").HasKey(m => new { m.CODTIPOPRESTACION });
            modelBuilder.Entity<PrestacionEstado_MPE>().ToTable("PRESTACIONESTADO_TPE").HasKey(m => m.CODPRESTACION);   // tabla y llave supuestas
            modelBuilder.Entity<TipoOTFallo_MPE>().ToTable("TIPOOTFALLO_TPE").HasKey(m => new { m.CODTIPOFALLO });
            modelBuilder.Entity<TipoOTInstancia_MPE>().ToTable("TIPOOTINSTANCIA_TPE").HasKey(m => new { m.CODTIPOINSTANCIA });
            modelBuilder.Entity<Reporte_MPE>().ToTable("REPORTE_TH").HasKey(m => new { m.CODREPORTE });
            modelBuilder.Entity<PensionActo_MPE>().ToTable("PENSIONACTO_TPE").HasKey(m => new { m.CODPENSIONACTO });
            modelBuilder.Entity<AuxilioActo_MPE>().ToTable("AUXILIOACTO_TPE").HasKey(m => new { m.CODAUXILIOACTO });
            // The class name differs from the table, so queries on PrestacionReverso_MPE read
            // REVERSARPENSION_TPE.
            modelBuilder.Entity<PrestacionReverso_MPE>().ToTable("REVERSARPENSION_TPE").HasKey(m => new { m.CODREVERSO });
            modelBuilder.Entity<ReversarNomina_MPP>().ToTable("REVERSARNOMINA_TPP").HasKey(m => new { m.CODREVERSONOMINA });
            modelBuilder.Entity<ReversarNominaDoc_MPP>().ToTable("REVERSARNOMINADOC_TPP").HasKey(m => new { m.CODREVERSONOMINADOC });
            modelBuilder.Entity<PrestacionOTPensionado_MPE>().ToTable("PRESTACIONOTPENSIONADO_TPE").HasKey(m => m.CODPRESTACION);   // tabla y llave supuestas
            modelBuilder.Entity<ProcesoPasoXTipo_MPE>().ToTable("PROCESOPASOXTIPO_TPE").HasKey(m => new { m.CODPROCESOPASO, m.ORDEN });   // tabla y llave supuestas
            modelBuilder.Entity<ProcesoAccionSM_MPE>().ToTable("PROCESOACCIONSM_TPE").HasKey(m => new { m.CODPROCESOPASOSTE, m.CODESTADOPASOSTE, m.CODESTADOPRESTACIONSTE });   // tabla y llave supuestas
            // The key is the document type and number pair.
            // BonoTransladoGeneralBD.ValidarUsuarioAFP joins this set to UsuarioExterno_MPE on the
            // document number alone.
            modelBuilder.Entity<AFP_MH>().ToTable("AFP_TH").HasKey(m => new {m.CODTIPODOCUMENTO, m.NUMERODOCUMENTO});

            // The base call comes last so that the base class's own configuration is applied on
            // top of the mappings above.
            base.OnModelCreating(modelBuilder);
        }
    }
}
