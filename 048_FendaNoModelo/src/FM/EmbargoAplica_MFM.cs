/*
 * Holds three string flags for one CODEMBARGO: APLICACESANTIAS, APLICAPENSIONES and
 * APLICAINTCESANTIAS.
 */
namespace FendaNo.Modelo.FM
{
    public class EmbargoAplica_MFM
    {
        public decimal CODEMBARGO { get; set; }
        public string APLICACESANTIAS { get; set; }
        public string APLICAPENSIONES { get; set; }
        public string APLICAINTCESANTIAS { get; set; }
    }
}
