/*
 * Lists tasks assigned to one activity in one zone, joining TareaXActividad_TSO and
 * AsignarTareaXActividad_TSO on codtarea.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class TareaXActividadAsignadaLsSel : LsSel
    {
        /// <summary>
        /// The label is joined with motor.Sql.Concat from "(", esrutinaria, "R) " and Tarea, so
        /// esrutinaria S and Tarea Poda read "(SR) Poda".
        /// </summary>
        public TareaXActividadAsignadaLsSel(Motor motor, bool agregarItemTodo, string codZona, decimal codActividad) : base(motor, 
            "TareaXActividad_TSO ta, AsignarTareaXActividad_TSO ata", "ta.CodTarea", "'('" + motor.Sql.Concat() + "ata.esrutinaria" + motor.Sql.Concat() + "'R) '" +  motor.Sql.Concat() + "ta.Tarea", false)
        {
            this.AgregarItemTodo = agregarItemTodo;
            this.Condicion = "ata.codtarea = ta.codtarea AND ata.codactividad = " + codActividad + " AND ata.codzona = " + motor.Sql.Cadena(codZona);
        }
    }
}
