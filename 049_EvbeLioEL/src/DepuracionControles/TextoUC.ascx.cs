/*
 * Edits a plain text value: an actual one plus a reported one on one of two panels chosen by
 * Configurar, with no validation or lookup. Getters trim the typed text, while setters store the
 * value as given. Configurar should run before Label, LabelCssClass or TextReportado are set,
 * because they pick the AR or R control from the current checkbox state; the hidden panel's
 * controls are left untouched.
 */
using System;
using System.Web.UI;

namespace EvbeLio.EL.DepuracionControles
{
    public partial class TextoUC : System.Web.UI.UserControl
    {
        public string Label
        {
            set
            {
                this.lblActual.Text = value + " Actual";
                if (chkMostrarActual.Checked)
                    this.lblReportadoAR.Text = value + " Reportado";
                else
                    this.lblReportadoR.Text = value + " Reportado";
            }
        }

        public string LabelCssClass
        {
            set
            {
                this.lblActual.CssClass = value;
                if (chkMostrarActual.Checked)
                    this.lblReportadoAR.CssClass = value;
                else
                    this.lblReportadoR.CssClass = value;
            }
        }

        public string TextReportado
        {
            get
            {
                // Reads the reported box of the visible panel; the other box is ignored even when
                // it has text.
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

        // PAGE LOAD
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        // CONFIGURAR
        public void Configurar(bool mostrarActual)
        {
            chkMostrarActual.Checked = mostrarActual;
            pnlActualReportado.Visible = mostrarActual;
            pnlReportado.Visible = !mostrarActual;
        }
    }
}
