/*
 * Holds a salary history row whose dates, concept, value and basic are all strings rather than
 * dates or decimals.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class HistoriaSalarialAuxilioView_M_TO
    {
        public string FechaIni { get; set; }
        public string FechaFin { get; set; }
        public string CodConcepto { get; set; }
        public string Concepto { get; set; }
        public string Valor { get; set; }
        public string Basico { get; set; }
        public string TipoConcepto { get; set; }
    }
}
