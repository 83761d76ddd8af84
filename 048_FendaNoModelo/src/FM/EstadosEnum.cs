namespace FendaNo.Modelo.FM;

public enum EnumConsultaOrigen
{
    Galbedex = 1,
    Secretarias
}

/// <summary>
/// Starts at 1, and later values follow declaration order. Add new states only at the end.
/// </summary>
public enum EnumEstadoAsignado
{
    Asignado = 1,
    Liquidado,
    Pagado,
    EnCronograma,
    Confirmado,
    Rechazado,
    Reportado,
    Devuelto,
    RechazoCronograma,
    RechazoBancario,
    ProcesoFallecido,
    Pendiente
}

public enum EnumEstadoCronogramaFM
{
    Proceso = 1,
    Proyectado,
    Bloqueado,
    Aprobado
}

public enum EnumEstadoEmbargo
{
    /// <summary>
    /// Values are char codes, e.g. Asignado is 'A', which is 65.
    /// </summary>
    Asignado = 'A',
    Pagado = 'P',
    Modificando = 'M',
    Reportado = 'R',
    Historico = 'H',
    Confirmado = 'C',
    /// <summary>
    /// The state FM ReprocesoController consults; char code in no file: guessed as the others' initial.
    /// </summary>
    INICIADO = 'I',
    /// <summary>
    /// The state ReprocesoPrc.ConsultarReproceso filters on by default; char code in no file: guessed as 'E', the mark
    /// ReprocesoPrc gives the rejected rows of a bank file ('A' paid, 'E' rejected).
    /// </summary>
    Rechazado = 'E',
    // payment reprocess (002 ReprocesoPrc): rejected embargo payment approved again, waiting for a new schedule (letter guessed)
    EnReproceso = 'N'
}

public enum EnumEstadoEnCronogramaBono
{
    SinAsignar = 0,
    Asignado = 1,
    Reportado = 2,
    /// <summary>
    /// The filter states of PE CronogramaBonoController, read by name as EnumEstadoEnCronogramaFallo's; the numbers are the next free ones.
    /// </summary>
    SIN_GENERAR = 3,
    GENERADA = 4,
    RESUELTA = 5,
    /// <summary>
    /// Read only by name (CronogramaBonoPrc, CronogramaBonoBD: stored in ESTADOPAGO, compared as text), as in
    /// EnumEstadoEnCronogramaFallo; the numbers are the next free ones.
    /// </summary>
    SinConfigurar = 6,
    ConCronograma = 7,
    Confirmado = 8
}

public enum EnumEstadoEnCronogramaFallo
{
    SinAsignar = 0,
    Asignado = 1,
    Reportado = 2,
    // The members below are only ever read by name (ToString(), stored in ESTADOPAGO and compared as text),
    // so their numbers carry no meaning.
    Cargado = 3,
    SinConfigurar = 4,
    ConCronograma = 5,
    SIN_GENERAR = 6,
    GENERADA = 7,
    RESUELTA = 8
}

public enum EnumEstadoEnCronogramaTraslado
{
    SinAsignar = 0,
    Asignado = 1,
    Reportado = 2,
    /// <summary>
    /// Stored by its name (CronogramaTrasladoBD); the number is the next free one.
    /// </summary>
    EnCronograma = 3,
    /// <summary>
    /// Compared by name in CronogramaTrasladoPrc; the numbers are the next free ones.
    /// </summary>
    Contratado = 4,
    Contratado_unidad = 5,
    /// <summary>
    /// The filter states of PE CronogramaTrasladoController, read by name as EnumEstadoEnCronogramaFallo's; the numbers are the next free ones.
    /// </summary>
    SIN_GENERAR = 6,
    GENERADA = 7,
    RESUELTA = 8
}

public enum EnumEstadoNovedad
{
    NovedadReportada = 1,
    NovedadAprobada,
    NovedadRechazada,
    NovedadCancelada,
    NovedadDevuelta,
    /// <summary>
    /// Numbering jumps: 10 and 97 to 99 are fixed codes, not positions.
    /// </summary>
    AprobadoPorReportar = 10,
    CambioBeneficiario = 97,
    SolicitudIniciada,
    SolicitudFinalizada
}

public enum EnumEstadoPago
{
    Reportado = 1,
    Devuelta,
    Aprobada,
    NoReportada,
    Suspendido
}

public enum EnumEstadoPaso
{
    EnProceso = 1,
    Resuelto,
    Devuelto,
    Rechazado,
    /// <summary>
    /// Activo and Cerrado (read by CronogramaTrasladoBD): guessed codes, past the 5 and 6 that the
    /// PE version of this enum uses.
    /// </summary>
    Activo = 7,
    Cerrado = 8,
    /// <summary>
    /// Aprobado (read by NovedadPrc): the 9 of the PE version of this enum; Incompleto: in no file, the next free number.
    /// </summary>
    Aprobado = 9,
    Incompleto = 10,
    /// <summary>
    /// Descartado (read by PrestacionSXMPrc.GestionarLiquidacion): in no file, the next free number.
    /// </summary>
    Descartado = 11,
    /// <summary>
    /// Revision (read by PrestacionAuxilioPrc.EditarRespuesta for a GALBEDEX answer that is not an acceptance): in no
    /// file, the next free number.
    /// </summary>
    Revision = 12,
    /// <summary>
    /// Aprobar/Devolver (read by TrasladoAportePrc): the step states its caller (053 TrasladoController) passes when
    /// approving (Resuelto) and returning (Devuelto).
    /// </summary>
    Aprobar = Resuelto,
    Devolver = Devuelto
}

public enum EnumEstadoTRamite
{
    Radicada = 1,
    EnRevisionGALBEDEX,
    Notificacion,
    EnCompletitudDocumental,
}

public enum EnumFMPadreCotizanteEstadoNovedad
{
    /// <summary>
    /// Explicit codes 101 to 112, 122 and 197. Existing codes must not be renumbered.
    /// </summary>
    NovedadReportada = 101,
    SolicitudIniciada = 102,
    NovedadPreAprobada = 103,
    NovedadAprobada = 104,
    NovedadRechazada = 105,
    NovedadCancelada = 106,
    NovedadDevueltaAfiliación = 107,
    NovedadDevueltaIngresosRecaudos = 108,
    SolicitudFinalizada = 109,
    PendientePagare = 110,
    NovedadAprobadaPorReportar = 111,
    MensualidaPago = 112,
    NovedadReportadaActualizacion = 122,
    Cambio_padre_cotizante = 197,

}
