/*
 * Binds LsSel to Material_TSO over CodMaterial and Material, taking AgregarItemTodo from the
 * caller.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class MaterialLsSel : LsSel
    {
        public MaterialLsSel(Motor motor, bool agregarItemTodo) : base(motor, "Material_TSO", "CodMaterial", "Material", false)
        {
            this.AgregarItemTodo = agregarItemTodo;
        }
    }
}
