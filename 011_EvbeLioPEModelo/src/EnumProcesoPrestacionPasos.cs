namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Pasos del proceso de la prestación con que PrestacionEconomicaBD cierra una solicitud por inactividad.
    /// </summary>
    public enum EnumProcesoPrestacionPasos
    {
        MenuGenerarPrestacion = 1,
        Finalizado = 2,
    }
}
