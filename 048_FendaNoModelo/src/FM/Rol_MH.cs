/*
 * ROLPADRE is a string and ESPADRE is a string flag; the decimal CODROL defaults to 0.
 */
namespace FendaNo.Modelo.FM
{
    public class Rol_MH
    {
        public string ROL { get; set; }
        public string DESCRIPCIONROL { get; set; }
        public string ROLPADRE { get; set; }
        public string ESPADRE { get; set; }
        public decimal CODROL { get; set; }
    }
}
