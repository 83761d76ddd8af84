namespace EvbeLio.SO.BD
{
	using EVROLIN.HG.BD;
	
	///<summary>
	///Clase que se utiliza para llenar los controles de lista de seleccion en la funcionalidad GrupoRiesgo.
	///</summary>
	public class GrupoRiesgoLsSel : LsSel
	{
		public GrupoRiesgoLsSel(Motor MotorBD, bool AgregarItemTodo) : 
				base(MotorBD, "GrupoRiesgo_TSS", "CodGrupoRiesgo", "GrupoRiesgo", false)
		{
			// The caller's AgregarItemTodo flag is stored on the base after its constructor has
			// run.
			base.AgregarItemTodo = AgregarItemTodo;
		}
	}
}
