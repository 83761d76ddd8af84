/*
 * Binds a large set of model types to database objects through Entity Framework Core. Each DbSet
 * property exposes one type for LINQ queries and change tracking. OnModelCreating gives every one
 * of those types an explicit table or view name and a primary key, single or composite, instead of
 * the names and keys EF Core would infer. Both constructors only forward their arguments to
 * DbContextoBase. Every DbSet declared below has a matching mapping line, so a new set needs its
 * own ToTable and HasKey call to keep that pairing.
 */
using Microsoft.EntityFrameworkCore;
using FendaNo.Modelo.PE.TO;
using FendaNo.Modelo.PP.TO;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM.TO;
using FendaNo.Modelo.FM;
using Parentesco_MPP_TO = FendaNo.Modelo.PE.TO.Parentesco_MPP_TO;
using Entidad_MH_TO = FendaNo.Modelo.PE.TO.Entidad_MH_TO;
using Vinculacion_MPP_TO = FendaNo.Modelo.PE.TO.Vinculacion_MPP_TO;

namespace FendaNo.BD.Contexto.TO
{
    /// <summary>
    /// Holds no state of its own beyond the DbSet properties, and nothing here overrides saving or
    /// querying. Any behaviour beyond the mapping comes from DbContextoBase or from EF Core itself.
    /// </summary>
    public class PEPrestacionContexto_TO : DbContextoBase
    {
        /// <summary>
        /// Takes options typed to this context, so options built for a different context type can't
        /// be passed in by mistake. The options and the AuditoriaInfo_M instance go to
        /// DbContextoBase unchanged; the body does nothing.
        /// </summary>
        public PEPrestacionContexto_TO(DbContextOptions<PEPrestacionContexto_TO> options, AuditoriaInfo_M auditoriaInfo)
            : base(options, auditoriaInfo)
        { }
        /// <summary>
        /// Second way to build the context, from a Motor value and a connection string, both passed
        /// straight to DbContextoBase. Nothing in this class checks either value.
        /// </summary>
        public PEPrestacionContexto_TO(Motor motor, string cadenaConexion)
            : base(motor, cadenaConexion)
        { }
        /// <summary>
        /// EF Core assigns each DbSet property that has a setter when the context is created, so
        /// none of these need initializing here. The property name only serves callers, because
        /// OnModelCreating sets every table name explicitly. Renaming a property changes the code
        /// that queries it, not the table it reads.
        /// </summary>
        public DbSet<Prestacion_MPE_TO> Prestacion_MPE { get; set; }
        public DbSet<PrestacionInfo_MPE_TO> PrestacionInfo_MPE { get; set; }
        public DbSet<PrestacionPension_MPE_TO> PrestacionPension_MPE { get; set; }
        public DbSet<ProcesoPrestacionPension_MPE_TO> ProcesoPrestacionPension_MPE { get; set; }
        public DbSet<ProcesoPasoPension_MPE_TO> ProcesoPasoPension_MPE { get; set; }
        public DbSet<EstadoPrestacionPension_MPE_TO> EstadoPrestacionPension_MPE { get; set; }
        public DbSet<TipoPension_MPE_TO> TipoPension_MPE { get; set; }
        public DbSet<RegimenPension_MPE_TO> RegimenPension_MPE { get; set; }
        public DbSet<TipoTramitePension_MPE_TO> TipoTramitePension_MPE { get; set; }
        public DbSet<PrestacionDocPension_MPE_TO> PrestacionDocPension_MPE { get; set; }
        public DbSet<TipoDocumentoPre_MPE_TO> TipoDocumentoPre_MPE { get; set; }
        public DbSet<TDocumentoXTPension_MPE_TO> TDocumentoXTPension_MPE { get; set; }
        public DbSet<PrestacionDocObs_MPE_TO> PrestacionDocObs_MPE { get; set; }
        public DbSet<PensionRepresenLegal_MPE_TO> PensionRepresenLegal_MPE { get; set; }
        public DbSet<PensionBeneficiario_TO> PensionBeneficiario { get; set; }
        public DbSet<CuentaTipo_MPE_TO> CuentaTipo_MPE { get; set; }
        public DbSet<Banco_MPE_TO> Banco_MPE { get; set; }
        public DbSet<AliasNumeroDet_MH_TO> AliasNumeroDet_MH { get; set; }
        public DbSet<Empleado_MPP_TO> Empleado_MPP { get; set; }
        public DbSet<Vinculacion_MPP_TO> Vinculacion_MPP { get; set; }
        public DbSet<VinculacionDet_MPP_TO> VinculacionDet_MPP { get; set; }
        public DbSet<VinculacionTipo_MPP_TO> VinculacionTipo_MPP { get; set; }
        public DbSet<Docente_MPP_TO> Docente_MPP { get; set; }
        /// <summary>
        /// Empleado_TO reads VALIDACIONEMPLEADO_VIPE and keys on CODEMPLEADO, the same key name
        /// Empleado_MPP uses over EMPLEADO_TPP. They are two distinct entity types, so an instance
        /// loaded through one set is never tracked as the other.
        /// </summary>
        public DbSet<Empleado_TO> Empleado { get; set; }
        public DbSet<Dependencia_MPE_TO> Dependencia_MPE { get; set; }
        public DbSet<DependenciaGobiernaXTipo_TO> DependenciaGobiernaXTipo { get; set; }
        public DbSet<FondoPrivado_MPE_TO> FondoPrivado_MPE { get; set; }
        public DbSet<PensionFondoPrivado_MPE_TO> PensionFondoPrivado_MPE { get; set; }
        public DbSet<PensionTipoCondicion_MPE_TO> PensionTipoCondicion_MPE { get; set; }
        public DbSet<Afiliado_MFM_TO> Afiliado_MFM { get; set; }

        /// <summary>
        /// These two sets, like the other classes ending in _VPE or _VIPE, point at objects with
        /// those suffixes but are mapped with ToTable. EF Core therefore treats them as ordinary
        /// tables and will generate INSERT, UPDATE or DELETE statements for them if tracked
        /// entities change. Only CiudadColombia_VPP is mapped with ToView.
        /// </summary>
        public DbSet<FiltroPensionValDocumentos_VPE_TO> FiltroPensionValDocumentos_VPE { get; set; }
        public DbSet<PrestacionPension_VPE_TO> PrestacionPension_VPE { get; set; }

        public DbSet<TipoTramiteAuxilio_MPE_TO> TipoTramiteAuxilio_MPE { get; set; }
        public DbSet<ProcesoPrestacionAuxilio_MPE_TO> ProcesoPrestacionAuxilio_MPE { get; set; }
        public DbSet<ProcesoPasoAuxilio_MPE_TO> ProcesoPasoAuxilio_MPE { get; set; }
        public DbSet<EstadoPrestacionAuxilio_MPE_TO> EstadoPrestacionAuxilio_MPE { get; set; }
        public DbSet<Auxilio_MPE_TO> Auxilio_MPE { get; set; }
        public DbSet<AuxilioApoderado_MPE_TO> AuxilioApoderado_MPE { get; set; }
        public DbSet<AuxilioSolicitanteExterno_MPE_TO> AuxilioSolicitanteExterno_MPE { get; set; }
        public DbSet<AuxilioBeneficiario_MPE_TO> AuxilioBeneficiario_MPE { get; set; }
        public DbSet<TipoPrestacionAuxilio_MPE_TO> TipoPrestacionAuxilio_MPE { get; set; }
        public DbSet<TipoPersonaAuxilio_MPE_TO> TipoPersonaAuxilio_MPE { get; set; }
        public DbSet<TipoDocumento_MPP_TO> TipoDocumento_MPP { get; set; }
        public DbSet<Parentesco_MPP_TO> Parentesco_MPP { get; set; }
        public DbSet<TdocumentoXTauxilio_MPE_TO> TdocumentoXTauxilio_MPE { get; set; }
        public DbSet<CriterioDocAuxilio_MPE_TO> CriterioDocAuxilio_MPE { get; set; }
        public DbSet<PrestacionDocAuxilio_MPE_TO> PrestacionDocAuxilio_MPE { get; set; }

        public DbSet<PresDocAuxCriterio_MPE_TO> PresDocAuxCriterio_MPE { get; set; }

        public DbSet<Usuario_MH_TO> Usuario_MH { get; set; }
        public DbSet<RolAccion_MH_TO> RolAccion_MH { get; set; }
        public DbSet<RolUsuario_MH_TO> RolUsuario_MH { get; set; }
        public DbSet<TipoSolicitante_MPE_TO> TipoSolicitante_MPE { get; set; }
        public DbSet<CriterioDocumento_MPE_TO> CriterioDocumento_MPE { get; set; }
        public DbSet<Entidad_MH_TO> Entidad_MH { get; set; }
        public DbSet<PrestacionTiempoAuxilio_MVPE_TO> PrestacionTiempoAuxilio_MVPE { get; set; }
        public DbSet<PrestacionError_MPE_TO> PrestacionError_MPE { get; set; }

        public DbSet<PensionAsignacionDet_MPE_TO> PensionAsignacionDet_MPE { get; set; }
        public DbSet<CriterioDocPension_MPE_TO> CriterioDocPension_MPE { get; set; }
        public DbSet<PresDocPenCriterio_MPE_TO> PresDocPenCriterio_MPE { get; set; }

        public DbSet<UsuarioExterno_MPE_TO> UsuarioExterno_MPE { get; set; }
        public DbSet<AuxilioAsignacionDet_MPE_TO> AuxilioAsignacionDet_MPE { get; set; }
        public DbSet<PrestacionLiquidacionDet_MPE_TO> PrestacionLiquidacionDet_MPE { get; set; }
        public DbSet<PrestacionLiquidacion_MPE_TO> PrestacionLiquidacion_MPE { get; set; }

        public DbSet<PrestacionObs_MPE_TO> PrestacionObs_MPE { get; set; }

        public DbSet<Usuario_MFM_TO> Usuario_MFM { get; set; }
        public DbSet<RolUsuario_MFM_TO> RolUsuario_MFM { get; set; }
        public DbSet<AuxilioPorcentajeControl_MPE_TO> AuxilioPorcentajeControl_MPE { get; set; }
        public DbSet<PrestacionFactor_MPE_TO> PrestacionFactor_MPE { get; set; }
        public DbSet<AuxilioBeneficiarioControl_MPE_TO> AuxilioBeneficiarioControl_MPE { get; set; }
        public DbSet<ProcesoPasoOT_MPE_TO> ProcesoPasoOT_MPE { get; set; }
        public DbSet<ProcesoPrestacionOT_MPE_TO> ProcesoPrestacionOT_MPE { get; set; }
        public DbSet<PrestacionOTCes_MPE_TO> PrestacionOTCes_MPE { get; set; }
        public DbSet<PrestacionOTPen_MPE_TO> PrestacionOTPen_MPE { get; set; }
        public DbSet<PrestacionOTAux_MPE_TO> PrestacionOTAux_MPE { get; set; }
        public DbSet<EstadoPrestacionOT_MPE_TO> EstadoPrestacionOT_MPE { get; set; }
        public DbSet<TipoPrestacionOT_MPE_TO> TipoPrestacionOT_MPE { get; set; }
        public DbSet<TipoTramiteOT_MPE_TO> TipoTramiteOT_MPE { get; set; }
        public DbSet<PrestacionOT_VPE_TO> PrestacionOT_VPE { get; set; }
        public DbSet<NivelContratacion_MPE_TO> NivelContratacion_MPE { get; set; }
        public DbSet<PresOTAsignacionDet_MPE_TO> PresOTAsignacionDet_MPE { get; set; }
        public DbSet<PrestacionOTConfigDoc_MPE_TO> PrestacionOTConfigDoc_MPE { get; set; }
        public DbSet<CriterioDocOT_MPE_TO> CriterioDocOT_MPE { get; set; }
        public DbSet<PrestacionDocOT_MPE_TO> PrestacionDocOT_MPE { get; set; }
        public DbSet<PresDocOTCriterio_MPE_TO> PresDocOTCriterio_MPE { get; set; }
        public DbSet<PrestacionOTGest_VPE_TO> PrestacionOTGest_VPE { get; set; }
        public DbSet<PrestacionOTRepresenta_MPE_TO> PrestacionOTRepresenta_MPE { get; set; }
        public DbSet<PrestacionOTFallo_MPE_TO> PrestacionOTFallo_MPE { get; set; }
        public DbSet<SubTipoPension_MPE_TO> SubTipoPension_MPE { get; set; }
        public DbSet<SubTipoXTipoPension_MPE_TO> SubTipoXTipoPension_MPE { get; set; }
        public DbSet<Pensionado_MPP_TO> Pensionado_MPP { get; set; }
        public DbSet<PensionSustitucion_MPE_TO> PensionSustitucion_MPE { get; set; }
        public DbSet<Pension_MPP_TO> Pension_MPP { get; set; }
        public DbSet<TipoPrestacion_MPP_TO> TipoPrestacion_MPP { get; set; }

        public DbSet<PrestacionOTBeneficiario_TO> PrestacionOTBeneficiario { get; set; }
        public DbSet<AccionObjeto_MH_TO> AccionObjeto_MH { get; set; }
        public DbSet<TipoPrestacion_MPE_TO> TipoPrestacion_MPE { get; set; }
        public DbSet<PensionActo_MPE_TO> PensionActo_MPE { get; set; }
        public DbSet<AuxilioActo_MPE_TO> AuxilioActo_MPE { get; set; }
        public DbSet<Mensaje_MPE_TO> Mensaje_MPE { get; set; }
        public DbSet<Mensaje_MH> Mensaje_MH { get; set; }

        public DbSet<Configuracion_MH_TO> Configuracion_MH { get; set; }
        public DbSet<Configuracion2_MH_TO> Configuracion2_MH { get; set; }


        public DbSet<AliasNumeroDet_MFM_TO> AliasNumeroDet_MFM { get; set; }

        public DbSet<CausaFallecimientoAuxilio_MPE_TO> CausaFallecimientoAuxilio_MPE { get; set; }
        public DbSet<MotivoDesistimiento_MPE_TO> MotivoDesistimiento_MPE { get; set; }
        public DbSet<PensionReconocida_VPE_TO> PensionReconocida_VPE { get; set; }
        public DbSet<TipoPagoAuxilio_MPE_TO> TipoPagoAuxilio_MPE { get; set; }
        public DbSet<TipoTramite_MPE_TO> TipoTramite_MPE { get; set; }
        public DbSet<CiudadColombia_VPP_TO> CiudadColombia_VPP { get; set; }
        public DbSet<TipoVivienda_MPE_TO> TipoVivienda_MPE { get; set; }


        public DbSet<Ciudad_MH_TO> Ciudad_MH { get; set; }
        /// <summary>
        /// Unlike its neighbours, this property name is upper-case, and callers must use
        /// PRESTACIONASIGNACION_MPE exactly as written. The table it reads still comes from its
        /// mapping, not from this name.
        /// </summary>
        public DbSet<PrestacionAsignacion_MPE_TO> PRESTACIONASIGNACION_MPE { get; set; }
        public DbSet<ActoNotifEstado_MPE_TO> ActoNotifEstado_MPE { get; set; }
        public DbSet<ActoNotifAuxilio_MPE_TO> ActoNotifAuxilio_MPE { get; set; }
        public DbSet<ActoNotifPension_MPE_TO> ActoNotifPension_MPE { get; set; }
        public DbSet<AuxilioActoFlujo_MPE_TO> AuxilioActoFlujo_MPE { get; set; }
        public DbSet<TipoOTXTipoTramite_MPE_TO> TipoOTXTipoTramite_MPE { get; set; }
        public DbSet<PresOTFondoPrivado_MPE_TO> PresOTFondoPrivado_MPE { get; set; }
        public DbSet<PrestacionOTCtrl_MPE_TO> PrestacionOTCtrl_MPE { get; set; }

        public DbSet<PreLiquidacion_H_MPE_TO> PreLiquidacion_H_MPE { get; set; }
        public DbSet<PreLiquidacionDet_H_MPE_TO> PreLiquidacionDet_H_MPE { get; set; }
        public DbSet<PreOTSancionMora_MPE_TO> PreOTSancionMora_MPE { get; set; }
        public DbSet<PreOTSancionMoraArchivo_MPE_TO> PreOTSancionMoraArchivo_MPE { get; set; }
        public DbSet<SancionMoraRespuesta_MPE_TO> SancionMoraRespuesta_MPE { get; set; }
        public DbSet<PresOTOnOffCtrl_MPE_TO> PresOTOnOffCtrl_MPE { get; set; }
        /// <summary>
        /// TIPOUSUARIOEXTERNO_MH is also upper-case, and its class TipoUsusarioExterno_MH_TO is
        /// spelled differently from the TIPOUSUARIOEXTERNO_TH table it maps to. Both names must be
        /// used exactly as they stand.
        /// </summary>
        public DbSet<TipoUsusarioExterno_MH_TO> TIPOUSUARIOEXTERNO_MH { get; set; }

        /// <summary>
        /// Runs when EF Core builds the model for this context type, which it normally does once
        /// and then caches. It does not run per instance, so constructor arguments can't vary the
        /// mapping. A type registered through a DbSet but left out here would get a table named
        /// after the property and a key found by convention. If no key can be found, model building
        /// throws.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Prestacion_MPE keys on CODPRESTACION alone. Many later tables, such as
            // PrestacionInfo, PrestacionPension, Auxilio, the OT tables and PrestacionLiquidacion,
            // also key on that single column, so each of them holds at most one row per
            // CODPRESTACION value. Find(codPrestacion) on any of those sets returns that row or
            // null.
            modelBuilder.Entity<Prestacion_MPE_TO>().ToTable("PRESTACION_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<PrestacionInfo_MPE_TO>().ToTable("PRESTACIONINFO_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<PrestacionPension_MPE_TO>().ToTable("PRESTACIONPENSION_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<ProcesoPrestacionPension_MPE_TO>().ToTable("PROCESOPRESTACIONPENSION_TPE").HasKey(m => new { m.CODPROCESOPRESTACIONPENSION });
            modelBuilder.Entity<ProcesoPasoPension_MPE_TO>().ToTable("PROCESOPASOPENSION_TPE").HasKey(m => new { m.CODPROCESOPASOPENSION });
            modelBuilder.Entity<EstadoPrestacionPension_MPE_TO>().ToTable("ESTADOPRESTACIONPENSION_TPE").HasKey(m => new { m.CODESTADOPRESTACIONPENSION });
            modelBuilder.Entity<TipoPension_MPE_TO>().ToTable("TIPOPENSION_TPE").HasKey(m => new { m.CODTIPOPENSION });
            // The mapped name need not match the class name. RegimenPension_MPE_TO reads
            // REGIMENPENSIONES_TPP and Banco_MPE_TO reads BANCO_TH, so the suffix in the ToTable
            // string, not the class suffix, tells which database object is used.
            modelBuilder.Entity<RegimenPension_MPE_TO>().ToTable("REGIMENPENSIONES_TPP").HasKey(m => new { m.CODREGIMENPENSIONES });
            modelBuilder.Entity<TipoTramitePension_MPE_TO>().ToTable("TIPOTRAMITEPENSION_TPE").HasKey(m => new { m.CODTIPOTRAMITEPENSION });
            // Composite key: each CODTIPODOCUMENTOPRE appears at most once per CODPRESTACION.
            // DbSet.Find takes the values in this declared order, so Find(10, 3) looks for
            // CODPRESTACION 10 with CODTIPODOCUMENTOPRE 3, and swapping the arguments looks for a
            // different row.
            modelBuilder.Entity<PrestacionDocPension_MPE_TO>().ToTable("PRESTACIONDOCPENSION_TPE").HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE });
            modelBuilder.Entity<TipoDocumentoPre_MPE_TO>().ToTable("TIPODOCUMENTOPRE_TPE").HasKey(m => new { m.CODTIPODOCUMENTOPRE });
            modelBuilder.Entity<TDocumentoXTPension_MPE_TO>().ToTable("TDOCUMENTOXTPENSION_TPE").HasKey(m => new { m.CODTDOCUMENTOXTPENSION });
            modelBuilder.Entity<PrestacionDocObs_MPE_TO>().ToTable("PRESTACIONDOCOBS_TPE").HasKey(m => new { m.CODPRESTACIONDOCOBS });
            modelBuilder.Entity<PensionRepresenLegal_MPE_TO>().ToTable("PENSIONREPRESENLEGAL_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<PensionBeneficiario_TO>().ToTable("PENSIONBENEFICIARIO_TPE").HasKey(m => new { m.CODPENSIONBENEFICIARIO });
            modelBuilder.Entity<CuentaTipo_MPE_TO>().ToTable("CUENTATIPO_TPP").HasKey(m => new { m.CODCUENTATIPO });
            modelBuilder.Entity<Banco_MPE_TO>().ToTable("BANCO_TH").HasKey(m => new { m.CODBANCO });
            // AliasNumeroDet_MH and the later AliasNumeroDet_MFM share the key shape
            // (CODALIASNUMERO, CODENTRADA). They are separate classes over separate tables, _TH
            // and _TFM, and an entity from one set can't be attached to the other.
            modelBuilder.Entity<AliasNumeroDet_MH_TO>().ToTable("ALIASNUMERODET_TH").HasKey(m => new { m.CODALIASNUMERO, m.CODENTRADA });
            modelBuilder.Entity<Empleado_MPP_TO>().ToTable("EMPLEADO_TPP").HasKey(m => new { m.CODEMPLEADO });
            modelBuilder.Entity<Vinculacion_MPP_TO>().ToTable("VINCULACION_TPP").HasKey(m => new { m.NUMVINCULACION });
            // Detail rows are keyed by NUMVINCULACION plus VINCULACIONDET, so several details can
            // share one vinculación number. Vinculacion_MPP itself, Docente_MPP and Pensionado_MPP
            // each allow only one row per NUMVINCULACION.
            modelBuilder.Entity<VinculacionDet_MPP_TO>().ToTable("VINCULACIONDET_TPP").HasKey(m => new { m.NUMVINCULACION, m.VINCULACIONDET });
            modelBuilder.Entity<VinculacionTipo_MPP_TO>().ToTable("VINCULACIONTIPO_TPP").HasKey(m => new { m.CODVINCULACIONTIPO });
            modelBuilder.Entity<Docente_MPP_TO>().ToTable("DOCENTE_TPP").HasKey(m => new { m.NUMVINCULACION });
            modelBuilder.Entity<Empleado_TO>().ToTable("VALIDACIONEMPLEADO_VIPE").HasKey(m => new { m.CODEMPLEADO });
            modelBuilder.Entity<Dependencia_MPE_TO>().ToTable("DEPENDENCIA_TEO").HasKey(m => new { m.CODDEPENDENCIA });
            // This set is keyed by CODDEPENDENCIA only, so a tracking query keeps one instance per
            // key value. If the _VREO object returned several rows with the same CODDEPENDENCIA,
            // they would materialize as the same repeated instance.
            modelBuilder.Entity<DependenciaGobiernaXTipo_TO>().ToTable("DEPENDENCIAGOBIERNAXTIPO_VREO").HasKey(m => new { m.CODDEPENDENCIA });
            modelBuilder.Entity<FondoPrivado_MPE_TO>().ToTable("FONDOPRIVADO_TPE").HasKey(m => new { m.CODFONDOPRIVADO });
            modelBuilder.Entity<PensionFondoPrivado_MPE_TO>().ToTable("PENSIONFONDOPRIVADO_TPE").HasKey(m => new { m.CODPENSIONFONDOPRIVADO });
            modelBuilder.Entity<PensionTipoCondicion_MPE_TO>().ToTable("PENSIONTIPOCONDICION_TPE").HasKey(m => new { m.CODPENSIONTIPOCONDICION });
            modelBuilder.Entity<Afiliado_MFM_TO>().ToTable("AFILIADO_TFM").HasKey(m => new { m.CODAFILIADO });
            modelBuilder.Entity<FiltroPensionValDocumentos_VPE_TO>().ToTable("FILTROPENSIONVALDOCUMENTOS_VPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<PrestacionPension_VPE_TO>().ToTable("PRESTACIONPENSION_VPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<TipoTramiteAuxilio_MPE_TO>().ToTable("TIPOTRAMITEAUXILIO_TPE").HasKey(m => new { m.CODTIPOTRAMITE });
            modelBuilder.Entity<ProcesoPrestacionAuxilio_MPE_TO>().ToTable("PROCESOPRESTACIONAUXILIO_TPE").HasKey(m => new { m.CODPROCESOPRESTACION });
            modelBuilder.Entity<ProcesoPasoAuxilio_MPE_TO>().ToTable("PROCESOPASOAUXILIO_TPE").HasKey(m => new { m.CODPROCESOPASO });
            modelBuilder.Entity<EstadoPrestacionAuxilio_MPE_TO>().ToTable("ESTADOPRESTACIONAUXILIO_TPE").HasKey(m => new { m.CODESTADOPRESTACION });
            modelBuilder.Entity<Auxilio_MPE_TO>().ToTable("AUXILIO_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<AuxilioApoderado_MPE_TO>().ToTable("AUXILIOAPODERADO_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<AuxilioSolicitanteExterno_MPE_TO>().ToTable("AUXILIOSOLICITANTEEXTERNO_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<AuxilioBeneficiario_MPE_TO>().ToTable("AUXILIOBENEFICIARIO_TPE").HasKey(m => new { m.CODAUXILIOBENEFICIARIO });
            modelBuilder.Entity<TipoPrestacionAuxilio_MPE_TO>().ToTable("TIPOPRESTACIONAUXILIO_TPE").HasKey(m => new { m.CODTIPOPRESTACION });
            modelBuilder.Entity<TipoPersonaAuxilio_MPE_TO>().ToTable("TIPOPERSONAAUXILIO_TPE").HasKey(m => new { m.CODTIPOPERSONA });
            modelBuilder.Entity<TipoDocumento_MPP_TO>().ToTable("TIPODOCUMENTO_TPP").HasKey(m => new { m.CODTIPODOCUMENTO });
            modelBuilder.Entity<Parentesco_MPP_TO>().ToTable("PARENTESCO_TPP").HasKey(m => new { m.CODPARENTESCO });
            modelBuilder.Entity<TdocumentoXTauxilio_MPE_TO>().ToTable("TDOCUMENTOXTAUXILIO_TPE").HasKey(m => new { m.CODTDOCUMENTOXTAUXILIO });
            // Criteria per document-type link are keyed by (CODTDOCUMENTOXTAUXILIO,
            // CODCRITERIODOCUMENTO, FASE), so one criterion can be listed once per FASE value for
            // the same link.
            modelBuilder.Entity<CriterioDocAuxilio_MPE_TO>().ToTable("CRITERIODOCAUXILIO_TPE").HasKey(m => new { m.CODTDOCUMENTOXTAUXILIO, m.CODCRITERIODOCUMENTO, m.FASE });
            modelBuilder.Entity<PrestacionDocAuxilio_MPE_TO>().ToTable("PRESTACIONDOCAUXILIO_TPE").HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE });
            // The four-part key lets one criterion repeat per phase for the same record and
            // document type. Criterion 5 in FASE 1 and in FASE 2, for CODPRESTACION 10 and
            // document type 3, are two rows: (10, 3, 5, 1) and (10, 3, 5, 2). Find must receive
            // all four values in this order.
            modelBuilder.Entity<PresDocAuxCriterio_MPE_TO>().ToTable("PRESDOCAUXCRITERIO_TPE").HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE, m.CODCRITERIODOCUMENTO, m.FASE });
            modelBuilder.Entity<Usuario_MH_TO>().ToTable("USUARIO_TH").HasKey(m => new { m.USUARIO });
            // RolUsuario_MH, and RolUsuario_MFM below, put ROL before USUARIO, so Find on these
            // sets takes the role first and the user second. Each user holds a given role at most
            // once per table.
            modelBuilder.Entity<RolUsuario_MH_TO>().ToTable("ROLUSUARIO_TH").HasKey(m => new { m.ROL, m.USUARIO });
            modelBuilder.Entity<TipoSolicitante_MPE_TO>().ToTable("TIPOSOLICITANTE_TPE").HasKey(m => new { m.CODTIPOSOLICITANTE });
            modelBuilder.Entity<CriterioDocumento_MPE_TO>().ToTable("CRITERIODOCUMENTO_TPE").HasKey(m => new { m.CODCRITERIODOCUMENTO });
            modelBuilder.Entity<Entidad_MH_TO>().ToTable("ENTIDAD_TH").HasKey(m => new { m.CODENTIDAD });
            modelBuilder.Entity<RolAccion_MH_TO>().ToTable("ROLACCION_TH").HasKey(m => new { m.ROL, m.CODACCION });
            modelBuilder.Entity<Usuario_MFM_TO>().ToTable("USUARIO_TFM").HasKey(m => new { m.USUARIO });
            modelBuilder.Entity<RolUsuario_MFM_TO>().ToTable("ROLUSUARIO_TFM").HasKey(m => new { m.ROL, m.USUARIO });
            // AuxilioPorcentajeControl and AuxilioBeneficiarioControl share the key shape
            // (COMBINACION, CONSECUTIVO). That allows several numbered rows per COMBINACION, with
            // each pair unique.
            modelBuilder.Entity<AuxilioPorcentajeControl_MPE_TO>().ToTable("AUXILIOPORCENTAJECONTROL_TPE").HasKey(m => new { m.COMBINACION, m.CONSECUTIVO });
            modelBuilder.Entity<PrestacionFactor_MPE_TO>().ToTable("PRESTACIONFACTOR_TPE").HasKey(m => new { m.CODFACTOR });
            modelBuilder.Entity<AuxilioBeneficiarioControl_MPE_TO>().ToTable("AUXILIOBENEFICIARIOCONTROL_TPE").HasKey(m => new { m.COMBINACION, m.CONSECUTIVO });
            modelBuilder.Entity<ProcesoPasoOT_MPE_TO>().ToTable("PROCESOPASOOT_TPE").HasKey(m => new { m.CODPROCESOPASO });
            modelBuilder.Entity<ProcesoPrestacionOT_MPE_TO>().ToTable("PROCESOPRESTACIONOT_TPE").HasKey(m => new { m.CODPROCESOPRESTACION });
            modelBuilder.Entity<PrestacionOTCes_MPE_TO>().ToTable("PRESTACIONOTCES_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<PrestacionOTPen_MPE_TO>().ToTable("PRESTACIONOTPEN_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<PrestacionOTAux_MPE_TO>().ToTable("PRESTACIONOTAUX_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<EstadoPrestacionOT_MPE_TO>().ToTable("ESTADOPRESTACIONOT_TPE").HasKey(m => new { m.CODESTADOPRESTACION });
            modelBuilder.Entity<TipoTramiteOT_MPE_TO>().ToTable("TIPOTRAMITEOT_TPE").HasKey(m => new { m.CODTIPOTRAMITE });
            modelBuilder.Entity<TipoPrestacionOT_MPE_TO>().ToTable("TIPOPRESTACIONOT_TPE").HasKey(m => new { m.CODTIPOPRESTACION });
            modelBuilder.Entity<PrestacionOT_VPE_TO>().ToTable("PRESTACIONOT_VPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<NivelContratacion_MPE_TO>().ToTable("NIVELCONTRATACION_TPP").HasKey(m => new { m.CODNIVELCONTRATACION });
            // PresOTAsignacionDet, AuxilioAsignacionDet and PensionAsignacionDet each pair
            // CODPRESTACION with their own assignment code. This allows many assignment rows per
            // CODPRESTACION, one per assignment code.
            modelBuilder.Entity<PresOTAsignacionDet_MPE_TO>().ToTable("PRESOTASIGNACIONDET_TPE").HasKey(m => new { m.CODPRESTACION, m.CODASIGNACION });
            modelBuilder.Entity<PrestacionOTConfigDoc_MPE_TO>().ToTable("PRESTACIONOTCONFIGDOC_TPE").HasKey(m => new { m.CODPRESTACIONOTCONFIG });
            // CriterioDocOT keys criteria by configuration entry and FASE, with the same shape as
            // CriterioDocAuxilio. Its per-record counterpart PresDocOTCriterio uses the same
            // four-part key as PresDocAuxCriterio.
            modelBuilder.Entity<CriterioDocOT_MPE_TO>().ToTable("CRITERIODOCOT_TPE").HasKey(m => new { m.CODPRESTACIONOTCONFIG, m.CODCRITERIODOCUMENTO, m.FASE });
            modelBuilder.Entity<PrestacionDocOT_MPE_TO>().ToTable("PRESTACIONDOCOT_TPE").HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE });
            modelBuilder.Entity<PresDocOTCriterio_MPE_TO>().ToTable("PRESDOCOTCRITERIO_TPE").HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE, m.CODCRITERIODOCUMENTO, m.FASE });
            modelBuilder.Entity<PrestacionOTGest_VPE_TO>().ToTable("PRESTACIONOTGEST_VPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<PrestacionOTRepresenta_MPE_TO>().ToTable("PRESTACIONOTREPRESENTA_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<PrestacionOTFallo_MPE_TO>().ToTable("PRESTACIONOTFALLO_TPE").HasKey(m => new { m.CODPRESTACION });
            // m => m.CODSUBTIPOPENSION declares the same single-column key as new {
            // m.CODSUBTIPOPENSION }. The anonymous-type form is only needed when more than one
            // property forms the key.
            modelBuilder.Entity<SubTipoPension_MPE_TO>().ToTable("SUBTIPOPENSION_TPE").HasKey(m => m.CODSUBTIPOPENSION);
            // Each combination of CODTIPOPENSION and CODPENSIONTIPOPENSIONADO appears at most
            // once. CODSUBTIPOPENSION is not part of this key.
            modelBuilder.Entity<SubTipoXTipoPension_MPE_TO>().ToTable("SUBTIPOXTIPOPENSION_TPE").HasKey(m => new { m.CODTIPOPENSION, m.CODPENSIONTIPOPENSIONADO });

            modelBuilder.Entity<Pensionado_MPP_TO>().ToTable("PENSIONADO_TPP").HasKey(m => m.NUMVINCULACION);
            modelBuilder.Entity<Pension_MPP_TO>().ToTable("PENSION_TPP").HasKey(m => m.CODPENSION);
            modelBuilder.Entity<PensionSustitucion_MPE_TO>().ToTable("PENSIONSUSTITUCION_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<TipoPrestacion_MPP_TO>().ToTable("TIPOPRESTACION_TPP").HasKey(m => m.CODTIPOPRESTACION);

            modelBuilder.Entity<PrestacionOTBeneficiario_TO>().ToTable("PRESTACIONOTBENEFICIARIO_TPE").HasKey(m => m.CODPRESTACIONOTBENEFICIARIO);
            // CODACCION, OBJETO and PERMISO together identify a row, so the same action and object
            // can appear once per PERMISO value.
            modelBuilder.Entity<AccionObjeto_MH_TO>().ToTable("ACCIONOBJETO_TH").HasKey(m => new { m.CODACCION, m.OBJETO, m.PERMISO });
            modelBuilder.Entity<TipoPrestacion_MPE_TO>().ToTable("TIPOPRESTACION_TPE").HasKey(m =>
                new
                {
                    m.CODTIPOPRESTACION
                });
            modelBuilder.Entity<ActoNotifEstado_MPE_TO>().ToTable("ACTONOTIFESTADO_TPE").HasKey(m => new { m.CODACTONOTIFESTADO });
            modelBuilder.Entity<ActoNotifAuxilio_MPE_TO>().ToTable("ACTONOTIFAUXILIO_TPE").HasKey(m => new { m.CODPRESTACION, m.CODAUXILIOACTO });
            modelBuilder.Entity<ActoNotifPension_MPE_TO>().ToTable("ACTONOTIFPENSION_TPE").HasKey(m => new { m.CODPRESTACION, m.CODPENSIONACTO });
            modelBuilder.Entity<PensionActo_MPE_TO>().ToTable("PENSIONACTO_TPE").HasKey(m => new { m.CODPENSIONACTO });
            modelBuilder.Entity<AuxilioActo_MPE_TO>().ToTable("AUXILIOACTO_TPE").HasKey(m => new { m.CODAUXILIOACTO });
            modelBuilder.Entity<AuxilioActoFlujo_MPE_TO>().ToTable("AUXILIOACTOFLUJO_TPE").HasKey(m => new { m.CODAUXILIOACTOFLUJO });
            modelBuilder.Entity<PresOTFondoPrivado_MPE_TO>().ToTable("PRESOTFONDOPRIVADO_TPE").HasKey(m => new { m.CODPENSIONFONDOPRIVADO });
            // PrestacionOTCtrl, TipoOTXTipoTramite and PresOTOnOffCtrl each key on
            // (CODTIPOPRESTACION, CODTIPOTRAMITE), giving at most one row per pair in each of the
            // three tables. The key columns match across them, but no relationship between them is
            // configured here.
            modelBuilder.Entity<PrestacionOTCtrl_MPE_TO>().ToTable("PRESTACIONOTCTRL_TPE").HasKey(m => new { m.CODTIPOPRESTACION, m.CODTIPOTRAMITE });
            modelBuilder.Entity<TipoOTXTipoTramite_MPE_TO>().ToTable("TIPOOTXTIPOTRAMITE_TPE").HasKey(m => new { m.CODTIPOPRESTACION, m.CODTIPOTRAMITE });
            // PreLiquidacion_H allows several numbered rows per CODPRESTACION through CONSECUTIVO,
            // and its detail table adds CODFACTOR. For CODPRESTACION 10 and CONSECUTIVO 2, each
            // factor appears once, for example (10, 2, 7). PrestacionLiquidacion and
            // PrestacionLiquidacionDet below use the same layout without CONSECUTIVO, so they hold
            // a single set of factor rows per CODPRESTACION.
            modelBuilder.Entity<PreLiquidacion_H_MPE_TO>().ToTable("PRELIQUIDACION_H_TPE").HasKey(m => new { m.CODPRESTACION, m.CONSECUTIVO });
            modelBuilder.Entity<PreLiquidacionDet_H_MPE_TO>().ToTable("PRELIQUIDACIONDET_H_TPE").HasKey(m => new { m.CODPRESTACION, m.CONSECUTIVO, m.CODFACTOR });
            modelBuilder.Entity<PreOTSancionMora_MPE_TO>().ToTable("PREOTSANCIONMORA_TPE").HasKey(m => new { m.CODPRESTACION });
            // Each CODARCHIVO appears at most once per CODPRESTACION, while the parent
            // PREOTSANCIONMORA_TPE holds a single row per CODPRESTACION.
            modelBuilder.Entity<PreOTSancionMoraArchivo_MPE_TO>().ToTable("PREOTSANCIONMORAARCHIVO_TPE").HasKey(m => new { m.CODPRESTACION, m.CODARCHIVO });
            modelBuilder.Entity<SancionMoraRespuesta_MPE_TO>().ToTable("SANCIONMORARESPUESTA_TPE").HasKey(m => new { m.CODSANCIONMORARESPUESTA });
            modelBuilder.Entity<PresOTOnOffCtrl_MPE_TO>().ToTable("PRESOTONOFFCTRL_TPE").HasKey(m => new { m.CODTIPOPRESTACION, m.CODTIPOTRAMITE });

            modelBuilder.Entity<Mensaje_MPE_TO>().ToTable("MENSAJE_TPE").HasKey(m => new
            {
                m.CODMENSAJE
            });
            modelBuilder.Entity<Configuracion_MH_TO>().ToTable("CONFIGURACION_TH").HasKey(m => new
            {
                m.CODCONFIGURACION
            });
            modelBuilder.Entity<Configuracion2_MH_TO>().ToTable("CONFIGURACION2_TH").HasKey(m => new
            {
                m.CODCONFIGURACION
            });

            // PensionReconocida_VPE keys on a column named CODIGO, unlike the other _VPE sets,
            // which key on CODPRESTACION.
            modelBuilder.Entity<PensionReconocida_VPE_TO>().ToTable("PENSIONRECONOCIDA_VPE").HasKey(m => new { m.CODIGO });
            modelBuilder.Entity<AliasNumeroDet_MFM_TO>().ToTable("ALIASNUMERODET_TFM").HasKey(m => new { m.CODALIASNUMERO, m.CODENTRADA });
            modelBuilder.Entity<CausaFallecimientoAuxilio_MPE_TO>().ToTable("CAUSAFALLECIMIENTOAUXILIO_TPE").HasKey(m => new { m.CODCAUSAFALLECIMIENTO });

            modelBuilder.Entity<MotivoDesistimiento_MPE_TO>().ToTable("MOTIVODESISTIMIENTO_TPE").HasKey(m => new { m.CODMOTIVODESISTIMIENTO });
            modelBuilder.Entity<TipoPagoAuxilio_MPE_TO>().ToTable("TIPOPAGOAUXILIO_TPE").HasKey(m => new { m.CODTIPOPAGO });
            modelBuilder.Entity<TipoTramite_MPE_TO>().ToTable("TIPOTRAMITE_TPE").HasKey(m => new { m.CODTIPOTRAMITE });
            // The only mapping that uses ToView. EF Core models CIUDADCOLOMBIA_VPP as a view
            // rather than a table, so migrations don't create or alter it.
            modelBuilder.Entity<CiudadColombia_VPP_TO>().ToView("CIUDADCOLOMBIA_VPP").HasKey(m => new { m.CODCIUDAD });
            modelBuilder.Entity<TipoVivienda_MPE_TO>().ToTable("TIPOVIVIENDA_TPE").HasKey(m => new { m.CODTIPOVIVIENDA });


            modelBuilder.Entity<Ciudad_MH_TO>().ToTable("CIUDAD_TH").HasKey(m => new { m.CODCIUDAD });
            modelBuilder.Entity<PrestacionAsignacion_MPE_TO>().ToTable("PRESTACIONASIGNACION_TPE").HasKey(m => new { m.CODPRESTACIONECONOMICA });
            // Mensaje_MH and Mensaje_MPE_TO both key on CODMENSAJE but map to MENSAJE_TH and
            // MENSAJE_TPE. Equal codes in the two sets therefore name different rows.
            modelBuilder.Entity<Mensaje_MH>().ToTable("MENSAJE_TH").HasKey(m => new
            {
                m.CODMENSAJE
            });
            modelBuilder.Entity<TipoUsusarioExterno_MH_TO>().ToTable("TIPOUSUARIOEXTERNO_TH").HasKey(m => new { m.CODTIPOUSUARIOEXTERNO });
            // Unlike the auxilio and OT criterion tables, PresDocPenCriterio and the
            // CriterioDocPension mapping after it have no FASE in their keys. Each criterion can
            // appear only once per document record or per document-type link.
            modelBuilder.Entity<PresDocPenCriterio_MPE_TO>().ToTable("PRESDOCPENCRITERIO_TPE").HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE, m.CODCRITERIODOCUMENTO });
            modelBuilder.Entity<CriterioDocPension_MPE_TO>().ToTable("CRITERIODOCPENSION_TPE").HasKey(m => new { m.CODTDOCUMENTOXTPENSION, m.CODCRITERIODOCUMENTO });
            // USUARIOEXTERNO_TH is identified by document type and document number together, so
            // the same NUMERODOCUMENTO can appear under different CODTIPODOCUMENTO values. Find
            // takes the type first.
            modelBuilder.Entity<UsuarioExterno_MPE_TO>().ToTable("USUARIOEXTERNO_TH").HasKey(m => new { m.CODTIPODOCUMENTO, m.NUMERODOCUMENTO });
            modelBuilder.Entity<AuxilioAsignacionDet_MPE_TO>().ToTable("AUXILIOASIGNACIONDET_TPE").HasKey(m => new { m.CODPRESTACION, m.CODAUXILIOASIGNACION });
            modelBuilder.Entity<PensionAsignacionDet_MPE_TO>().ToTable("PENSIONASIGNACIONDET_TPE").HasKey(m => new { m.CODPRESTACION, m.CODPENSIONASIGNACION });
            modelBuilder.Entity<PrestacionError_MPE_TO>().ToTable("PRESTACIONERROR_TPE").HasKey(m => new { m.CODPRESTACIONERROR });
            // Keeps at most one row per pair of CODPRESTACION and CODESTADOTIEMPO, although the
            // object name ends in _VPE.
            modelBuilder.Entity<PrestacionTiempoAuxilio_MVPE_TO>().ToTable("PRESTACIONTIEMPOAUXILIO_VPE").HasKey(m => new { m.CODPRESTACION, m.CODESTADOTIEMPO });
            modelBuilder.Entity<PrestacionLiquidacionDet_MPE_TO>().ToTable("PRESTACIONLIQUIDACIONDET_TPE").HasKey(m => new { m.CODPRESTACION, m.CODFACTOR });
            modelBuilder.Entity<PrestacionLiquidacion_MPE_TO>().ToTable("PRESTACIONLIQUIDACION_TPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<PrestacionObs_MPE_TO>().ToTable("PRESTACIONOBS_TPE").HasKey(m => new { m.CODPRESTACIONOBS });

            // Called after all the mappings above. If DbContextoBase overrides OnModelCreating and
            // configures any of these same types, its settings are applied last and replace these
            // for the same table name or key. Moving the call first would reverse that precedence.
            base.OnModelCreating(modelBuilder);
        }
    }
}
