/*
 * Pairs a numeric CODESTADOPASO with its ESTADOPASO name and nothing else.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class EstadoPaso_MPE_TO
    {
        public decimal CODESTADOPASO { get; set; }
        public string ESTADOPASO { get; set; }

        public EstadoPaso_MPE_TO()
        {
        }
    }
}
