/*
 * Pairs an employee code with an EMPLEADO text, the same two properties as TrasladoEmpleado_M.
 */
using EvbeLio.GE.Modelo;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Modelo
{
    public class TrasladoEmpleado_E
    {
        public decimal CODEMPLEADO { get; set; }

        public string EMPLEADO { get; set; }
    }
}
