/*
 * Wraps a single Mensaje string, which is null until assigned because it has no initializer.
 */
namespace FendaNo.Modelo.FM
{
    public class RespuestaEditarResponse
    {
        public string Mensaje { get; set; }
    }
}
