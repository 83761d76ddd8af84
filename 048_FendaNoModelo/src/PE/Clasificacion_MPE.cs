/*
 * Pairs a decimal classification code with its text label.
 */
namespace FendaNo.Modelo.PE
{
    public class Clasificacion_MPE
    {
        public decimal CODCLASIFICACION { get; set; }
        public string CLASIFICACION { get; set; }
    }
}
