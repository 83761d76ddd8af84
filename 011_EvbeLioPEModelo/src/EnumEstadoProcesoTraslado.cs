namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Estado de un paso del proceso de traslado (TrasladoAportesBD), con los códigos de EnumEstadoPaso.
    /// </summary>
    public enum EnumEstadoProcesoTraslado
    {
        Activo = 1,
        Finalizado = 5,
    }
}
