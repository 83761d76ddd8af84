/*
 * Pairs a ROL string with a USUARIO string, the same shape as RolUsuario_MH_TO.
 */
namespace FendaNo.Modelo.FM
{
    public class RolUsuario_MH
    {
        public string ROL { get; set; }
        public string USUARIO { get; set; }
    }
}
