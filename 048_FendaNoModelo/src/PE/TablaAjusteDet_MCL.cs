/*
 * CODTABLAAJUSTE, PERIODO, MES and FACTOR as decimals, the same fields as TablaAjusteDetItem_M.
 */
namespace FendaNo.Modelo.PE
{
    public class TablaAjusteDet_MCL
    {
        public decimal CODTABLAAJUSTE { get; set; }
        public decimal PERIODO { get; set; }
        public decimal MES { get; set; }
        public decimal FACTOR { get; set; }
    }
}
