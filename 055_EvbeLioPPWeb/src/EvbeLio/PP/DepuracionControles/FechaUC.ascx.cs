/*
 * Provides a user control holding an "actual" date and a "reported" date, shown in text boxes in
 * the current culture's short date format. Its properties exchange dates as "yyyyMMdd" strings.
 * Configurar stores the layout in chkMostrarActual and shows one of two panels, and the reported
 * members branch on that choice. Getters convert the typed text to "yyyyMMdd" through GetFecha,
 * and setters convert back through SetFecha. An invalid typed date becomes an empty value, with
 * its message left in txtResultado for Resultado.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.Comun;
using System.Globalization;

namespace EvbeLio.PP.DepuracionControles
{
    public class FechaUC : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.TextBox txtResultado;
        protected System.Web.UI.WebControls.CheckBox chkMostrarActual;
        protected System.Web.UI.WebControls.Panel pnlActualReportado;
        protected System.Web.UI.WebControls.Label lblActual;
        protected System.Web.UI.WebControls.TextBox txtActual;
        protected System.Web.UI.WebControls.Label lblReportadoAR;
        protected System.Web.UI.WebControls.TextBox txtReportadoAR;
        protected System.Web.UI.WebControls.Panel pnlReportado;
        protected System.Web.UI.WebControls.Label lblReportadoR;
        protected System.Web.UI.WebControls.TextBox txtReportadoR;

        #region Propiedades
        public String Label //Valor inicial del campo que se esta validando
        {
            set
            {
                lblActual.Text = value + " Actual";
                if (chkMostrarActual.Checked)
                    lblReportadoAR.Text = value + " Reportado";
                else lblReportadoR.Text = value + " Reportado";
            }
        }

        public new String LabelCssClass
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
        /// The getter returns "" both for an empty box and for an invalid date, so callers tell the
        /// two apart through Resultado.
        /// </summary>
        public string TextReportado //Valor reportado al validar los campos
        {
            get
            {
                if (chkMostrarActual.Checked) return GetFecha(txtReportadoAR.Text.Trim()); else return  GetFecha(txtReportadoR.Text.Trim());
            }
            set
            {
                if (chkMostrarActual.Checked) txtReportadoAR.Text = SetFecha(value); else txtReportadoR.Text = SetFecha(value);
            }        
        }

        public string TextActual //Valor actual de los campos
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

        public string Resultado //Resultado a la validacion
        {
            get
            {
                return txtResultado.Text;
            }
        }
        #endregion

        #region Ciclo de Vida
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Stores the current culture's short date pattern, and that pattern joined with the short
        /// time pattern, in the session on every Init.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            /*Formato fechas*/
            Session["Formato"] = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            Session["FormatoFechaHora"] = Session["Formato"] + " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;

            base.OnInit(e);
        }

        #endregion

        #region Métodos
        public void Configurar(Boolean mostrarActual)
        {
            chkMostrarActual.Checked = mostrarActual;
            pnlActualReportado.Visible = mostrarActual;
            pnlReportado.Visible = !mostrarActual;
        }

        /// <summary>
        /// Validates the text with Validar.EsFecha, parses it with Fecha.ParseFecha and formats it
        /// as "yyyyMMdd". An invalid date throws an ApplicationException that is caught here, so
        /// the message goes to txtResultado and "" is returned.
        /// </summary>
        private string GetFecha(string valor)
        {
            try
            {
                if (!String.IsNullOrEmpty(valor))
                {
                    if (Validar.EsFecha(valor))       
                    {
                        DateTime value = Fecha.ParseFecha(valor);
                        return value.ToString("yyyyMMdd");
                    }
                    else throw new ApplicationException("Fecha Invalida");
                }

                else return string.Empty;
                
            }
            catch (Exception e)
            {
                txtResultado.Text = e.Message;
                return string.Empty;
            }

        }

        /// <summary>
        /// ParseExact with a null provider uses the current culture and throws FormatException for
        /// anything not exactly eight "yyyyMMdd" digits. That exception is not caught here. The
        /// result uses the same short date pattern that OnInit stores in the session.
        /// </summary>
        private string SetFecha(string valor)
        {
            if (!String.IsNullOrEmpty(valor))
                return DateTime.ParseExact(valor, "yyyyMMdd", null).ToShortDateString();
            else return string.Empty;
        }
        #endregion

  
    }
}
