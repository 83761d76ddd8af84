namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Modelo que arman las consultas de FalloBD.
    /// </summary>
    public class FalloPago
    {
        public Fallo_MPE Fallo { get; set; }
        public string EstadoPago { get; set; }
        public decimal ValorPago { get; set; }
        public decimal CodEntidad { get; set; }
    }
}
