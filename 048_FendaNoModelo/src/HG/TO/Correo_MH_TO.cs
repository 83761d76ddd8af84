/*
 * Describes an email message with a decimal key, a recipient string and an optional subject, body
 * and format.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.HG.TO
{
    public class Correo_MH_TO
    {
        public decimal CODCORREO { get; set; } //PK
        /// <summary>
        /// PARA has no initializer, so it is null until it is set even though its type is
        /// non-nullable.
        /// </summary>
        public string PARA { get; set; }
        public string? ASUNTO { get; set; }
        public string? CUERPO { get; set; }
        public string? FORMATO { get; set; }

    }
}
