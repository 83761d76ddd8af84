namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Estado del paso que PrestacionEconomicaBD registra al cerrar una solicitud por inactividad.
    /// </summary>
    public enum EnumTipoEstadoPaso
    {
        Completado = 2,
    }
}
