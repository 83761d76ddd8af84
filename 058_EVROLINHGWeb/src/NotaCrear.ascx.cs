/*
 * User control with an empty Page_Load inside its events region; it adds nothing to UserControl
 * and keeps no state.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EVROLIN.HG.Web
{
    public class NotaCrearUC : System.Web.UI.UserControl
    {

        #region METODOS Y-O FUNCIONES PARA CONTROLAR TODOS LOS  EVENTOS
        protected void Page_Load(object sender, EventArgs e)
        {

        }
        #endregion
    }
}
