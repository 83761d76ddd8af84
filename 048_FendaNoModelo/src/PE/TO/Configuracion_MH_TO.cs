/*
 * Holds a configuration entry with an int code, a value and a description.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class Configuracion_MH_TO
    {
        public int CODCONFIGURACION { get; set; }
        public string CONFIGURACION { get; set; }
        public string DESCRIPCION { get; set; }
    }
}
