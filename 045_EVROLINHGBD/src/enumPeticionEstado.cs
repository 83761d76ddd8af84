namespace EVROLIN.HG.BD
{
    /// <summary>
    /// Numbering starts at 1, so the default value 0 matches no defined state.
    /// </summary>
    public enum enumPeticionEstado
    {
        Inicial = 1,
        Reservado = 2,
        Proceso = 3,
        EnCurso = Proceso,
        Terminado = 4,
        Error = 5,
        Cancelado = 6,
        APago = 7,
        FEnviado = 8,
        XmlDian = 9,
        /// <summary>
        /// Names used by the FM file processes (010); their codes are in no file and follow on from 10.
        /// </summary>
        CanceladaConError = 10,
        ConError = 11,
        ENPROCESO = 12,
        ERROR = 13,
        EXITO = 14,
        Ejecucion = 15,
        EjecucionIniciada = 16,
        EjecucionTerminada = 17,
        EjecucionTerminadaConErrores = 18,
        Ejecutado = 19,
        EnEjecucion = 20,
        EnProceso = 21,
        Errada = 22,
        FINALIZADO = 23,
        FINALIZADOERROR = 24,
        Finalizada = 25,
        Finalizado = 26,
        Generado = 27,
        Inicializada = 28,
        Interrumpida = 29,
        Ok = 30,
        PENDIENTE = 31,
        Procesada = 32,
        Procesando = 33,
        TERMINADO = 34,
        Terminada = 35
    }
}
