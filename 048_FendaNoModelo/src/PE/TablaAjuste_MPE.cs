/*
 * Decimal code and name pair for one TABLAAJUSTE; data only.
 */
namespace FendaNo.Modelo.PE
{
    public class TablaAjuste_MPE
    {
        public decimal CODTABLAAJUSTE { get; set; }
        public string TABLAAJUSTE { get; set; }
    }
}
