/*
 * Links one ROL string to one CODACCION string; a role with several actions needs one instance per
 * action.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class RolAccion_MH_TO
    {
        public string ROL { get; set; }
        public string CODACCION { get; set; }
    }
}
