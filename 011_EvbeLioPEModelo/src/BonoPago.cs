namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Un bono del cronograma de pago (BonoPensionalBD.CargarParaPagoListaBono, PagoBonoPrc, PagoBonoArchivoPrc).
    /// </summary>
    public class BonoPago
    {
        public decimal CodPrestacion { get; set; }
        public decimal? CodEntidad { get; set; }
        public decimal CodEstadoPrestacionBono { get; set; }
        public string CodCronogramaPago { get; set; }
        public decimal? ValorPago { get; set; }
    }
}
