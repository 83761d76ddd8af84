/*
 * Describes an organizational structure keyed by the string CODESTRUCTURA, which Dependencia_TEO
 * carries. It also holds type and tree-format codes, a state, a budget and an alternate code.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class Estructura_TEO
    {
        [Key]
        public String CODESTRUCTURA { get; set; }
        public decimal CODESTRUCTURATIPO { get; set; }
        public decimal CODARBOLFORMATO { get; set; }
        public String ESTADO { get; set; }
        public decimal PRESUPUESTO { get; set; }
        public string CODALTERNO { get; set; }
    }
}
