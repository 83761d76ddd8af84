/*
 * Provides a user control for checking a code field, with an optional "actual" code next to the
 * "reported" code and a description looked up for each. Configurar stores the layout choice in
 * chkMostrarActual and shows one of two panels: the AR controls pair actual with reported, and the
 * R controls show reported only. Every property and handler branches on that checkbox to reach the
 * visible set. The host sets Tabla, ColumnaID and ColumnaDescripcion, which drive both the client
 * lookup button and the server query in CargarDescripcion. Lookup failures never throw out of the
 * control and are reported as text through Resultado.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.PP.Proceso;

namespace EvbeLio.PP.DepuracionControles
{
    /// <summary> BotonUC </summary>
    public class BotonUC : System.Web.UI.UserControl
    {
        #region Atributos

        //Constructor de la conexión a la base de datos
        private Motor _motor;

        protected System.Web.UI.WebControls.TextBox txtResultado;
        protected System.Web.UI.WebControls.CheckBox chkMostrarActual;
        protected System.Web.UI.WebControls.Panel pnlActualReportado;
        protected System.Web.UI.WebControls.Label lblActual;
        protected System.Web.UI.WebControls.TextBox txtCodActual;
        protected System.Web.UI.WebControls.Label lblReportadoAR;
        protected System.Web.UI.WebControls.TextBox txtCodReportadoAR;
        protected System.Web.UI.WebControls.Button btnReportadoAR;
        protected System.Web.UI.WebControls.TextBox txtDesActual;
        protected System.Web.UI.WebControls.TextBox txtDesReportadoAR;
        protected System.Web.UI.WebControls.Panel pnlReportado;
        protected System.Web.UI.WebControls.Label lblReportadoR;
        protected System.Web.UI.WebControls.TextBox txtCodReportadoR;
        protected System.Web.UI.WebControls.Button btnReportadoR;
        protected System.Web.UI.WebControls.TextBox txtDesReportadoR;

        #endregion

        #region Propiedades

        /// <summary>
        /// Writes to whichever reported label matches the checkbox's state at that moment, so
        /// Configurar should be called before this is set.
        /// </summary>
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
        /// Setting the value immediately looks up its description, which can leave an error in
        /// Resultado.
        /// </summary>
        public string TextReportado //Valor reportado al validar los campos
        {
            get
            {
                if (chkMostrarActual.Checked) return txtCodReportadoAR.Text.Trim(); else return txtCodReportadoR.Text.Trim();
            }
            set
            {
                if (chkMostrarActual.Checked)
                {
                    txtCodReportadoAR.Text = value;
                    CargarDescripcion(txtCodReportadoAR, txtDesReportadoAR, lblReportadoAR);
                }
                else
                {
                    txtCodReportadoR.Text = value;
                    CargarDescripcion(txtCodReportadoR, txtDesReportadoR, lblReportadoR);
                }

            }
        }

        /// <summary>
        /// Passes esReportado false, so an actual code with no description only leaves the
        /// description empty and records no error.
        /// </summary>
        public string TextActual //Valor actual de los campos
        {
            get
            {
                return txtCodActual.Text.Trim();
            }
            set
            {
                txtCodActual.Text = value;
                CargarDescripcion(txtCodActual, txtDesActual, lblActual, false);
            }
        }

        public string Resultado //Resultado a la validacion
        {
            get
            {
                return txtResultado.Text;
            }
        }

        /// <summary>
        /// These are plain auto-properties that are not kept across postbacks, so the host must set
        /// them on each request before Page_Load builds the lookup script and before any
        /// description is loaded.
        /// </summary>
        public string Tabla { get; set; }
        public string ColumnaID { get; set; }
        public string ColumnaDescripcion { get; set; }
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            /*Scripts*/
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // Only the button of the visible layout gets the onclick lookup, and it writes into
            // that layout's code and description boxes.
            if (chkMostrarActual.Checked)
                btnReportadoAR.Attributes.Add("onclick", BuscarJs.BuscarIl(Tabla, ColumnaID, ColumnaDescripcion, string.Empty, txtCodReportadoAR.ClientID, txtDesReportadoAR.ClientID));
            else btnReportadoR.Attributes.Add("onclick", BuscarJs.BuscarIl(Tabla, ColumnaID, ColumnaDescripcion, string.Empty, txtCodReportadoR.ClientID, txtDesReportadoR.ClientID));
        }
        #region  Metodos

        /// <summary>
        /// Creates the Motor from the session certificate. CargarDescripcion rebuilds it if it is
        /// still null, for example when a property setter runs before Init.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            /*Constructor de la conexion a la base de datos del Proyecto*/
            _motor = new Motor((Certificado)this.Page.Session["Certificado"]);
            base.OnInit(e);
        }

        public void Configurar(Boolean mostrarActual)
        {
            chkMostrarActual.Checked = mostrarActual;
            pnlActualReportado.Visible = mostrarActual;
            pnlReportado.Visible = !mostrarActual;
        }

        protected void txtCodReportado_TextChanged(object sender, EventArgs e)
        {
            if (chkMostrarActual.Checked)
                CargarDescripcion(txtCodReportadoAR, txtDesReportadoAR, lblReportadoAR);
            else CargarDescripcion(txtCodReportadoR, txtDesReportadoR, lblReportadoR);
        }

        /// <summary>
        /// Clears the result and the description first, so an empty code leaves both empty. A
        /// matching code fills the description, and a failure leaves a message in txtResultado.
        /// </summary>
        protected void CargarDescripcion(TextBox codigo, TextBox descripcion, Label etiqueta, bool esReportado = true)
        {
            try
            {
                /*Variables*/
                object valor;

                /*Borrar texbox*/
                txtResultado.Text = string.Empty;
                descripcion.Text = string.Empty;

                if (!String.IsNullOrEmpty(codigo.Text.Trim()))
                {
                    if (_motor == null)
                        _motor = new Motor((Certificado)this.Page.Session["Certificado"]);

                    using (var conn = _motor.CrearConnection())
                    using (var cmd = _motor.CrearCommand(conn))
                    {
                        valor = codigo.Text.Trim();

                        // The decimal form is kept only when its text is as long as the input. For
                        // example, "45" becomes 45 and is kept, while "007" becomes 7, whose text
                        // is shorter, so the query uses the string "007".
                        if (Validar.EsNumero(codigo.Text.Trim()))
                        {
                            //si el valor es numérico, lo parsea a decimal removiendo los ceros a la izquierda
                            valor = Convert.ToDecimal(codigo.Text.Trim());

                            //si aun así no corresponde el numero, debe ser porque el usuario ingresó valores no validos y firebird devuelve # de 10 caracteres
                            //y se devuelve a su valor inicial para consultar en la base de datos
                            if (!(valor.ToString().Length == codigo.Text.Trim().Length))
                                valor = codigo.Text.Trim();
                        }
                        try
                        {
                            // The SQL text is built from the three host-set names, with the result
                            // of CrearParam appended as the value's placeholder. If the first
                            // query throws, the retry sets the parameter to the string form and
                            // uses NombreParam for the placeholder.
                            cmd.CommandText = "SELECT " + ColumnaDescripcion + " FROM " + Tabla + " WHERE " + ColumnaID + " = " + _motor.CrearParam(cmd, "codigo", valor);
                            descripcion.Text = _motor.LeerEscalar(cmd, string.Empty).ToString();
                        }
                        catch
                        {
                            _motor.ValorParam(cmd, "codigo", valor.ToString());
                            cmd.CommandText = "SELECT " + ColumnaDescripcion + " FROM " + Tabla + " WHERE " + ColumnaID + " = " + _motor.NombreParam("codigo");
                            descripcion.Text = _motor.LeerEscalar(cmd, string.Empty).ToString();
                        }

                       
                        // The single & evaluates both sides. A missing description is an error
                        // only for reported fields, and the exception goes to the catch below.
                        if (String.IsNullOrEmpty(descripcion.Text) & esReportado)
                            throw new ApplicationException("Error campo " + etiqueta.Text + ": No se encuentra ninguna elemento asociado al código " + codigo.Text + ".");
                    }
                }
            }
            catch (Exception e)
            {
                // Every exception ends here as a message, so callers detect failure by a non-empty
                // Resultado.
                this.txtResultado.Text = e.Message;
            }
        }

        #endregion
    }
}
