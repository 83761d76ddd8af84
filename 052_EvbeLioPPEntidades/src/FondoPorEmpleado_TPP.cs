/*
 * Records an employee's membership in a fund of a given type, with affiliation and effective
 * dates, an optional disaffiliation date and a NOVEDADTIPO code.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class FondoPorEmpleado_TPP
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal CODFONDO { get; set; }
        public decimal CODFONDOTIPO { get; set; }
        public DateTime FECHAAFILIACION { get; set; }
        public DateTime? FECHADESAFILIACION { get; set; }
        public DateTime FECHAEFECTIVA { get; set; }
        public decimal NOVEDADTIPO { get; set; }
    }
}
