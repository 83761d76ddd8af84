/*
 * Holds one e-mail template: code, name, type, a one-character FORMATO, the subject and the body
 * text.
 */
namespace FendaNo.Modelo.PE
{
    public class CorreoPlantilla_MH
    {

        public string CODCORREOPLANTILLA { get; set; }
        public string CORREOPLANTILLA { get; set; }
        public string CORREOPLANTILLATIPO { get; set; }
        public char FORMATO { get; set; }
        public string ASUNTO { get; set; }
        public string PLANTILLACUERPO { get; set; }
    }
}
