/*
 * Holds a decimal VALOR for a variable code from FECHAINI on, with an optional end date and scheme
 * code and a sequence number.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE
{
    public class VariableEsquema_MCL
    {
        public DateTime FECHAINI { get; set; }
        public string CODVARIABLE { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public decimal? CODESQUEMA { get; set; }
        public decimal VALOR { get; set; }
        public decimal SECUENCIA { get; set; }
    }
}
