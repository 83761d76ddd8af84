/*
 * Links a ROL string to a CODACCION string; both start null.
 */
namespace FendaNo.Modelo.FM
{
    public class RolAccion_MH
    {
        public string ROL { get; set; }
        public string CODACCION { get; set; }
    }
}
