
/*
 * Holds one row of salary history for display, with dates, concept and amounts all kept as
 * preformatted strings.
 */
namespace EvbeLio.PE.Modelo
{
    public  class HistoriaSalarialAuxilioView_M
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
