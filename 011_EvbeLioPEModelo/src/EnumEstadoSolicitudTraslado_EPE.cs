namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Estado de la solicitud de traslado que el filtro deja por fuera (TrasladoAportesBD.CargarFiltro).
    /// </summary>
    public enum EnumEstadoSolicitudTraslado_EPE
    {
        Inactivo = 100,
    }
}
