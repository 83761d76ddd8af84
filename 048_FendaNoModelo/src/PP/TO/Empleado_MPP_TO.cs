/*
 * Holds a full employee record: name parts, document and its type and issue city, birth data,
 * residence, contact, civil and education codes, and yes/no settings kept as strings. It also
 * holds audit dates and login-related text fields.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PP.TO
{
    public class Empleado_MPP_TO
    {
        /// <summary>
        /// CODEMPLEADO is the employee key; other records in these files refer to an employee by a
        /// field of the same name.
        /// </summary>
        public decimal CODEMPLEADO { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        public decimal CODPROFESION { get; set; }
        public string DIRECCION { get; set; }
        public string TELEFONO { get; set; }
        public string SEXO { get; set; }
        public string LIBRETA { get; set; }
        public string DISTRITO { get; set; }
        public decimal CODESTADOCIVIL { get; set; }
        /// <summary>
        /// The document number is text, so any leading zeros or letters are kept as entered.
        /// </summary>
        public string NUMDOCUMENTO { get; set; }
        public decimal CODESTADOEMPLEADO { get; set; }
        public decimal? CODGENEROEMPLEADO { get; set; }
        /// <summary>
        /// FECHANACIMIENTO and FECHAINSERCION are non-nullable, so an unset value reads as
        /// DateTime.MinValue instead of null; FECHACAMBIO and the other nullable dates can be truly
        /// empty.
        /// </summary>
        public DateTime FECHANACIMIENTO { get; set; }
        public decimal CODCIUDADNACIMIENTO { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string LIBRETACLASE { get; set; }
        public decimal CODCIUDADRESIDENCIA { get; set; }
        public string GRUPOSANGUINEO { get; set; }
        public decimal CODCIUDADEXPEDICION { get; set; }
        public decimal? CODACCESOGRUPO { get; set; }
        public DateTime? FECHACAMBIO { get; set; }
        public DateTime FECHAINSERCION { get; set; }
        public decimal CODPAISNACIONALIDAD { get; set; }
        public string EMAIL { get; set; }
        public string EMAILPERSONAL { get; set; }
        public decimal? CODNIVELEDUCACION { get; set; }
        public decimal CODETNIA { get; set; }
        public string CLAVE { get; set; }
        /// <summary>
        /// ACTIVO, CAMBIAR, HABILITADOPARALIBRANZA, CABEZADEHOGAR and ACTUALIZARDATOS are strings,
        /// so callers compare text values rather than booleans.
        /// </summary>
        public string ACTIVO { get; set; }
        public string CAMBIAR { get; set; }
        public string USUARIOLDAP { get; set; }
        public string CODALTERNO { get; set; }
        public string MOVIL { get; set; }
        public string HABILITADOPARALIBRANZA { get; set; }
        public DateTime? FECHAAUTORIZACIONLIBRANZA { get; set; }
        public DateTime? FECHAEXPDOCUMENTO { get; set; }
        public decimal? CODDIRECCION { get; set; }
        public string CABEZADEHOGAR { get; set; }
        public decimal? CODTIPODISCAPACIDAD { get; set; }
        public string ACTUALIZARDATOS { get; set; }
    }
}
