/*
 * Sets up an LsSel list over TERCEROMODALIDAD_TCL, with CODTERCEROMODALIDAD and TERCEROMODALIDAD,
 * and loads it during construction.
 */
namespace EvbeLio.CL.BD
{
    using EVROLIN.HG.BD;

    public class TerceroModalidadLsSel : LsSel
    {
        public TerceroModalidadLsSel(Motor motor, bool agregarItemSeleccionar = false, bool agregarItemTodo = false, bool agregarItemNinguno = false)
            : base(motor, "TERCEROMODALIDAD_TCL",
                    "CODTERCEROMODALIDAD",
                    "TERCEROMODALIDAD", false)
        {
            this.AgregarSeleccionar = agregarItemSeleccionar;
            this.AgregarItemTodo = agregarItemTodo;
            this.AgregarItemNinguno = agregarItemNinguno;
            // Runs after the three flags are set, so loading sees them; each flag defaults to
            // false.
            this.CargarDatos();
        }
    }
}
