namespace EvbeLio.VT.Proceso
{
    /// <summary>
    /// Option flags of an allowance sub-type (ClasesGeneralesPrc.ObtenerOpcionesTipoViatico), combined bit by bit. The codes are
    /// the literal numbers that SolicitudViaticoUC tests for the same panels (quantity 1, value 2, total 4, road route 8,
    /// extra value 16, one-way question 32).
    /// </summary>
    public enum EnumOpcionSubTipoViatico
    {
        MuestraCantidad = 1,
        MuestraValor = 2,
        MuestraTotal = 4,
        PuedeVerRutaTerrestre = 8,
        MuestraValorAdi = 16,
        PreguntaSoloIda = 32
    }
}
