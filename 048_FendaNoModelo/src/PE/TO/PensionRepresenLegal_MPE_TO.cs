/*
 * Holds the identity and contact data of one person for a CODPRESTACION: NOMBRE1/2 and
 * APELLIDO1/2, document type and number, address and city code, mobile, phone, email,
 * INDICARELACIONSOLICITANTE and NUMTARJETAPROFESIONAL.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class PensionRepresenLegal_MPE_TO
    {
        public decimal CODPRESTACION { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        /// <summary>
        /// This and CODCIUDAD are non-nullable, so they read 0 when unset.
        /// </summary>
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public string DIRECCION { get; set; }
        public decimal CODCIUDAD { get; set; }
        public string MOVIL { get; set; }
        public string TELEFONO { get; set; }
        public string EMAIL { get; set; }
        public string INDICARELACIONSOLICITANTE { get; set; }
        public string NUMTARJETAPROFESIONAL { get; set; }
    }
}
