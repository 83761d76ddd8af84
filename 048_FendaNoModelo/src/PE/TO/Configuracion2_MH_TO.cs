/*
 * Holds a configuration entry with a string code, unlike Configuracion_MH_TO, which uses int.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class Configuracion2_MH_TO
    {
        public string CODCONFIGURACION { get; set; }
        public string CONFIGURACION { get; set; }
        public string DESCRIPCION { get; set; }
    }
}
