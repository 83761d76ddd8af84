/*
 * Wraps a single USUARIO name string, null until set.
 */
namespace FendaNo.Modelo.FM
{
    public class UsuarioAsignado
    {
        public string USUARIO { get; set; }
    }
}
