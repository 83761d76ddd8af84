namespace EvbeLio.PP.BD
{
	using EVROLIN.HG.BD;

	/// <summary>
	/// Selección para llenar la lista de seleccion de Planta Viabilizada Tipo
	/// </summary>
	public class PlantaViabilizadaTipoLsSel : LsSel
	{
		public PlantaViabilizadaTipoLsSel(Motor MotorBD, bool AgregarItemTodo)
			: base(MotorBD, "PlantaViabilizadaTipo_TH", "CodPlantaViabilizadaTipo", "PlantaViabilizadaTipo", false)
		{
			// Set after base construction, so the base constructor sees the default; controls the
			// "all" option.
			this.AgregarItemTodo = AgregarItemTodo;
		}
	}
}
