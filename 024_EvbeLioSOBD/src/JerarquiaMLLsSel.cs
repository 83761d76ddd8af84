/*
 * Binds LsSel to JERARQUIAML_TSS over CODJERARQUIA and JERARQUIA, taking AgregarItemTodo from the
 * caller.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class JerarquiaMLLsSel: LsSel
    {
        public JerarquiaMLLsSel(Motor motor, bool agregarItemTodo) : base(motor, "JERARQUIAML_TSS ", "CODJERARQUIA", "JERARQUIA", false)
        {
            AgregarItemTodo = agregarItemTodo;
        }
    }
}
