/*
 * Carries the same teaching-staff row as EstablecimientoDocente_E, with identical property names,
 * types and order, so copying between them needs no renaming. Locality, institution, site,
 * position, novelty, holder, contact, employment and appointment data are all plain
 * auto-properties. All dates and CODOCURRENCIA are nullable, and every other field is a string
 * that starts as null.
 */
using System;

namespace EvbeLio.EO.Modelo
{
    public class EstablecimientoDocente_MUEO
    {
        public string CODLOCALIDAD { get; set; }
        public string LOCALIDAD { get; set; }
        public string CODALTERNO { get; set; }
        public string CODDEPENDENCIAINSTITUCION { get; set; }
        public string DEPENDENCIAINSTITUCION { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public string NOMBRE { get; set; }
        public string TIPO { get; set; }
        public string ZONA { get; set; }
        /// <summary>
        /// The site dependency is held apart from CODDEPENDENCIAINSTITUCION above and
        /// CODDEPENDENCIAMAIN below.
        /// </summary>
        public string CODDEPENDENCIASEDE { get; set; }
        public string DEPENDENCIASEDE { get; set; }
        public string TURNO { get; set; }
        public string NIVELDICTA { get; set; }
        public string AREAEDUCA { get; set; }
        public string NIVELCONTRATACION { get; set; }
        public string CODCARGOEMPRESA { get; set; }
        public string CARGOEMPRESA { get; set; }
        /// <summary>
        /// Acting-position code and name, paired like CODCARGOEMPRESA and CARGOEMPRESA.
        /// </summary>
        public string CODENCARGO { get; set; }
        public string CARGOEMPRESAENCARGO { get; set; }
        public DateTime? FECHAINI { get; set; }
        public decimal? CODOCURRENCIA { get; set; }
        public string NOVEDAD { get; set; }
        /// <summary>
        /// Novelty start and end dates, both nullable so an open or missing novelty holds null.
        /// </summary>
        public DateTime? FECHAININOV { get; set; }
        public DateTime? FECHAFINNOV { get; set; }
        public string PERFIL { get; set; }
        public string OBS { get; set; }
        /// <summary>
        /// The holder's document and name, separate from the row's own NUMDOCUMENTO and NOMBRE.
        /// </summary>
        public string DOCUMENTOTITULAR { get; set; }
        public string NOMBRETITULAR { get; set; }
        public string GENEROEMPLEADO { get; set; }
        public string GRADO { get; set; }
        public string ESCALAFON { get; set; }
        public DateTime? FECHANACIMIENTO { get; set; }
        public string EMAILPERSONAL { get; set; }
        public string EMAIL { get; set; }
        public string MOVIL { get; set; }
        public string PROYECTO { get; set; }
        public string SITUACIONLABORAL { get; set; }
        public DateTime? FECHAINGRESOEMPRESA { get; set; }
        public string VINCULACIONESTADO { get; set; }
        public string ACTOADMINISTRATIVO { get; set; }
        public string NOMBRAMIENTOCODACTOADMIN { get; set; }
        public DateTime? NOMBRAMIENTOFECHA { get; set; }
        public string AREA { get; set; }
        public string NIVELEDUCACION { get; set; }
        public string CODDEPENDENCIAMAIN { get; set; }
    }
}
