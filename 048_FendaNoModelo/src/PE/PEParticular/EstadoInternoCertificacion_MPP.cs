/*
 * Pairs a numeric CODESTADOINTERNO with its ESTADOINTERNO text.
 */
namespace FendaNo.Modelo.PE.PEParticular
{
    public class EstadoInternoCertificacion_MPP
    {
        public decimal CODESTADOINTERNO { get; set; }
        public string ESTADOINTERNO { get; set; }
    }
}
