/*
 * Configures the LsSel base over EVALUACIONTIPOGRUPO_VEO, keyed by CodAtributoTipo with
 * AtributoTipo as the text column, and sets AgregarItemTodo from the caller.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.BD;

namespace EvbeLio.EO.BD
{
    public class TipoLsSel : LsSel
    {
        public TipoLsSel(Motor MotorBD, bool AgregarItemTodo, string Codigo) : base(MotorBD, "EVALUACIONTIPOGRUPO_VEO", "CodAtributoTipo", "AtributoTipo", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
