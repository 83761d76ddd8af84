/*
 * Binds a request form with an employee, a required reference code and an optional uploaded file.
 */
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE
{
    public class FalloSolicitudViewModel
    {
         public decimal? CodEmpleado { get; set; }

        /// <summary>
        /// The property is nullable, so a missing value binds as null and fails Required with this
        /// message; a plain decimal would bind 0 and pass.
        /// </summary>
        [Required(ErrorMessage = "Por favor seleccione una prestación.")]
        public decimal? CodPrestacionRef { get; set; }

        public IFormFile ReporteArchivo { get; set; }
    }
}
