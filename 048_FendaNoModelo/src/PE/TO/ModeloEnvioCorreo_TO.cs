/*
 * Holds the recipient, subject and body of one mail message.
 */
using FendaNo.Modelo.PE;

namespace FendaNo.Modelo.PE.TO
{
    public class ModeloEnvioCorreo_TO
    {
        public string Para { get; set; }
        public string Asunto { get; set; }
        public string Mensaje { get; set; } 

        /// <summary>
        /// Creates a new instance per call and adds it to nothing; null arguments pass through
        /// unchanged.
        /// </summary>
        public static ModeloEnvioCorreo_TO Add(string para, string asunto, string mensaje)  
        {
            return new ModeloEnvioCorreo_TO()
            {
                Para = para,
                Asunto = asunto,
                Mensaje = mensaje
            };
        }
    }
}
