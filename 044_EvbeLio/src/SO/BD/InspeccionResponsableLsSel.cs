/*
 * Fills a drop-down list with the employees linked to one inspection result, taking codes and
 * names from Empleado_VIPP joined to InspeccionResponsable_TSO.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    /// <summary> control de listas desplegables  </summary>
    public class InspeccionResponsableLsSel : LsSel
    {
        /// <summary> constructor de la clase</summary>
        public InspeccionResponsableLsSel(Motor motor, bool agregarItemTodo,
            decimal codResultadoInspeccion, string responsabilidad)
            : base(motor, "InspeccionResponsable_TSO ir, Empleado_VIPP e", "e.CodEmpleado", "e.Empleado", false)
        {
            AgregarItemTodo = agregarItemTodo;
            // Joins the two tables on codempleado and filters by result and responsibility. The
            // decimal is inserted as text, so 5 gives "ir.codresultadoinspeccion = 5", and the
            // responsibility is quoted through Motor.Sql.Cadena.
            Condicion = "e.codempleado = ir.codempleado AND " +
                        "ir.codresultadoinspeccion = " + codResultadoInspeccion.ToString() + " AND " +
                        "ir.responsabilidad = " + Motor.Sql.Cadena(responsabilidad);            
        }
    }
}
