/*
 * Holds a salary-history row for an employee, entity and link, with optional start and end dates,
 * a grade, a concept, and a concept value.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PP.TO
{
    public class HistoriaSalarial_MPP_TO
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

        /// <summary>
        /// VALOR is required, while BASICO is nullable and may be absent.
        /// </summary>
        public decimal VALOR { get; set; }

        public decimal? BASICO { get; set; }

        public string TIPOCONCEPTO { get; set; }

        public string TIPO { get; set; }
    }
}
