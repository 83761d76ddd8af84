/*
 * Holds the state of the certification list screen: the filter inputs, the resulting
 * CertificacionFiltroItem rows, and a second set of Fil-prefixed filter values. The nullable
 * filters let a field stay unset, while FilStartDate and FilEndDate always hold a value, which is
 * DateTime.MinValue when not assigned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE
{
    public class CertificacionFiltroViewModel
    {
        public decimal? CodEmpleado { get; set; }
        public decimal? CodMotivo { get; set; }
        public decimal? CodEstado { get; set; }
        public DateTime? FechaIni { get; set; }
        public DateTime? FechaFin { get; set; }
        /// <summary>
        /// FiltroLista starts as an empty list, so the rows can be enumerated before any search has
        /// filled them.
        /// </summary>
        public List<CertificacionFiltroItem> FiltroLista { get; set; } = new List<CertificacionFiltroItem>();
        public DateTime FilStartDate { get; set; }
        public DateTime FilEndDate { get; set; }
        public decimal? FilTipoDocumento { get; set; }
        public decimal? FilTipoEntidad { get; set; }
        /// <summary>
        /// FilIdEntidad and FilEstadoSelect are strings, unlike the numeric Fil filters above them.
        /// </summary>
        public string FilIdEntidad { get; set; }
        public string FilEstadoSelect { get; set; }
    }

    /// <summary>
    /// One certification row of the filter result; it mixes PascalCase members with uppercase ones.
    /// </summary>
    public class CertificacionFiltroItem
    {
        public decimal CodCertificacion { get; set; }
        public string Terminos { get; set; }        
        public decimal CodEmpleado { get; set; }
        public string Empleado { get; set; }
        public decimal CodMotivo { get; set; }
        public string Motivo { get; set; }
        public DateTime? FechaSolicitud { get; set; }
        public DateTime? FechaFin { get; set; }
        public DateTime? FechaRespuesta { get; set; }      
        
        public string EstadoSe { get; set; }
        public decimal CodEstadoProceso { get; set; }

        public string EstadoProceso { get; set; }
        public string UsuarioCertificadorLab { get; set; }
        public string UsuarioCertificadorSal { get; set; }
        public string NumRadicado { get; set; }
        public DateTime? FechaVencimiento { get; set; }
        public decimal CodEntidad { get; set; }
        public DateTime? FECCREACIO { get; set; }
        /// <summary>
        /// The uppercase members below repeat some codes in another form and are all nullable.
        /// </summary>
        public decimal? CODTIPOLABORAL { get; set; }
        public decimal? CODEUSUARIO { get; set; }
        public decimal? CODTIPOENTIDAD { get; set; }
        /// <summary>
        /// CODENTIDAD is a string while CodEntidad above is a decimal; the two names differ only by
        /// letter case.
        /// </summary>
        public string CODENTIDAD { get; set; }
        public decimal? CODESTADOCERTIFICACION { get; set; }

    }

    
}
