/*
 * Holds a profession whose decimal key matches Empleado_TPP.CODPROFESION, with a name and an
 * optional group code.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class Profesion_TPP
    {
        [Key]
        public decimal CODPROFESION { get; set; }
        public String PROFESION { get; set; }
        public decimal? CODGRUPOPROFESION { get; set; }
    }
}
