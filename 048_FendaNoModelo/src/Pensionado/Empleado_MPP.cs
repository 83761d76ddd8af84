/*
 * Maps the EMPLEADO table, with CODEMPLEADO as the key and data-annotation rules on which name and
 * document fields must be present.
 */
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.Pensionado
{
    /// <summary>
    /// Modelo para la tabla EMPLEADO
    /// </summary>
    public class Empleado_MPP
    {
        [Key]
        public decimal CODEMPLEADO { get; set; }        

        /// <summary>
        /// NOMBRE1, APELLIDO1 and NUMDOCUMENTO are Required; the second name and surname may be
        /// left empty.
        /// </summary>
        [Required]
        public string NOMBRE1 { get; set; }

        public string NOMBRE2 { get; set; }

        [Required]
        public string APELLIDO1 { get; set; }

        public string APELLIDO2 { get; set; }

        [Required]
        public string NUMDOCUMENTO { get; set; }

        public decimal CODTIPODOCUMENTO { get; set; }

        /// <summary>
        /// Email del empleado/pensionado
        /// </summary>
        public string EMAIL { get; set; }

        /// <summary>
        /// FECHANACIMIENTO is not nullable, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public System.DateTime FECHANACIMIENTO { get; set; }

        public string SEXO { get; set; }

        public string DIRECCION { get; set; }

        public string TELEFONO { get; set; }

        public decimal? CODCIUDADRESIDENCIA { get; set; }
    }
}
