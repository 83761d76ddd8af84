/*
 * Holds an email template row: code, name, type, format, subject and body text.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class CorreoPlantilla_MH_TO
    {
        public string CODCORREOPLANTILLA { get; set; }
        public string CORREOPLANTILLA { get; set; }
        public string CORREOPLANTILLATIPO { get; set; }
        public string FORMATO { get; set; }
        public string ASUNTO { get; set; }
        public string PLANTILLACUERPO { get; set; }

    }
}
