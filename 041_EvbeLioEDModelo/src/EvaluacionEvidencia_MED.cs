/*
 * Stored evidence row with uppercase, column-style names. It is keyed by evaluation, employee,
 * sequence and evidence code. It has nullable links to attribute type, activity, improvement plan
 * and attribute, plus a second text EVIDENCIA2 beside EVIDENCIA.
 */
using System;

namespace EvbeLio.ED.Modelo
{
    public class EvaluacionEvidencia_MED
    {
        public decimal CODEVALUACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal SECUENCIA { get; set; }
        public decimal CODEVIDENCIA { get; set; }
        public decimal CODTIPOEVIDENCIA { get; set; }
        public decimal CODMOTIVOEVIDENCIA { get; set; }
        public string EVIDENCIA { get; set; }
        public string RESPONSABLE { get; set; }
        public DateTime? FECHA { get; set; }
        public decimal? CODATRIBUTOTIPO { get; set; }
        public decimal? CODACTIVIDAD { get; set; }
        public string OBSERVACIONES { get; set; }
        public decimal? CODEVALUACIONPLANMEJORA { get; set; }
        public string EVIDENCIA2 { get; set; }
        public string UBICACION { get; set; }
        public decimal? CODATRIBUTO { get; set; }
    }
}
