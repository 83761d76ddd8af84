/*
 * One traslado prestación state with an ESESTADOFINAL string marker and a decimal ORDENGESTION.
 */
namespace FendaNo.Modelo.PE
{
    public class EstadoPrestacionTraslado_MPE
    {
        public decimal CODESTADOPRESTACIONTRASLADO { get; set; }
        public string ESTADOPRESTACIONTRASLADO { get; set; }
        public string ESESTADOFINAL { get; set; }
        public decimal ORDENGESTION { get; set; }
    }
}
