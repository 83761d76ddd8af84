namespace EvbeLio.FM.Modelo
{
    public enum EnumEstadoCronogramaFM
    {
        /// <summary>
        /// Values 1 to 4; a default 0 is not a valid state.
        /// </summary>
        Proceso = 1, Proyectado = 2, Bloqueado = 3, Aprobado = 4,
        // codes guessed (no file shows them): the next free numbers
        Abierto = 5, Activo = 6, Reporte = 7, Finalizado = 8, Pendiente = 9,
        // codes guessed for the interest-on-severance schedules (010 ConsultarIntCesantiasPrc, ReportarIntCesantiasPrc)
        Liquidado = 10, EnConsultaRespuesta = 11, PorReportar = 12,
        // other names of the same states in the 010 payment processes: the lock that each checks with "bloqueado por otro
        // proceso" (ConsultarPagoPrestacionPrc ENPROCESO, PagoAuxiliosPrc Procesando), the state a schedule goes back to
        // (PagoTrasladoPrc Generado), and the finished one (ConsultarPagoPrestacionPrc TERMINADO, PagoAuxiliosPrc Procesado)
        ENPROCESO = Bloqueado, Procesando = Bloqueado, Generado = Activo, TERMINADO = Finalizado, Procesado = Finalizado
    }
}
