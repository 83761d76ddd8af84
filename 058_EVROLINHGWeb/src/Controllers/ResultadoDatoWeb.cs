namespace EVROLIN.HG.Web.Controllers
{
    /// <summary>
    /// Respuesta JSON con un dato leido (TrasladoOcurrenciaController: la dependencia de una ocurrencia).
    /// </summary>
    public class ResultadoDatoWeb<T>
    {
        public ResultadoDatoWeb(T Dato)
        {
            this.Dato = Dato;
        }

        public T Dato { get; set; }
    }
}
