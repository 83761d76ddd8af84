/*
 * Holds one salary history row tied to CODPRESTACION. Four read-only [NotMapped] properties format
 * its dates and amounts as text for display and are never stored.
 */
using FendaNo.Comun;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace FendaNo.Modelo.PE
{
    public class HistoriaSalarialAuxilio_MPE
    {
        public decimal CODHISTORIASALARIAL { get; set; }
        public decimal CODPRESTACION { get; set; }
        public decimal CODENTIDAD { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime FECHAFIN { get; set; }
        public string GRADO { get; set; }
        public string CODCONCEPTO { get; set; }
        public string CONCEPTO { get; set; }
        public decimal VALOR { get; set; }
        public decimal? BASICO { get; set; }
        public string TIPOCONCEPTO { get; set; }
        public string TIPO { get; set; }

        /// <summary>
        /// Uses the current culture's short date pattern, so the same date renders differently
        /// under different cultures.
        /// </summary>
        [NotMapped]
        public string FECHAINITEXTO { get { return FECHAINI.ToShortDateString(); } }
        [NotMapped]
        public string FECHAFINTEXTO { get { return FECHAFIN.ToShortDateString(); } }
        /// <summary>
        /// The "N" format adds group separators and, by default, two decimals: 1234567.5 becomes
        /// "1,234,567.50" under en-US.
        /// </summary>
        [NotMapped]
        public string VALORTEXTO { get { return VALOR.ToString("N"); } }
        /// <summary>
        /// A null BASICO is formatted as zero, so a missing value shows as a number and never as
        /// blank.
        /// </summary>
        [NotMapped]
        public string BASICOTEXTO { get { return BASICO.GetValueOrDefault().ToString("N"); } }

    }
}
