/*
 * Edits a date as text: an actual one plus a reported one on one of two panels chosen by
 * Configurar. Callers exchange values as yyyyMMdd strings. Getters parse the typed text into
 * yyyyMMdd, while setters turn yyyyMMdd into the current culture's short date. An invalid typed
 * date is returned as an empty string, and its message is left in Resultado.
 */
using System;
using System.Web.UI;
using EVROLIN.HG.Comun;
using System.Globalization;

namespace EvbeLio.EL.DepuracionControles
{
    public partial class FechaUC : System.Web.UI.UserControl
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
                if (chkMostrarActual.Checked)
                    return GetFecha(txtReportadoAR.Text.Trim());
                else
                    return GetFecha(txtReportadoR.Text.Trim());
            }
            set
            {
                if (chkMostrarActual.Checked)
                    txtReportadoAR.Text = SetFecha(value);
                else
                    txtReportadoR.Text = SetFecha(value);
            }
        }

        public string TextActual
        {
            get
            {
                return GetFecha(txtActual.Text.Trim());
            }
            set
            {
                txtActual.Text = SetFecha(value);
            }
        }

        public string Resultado
        {
            get
            {
                return txtResultado.Text;
            }
        }

        // PAGE LOAD
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        // ON INIT
        protected override void OnInit(EventArgs e)
        {
            // Stores the current culture's date pattern, and a date plus time pattern, in session;
            // with "dd/MM/yyyy" and "HH:mm" the second is "dd/MM/yyyy HH:mm".
            Session["Formato"] = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            Session["FormatoFechaHora"] = Session["Formato"] + " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
            base.OnInit(e);
        }

        // CONFIGURAR
        public void Configurar(bool mostrarActual)
        {
            chkMostrarActual.Checked = mostrarActual;
            pnlActualReportado.Visible = mostrarActual;
            pnlReportado.Visible = !mostrarActual;
        }

        // METODOS AUXILIARES
        private string GetFecha(string valor)
        {
            try
            {
                // Cleared on every read so Resultado reflects only the latest parse.
                txtResultado.Text = string.Empty;
                if (!string.IsNullOrEmpty(valor))
                {
                    if (Validar.EsFecha(valor))
                    {
                        DateTime fecha = Fecha.ParseFecha(valor);
                        // A text parsed as 5 March 2024 comes back as "20240305".
                        return fecha.ToString("yyyyMMdd");
                    }
                    else
                        throw new ApplicationException("Fecha Invalida");
                }

                // Blank input gives an empty string with no error, so blank and invalid both
                // return empty and only Resultado tells them apart.
                return string.Empty;
            }
            catch (Exception ex)
            {
                txtResultado.Text = ex.Message;
                return string.Empty;
            }
        }

        private string SetFecha(string valor)
        {
            // ParseExact accepts only the eight-digit form such as "20240305" and throws
            // FormatException on anything else; nothing here catches it, so it reaches the code
            // that set the property. With a null provider the current culture is used, and
            // ToShortDateString formats in that culture too.
            if (!string.IsNullOrEmpty(valor))
                return (System.DateTime.ParseExact(valor, "yyyyMMdd", null)).ToShortDateString();
            else
                return string.Empty;
        }
    }
}
