/*
 * Describes a frequency for a company with its days, start, end and cut-off dates, periods per
 * month and an ESCALENDARIO flag. None of its value fields is nullable.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class Frecuencia_TCL
    {
        public decimal CODFRECUENCIA { get; set; }
        public string FRECUENCIA { get; set; }
        public decimal DIAS { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime FECHAFIN { get; set; }
        public DateTime FECHACORTE { get; set; }
        public decimal NUMPERIODOSMES { get; set; }
        public string ESCALENDARIO { get; set; }
        public decimal CODEMPRESA { get; set; }
    }
}
