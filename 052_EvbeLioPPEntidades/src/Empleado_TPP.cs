/*
 * Holds an employee's master record keyed by a decimal CODEMPLEADO: names, document, contact
 * details, birth and residence places, civil and employee state, education, ethnicity, gender,
 * disability and payroll-deduction flags. Several other classes here carry a decimal CODEMPLEADO
 * of the same type.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class Empleado_TPP
    {
        [Key]
        public decimal CODEMPLEADO { get; set; }
        public String NOMBRE1 { get; set; }
        public String NOMBRE2 { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        /// <summary>
        /// Non-nullable codes such as CODPROFESION, CODESTADOCIVIL and CODETNIA read 0 when never
        /// set. A missing code then cannot be told apart from code 0.
        /// </summary>
        public decimal CODPROFESION { get; set; }
        public string DIRECCION { get; set; }
        public string TELEFONO { get; set; }
        public string SEXO { get; set; }
        public string LIBRETA { get; set; }
        public string DISTRITO { get; set; }
        public decimal CODESTADOCIVIL { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public decimal CODESTADOEMPLEADO { get; set; }
        /// <summary>
        /// FECHANACIMIENTO and FECHAINSERCION are non-nullable and hold DateTime.MinValue if never
        /// assigned.
        /// </summary>
        public DateTime FECHANACIMIENTO { get; set; }
        public decimal CODCIUDADNACIMIENTO { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string LIBRETACLASE { get; set; }
        public decimal CODCIUDADRESIDENCIA { get; set; }
        public string GRUPOSANGUINEO { get; set; }
        public decimal? CODCIUDADEXPEDICION { get; set; }
        public decimal? CODACCESOGRUPO { get; set; }
        public DateTime? FECHACAMBIO { get; set; }
        public DateTime FECHAINSERCION { get; set; }
        public decimal CODPAISNACIONALIDAD { get; set; }
        public string EMAIL { get; set; }
        public decimal? CODNIVELEDUCACION { get; set; }
        public decimal CODETNIA { get; set; }
        public String CLAVE { get; set; }
        /// <summary>
        /// String flags such as ACTIVO, CAMBIAR, HABILITADOPARALIBRANZA and CABEZADEHOGAR carry no
        /// length or value limit in this class.
        /// </summary>
        public string ACTIVO { get; set; }
        public String CAMBIAR { get; set; }
        public string USUARIOLDAP { get; set; }
        public string CODALTERNO { get; set; }
        public String MOVIL { get; set; }
        public string HABILITADOPARALIBRANZA { get; set; }
        public DateTime? FECHAAUTORIZACIONLIBRANZA { get; set; }
        public DateTime? FECHAEXPDOCUMENTO { get; set; }
        public decimal? CODDIRECCION { get; set; }
        public String CABEZADEHOGAR { get; set; }
        public decimal? CODGENEROEMPLEADO { get; set; }
        public String EMAILPERSONAL { get; set; }
        public decimal? CODTIPODISCAPACIDAD { get; set; }

    }
}
