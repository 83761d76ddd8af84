/*
 * Shows a yes/no flag as checkboxes: an actual one plus a reported one on one of two panels chosen
 * by Configurar. Values are exchanged as "S" or "N". Configurar should run before Label,
 * LabelCssClass or CheckReportado are set, because those pick the AR or R control from the current
 * checkbox state.
 */
using System;
using System.Web.UI;

namespace EvbeLio.EL.DepuracionControles
{
    public partial class CheckUC : System.Web.UI.UserControl
    {
        public string CheckActual
        {
            get
            {
                return chkActual.Checked ? "S" : "N";
            }
            set
            {
                // Any string other than "S", including "s", clears the box; a null value throws,
                // since Equals is called on it.
                chkActual.Checked = value.Equals("S") ? true : false;
            }
        }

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

        public string CheckReportado
        {
            get
            {
                // Reads the reported checkbox of the panel Configurar made visible; the other one
                // is ignored.
                if (chkMostrarActual.Checked)
                    return chkReportadoAR.Checked ? "S" : "N";
                else
                    return chkReportadoR.Checked ? "S" : "N";

            }
            set
            {
                if (chkMostrarActual.Checked)
                    chkReportadoAR.Checked = value.Equals("S") ? true : false;
                else
                    chkReportadoR.Checked = value.Equals("S") ? true : false;
            }
        }

        // PAGE LOAD
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        public void Configurar(bool mostrarActual)
        {
            chkMostrarActual.Checked = mostrarActual;
            pnlActualReportado.Visible = mostrarActual;
            pnlReportado.Visible = !mostrarActual;
        }
    }
}
