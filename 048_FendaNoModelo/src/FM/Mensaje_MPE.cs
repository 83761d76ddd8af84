/*
 * Has the same two string members as Mensaje_MH: a string code and its text.
 */
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.FM
{
    public class Mensaje_MPE
    {
        public string CODMENSAJE { get; set; }
        public string MENSAJE { get; set; }
    }
}
