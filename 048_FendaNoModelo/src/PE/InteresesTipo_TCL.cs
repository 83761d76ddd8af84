/*
 * Decimal code paired with its TIPOINTERES text; no logic.
 */
namespace FendaNo.Modelo.PE
{
    public class InteresesTipo_TCL
    {
        public decimal CODTIPOINTERES { get; set; }
        public string TIPOINTERES { get; set; }
    }
}
