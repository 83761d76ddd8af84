namespace EvbeLio.TR.Proceso
{
    /// <summary>The request row of a transfer.</summary>
    public class TramiteInfo
    {
        public decimal CodTramite { get; set; }
        public decimal CodTramiteTipo { get; set; }
        public decimal CodTramitePaso { get; set; }
    }
}
