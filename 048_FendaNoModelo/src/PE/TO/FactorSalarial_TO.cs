/*
 * Holds factor values keyed by string for a CARGO. The date range is stored as strings, and FACTOR
 * stays null until it is assigned.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class FactorSalarial_TO
    {
        public string CARGO { get; set; }
        public string FECHADESDE { get; set; }
        public string FECHAHASTA { get; set; }
        public System.Collections.Generic.Dictionary<string, string> FACTOR { get; set; }

        public FactorSalarial_TO()
        {
        }
    }
}
