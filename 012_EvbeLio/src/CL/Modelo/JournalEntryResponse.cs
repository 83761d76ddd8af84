/*
 * Result shape with a success part and an error part, each holding a code and a language-tagged
 * message. The Response constructor builds both parts and their messages, so after construction no
 * nested object is null and callers can set fields directly.
 */
namespace EvbeLio.CL.Modelo
{
    public class Response
    {
        public Response() 
        {
            error = new Error();
            error.message = new Message();
            succces = new Success();
            succces.message = new Message();
        }
        public Success succces { get; set; }
        public Error error { get; set; }
    }

    public class Success
    {
        public Success()
        {
            message = new Message();
        }
        public string code { get; set; }
        public Message message { get; set; }
    }

    public class Error
    {
        public Error() 
        {
            message = new Message();
        }
        public string code { get; set; }
        public Message message { get; set; }
    }
    public class Message
    {
        public string lang { get; set; }
        public string value { get; set; }
    }
}
