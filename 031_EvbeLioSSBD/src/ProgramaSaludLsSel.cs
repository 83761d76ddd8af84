/*
 * Binds a selection list to ProgramaSalud_TSS, using CodProgramaSalud as key and ProgramaSalud as
 * text, optionally with an all-items entry.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SS.BD

{
	/// <summary>
	/// Descripción breve de ProgramaSaludLsSel.
	/// </summary>
    public class ProgramaSaludLsSel : EVROLIN.HG.BD.LsSel
    {
        public ProgramaSaludLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "ProgramaSalud_TSS", "CodProgramaSalud", "ProgramaSalud", false)
		{
            this.AgregarItemTodo = AgregarItemTodo;
		}
	}

}
