/*
 * Configures LsSel over AtributoTipo_TEO, either for all types or, when given a group code, for
 * the types used by that group's attributes.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.BD;

namespace EvbeLio.EO.BD
{
    public class TipoAcLsSel : LsSel
    {
        public TipoAcLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "AtributoTipo_TEO", "CodAtributoTipo", "AtributoTipo", false)
        {
			base.AgregarItemTodo = AgregarItemTodo;
		}

		public TipoAcLsSel(Motor MotorBD, bool AgregarItemTodo, string CodAtributoGrupo) :
			base(MotorBD, "AtributoTipo_TEO att, AtributoGrupo_TEO atg, Atributo_TEO atr", "att.CodAtributoTipo", "att.AtributoTipo", false)
		{
			base.AgregarItemTodo = AgregarItemTodo;
			// Quotes in the code are doubled and null becomes empty, so A'1 gives 'A''1', and the
			// GROUP BY leaves one row per type.
			base.Condicion = "atr.CodAtributoGrupo=atg.CodAtributoGrupo AND att.CodAtributoTipo=atr.CodAtributoTipo AND atg.CodAtributoGrupo='" + (CodAtributoGrupo ?? "").Replace("'", "''") + "' GROUP BY att.CodAtributoTipo, att.AtributoTipo";
		}
    }
}
