/*
 * Generic reply envelope: success and error flags, an error message and messages, a token, a file
 * name, and a result of type T.
 */
namespace FendaNo.Proceso.ClienteHttp.Hosvital.Modelos
{
    public class RespuestaCliente<T>
    {
        public bool IsSucessfull { get; set; }

        public bool IsError { get; set; }

        public string ErrorMessage { get; set; }

        public string[] Messages { get; set; }

        public string Token { get; set; }

        public T Result { get; set; }

        public string FileName { get; set; }
    }
}
