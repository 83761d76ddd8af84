/*
 * Pairs a CODTIPOCES key with its TIPOCES text.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PresOTTipoCes_TPE_TO
    {
        public decimal CODTIPOCES { get; set; }
        public string TIPOCES { get; set; }
    }
}
