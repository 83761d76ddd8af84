namespace EvbeLio.PP.BD
{
	using EVROLIN.HG.BD;

	/// <summary>
	/// Selección para llenar la lista de seleccion de Cargo Tipo
	/// </summary>
	public class CargoTipoLsSel : LsSel
	{
		public CargoTipoLsSel(Motor MotorBD, bool AgregarItemTodo)
			: base(MotorBD, "CargoTipo_TPP", "CodCargoTipo", "CargoTipo", false)
		{
			// Assigned only after the base constructor has run; decides whether an "all" item is
			// added.
			this.AgregarItemTodo = AgregarItemTodo;
		}
	}
}
