/*
 * Sets up an LsSel list over TIPOFONDOINVERSION_TCL, with CODTIPOFONDOINVERSION and
 * TIPOFONDOINVERSION, and loads it during construction.
 */
namespace EvbeLio.CL.BD
{
    using EVROLIN.HG.BD;

    public class TipoFondoInversionLsSel : LsSel
    {
        public TipoFondoInversionLsSel(Motor motor, bool agregarItemSeleccionar = false, bool agregarItemTodo = false, bool agregarItemNinguno = false)
            : base(motor, "TIPOFONDOINVERSION_TCL",
                    "CODTIPOFONDOINVERSION",
                    "TIPOFONDOINVERSION", false)
        {
            this.AgregarSeleccionar = agregarItemSeleccionar;
            this.AgregarItemTodo = agregarItemTodo;
            this.AgregarItemNinguno = agregarItemNinguno;
            this.CargarDatos();
        }
    }
}
