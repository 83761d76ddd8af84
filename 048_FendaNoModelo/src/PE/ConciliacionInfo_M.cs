/*
 * Summarises one conciliation for display: claimant name and document number, the employee's
 * names, Prestacion, salary assignment, creation and filing dates, state and filing number.
 */
namespace FendaNo.Modelo.PE
{
    public class ConciliacionInfo_M
    {
        public decimal CodConciliacion { get; set; }
        /// <summary>
        /// CodEmpleado, AsignacionSalarial and FechaRadicado are nullable, while FechaCreacion is
        /// not and defaults to DateTime.MinValue.
        /// </summary>
        public decimal? CodEmpleado { get; set; }
        public string NombreDemandante { get; set; }
        public string NumeroDocumentoDemandante { get; set; }
        public string Nombres { get; set; }
        public string Apellidos { get; set; }
        public string Prestacion { get; set; }
        public decimal? AsignacionSalarial { get; set; }
        public DateTime FechaCreacion { get; set; }
        public DateTime? FechaRadicado { get; set; }
        public string EstadoConciliacion { get; set; }
        public string NumeroRadicado { get; set; }
    }
}
