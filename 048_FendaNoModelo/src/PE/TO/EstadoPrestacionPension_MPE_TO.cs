/*
 * Status record with two text flags, ESESTADOFINAL and ESFINALPENSION, which are independent;
 * nothing here derives one from the other.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class EstadoPrestacionPension_MPE_TO
    {
        public decimal CODESTADOPRESTACIONPENSION { get; set; }
        public string ESTADOPRESTACIONPENSION { get; set; }
        public string ESESTADOFINAL { get; set; }
        public string ESFINALPENSION { get; set; }

        public EstadoPrestacionPension_MPE_TO()
        {
        }
    }
}
