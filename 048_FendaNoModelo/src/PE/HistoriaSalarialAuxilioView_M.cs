/*
 * Every field, dates and amounts included, is a string, so values are held already formatted and
 * not as numbers or dates.
 */
namespace FendaNo.Modelo.PE
{
    public class HistoriaSalarialAuxilioView_M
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
