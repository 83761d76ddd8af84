/*
 * Salary history row holding one concept value per employee, entity and link. The dates and BASICO
 * are nullable here but required in HistoriaSalConsolidada_MPP, so copying a row into that type
 * needs a default for any missing value.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.Modelo
{
    public class HistoriaSalarial_MPP
    {
        public decimal CODHISTORIASALARIAL { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal CODENTIDAD { get; set; }
        public decimal NUMVINCULACION { get; set; }        
        public DateTime? FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public string GRADO { get; set; }
        public string CODCONCEPTO { get; set; }
        public string CONCEPTO { get; set; }
        public decimal VALOR { get; set; }
        public decimal? BASICO { get; set; }
        public string TIPOCONCEPTO { get; set; }
        public string TIPO { get; set; }
    }
}
