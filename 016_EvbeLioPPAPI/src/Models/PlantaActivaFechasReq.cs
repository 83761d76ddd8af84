/*
 * Request body with a start and an end date as strings. Both are required, and the Swagger default
 * and example show the dd/MM/yyyy text callers are expected to send. Nothing in this class parses
 * or checks the format.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.API.Models
{
    public class PlantaActivaFechasReq
    {
        /// <summary>
        /// Fecha Inicio
        /// </summary>
        /// <example>dd/MM/yyyy</example>
        [Required]
        [DefaultValue("dd/MM/yyyy")]
        public string FechaInicio { get; set; }
        /// <summary>
        /// Fecha Fin
        /// </summary>
        /// <example>dd/MM/yyyy</example>
        [Required]
        [DefaultValue("dd/MM/yyyy")]
        public string FechaFin { get; set; }
    }
}
