namespace FendaNo.Modelo.PE.TO
{
    /// <summary>
    /// Same as EnumEstadoPasoTutela, 1 to 6 including Revocado.
    /// </summary>
    public enum EnumEstadoPaso_TO
    {
        EnProceso = 1,
        Resuelto = 2,
        Devuelto = 3,
        Rechazado = 4,
        Finalizado = 5,
        Revocado = 6,
        // codes of the same states in EvbeLio.PE.Modelo.EnumEstadoPaso (Aprobado 9, Siguiente 12)
        Aprobado = 9,
        Siguiente = 12,
        // names under which the TO processes close a step: the same states (as EvbeLio.PE.Modelo.EnumEstadoPaso names them);
        // EnEdicion and Iniciado are a new step's first state (the EvbeLio twin writes 1), Verificado the cesantías authorisation (Autorizar = 16),
        // DevueltoPorEmpleado the work-history revalidation (RevalidarHistoriaLaboral = 15), Completo the pension claim's approval
        Aprobar = Aprobado, Rechazar = Rechazado, Devolver = Devuelto, EnEdicion = EnProceso, Completo = Aprobado, Iniciado = EnProceso,
        DevueltoPorEmpleado = 15, Verificado = 16,
        // outcomes of the pension flow steps (ProcesoPrestacionPensionPrc): codes shown by no file, next numbers free in both enums
        Realizado = 37,
        Insatisfactorio = 38,
        RecursoVencido = 39
    }
}
