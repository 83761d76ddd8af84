/*
 * Filter view model with optional entity and employee codes, the user name, and a list of rows.
 * Each row carries prestación, employee, solicitante, type, trámite, state, term and assignment
 * fields.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class PensionRepartoFiltroViewModel
    {
        /// <summary>
        /// CodEntidad and CodEmpleado are nullable so either can be left unset, unlike the
        /// non-nullable codes on each row.
        /// </summary>
        public decimal? CodEntidad { get; set; }
        public string Entidad { get; set; }
        public decimal? CodEmpleado { get; set; }
        public string Usuario { get; set; }
        /// <summary>
        /// FiltroLista starts empty rather than null.
        /// </summary>
        public List<PensionesFiltroItem> FiltroLista { get; set; } = new List<PensionesFiltroItem>();
    }
    public class PensionesFiltroItem
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public string Empleado { get; set; }
        public decimal CodSolicitante { get; set; }
        public string Solicitante { get; set; }
        public string TipoSolicitante { get; set; }
        public string TipoPension { get; set; }
        public string TipoTramite { get; set; }
        /// <summary>
        /// CodEstadoPrestacion may be null on a row even though the other codes cannot.
        /// </summary>
        public decimal? CodEstadoPrestacion { get; set; }
        public string EstadoPrestacion { get; set; }
        public string Termino { get; set; }
        public string UsuarioAsignado { get; set; }
        public decimal CodEntidad { get; set; }
        public string UsuarioAsignadoInactivo { get; set; }
    }
}
