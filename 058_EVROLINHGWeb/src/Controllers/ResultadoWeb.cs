namespace EVROLIN.HG.Web.Controllers
{
    /// <summary>
    /// Respuesta JSON de una accion con un solo resultado (TrasladoOcurrenciaController: la restriccion por nivel).
    /// </summary>
    public class ResultadoWeb<T>
    {
        public ResultadoWeb(T Resultado)
        {
            this.Resultado = Resultado;
        }

        public T Resultado { get; set; }
    }

    /// <summary>
    /// Respuesta JSON con un estado ("1" bien) y su contenido (TrasladoOcurrenciaController: los cargos de una dependencia).
    /// </summary>
    public class ResultadoWeb<TResultado, TMensaje>
    {
        public ResultadoWeb(TResultado Resultado, TMensaje Mensaje)
        {
            this.Resultado = Resultado;
            this.Mensaje = Mensaje;
        }

        public TResultado Resultado { get; set; }
        public TMensaje Mensaje { get; set; }
    }
}
