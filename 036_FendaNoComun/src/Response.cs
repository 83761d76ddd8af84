namespace FendaNo.Comun
{
    /// <summary>
    /// JSON answer of the schedule screens (PE CronogramaTraslado/Fallo/Bono): the page reads esValido (1 = done).
    /// </summary>
    public class Response<T>
    {
        public T EsValido { get; set; }

        public Response(T esValido)
        {
            EsValido = esValido;
        }
    }
}
