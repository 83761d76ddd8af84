/*
 * Flat record of an external applicant for a benefit, using upper-case column-style names. It has
 * the fields of AuxilioSolicitanteExterno_M_TO except EmailConfirmar, plus CODPRESTACION.
 */
using FendaNo.Modelo.PE.TO;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using FendaNo.Comun;

namespace FendaNo.Modelo.PE.TO
{
    public class AuxilioSolicitanteExterno_MPE_TO
    {
        public decimal CODPRESTACION { get; set; } 
        public decimal? PERSONA { get; set; } 
        public string APELLIDO1 { get; set; } 
        public string APELLIDO2 { get; set; } 
        public string NOMBRE1 { get; set; } 
        public string NOMBRE2 { get; set; } 
        public string RAZONSOCIAL { get; set; }  
        public decimal CODTIPODOCUMENTO { get; set; } 
        public string NUMDOCUMENTO { get; set; } 
        public string DIRECCION { get; set; } 
        public decimal CODCIUDAD { get; set; } 
        public string EMAIL { get; set; } 
        public string TELEFONO { get; set; } 
        /// <summary>
        /// PERSONA and CODPARENTESCO are nullable, so an applicant can be stored without either;
        /// the decimal codes instead default to 0.
        /// </summary>
        public decimal? CODPARENTESCO { get; set; }
    }
}
