namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Paso del proceso de traslado que registra el pago (TrasladoAportesBD.ReportarPagoTraslado y ReversarPagoTraslado).
    /// </summary>
    public enum EnumProcesoTraslado
    {
        Pagado = 11,
    }
}
