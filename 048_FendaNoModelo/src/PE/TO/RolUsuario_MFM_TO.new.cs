/*
 * Links one ROL string to one USUARIO string; a user with several roles needs one instance per
 * role.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class RolUsuario_MFM_TO
    {
        public string ROL { get; set; }
        public string USUARIO { get; set; }
    }
}
