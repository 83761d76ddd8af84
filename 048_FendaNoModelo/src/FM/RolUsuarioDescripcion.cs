/*
 * Same ROL and USUARIO pair as RolUsuario_MH, plus a DESCRIPCIONROL text.
 */
namespace FendaNo.Modelo.FM
{
    public class RolUsuarioDescripcion
    {
        public string ROL { get; set; }
        public string USUARIO { get; set; }
        public string DESCRIPCIONROL { get; set; }
    }
}
