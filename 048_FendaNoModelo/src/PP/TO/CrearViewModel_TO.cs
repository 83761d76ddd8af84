/*
 * Carries the values that a create form posts: document type and number, reason code, process
 * step, entity, and the employee's code, name, identification, secretariat and identification
 * type, plus two text flags.
 */
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PP.TO
{
    public class CrearViewModel_TO
    {
        public decimal CodTipoDocumento { get; set; }
        public decimal CodMotivoCertificacion { get; set; }
        public string NumeroDocumento { get; set; }
        public decimal CodProcesoPaso { get; set; }
        public decimal CodEntidad { get; set; }
        /// <summary>
        /// CodEmpleado is nullable, so it stays null when no employee is bound, while the other
        /// decimal codes fall back to zero.
        /// </summary>
        public decimal? CodEmpleado { get; set; }
        public string NombreEmpleado { get; set; }
        public string AplicaCetil { get; set; }
        public string RadicadoPorOficio { get; set; }
        public string IdentificacionEmpleado { get; set; }
        public string SecretariaEmpleado { get; set; }
        public string TipoIdentificacionEmpleado { get; set; }
    }
}
