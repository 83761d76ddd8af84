namespace EvbeLio.PE.Proceso.PB.Rep
{
    /// <summary>
    /// States of an FM process as PagoBonoPrc writes them by name through ProcesoEstadoPrc.EstadoSet: P running,
    /// T finished, E error (the letters the other 010 processes pass as text).
    /// </summary>
    public enum EnumProcesoEstadoFM
    {
        P, T, E
    }
}
