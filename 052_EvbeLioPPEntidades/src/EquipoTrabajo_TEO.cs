/*
 * Links an employee to a parent employee within a work team, with a state, a description, a start
 * date, an optional end date and a CONFIRMADO flag.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class EquipoTrabajo_TEO
    {
        public decimal CODEQUIPOTRABAJO { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal CODEMPLEADOPADRE { get; set; }
        public String ESTADO { get; set; }
        public String DESCRIPCION { get; set; }
        public DateTime FECHAINICIAL { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public String CONFIRMADO { get; set; }
    }
}
