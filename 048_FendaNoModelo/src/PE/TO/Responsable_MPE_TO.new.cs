/*
 * Pairs the decimal CODRESPONSABLE with its RESPONSABLE text.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class Responsable_MPE_TO
    {
        public decimal CODRESPONSABLE { get; set; }
        public string RESPONSABLE { get; set; }
    }
}
