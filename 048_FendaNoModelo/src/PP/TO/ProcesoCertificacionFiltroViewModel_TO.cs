/*
 * Backs a search screen for certification processes. The outer model holds the filter values:
 * document type and number, entity, employee, and an optional reason. It also holds employee
 * display text and the Procesos result list. Each ProcesoCertificacion_TO row nests a
 * ProcesoPasoCert_TO giving a step's description, responsible code and order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PP.TO
{
    public class ProcesoCertificacionFiltroViewModel_TO
    {
        public decimal CodTipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public decimal CodEntidad { get; set; }
        /// <summary>
        /// CodEmpleado is non-nullable here, unlike in CrearViewModel_TO, so an unbound value
        /// arrives as zero.
        /// </summary>
        public decimal CodEmpleado { get; set; }
        public string NombreEmpleado { get; set; }
        /// <summary>
        /// The reason filter is nullable, so null can stand for no reason selected, separately from
        /// a code of zero.
        /// </summary>
        public decimal? CodMotivoCertificacion { get; set; }
        /// <summary>
        /// The list starts empty, so code can iterate it without a null check before any results
        /// are added.
        /// </summary>
        public List<ProcesoCertificacion_TO> Procesos { get; set; } = new List<ProcesoCertificacion_TO>();
        public string IdentificacionEmpleado { get; set; }
        public string SecretariaEmpleado { get; set; }
        public string TipoIdentificacionEmpleado { get; set; }
    }

    public class ProcesoCertificacion_TO
    {
        public decimal CodCertificacion { get; set; }
        public string MotivoCertificacion { get; set; }
        public ProcesoPasoCert_TO ProcesoPasoCert { get; set; }
        public string EstadoCertificacion { get; set; }
        public decimal CodEstadoCertificacion { get; set; }
        /// <summary>
        /// Fecha is nullable, so a process row may have no date.
        /// </summary>
        public DateTime? Fecha { get; set; }
        public string NumeroDocumento { get; set; }
        public decimal CodProcesoCertificacion { get; set; }
        public string CargarHistoria { get; set; }
        public string RadicadoPorOficio {get; set;}
        public string RadicadoPorOficioNit {get; set;}
    }
    public class ProcesoPasoCert_TO
    {
        public decimal CodProcesoPasoCert { get; set; }
        public string Descripcion { get; set; }
        public decimal CodResponsableCert { get; set; }
        /// <summary>
        /// Orden is a decimal, so steps sorted on it compare numerically, not as text.
        /// </summary>
        public decimal Orden { get; set; }
    }
}
