/*
 * Data holder linking an action code to an object and a permission string.
 */
namespace FendaNo.Modelo.FM
{
    public class AccionObjeto_MH
    {
        public string CODACCION { get; set; }
        public string OBJETO { get; set; }
        public string PERMISO { get; set; }
    }
}
