/*
 * Holds a criterion key and its text, plus a Cumple string flag that nothing here validates.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class CriterioDocumento_M_TO
    {
        public decimal CodCriterioDocumento { get; set; }
        public string CriterioDocumento { get; set; }
        public string Cumple { get; set; }
    }

}
