namespace EvbeLio.CL.Modelo
{
    /// <summary>
    /// CodNovedadGALBEDEX may be null, while ValorLiquidado is always present and defaults to 0.
    /// </summary>
    public class ConceptoLiquidadoInfo_M
    {
        public decimal? CodNovedadGALBEDEX { get; set; }
        public decimal ValorLiquidado { get; set; }
    }
}
