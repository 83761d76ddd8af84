/*
 * Same ROL and USUARIO string pair as RolUsuario_MH, kept as a separate type.
 */
namespace FendaNo.Modelo.FM.TO
{
    public class RolUsuario_MH_TO
    {
        public string ROL { get; set; }
        public string USUARIO { get; set; }
    }
}
