namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Estado de la depuración de una dependencia o de un empleado, como lo comparan las pantallas de
    /// depuración de planta del EL (CodDepuracionEstado, CodDepuracionEstadoEmp).
    /// </summary>
    public enum enumDepuracionProcesoEstado
    {
        Pendiente = 1,
        Finalizado = 2,
        Verificado = 3,
        ActualizadoPorCoordinador = 4,
    }
}
