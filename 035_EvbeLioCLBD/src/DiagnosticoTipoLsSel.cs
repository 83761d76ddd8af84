//------------------------------------------------------------------
//Gesti√≥n Humana
//Lista de selecci√≥n
//------------------------------------------------------------------
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Selection list over DiagnosticoTipo_TCL, keyed by CodDiagnosticoTipo and showing
    /// DiagnosticoTipo, with the caller choosing whether the base class adds its all-items entry.
    /// </summary>
    public class DiagnosticoTipoLsSel : LsSel
    {
        public DiagnosticoTipoLsSel(Motor MotorBD, bool AgregarItemTodo) :
            base(MotorBD, "DiagnosticoTipo_TCL", "CodDiagnosticoTipo", "DiagnosticoTipo", false) =>

                base.AgregarItemTodo = AgregarItemTodo;
    }
}
