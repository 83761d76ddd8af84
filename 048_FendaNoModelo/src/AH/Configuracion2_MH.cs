/*
 * One configuration entry: its code, its value text and a description.
 */
namespace FendaNo.Modelo.AH
{
    public class Configuracion2_MH
    {
        public string CODCONFIGURACION { get; set; }
        public string CONFIGURACION { get; set; }
        public string DESCRIPCION { get; set; }
    }
}
