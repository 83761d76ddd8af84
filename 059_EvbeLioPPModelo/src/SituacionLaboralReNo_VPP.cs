/*
 * Holds one employment-situation period for an employee and a link number. It has a situation code
 * and text, a start date with an optional end, and an administrative act with code, text, optional
 * date and number as text.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Modelo
{
    public class SituacionLaboralReNo_VPP
    {
        public decimal CODEMPLEADO { get; set; }

        public decimal NUMVINCULACION { get; set; }

        public decimal CODSITUACIONLABORAL { get; set; }

        public string SITUACIONLABORAL { get; set; }

        public DateTime FECHAINI { get; set; }

        public DateTime? FECHAFIN { get; set; }

        public decimal CODACTOADMINISTRATIVO { get; set; }

        public string ACTOADMINISTRATIVO { get; set; }

        public DateTime? FECHAACTOADMINISTRATIVO { get; set; }

        public string NUMEROACTOADMINISTRATIVO { get; set; }
    }
}
