/*
 * Links a role name to an action code, both as text.
 */
namespace FendaNo.Modelo.AH
{
    public class RolAccion_MH
    {
        public string ROL { get; set; }
        public string CODACCION { get; set; }
    }
}
