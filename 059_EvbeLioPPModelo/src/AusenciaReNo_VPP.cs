/*
 * Holds one absence record for an employee and a link number: sequence, type and subtype codes
 * with their text, a date range, the day counts and the administrative act fields.
 * FECHAFINOCURRENCIA is the only computed member.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Modelo
{
    public class AusenciaReNo_VPP
    {
        public decimal CODEMPLEADO { get; set; }

        public decimal NUMVINCULACION { get; set; }

        public decimal SECUENCIAAUSENCIA { get; set; }

        public decimal VINCULACIONDET { get; set; }

        public decimal CODAUSENCIATIPO { get; set; }

        public string AUSENCIATIPO { get; set; }

        public decimal CODAUSENCIASUBTIPO { get; set; }

        public string AUSENCIASUBTIPO { get; set; }

        public DateTime FECHAINICIO { get; set; }

        public DateTime FECHAFIN { get; set; }

        public DateTime FECHAOCURRENCIA { get; set; }

        public decimal DIASCALENDARIO { get; set; }

        public decimal DIASHABILES { get; set; }

        public decimal CODACTOADMINISTRATIVO { get; set; }

        public string ACTOADMINISTRATIVO { get; set; }

        public DateTime? FECHAACTOADMINISTRATIVO { get; set; }

        public string NUMEROACTOADMINISTRATIVO { get; set; }

        public decimal? NUMEROINCAPACIDAD { get; set; }

        /// <summary>
        /// [NotMapped] keeps this read-only value out of the table mapping. It adds DIASHABILES as
        /// whole calendar days to FECHAOCURRENCIA, so 3 days from the 10th gives the 13th. A
        /// fractional count also moves the time: 1.5 adds 36 hours.
        /// </summary>
        [NotMapped]
        public DateTime FECHAFINOCURRENCIA {
            get
            {
                return FECHAOCURRENCIA.AddDays((double)DIASHABILES);
            }
        }
    }
}
