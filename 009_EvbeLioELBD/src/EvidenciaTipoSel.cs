/*
 * Configures the LsSel base for table EvidenciaTipo_TED with columns CODEVIDENCIATIPO and
 * EVIDENCIATIPO, and passes through the AgregarItemTodo flag.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.EL.BD
{
    public class EvidenciaTipoSel : LsSel
    {

        public EvidenciaTipoSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "EvidenciaTipo_TED", "CODEVIDENCIATIPO", "EVIDENCIATIPO", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
