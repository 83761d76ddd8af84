namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Posiciones de los parametros del proceso LiquidarSXMPrc, como los encola la liquidacion de factores SXM
    /// (002 PrestacionSXMPrc.LiquidarFactores: Posicion 0 la prestacion, 1 la entidad).
    /// </summary>
    public enum pFMProcesoParametro
    {
        Prestacion = 0,
        Entidad = 1
    }
}
