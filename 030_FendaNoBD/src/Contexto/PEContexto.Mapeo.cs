/*
 * Builds the Entity Framework Core model for PEContexto. Each entity class from the imported model
 * namespaces is bound to a database table or view and given its primary key, a few types are
 * marked keyless, and two VALOR columns get an explicit SQL type. The two using aliases make
 * Ciudad_MH and Departamento_MH resolve to the FendaNo.Modelo.PE types, whatever the other imports
 * bring in. Every statement adds to the same ModelBuilder, and the base override runs last. No
 * relationships, indexes or column names are set here, so anything else about these types comes
 * from EF Core conventions or the base override.
 */
using FendaNo.Comun;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PP;
using FendaNo.Modelo.Particular.FM;
using FendaNo.Modelo.Particular.PE;
using Microsoft.EntityFrameworkCore;
using Ciudad_MH = FendaNo.Modelo.PE.Ciudad_MH;
using Departamento_MH = FendaNo.Modelo.PE.Departamento_MH;

namespace FendaNo.BD.Contexto
{
    public partial class PEContexto : DbContextoBase
    {
        /// <summary>
        /// EF Core calls this while building the model for the context type and by default caches
        /// that model for later instances, so edits take effect when the model is next built, not
        /// per instance. For distinct entity types the statement order does not change the result.
        /// When a type is configured twice, the later ToTable and HasKey win.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // ToView tells EF Core this object is a view, so migrations leave it out. The key
            // still matters: in a tracked query, rows sharing one CODPRESTACIONECONOMICA resolve
            // to a single instance, so the view must not repeat that value if every row is wanted.
            modelBuilder.Entity<PrestacionEconomica_MFM>().ToView("PRESTACIONECONOMICA_VFM")
                .HasKey(m => new { m.CODPRESTACIONECONOMICA });

            modelBuilder.Entity<CiudadColombia_VPP>().ToView("CIUDADCOLOMBIA_VPP")
                .HasKey(m => new { m.CODCIUDAD });

            // This table uses the same key column as the view above, but the CLR types differ, so
            // EF Core keeps two unrelated entity types. Loading one never fills or updates the
            // other.
            modelBuilder.Entity<PrestacionEconomica_MPE>().ToTable("PRESTACIONECONOMICA_TPE")
                .HasKey(m => new { m.CODPRESTACIONECONOMICA });

            // Mapped with ToTable rather than ToView, so EF Core treats VALIDACIONEMPLEADO_VIPE as
            // a table both for queries and for SaveChanges, and migrations, if used, would include
            // it.
            modelBuilder.Entity<Empleado_MPE>().ToTable("VALIDACIONEMPLEADO_VIPE")
                .HasKey(m => new { m.CODEMPLEADO });

            // Keyed by the same CODEMPLEADO as Empleado_MPE, so each employee has at most one
            // tracked SituacionLaboral_MPE. Nothing here relates the two types, so each must be
            // loaded on its own.
            modelBuilder.Entity<SituacionLaboral_MPE>().ToTable("SITUACIONLABORAL_VIPE")
                .HasKey(m => new { m.CODEMPLEADO });

            modelBuilder.Entity<Clasificacion_MPE>().ToTable("CLASIFICACION_TPE")
                .HasKey(m => new { m.CODCLASIFICACION });

            modelBuilder.Entity<TipoPrestacion_MPE>().ToTable("TIPOPRESTACION_TPE")
                .HasKey(m => new { m.CODTIPOPRESTACION });

            modelBuilder.Entity<EstadoPrestacion_MPE>().ToTable("ESTADOPRESTACION_TPE")
                .HasKey(m => new { m.CODESTADOPRESTACION });

            modelBuilder.Entity<Conexion_MH>().ToTable("CONEXION_TH")
                .HasKey(m => new { m.CODCONEXION });

            modelBuilder.Entity<Entidad_MH>().ToTable("ENTIDAD_TH")
                .HasKey(m => new { m.CODENTIDAD });

            modelBuilder.Entity<TipoDocumento_MPE>().ToTable("TIPODOCUMENTO_TPE")
                .HasKey(m => new { m.CODTIPODOCUMENTO });

            // Two separate TipoDocumento types, _MPE and _MPP, map to different tables that share
            // the key column name. A query reaches a given table only through the type bound to it
            // here.
            modelBuilder.Entity<TipoDocumento_MPP>().ToTable("TIPODOCUMENTO_TPP")
                .HasKey(m => new { m.CODTIPODOCUMENTO });

            modelBuilder.Entity<CuentaTipo_MPP>().ToTable("CUENTATIPO_TPP")
                .HasKey(m => new { m.CODCUENTATIPO });

            // The whole key is CODPRESTACIONECONOMICA, so the model allows at most one response
            // row per prestación. EF Core refuses to track a second instance with a code already
            // tracked in the same context.
            modelBuilder.Entity<RespuestaPrestacion_MPE>().ToTable("RESPUESTAPRESTACION_TPE")
                .HasKey(m => new { m.CODPRESTACIONECONOMICA });

            modelBuilder.Entity<ResultadoPrestacion_MPE>().ToTable("RESULTADOPRESTACION_TPE")
                .HasKey(m => new { m.CODRESULTADOPRESTACION });

            modelBuilder.Entity<ActoAdministrativo_MH>().ToTable("ACTOADMINISTRATIVO_TH")
                .HasKey(m => new { m.CODACTOADMINISTRATIVO });

            modelBuilder.Entity<TipoTramite_MPE>().ToTable("TIPOTRAMITE_TPE")
                .HasKey(m => new { m.CODTIPOTRAMITE });

            modelBuilder.Entity<TipoSolicitante_MPE>().ToTable("TIPOSOLICITANTE_TPE")
                .HasKey(m => new { m.CODTIPOSOLICITANTE });

            // The anonymous type lists CODEMPLEADO then CONSECUTIVO, and that order is the key
            // order. Find on this entity takes the employee code first, for example Find(1001, 2)
            // for consecutive 2 of employee 1001.
            modelBuilder.Entity<Familiar_MVPP>().ToTable("FAMILIAR_VIPP")
                .HasKey(m => new { m.CODEMPLEADO, m.CONSECUTIVO });

            modelBuilder.Entity<Parentesco_MPP>().ToTable("PARENTESCO_TPP")
                .HasKey(m => new { m.CODPARENTESCO });

            modelBuilder.Entity<Sexo_MPP>().ToTable("SEXO_TPP")
                .HasKey(m => new { m.CODSEXO });

            modelBuilder.Entity<EstadoCivil_MPP>().ToTable("ESTADOCIVIL_TPP")
                .HasKey(m => new { m.CODESTADOCIVIL });

            modelBuilder.Entity<GrupoSanguineo_MPP>().ToTable("GRUPOSANGUINEO_TPP")
                .HasKey(m => new { m.CODGRUPOSANGUINEO });

            modelBuilder.Entity<TipoDiscapacidad_MPP>().ToTable("TIPODISCAPACIDAD_TPP")
                .HasKey(m => new { m.CODTIPODISCAPACIDAD });

            modelBuilder.Entity<GradoDiscapacidad_MPP>().ToTable("GRADODISCAPACIDAD_TPP")
                .HasKey(m => new { m.CODGRADODISCAPACIDAD });

            modelBuilder.Entity<PagoCesantia_MCL>().ToTable("PAGOCESANTIA_TCL")
                .HasKey(m => new { m.CODPAGOCESANTIA });

            // A property named Id would be chosen as key by convention anyway. The explicit call
            // states it alongside the rest.
            modelBuilder.Entity<TipoGenericaDato_MPE>().ToTable("TIPO_GENERICA_DATO")
                .HasKey(m => new { m.Id });

            // PERSONA is keyed on COD_EMPLEADO, a different property name from the CODEMPLEADO
            // used by the employee types above, so the key values must be matched by hand when
            // combining them.
            modelBuilder.Entity<Persona_MPE>().ToTable("PERSONA")
                .HasKey(m => new { m.COD_EMPLEADO });

            // Read only by ConciliacionBD (tables named as its sets; no key read)
            modelBuilder.Entity<CuentasxPagarDependencias_MPE>().ToTable("CUENTASXPAGARDEPENDENCIAS").HasNoKey();
            modelBuilder.Entity<EntidadDetalle_MPE>().ToTable("ENTIDADDETALLE").HasNoKey();
            // Keyless types are read-only to EF Core: queries return one object per row even when
            // rows repeat, nothing is change-tracked, and SaveChanges rejects Add, Update or
            // Remove on them.
            modelBuilder.Entity<CausalEvento_MPE>().ToTable("AS_CAUSAL_EVENTO").HasNoKey();
            // A keyless view, so the same read-only rules hold. It also has no identity
            // resolution, so two identical rows come back as two separate objects.
            modelBuilder.Entity<EntidadDetalle_VPE>().ToView("ENTIDADDETALLE_VEWI").HasNoKey();
            // Transfer schedule view read by CronogramaTrasladoBD.CargarFiltro (no key read)
            modelBuilder.Entity<CronogramaItemTraslado_M>().ToView("VW_CRONOGRAMATRASLADO").HasNoKey();

            modelBuilder.Entity<EstadoPagoCesantia_MCL>().ToTable("ESTADOPAGOCESANTIA_TCL")
                .HasKey(m => new { m.CODESTADOPAGOCESANTIA });

            modelBuilder.Entity<TipoValorCesantia_MCL>().ToTable("TIPOVALORCESANTIA_TCL")
                .HasKey(m => new { m.CODTIPOVALORCESANTIA });

            modelBuilder.Entity<TipoFuncionario_MPE>().ToTable("TIPOFUNCIONARIO_TPE")
                .HasKey(m => new { m.CODTIPOFUNCIONARIO });

            // Like PrestacionEconomica_MPE, this type is keyed only by CODPRESTACIONECONOMICA, so
            // one code identifies at most one row in each of these tables. They stay separate
            // entity types with separate rows.
            modelBuilder.Entity<PrestacionInformacion_MPE>().ToTable("PRESTACIONINFORMACION_TPE")
                .HasKey(m => new { m.CODPRESTACIONECONOMICA });

            // Same single-column key as the entity above. Saving an extension row does not create
            // or require the main prestación row unless code elsewhere does so.
            modelBuilder.Entity<PrestacionEconomicaExt_MPE>().ToTable("PRESTACIONECONOMICAEXT_TPE")
                .HasKey(m => new { m.CODPRESTACIONECONOMICA });

            modelBuilder.Entity<PagoCesantiaExt_MCL>().ToTable("PAGOCESANTIAEXT_TCL")
                .HasKey(m => new { m.CODPAGOCESANTIA });

            modelBuilder.Entity<FNA_MCL>().ToTable("FNA_TCL")
                .HasKey(m => new { m.CODFNA });

            // Ciudad_MH here is the FendaNo.Modelo.PE type chosen by the using alias.
            // CIUDADCOLOMBIA_VPP above is a different type that happens to share the CODCIUDAD
            // key.
            modelBuilder.Entity<Ciudad_MH>().ToTable("CIUDAD_TH")
                .HasKey(m => new { m.CODCIUDAD });

            // Departamento_MH is likewise bound through the alias to the FendaNo.Modelo.PE type.
            // No link to Ciudad_MH is configured here.
            modelBuilder.Entity<Departamento_MH>().ToTable("DEPARTAMENTO_TH")
                .HasKey(m => new { m.CODDEPARTAMENTO });

            modelBuilder.Entity<EstadoTramite_MPE>().ToTable("ESTADOTRAMITE_TPE")
                .HasKey(m => new { m.CODESTADOTRAMITE });

            modelBuilder.Entity<MotivoDesistimiento_MPE>().ToTable("MOTIVODESISTIMIENTO_TPE")
                .HasKey(m => new { m.CODMOTIVODESISTIMIENTO });

            modelBuilder.Entity<RespuestaPrestacionExt_MPE>().ToTable("RESPUESTAPRESTACIONEXT_TPE")
                .HasKey(m => new { m.CODPRESTACIONECONOMICA });

            modelBuilder.Entity<VinculacionEstado_MPP>().ToTable("VINCULACIONESTADO_TPP")
                .HasKey(m => new { m.CODVINCULACIONESTADO });

            modelBuilder.Entity<NivelContratacion_MPP>().ToTable("NIVELCONTRATACION_TPP")
                .HasKey(m => new { m.CODNIVELCONTRATACION });

            modelBuilder.Entity<TipoPrestacionAuxilio_MPE>().ToTable("TIPOPRESTACIONAUXILIO_TPE")
                .HasKey(m => new { m.CODTIPOPRESTACION });

            modelBuilder.Entity<TipoTramiteAuxilio_MPE>().ToTable("TIPOTRAMITEAUXILIO_TPE")
                .HasKey(m => new { m.CODTIPOTRAMITE });

            modelBuilder.Entity<EstadoPrestacionAuxilio_MPE>().ToTable("ESTADOPRESTACIONAUXILIO_TPE")
                .HasKey(m => new { m.CODESTADOPRESTACION });

            modelBuilder.Entity<Auxilio_MPE>().ToTable("AUXILIO_TPE")
                .HasKey(m => new { m.CODPRESTACION });

            modelBuilder.Entity<Prestacion_MPE>().ToTable("PRESTACION_TPE")
                .HasKey(m => new { m.CODPRESTACION });

            modelBuilder.Entity<PrestacionInfo_MPE>().ToTable("PRESTACIONINFO_TPE")
                .HasKey(m => new { m.CODPRESTACION });

            modelBuilder.Entity<AuxilioApoderado_MPE>().ToTable("AUXILIOAPODERADO_TPE")
                .HasKey(m => new { m.CODPRESTACION });

            modelBuilder.Entity<AuxilioSolicitanteExterno_MPE>().ToTable("AUXILIOSOLICITANTEEXTERNO_TPE")
                .HasKey(m => new { m.CODPRESTACION });

            // This block, down to PresDocAuxCriterio_MPE, is configured again further down with
            // identical arguments. EF Core applies the later calls over these, so a mapping change
            // made only here would be overridden by the later block.
            modelBuilder.Entity<AuxilioBeneficiario_MPE>().ToTable("AUXILIOBENEFICIARIO_TPE")
                .HasKey(m => new { m.CODAUXILIOBENEFICIARIO });

            // One document row per prestación and document type: the pair (CODPRESTACION,
            // CODTIPODOCUMENTOPRE) must be unique, so loading the same document type twice for one
            // prestación collides on the key.
            modelBuilder.Entity<PrestacionDocAuxilio_MPE>().ToTable("PRESTACIONDOCAUXILIO_TPE")
                .HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE });

            modelBuilder.Entity<TdocumentoXTauxilio_MPE>().ToTable("TDOCUMENTOXTAUXILIO_TPE")
                .HasKey(m => new { m.CODTDOCUMENTOXTAUXILIO });

            // The key adds FASE, so the same criterion may exist once per phase for a
            // document-type link. For example, (5, 12, 1) and (5, 12, 2) are two distinct rows.
            modelBuilder.Entity<CriterioDocAuxilio_MPE>().ToTable("CRITERIODOCAUXILIO_TPE")
                .HasKey(m => new { m.CODTDOCUMENTOXTAUXILIO, m.CODCRITERIODOCUMENTO, m.FASE });

            modelBuilder.Entity<CriterioDocumento_MPE>().ToTable("CRITERIODOCUMENTO_TPE")
                .HasKey(m => new { m.CODCRITERIODOCUMENTO });

            // This is a four-part key in the order CODPRESTACION, CODTIPODOCUMENTOPRE,
            // CODCRITERIODOCUMENTO, FASE. Find must receive its values in exactly that order.
            modelBuilder.Entity<PresDocAuxCriterio_MPE>().ToTable("PRESDOCAUXCRITERIO_TPE")
                .HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE, m.CODCRITERIODOCUMENTO, m.FASE });

            modelBuilder.Entity<TipoDocumentoPre_MPE>().ToTable("TIPODOCUMENTOPRE_TPE")
                .HasKey(m => new { m.CODTIPODOCUMENTOPRE });

            // The view name does not follow the class name, so tracing this type in the database
            // has to start from the string given here.
            modelBuilder.Entity<PrestacionPensionGalbedex_VPE>().ToView("PRESTACIONPENSIONFOMAG_VPE")
                .HasKey(m => new { m.CODPRESTACION });

            // Each process step row has its own code, so one prestación can have many rows here,
            // unlike the one-per-prestación tables keyed on CODPRESTACION.
            modelBuilder.Entity<ProcesoPrestacionPension_MPE>().ToTable("PROCESOPRESTACIONPENSION_TPE")
                .HasKey(m => new { m.CODPROCESOPRESTACIONPENSION });

            modelBuilder.Entity<PrestacionPension_MPE>().ToTable("PRESTACIONPENSION_TPE")
                .HasKey(m => new { m.CODPRESTACION });

            modelBuilder.Entity<PensionRepresenLegal_MPE>().ToTable("PENSIONREPRESENLEGAL_TPE")
                .HasKey(m => new { m.CODPRESTACION });

            modelBuilder.Entity<TipoPension_MPE>().ToTable("TIPOPENSION_TPE")
                .HasKey(m => new { m.CODTIPOPENSION });

            modelBuilder.Entity<VinculacionTipo_MPP>().ToTable("VINCULACIONTIPO_TPP")
                .HasKey(m => new { m.CODVINCULACIONTIPO });

            // Mapped with ToTable although it shares the CODDEPENDENCIA key name with
            // Dependencia_MPE below. The two types are not linked, and each tracks its own
            // instances.
            modelBuilder.Entity<DependenciaGobiernaXTipo>().ToTable("DEPENDENCIAGOBIERNAXTIPO_VREO")
                .HasKey(m => new { m.CODDEPENDENCIA });

            modelBuilder.Entity<Dependencia_MPE>().ToTable("DEPENDENCIA_TEO")
                .HasKey(m => new { m.CODDEPENDENCIA });

            modelBuilder.Entity<PensionFondoPrivado_MPE>().ToTable("PENSIONFONDOPRIVADO_TPE")
                .HasKey(m => new { m.CODPENSIONFONDOPRIVADO });

            modelBuilder.Entity<FondoPrivado_MPE>().ToTable("FONDOPRIVADO_TPE")
                .HasKey(m => new { m.CODFONDOPRIVADO });

            modelBuilder.Entity<TDocumentoXTPension_MPE>().ToTable("TDOCUMENTOXTPENSION_TPE")
                .HasKey(m => new { m.CODTDOCUMENTOXTPENSION });

            // Pension documents use the same two-part key shape as the auxilio documents: one row
            // per prestación and document type.
            modelBuilder.Entity<PrestacionDocPension_MPE>().ToTable("PRESTACIONDOCPENSION_TPE")
                .HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE });

            modelBuilder.Entity<CriterioDocPension_MPE>().ToTable("CRITERIODOCPENSION_TPE")
                .HasKey(m => new { m.CODTDOCUMENTOXTPENSION, m.CODCRITERIODOCUMENTO, m.FASE });

            modelBuilder.Entity<PresDocPenCriterio_MPE>().ToTable("PRESDOCPENCRITERIO_TPE")
                .HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE, m.CODCRITERIODOCUMENTO, m.FASE });

            modelBuilder.Entity<HistoriaLabConsolidada_MPP>().ToTable("HISTORIALABCONSOLIDADA_TPP")
                .HasKey(m => new { m.CODHISTORIALABCONSOLIDADA });

            modelBuilder.Entity<EstadoHistoriaLab_MPP>().ToTable("ESTADOHISTORIALAB_TPP")
                .HasKey(m => new { m.CODESTADOHISTORIALAB });

            // The key pairs prestación and factor, so each factor appears at most once in the
            // liquidation detail of a prestación.
            modelBuilder.Entity<PrestacionLiquidacionDet_MPE>().ToTable("PRESTACIONLIQUIDACIONDET_TPE")
                .HasKey(m => new { m.CODPRESTACION,  m.CODFACTOR});

            // The column type is set on the same entity in a separate statement. decimal(15, 5)
            // keeps five digits after the point and ten before it, so 1234567890.12345 fits while
            // 12345678901 does not.
            modelBuilder.Entity<PrestacionLiquidacionDet_MPE>().Property(b => b.VALOR).HasColumnType("decimal(15, 5)");

            modelBuilder.Entity<PrestacionFactor_MPE>().ToTable("PRESTACIONFACTOR_TPE")
                .HasKey(m => new { m.CODFACTOR });

            // This log view is keyed by the process code. If the view ever repeats a code, a
            // tracked query returns the first row's object for each repeat.
            modelBuilder.Entity<LogProcesoPension_MPE>().ToView("LOGPROCESOPENSION_VPE")
                .HasKey(m => new { m.CODPROCESOPRESTACIONPENSION });

            // The auxilio log uses CODPROCESOPRESTACION as key, not the longer pension name.
            // Queries filtering by key must use the property name each type declares.
            modelBuilder.Entity<LogProcesoAuxilio_MPE>().ToView("LOGPROCESOAUXILIO_VPE")
                .HasKey(m => new { m.CODPROCESOPRESTACION });

            modelBuilder.Entity<LogProcesoOT_MPE>().ToView("LOGPROCESOOT_VPE")
                .HasKey(m => new { m.CODPROCESOPRESTACION });

            modelBuilder.Entity<PrestacionObs_MPE>().ToTable("PRESTACIONOBS_TPE")
                .HasKey(m => new { m.CODPRESTACIONOBS });

            modelBuilder.Entity<ProcesoPrestacionAuxilio_MPE>().ToTable("PROCESOPRESTACIONAUXILIO_TPE")
                .HasKey(m => new { m.CODPROCESOPRESTACION });

            // Auxilio and pension assignment details are keyed by prestación plus assignment code,
            // so the same prestación can appear in many assignments but only once in each.
            modelBuilder.Entity<AuxilioAsignacionDet_MPE>().ToTable("AUXILIOASIGNACIONDET_TPE")
                .HasKey(m => new { m.CODPRESTACION, m.CODAUXILIOASIGNACION });

            modelBuilder.Entity<PensionAsignacionDet_MPE>().ToTable("PENSIONASIGNACIONDET_TPE")
                .HasKey(m => new { m.CODPRESTACION, m.CODPENSIONASIGNACION });

            // Mapped with ToTable, so this object is updatable and in migrations from EF Core's
            // view. The key pairs prestación and time state, allowing one row per state for each
            // prestación.
            modelBuilder.Entity<PrestacionTiempoAuxilio_MVPE>().ToTable("PRESTACIONTIEMPOAUXILIO_VPE")
                .HasKey(m => new { m.CODPRESTACION, m.CODESTADOTIEMPO });

            modelBuilder.Entity<CausaFallecimientoAuxilio_MPE>().ToTable("CAUSAFALLECIMIENTOAUXILIO_TPE")
                .HasKey(m => new { m.CODCAUSAFALLECIMIENTO });

            modelBuilder.Entity<PrestacionDocObs_MPE>().ToTable("PRESTACIONDOCOBS_TPE")
                .HasKey(m => new { m.CODPRESTACIONDOCOBS });

            modelBuilder.Entity<AuxilioActo_MPE>().ToTable("AUXILIOACTO_TPE")
                .HasKey(m => new { m.CODAUXILIOACTO });

            modelBuilder.Entity<PensionActo_MPE>().ToTable("PENSIONACTO_TPE")
                .HasKey(m => new { m.CODPENSIONACTO });

            modelBuilder.Entity<AuxilioActoDet_MPE>().ToTable("AUXILIOACTODET_TPE")
                .HasKey(m => new { m.CODAUXILIOACTODET});

            modelBuilder.Entity<PensionActoDet_MPE>().ToTable("PENSIONACTODET_TPE")
                .HasKey(m => new { m.CODPENSIONACTODET });

            modelBuilder.Entity<PensionBeneficiario_MPE>().ToTable("PENSIONBENEFICIARIO_TPE")
                .HasKey(m => new { m.CODPENSIONBENEFICIARIO });

            // Two AliasNumeroDet types, _MFM and _MH, map to different tables with the same
            // composite key columns. Queries through one type never see the other's rows.
            modelBuilder.Entity<AliasNumeroDet_MFM>().ToTable("ALIASNUMERODET_TFM")
                .HasKey(m => new { m.CODALIASNUMERO, m.CODENTRADA });

            modelBuilder.Entity<HistoriaSalarialAuxilio_MPE>().ToTable("HISTORIASALARIALAUXILIO_TPE")
                .HasKey(m => new { m.CODHISTORIASALARIAL });

            modelBuilder.Entity<HistoriaSalConsolidada_MPP>().ToTable("HISTORIASALCONSOLIDADA_TPP")
                .HasKey(m => new { m.CODHISTORIASALCONSOLIDADA });

            modelBuilder.Entity<EstadoHistoriaSal_MPP>().ToTable("ESTADOHISTORIASAL_TPP")
                .HasKey(m => new { m.CODESTADOHISTORIASAL });

            // This three-part key means an employee may have one row per entity and per
            // NUMVINCULACION. For example, the same employee with the same entity under two
            // vinculación numbers gives two rows.
            modelBuilder.Entity<AfiliacionFondo_MFM>().ToTable("AFILIACIONFONDO_TFM")
                .HasKey(m => new { m.CODEMPLEADO, m.CODENTIDAD, m.NUMVINCULACION });

            modelBuilder.Entity<PrestacionResultado_MPE>().ToTable("PRESTACIONRESULTADO_TPE")
                .HasKey(m => new { m.CODPRESTACIONRESULTADO });

            modelBuilder.Entity<AuxilioRespuesta_MPE>().ToTable("AUXILIORESPUESTA_TPE")
                .HasKey(m => new { m.CODPRESTACION });

            // The result configuration is keyed by subtype and result code, not by prestación, so
            // it holds one row per subtype and result combination.
            modelBuilder.Entity<AuxilioResultado_MPE>().ToTable("AUXILIORESULTADO_TPE")
                .HasKey(m => new { m.CODSUBTIPOPRESTACION, m.CODPRESTACIONRESULTADO });

            // Keyed on CODPRESTACION alone, so each prestación has at most one sustitución row.
            modelBuilder.Entity<PensionSustitucion_MPE>().ToTable("PENSIONSUSTITUCION_TPE")
                .HasKey(m => new { m.CODPRESTACION });

            modelBuilder.Entity<EstadoCertificacion_MPP>().ToTable("ESTADOCERTIFICACION_TPP")
                .HasKey(m => new { m.CODESTADOCERTIFICACION });

            modelBuilder.Entity<MotivoCertificacion_MPP>().ToTable("MOTIVOCERTIFICACION_TPP")
                .HasKey(m => new { m.CODMOTIVOCERTIFICACION });

            modelBuilder.Entity<ActoNotifAuxilio_MPE>().ToTable("ACTONOTIFAUXILIO_TPE")
                .HasKey(m => new { m.CODPRESTACION, m.CODAUXILIOACTO });

            modelBuilder.Entity<ActoNotifPension_MPE>().ToTable("ACTONOTIFPENSION_TPE")
                .HasKey(m => new { m.CODPRESTACION, m.CODPENSIONACTO });

            modelBuilder.Entity<ActoNotifEstado_MPE>().ToTable("ACTONOTIFESTADO_TPE")
                .HasKey(m => new { m.CODACTONOTIFESTADO });

            modelBuilder.Entity<EstadoPrestacionPension_MPE>().ToTable("ESTADOPRESTACIONPENSION_TPE")
                .HasKey(m => new { m.CODESTADOPRESTACIONPENSION });

            modelBuilder.Entity<MotivoInvalidez_MPE>().ToTable("MOTIVOINVALIDEZ_TPE")
                .HasKey(m => new { m.CODMOTIVOINVALIDEZ });

            // The detail rows are numbered per prestación by CONSECUTIVO. Find takes the
            // prestación code first, then the consecutive.
            modelBuilder.Entity<LiquidacionFactorDetalle_MPE>().ToTable("LIQUIDACIONFACTORDETALLE_TPE")
                .HasKey(m => new { m.CODPRESTACIONECONOMICA, m.CONSECUTIVO });

            modelBuilder.Entity<Factor_MPE>().ToTable("FACTOR_TPE")
                .HasKey(m => new { m.CODFACTOR });

            // The _MH version of AliasNumeroDet lives in ALIASNUMERODET_TH with the same key order
            // as the _MFM version.
            modelBuilder.Entity<AliasNumeroDet_MH>().ToTable("ALIASNUMERODET_TH")
                .HasKey(m => new { m.CODALIASNUMERO, m.CODENTRADA });

            modelBuilder.Entity<PensionRespuesta_MPE>().ToTable("PENSIONRESPUESTA_TPE")
                .HasKey(m => new { m.CODPRESTACION });

            // From here on several entities pass the property directly instead of an anonymous
            // type. For a single property both forms produce the same one-column key.
            modelBuilder.Entity<AreaEscalamiento_MTH>().ToTable("AREAESCALAMIENTO_TH")
                .HasKey(m => m.CODAREAESC);

            modelBuilder.Entity<Escalamiento_MTH>().ToTable("ESCALAMIENTO_TH")
                .HasKey(m => new { m.CODESCALAMIENTO });

            modelBuilder.Entity<EstadoEscalamiento_MTH>().ToTable("ESTADOESCALAMIENTO_TH")
                .HasKey(m => m.CODESTADOESC);

            modelBuilder.Entity<ModuloEscalamiento_MTH>().ToTable("MODULOESCALAMIENTO_TH")
                .HasKey(m => m.CODMODULOESC);

            // MotivoEscalamiento_MTH is configured again on the next statement with the same table
            // and key. The later call decides the final mapping, so both statements must change
            // together.
            modelBuilder.Entity<MotivoEscalamiento_MTH>().ToTable("MOTIVOESCALAMIENTO_TH")
                .HasKey(m => m.CODMOTIVOESC);

            modelBuilder.Entity<MotivoEscalamiento_MTH>().ToTable("MOTIVOESCALAMIENTO_TH")
                .HasKey(m => m.CODMOTIVOESC);

            // The key combines CODORIGENESC with CODESCALAMIENTO, so the same origin code can
            // repeat across escalamientos but only once within each.
            modelBuilder.Entity<OrigenEscalamiento_MTH>().ToTable("ORIGENESCALAMIENTO_TH")
                .HasKey(m => new { m.CODORIGENESC, m.CODESCALAMIENTO });

            modelBuilder.Entity<SubAreaEscalamiento_MTH>().ToTable("SUBAREAESCALAMIENTO_TH")
                .HasKey(m => m.CODSUBAREA);

            modelBuilder.Entity<TipoOrigenEscalamiento_MTH>().ToTable("TIPOORIGENESCALAMIENTO_TH")
                .HasKey(m => m.CODTIPOORIGENESC);

            modelBuilder.Entity<TipoTramiteEscalamiento_MTH>().ToTable("TIPOTRAMITEESCALAMIENTO_TH")
                .HasKey(m => m.CODTIPOTRAMITEESC);

            modelBuilder.Entity<TipoEscalamiento_MTH>().ToTable("TIPOESCALAMIENTO_TH")
                .HasKey(m => m.CODTIPOESC);

            // The key includes the row's own code plus both area codes. The same pair of areas can
            // therefore appear more than once if each row has a different CODAREAXAREAE.
            modelBuilder.Entity<AreaXAreaEscalar_MTH>().ToTable("AREAXAREAESCALAR_TH")
                .HasKey(m => new { m.CODAREAXAREAE, m.CODAREAESC, m.CODAREAESCALARESC });

            // Documents of an escalamiento are unique per document type, matching the
            // CODTIPODOCUMENTO key of TIPODOCUMENTOESC_TH mapped next.
            modelBuilder.Entity<EscalamientoDocumento_MTH>().ToTable("ESCALAMIENTODOCUMENTO_TH")
                .HasKey(m => new { m.CODESCALAMIENTO, m.CODTIPODOCUMENTO });

            modelBuilder.Entity<TipoDocumento_MTH>().ToTable("TIPODOCUMENTOESC_TH")
                .HasKey(m => new { m.CODTIPODOCUMENTO });

            // This three-part key lets one document type be linked to several origin types under
            // different link codes.
            modelBuilder.Entity<TDocumentoXEscalamiento_MTH>().ToTable("TDOCUMENTOXESCALAMIENTO_TH")
                .HasKey(m => new { m.CODTDOCUMENTOXESC, m.CODTIPODOCUMENTO, m.CODTIPOORIGENESC });

            modelBuilder.Entity<AreaXSubArea_MTH>().ToTable("AREAXSUBAREAESC_TH")
                .HasKey(m => new { m.CODAREAXSUBAESC, m.CODAREAESC, m.CODSUBAREAESC });

            // No ToTable or ToView is given, so EF Core names the source by convention: the DbSet
            // property name if the context exposes one, otherwise the class name. Being keyless,
            // it is only useful for reads.
            modelBuilder.Entity<EscalamientonDocumento>().HasNoKey();

            // An assignment is unique per escalamiento and USUARIO, so assigning the same user
            // twice to one escalamiento collides on the key.
            modelBuilder.Entity<EscalamientoAsignacion_MH>().ToTable("ESCALAMIENTOASIGNACION_TH")
                .HasKey(m => new { m.CODESCALAMIENTO, m.USUARIO });

            modelBuilder.Entity<ModeloPrestacion_MPE>().ToTable("MODELOPRESTACION_TPE")
                .HasKey(m => new { m.CODMODELOPRESTACION });

            // The conciliation document links are keyed by link code plus document type, so one
            // link code can carry several document types.
            modelBuilder.Entity<TDocumentoXConciliacion_MPE>().ToTable("TDOCUMENTOXCONCILIACION_TPE")
               .HasKey(m => new { m.CODTDOCXCONCILIACION, m.CODTIPODOCUMENTOPRE });

            modelBuilder.Entity<ProcesoPasoConciliacion_MPE>().ToTable("PROCESOPASOCONCILIACION_TPE")
                .HasKey(m => new { m.CODPROCEOPASO });

            modelBuilder.Entity<EstadoPasoConciliacion_MPE>().ToTable("ESTADOPASOCONCILIACION_TPE")
                .HasKey(m => new { m.CODESTADOPASO });

            // Process rows are keyed by process and step, giving one row per step of each process.
            // For example, process 7 can hold steps 1, 2 and 3 as three rows.
            modelBuilder.Entity<ProcesoConciliacion_MPE>().ToTable("PROCESOCONCILIACION_TPE")
                .HasKey(m => new { m.CODPROCESO, m.CODPROCESOPASO });

            modelBuilder.Entity<ConciliacionDocumento_MPE>().ToTable("CONCILIACIONDOCUMENTO_TPE")
               .HasKey(m => new { m.CODCONCILIACION, m.CODTIPODOCCONCILIACION });

            modelBuilder.Entity<EstadoConciliacion_MPE>().ToTable("ESTADOCONCILIACION_TPE")
               .HasKey(m => new { m.CODESTADOCONCILIACION });

            modelBuilder.Entity<Conciliacion_MPE>().ToTable("CONCILIACION_TPE")
               .HasKey(m => new { m.CODCONCILIACION });

            // A keyless table: rows can be read but not inserted, updated or deleted through
            // SaveChanges.
            modelBuilder.Entity<CampoArchivoLegis_MPE>().ToTable("CAMPOSARCHIVOLEGIS_TPE").HasNoKey();

            modelBuilder.Entity<ConciliacionAsig_MPE>().ToTable("CONCILIACIONASIG_TPE")
               .HasKey(m => new { m.CODCONCILIACIONASIG });

            modelBuilder.Entity<ConciliacionAsigDet_MPE>().ToTable("CONCILIACIONASIGDET_TPE")
               .HasKey(m => new { m.CODCONCILIACION, m.CODCONCILIACIONASIG });

            // The filter view is keyed by conciliation code, so each conciliation should appear
            // once in it for tracked queries to return every row.
            modelBuilder.Entity<FiltroConciliacion_VPE>().ToView("FILTROCONCILIACION_VPE")
               .HasKey(m => new { m.CODCONCILIACION });

            // Criteria checks for a conciliation document are unique per conciliation, document
            // type and criterion. Unlike the auxilio and pension criteria, FASE is not part of
            // this key.
            modelBuilder.Entity<ConciliacionDocCriterio_MPE>().ToTable("CONCILIACIONDOCCRITERIO_TPE")
               .HasKey(m => new { m.CODCONCILIACION, m.CODTIPODOCUMENTOPRE, m.CODCRITERIODOCUMENTO });

            modelBuilder.Entity<CriterioDocConciliacion_MPE>().ToTable("CRITERIODOCCONCILIACION_TPE")
             .HasKey(m => new { m.CODTDOCXCONCILIACION, m.CODCRITERIODOCUMENTO });

            modelBuilder.Entity<TipoCasoXModelo_MPE>().ToTable("TIPOCASOXMODELO_TPE")
             .HasKey(m => new { m.CODTIPOCASO });

            modelBuilder.Entity<ConciliacionDocumentoObs_MPE>().ToTable("CONCILIACIONDOCUMENTOOBS_TPE")
             .HasKey(m => new { m.CODCONCILIACIONDOCUMENTOOBS });

            // Mapped with ToTable and keyed on CODPROCESO, so the log is treated as an updatable
            // table with one row per process.
            modelBuilder.Entity<LogProcesoConciliacion_MPE>().ToTable("LOGPROCESOCONCILIACION_VPE")
             .HasKey(m => new { m.CODPROCESO });

            // The fallo entities repeat the conciliation shape: document-type links, process
            // steps, step states, process rows, documents, assignments and criteria. Here
            // documents and criteria are owned by CODPRESTACION instead of a conciliation code.
            modelBuilder.Entity<TDocumentoXFallo_MPE>().ToTable("TDOCUMENTOXFALLO_TPE")
                .HasKey(m => new { m.CODTDOCXFALLO, m.CODTIPODOCUMENTOPRE });

            modelBuilder.Entity<ProcesoPasoFallo_MPE>().ToTable("PROCESOPASOFALLO_TPE")
                .HasKey(m => new { m.CODPROCEOPASO });

            modelBuilder.Entity<EstadoPasoFallo_MPE>().ToTable("ESTADOPASOFALLO_TPE")
                .HasKey(m => new { m.CODESTADOPASO });

            modelBuilder.Entity<ProcesoFallo_MPE>().ToTable("PROCESOFALLO_TPE")
                .HasKey(m => new { m.CODPROCESO, m.CODPROCESOPASO });

            // One document per prestación and fallo document type. The second key column is
            // CODTIPODOCFALLO, not CODTIPODOCUMENTOPRE, so joins to the document-type tables use
            // that property.
            modelBuilder.Entity<FalloDocumento_MPE>().ToTable("FALLODOCUMENTO_TPE")
                .HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCFALLO });

            modelBuilder.Entity<EstadoFallo_MPE>().ToTable("ESTADOFALLO_TPE")
               .HasKey(m => new { m.CODESTADOFALLO });

            // Keyed on CODPRESTACION alone, so each prestación carries at most one fallo record.
            modelBuilder.Entity<Fallo_MPE>().ToTable("FALLO_TPE")
               .HasKey(m => new { m.CODPRESTACION });

            modelBuilder.Entity<FalloAsig_MPE>().ToTable("FALLOASIG_TPE")
               .HasKey(m => new { m.CODFALLOASIG });

            // Assignment details pair prestación and assignment, the same pattern used for the
            // conciliation assignment details above.
            modelBuilder.Entity<FalloAsigDet_MPE>().ToTable("FALLOASIGDET_TPE")
               .HasKey(m => new { m.CODPRESTACION, m.CODFALLOASIG });

            modelBuilder.Entity<FiltroFallo_VPE>().ToView("FILTROFALLO_VPE")
               .HasKey(m => new { m.CODPRESTACION });

            modelBuilder.Entity<FalloDocCriterio_MPE>().ToTable("FALLODOCCRITERIO_TPE")
               .HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE, m.CODCRITERIODOCUMENTO });

            // Criteria for a fallo document link are keyed by link and criterion, again without
            // FASE.
            modelBuilder.Entity<CriterioDocFallo_MPE>().ToTable("CRITERIODOCFALLO_TPE")
             .HasKey(m => new { m.CODTDOCXFALLO, m.CODCRITERIODOCUMENTO });

            modelBuilder.Entity<FalloDocumentoObs_MPE>().ToTable("FALLODOCUMENTOOBS_TPE")
                .HasKey(m => new { m.CODFALLODOCUMENTOOBS });       

            modelBuilder.Entity<CorreoPlantilla_MH>().ToTable("CORREOPLANTILLA_TH")
             .HasKey(m => new { m.CODCORREOPLANTILLA });

           
            // Mapped with ToTable and keyed by process code, in the same way as the conciliation
            // log.
            modelBuilder.Entity<LogProcesoFallo_MPE>().ToTable("LOGPROCESOFALLO_VPE")
            .HasKey(m => new { m.CODPROCESO });

            modelBuilder.Entity<FalloLiquidacion_MPE>().ToTable("FALLOLIQUIDACION_TPE")
              .HasKey(m => new { m.CODFALLOLIQUIDACION });

            modelBuilder.Entity<InteresesTipo_TCL>().ToTable("INTERESESTIPO_TCL")
              .HasKey(m => new { m.CODTIPOINTERES });

            // Each OT detail table below is keyed on CODPRESTACION alone, so a prestación has at
            // most one row in each of them.
            modelBuilder.Entity<PrestacionOTPen_MPE>().ToTable("PRESTACIONOTPEN_TPE")
             .HasKey(m => new { m.CODPRESTACION });

            modelBuilder.Entity<PrestacionOTCes_MPE>().ToTable("PRESTACIONOTCES_TPE")
             .HasKey(m => new { m.CODPRESTACION });

            modelBuilder.Entity<PrestacionOTAux_MPE>().ToTable("PRESTACIONOTAUX_TPE")
             .HasKey(m => new { m.CODPRESTACION });

            modelBuilder.Entity<PrestacionOTFallo_MPE>().ToTable("PRESTACIONOTFALLO_TPE")
             .HasKey(m => new { m.CODPRESTACION });

            modelBuilder.Entity<PrestacionOTRepresenta_MPE>().ToTable("PRESTACIONOTREPRESENTA_TPE")
             .HasKey(m => new { m.CODPRESTACION });

            modelBuilder.Entity<ProcesoPrestacionOT_MPE>().ToTable("PROCESOPRESTACIONOT_TPE")
             .HasKey(m => new { m.CODPROCESOPRESTACION });

            // These auxilio document mappings repeat the ones configured earlier with the same
            // values. The model ends up with one mapping per type, decided by these later calls.
            modelBuilder.Entity<AuxilioBeneficiario_MPE>().ToTable("AUXILIOBENEFICIARIO_TPE")
                .HasKey(m => new { m.CODAUXILIOBENEFICIARIO });

            modelBuilder.Entity<PrestacionDocAuxilio_MPE>().ToTable("PRESTACIONDOCAUXILIO_TPE")
             .HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE });

            modelBuilder.Entity<TdocumentoXTauxilio_MPE>().ToTable("TDOCUMENTOXTAUXILIO_TPE")
                .HasKey(m => new { m.CODTDOCUMENTOXTAUXILIO });

            modelBuilder.Entity<CriterioDocAuxilio_MPE>().ToTable("CRITERIODOCAUXILIO_TPE")
                .HasKey(m => new { m.CODTDOCUMENTOXTAUXILIO, m.CODCRITERIODOCUMENTO, m.FASE });

            modelBuilder.Entity<CriterioDocumento_MPE>().ToTable("CRITERIODOCUMENTO_TPE")
                .HasKey(m => new { m.CODCRITERIODOCUMENTO });

            modelBuilder.Entity<PresDocAuxCriterio_MPE>().ToTable("PRESDOCAUXCRITERIO_TPE")
                .HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE, m.CODCRITERIODOCUMENTO, m.FASE });

            // Mapped with ToTable and keyed by prestación. A tracked query collapses rows with the
            // same CODPRESTACION into one object.
            modelBuilder.Entity<PrestacionOTFOMAG_VPE>().ToTable("PRESTACIONOTFOMAG_VPE")
                .HasKey(m => new { m.CODPRESTACION });

            modelBuilder.Entity<PrestacionOT_VPE>().ToTable("PRESTACIONOT_VPE")
                .HasKey(m => new { m.CODPRESTACION });

            modelBuilder.Entity<PrestacionOTConfigDoc_MPE>().ToTable("PRESTACIONOTCONFIGDOC_TPE")
                .HasKey(m => new { m.CODPRESTACIONOTCONFIG });

            // OT criteria are keyed by OT configuration, criterion and FASE, so a criterion may
            // appear once per phase for each configuration.
            modelBuilder.Entity<CriterioDocOT_MPE>().ToTable("CRITERIODOCOT_TPE")
                .HasKey(m => new { m.CODPRESTACIONOTCONFIG, m.CODCRITERIODOCUMENTO, m.FASE });

            modelBuilder.Entity<PrestacionDocOT_MPE>().ToTable("PRESTACIONDOCOT_TPE")
                .HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE });

            // The four-part key has the same order as the auxilio criteria: prestación, document
            // type, criterion, phase.
            modelBuilder.Entity<PresDocOTCriterio_MPE>().ToTable("PRESDOCOTCRITERIO_TPE")
                .HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE, m.CODCRITERIODOCUMENTO, m.FASE });

            // TipoPrestacionOT_MPE is configured again a few statements below with the same table
            // and key, and that later call sets the final mapping.
            modelBuilder.Entity<TipoPrestacionOT_MPE>().ToTable("TIPOPRESTACIONOT_TPE")
             .HasKey(m => new { m.CODTIPOPRESTACION });

            modelBuilder.Entity<EstadoPrestacionOT_MPE>().ToTable("ESTADOPRESTACIONOT_TPE")
                .HasKey(m => new { m.CODESTADOPRESTACION });

            // The link between OT prestación types and trámite types is keyed by both codes, so
            // each pair can appear only once.
            modelBuilder.Entity<TipoOTXTipoTramite_MPE>().ToTable("TIPOOTXTIPOTRAMITE_TPE")
                .HasKey(m => new { m.CODTIPOPRESTACION, m.CODTIPOTRAMITE });

            modelBuilder.Entity<TipoTramiteOT_MPE>().ToTable("TIPOTRAMITEOT_TPE")
               .HasKey(m => new { m.CODTIPOTRAMITE });

            modelBuilder.Entity<TipoPrestacionOT_MPE>().ToTable("TIPOPRESTACIONOT_TPE")
              .HasKey(m => new { m.CODTIPOPRESTACION });

            modelBuilder.Entity<PresOTActo_MPE>().ToTable("PRESOTACTO_TPE")
            .HasKey(m => new { m.CODPRESOTACTO });

            modelBuilder.Entity<PresOTActoDet_MPE>().ToTable("PRESOTACTODET_TPE")
             .HasKey(m => new { m.CODPRESOTACTODET });

            modelBuilder.Entity<PresOTAsignacionDet_MPE>().ToTable("PRESOTASIGNACIONDET_TPE")
             .HasKey(m => new { m.CODPRESTACION, m.CODASIGNACION });

            // Notifications are unique per prestación and act, so the same act can be notified for
            // several prestaciones.
            modelBuilder.Entity<ActoNotificaPresOT_MPE>().ToTable("ACTONOTIFICAPRESOT_TPE")
                .HasKey(m => new { m.CODPRESTACION, m.CODPRESOTACTO });

            modelBuilder.Entity<PrestacionOTBeneficiario_MPE>().ToTable("PRESTACIONOTBENEFICIARIO_TPE")
             .HasKey(m => new { m.CODPRESTACIONOTBENEFICIARIO });

            modelBuilder.Entity<TipoOTFallo_MPE>().ToTable("TIPOOTFALLO_TPE")
             .HasKey(m => new { m.CODTIPOFALLO });

            modelBuilder.Entity<TipoOTInstancia_MPE>().ToTable("TIPOOTINSTANCIA_TPE")
             .HasKey(m => new { m.CODTIPOINSTANCIA });

            modelBuilder.Entity<Proceso_MH>().ToTable("PROCESO_TH")
             .HasKey(m => new { m.CODPROCESO });

            // The tutela entities mostly use single-property key expressions. These produce the
            // same one-column keys as the anonymous-type form.
            modelBuilder.Entity<TutelaAsignacion_MPE>().ToTable("TUTELAASIGNACION_TPE")
                .HasKey(m => m.CODTUTELAASIGNACION);

            modelBuilder.Entity<EstadoPrestacionTutela_MPE>().ToTable("ESTADOPRESTACIONTUTELA_TPE")
                .HasKey(m => m.CODESTADOPRESTACION);

            modelBuilder.Entity<TipoInstanciaTutela_MPE>().ToTable("TIPOINSTANCIATUTELA_TPE")
                .HasKey(m => m.CODTIPOINSTANCIA);

            modelBuilder.Entity<TipoTerminoTutela_MPE>().ToTable("TIPOTERMINOTUTELA_TPE")
                .HasKey(m => m.CODTIPOTERMINO);

            modelBuilder.Entity<JuzgadoTutela_MPE>().ToTable("JUZGADOSTUTELA_TPE")
                .HasKey(m => m.CODJUZGADO);

            modelBuilder.Entity<PrestacionTutela_MPE>().ToTable("PRESTACIONTUTELA_TPE")
                .HasKey(m => m.CODPRESTACION);

            // The tutela document key uses CODTIPODOCPRESTACION as the document-type column, so
            // code that builds keys for these rows must use that property.
            modelBuilder.Entity<PreTutelaDocumento_MPE>().ToTable("PRETUTELADOCUMENTO_TPE")
                .HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCPRESTACION });

            modelBuilder.Entity<EstadoPasoTutela_MPE>().ToTable("ESTADOPASOTUTELA_TPE")
                .HasKey(m => m.CODESTADOPASO);

            modelBuilder.Entity<ProcesoPasoTutela_MPE>().ToTable("PROCESOPASOTUTELA_TPE")
                .HasKey(m => m.CODPROCEOPASO);

            modelBuilder.Entity<ProcesoPrestacionTutela_MPE>().ToTable("PROCESOPRETUTELA_TPE")
                .HasKey(m => m.CODPROCESO);

            modelBuilder.Entity<TDocumentoXTutela_MPE>().ToTable("TDOCUMENTOXTUTELA_TPE")
                .HasKey(m => m.CODTDOCXTUTELA);

            // Observations are keyed on CODPRESTACION alone, so the model keeps at most one
            // observation row per prestación.
            modelBuilder.Entity<TutelaDocObs_MPE>().ToTable("TUTELADOCOBS_TPE")
                .HasKey(m => m.CODPRESTACION);

            // Assignment detail rows pair an assignment with CODTRAMITE, so one trámite appears
            // once per assignment.
            modelBuilder.Entity<TutelaAsignacionDet_MPE>().ToTable("TUTELAASIGNACIONDET_TPE")
                .HasKey(m => new { m.CODTUTELAASIGNACION, m.CODTRAMITE });


            modelBuilder.Entity<CriterioDocTutela_MPE>().ToTable("CRITERIODOCTUTELA_TPE")
                .HasKey(m => new { m.CODTDOCUMENTOXTUTELA, m.CODCRITERIODOCUMENTO, m.FASE });
            // The key order here is prestación, criterion, document type, phase. This differs from
            // the other criterion tables, so Find arguments must follow this order, for example
            // Find(prestacion, criterio, tipoDocumento, fase).
            modelBuilder.Entity<PresDocTutCriterio_MPE>().ToTable("PRESDOCTUTCRITERIO_TPE")
                .HasKey(m => new { m.CODPRESTACION, m.CODCRITERIODOCUMENTO, m.CODTIPODOCUMENTOPRE, m.FASE });

            // The key is NUMERODOCUMENTO, so a document number identifies at most one row, and
            // tracking a second instance with the same number fails.
            modelBuilder.Entity<AFP_MH>().ToTable("AFP_TH")
                .HasKey(m => new { m.NUMERODOCUMENTO});

            modelBuilder.Entity<PrestacionBono_MPE>().ToTable("PRESTACIONBONO_TPE")
                .HasKey(m => new { m.CODPRESTACION });

            modelBuilder.Entity<EstadoPrestacionBono_MPE>().ToTable("ESTADOPRESTACIONBONO_TPE")
                .HasKey(m => new { m.CODESTADOPRESTACIONBONO });

            modelBuilder.Entity<ProcesoPasoBono_MPE>().ToTable("PROCESOPASOBONO_TPE")
                .HasKey(m => new { m.CODPROCESOPASOBONO });

            modelBuilder.Entity<ProcesoPrestacionBono_MPE>().ToTable("PROCESOPRESTACIONBONO_TPE")
                .HasKey(m => new { m.CODPROCESOPRESTACIONBONO });

            // The bono catalogs use single-property keys. TDocumentoXBono_MPE is keyed by its link
            // code, and its criteria add criterion and FASE.
            modelBuilder.Entity<TipoPrestacionBono_MPE>().ToTable("TIPOPRESTACIONBONO_TPE")
                .HasKey(m => m.CODTIPOPRESTACION);

            modelBuilder.Entity<TipoTramiteBono_MPE>().ToTable("TIPOTRAMITEBONO_TPE")
                .HasKey(m => m.CODTIPOTRAMITE);

            modelBuilder.Entity<TDocumentoXBono_MPE>().ToTable("TDOCUMENTOXBONO_TPE")
                .HasKey(m => m.CODTDOCXBONO);

            modelBuilder.Entity<CriterioDocBono_MPE>().ToTable("CRITERIODOCBONO_TPE")
                .HasKey(m => new { m.CODTDOCXBONO, m.CODCRITERIODOCUMENTO, m.FASE });

            modelBuilder.Entity<BonoDocumento_MPE>().ToTable("BONODOCUMENTO_TPE")
                .HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE});

            modelBuilder.Entity<BonoDocCriterio_MPE>().ToTable("BONODOCCRITERIO_TPE")
                .HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE, m.CODCRITERIODOCUMENTO, m.FASE });

            // Assignment details pair prestación and bono assignment code, one row per assignment
            // for each prestación.
            modelBuilder.Entity<BonoAsignacionDet_MPE>().ToTable("BONOASIGNACIONDET_TPE")
                .HasKey(m => new { m.CODPRESTACION, m.CODBONOASIGNACION });

            modelBuilder.Entity<CalculoPrestacionBono_MPE>().ToTable("CALCULOPRESTACIONBONO_TPE")
                .HasKey(m => new { m.CODCALCULOPRESTACIONBONO });

            // The key is the pair of state codes, with no CODPRESTACION. Each time-state and
            // prestación-state pair is one row for the whole table, while the view below keys by
            // prestación.
            modelBuilder.Entity<PrestacionTiempoBono_MPE>().ToTable("PRESTACIONTIEMPOBONO_TPE")
                .HasKey(m => new { m.CODESTADOTIEMPOBONO, m.CODESTADOPRESTACIONBONO });

            modelBuilder.Entity<EstadoTiempoBono_MPE>().ToTable("ESTADOTIEMPOBONO_TPE")
                .HasKey(m => new { m.CODESTADOTIEMPOBONO });

            // Keyed by prestación and time state, so the view can return one row per state for
            // each prestación.
            modelBuilder.Entity<PrestacionTiempoBono_VPE>().ToTable("PRESTACIONTIEMPOBONO_VPE")
                .HasKey(m => new { m.CODPRESTACION, m.CODESTADOTIEMPOBONO });

            // The view name does not follow the class name, so the string here is what must be
            // matched in the database.
            modelBuilder.Entity<PrestacionBonoGalbedex_VPE>().ToTable("PRESTACIONBONOFOMAG_VPE")
                .HasKey(m => new { m.CODPRESTACION });
            // Banco_MPE reads BANCO_TH, keyed by bank code.
            modelBuilder.Entity<Banco_MPE>().ToTable("BANCO_TH")
               .HasKey(m => new { m.CODBANCO });
            modelBuilder.Entity<LogProcesoBono_MPE>().ToTable("LOGPROCESOBONO_VPE")
               .HasKey(m => new { m.CODPROCESOPRESTACIONBONO });
            modelBuilder.Entity<BonoActo_MPE>().ToTable("BONOACTO_TPE")
               .HasKey(m => new { m.CODBONOACTO });
            modelBuilder.Entity<BonoActoDet_MPE>().ToTable("BONOACTODET_TPE")
             .HasKey(m => new { m.CODBONOACTODET });
            // Bono act notifications are keyed by prestación and act, the same pattern as the
            // auxilio, pension and OT notifications.
            modelBuilder.Entity<ActoNotifiBono_MPE>().ToTable("ACTONOTIFIBONO_TPE")
                .HasKey(m => new { m.CODPRESTACION, m.CODBONOACTO });
            // INICIO TRASLADO PENSIONAL

            modelBuilder.Entity<PrestacionTraslado_MPE>().ToTable("PRESTACIONTRASLADO_TPE")
                .HasKey(m => new { m.CODPRESTACION });

            // The traslado entities mirror the bono ones: states, steps, process rows, types,
            // trámites, document links, criteria, documents, assignments, time states, views, acts
            // and notifications, each with the matching key shape.
            modelBuilder.Entity<EstadoPrestacionTraslado_MPE>().ToTable("ESTADOPRESTACIONTRASLADO_TPE")
                .HasKey(m => new { m.CODESTADOPRESTACIONTRASLADO });

            modelBuilder.Entity<ProcesoPasoTraslado_MPE>().ToTable("PROCESOPASOTRASLADO_TPE")
                .HasKey(m => new { m.CODPROCESOPASOTRASLADO });

            modelBuilder.Entity<ProcesoPrestacionTraslado_MPE>().ToTable("PROCESOPRESTACIONTRASLADO_TPE")
                .HasKey(m => new { m.CODPROCESOPRESTACIONTRASLADO });

            modelBuilder.Entity<TipoPrestacionTraslado_MPE>().ToTable("TIPOPRESTACIONTRASLADO_TPE")
                .HasKey(m => m.CODTIPOPRESTACION);

            modelBuilder.Entity<TipoTramiteTraslado_MPE>().ToTable("TIPOTRAMITETRASLADO_TPE")
                .HasKey(m => m.CODTIPOTRAMITE);

            modelBuilder.Entity<TDocumentoXTraslado_MPE>().ToTable("TDOCUMENTOXTRASLADO_TPE")
                .HasKey(m => m.CODTDOCXTRASLADO);

            // Traslado criteria are unique per document link, criterion and FASE.
            modelBuilder.Entity<CriterioDocTraslado_MPE>().ToTable("CRITERIODOCTRASLADO_TPE")
                .HasKey(m => new { m.CODTDOCXTRASLADO, m.CODCRITERIODOCUMENTO, m.FASE });

            modelBuilder.Entity<TrasladoDocumento_MPE>().ToTable("TRASLADODOCUMENTO_TPE")
                .HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE });

            modelBuilder.Entity<TrasladoDocCriterio_MPE>().ToTable("TRASLADODOCCRITERIO_TPE")
                .HasKey(m => new { m.CODPRESTACION, m.CODTIPODOCUMENTOPRE, m.CODCRITERIODOCUMENTO, m.FASE });

            modelBuilder.Entity<TrasladoAsignacionDet_MPE>().ToTable("TRASLADOASIGNACIONDET_TPE")
                .HasKey(m => new { m.CODPRESTACION, m.CODTRASLADOASIGNACION });

            // As with bono, this key pairs two state codes and omits CODPRESTACION, so each
            // combination occurs once in the table.
            modelBuilder.Entity<PrestacionTiempoTraslado_MPE>().ToTable("PRESTACIONTIEMPOTRASLADO_TPE")
                .HasKey(m => new { m.CODESTADOTIEMPOTRASLADO, m.CODESTADOPRESTACIONTRASLADO });

            modelBuilder.Entity<EstadoTiempoTraslado_MPE>().ToTable("ESTADOTIEMPOTRASLADO_TPE")
                .HasKey(m => new { m.CODESTADOTIEMPOTRASLADO });

            // The view adds CODPRESTACION to the key, giving one row per prestación and time
            // state.
            modelBuilder.Entity<PrestacionTiempoTraslado_VPE>().ToTable("PRESTACIONTIEMPOTRASLADO_VPE")
                .HasKey(m => new { m.CODPRESTACION, m.CODESTADOTIEMPOTRASLADO });

            modelBuilder.Entity<PrestacionTraslado_VPE>().ToTable("PRESTACIONTRASLADO_VPE")
                .HasKey(m => new { m.CODPRESTACION });

            modelBuilder.Entity<RegistroSemanasTraslado_MPE>().ToTable("REGISTROSEMENASTRASLADO_TPE")
                .HasKey(m => new { m.CODREGISTROSEMENASTRASLADO });

            modelBuilder.Entity<PrestacionTrasladoGalbedex_VPE>().ToTable("PRESTACIONTRASLADOFOMAG_VPE")
                .HasKey(m => new { m.CODPRESTACION });

            modelBuilder.Entity<LogProcesoTraslado_MPE>().ToTable("LOGPROCESOTRASLADO_VPE")
               .HasKey(m => new { m.CODPROCESOPRESTACIONTRASLADO });

            modelBuilder.Entity<TrasladoActo_MPE>().ToTable("TRASLADOACTO_TPE")
               .HasKey(m => new { m.CODTRASLADOACTO });

            modelBuilder.Entity<TrasladoActoDet_MPE>().ToTable("TRASLADOACTODET_TPE")
             .HasKey(m => new { m.CODTRASLADOACTODET });

            // Notifications of a traslado act are unique per prestación and act.
            modelBuilder.Entity<ActoNotifiTraslado_MPE>().ToTable("ACTONOTIFITRASLADO_TPE")
                .HasKey(m => new { m.CODPRESTACION, m.CODTRASLADOACTO });

            //FIN TRASLADO PENSIONAL

            modelBuilder.Entity<PrestacionLiquidacion_MPE>().ToTable("PRESTACIONLIQUIDACION_TPE")
                .HasKey(m => new { m.CODPRESTACION });

            // History rows are numbered per prestación by CONSECUTIVO, so a prestación may have
            // several saved pre-liquidations.
            modelBuilder.Entity<PreLiquidacion_H_MPE>().ToTable("PRELIQUIDACION_H_TPE")
                .HasKey(m => new { m.CODPRESTACION, m.CONSECUTIVO });

            // Detail rows extend that key with CODFACTOR, for example Find(prestacion, 3, factor)
            // for a factor in history entry 3.
            modelBuilder.Entity<PreLiquidacionDet_H_MPE>().ToTable("PRELIQUIDACIONDET_H_TPE")
                .HasKey(m => new { m.CODPRESTACION, m.CONSECUTIVO, m.CODFACTOR });
            // Same decimal(15, 5) type as the current liquidation detail, so values keep five
            // decimal places and ten integer digits.
            modelBuilder.Entity<PreLiquidacionDet_H_MPE>().Property(b => b.VALOR).HasColumnType("decimal(15, 5)");

            // Other documents are numbered per prestación by CONSECUTIVO.
            modelBuilder.Entity<PreOtroDocumento_MPE>().ToTable("PREOTRODOCUMENTO_TPE")
                .HasKey(m => new { m.CODPRESTACION, m.CONSECUTIVO });

            modelBuilder.Entity<TipoPreOtroDocumento_MPE>().ToTable("TIPOPREOTRODOCUMENTO_TPE")
                    .HasKey(m => new { m.CODTIPOPREOTRODOCUMENTO });

            modelBuilder.Entity<Peticion_MPE>().ToTable("PETICION_TH")
                        .HasKey(m => new { m.CODPETICION });

            // One file per petition and TIPOARCHIVO. A second file of the same type for the same
            // petition collides on the key.
            modelBuilder.Entity<PeticionArchivo_MPE>().ToTable("PETICIONARCHIVO_TH")
                .HasKey(m => new { m.CODPETICION, m.TIPOARCHIVO });

            modelBuilder.Entity<AuxilioRecurso_MPE>().ToTable("AUXILIORECURSO_TPE")
                .HasKey(m => new { m.CODAUXILIORECURSO });

            modelBuilder.Entity<PensionRecurso_MPE>().ToTable("PENSIONRECURSO_TPE")
                .HasKey(m => new { m.CODPENSIONRECURSO });

            modelBuilder.Entity<PresOTRecurso_MPE>().ToTable("PRESOTRECURSO_TPE")
                .HasKey(m => new { m.CODPRESOTRECURSO });

            modelBuilder.Entity<PresOTFondoPrivado_MPE>().ToTable("PRESOTFONDOPRIVADO_TPE")
                .HasKey(m => new { m.CODPENSIONFONDOPRIVADO });

            // The key lists CODFONDO before CODPRESTACION, so Find takes the fund code first.
            modelBuilder.Entity<CuotasPartesPension_MPE>().ToTable("CUOTASPARTESPENSION_TPE")
                .HasKey(m => new { m.CODFONDO, m.CODPRESTACION });

            modelBuilder.Entity<CuotasPartesOT_MPE>().ToTable("CUOTASPARTESOT_TPE")
                .HasKey(m => new { m.CODFONDO, m.CODPRESTACION });

            // Keyed on CODPRESTACION alone, so there is one administrative-silence record per
            // prestación.
            modelBuilder.Entity<PensionSilencioAdmin_MPE>().ToTable("PENSIONSILENCIOADMIN_TPE")
                .HasKey(m => m.CODPRESTACION);

            modelBuilder.Entity<PresOTTipoCes_TPE>().ToTable("PRESOTTIPOCES_TPE")
                .HasKey(m => new { m.CODTIPOCES });

            modelBuilder.Entity<PresOTCesMotivo_TPE>().ToTable("PRESOTCESMOTIVO_TPE")
                .HasKey(m => m.CODMOTIVOCES);

            // The key is TIPO plus the prestación code, so the same code may appear once for each
            // TIPO value.
            modelBuilder.Entity<PrestacionPrevias_VPE>().ToTable("PRESTACIONPREVIAS_VPE")
                .HasKey(m => new { m.TIPO, m.CODPRESTACIONECONOMICA });

            modelBuilder.Entity<PrestacionOTMotivo_VPE>().ToTable("PRESTACIONOTMOTIVO_VPE")
                .HasKey(m => m.CODMOTIVO);

            // The key is the document number itself, so two rows with one NUMDOCUMENTO resolve to
            // a single tracked instance.
            modelBuilder.Entity<Registraduria_MH>().ToTable("REGISTRADURIA_TH")
                .HasKey(m => m.NUMDOCUMENTO);

            modelBuilder.Entity<EstadoDocRegistraduria_MH>().ToTable("ESTADODOCREGISTRADURIA_TH")
                .HasKey(m => m.CODDOCUMENTO);

            modelBuilder.Entity<PensionMesada_MPE>().ToTable("PENSIONMESADA_TPE")
                .HasKey(m => m.CODPRESTACION);

            // Manual factor references are unique per prestación and factor.
            modelBuilder.Entity<FactorManualRef_MPE>().ToTable("FACTORMANUALREF_TPE")
                .HasKey(m => new { m.CODPRESTACION, m.CODFACTOR });

            // Observations are keyed by prestación and observation code, the same shape used later
            // for ObservacionEmbargoSXM_MPE.
            modelBuilder.Entity<PrestacionObservacion_MPE>().ToTable("PRESTACIONOBSERVACION_TPE")
                .HasKey(m => new { m.CODPRESTACIONECONOMICA, m.CODOBSERVACION });

            modelBuilder.Entity<TipoPrestacionLiq_MPE>().ToTable("TIPOPRESTACIONLIQ_TPE")
                .HasKey(m => new { m.CODTIPOPRESTACIONLIQ });

            modelBuilder.Entity<TasaDTF_MPE>().ToTable("TASADTF_TPE")
                .HasKey(m => new { m.CODTASADTF });

            modelBuilder.Entity<TasaBancaria_MPE>().ToTable("TASABANCARIA_TPE")
                .HasKey(m => new { m.CODTASABANCARIA });

            modelBuilder.Entity<TablaAjuste_MPE>().ToTable("TABLAAJUSTE_TPE")
                .HasKey(m => new { m.CODTABLAAJUSTE });

            // Adjustment details have one row per table, PERIODO and MES. For example, Find(4,
            // 2020, 6) addresses month 6 of period 2020 in table 4, in that argument order.
            modelBuilder.Entity<TablaAjusteDet_MPE>().ToTable("TABLAAJUSTEDET_TPE")
                .HasKey(m => new { m.CODTABLAAJUSTE, m.PERIODO,m.MES });

            // Parameters are keyed by NOMBREFUNCION, so each function name has at most one row.
            modelBuilder.Entity<NumeroParametro_MPE>().ToTable("NUMEROPARAMETRO_TPE")
                .HasKey(m => new { m.NOMBREFUNCION });

            modelBuilder.Entity<TipoIndexacion_MPE>().ToTable("TIPOINDEXACION_TPE")
                .HasKey(m => new { m.CODTIPOINDEXACION });

            modelBuilder.Entity<TipoTramitePension_MPE>().ToTable("TIPOTRAMITEPENSION_TPE")
               .HasKey(m => new { m.CODTIPOTRAMITEPENSION });

            // PrestacionReverso_MPE is configured again a few statements below with the same table
            // and key, and the later call sets the final mapping.
            modelBuilder.Entity<PrestacionReverso_MPE>().ToTable("REVERSARPENSION_TPE")
                .HasKey(m => new { m.CODREVERSO });

            modelBuilder.Entity<ReversarNomina_MPP>().ToTable("REVERSARNOMINA_TPP")
                .HasKey(m => new { m.CODREVERSONOMINA });

            modelBuilder.Entity<PrestacionReverso_MPE>().ToTable("REVERSARPENSION_TPE")
                .HasKey(m => new { m.CODREVERSO });

            modelBuilder.Entity<FNADet_MCL>().ToTable("FNADET_TCL")
                .HasKey(m => new { m.CODFNADET });

            modelBuilder.Entity<ReversarNominaDoc_MPP>().ToTable("REVERSARNOMINADOC_TPP")
                .HasKey(m => new { m.CODREVERSONOMINADOC });

            modelBuilder.Entity<ProcesoPasoAuxilio_MPE>().ToTable("PROCESOPASOAUXILIO_TPE")
                .HasKey(m => new { m.CODPROCESOPASO });

            modelBuilder.Entity<TipoPersonaAuxilio_MPE>().ToTable("TIPOPERSONAAUXILIO_TPE")
                .HasKey(m => new { m.CODTIPOPERSONA });

            modelBuilder.Entity<TipoPagoAuxilio_MPE>().ToTable("TIPOPAGOAUXILIO_TPE")
                .HasKey(m => new { m.CODTIPOPAGO });

            // The view is keyed by CODIGO, which must be unique across its rows for tracked
            // queries to return every row.
            modelBuilder.Entity<PensionReconocida_VPE>().ToTable("PENSIONRECONOCIDA_VPE")
                .HasKey(m => new { m.CODIGO });

            // Control rows are keyed by COMBINACION and CONSECUTIVO, numbering entries within each
            // combination.
            modelBuilder.Entity<AuxilioBeneficiarioControl_MPE>().ToTable("AUXILIOBENEFICIARIOCONTROL_TPE")
                .HasKey(m => new { m.COMBINACION, m.CONSECUTIVO });

            modelBuilder.Entity<PrestacionOnBase_MPE>().ToTable("PRESTACIONONBASE_TPE")
                .HasKey(m => new { m.CODPRESTACIONECONOMICA });

            modelBuilder.Entity<PrestacionEstadoTramite_MPP>().ToTable("PRESTACIONESTADOTRAMITE_TPP")
               .HasKey(m => new { m.CODPRESTACIONESTADOTRAMITE });

            modelBuilder.Entity<PrestacionAsignacion_MPE>().ToTable("PRESTACIONASIGNACION_TPE")
              .HasKey(m => new { m.CODPRESTACIONECONOMICA });

            modelBuilder.Entity<ProcesoPasoPension_MPE>().ToTable("PROCESOPASOPENSION_TPE")
              .HasKey(m => new { m.CODPROCESOPASOPENSION });

            modelBuilder.Entity<DireccionNomenclatura_MH>().ToTable("DIRECCIONNOMENCLATURA_TH")
               .HasKey(m => new { m.CODDIRECCIONNOMENCLATURA });

            // From here several types use ToView, so migrations leave these objects out of any
            // schema they generate.
            modelBuilder.Entity<PrestacionPension_MVPE>().ToView("PRESTACIONPENSION_VPE")
                .HasKey(m => new { m.CODPRESTACION });

            modelBuilder.Entity<SubTipoPension_MPE>().ToView("SUBTIPOPENSION_TPE")
                .HasKey(m => new { m.CODSUBTIPOPENSION });

            modelBuilder.Entity<PensionTipoCondicion_MPE>().ToView("PENSIONTIPOCONDICION_TPE")
                .HasKey(m => new { m.CODPENSIONTIPOCONDICION});

            modelBuilder.Entity<ProcesoPasoOT_MPE>().ToView("PROCESOPASOOT_TPE")
                .HasKey(m => new { m.CODPROCESOPASO });

            // The OT control view is keyed by prestación type and trámite type, so each
            // combination appears once.
            modelBuilder.Entity<PrestacionOTCtrl_MPE>().ToView("PRESTACIONOTCTRL_TPE")
                .HasKey(m => new { m.CODTIPOPRESTACION, m.CODTIPOTRAMITE });

            modelBuilder.Entity<ParentescoRepresentante_MPE>().ToTable("PARENTESCOREPRESENTANTE_TPE")
                .HasKey(m => new { m.CODPARENTESCO });

            // The key lists CODMOTIVOCERTIFICACION before CODPROCESOCERT, and Find must follow
            // that order.
            modelBuilder.Entity<ProcesoCertxMotivoCert_MPP>().ToTable("PROCESOCERTXMOTIVOCERT_TPP")
                .HasKey(m => new { m.CODMOTIVOCERTIFICACION, m.CODPROCESOCERT });

            modelBuilder.Entity<ProcesoAccionCert_MPP>().ToTable("PROCESOACCIONCERT_TPP")
                .HasKey(m => new { m.CODPROCESOACCIONCERT });

            modelBuilder.Entity<PresOTRespuesta_MPE>().ToTable("PRESOTRESPUESTA_TPE")
                .HasKey(m => new { m.CODPRESTACION});

            // OT results are unique per prestación type, trámite type and result code.
            modelBuilder.Entity<PresOTResultado_MPE>().ToTable("PRESOTRESULTADO_TPE")
               .HasKey(m => new { m.CODTIPOPRESTACION, m.CODTIPOTRAMITE, m.CODPRESTACIONRESULTADO });

            // Embargo observations are keyed by prestación and observation code, so each
            // observation code appears once per prestación.
            modelBuilder.Entity<ObservacionEmbargoSXM_MPE>().ToTable("OBSERVACIONEMBARGOSXM_TPE")
               .HasKey(m => new { m.CODPRESTACIONECONOMICA, m.CODOBSERVACION });

            // The base override runs after all the mappings above, so any configuration it applies
            // to these same entity types comes last and takes effect.
            base.OnModelCreating(modelBuilder);
        }
    }
}
