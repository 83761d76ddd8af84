/*
 * Builds the same kind of LsSel list for VerificacionValor_TPP from CodVerificacionValor and
 * VerificacionValor, with AgregarItemTodo set by the caller.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    public class VerificacionValorLsSel : LsSel
    {
        #region Contructor
        public VerificacionValorLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "VerificacionValor_TPP", "CodVerificacionValor", "VerificacionValor", false)
	    {
		    this.AgregarItemTodo = AgregarItemTodo;
	    }
        #endregion   
    }
}
