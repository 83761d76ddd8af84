/*
 * Flat row describing one teaching staff member within an establishment. It holds locality,
 * institution and site, shift, level, area and hiring level, the position and the acting position,
 * an optional occurrence with novelty dates, the holder's document and name, contact data,
 * employment status and the appointment act. It declares the same property names and types, in the
 * same order, as EstablecimientoDocente_MUEO, so values can be copied member by member. Every date
 * and the occurrence code are nullable, so rows without that data hold null.
 */
using System;

namespace EvbeLio.EO.Modelo
{
    public class EstablecimientoDocente_E
    {
        public string CODLOCALIDAD { get; set; }
        public string LOCALIDAD { get; set; }
        public string CODALTERNO { get; set; }
        /// <summary>
        /// One of three dependency codes, with CODDEPENDENCIASEDE and CODDEPENDENCIAMAIN; nothing
        /// in this class relates them to one another.
        /// </summary>
        public string CODDEPENDENCIAINSTITUCION { get; set; }
        public string DEPENDENCIAINSTITUCION { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public string NOMBRE { get; set; }
        public string TIPO { get; set; }
        public string ZONA { get; set; }
        public string CODDEPENDENCIASEDE { get; set; }
        public string DEPENDENCIASEDE { get; set; }
        public string TURNO { get; set; }
        public string NIVELDICTA { get; set; }
        public string AREAEDUCA { get; set; }
        public string NIVELCONTRATACION { get; set; }
        public string CODCARGOEMPRESA { get; set; }
        public string CARGOEMPRESA { get; set; }
        /// <summary>
        /// A second code-name pair next to CODCARGOEMPRESA and CARGOEMPRESA.
        /// </summary>
        public string CODENCARGO { get; set; }
        public string CARGOEMPRESAENCARGO { get; set; }
        public DateTime? FECHAINI { get; set; }
        /// <summary>
        /// Nullable decimal, so a row without an occurrence holds null rather than 0.
        /// </summary>
        public decimal? CODOCURRENCIA { get; set; }
        public string NOVEDAD { get; set; }
        public DateTime? FECHAININOV { get; set; }
        public DateTime? FECHAFINNOV { get; set; }
        public string PERFIL { get; set; }
        public string OBS { get; set; }
        /// <summary>
        /// Holder's document and name, kept apart from NUMDOCUMENTO and NOMBRE above.
        /// </summary>
        public string DOCUMENTOTITULAR { get; set; }
        public string NOMBRETITULAR { get; set; }
        public string GENEROEMPLEADO { get; set; }
        public string GRADO { get; set; }
        public string ESCALAFON { get; set; }
        public DateTime? FECHANACIMIENTO { get; set; }
        /// <summary>
        /// Two separate email strings, EMAILPERSONAL and EMAIL, are kept side by side.
        /// </summary>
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
