/*
 * Holds optional criteria on liquidation type, benefit type, process type and factor, plus a list
 * of PrestacionFormulaItem_M rows.
 */
namespace FendaNo.Modelo.PE
{
    public class PrestacionFormulaFiltro_M
    {
        public decimal? CodTipoPrestacionLiq { get; set; }
        public decimal? CodTipoPrestacion { get; set; }
        public decimal? CodTipoTramite { get; set; }
        public string CodFactor { get; set; }
        public List<PrestacionFormulaItem_M> FiltroLista { get; set; }
    }
}
