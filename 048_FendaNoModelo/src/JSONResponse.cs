namespace FendaNo.Modelo
{
    /// <summary>
    /// JSON answer of the PE OT screens (PrestacionOTController): the pages read esValido.
    /// </summary>
    public class JSONResponse<T>
    {
        public T EsValido { get; set; }

        public JSONResponse(T esValido)
        {
            EsValido = esValido;
        }
    }

    /// <summary>
    /// JSON answer with a second value: the message (or the data) the page reads as mensaje.
    /// </summary>
    public class JSONResponse<T, U>
    {
        public T EsValido { get; set; }
        public U Mensaje { get; set; }

        public JSONResponse(T esValido, U mensaje)
        {
            EsValido = esValido;
            Mensaje = mensaje;
        }
    }
}
