/*
 * Holds one employee record: a numeric CODEMPLEADO, name fields, document data, contact fields,
 * and birth, residence and issue places. Every property is a public auto-property with no checks,
 * so callers must validate values themselves. The document type is kept twice, as TIPODOCUMENTO
 * text and as the CODTIPODOCUMENTO number, and nothing here keeps the two in step.
 */
using System;

namespace FendaNo.Modelo.PE.PEParticular
{
    public class Empleado_M
    {
        public decimal CODEMPLEADO { get; set; }

        public string NOMBRE1 { get; set; }

        public string NOMBRE2 { get; set; }

        public string APELLIDO1 { get; set; }

        public string APELLIDO2 { get; set; }


        public string TIPODOCUMENTO { get; set; }


        public string DIRECCION { get; set; }
        public string TELEFONO { get; set; }
        public string NUMDOCUMENTO { get; set; }

        public decimal CODESTADOEMPLEADO { get; set; }

        /// <summary>
        /// Nullable, so a missing birth date stays null instead of reading as DateTime.MinValue, as
        /// a non-nullable DateTime would.
        /// </summary>
        public DateTime? FECHANACIMIENTO { get; set; }

        public decimal? CODCIUDADNACIMIENTO { get; set; }

        public string CIUDADNACIMIENTO { get; set; }

        public decimal CODTIPODOCUMENTO { get; set; }

        /// <summary>
        /// Residence, birth and issue cities each come as a nullable code plus a text field, so one
        /// can be set without the other.
        /// </summary>
        public decimal? CODCIUDADRESIDENCIA { get; set; }

        public string CIUDADRESIDENCIA { get; set; }

        public decimal? CODCIUDADEXPEDICION { get; set; }

        public string CIUDADEXPEDICION { get; set; }

        public decimal CODPAISNACIONALIDAD { get; set; }

        public string EMAIL { get; set; }

        public string MOVIL { get; set; }

        public string CODGENERO { get; set; }

        public DateTime? FECHAEXPDOCUMENTO { get; set; }


    }
}
