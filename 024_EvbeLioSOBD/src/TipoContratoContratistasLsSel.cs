/*
 * Binds LsSel to TipoContratoContratista_TSS over CodTipoContratoContratista and
 * TipoContratoContratista, taking AgregarItemTodo from the caller.
 */
using EVROLIN.HG.BD;
namespace EvbeLio.SO.BD
{
    public class TipoContratoContratistasLsSel : LsSel
    {
        public TipoContratoContratistasLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "TipoContratoContratista_TSS", "CodTipoContratoContratista", "TipoContratoContratista", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
