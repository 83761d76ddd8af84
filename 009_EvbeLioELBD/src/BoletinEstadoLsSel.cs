using EVROLIN.HG.BD; 



namespace EvbeLio.EL.BD
{
	/// <summary>
	/// @File: \EL\BD\EL.BD\BoletinEstadoLsSel.cs
	/// @Descripción: Implementación de las operaciones primordiales sobre multiples
	/// registros de la tabla BoletinEstado_TEO
	/// </summary>
	public class BoletinEstadoLsSel:LsSel
	{
		/// <summary>
		/// Lists BoletinEstado_TEO keyed by CodBoletinEstado, with BoletinEstado as the shown text.
		/// </summary>
		public BoletinEstadoLsSel(Motor MotorBD):base(MotorBD,"BoletinEstado_TEO","CodBoletinEstado","BoletinEstado",false)
		{
			AgregarItemTodo = AgregarItemTodo;
		}
	}
}
