/*
 * Pairs a numeric CODTIPOCES code with its TIPOCES text.
 */
namespace FendaNo.Modelo.PE
{
    public class PresOTTipoCes_TPE
    {
        public decimal CODTIPOCES { get; set; }
        public string TIPOCES { get; set; }
    }
}
