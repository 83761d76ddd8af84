using EVROLIN.HG.BD;

namespace EvbeLio.BS.BD
{

	///<summary>
	/// Clase para la lista de selección de SubPrograma_TBS
	/// </summary>
	public class SubProgramaLsSel : EVROLIN.HG.BD.LsSel
	{


		///<summary>
		///constructor de la lista de selección
		///</summary>
		///<param name="MotorBD">Motor</param>
		///<param name="AgregarItemTodo">Agregar item (todos)</param>
		public SubProgramaLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "SubPrograma_TBS", "CodSubPrograma", "SubPrograma", false)
		{
			// The caller decides whether the SubPrograma_TBS list, keyed by CodSubPrograma, offers
			// the extra all item.
			base.AgregarItemTodo = AgregarItemTodo;

		}
	}
}
