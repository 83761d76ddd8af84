/*
 * Carries the traslado distribution filter: optional entity and employee values and a list of
 * traslado rows.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class TrasladoRepartoFiltroViewModel
    {
        /// <summary>
        /// The filter values are nullable, so each can be left unset.
        /// </summary>
        public decimal? CodEntidad { get; set; }
        public string? Entidad { get; set; }
        public decimal? CodEmpleado { get; set; }
        /// <summary>
        /// Starts empty, not null, so it can be looped over before any rows are added.
        /// </summary>
        public List<TrasladosFiltroItem> FiltroLista { get; set; } = new List<TrasladosFiltroItem>();
    }

    public class TrasladosFiltroItem
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public string? Empleado { get; set; }
        public decimal CodSolicitante { get; set; }
        public string? Solicitante { get; set; }
        public string? TipoTraslado { get; set; }
        public string? SubTipoTraslado { get; set; }
        public string? TipoTramite { get; set; }
        /// <summary>
        /// CodEstadoPrestacion is nullable, while the other codes in this row read as 0 when unset.
        /// </summary>
        public decimal? CodEstadoPrestacion { get; set; }
        public string? EstadoPrestacion { get; set; }
        public string? Termino { get; set; }
        public string? UsuarioAsignado { get; set; }
        public decimal CodEntidad { get; set; }
    }
}
