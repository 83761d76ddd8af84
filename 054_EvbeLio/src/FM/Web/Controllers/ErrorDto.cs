namespace EvbeLio.FM.Web.Controllers
{
    /// <summary>
    /// Respuesta JSON de una accion que fallo (FM/PrestacionOT): el codigo de resultado y el mensaje del error.
    /// </summary>
    public class ErrorDto<TCodigo, TMensaje>
    {
        public ErrorDto(TCodigo codigo, TMensaje mensaje)
        {
            Codigo = codigo;
            Mensaje = mensaje;
        }

        public TCodigo Codigo { get; set; }
        public TMensaje Mensaje { get; set; }
    }
}
