/*
 * Holds the criteria and results of a claim-answer search; FiltroLista starts empty and holds
 * RespuestaAuxiliosFiltroItem rows.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class RespuestaAuxiliosFiltroViewModel
    {
        /// <summary>
        /// Unlike the other codes this one is not nullable: left unset it is 0, which is not an
        /// EstadoPrestacionAuxilioEnum Id.
        /// </summary>
        public decimal CodEstadoPrestacion { get; set; }
        public decimal? CodEntidad { get; set; }
        public decimal? CodSubtipoPrestacion { get; set; }
        public decimal? CodTipoTramite { get; set; }
        public decimal? CodEmpleado { get; set; }
        public List<RespuestaAuxiliosFiltroItem> FiltroLista { get; set; } = new();
        public DateTime? FechaInicioSolicitud { get; set; }
        public DateTime? FechaFinalSolicitud { get; set; }
        public string TipoDocumento { get; set; }
        public string NroIdentificacion { get; set; }
        public string PrimerApellido { get; set; }
        public string SegundoApellido { get; set; }
        public string Nombre { get; set; }
        public string TipoSolicitud { get; set; }
        public string Subtipo { get; set; }
        /// <summary>
        /// Resultados, Estados and Ambitos have no initializer, so they stay null until assigned
        /// and need a null check before use.
        /// </summary>
        public List<string> Resultados { get; set; }
        public List<string> Estados { get; set; }
        public List<string> Ambitos { get; set; }
        public decimal? CategoryProfile { get; set; }
        public DateTime? FechaInicioFondo { get; set; }
        public DateTime? FechaFinalFondo { get; set; }
    }
}
