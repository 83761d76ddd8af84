/*
 * Lists e.CodEmpleado and e.Empleado from Empleado_VIPP. Condicion joins them to
 * InspeccionResponsable_TSO for one codResultadoInspeccion and one responsabilidad passed through
 * motor.Sql.Cadena.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class InspeccionResponsableLsSel : LsSel
    {
        public InspeccionResponsableLsSel(Motor motor, bool agregarItemTodo, decimal codResultadoInspeccion, string responsabilidad) : base(motor, 
            "InspeccionResponsable_TSO ir, Empleado_VIPP e", "e.CodEmpleado", "e.Empleado", false)
        {
            this.AgregarItemTodo = agregarItemTodo;
            this.Condicion = "e.codempleado = ir.codempleado AND ir.codresultadoinspeccion = " + codResultadoInspeccion + " AND ir.responsabilidad = " + motor.Sql.Cadena(responsabilidad);
        }
    }
}
