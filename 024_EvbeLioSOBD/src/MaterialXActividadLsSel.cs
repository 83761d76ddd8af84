/*
 * Lists the materials of one activity. Condicion joins Material_TSO to MaterialXActividad_TSO on
 * codmaterial and keeps rows with the given codActividad.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class MaterialXActividadLsSel : LsSel
    {
        public MaterialXActividadLsSel(Motor motor, bool agregarItemTodo, decimal codActividad) : base(motor, "MaterialXActividad_TSO ma, Material_TSO m", 
            "m.CodMaterial", "m.Material", false)
        {
            this.AgregarItemTodo = agregarItemTodo;
            this.Condicion = "m.codmaterial = ma.codmaterial AND ma.codactividad = " + codActividad;
        }
    }
}
