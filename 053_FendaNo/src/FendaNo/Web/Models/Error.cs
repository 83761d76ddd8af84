namespace FendaNo.Web
{
    /// <summary>
    /// JSON answer of a failed action (FM ReporteRUAF, PE AuxiliosPago): esValido and the message the page shows.
    /// </summary>
    public class Error<T, U>
    {
        public T EsValido { get; set; }
        public U Mensaje { get; set; }

        public Error(T esValido, U mensaje)
        {
            EsValido = esValido;
            Mensaje = mensaje;
        }
    }
}
