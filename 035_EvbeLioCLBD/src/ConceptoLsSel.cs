/*
 * A selection list over Concepto_TCL keyed by CodConcepto, where the caller sets AgregarItemTodo.
 */
using EvbeLio.CL.Modelo;
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    public class ConceptoLsSel : LsSel
    {
        public ConceptoLsSel(Motor MotorBD,bool AgregarItemTodo):base(MotorBD,"Concepto_TCL","CodConcepto","Concepto",false)
        {
		        base.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
