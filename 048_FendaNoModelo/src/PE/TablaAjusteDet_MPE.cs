/*
 * The same four decimal fields as TablaAjusteDet_MCL, under another type name.
 */
namespace FendaNo.Modelo.PE
{
    public class TablaAjusteDet_MPE
    {
        public decimal CODTABLAAJUSTE { get; set; }
        public decimal PERIODO { get; set; }
        public decimal MES { get; set; }
        public decimal FACTOR { get; set; }
    }
}
