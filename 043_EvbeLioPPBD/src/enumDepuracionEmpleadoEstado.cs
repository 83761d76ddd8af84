namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Estado del empleado en la depuración de planta (CodDepuracionEstadoOri, CodEstadoEmpFinal):
    /// Inexistente y Nuevo con los códigos de enumDepuracionProcesoRegistroEstados.
    /// </summary>
    public enum enumDepuracionEmpleadoEstado
    {
        Inexistente = 2,
        Nuevo = 3,
        Retirado = 4,
    }
}
