/*
 * Stores an email template. The code, name and type are required strings that start as null
 * through null!. Format, subject and body template are nullable and may stay unset.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.HG.TO
{
    public class CorreoPlantilla_MH_TO
    {
        public string CODCORREOPLANTILLA { get; set; } = null!;
        public string CORREOPLANTILLA { get; set; } = null!;
        public string CORREOPLANTILLATIPO { get; set; } = null!;
        public string? FORMATO { get; set; }
        public string? ASUNTO { get; set; }
        public string? PLANTILLACUERPO { get; set; }

    }
}
