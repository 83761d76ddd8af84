/*
 * Carries one novedad's current and new values together with age bounds, city and entity codes and
 * a document number; no rule links these fields.
 */
using System;

namespace FendaNo.Modelo.FM
{
    public class RespuestaMensualidadPago
    {
        public decimal CodNovedad { get; set; }
        public string? TipoNovedad { get; set; }
        public decimal ValorActual { get; set; }
        public decimal ValorNuevo { get; set; }
        public string? NumDocumento { get; set; }
        public DateTime FechaNacimiento { get; set; }
        public decimal? CodCiduad { get; set; }
        public string? Ciudad { get; set; }
        public decimal CodZonaCiudad { get; set; }
        public decimal CodEntidad { get; set; }
        /// <summary>
        /// EdadDesde and EdadHasta are plain decimals, and nothing checks that the first is not
        /// above the second.
        /// </summary>
        public decimal EdadDesde { get; set; }
        public decimal EdadHasta { get; set; }
        public decimal codEmpleado { get; set; }
    }
}
