namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Fase de la solicitud de traslado (TrasladoAportesBD.ObtenerFaseTraslado; 0 es sin fase).
    /// </summary>
    public enum EnumFasePrestacionTraslado_EPE
    {
        Solicitud = 1,
        Temporal = 2,
    }
}
