/*
 * Defines the request bodies of the certification endpoints as plain mutable classes with no
 * logic. Labor and salary types mirror each other field for field, with Lab in one and Sal in the
 * other. Single-history requests are keyed by a consolidated history code and file updates by a
 * management code. The bulk, update and removal requests add the requesting user and entity.
 */
using System.Collections.Generic;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Peticiones de la certificación laboral y salarial al API de prestaciones (CertificacionController), armadas por
    /// HistoriaLabConsolidadaPrc, HistoriaSalConsolidadaPrc y ValidacionInformacionCertificacionPrc de otra entidad.
    /// CodEntidadActual es la entidad que pide; Usuario y Entidad, los de su certificado. Solo los campos que unos y otros usan.
    /// </summary>
    public class CargarEditarRespuestaCertRequest
    {
        /// <summary>
        /// Carries only the employee, the requesting entity and the user; unlike the bulk and
        /// update requests, it has no Entidad.
        /// </summary>
        public decimal CodEmpleado { get; set; }
        public decimal CodEntidadActual { get; set; }
        public string Usuario { get; set; }
    }

    /// <summary>
    /// Carries just the consolidated history and the requesting entity, with no user or entity
    /// name.
    /// </summary>
    public class GestionarHistoriaLabCertRequest
    {
        public decimal CodHistoriaLabConsolidada { get; set; }
        public decimal CodEntidadActual { get; set; }
    }

    public class GestionarHistoriaSalCertRequest
    {
        public decimal CodHistoriaSalConsolidada { get; set; }
        public decimal CodEntidadActual { get; set; }
    }

    public class GestionMasivaLabCertRequest
    {
        /// <summary>
        /// A single request carries many history codes but only one user and one entity.
        /// </summary>
        public List<decimal> HistoriasLaborales { get; set; }
        public decimal CodEntidadActual { get; set; }
        public string Usuario { get; set; }
        public string Entidad { get; set; }
    }

    public class GestionMasivaSalCertRequest
    {
        public List<decimal> HistoriasSalariales { get; set; }
        public decimal CodEntidadActual { get; set; }
        public string Usuario { get; set; }
        public string Entidad { get; set; }
    }

    public class ActualizarGestionLabCertRequest
    {
        public decimal CodHistoriaLabConsolidada { get; set; }
        /// <summary>
        /// The state and reason codes travel with an Observacion text for the consolidated history.
        /// </summary>
        public decimal CodEstadoHistoriaLab { get; set; }
        public decimal CodMotivoHistoriaLab { get; set; }
        public string Observacion { get; set; }
        public decimal CodEntidadActual { get; set; }
        public string Usuario { get; set; }
        public string Entidad { get; set; }
    }

    public class ActualizarGestionSalCertRequest
    {
        public decimal CodHistoriaSalConsolidada { get; set; }
        public decimal CodEstadoHistoriaSal { get; set; }
        public decimal CodMotivoHistoriaSal { get; set; }
        public string Observacion { get; set; }
        public decimal CodEntidadActual { get; set; }
        public string Usuario { get; set; }
        public string Entidad { get; set; }
    }

    public class ActualizarGestionArchivoLabCertRequest
    {
        /// <summary>
        /// Keyed by a management code rather than a consolidated history code, with a path, the
        /// current name and the new name; there is no user or entity here.
        /// </summary>
        public decimal CodGestionHistoriaLab { get; set; }
        public string Ruta { get; set; }
        public string NombreActual { get; set; }
        public string NuevoNombre { get; set; }
    }

    public class ActualizarGestionArchivoSalCertRequest
    {
        public decimal CodGestionHistoriaSal { get; set; }
        public string Ruta { get; set; }
        public string NombreActual { get; set; }
        public string NuevoNombre { get; set; }
    }

    public class EliminarSalCertRequest
    {
        /// <summary>
        /// Removal needs both the management code and the certification code.
        /// </summary>
        public decimal CodGestionHistoriaSal { get; set; }
        public decimal CodCertificacion { get; set; }
        public decimal CodEntidadActual { get; set; }
        public string Usuario { get; set; }
        public string Entidad { get; set; }
    }
}
