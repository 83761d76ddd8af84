/*
 * Describes one stored document for a CODEMBARGO and CONSECUTIVO pair: its type code,
 * NOMBREORIGINAL, NOMBRE, RUTA, FECHA and USUARIO.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.FM
{
    public class DocumentoEmbargo_MFM
    {
        public decimal CODEMBARGO { get; set; }
        public decimal CONSECUTIVO { get; set; }
        public decimal CODTIPODOCUMENTOEMBARGO { get; set; }
        public string? NOMBREORIGINAL { get; set; }
        public string NOMBRE { get; set; }
        public string RUTA { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIO { get; set; }
        /// <summary>
        /// These two members use mixed-case names, unlike the uppercase ones above, and add a
        /// document type code and number.
        /// </summary>
        public decimal CodTipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
    }
}
