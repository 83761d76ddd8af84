namespace EVROLIN.HG.Web.Controllers
{
    /// <summary>
    /// Respuesta JSON de una accion que fallo: el estado ("0") y el mensaje del error (TrasladoOcurrenciaController).
    /// </summary>
    public class ErrorConexionWeb<TError, TMensaje>
    {
        public ErrorConexionWeb(TError Error, TMensaje Mensaje)
        {
            this.Error = Error;
            this.Mensaje = Mensaje;
        }

        public TError Error { get; set; }
        public TMensaje Mensaje { get; set; }
    }
}
