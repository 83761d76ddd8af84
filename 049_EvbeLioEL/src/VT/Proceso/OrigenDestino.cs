namespace EvbeLio.VT.Proceso
{
    /// <summary>One leg (origin and destination city) of a travel-allowance request.</summary>
    public class OrigenDestino
    {
        public decimal CodCiudadOrigen { get; set; }
        public string CiudadOrigen { get; set; }
        public decimal CodCiudadDestino { get; set; }
        public string CiudadDestino { get; set; }
    }
}
