/*
 * One ACCION entry for a CODEMBARGO and CONSECUTIVO pair, with a non-nullable FECHA and a USUARIO
 * string.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.FM
{
    public class EmbargoSuspension_MFM
    {
        public decimal CODEMBARGO { get; set; }
        public decimal CONSECUTIVO { get; set; }
        public string ACCION { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIO { get; set; } 
    }
}
