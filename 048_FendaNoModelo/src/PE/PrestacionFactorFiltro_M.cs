/*
 * Holds factor code and name criteria together with a list of PrestacionFactorItem_M rows.
 */
namespace FendaNo.Modelo.PE
{
    public class PrestacionFactorFiltro_M
    {
        public string CodFactor { get; set; }
        public string Factor { get; set; }
        public List<PrestacionFactorItem_M> FiltroLista { get; set; }
    }
}
