/*
 * Pairs a message code, held as a string rather than a number, with its text.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class Mensaje_MPE_TO
    {
        public string CODMENSAJE { get; set; }
        public string MENSAJE { get; set; }
    }
}
