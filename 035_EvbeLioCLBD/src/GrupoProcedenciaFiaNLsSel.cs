/*
 * Builds a selection list of procedencia groups, restricted to the group codes read from a
 * configuration setting.
 */
using EVROLIN.HG.BD;
namespace EvbeLio.CL.BD
{
	public class GrupoProcedenciaFiaNLsSel: LsSel
	{
		public GrupoProcedenciaFiaNLsSel(Motor MotorBD, bool AgregarItemTodo): 
				base(MotorBD, "GrupoProcedencia_TCL gp", "gp.CodGrupoProcedencia", "gp.GrupoProcedencia", false)
		{			
			string lsGruposProcedenciaFIAN = MotorBD.LeerConfiguracion(134, "0");
			
			this.AgregarItemTodo = AgregarItemTodo;
			// The setting's text goes into the IN clause as is, so it must be a comma-separated
			// list of codes.
			Condicion = "gp.CodGrupoProcedencia in  (" + lsGruposProcedenciaFIAN + ")";
		}
	}
}
