/*
 * One pension prestación state with two string markers, ESESTADOFINAL and ESFINALPENSION, and two
 * decimal orderings, ORDENGESTION and ORDENFOMAG.
 */
namespace FendaNo.Modelo.PE
{
    public class EstadoPrestacionPension_MPE
    {
        public decimal CODESTADOPRESTACIONPENSION { get; set; }
        public string ESTADOPRESTACIONPENSION { get; set; }
        public string ESESTADOFINAL { get; set; }
        public decimal ORDENGESTION { get; set; }
        public decimal ORDENFOMAG { get; set; }
        public string ESFINALPENSION { get; set; }
    }
}
