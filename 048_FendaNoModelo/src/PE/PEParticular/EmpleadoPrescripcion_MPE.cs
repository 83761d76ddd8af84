/*
 * Pairs an employee link at an entity with a cut-off date and a prescription date. All fields are
 * non-nullable, so unset dates read DateTime.MinValue.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.PEParticular
{
    public class EmpleadoPrescripcion_MPE
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal CODENTIDAD { get; set; }
        public System.DateTime FECHACORTE { get; set; }
        public System.DateTime FECHAPRESCRIPCION { get; set; }


    }
}
