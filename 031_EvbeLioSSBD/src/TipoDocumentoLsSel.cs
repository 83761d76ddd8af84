/*
 * Binds a selection list to TipoDocumento_TPP, using CodTipoDocumento as key and TipoDocumento as
 * text, optionally with an all-items entry.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SS.BD

{
	/// <summary>
	/// Descripción breve de TipoDocumentoLsSel.
	/// </summary>
    public class TipoDocumentoLsSel : EVROLIN.HG.BD.LsSel
    {
        public TipoDocumentoLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "TipoDocumento_TPP", "CodTipoDocumento", "TipoDocumento", false)
		{
            this.AgregarItemTodo = AgregarItemTodo;
		}
	}

}
