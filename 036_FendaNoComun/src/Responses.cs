namespace FendaNo.Comun
{
    /// <summary>
    /// JSON answer of the schedule screens with a message: the page reads esValido and shows mensaje.
    /// </summary>
    public class Responses<T, U>
    {
        public T EsValido { get; set; }
        public U Mensaje { get; set; }

        public Responses(T esValido, U mensaje)
        {
            EsValido = esValido;
            Mensaje = mensaje;
        }
    }
}
