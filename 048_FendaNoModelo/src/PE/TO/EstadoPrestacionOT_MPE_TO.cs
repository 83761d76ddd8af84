/*
 * Status record with only a code, a name and ESESTADOFINAL, a flag stored as text.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class EstadoPrestacionOT_MPE_TO
    {
        public decimal CODESTADOPRESTACION { get; set; }
        public string ESTADOPRESTACION { get; set; }
        public string ESESTADOFINAL { get; set; }

        public EstadoPrestacionOT_MPE_TO()
        {
        }
    }
}
