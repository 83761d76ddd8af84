/*
 * Holds a message text under a CODMENSAJE that is a string, not a decimal.
 */
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.FM
{
    public class Mensaje_MH
    {
        public string CODMENSAJE { get; set; }     
        public string MENSAJE { get; set; }    
    }
}
