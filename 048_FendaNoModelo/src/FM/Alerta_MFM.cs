/*
 * Alert with a message and two texts, CONSULTACONTEO and CONSULTADESCRIPCION; every field, the
 * code included, is a string.
 */
namespace FendaNo.Modelo.FM
{
    public partial class Alerta_MFM
    {

        public string CODALERTA { get; set; }
        public string MENSAJE { get; set; }
        public string ALERTA { get; set; }
        public string CONSULTACONTEO { get; set; }
        public string CONSULTADESCRIPCION { get; set; }
    }
}
