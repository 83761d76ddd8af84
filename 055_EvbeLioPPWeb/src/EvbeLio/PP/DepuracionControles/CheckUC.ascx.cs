/*
 * Provides a user control holding an "actual" checkbox and a "reported" checkbox, both exposed as
 * the strings "S" and "N". Configurar stores the layout in chkMostrarActual and shows one of two
 * panels. Label, LabelCssClass and CheckReportado then work on the AR or the R checkbox according
 * to that stored choice.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace EvbeLio.PP.DepuracionControles
{
    public class CheckUC : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.CheckBox chkMostrarActual;
        protected System.Web.UI.WebControls.Panel pnlActualReportado;
        protected System.Web.UI.WebControls.CheckBox chkActual;
        protected System.Web.UI.WebControls.CheckBox chkReportadoAR;
        protected System.Web.UI.WebControls.Panel pnlReportado;
        protected System.Web.UI.WebControls.CheckBox chkReportadoR;

        #region Propiedades

        /// <summary>
        /// Only the exact string "S" checks the box. Any other value, including lowercase "s",
        /// unchecks it, and null throws when Equals is called on it.
        /// </summary>
        public string CheckActual //Valor actual del campo
        {
            get
            {
                return chkActual.Checked ? "S" : "N";
            }
            set
            {
                chkActual.Checked = value.Equals("S") ? true : false;
            }
        }

        public String Label //Valor Etiqueta del campo que se esta validando
        {
            set
            {
                chkActual.Text = value + " Actual";
                if (chkMostrarActual.Checked)
                    chkReportadoAR.Text = value + " Reportado";
                else chkReportadoR.Text = value  + " Reportado";
            }
        }
        
        public new String LabelCssClass
        {
            set
            {
                chkActual.CssClass = value;
                if (chkMostrarActual.Checked)
                    chkReportadoAR.CssClass = value;
                else chkReportadoR.CssClass = value;
            }
        }

        /// <summary>
        /// Reads and writes whichever reported checkbox matches chkMostrarActual, and follows the
        /// same "S"/"N" rule as CheckActual.
        /// </summary>
        public string CheckReportado //Valor reportado al validar los campos
        {
            get
            {
                if (chkMostrarActual.Checked) return chkReportadoAR.Checked ? "S" : "N"; else return chkReportadoR.Checked ? "S" : "N";
            }
            set
            {
                if (chkMostrarActual.Checked)
                    chkReportadoAR.Checked = value.Equals("S") ? true : false;
                else chkReportadoR.Checked = value.Equals("S") ? true : false;
            }
        }
        #endregion

        #region Ciclo de Vida
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        #endregion

        #region Métodos    
        /// <summary>
        /// Sets the checkbox the properties branch on, so it should run before Label, LabelCssClass
        /// or CheckReportado is used.
        /// </summary>
        public void Configurar(Boolean mostrarActual)
        {
            chkMostrarActual.Checked = mostrarActual;
            pnlActualReportado.Visible = mostrarActual;
            pnlReportado.Visible = !mostrarActual;
        }
        #endregion
    }
}
