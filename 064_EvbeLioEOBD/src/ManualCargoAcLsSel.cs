/*
 * Defines three LsSel subclasses, and each passes a table name, a key column and a text column to
 * the base. ManualCargoAcLsSel limits rows with an Estado condition, and ManualCargoTLsSel sets no
 * condition on MANUALCARGO_VEO. CargoEmpresaNivel sets an order plus a name lookup for
 * CargoEmpresa_TEO.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.BD;
using EvbeLio.PP.BD;


namespace EvbeLio.EO.BD
{
	public class ManualCargoAcLsSel : LsSel
	{
		public ManualCargoAcLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "ManualCargo_TEO", "CodManualCargo", "ManualCargo", false)
		{
            base.AgregarItemTodo = AgregarItemTodo;
			// Only rows whose Estado is 'A' or 'F' are kept, so other states never appear.
			base.Condicion = "Estado='A' or Estado='F'";
		}
	}
    public class ManualCargoTLsSel : LsSel
    {
        public ManualCargoTLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "MANUALCARGO_VEO", "CodManualCargo", "ManualCargo", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
    public class CargoEmpresaNivel : LsSel
    {
        public CargoEmpresaNivel(Motor MotorBD, bool AgregarItemNinguno) : base(MotorBD, "cargoempresanivel_teo", "Nivel", "NIVELDESCRIPCION", false)
        {
            base.AgregarItemNinguno = AgregarItemNinguno;
            base.ColsOrden = "1";
        }

        /// <summary>
        /// El nombre del cargo de CargoEmpresa_TEO (EvaluacionModeloAtributoUC); vacio si no existe.
        /// </summary>
        public string ValidaCargoEmpresa(string CodCargoEmpresa)
        {
            // Opens its own connection and command, both disposed by the using blocks, and binds
            // the code as a parameter.
            using (System.Data.IDbConnection cn = Motor.CrearConnection())
            using (System.Data.IDbCommand dc = Motor.CrearCommand(cn))
            {
                dc.CommandText = "Select CargoEmpresa from CargoEmpresa_TEO where CodCargoEmpresa=" + Motor.CrearParam(dc, "CodCargoEmpresa", CodCargoEmpresa);
                return Motor.LeerEscalar(dc, "").ToString();
            }
        }
    }
}
