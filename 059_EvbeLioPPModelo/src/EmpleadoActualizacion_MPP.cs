/*
 * One audit entry for an employee change: the action, the value before and after, when it happened
 * and who made it, keyed by its own code and the employee code.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.Modelo
{
    public class EmpleadoActualizacion_MPP
    {
        public decimal CODEMPLEADOACTUALIZACION { get; set; }

        public decimal CODEMPLEADO { get; set; }

        public string ACCION { get; set; }

        public string VALORACTUAL { get; set; }

        public string VALORANTERIOR { get; set; }

        public DateTime FECHA { get; set; }

        public string USUARIO { get; set; }
    }
}
