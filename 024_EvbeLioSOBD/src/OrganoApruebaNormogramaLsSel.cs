/*
 * Binds LsSel to OrganoApruebaNormograma_TSS over CodOrganoNormograma and OrganoNormograma, taking
 * AgregarItemTodo from the caller.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class OrganoApruebaNormogramaLsSel : LsSel
    {
        public OrganoApruebaNormogramaLsSel(Motor motor, bool agregarItemTodo) : base(motor, "OrganoApruebaNormograma_TSS", "CodOrganoNormograma", "OrganoNormograma", false)
        {
            this.AgregarItemTodo = agregarItemTodo;
        }
    }
}
