/*
 * One OT prestación state: a decimal code, display text and an ESESTADOFINAL string marker.
 */
namespace FendaNo.Modelo.PE
{
    public class EstadoPrestacionOT_MPE
    {
        public decimal CODESTADOPRESTACION { get; set; }
        public string ESTADOPRESTACION { get; set; }
        public string ESESTADOFINAL { get; set; }
    }
}
