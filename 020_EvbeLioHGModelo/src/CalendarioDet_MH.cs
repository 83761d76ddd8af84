/*
 * Holds a calendar code and FECHANOHABIL, which is kept as a string rather than a DateTime.
 */
namespace EvbeLio.HG.Modelo
{
    public class CalendarioDet_MH
    {
        public decimal CODCALENDARIO { get; set; }
        public string FECHANOHABIL { get; set; }
    }
}
