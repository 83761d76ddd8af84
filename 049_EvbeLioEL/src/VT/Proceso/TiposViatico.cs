namespace EvbeLio.VT.Proceso
{
    /// <summary>
    /// Option flags of an allowance sub-type as SolicitudViaticoVerUC names them: Terrestre is the road-route flag
    /// (EnumOpcionSubTipoViatico.PuedeVerRutaTerrestre, 8).
    /// </summary>
    public enum TiposViatico
    {
        Terrestre = 8
    }
}
