/*
 * Sets up an LsSel over GrupoProcedencia_TCL with CodGrupoProcedencia, GrupoProcedencia and false,
 * then stores the caller's AgregarItemTodo choice.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.CL.BD
{
    public class GrupoProcedenciaLsSel : LsSel  
    {
        public GrupoProcedenciaLsSel(Motor MotorBD, bool AgregarItemTodo) 
        :base(MotorBD, "GrupoProcedencia_TCL","CodGrupoProcedencia", "GrupoProcedencia", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
