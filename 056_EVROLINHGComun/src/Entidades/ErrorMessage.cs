/*
 * Holds one error entry as three strings: type, message and path.
 */
using System.Net.Http;

namespace EVROLIN.HG.Comun.Entidades
{
    public class ErrorMessage
    {
        public string type { get; set; }
        public string message { get; set; }
        public string path { get; set; }
    }
}
