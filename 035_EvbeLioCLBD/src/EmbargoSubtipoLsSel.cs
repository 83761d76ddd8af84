/*
 * Builds a selection list of embargo subtypes from EMBARGOSUBTIPO_TCL, keeping only those linked
 * in EMBARGOTIPOSUBTIPO_TCL to the given embargo type.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.CL.BD
{
    public class EmbargoSubtipoLsSel : LsSel
    {
        #region Constructores
        public EmbargoSubtipoLsSel(Motor MotorBD, bool AgregarItemTodo, string codEmbargoTipo)
            : base(MotorBD, "EMBARGOSUBTIPO_TCL E", "E.CODEMBARGOSUBTIPO", "E.EMBARGOSUBTIPO", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
            // A non-numeric type code becomes "0", so only digits are ever spliced into the
            // condition text, and the list then shows the subtypes linked to type 0.
            if (!Validar.EsNumero(codEmbargoTipo))
                codEmbargoTipo = "0";
            base.Condicion = "EXISTS (SELECT * FROM EMBARGOTIPOSUBTIPO_TCL E2 WHERE E2.CODEMBARGOTIPO = " + codEmbargoTipo + " AND E2.CODEMBARGOSUBTIPO = E.CODEMBARGOSUBTIPO)";
        }
        #endregion
    }
}
