/*
 * Wraps a code field with a lookup button and a description box for one table, shown either beside
 * an "actual" code or alone, as chosen by Configurar. Setting a code, or editing the reported
 * code, runs CargarDescripcion, which queries ColumnaDescripcion from Tabla where ColumnaID
 * matches and fills the description box. Lookup failures never leave the control as exceptions;
 * their message stays in txtResultado and is read through Resultado. Configurar has to run before
 * Label, LabelCssClass or TextReportado are set, because those pick the AR or R controls from the
 * current checkbox state.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using System.Data;
using EVROLIN.HG.Comun;

namespace EvbeLio.EL.DepuracionControles
{
    public partial class BotonUC : System.Web.UI.UserControl
    {
        /// <summary>
        /// Database engine built from the session certificate in OnInit; CargarDescripcion also
        /// builds it when it is still null, so setters called before OnInit still reach the
        /// database.
        /// </summary>
        private Motor _motor;

        public string Label
        {
            set
            {
                // Only the reported label of the panel now in use gets the text, so if Configurar
                // later switches panels the other label stays unset.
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
                this.lblActual.CssClass = value + " d-block p-l-10";
                if (chkMostrarActual.Checked)
                    this.lblReportadoAR.CssClass = value + " d-block p-l-10";
                else
                    this.lblReportadoR.CssClass = value + " d-block p-l-10";
            }
        }

        public string TextReportado
        {
            get
            {
                if (chkMostrarActual.Checked)
                    return txtCodReportadoAR.Text.Trim();
                else
                    return txtCodReportadoR.Text.Trim();
            }
            set
            {
                if (chkMostrarActual.Checked)
                {
                    txtCodReportadoAR.Text = value;
                    // Passing true makes an unknown code an error that shows up in Resultado.
                    CargarDescripcion(txtCodReportadoAR, txtDesReportadoAR, lblReportadoAR, true);
                }
                else
                {
                    txtCodReportadoR.Text = value;
                    CargarDescripcion(txtCodReportadoR, txtDesReportadoR, lblReportadoR, true);
                }
            }
        }

        public string TextActual
        {
            get
            {
                return txtCodActual.Text.Trim();
            }
            set
            {

                txtCodActual.Text = value;
                // Passing false lets an unknown actual code leave the description empty without
                // any error message.
                CargarDescripcion(txtCodActual, txtDesActual, lblActual, false);

            }
        }

        public string Resultado
        {
            get
            {
                return txtResultado.Text;
            }
        }

        public string Tabla { get; set; }
        public string ColumnaID { get; set; }
        public string ColumnaDescripcion { get; set; }
        public string Condicion { get; set; }

        // PAGE LOAD
        protected void Page_Load(object sender, EventArgs e)
        {
            // The script is registered under the key "Buscar", so a page holding several of these
            // controls registers it once.
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            // The onclick is rebuilt on each load from Tabla, ColumnaID, ColumnaDescripcion,
            // Condicion and the client IDs of the code and description boxes of the panel in use.
            if (chkMostrarActual.Checked)
                btnReportadoAR.Attributes.Add("onclick", BuscarJs.BuscarIl(Tabla, ColumnaID, ColumnaDescripcion, Condicion, txtCodReportadoAR.ClientID, txtDesReportadoAR.ClientID));
            else
                btnReportadoR.Attributes.Add("onclick", BuscarJs.BuscarIl(Tabla, ColumnaID, ColumnaDescripcion, Condicion, txtCodReportadoR.ClientID, txtDesReportadoR.ClientID));

        }

        // ON INIT
        protected override void OnInit(EventArgs e)
        {
            this._motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
            base.OnInit(e);
        }

        // CONFIGURAR
        public void Configurar(bool mostrarActual)
        {
            chkMostrarActual.Checked = mostrarActual;
            pnlActualReportado.Visible = mostrarActual;
            pnlReportado.Visible = !mostrarActual;
        }

        // EVENTOS
        protected void txtCodReportado_TextChanged(object sender, EventArgs e)
        {
            // Uses the default esReportado of true, so an unknown typed code is reported as an
            // error.
            if (chkMostrarActual.Checked)
                CargarDescripcion(txtCodReportadoAR, txtDesReportadoAR, lblReportadoAR);
            else
                CargarDescripcion(txtCodReportadoR, txtDesReportadoR, lblReportadoR);
        }

        // METODOS AUXLIARES
        protected void CargarDescripcion(TextBox codigo, TextBox descripcion, Label etiqueta, bool esReportado = true)
        {
            // Result and description are cleared first, so a blank code leaves both empty and a
            // failed lookup never shows a stale description.
            try
            {
                txtResultado.Text = string.Empty;
                descripcion.Text = string.Empty;

                if (!string.IsNullOrEmpty(codigo.Text.Trim()))
                {
                    if (_motor == null)
                        _motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);

                    using (IDbConnection cn = _motor.CrearConnection())
                    {
                        using (IDbCommand cmd = _motor.CrearCommand(cn))
                        {
                            // A numeric code is bound as a decimal unless the round trip changes
                            // its text: "007" becomes 7, whose text "7" has 1 character instead of
                            // 3, so the string "007" is kept and its leading zeros survive.
                            object id = codigo.Text.Trim();
                            if (Validar.EsNumero(codigo.Text.Trim()))
                            {
                                id = Convert.ToDecimal(codigo.Text.Trim());
                                if (id.ToString().Length != codigo.Text.Trim().Length)
                                    id = codigo.Text.Trim();
                            }

                            try
                            {
                                // The first attempt puts into the query whatever CrearParam
                                // returns for the code; if that throws, the fallback sets the
                                // parameter to the code's text and uses the name from NombreParam
                                // instead.
                                cmd.CommandText = string.Format("SELECT {0} FROM {1} WHERE {2} = {3}", ColumnaDescripcion, Tabla, ColumnaID, _motor.CrearParam(cmd, "codigo", id));
                                descripcion.Text = _motor.LeerEscalar(cmd, string.Empty).ToString();
                            }
                            catch
                            {
                                _motor.ValorParam(cmd, "codigo", id.ToString());
                                cmd.CommandText = string.Format("SELECT {0} FROM {1} WHERE {2} = {3}", ColumnaDescripcion, Tabla, ColumnaID, _motor.NombreParam("codigo"));
                                descripcion.Text = _motor.LeerEscalar(cmd, string.Empty).ToString();
                            }

                            // Errors from the connection or the fallback query also end in the
                            // catch below, as does this not-found message.
                            if (string.IsNullOrEmpty(descripcion.Text) && esReportado)
                                throw new ApplicationException(string.Format("Error campo {0}: No se encuentra ninguna elemento asociado al código {1}.", etiqueta.Text, codigo.Text));
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                txtResultado.Text = ex.Message;
            }
        }
    }
}
