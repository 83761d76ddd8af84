using EVROLIN.HG.BD;

namespace EvbeLio.BS.BD
{

	///<summary>
	/// Clase para la lista de selección de Convenio_TBS
	/// </summary>
	public class ConvenioLsSel : EVROLIN.HG.BD.LsSel
	{


		///<summary>
		///constructor de la lista de selección
		///</summary>
		///<param name="MotorBD">Motor</param>
		///<param name="AgregarItemTodo">Agregar item (todos)</param>
		public ConvenioLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "Convenio_TBS", "CodConvenio", "Convenio", false)
		{
			// The caller decides whether the Convenio_TBS list, keyed by CodConvenio, offers the
			// extra all item.
			base.AgregarItemTodo = AgregarItemTodo;

		}
	}
}
