/*
 * One observation row for a CODEMBARGO and CONSECUTIVO pair, with its own CODOBSERVACION, text,
 * FECHA and USUARIO.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.FM
{
    public class DocumentoEmbargoObs_MFM
    {
        public decimal CODEMBARGO { get; set; }
        public decimal CONSECUTIVO { get; set; }
        public decimal CODOBSERVACION { get; set; }
        /// <summary>
        /// Only the text is annotated as nullable; FECHA is non-nullable.
        /// </summary>
        public string? OBSERVACION { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIO { get; set; }
    }
}
