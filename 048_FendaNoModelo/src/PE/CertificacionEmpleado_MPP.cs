/*
 * Uppercase employee record of a certification, with two members excluded from Entity Framework
 * mapping.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE
{
    public class CertificacionEmpleado_MPP
    {
        public decimal CODCERTIFICACION { get; set; }

        public string NOMBRES { get; set; }

        public string APELLIDOS { get; set; }
        public string TIPODOCUMENTO { get; set; }
        public string EMAIL { get; set; }

        public string MOVIL { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMERODOCUMENTO { get; set; }
        public DateTime FECHANACIMIENTO { get; set; }
        /// <summary>
        /// DatosContactoValidado has no column and is not set by this class.
        /// </summary>
        [NotMapped]
        public bool DatosContactoValidado { get; set; }
        /// <summary>
        /// NombreCompleto is recomputed on each read by joining NOMBRES and APELLIDOS with a space;
        /// "A" and "B" give "A B", and a null APELLIDOS gives "A " with a trailing space.
        /// </summary>
        [NotMapped]
        public string NombreCompleto => NOMBRES + " " + APELLIDOS;
    }
}
