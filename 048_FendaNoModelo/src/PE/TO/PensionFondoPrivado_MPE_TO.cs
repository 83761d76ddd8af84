/*
 * Holds one CODPENSIONFONDOPRIVADO period for a CODPRESTACION and CODFONDOPRIVADO: required
 * FECHAINI, FECHAFIN and DIAS, optional SEMANAS, SALARIO and DIASDIVIDIDOS.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class PensionFondoPrivado_MPE_TO
    {
        public decimal CODPENSIONFONDOPRIVADO { get; set; }
        public decimal CODPRESTACION { get; set; }
        public decimal CODFONDOPRIVADO { get; set; }
        public DateTime FECHAINI { get; set; } 
        public DateTime FECHAFIN { get; set; } 
        /// <summary>
        /// Stored as given; nothing here derives it from FECHAINI and FECHAFIN.
        /// </summary>
        public decimal DIAS { get; set; } 
        public decimal? SEMANAS { get; set; }
        public decimal? SALARIO { get; set; }
        public decimal? DIASDIVIDIDOS { get; set; }
    }
}
