/*
 * Sets up an LsSel over EsquemaGrupo_TCL with CodEsquemaGrupo, EsquemaGrupo and false, then stores
 * the caller's AgregarItemTodo choice.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    public class GrupoEsquemaLsSel : LsSel  
    {
        public GrupoEsquemaLsSel(Motor MotorBD, bool AgregarItemTodo) 
        :base(MotorBD, "EsquemaGrupo_TCL","CodEsquemaGrupo", "EsquemaGrupo", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;

            }
    }
}
