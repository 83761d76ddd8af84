/*
 * Carries three string values, CODACCION, OBJETO and PERMISO, and has no behavior of its own.
 */
namespace FendaNo.Modelo.AH
{
    public class AccionObjeto_MH
    {
        public string CODACCION { get; set; }
        public string OBJETO { get; set; }
        public string PERMISO { get; set; }
    }
}
