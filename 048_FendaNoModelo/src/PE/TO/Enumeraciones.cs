/*
 * Defines the integer codes the PE model uses for the states, steps, types and folders of benefit
 * requests. The codes come in parallel families (OT, Pension and plain) whose members often share
 * names but not numbers. Every member has an explicit value, so reordering declarations changes
 * nothing, while renumbering changes the meaning of any integer held under the old code. Convert
 * between families by name rather than by casting the integer: Fallo is 1, 3 and 2 in the three
 * trámite enums, and SolicitudRechazada is 98, 98 and 29 in the three state enums. Gaps in a
 * numbering hold no member, so casting such an integer yields an unnamed value for which
 * Enum.IsDefined returns false.
 */
namespace FendaNo.Modelo.PE.TO
{
    /// <summary>
    /// Reversado is 0, so default(EnumEstadoPrestacionOT_TO) and any uninitialised field of this
    /// type read as Reversado.
    /// </summary>
    public enum EnumEstadoPrestacionOT_TO
    {
        Reversado = 0,
        SolicitudIniciada = 1,
        EnValidaciónDocumental = 2,
        EnSustanciacion = 3,
        ValidaciónDocumentosDevuelta = 4,
        SolicitudSustanciacionDevuelta = 5,
        SolicitudSustanciacionRechazada = 6,
        EnLiquidacion = 7,
        EnValidaciónCuotasParte = 8,
        EnValidaciónLiquidacion = 9,
        LiquidacionAprobadaGALBEDEX = 10,
        LiquidacionDevueltaGALBEDEX = 11,
        EnRespuestaPrestacion = 12,
        ProcesoActoAdministrativo = 13,
        LiquidacionDevueltaCuotasPartes = 14,
        ValidandoActoAdministrativo = 15,
        ProcesoActoDevuelto = 16,
        ActoAdministrativoAprobado = 17,
        RecursoInterpuesto = 18,
        PasoAPensionados = 19,
        Finalizada = 20,
        ProcesoActoDevueltoGALBEDEX = 21,
        /// <summary>
        /// Codes 22 to 25 have no counterpart in EnumEstadoPrestacionPension_TO, where 22 means
        /// ProcesoActoDevueltoGALBEDEX, so casting OT 22 to the pension enum lands on that member.
        /// </summary>
        SolicitudNegada = 22,
        AprobadoParaPago = 23,
        AsignadoaCronograma= 24,
        PagoReportado = 25,

        /// <summary>
        /// These three codes, like 2 to 9 and 14, carry the same name and number in
        /// EnumEstadoPrestacionPension_TO.
        /// </summary>
        FinalizadaVencimientoTerminos = 97,
        SolicitudRechazada = 98,
        SolicitudDesistida = 99,


        /// <summary>
        /// Codes 101 to 104 form a separate block above 99 and have no pension counterpart.
        /// </summary>
        EnviarRespuestaASolicitante = 101,
        PagoRechazado = 102,
        SustanciacionRechazoPago = 103,
        SustanciacionRechazoPagoActo = 104
    }

    /// <summary>
    /// Most names match EnumEstadoPrestacionOT_TO, but from LiquidacionAprobadaGALBEDEX on the
    /// numbers do not: that member is 10 there and 11 here, and ProcesoActoAdministrativo is 13
    /// there and 15 here. Convert between the two by name, never by casting the integer.
    /// </summary>
    public enum EnumEstadoPrestacionPension_TO
    {
        /// <summary>
        /// There is no member at 0, so the default of this type is unnamed. Code 1 is named
        /// SolicitudPensionIniciada here but SolicitudIniciada in the OT enum, so a conversion by
        /// name needs its own mapping for it.
        /// </summary>
        SolicitudPensionIniciada = 1,
        EnValidaciónDocumental = 2,
        EnSustanciacion = 3,
        ValidaciónDocumentosDevuelta = 4,
        SolicitudSustanciacionDevuelta = 5,
        SolicitudSustanciacionRechazada = 6,
        EnLiquidacion = 7,
        EnValidaciónCuotasParte = 8,
        EnValidaciónLiquidacion = 9,
        LiquidacionAprobadaGALBEDEX = 11,
        LiquidacionDevueltaGALBEDEX = 12,
        EnRespuestaPrestacion = 13,
        LiquidacionDevueltaCuotasPartes = 14,
        ProcesoActoAdministrativo = 15,
        ValidandoActoAdministrativo = 16,
        ProcesoActoDevuelto = 17,
        ActoAdministrativoAprobado = 18,
        RecursoInterpuesto = 19,
        PasoAPensionados = 20,
        Finalizada = 21,
        ProcesoActoDevueltoGALBEDEX = 22,
        FinalizadaVencimientoTerminos = 97,
        SolicitudRechazada = 98,
        SolicitudDesistida = 99
    }

    /// <summary>
    /// Values run 1 to 9, 21 to 30, 34 to 36 and 40 to 46, then 98 and 99, and the numbers in
    /// between are unnamed. SolicitudRechazada is 29 here but 98 in the OT and pension state enums.
    /// </summary>
    public enum EnumEstadoPrestacion_TO
    {
        Estudio_Secretaria = 1,
        Rechazado_Secretaria = 2,
        Negado_Secretaría = 3,
        Remision_a_GALBEDEX = 4,
        Aprobado_Secretaria = 5,
        Revision_Resultados_Sec = 6,
        En_Proceso_De_Pago_GALBEDEX = 7,
        Pagado_GALBEDEX = 8,
        Notificacion = 9,
        SolicitudCertificadoSinObservaciones = 21,
        SolicitudCertificadoConObservaciones = 22,
        RevisiónCertificadoAprobada = 23,
        RevisiónCertificadoDevuelta = 24,
        SolicitudPrestacionRealizada = 25,
        ValidaciónDocumentosAprobada = 26,
        ValidaciónDocumentosDevuelta = 27,
        ValidaciónPrestacionAprobada = 28,
        SolicitudRechazada = 29,
        GestionPrestacionFinalizada = 30,
        ActoAdministrativoDisponible = 34,
        ActoAdministrativoAprobado = 35,
        ActoAdministrativoRechazado = 36,
        EnCronogramaPago = 40,
        ReportadaAPagador = 41,
        SolicitudFinalizada = 42,
        SolicitudDevueltaParaRevision = 43,
        Pagada = 44,
        PagoReprogramado = 45,
        AprobadaGalbedex = 46,
        PrestacionIniciada = 98,
        SolicitudDesistida = 99
    }

    public enum EnumEstadoTiempo_TO
    {
        EnTerminos = 1,
        PorVencer = 2,
        Vencida = 3,
        VencidaProcesarAutomaticamente = 4,
        DesistimientoTacito = 5,
        CerrarSolicitud = 6
    }

    public enum EnumFasesMotivoCesantia_TO
    {
        HumanoEL = 1,
        HumanoWeb = 2,
        Galbedex = 3
    }

    /// <summary>
    /// CuotaParteOT (3) and ReversoNomina (4) have no member in EnumPESharepointCarpeta_TO, where 3
    /// is Soportes, so map between the two folder enums by name.
    /// </summary>
    public enum EnumPECarpeta_TO
    {
        Docente = 0,
        Entidad = 1,
        CuotaParte = 2,
        CuotaParteOT = 3,
        ReversoNomina = 4,
        // folder of the pension supports (PE PrestacionPensionBaseController); read by name, next free number
        Soportes = 5,
        // folder of the payroll-reversal documents (PE PensionController); read by name, next free number
        DocumentosReversoNomina = 6
    }

    /// <summary>
    /// Aprobado (3) and ActoAprobado (8) are distinct codes, and comparing against one does not
    /// match the other.
    /// </summary>
    public enum EnumPEEstadoActo_TO
    {
        EnProceso = 1,
        Publicado = 2,
        Aprobado = 3,
        Rechazado = 4,
        InicioGestion = 5,
        ProcesoAprobracion = 6,
        ProcesoFirma = 7,
        ActoAprobado = 8,
        ActoDevuelto = 9
    }

    public enum EnumPELiqPromedioModo_TO
    {
        Suma = 1,
        Promedio = 2,
        Primero = 3,
        Ultimo = 4,
        Menor = 5,
        Mayor = 6
    }

    /// <summary>
    /// Uses the same names and numbers as EnumPPResponsable_TO in the PP model, so the two agree
    /// whether converted by cast or by name.
    /// </summary>
    public enum EnumPEResponsable_TO
    {
        Docente = 1,
        SE = 2,
        GALBEDEX = 3
    }

    public enum EnumPESharepointCarpeta_TO
    {
        Docente = 0,
        Entidad = 1,
        CuotaParte = 2,
        // RUTA stored with those supports (by name); next free number
        Soportes = 3
    }

    public enum EnumPETipoSolicitante_TO
    {
        Afiliado = 1,
        Familiar = 2,
        Tercero = 3,
        Apoderado = 4
    }

    public enum EnumPasoAPensionadoTablaTipo_TO
    {
        Normal = 1,
        InformacionBancaria = 2,
        UsaConsultaBase = 3
    }

    /// <summary>
    /// Holds the same three names with the same numbers as EnumPresOTAsignacion_TO below.
    /// </summary>
    public enum EnumPensionAsignacion_TO
    {
        ValidacionDocumentos = 1,
        Sustanciacion = 2,
        Galbedex = 3
    }

    /// <summary>
    /// Because PresentacionRecurso aliases Recurso, calling ToString or Enum.GetName on 2 may
    /// return either name, so compare values rather than strings.
    /// </summary>
    public enum EnumPreLiquidacionMotivo_TO
    {
        SancionMora = 1,
        Recurso = 2,
        // name AuxilioActoPrc uses for the appeal (EvbeLio.PE.Modelo.EnumPreLiquidacionMotivo.RecursoReposicion): the same motive
        PresentacionRecurso = Recurso
    }

    public enum EnumPresOTAsignacion_TO
    {
        ValidacionDocumentos = 1,
        Sustanciacion = 2,
        Galbedex = 3
    }

    /// <summary>
    /// Adds Reversado = 0, AprobadoParaPago = 10 and Cronograma = 11 to the steps of
    /// EnumProcesoPasoPension_TO. Every shared step keeps its number, so a pension step casts to
    /// this enum unchanged, but OT 0, 10 and 11 have no pension member.
    /// </summary>
    public enum EnumProcesoPasoOT_TO
    {
        Reversado = 0,
        InicioSolicitud = 1,
        ValidacionDocumentos = 2,
        PrestacionEnEstudio = 3,
        PrestacionEnLiquidacion = 4,
        RespuestaPrestacion = 5,
        GenerandoActoAdministrativo = 6,
        ValidandoActoAdministrativo = 7,
        LiquidacionCuotasPartes = 8,
        ValidacionGALBEDEX = 9,
        AprobadoParaPago = 10,
        Cronograma = 11,
        Finalizada = 99
    }

    public enum EnumProcesoPasoPension_TO
    {
        InicioSolicitud = 1,
        ValidacionDocumentos = 2,
        PrestacionEnEstudio = 3,
        PrestacionEnLiquidacion = 4,
        RespuestaPrestacion = 5,
        GenerandoActoAdministrativo = 6,
        ValidandoActoAdministrativo = 7,
        LiquidacionCuotasPartes = 8,
        ValidacionGALBEDEX = 9,
        Finalizada = 99
    }

    /// <summary>
    /// Skips 5, since ValidarPrestacion is 6, so iterating from 1 to the highest value meets one
    /// unnamed code.
    /// </summary>
    public enum EnumProcesoPaso_TO
    {
        SolicitarCertificacion = 1,
        RevisarCertificacion = 2,
        SolicitarPrestacion = 3,
        ValidarDocumentos = 4,
        ValidarPrestacion = 6
    }

    public enum EnumSancionMoraTipoArchivo_TO
    {
        RespuestaASolicitante = 1,
        SoportePago = 2
    }

    /// <summary>
    /// Has a single member with value 40, so any other integer cast to this type is unnamed.
    /// </summary>
    public enum EnumTipoDescuento_TO
    {
        CesantiasPignoradas = 40
    }

    public enum EnumTipoDocumento_TO
    {
        CC = 1,
        CedulaExtran = 2,
        PS = 3,
        NITPJ = 4,
        TI = 5,
        RC = 6,
        NITEXT = 7,
        NITPN = 8,
        CertCabildo = 9,
        CD = 10,
        MenorsinIdentifi = 11,
        Salvoconducto = 12,
        Certnacidovivo = 13
    }

    /// <summary>
    /// Todas is 3, which equals EnCurso | Finalizadas bitwise, but the enum has no Flags attribute,
    /// so 3 stands as a member of its own.
    /// </summary>
    public enum EnumTipoEstadoPrestacion_TO
    {
        EnCurso = 1,
        Finalizadas = 2,
        Todas = 3
    }

    public enum EnumTipoFallo_TO
    {
        FalloTutela = 1,
        FalloContenciosoAdministrativo = 2,
        FalloEjecutivo = 3
    }

    /// <summary>
    /// Shares only the value 3 with EnumTipoFallo_TO (Ejecutivo and FalloEjecutivo), and the other
    /// names differ.
    /// </summary>
    public enum EnumTipoOTFallo_TO
    {
        Ordinario = 1,
        OrdinarioLaboral = 2,
        Ejecutivo = 3,
        Concreto = 4
    }

    public enum EnumTipoPagoOT_TO
    {
        PagoUnico = 1,
        PasoaNomina = 2
    }

    /// <summary>
    /// Skips 3 and places the generic types at 91 to 93. PensionSobrevivientes is 4 here and 14 in
    /// EnumTipoPrestacionOT_TO, and SustitucionPensional is 7 and 17, but PensionPosMorten18A is 6
    /// and 18, so no fixed offset maps one enum to the other.
    /// </summary>
    public enum EnumTipoPension_TO
    {
        PensionJubilacionLey91 = 1,
        PensionPorAportesLey91 = 2,
        PensionSobrevivientes = 4,
        PensionPosMorten20A = 5,
        PensionPosMorten18A = 6,
        SustitucionPensional = 7,
        PensionDeVejezLey100 = 8,
        PensionAnticipadaVejezInvalidezLey100 = 9,
        PensionInvalidezLey91 = 10,
        PensionInvalidezLey100 = 11,
        IndemnizacionSustitutivaSobrevivientesLey100 = 12,
        IndemnizacionSustitutivaPensionVejezLey100 = 13,
        IndemnizacionSustitutivaInvalidezLey100 = 14,
        PensionRetiroPorVejez70AñosLey91 = 15,
        PensionEspecialDeVejezLey797Del2013 = 16,
        GenericaDocenteActivo = 91,
        GenericaInvalidez = 92,
        GenericaFallecido = 93
    }

    /// <summary>
    /// Pension is 1 here but 2 in EnumTipoPrestacionOT_TO, and CesantiaDefinitiva is 3 here against
    /// CesantiasDefinitiva 4 there. The names also differ in spelling, so a mapping needs an
    /// explicit table.
    /// </summary>
    public enum EnumTipoPrestacionLiq_TO
    {
        Pension = 1,
        Auxilios = 2,
        CesantiaDefinitiva = 3,
        CesantiaParcial = 4,
        CesantiaDefinitivaBeneficiarios = 5
    }

    public enum EnumTipoPrestacionOT_TO
    {
        Cesantias = 1,
        Pension = 2,
        Auxilio = 3,
        CesantiasDefinitiva = 4,
        CesantiasParcial = 5,
        CesantiasDefinitivaBeneficiarios = 6,
        PensionSobrevivientes = 14,
        PensionPosmorten20A = 15,
        SustitucionPensional = 17,
        PensionPosmorten18A = 18,
        PensionAnticipadaVejezInvalidezLey100 = 19,
        PensionInvalidezLey91 = 20,
        PensionInvalidezLey100 = 21,
        IndemnizacionSustitutivaInvalidezLey100 = 24,
        AuxilioFunerario = 28,
        SeguroPorMuerte = 29,
        IndemnizacionAccidenteTrabajo = 30,
        IndemnizaciónEnfermedadProfesional = 31,
        PagoMesadaHerederos = 32
    }

    public enum EnumTipoPrestacion_TO
    {
        CesantiasDefinitivas = 5,
        CesantiasParciales = 6,
        CesantiasDefinitivasBeneficiarios = 7,
        CesantiasParcialesVivienda = 30,
        CesantiasParcialesConstruccion = 31,
        CesantiasParcialesRemodelacion = 32,
        CesantiasParcialesLiberacionGravamen = 33,
        CesantiasParcialesEducacion = 34
    }

    /// <summary>
    /// Each non-zero member reuses the code of its EnumTipoPrestacion_TO counterpart (30 for
    /// vivienda, 5 for definitivas, 34 for educación), so a cast between the two keeps the meaning
    /// for these three. ninguna = 0 is the default and has no counterpart.
    /// </summary>
    public enum EnumTipoSolicitudCesantias_TO
    {
        ninguna = 0,
        ParcialesVivienda = 30,
        Definitivas = 5,
        ParcialesEducacion = 34
    }

    /// <summary>
    /// SancionMora is 4 and Ajuste 6 here, against 3 and 5 in EnumTipoTramite_TO, and this enum has
    /// no member at 5.
    /// </summary>
    public enum EnumTipoTramiteOT_TO
    {
        Fallo = 1,
        AjusteCesantia = 2,
        Reliquidacion = 3,
        SancionMora = 4,
        Ajuste = 6,
        AjusteReliquidacion = 7
    }

    public enum EnumTipoTramitePension_TO
    {
        Comun = 1,
        ReliquidarAjuste = 2,
        Fallo = 3
    }

    public enum EnumTipoTramite_TO
    {
        Normal = 1,
        Fallo = 2,
        SancionMora = 3,
        Ajuste = 5
    }

    public enum EnumTipoValorCesantia_TO
    {
        Cesantias = 1,
        InteresesCesantias = 2
    }

    /// <summary>
    /// Skips 3, so NoConfirmada is 4, whereas Pensionado's EnumEstadoCuentaBancaria uses 3 for
    /// NOCONFIRMADA.
    /// </summary>
    public enum EnumVinculacionEstado
    {
        Activa = 1,
        Inactiva = 2,
        NoConfirmada = 4,
        Revocada = 5
    }
}
