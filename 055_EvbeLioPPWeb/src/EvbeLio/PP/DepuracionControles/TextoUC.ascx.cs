/*
 * Text-box version of the current-versus-reported pair: one box for the current value and two
 * alternative boxes for the reported value, one per layout. chkMostrarActual, set by Configurar,
 * decides which reported box and label the properties touch, so Configurar should run before those
 * properties are set.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace EvbeLio.PP.DepuracionControles
{
    public partial class TextoUC : System.Web.UI.UserControl
    {
    #region Propiedades

        /// <summary>
        /// Appends "Actual" and "Reportado" to the caption, but writes the reported caption only to
        /// the label of the active layout.
        /// </summary>
        public string Label
        {
            set
            {
                lblActual.Text = value + " Actual";
                if (chkMostrarActual.Checked)
                    lblReportadoAR.Text = value + " Reportado";
                else
                    lblReportadoR.Text = value + " Reportado";
            }
        }

        public string LabelCssClass
        {
            set
            {
                lblActual.CssClass = value;
                if (chkMostrarActual.Checked)
                    lblReportadoAR.CssClass = value;
                else
                    lblReportadoR.CssClass = value;
            }
        }

        /// <summary>
        /// Values are read trimmed but written as given, so leading or trailing spaces are lost on
        /// the next read.
        /// </summary>
        public string TextReportado
        {
            get
            {
                if (chkMostrarActual.Checked)
                    return txtReportadoAR.Text.Trim();
                else
                    return txtReportadoR.Text.Trim();
            }
            set
            {
                if (chkMostrarActual.Checked)
                    txtReportadoAR.Text = value;
                else
                    txtReportadoR.Text = value;
            }
        }

        public string TextActual
        {
            get
            {
                return txtActual.Text.Trim();
            }
            set
            {
                txtActual.Text = value;
            }
        }

    #endregion

    #region Eventos

        protected void Page_Load(object sender, EventArgs e)
        {
        }

    #endregion

        /// <summary>
        /// Stores the layout choice in the checkbox and shows exactly one of the two panels.
        /// </summary>
        public void Configurar(bool mostrarActual)
        {
            chkMostrarActual.Checked = mostrarActual;
            pnlActualReportado.Visible = mostrarActual;
            pnlReportado.Visible = !mostrarActual;
        }
    }
}
