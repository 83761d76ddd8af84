namespace EvbeLio.VT.Proceso
{
    /// <summary>One allowance type (sub-type) asked for in a travel-allowance request, with its quantity and values.</summary>
    public class SolicitudTipoViatico
    {
        public decimal CodTipoViatico { get; set; }
        public string TipoViatico { get; set; }
        public decimal? Cantidad { get; set; }
        public decimal? Valor { get; set; }
        public bool? SoloIda { get; set; }
        public decimal? ValorAdicional { get; set; }
        public decimal? Total { get; set; }
    }
}
