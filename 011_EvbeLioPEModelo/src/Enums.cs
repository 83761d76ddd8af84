using System;
using System.Web;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// No member is 0, so a default-initialised action is undefined. Values run 1 to 17 without
    /// gaps.
    /// </summary>
    public enum EnumAccionEsquemaPensionados
    {
        UltimaVinculacionDetXCodEmpleado = 1,
        UltimaVinculacionDet=2,
        BasicoFecha = 3,
        Pensionado=4,
        SustitucionPrevia=5,
        PensionadoOTDatos=6,
        PensionadoReconocidas=7,
        PensionadoOTDatosXRadicado = 8,
        MesadaHerederosPrevia = 9,
        PensionReconocidaDatos = 10,
        PensionadoInfoLista=11,
        PensionadoInfo=12,
        PensionadoHistoriaSalarial = 13,
        DatosPensionadoPlanta = 14,
        ExistePensionadoConPension = 15,
        EstaActivoEnSecretaria = 16,
        PensionadoRetiradoXFallecimiento = 17,
        ConsultaFondoBasico = 18
       
    }

    /// <summary>
    /// Values come from declaration order: Devolver is 0 and CargarCapital is 5. Inserting or
    /// reordering members changes every later number.
    /// </summary>
    public enum EnumAccionPrestacionPensionado
    {
        Devolver, Rechazar, Aceptar,Calcular,GuardarDatos, CargarCapital, Guardado = 6,
        // actions of 054's PrestacionPensionados screen; codes guessed (next free)
        ActualizarSolicitud = 7, ActualizarSolicitudYAprobarSolicitud = 8, ActualizarSolicitudYDevolver = 9,
        ActualizarLiquidacionYCalcular = 10, ActualizarLiquidacionYObtenerCapital = 11, ActualizarLiquidacionYAprobarLiquidacion = 12,
        ActualizarLiquidacionYDevolver = 13,
        // nombres de PrestacionPensionadoPrc para las mismas acciones (cargar capital, calcular la liquidación, guardar solo los datos)
        CalcularCapital = CargarCapital, Liquidar = Calcular, Borrador = GuardarDatos
    }

    public enum EnumActoNotifEstado
    {
        AADisponible=1, AAPorAviso=2,
        AAFijacionPorAviso=3,
        AAAprobadoPorAviso=4, AAAprobado=5,
        // nombres con los que TrasladoActoPrc marca la notificación: los mismos estados que BonoActoPrc escribe en los mismos pasos (2, 4, 3)
        Notificado = AAPorAviso, NotificadoAviso = AAAprobadoPorAviso, EdictoFijado = AAFijacionPorAviso
    }

    /// <summary>
    /// The two coordination roles use 101 and 102, outside the 1 to 3 range of the workflow roles.
    /// Code that loops over 1 to 3 never reaches them.
    /// </summary>
    public enum EnumAuxilioAsignacion
    {
        GestionarAuxilios = 101,  //gestion
        CoordinarAuxilios = 102,  // coordinador
        ValidacionDocumentos = 1,  // validador
        Sustanciacion = 2,  // sustanciador
        ValidacionLiquidacion = 3  // validador liquidacion
    }

    public enum EnumBonoAsignacion
    {
        ValidacionDocumentos = 1,  // validador
        Sustanciacion = 2,  // sustanciador
        Galbedex = 3  // galbedex
    }

    public enum EnumCalculoFecha
    {
        CalculoXFechaStatus = 1,
        CalculoXFechaEfectividad = 2
    }

    public enum EnumCategoriaPension
    {
        Ninguna=0, Comun=1, Invalidez=2, Fallecido=3, Ajuste=4,
        // names under which 054's pension screens read these same categories (vejez is the common old-age pension)
        Vejez = Comun, VEJEZ = Comun, INVALIDEZ = Invalidez, FALLECIDO = Fallecido, Muerte = Fallecido,
        // names under which SolicitudPrestacionPensionPrc reads them (jubilación = común, sustitución pensional = fallecido)
        Jubilado = Comun, SustitucionPensional = Fallecido
    }

    public enum EnumCausaFallecimiento
    {
        MuerteNaturalAccidente=1, AccidenteTrabajoEnfermedadPro=2
    }


    /// <summary>
    /// Declared out of numeric order and with gaps filled elsewhere (4 appears on the third line).
    /// Enum.GetValues yields 0 to 21 sorted. NoAplica = 0 is the default value.
    /// </summary>
    public enum EnumCausaRetiro
    {
        Voluntario = 1, TerminacionContrato = 2, Insubsistencia = 3,
        Historico = 8, Fallecimiento = 5, TerminacionProvisionalidad = 6,
        DestitucionporSancion = 7, RetiroForzosoEdad = 4, PensionInvalidez = 9,
        Mayor25Anos = 10,NoAplica = 0, TrasladoConcurso = 16, TrasladoSecretaria = 11,
        Trasladosecretariaretirodefinitivo = 12, NoSuperoPeriodoPrueba = 13, ConcursoMaternVacDef =15,
        Inhabilidad = 14, RevocatoriadeNombramiento = 19, AbandonoCargo = 17,SupresiónCargo = 18,
        CondenaporDelito = 20, TerminacióndePeriododePrueba = 21


    }

    public enum EnumConciliacionAsignacion
    {
        ValidacionDocumentos = 1,  // validador
        Sustanciacion = 2,  // sustanciador
        AprobadorPago = 3  // aprobador de pago
    }

    public enum EnumEstadoConciliacion
    {
        Solicitado = 1,
        EnValidacion = 2,
        EnSustaciacion = 3,
        EnAprobacionPago = 4,
        ValidacionDocumentosDevuelta = 5,
        SolicitudSustanciacionDevuelta = 6,
        SolicitudSustanciacionRechazada = 7,
        Finalizado = 8,
        SolicitudPagoDevuelto = 9
    }

    /// <summary>
    /// SinAsignar = 0 is the default, so a newly created record reads as unassigned. The bond,
    /// ruling and transfer variants share 0 to 2.
    /// </summary>
    public enum EnumEstadoEnCronogramaBono
    {
        SinAsignar = 0,
        Asignado = 1,
        Reportado = 2,
        Pagado = 3,
        Pendiente = 4
    }

    public enum EnumEstadoEnCronogramaFallo
    {
        SinAsignar = 0,
        Asignado = 1,
        Reportado = 2,
        PENDIENTE = 3,
        REALIZADO = 4
    }

    public enum EnumEstadoEnCronogramaTraslado
    {
        SinAsignar = 0,
        Asignado = 1,
        Reportado = 2,
        Pagada = 3,
        Pendiente = 4
    }

    public enum EnumEstadoFNA
    {
        Liquidado = 1,
        Confirmado = 2
    }

    /// <summary>
    /// Numbers 1 to 9 follow EnumEstadoConciliacion, except that 4 is AprobadaPago here and
    /// EnAprobacionPago there. 10 to 14 exist only for rulings.
    /// </summary>
    public enum EnumEstadoFallo
    {
        Solicitado = 1,
        EnValidacion = 2,
        EnSustaciacion = 3,
        AprobadaPago = 4,
        ValidacionDocumentosDevuelta = 5,
        SolicitudSustanciacionDevuelta = 6,
        SolicitudSustanciacionRechazada = 7,
        Finalizado = 8,
        SolicitudPagoDevuelto = 9,
        EnLiquidacion = 10,
        Liquidado = 11,
        LiquidacionConfirmada = 12,
        AsignadaCronograma = 13,
        ReportadaPagador = 14,
        RADICADO = 15,
        LIQUIDANDO = 16,
        PENDIENTEMIGRACION = 17,
        REALIZADO = 18,
        APRUEBAPAGO = 19,
        // code guessed (no file shows it): the next free number; the rulings that the payment report takes
        ACalcular = 20,
    }

    public enum EnumEstadoHistoriaLab
    {
        Generado = 1,
        Aprobado = 2,
        Aprobado_Final = 3,
        Solicitud_Revision_Externa = 4,
        Devuelto_Revision_Externa = 5,
        Modificado = 6,
        Pendiente = 9,
        Solicitado = 10,
        Devuelto = 11,
        Rechazado = 12,
        Reportado = 13,
        Valido = 14
    }

    public enum EnumEstadoPagoCesantia
    {
        Reportado = 1,
        Confirmado = 2
    }

    /// <summary>
    /// Same numbers and names as EnumEstadoPasoTutela. The conciliation and ruling step enums stop
    /// at 5 and have no Revocado.
    /// </summary>
    public enum EnumEstadoPaso
    {
        EnProceso = 1,
        Resuelto = 2,
        Devuelto = 3,
        Rechazado = 4,
        Finalizado = 5,
        Revocado = 6,
        Retroceso = 7,
        RADICADO = 8,
        Aprobado = 9,
        FinalizoCorrecto = 10,
        Pendiente = 11,
        Siguiente = 12,
        Anterior = 13,
        /// <summary>
        /// Pasos de la certificación de cesantías. EJECUCION = 1 as the data layer's default new step;
        /// DEVOLUCION and FINALIZADO take the codes of Devuelto and Finalizado; INACTIVO, in no file, the next free number.
        /// </summary>
        EJECUCION = 1,
        DEVOLUCION = 3,
        FINALIZADO = 5,
        INACTIVO = 14,
        RevalidarHistoriaLaboral = 15,
        Autorizar = 16,
        FinalizoIncorrecto = 17,
        // names under which 054's pension, SXM and FM/PrestacionOT screens close a step: the same states
        Aceptar = Aprobado, Aprobar = Aprobado, Respondido = Resuelto, Terminado = Finalizado, Devuelta = Devuelto, Rechazada = Rechazado, CompletarFase = Finalizado, Completado = Finalizado, Devolver = Devuelto, Rechazar = Rechazado, Correcciones = Devuelto,
        // Pasos del flujo de pensión de ProcesoPrestacionPensionPrc: códigos que ningún archivo muestra, siguientes números libres.
        Inicial = 18,
        Negado = 19,
        NoObjecion = 20,
        CompletadoAutomáticamente = 21,
        // Pasos de PrestacionOTPrc (cronograma de pago, finalización previa): códigos que ningún archivo muestra, siguientes números libres.
        AsignacionCronogramaPago = 22,
        SalidaCronogramaPago = 23,
        FinalizarPreviamente = 24,
        // Pasos/estados del flujo OT de carta de pensión y nómina (PrestacionOTPrc.Consultas): códigos que ningún archivo muestra, siguientes números libres.
        Desistida = 25,
        Expirada = 26,
        // Pasos del acto de pensión (PensionActoPrc): códigos que ningún archivo muestra, siguientes números libres.
        PreNominaPensionado = 27,
        PreEmail = 28,
        DevolucionActoProceso = 29,
        // nombres con los que SolicitudPrestacionCesantiasPrc cierra un paso (autorizar, devolver, rechazar): los mismos estados
        Autorizado = Autorizar, Aplazado = Devuelto, NoAprobado = Rechazado,
        // Pasos de la sanción por mora OT (PreOTSancionMoraPrc): códigos que ningún archivo muestra, siguientes números libres.
        PasoActual = 30,
        PasoAnterior = 31,
        // nombres con los que los flujos de bono y traslado (BonoPensionalPrc, TrasladoAportePrc y sus actos) mueven un paso:
        // los mismos estados (el acto de bono avanza con Siguiente y devuelve con Atras en el flujo que atiende GuardarEnviar
        // y ValidarDocumentosRechazar; el acto de traslado acepta y devuelve en el flujo que atiende Terminado y Rechazado)
        GuardarEnviar = Siguiente, ValidarDocumentosRechazar = Anterior, Atras = Anterior,
        Aceptacion = Finalizado, Devolucion = Rechazado,
        // acciones del flujo de bono y de traslado: códigos que ningún archivo muestra, siguientes números libres
        GuardarDevolver = 32,
        GalbedexProcesoErrada = 33,
        Asignar = 34,
        // Paso de PresOTActoPrc cuando el resultado finaliza la prestación: código que ningún archivo muestra, siguiente número libre.
        FinalizarTransaccion = 35,
        // PrestacionPensionadoPrc: regresar es volver al paso anterior (el mismo estado); Documento, que ningún archivo muestra, el siguiente número libre
        RegresarAnterior = Anterior,
        Documento = 36,
        // Pasos del acto de cesantías (PrestacionActoPrc): códigos que ningún archivo muestra, siguientes números libres;
        // RespuestaPrestacionPrc cierra el paso de respuesta con COMPLETADO, el mismo estado que Completado
        Correcto = 37,
        Incorrecto = 38,
        CambiarEstadoPrestacionRechazada = 39,
        CambiarEstadoPrestacionDevuelta = 40,
        COMPLETADO = Finalizado
    }

    public enum EnumEstadoPasoConciliacion
    {
        EnProceso = 1,
        Resuelto = 2,
        Devuelto = 3,
        Rechazado = 4,
        Finalizado = 5
    }

    public enum EnumEstadoPasoFallo
    {
        EnProceso = 1,
        Resuelto = 2,
        Devuelto = 3,
        Rechazado = 4,
        Finalizado = 5,
        APROBADO = 6,
        PENDIENTE = 7
    }

    public enum EnumEstadoPasoTutela
    {
        EnProceso = 1,
        Resuelto = 2,
        Devuelto = 3,
        Rechazado = 4,
        Finalizado = 5,
        Revocado = 6,
        // nombres con que PrestacionTutelaPrc abre, aprueba, devuelve y rechaza un paso: los mismos estados
        EnValidacionDocs = EnProceso, ValidacionDocs = Resuelto, Consulta = Devuelto, DenegadaValidacionDocs = Rechazado
    }

    /// <summary>
    /// The numbers are not contiguous (10 to 19, 31 to 33 and 37 to 39 are unused).
    /// SustanciacionRechazoPago and the next member (47, 48) are declared after 98 and 99, so the
    /// declared order and the sorted order of Enum.GetValues differ.
    /// </summary>
    public enum EnumEstadoPrestacion
    {
        Estudio_Secretaria = 1,
        Rechazado_Secretaria =2,
        Negado_Secretaría = 3,
        Remision_a_GALBEDEX = 4,
        Aprobado_Secretaria = 5,
        Revision_Resultados_Sec = 6,
        En_Proceso_De_Pago_GALBEDEX = 7,
        Pagado_GALBEDEX = 8,
        Notificacion = 9,
        InclucionNomina = 20,
        SolicitudCertificadoSinObservaciones = 21,
        SolicitudCertificadoConObservaciones=22,
        RevisiónCertificadoAprobada = 23,
        RevisiónCertificadoDevuelta = 24,
        SolicitudPrestacionRealizada=25,
        ValidaciónDocumentosAprobada=26,
        ValidaciónDocumentosDevuelta=27,
        ValidaciónPrestacionAprobada=28,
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
        SolicitudDesistida = 99,
        SustanciacionRechazoPago= 47,
        SustanciacionRechazoPagoSolicitante = 48,
        FinalizadaPorInactividad = 110,
        CertificacionEnCurso = 120,
        AdmitidaFormulario = 121,
        ValidadaInformacion = 122,
        ValidadoCertificado = 123,
        ValidadasDocumentos = 124,
        Subsanacion = 125,
        Finalizada = 126,
        // states that 054's PrestacionSXM screen reads: three under other names of the same states, three with codes guessed (next free)
        Solicitada = SolicitudPrestacionRealizada, Rechazada = SolicitudRechazada, Devuelta = SolicitudDevueltaParaRevision,
        Anulada = 127, Revocada = 128, DevueltaCDP = 129,
        // estados OT de la sanción por mora que lee PreOTSancionMoraPrc: códigos que ningún archivo muestra, siguientes números libres
        EnRevSancionMoraA3 = 130, EnspreA4 = 131,
        // estados del flujo anterior de respuesta y acto de cesantías (RespuestaPrestacionPrc, PrestacionActoPrc): los de pago
        // son los mismos que los nombrados arriba (ObtenerResultadoDallara da sus textos); los demás, códigos que ningún
        // archivo muestra, siguientes números libres (132 es EnumEstadoPrestacionCambio.AprobadaParcialmente)
        APROBADA = Aprobado_Secretaria, ENVIADA_PAGO = En_Proceso_De_Pago_GALBEDEX, PAGADA = Pagado_GALBEDEX,
        POR_RESPONDER = 133, POR_CORRECCION_SECRETARIA = 134, POR_CORRECCION_GALBEDEX = 135, Respondida = 136, Enviada = 137,
        // estado que busca el proceso automático de acto disponible (ActoDisponiblePrc): el mismo que Notificacion
        Notificado = Notificacion,
        // state a benefit goes back to when its payment is reversed (PagoPrestacionPrc), as FendaNo's CronogramaBD.Reversar sets 40
        PendientePago = EnCronogramaPago,

    }

    /// <summary>
    /// No member is 0, so default(EnumEstadoPrestacionBono) is an unnamed value that Enum.IsDefined
    /// rejects. 10 is skipped, and 97 to 99 are set apart from the main flow numbers.
    /// </summary>
    public enum EnumEstadoPrestacionBono
    {
        SolicitudBonoIniciada = 1,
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
        ConfirmacionPago = 19,
        Marcado = 20,
        Finalizada = 21,
        ProcesoActoDevueltoGALBEDEX = 22,
        AprobadaPago = 23,
        AsignadaCronograma = 24,
        ReportadaPagador = 25,
        Pagada = 26,
        PagoRechazado = 27,
        FinalizadaVencimientoTerminos = 97,
        SolicitudRechazada = 98,
        SolicitudDesistida = 99,
        // name PagoBonoPrc gives the bonds approved for payment
        AprobadaFondo = AprobadaPago

    }

    /// <summary>
    /// Same numbers as EnumEstadoPrestacionPension only up to 9. From there the same names carry
    /// different numbers (LiquidacionAprobadaGALBEDEX is 10 here and 11 there), so map between the two
    /// by name, not by casting the number.
    /// </summary>
    public enum EnumEstadoPrestacionOT
    {
        /// <summary>
        /// Reversado = 0 is also default(EnumEstadoPrestacionOT), so an unset field reads as
        /// Reversado.
        /// </summary>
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
        RecursoInterpuesto = 18,
        PasoAPensionados = 19,
        ActoAdministrativoEjecutoriado = 20,
        ProcesoActoDevueltoGALBEDEX = 21,
        SolicitudNegada = 22,
        // Estados en pago
        ActoAdministrativoAprobado = 26,
        AprobadoParaPago = 24,
        AsignadoaCronograma = 25,
        PagoReportado = 27,
        Pagada = 23,
        // Estados en rechazo o desistimiento
        FinalizadaVencimientoTerminos = 97,
        SolicitudRechazada = 98,
        SolicitudDesistida = 99,
        Finalizada = 100,
        EnviarRespuestaASolicitante = 101,
        PagoRechazado = 102,
        // Estados en devolución
        SustanciacionRechazoPago = 103,
        SustanciacionRechazoPagoActo = 104,

        Determinacion = 110,
        DevueltaSustanciacion = 111,
        DevueltaLiquidacion = 112,
        DevueltaCorreccion = 113,
        // Pasos/estados del flujo OT de carta de pensión y nómina (PrestacionOTPrc.Consultas): códigos que ningún archivo muestra, siguientes números libres.
        ActivadaConsignaSancionOT = 114,
        AjustePagoOT = 115,
        AjusteReintegroOT = 116,
        AprobadaResolucionOT = 117,
        CobrarCarta = 118,
        CobrarCartaOT = 119,
        EmitiendoCartaPensionOT = 120,
        EnInfoLiquidacionOT = 121,
        EnPostValidacionOT = 122,
        EnResolucionOT = 123,
        EnValidacionOT = 124,
        InfoLiquidacionDevueltaOT = 125,
        NegadaAprobacionNominaOT = 126,
        NegadaOT = 127,
        NotificacionCartaPensionDevueltaOT = 128,
        NotificarCartaPensionOT = 129,
        OnBaseCartaPensionOT = 130,
        PromotorInfoCompletaOT = 131,
        PteAprobacionNominaOT = 132,
        PteInfoOT = 133,
        PteIngresoNominaOT = 134,
        PtePagoOT = 135,
        RadicadaOT = 136,
        RechazadaPreOT = 137,
        RegistroNominasOT = 138,
        ValidacionNominaDevueltaOT = 139,
        // nombres con los que PrestacionPensionadoPrc lee los estados de desistimiento y rechazo: los mismos estados
        Desistido = SolicitudDesistida, Rechazado = SolicitudRechazada
    }

    /// <summary>
    /// Same layout as EnumEstadoPrestacionTraslado up to 18. From 19 the names diverge
    /// (RecursoInterpuesto here, ConfirmacionPago there).
    /// </summary>
    public enum EnumEstadoPrestacionPension
    {
        Reversado = 0,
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
        ActoAdministrativoEjecutoriado = 21,
        ProcesoActoDevueltoGALBEDEX = 22,
        PENDIENTEREPORTAR = 23,
        FinalizadaVencimientoTerminos = 97,
        SolicitudRechazada = 98,
        SolicitudDesistida = 99,
        Finalizada = 100,
        // Estados de ProcesoPrestacionPensionPrc y PrestacionPensionPrc: códigos que ningún archivo muestra, siguientes números libres (EN_LIQUIDACION es EnLiquidacion).
        CreadoWeb = 24,
        Rechazado = 25,
        Recibido = 26,
        MemorandoBUPReenviado = 27,
        MemorandoBUPGenerado = 28,
        MemorandoBUPGeneradoF020 = 29,
        CalculoBUP = 30,
        ReconocimientosConfirmado = 31,
        ActualizacionRealizada = 32,
        ActualizacionBUA = 33,
        MemorandoBUAReenviado = 34,
        GenerarPyGBUP = 35,
        CargarPyGSICY = 36,
        RevisadoConDevolucion = 37,
        ActaAprobadaParaPublicar = 38,
        FirmadoConDevolucion = 39,
        PensionNegadaPorNoObjecion = 40,
        Resuelta = 41,
        EN_RECONOCIMIENTO = 42,
        // Estado de notificación del acto de pensión (PensionActoPrc): código que ningún archivo muestra, siguiente número libre.
        PreEmail = 43,
        EN_LIQUIDACION = 7,
    }

    public enum EnumEstadoPrestacionTraslado
    {
        SolicitudTrasladoIniciada = 1,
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
        ConfirmacionPago = 19,
        Marcado = 20,
        Finalizada = 21,
        ProcesoActoDevueltoGALBEDEX = 22,
        AprobadaPago = 23,
        AsignadaCronograma = 24,
        ReportadaPagador = 25,
        Pagada = 26,
        PagoRechazado = 27,
        FinalizadaVencimientoTerminos = 97,
        SolicitudRechazada = 98,
        SolicitudDesistida = 99,
        Pagado = 28,
        EnEjecucionPago = 29,
        Desistido = 30,
        // estados del flujo de traslado con devolución de aportes (TrasladoAportePrc, TrasladoActoPrc): los mismos estados
        // bajo otros nombres (radicación 1 y validación 2 como dicen sus comentarios)
        EnRadicacion = SolicitudTrasladoIniciada, EnValidacion = EnValidaciónDocumental, LiquidarTraslado = EnLiquidacion,
        Rechazado = SolicitudRechazada, ConfirmarAbono = ConfirmacionPago, TrasladoFinalizado = Finalizada,
        // los demás estados de ese flujo: códigos que ningún archivo muestra, siguientes números libres
        DevueltoAporte = 31, DevueltoMinHacienda = 32, RevLiquidacionDev = 33, AprobarNotificarTrasl = 34, AprobarNotificarDev = 35,
        ReportarDev = 36, DevoluTraslado = 37, DevueltoNotificado = 38, PagoTraslado = 39, AprobarAbonoDev = 40, Notificado = 41, AprobarActo = 42
    }

    /// <summary>
    /// All five time-state enums use 1 to 6 in the same positions. Only the names at 4 and 5
    /// differ, so a cast between them keeps the position.
    /// </summary>
    public enum EnumEstadoTiempo
    {
        EnTerminos = 1,
        PorVencer = 2,
        Vencida = 3,
        VencidaProcesarAutomaticamente = 4,
        DesistimientoTacito = 5,
        CerrarSolicitud = 6,
        // ActoDisponiblePrc: código que ningún archivo muestra, siguiente número libre
        AntesTermino = 7
    }

    public enum EnumEstadoTiempoBono
    {
        EnTerminos = 1,
        PorVencer = 2,
        Vencida = 3,
        VencidaAutomaticamente = 4,
        Desistimiento = 5,
        CerrarSolicitud = 6
    }

    public enum EnumEstadoTiempoOT
    {
        EnTerminos = 1,
        PorVencer = 2,
        Vencida = 3,
        VencidaProcesarAutomaticamente = 4,
        DesistimientoAutomático = 5,
        CerrarSolicitud = 6
    }

    public enum EnumEstadoTiempoPension
    {
        EnTerminos = 1,
        PorVencer = 2,
        Vencida = 3,
        VencidaProcesarAutomaticamente = 4,
        DesistimientoAutomático = 5,
        CerrarSolicitud = 6
    }

    public enum EnumEstadoTiempoTraslado
    {
        EnTerminos = 1,
        PorVencer = 2,
        Vencida = 3,
        VencidaAutomaticamente = 4,
        Desistimiento = 5,
        CerrarSolicitud = 6
    }

    /// <summary>
    /// EnSustanciacionFinalizada = 7 sits between 4 and 5 in the declaration. Comparing states with
    /// &lt; or &gt; follows the numbers, not this listing.
    /// </summary>
    public enum EnumEstadoTutela
    {
        Iniciada = 1,
        EnRadicacion = 2,
        EnValidacion = 3,
        EnSustanciacion = 4,
        EnSustanciacionFinalizada = 7,
        Finalizada = 5,
        Rechazada = 6
    }

    /// <summary>
    /// 23 and 24 match AprobadaPago and AsignadaCronograma in EnumEstadoPrestacionTraslado.
    /// </summary>
    public enum EnumEstadosPagosTraslado
    {
        AprobadaPago = 23,
        AsignadaCronograma = 24
    }

    //Estados en los que puede adjuntar un documentos el solicitante
    public enum EnumEstadosPuedeAdjuntar
    {
        SolicitudBonoIniciada = 1,
        ValidaciónDocumentosDevuelta = 4,
        SolicitudSustanciacionDevuelta = 5
    }

    //Estados en los que puede adjuntar un documentos el solicitante
    public enum EnumEstadosPuedeAdjuntarTraslado
    {
        SolicitudTrasladoIniciada = 1,
        ValidaciónDocumentosDevuelta = 4,
        SolicitudSustanciacionDevuelta = 5
    }

    //Estados en los que puede desistir el solicitante
    public enum EnumEstadosPuedeDesistir
    {        
        SolicitudBonoIniciada = 1,
        EnValidaciónDocumental = 2,
        EnSustanciacion = 3,
        ValidaciónDocumentosDevuelta = 4,
        SolicitudSustanciacionDevuelta = 5,
        EnLiquidacion = 7,
        EnValidaciónLiquidacion = 9,
        LiquidacionAprobadaGALBEDEX = 11,
        LiquidacionDevueltaGALBEDEX = 12,
        EnRespuestaPrestacion = 13,
        ProcesoActoAdministrativo = 15
    }

    //Estados en los que puede desistir el solicitante
    public enum EnumEstadosPuedeDesistirTraslado
    {
        SolicitudTrasladoIniciada = 1,
        EnValidaciónDocumental = 2,
        EnSustanciacion = 3,
        ValidaciónDocumentosDevuelta = 4,
        SolicitudSustanciacionDevuelta = 5,
        EnLiquidacion = 7,
        EnValidaciónLiquidacion = 9,
        LiquidacionAprobadaGALBEDEX = 11,
        LiquidacionDevueltaGALBEDEX = 12,
        EnRespuestaPrestacion = 13,
        ProcesoActoAdministrativo = 15
    }

    /// <summary>
    /// Numbers 2, 3 and 12 match EnumEstadoPrestacionBono and EnumEstadoPrestacionTraslado.
    /// </summary>
    public enum EnumEstadosPuedeGestionar
    {
        EnValidaciónDocumental = 2,
        EnSustanciacion = 3,
        LiquidacionDevueltaGALBEDEX = 12
    }

    public enum EnumEstadosPuedeGestionarTraslado
    {
        EnValidaciónDocumental = 2,
        EnSustanciacion = 3,
        LiquidacionDevueltaGALBEDEX = 12
    }

    public enum EnumFalloAsignacion
    {
        ValidacionDocumentos = 1,  // validador
        Sustanciacion = 2,  // sustanciador
        AprobadorPago = 3  // aprobador de pago
    }

    public enum EnumFasesMotivoCesantia
    {
        HumanoEL = 1, HumanoWeb = 2, Galbedex = 3
    }

    /// <summary>
    /// MIN = 0 is the default value of this type.
    /// </summary>
    public enum EnumFuenteConsolidacion
    {
        MIN = 0, PEN=1,
        None = 2,
        Pagos_de_cesantias = 3,
        FondoNacionalAhorro = 4
    }

    /// <summary>
    /// Values come from declaration order (Docente 0 to ReversoNomina 4), and Docente is the
    /// default. Inserting a member shifts the numbers of the members after it. The same names in
    /// EnumPESharepointCarpeta do not share numbers: ReversoNomina is 4 here and 3 there.
    /// </summary>
    public enum EnumPECarpeta
    {
        Docente, Entidad, CuotaParte, CuotaParteOT, ReversoNomina,
        // folders under which the PE/FM screens (025, 037, 049, 054) file their documents; numbers guessed (next free)
        ACCVARCFINAL = 5, ACCVARPRESTACION = 6, Acto = 7, Actos = 8, Afiliado = 9, Archivo = 10, Auxilios = 11,
        Bonos = 12, Corporativa = 13, DOC = 14, Edictos = 15, Empleado = 16, Ninguna = 17, Observaciones = 18,
        Pendientes = 19, PreActo = 20, PRESTACION = 21, Prestacion = 22, PrestacionActo = 23, PrestacionEconomica = 24,
        PrestacionOtroDocumento = 25, PrestacionesPensionales = 26, Rechazados = 27, Recursos = 28, SOLICITUDES = 29,
        decision_base = 30, edicto = 31
    }

    /// <summary>
    /// Legis = 0 is the default. EnumPEFalloCarpeta uses the same numbers.
    /// </summary>
    public enum EnumPEConciliacionCarpeta
    {
        Legis =0, Galbedex =1
    }

    public enum EnumPEEstadoActo
    {
        EnProceso = 1, Publicado = 2, Aprobado = 3, Rechazado = 4, InicioGestion = 5,
        ProcesoAprobracion = 6, ProcesoFirma = 7, ActoAprobado = 8, ActoDevuelto = 9
    }

    public enum EnumPEFalloCarpeta
    {
        Legis = 0, Galbedex = 1
    }

    public enum EnumPELiqPromedioModo
    {
        Suma = 1, Promedio = 2, Primero =3, Ultimo =4, Menor =5, Mayor =6,
        MENSUAL_SUMAR = Suma, MENSUAL_PROMEDIO = Promedio, MENSUAL_PRIMERO = Primero, MENSUAL_ULTIMO = Ultimo, MENSUAL_MINIMO = Menor, MENSUAL_MAXIMO = Mayor
    }

    public enum EnumPEResponsable
    {
        Docente = 1, SE = 2, GALBEDEX = 3
    }

    /// <summary>
    /// Declaration order gives Docente 0 to ReversoNomina 3. This enum has no CuotaParteOT, so
    /// casting from EnumPECarpeta lines up only for the first three members.
    /// </summary>
    public enum EnumPESharepointCarpeta
    {
        Docente, Entidad, CuotaParte, ReversoNomina,
        // libraries under which the PE/FM screens (025, 049, 054) keep their documents; numbers guessed (next free)
        ACCVARPRESTACION = 4, ACTOADMINISTRATIVO = 5, ArchivosBono = 6, FM = 7, Ninguna = 8, PDF = 9, Pendientes = 10,
        Pension = 11, PRESTACION = 12, PrestacionesPensionales = 13, PrestacionPensionCuotaParte = 14,
        RadicacionPrestacion = 15, Soportes = 16, Traslados = 17, Tutela = 18, decision_base = 19
    }

    public enum EnumPETipoSolicitante
    {
        Afiliado=1,Familiar=2,Tercero=3,Apoderado=4
    }

    public enum EnumPasoAPensionadoTablaTipo
    {
        Normal = 1, InformacionBancaria = 2, UsaConsultaBase = 3
    }

    public enum EnumPasoGestionOT {
        ValidacionDocumentos = 1,  // validador
        Sustanciacion = 2  // sustanciador
    }

    public enum EnumPensionAsignacion
    {
        ValidacionDocumentos = 1,  // validador
        Sustanciacion = 2,  // sustanciador
        Galbedex = 3  // galbedex
    }

    public enum EnumPreLiquidacionMotivo
    {
        SancionMora=1, Recurso=2, FalloSXM=3,
        RecursoReposicion = Recurso // name AuxilioActoPrc uses for the appeal
    }

    public enum EnumPresOTAsignacion
    {
        ValidacionDocumentos = 1,  // validador
        Sustanciacion = 2,  // sustanciador
        Galbedex = 3  // galbedex
    }

    public enum EnumPrestacionResultado
    {
        Aprobado = 1,
        Rechazado = 2,
        Desistido = 3,
        Aclaratoria = 4,
        Revocatoria = 5,
        AprobadoGALBEDEX = 6,
        RechazadoGALBEDEX = 7
    }

    public enum EnumPrestacionTipoCalculo
    {
        Por_Dia = 1,
        Por_Mes = 2,
        Por_Tasa = 3
    }

    public enum EnumPrestaciones
    {
        PrestacionPension = 1,
        PrestacionAuxilio = 2,
        PrestacionCesantia = 3,
        PrestacionOT = 4
    }

    /// <summary>
    /// The numbers have gaps (5, 7 to 9), so a step cannot be computed as the previous one plus
    /// one.
    /// </summary>
    public enum EnumProcesoPaso
    {
        SolicitarCertificacion=1,
        RevisarCertificacion=2,
        SolicitarPrestacion = 3,
        ValidarDocumentos = 4,
        ValidarPrestacion = 6,
        ProcesoFinalizado = 10,
        // paso del empleado que lee 010 ValidacionInformacionPrc.Cargar: el 1, como en la otra version (002 FM/TO: CODPROCESOPASO == 1)
        Empleado = 1
    }

    
    public enum EnumProcesoPasoBono
    {
        InicioSolicitud = 1,
        ValidacionDocumentos = 2,
        Sustanciacion = 3,
        Liquidacion = 4,
        GenerandoActoAdministrativo = 5,
        ValidandoActoAdministrativo = 6,
        ValidacionGALBEDEX = 7,
        ConfirmacionPago = 8,
        Marcado = 9,
        GestionPago = 10,
        Finalizada = 99,
        // pasos del flujo de traslado con devolución de aportes (TrasladoAportePrc): los mismos pasos bajo otros nombres
        ValidarDocumentos = ValidacionDocumentos, Sustanciar = Sustanciacion, LiquidarTraslado = Liquidacion, ConfirmarAbono = ConfirmacionPago,
        // los demás pasos de ese flujo: códigos que ningún archivo muestra, siguientes números libres
        RevisarLiquidacionDevolucion = 11, AprobarNotificar = 12, AbonoReportarTraslado = 13, AcrobarAbonoDevolucion = 14, RevDevoluciones = 15

    }

    public enum EnumProcesoPasoConciliacion
    {
        ValidacionDocumentos = 1,
        Sustaciacion = 2,
        Pago = 3,
        Finalizada = 4
    }

    public enum EnumProcesoPasoFallo
    {
        ValidacionDocumentos = 1,
        Liquidacion = 2,
        ApropacionPago = 3,
        GestionPago = 4,
        Finalizada = 5,
        PAGO = 6
    }

    public enum EnumProcesoPasoOT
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
        GestionPago = 11,
        PagoReportado = 12,
        Finalizada = 99,
        // Pasos/estados del flujo OT de carta de pensión y nómina (PrestacionOTPrc.Consultas): códigos que ningún archivo muestra, siguientes números libres.
        ActivacionNominaOT = 13,
        CobrarCartaOT = 14,
        ExpedirCartaPensionOT = 15,
        NotificarCartaPensionOT = 16,
        NuevaInfoLiquidacion = 17,
        OnBaseCartaPensionOT = 18,
        PostValidaSolicitudOT = 19,
        RadicaOT = 20,
        RegistroNominaOT = 21,
        ResolucionOT = 22,
        ValidaSolicitudOT = 23,
        ValidacionNominaOT = 24
    
    }

    public enum EnumProcesoPasoPension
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
        Finalizada = 99,
        // Pasos de ProcesoPrestacionPensionPrc.SeleccionarProcesoAccion: códigos que ningún archivo muestra, siguientes números libres.
        SolicitudWeb = 10,
        RecibirDocumentacionBOE = 11,
        GenerarMemorando = 12,
        ConfirmarActualizacionTS = 13,
        CalcularPension = 14,
        ActualizacionAbonos = 15,
        FinEnFirme = 16,
        RegistrarResultadoCalculo = 17,
        FirmarActoEstudioPension = 18,
    }

    /// <summary>
    /// There is no step 5, so GenerandoActoAdministrativo is 6 here but 5 in EnumProcesoPasoBono.
    /// Step numbers cannot be compared across the two enums.
    /// </summary>
    public enum EnumProcesoPasoTraslado
    {
        InicioSolicitud = 1,
        ValidacionDocumentos = 2,
        Sustanciacion = 3,
        Liquidacion = 4,
        GenerandoActoAdministrativo = 6,
        ValidandoActoAdministrativo = 7,
        ConfirmacionPago = 8,
        Marcado = 9,
        GestionPago = 10,
        Finalizada = 99,
        // pasos del flujo de traslado con devolución de aportes (TrasladoAportePrc): los mismos pasos bajo otros nombres
        ValidarDocumentos = ValidacionDocumentos, Sustanciar = Sustanciacion, LiquidarTraslado = Liquidacion, ConfirmarAbono = ConfirmacionPago,
        // los demás pasos de ese flujo: códigos que ningún archivo muestra, siguientes números libres
        RevisarLiquidacionDevolucion = 11, AprobarNotificar = 12, AbonoReportarTraslado = 13, AcrobarAbonoDevolucion = 14, RevDevoluciones = 15

    }

    public enum EnumProcesoPasoTutela
    {
        Solicitud = 1,
        ValidarDocumentos = 2,
        ValidarPrestacion = 3,
        ValidacionFinalizada = 4,
        Finalizar = 5
    }

    public enum EnumSancionMoraTipoArchivo
    {
        RespuestaASolicitante = 1,
        SoportePago = 2
    }

    public enum EnumTipoCondicionDevolucionAportes
    {
        MesadasOrdinarias = 1,
        MesadasAdicionales = 2,
        Todas = 3,
        // names under which 054's PrestacionPensionados reads these same conditions
        SoloMesadasOrdinarias = MesadasOrdinarias,
        SoloMesadasAdicionales = MesadasAdicionales,
        TodasLasMesadas = Todas,
        // condiciones del fallo de devolución de PrestacionPensionadoPrc: códigos que ningún archivo muestra, siguientes números libres
        Colocar35OrdinarioDeberaColocar40 = 4,
        Colocar35AdicionalYalComoEstaColocando = 5,
        SumatoriaOrdinarioYAdicional = 6
    }

    public enum EnumTipoDescuento
    {
        CesantiasPignoradas = 40,
        // nombre con el que SolicitudPrestacionCesantiasPrc guarda y lee el descuento de cesantías pignoradas
        Embargo = CesantiasPignoradas
    }

    public enum EnumTipoDocumento
    {
        CC = 1, CedulaExtran = 2, PS = 3, NITPJ = 4, TI = 5, RC = 6, NITEXT = 7,
        NITPN = 8, CertCabildo = 9, CD = 10, MenorsinIdentifi = 11, Salvoconducto = 12,
        Certnacidovivo = 13
    }

    public enum EnumTipoEstadoPrestacion
    {
        EnCurso = 1,
        Finalizadas = 2,
        Todas = 3,
        // Nombres de PrestacionEconomicaBD.SeleccionarXEmpleado: Radiado sin estado final, Historico con estado final, Todos ambos
        Radiado = EnCurso,
        Historico = Finalizadas,
        Todos = Todas,
        Enviadas = EnCurso,
        CerradoPorInactividad = 110
    }

    public enum EnumTipoFallo
    {
        FalloTutela = 1,
        FalloContenciosoAdministrativo = 2,
        FalloEjecutivo = 3
    }

    public enum EnumTipoModelo
    {
        Fallos = 1,
        Conciliaciones = 2
    }

    public enum EnumTipoNotificacion
    {
        Electronica = 1,
        PorAviso = 2,
        // notificación del acto dentro del EL (PrestacionActoController)
        Interna = 3,
        // notificación automática del acto disponible (ActoDisponiblePrc): código que ningún archivo muestra, siguiente número libre
        PendienteNotificacion = 4
    }

    public enum EnumTipoOTFallo
    {
        Ordinario = 1,
        OrdinarioLaboral = 2,
        Ejecutivo = 3,
        Concreto = 4
    }

    public enum EnumTipoPago
    {
        Consignacion = 1,
        Ventanilla = 2,
        // payment types of 054's FM/PrestacionOT beneficiaries; codes guessed (next free)
        Converger = 3,
        Vencimiento = 4
    }

    public enum EnumTipoPagoOT
    {
        PagoUnico=1,PasoaNomina=2
    }


    public enum EnumTipoPaso
    {
        Formulario = 1, Automatico = 2
    }

    /// <summary>
    /// 3 is unused. 91 to 93 form a separate range from the specific pension types 1 to 17.
    /// </summary>
    public enum EnumTipoPension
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
        MesadaHerederos = 17,
        GenericaDocenteActivo=91,
        GenericaInvalidez=92,
        GenericaFallecido=93
    }

    public enum EnumTipoPensionCorrespondiente
    {
        PensionPensionadoActivo = 0,
        PensionPensionadoRetirado = 1,
        PensionInvalidez = 2,
        PensionPensionadoFallecido = 3,
        PensionSustitucionPensional = 4,
        // nombres de PrestacionPensionadoPrc para la pensión (PEN) y la sustitución (FAL/SUS): los mismos tipos
        Pension = PensionPensionadoActivo, Sustitucion = PensionSustitucionPensional

    }

    public enum EnumTipoPersonaFiltroCertIngRet
    {
        Docente =1, Pensionado = 2, Representante = 3, BeneficiarioSED = 4,
        // nombres con que CertificacionIngRetGalbedexPrc separa las personas: los mismos tipos (el provisional se busca como beneficiario)
        DocenteNombramiento = Docente, JubiladoDocente = Pensionado, RepresentanteLegalDocente = Representante, DocenteProvisional = BeneficiarioSED
    }

    public enum EnumTipoPrestacion
    {
        CesantiasDefinitivas = 5,
        CesantiasParciales = 6,
        CesantiasDefinitivasBeneficiarios = 7,
        CesantiasParcialesVivienda = 30,
        CesantiasParcialesConstruccion = 31,
        CesantiasParcialesRemodelacion = 32,
        CesantiasParcialesLiberacionGravamen = 33,
        CesantiasParcialesEducacion = 34,
        SustitucionPension = 35,
        IndemnizacionSustitutiva = 36,
        PensionSobrevivientes = 37,
        VoluntariosDefinitivos = 38,
        InteresesCesantias = 39,
        OnBase =  999999,
        // severance types that 054's SolicitudPrestacionCesantias screen opens; codes guessed (next free)
        CesantiasDefinitivasFallecimientoTrabajador = 40,
        CesantiasPagoDirectoTrabajador = 41,
        CesantiasParcialesLeyMIF = 42,
        CesantiasParcialesMejorasVivienda = 43,
        // tipo de PrestacionOTPrc.Consultas: código supuesto (siguiente libre)
        Sustitucion = 44,
        // benefit types of the 010 payment processes (PagoPrestacionPrc, PagoPrestacionArchivoPrc, ConsultarPagoPrestacionPrc):
        // codes guessed (next free); AuxiliarFunerario is PagoPrestacionPrc's name for AuxilioFunerario
        EDUCACIONSUPERIOR = 45, SEGUNDALENGUA = 46, ECONOMICAEDUCACIONFORMAL = 47, TODALAICONDICIONADA = 48,
        BENEFICIOECONOMICOEDUCACIONFORMAL = 49, INHUMACIONEXHUMACION = 50, DIGNIDADHUMANA = 51,
        SubsidioMortuoria = 52, ReconocimientoDocente = 53, EInscripcion60 = 54, EInscripcion65 = 55, EInscripcion70 = 56,
        EInscripcion75 = 57, EInscripcionPA = 58, AuxilioFunerario = 59, AuxiliarFunerario = AuxilioFunerario,
        VejezODeInvalidezPorRiesgoComun = 60, SubsidioCesantiaPaz = 61, CuotaMonetariaVivienda = 62, CuotaMonetariaSalud = 63,
        CuotaMonetariaRecreacion = 64, CuotaMonetariaEducativa = 65
    }

    public enum EnumTipoPrestacionLiq
    {
        Pension = 1,
        Auxilios = 2,
        CesantiaDefinitiva = 3,
        CesantiaParcial = 4,
        CesantiaDefinitivaBeneficiarios = 5,
        SancionPorMora = 6
    }

    /// <summary>
    /// Pension types here do not share numbers with EnumTipoPension: PensionJubilacionLey91 is 12
    /// here and 1 there, and PensionSobrevivientes is 14 here and 4 there. Convert by name.
    /// </summary>
    public enum EnumTipoPrestacionOT
    {
        Cesantias = 1,
        Pension = 2,
        Auxilio = 3,
        CesantiasDefinitiva = 4,
        CesantiasParcial = 5,
        CesantiasDefinitivaBeneficiarios = 6,
        PensionJubilacionLey91 = 12,
        PensionSobrevivientes = 14,
        PensionPosmorten20A = 15,
        PensionPosmorten18A = 16,
        SustitucionPensional = 17,
        PensionVejezLey100 = 18,
        PensionAnticipadaVejezInvalidezLey100 = 19,
        PensionInvalidezLey91 = 20,
        PensionInvalidezLey100 = 21,
        IndemnizacionSustitutivaInvalidezLey100 = 24,
        AuxilioFunerario = 28,
        SeguroPorMuerte = 29,
        IndemnizacionAccidenteTrabajo = 30,
        IndemnizaciónEnfermedadProfesional = 31,
        PagoMesadaHerederos = 32,
        SancionPorMora = 33,
        FalloSancionPorMora = 34

    }


    /// <summary>
    /// The numbers are those of CesantiasDefinitivas, CesantiasParcialesEducacion and
    /// CesantiasParcialesVivienda in EnumTipoPrestacion, so a value cast from there keeps its
    /// meaning only for these three.
    /// </summary>
    public enum EnumTipoSolicitudCesantias
    {
        NA = 0,
        Definitivas = 5,
        ParcialesEducacion = 34,
        ParcialesVivienda = 30,
        Definitiva = Definitivas,
        Educacion = ParcialesEducacion,
        Vivienda = ParcialesVivienda
    }

    public enum EnumTipoTasa
    {
        Bancaria_1_5 = 1,
        DTF = 2,
        Muerta = 3,
        Corriente6Meses = 4,
        Corriente = 5,
        TASAMORA = 6,
        LIBOR = 7,
        TASAVIGENTE = 8,
        TASAVIGENTEINTERES = 9
    }

    public enum EnumTipoTerminoTutela
    {
        Horas = 1,
        Dias = 2,
        // nombres con que PrestacionTutelaPrc ordena los trámites: el término en horas es el urgente
        URGENTE = Horas, REGULAR = Dias
    }

    /// <summary>
    /// 4 is unused, so Ajuste is 5 here while it is 6 in EnumTipoTramiteOT.
    /// </summary>
    public enum EnumTipoTramite
    {
        Normal = 1,
        Fallo = 2,
        SancionMora = 3,
        Ajuste = 5,
        UsoAdministrador = 6,
        // trámite que lee FM ValidacionDocumentalController (025): código supuesto (siguiente libre)
        CrearSolicitud = 7
    }

    /// <summary>
    /// 5 is skipped, and 90 and 91 sit apart from 1 to 9. Iterate with Enum.GetValues rather than a
    /// numeric range.
    /// </summary>
    public enum EnumTipoTramiteOT
    {
        Fallo = 1,
        AjusteCesantia = 2,
        Reliquidacion = 3,
        SancionMora = 4,
        Ajuste = 6,
        AjusteReliquidacion = 7,
        FalloSancionPorMora = 8,
        Otros = 9,
        FalloDevolucionAportes = 90,
        FalloMesada14 = 91,
        // nombres de PrestacionPensionadoPrc para los mismos trámites (fallo de mesada 14, orden judicial de devolución de aportes)
        Mesada14 = FalloMesada14, OrdenJudicial = FalloDevolucionAportes
    }

    public enum EnumTipoTramitePension
    {
        Comun = 1,
        ReliquidarAjuste = 2,
        Fallo = 3
    }

    public enum EnumTipoValorCesantia
    {
        Cesantias = 1,
        InteresesCesantias = 2

    }


    public enum EnumTrasladoAsignacion
    {
        ValidacionDocumentos = 1,  // validador
        Sustanciacion = 2,  // sustanciador
        Galbedex = 3  // galbedex
    }

    public enum EnumTutelaAsignacion
    {
        ValidacionDocumentos = 1,  // validador
        Sustanciacion = 2,  // sustanciador
        Galbedex = 3,  // galbedex
        Tutela = 4,
        Primo = 5,
        // nombres con que PrestacionTutelaPrc pide el validador y el sustanciador
        ASIGNVALDOC = ValidacionDocumentos, ASIGNSUST = Sustanciacion
    }

    /// <summary>
    /// 3 is unused. No member is 0, so an unset value is not a defined state.
    /// </summary>
    public enum EnumVinculacionEstado
    {
        Activa=1,Inactiva=2,NoConfirmada=4,Revocada=5,Reversado=6
    }

    public enum FactorManualTipo
    {
        Pension = 1,
        Auxilios = 2,
        OT = 3,
        // configuración general de SancionMoraPrc: código que ningún archivo muestra, siguiente número libre
        General = 4
    }

    public enum FactorManualTipoAgrupacion
    {
        Concepto = 1,
        Coleccion = 2
    }

    public enum FactorManualTipoCalculo
    {
        EntreFechas = 1,
        UltimoValor = 2
    }


    public enum FactorManualTipoOperacion
    {
        Reemplazar = 1,
        Sumar = 2,
        Restar = 3
    }

    public enum FactorManualTipoValor
    {
        Fijo = 1,
        Porcentaje = 2,
        ConceptoLiquidado = 3
    }

    /// <summary>
    /// Only CODPRESTACION is non-nullable. The *REF members refer to another prestacion and may be
    /// null when there is none.
    /// </summary>
    public interface IPrestacionOT
    {
        decimal CODPRESTACION { get; set; }
        decimal? CODPRESTACIONREF { get; set; }
        string NUMERORADICADOREF { get; set; }
        DateTime? FECHARADICADOREF { get; set; }
        string NUMEROACTOREF { get; set; }
        DateTime? FECHAACTOREF { get; set; }
        DateTime? FECHANOTIFICACIONREF { get; set; }
        decimal? CODMOTIVO { get; set; }
        string DESCRIPCION { get; set; }
        string NUMCUENTA { get; set; }
        decimal? CODBANCO { get; set; }
        string CODCUENTATIPO { get; set; }
        string EMAILALTERNO { get; set; }


    }

    public enum ModoEditar
    {
        Validacion = 1,
        Sustanciacion = 2,
        Consulta=3,
        Finaliza = 4
    }

    /// <summary>
    /// Numbered from 0, so AsignarUsuario is the default value.
    /// </summary>
    public enum PasoANominaAccionEnum
    {
        AsignarUsuario = 0,
        AsignarUsuarioBeneficiario = 1,
        EjecutarQueriesPasoANomina = 2,
        ObtenerResultadoConsulta = 3,
        ObtenerCodEmpleado = 4,
        ObtenerCodEmpleadoMax = 5,
        ObtenerNumVinculacionMax = 6,
        ObtenerVinculacionDetMax = 7,
        ObtenerCodPensionMax = 8,
        ObtenerNumEmbargoMax = 9,
        ObtenerSecuenciaNovPeriodicaMax = 10,
        ObtenerCodCuentaBancariaMax = 11,
        Existe = 12,
        ExisteEmpleado = 13,
        QueryNovedadVinculacionPensionLista = 14,
        ObtenerNumVinculacionLista = 15
    }

    /// <summary>
    /// Bit flags: SXM and Fallo together give 3. Ninguno is 0, so HasFlag(Ninguno) is true for
    /// every value; test for no filter with == Ninguno.
    /// </summary>
    [Flags]
    public enum TipoFiltroEspecial
    {
        Ninguno = 0,
        SXM = 1,
        Fallo = 2,
        // filtro de PrestacionPensionFalloPrc: código que ningún archivo muestra, siguiente número libre
        NoCandidatoENContrato = 3,
        // filtro de SancionMoraPrc (trámites de otra fecha): código que ningún archivo muestra, siguiente número libre
        DiferenteFecha = 4
    }

    public enum TramiteManualAccion
    {
        CambiarEstado = 1,
        CrearPaso = 2,
        ModificarPaso=3,
        Crear = 4,
        Editar = 5
    }

    /// <summary>
    /// Numbered from 1, while TramiteManualTipoOT below numbers the same names from 0. Pension is 1
    /// here and 0 there, so convert by name.
    /// </summary>
    public enum TramiteManualTipo
    {
        Pension=1,Auxilio=2,OT=3
    }

    /// <summary>
    /// Pension = 0 makes Pension the default value of this type, unlike TramiteManualTipo where
    /// Pension is 1.
    /// </summary>
    public enum TramiteManualTipoOT { 
        Pension=0,Auxilio=1,Cesantias=2,NoAplica=3
    }
}
