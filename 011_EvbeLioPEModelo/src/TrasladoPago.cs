namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Un traslado del cronograma de pago (TrasladoAportePrc.CargarParaPagoListaTraslado, PagoTrasladoPrc, PagoTrasladoArchivoPrc).
    /// </summary>
    public class TrasladoPago
    {
        public decimal CodPrestacion { get; set; }
        public decimal? CodEntidad { get; set; }
        public decimal CodEstadoPrestacionTraslado { get; set; }
        public string CodCronogramaPago { get; set; }
        public decimal? ValorPago { get; set; }
    }
}
