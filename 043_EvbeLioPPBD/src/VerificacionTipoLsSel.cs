/*
 * Provides a selection list over VerificacionTipo_TPP by passing CodVerificacionTipo and
 * VerificacionTipo to LsSel, with the caller setting AgregarItemTodo.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    public class VerificacionTipoLsSel : LsSel
    {
	    #region Constructor

        public VerificacionTipoLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "VerificacionTipo_TPP", "CodVerificacionTipo", "VerificacionTipo", false)
	    {
		    this.AgregarItemTodo = AgregarItemTodo;
	    }

	    #endregion
    }
}
