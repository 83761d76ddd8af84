/*
 * Generic response envelope for the HTTP clients, where T types Result; both clients use object.
 */
namespace EvbeLio.PP.Proceso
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
