/*
 * Holds an employee state whose decimal key matches Empleado_TPP.CODESTADOEMPLEADO, and its name.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class EstadoEmpleado_TPP
    {
        [Key]
        public decimal CODESTADOEMPLEADO { get; set; }
        public string ESTADOEMPLEADO { get; set; }
    }
}
