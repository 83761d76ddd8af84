/*
 * Page for writing a text entry. On the client, the textbox blocks punctuation keystrokes, and
 * double-clicking an entry in the abbreviation list calls the page's insertbbcode function with
 * the textbox and that entry's value. Checking the confirmation box gives the Accept button an
 * OnClick script built from the request's "objeto" value and the uppercased text. OnInit builds
 * the Motor from the session certificate, which Page_Load and the clear link then use to fill the
 * list.
 */
namespace EvbeLio.EL
{
    using System;
    using System.Web;
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Web;
    using EvbeLio.PP.BD;
    using System.Web.UI.WebControls;

    public class IngresoDireccion : System.Web.UI.Page
    {
        protected ListBox lstAbreviaturas;
        protected LinkButton lkbLimpiar;
        protected TextBox txtDetalle;
        protected Button btnAceptar;
        protected CheckBox cbConfirmar;
        private Motor Motor;

        /// <summary>
        /// Handles the Load event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Page_Load(object sender, EventArgs e)
        {
            // In ASCII terms the blocked key codes are 33–47, 58–64 and 91–96, so space, digits
            // and letters pass while the punctuation in those ranges is cancelled; codes from 97
            // up are not filtered at all.
            this.txtDetalle.Attributes.Add("onKeypress", "if ((event.keyCode > 32 && event.keyCode < 48) || (event.keyCode > 57 && event.keyCode < 65) || (event.keyCode > 90 && event.keyCode < 97)) event.returnValue = false;");
            this.lstAbreviaturas.Attributes.Add("ondblclick", "insertbbcode(" + this.txtDetalle.ClientID + ",document.getElementById('" + this.lstAbreviaturas.ClientID + "').value);");
            // The list is bound only on the first request; on postbacks the control keeps its
            // items and the user's selection from its own state.
            if (!this.IsPostBack)
            {
                using (AbreviaturaDireccionLsSel l = new AbreviaturaDireccionLsSel(this.Motor, false))
                {
                    l.CargarDatos();
                    this.lstAbreviaturas.DataSource = l.DataSource;
                    this.lstAbreviaturas.DataTextField = l.DataTextField;
                    this.lstAbreviaturas.DataValueField = l.DataValueField;
                    this.lstAbreviaturas.DataBind();
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="E:Init"/> event.
        /// </summary>
        /// <param name="e">Objeto <see cref="EventArgs"/> que contiene los datos del evento.</param>
        protected override void OnInit(System.EventArgs e)
        {
            // Handlers are attached before base.OnInit, so the Load event raised later already
            // reaches Page_Load.
            this.InitializeComponent();
            base.OnInit(e);
            this.Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
        }

        /// <summary>
        /// Métodos requeridos para admitir el Diseñador. No se puede modificar 
        /// el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.cbConfirmar.CheckedChanged += new System.EventHandler(this.cbConfirmar_CheckedChanged);
            this.lkbLimpiar.Click += new System.EventHandler(this.lkbLimpiar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }

        private void lkbLimpiar_Click(object sender, System.EventArgs e)
        {
            txtDetalle.Text = "";
            using (AbreviaturaDireccionLsSel ls = new AbreviaturaDireccionLsSel(this.Motor, false))
            {
                ls.CargarDatos();
                lstAbreviaturas.DataSource = ls.DataSource;
                lstAbreviaturas.DataTextField = ls.DataTextField;
                lstAbreviaturas.DataValueField = ls.DataValueField;
                lstAbreviaturas.DataBind();
            }
        }

        private void cbConfirmar_CheckedChanged(object sender, System.EventArgs e)
        {
            // The script holds the text as it is when the box changes, so edits made afterwards
            // reach the button only after another CheckedChanged postback; both values are
            // JavaScript-encoded before going into the attribute.
            btnAceptar.Attributes.Add("OnClick", Scripts.AsignarValor(HttpUtility.JavaScriptStringEncode(this.Page.Request["objeto"].ToString()), HttpUtility.JavaScriptStringEncode(txtDetalle.Text.ToUpper())));
            // Unchecking disables the button again, although the OnClick attribute stays set.
            btnAceptar.Enabled = cbConfirmar.Checked;

        }
    }
}
