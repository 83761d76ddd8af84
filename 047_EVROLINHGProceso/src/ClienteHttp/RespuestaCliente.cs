/*
 * Response shapes for ClienteHttpAutenticacion: a general envelope with status flags, messages, a
 * token and a typed Result, and a form that carries only access_token.
 */
namespace EVROLIN.HG.Proceso.ClienteHttp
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

    public class RespuestaClienteConsulta<T>
    {
        public string access_token { get; set; }
    }
}
