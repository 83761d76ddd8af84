/*
 * Flat record of name, document and contact fields tied to a CODPRESTACION value, with no behavior
 * or validation.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    public class AuxilioSolicitanteExterno_MPE
    {
        public decimal CODPRESTACION { get; set; }     
        /// <summary>
        /// PERSONA and CODPARENTESCO are nullable, so an unset value stays null; the non-nullable
        /// codes read as zero when unset, so zero and a real code can't be told apart there.
        /// </summary>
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
        public decimal? CODPARENTESCO { get; set; }     

    }
}
