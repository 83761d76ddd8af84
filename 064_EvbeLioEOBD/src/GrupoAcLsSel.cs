/*
 * Configures the LsSel base over AtributoGrupo_TEO, keyed by CodAtributoGrupo with AtributoGrupo
 * as text, and forwards the AgregarItemTodo flag.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.BD;

namespace EvbeLio.EO.BD
{
    public class GrupoAcLsSel : LsSel
    {
        public GrupoAcLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "AtributoGrupo_TEO", "CodAtributoGrupo", "AtributoGrupo", false)
        {
			base.AgregarItemTodo = AgregarItemTodo;
		}
    }
}
