/*
 * Edit form for one employee verification record. Modo selects the mode: "I" inserts a new record,
 * "U" loads an existing one and updates it. Every postback must pass the ASP.NET anti-forgery
 * check before the rest of Load runs. On the first request Load binds the type and value lists and
 * shows the text for the selected value. In mode "U" it also copies the two keys from the request
 * into hidden fields and calls CargarDatos, which fills the form and locks the key fields.
 * btnAceptar_Click validates and then inserts or updates through VerificacionEmpleadoBD. Eliminar
 * deletes through VerificacionEmpleadoPrc using the hidden-field keys. Both end with
 * RedireccionDesdeCRUD.
 */
using System;
using System.Web.UI.WebControls;
using EVROLIN.HG.Web;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.BD;
using System.Web.Helpers;
using System.Web.Mvc;

namespace EvbeLio.PP.Web
{
    public class VerificacionEmpleadoUC : IUserControl
    {
        protected Button btnCodEmpleado;
        protected TextBox txtEmpleado;
        protected TextBox txtObs;
        protected TextBox txtFecha;
        protected DropDownList ddlCodVerificacionTipo;
        protected DropDownList ddlCodVerificacionValor;
        protected TextBox txtValor;
        protected Button btnAceptar;
        protected Label lblMensajes;
        protected TextBox txtCodEmpleado;
        /// <summary>
        /// These hidden fields hold the record keys across postbacks. They are set only when the
        /// form opens in mode "U", so in any other mode Eliminar finds them empty.
        /// </summary>
        protected HiddenField hdCodEmpleado;
        protected HiddenField hdCodVerificacionTipo;
        private Motor Motor;

        #region Metodos Generales
        /// <summary>
        /// Copied from Modo on every Load. btnAceptar_Click runs after Load, so it reads the
        /// current value.
        /// </summary>
        private string sModo;
        private void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                // The first request has no posted form, so only postbacks are checked.
                if (IsPostBack)
                {
                    AntiForgery.Validate(); // valida token == cookie
                }
            }
            catch (HttpAntiForgeryException)
            {
                // The message is set and the exception is rethrown, so the rest of Load never runs
                // for a request that fails the check.
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }
            sModo = Modo;
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleado01Il("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));

            // The lists are bound once; postbacks keep their items and selection from view state.
            if (!Page.IsPostBack)
            {
                VerificacionTipoLsSel oVerificacionTipoLsSel = new VerificacionTipoLsSel(Motor, false);
                oVerificacionTipoLsSel.CargarDatos();
                ddlCodVerificacionTipo.DataSource = oVerificacionTipoLsSel.DataSource;
                ddlCodVerificacionTipo.DataTextField = oVerificacionTipoLsSel.DataTextField;
                ddlCodVerificacionTipo.DataValueField = oVerificacionTipoLsSel.DataValueField;
                ddlCodVerificacionTipo.DataBind();

                VerificacionValorLsSel oVerificacionValorLsSel = new VerificacionValorLsSel(Motor, false);
                oVerificacionValorLsSel.CargarDatos();
                ddlCodVerificacionValor.DataSource = oVerificacionValorLsSel.DataSource;
                ddlCodVerificacionValor.DataTextField = oVerificacionValorLsSel.DataTextField;
                ddlCodVerificacionValor.DataValueField = oVerificacionValorLsSel.DataValueField;
                ddlCodVerificacionValor.DataBind();

                // Must follow the value-list binding because it reads the selected value; for a
                // new record it shows the text of the first value.
                VerificacionValor();
                // In mode "U" the keys come from the CodEmpleado and CodVerificacionTipo request
                // parameters. A missing or non-numeric parameter makes decimal.Parse throw out of
                // Load, since nothing here catches it.
                if (sModo == "U")
                {
                    hdCodEmpleado.Value = Page.Request.Params["CodEmpleado"];
                    hdCodVerificacionTipo.Value = Page.Request.Params["CodVerificacionTipo"];
                    // The lists are already bound at this point, which CargarDatos needs in order
                    // to select the stored type and value.
                    CargarDatos(decimal.Parse(hdCodEmpleado.Value), decimal.Parse(hdCodVerificacionTipo.Value));
                }
            }
        }
        private void VerificacionEmpleadoUC_Init(object sender, System.EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }
        /// <summary>
        /// InitializeComponent first, so the Init handler that creates Motor is attached before
        /// base.OnInit raises Init.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.ddlCodVerificacionValor.SelectedIndexChanged += new System.EventHandler(this.ddlCodVerificacionValor_SelectedIndexChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.VerificacionEmpleadoUC_Init);
        }
        /// <summary>
        /// The checks stop at the first failure: the code is present and numeric, the date is
        /// present and valid, the employee exists and, in mode "I", the employee does not already
        /// have the selected type. For example, employee 15 with type 3 already stored gives "Ya
        /// esta asignado el Tipo" followed by the type name and the name from txtEmpleado, and
        /// nothing is written.
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            string strMensajeError = "";
            object objObs;
            using (ClasesGeneralesBD oClasesGeneralesBD = new ClasesGeneralesBD(Motor))
            {
                using (VerificacionEmpleadoBD oVerificacionEmpleadoBD = new VerificacionEmpleadoBD(Motor))
                {
                    if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text))
                        strMensajeError = "El Código del Empleado no es válido";
                    else if (txtFecha.Text == "" || !Validar.EsFecha(txtFecha.Text))
                        strMensajeError = "La Fecha no es válida";
                    else if (txtCodEmpleado.Text != "" && oClasesGeneralesBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text)) == "")
                        strMensajeError = "El Empleado no esta registrado";
                    else if (sModo == "I" && txtCodEmpleado.Text != "" && oVerificacionEmpleadoBD.ValidaVerificacionTipo(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlCodVerificacionTipo.SelectedItem.Value)))
                        strMensajeError = "Ya esta asignado el Tipo " + oVerificacionEmpleadoBD.VerificacionTipo(decimal.Parse(ddlCodVerificacionTipo.SelectedItem.Value)) + " para el Empleado " + txtEmpleado.Text;
                    lblMensajes.Text = strMensajeError;
                    // An empty observation is stored as DBNull, not as an empty string.
                    if (txtObs.Text != "")
                        objObs = txtObs.Text;
                    else
                        objObs = System.DBNull.Value;
                    if (strMensajeError == "")
                    {
                        try
                        {
                            // Both branches pass the same fields plus the signed-in user from
                            // Motor.Certificado. The redirect runs only when the write returns
                            // without an exception.
                            if (sModo == "I")
                            {
                                oVerificacionEmpleadoBD.Insertar(decimal.Parse(txtCodEmpleado.Text)
                                , decimal.Parse(ddlCodVerificacionTipo.SelectedItem.Value)
                                , Fecha.ParseFecha(txtFecha.Text)
                                , decimal.Parse(ddlCodVerificacionValor.SelectedItem.Value)
                                , Motor.Certificado.Usuario
                                , objObs);
                                RedireccionDesdeCRUD(null, null, "S", null, null);
                            }
                            else if (sModo == "U")
                            {
                                oVerificacionEmpleadoBD.Actualizar(decimal.Parse(txtCodEmpleado.Text)
                                , decimal.Parse(ddlCodVerificacionTipo.SelectedItem.Value)
                                , Fecha.ParseFecha(txtFecha.Text)
                                , decimal.Parse(ddlCodVerificacionValor.SelectedItem.Value)
                                , Motor.Certificado.Usuario
                                , objObs);
                                RedireccionDesdeCRUD(null, null, "S", null, null);
                            }
                            else
                                lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                        }
                        catch (System.ApplicationException ex)
                        {
                            lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "VerificacionEmpleadoUC");
                        }
                        catch (System.Exception ex)
                        {
                            lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "VerificacionEmpleadoUC");
                        }
                    }
                    else
                    {
                        lblMensajes.Text = strMensajeError;
                    }
                }
            }
        }
        /// <summary>
        /// Selects the record by its two keys and reads VerificacionEmpleadoBD.DataSource back as
        /// the typed table. Exactly one row is required. Any other count, such as 0 when the keys
        /// match nothing, shows "No se puede editar. Registros leidos=0" and leaves the form as it
        /// was.
        /// </summary>
        public void CargarDatos(decimal CodEmpleado, decimal CodVerificacionTipo)
        {
            try
            {
                using (ClasesGeneralesBD oClasesGeneralesBD = new ClasesGeneralesBD(Motor))
                {
                    using (VerificacionEmpleadoBD oVerificacionEmpleadoBD = new VerificacionEmpleadoBD(Motor))
                    {
                        oVerificacionEmpleadoBD.Seleccionar(CodEmpleado, CodVerificacionTipo);
                        VerificacionEmpleadoDs.VerificacionEmpleado_TPPDataTable oVerificacionEmpleado_TPPDataTable = (VerificacionEmpleadoDs.VerificacionEmpleado_TPPDataTable)oVerificacionEmpleadoBD.DataSource;
                        if (oVerificacionEmpleado_TPPDataTable.Rows.Count == 1)
                        {
                            VerificacionEmpleadoDs.VerificacionEmpleado_TPPRow oVerificacionEmpleado_TPPRow = (VerificacionEmpleadoDs.VerificacionEmpleado_TPPRow)oVerificacionEmpleado_TPPDataTable.Rows[0];
                            txtCodEmpleado.Text = oVerificacionEmpleado_TPPRow.CodEmpleado.ToString();
                            // The employee code, the name, the lookup button and the type list are
                            // locked because they identify the record being edited; the date,
                            // value and observation stay editable.
                            txtCodEmpleado.ReadOnly = true;
                            txtEmpleado.ReadOnly = true;
                            btnCodEmpleado.Enabled = false;
                            txtEmpleado.Text = oClasesGeneralesBD.ValidaEmpleado(oVerificacionEmpleado_TPPRow.CodEmpleado);
                            // ToShortDateString uses the current culture's short date pattern.
                            txtFecha.Text = oVerificacionEmpleado_TPPRow.Fecha.ToShortDateString();
                            // FindByValue returns null when the stored code is not in the list;
                            // IndexOf then gives -1, which clears the selection.
                            ddlCodVerificacionTipo.SelectedIndex = ddlCodVerificacionTipo.Items.IndexOf(ddlCodVerificacionTipo.Items.FindByValue(oVerificacionEmpleado_TPPRow.CodVerificacionTipo.ToString()));
                            ddlCodVerificacionTipo.Enabled = false;
                            ddlCodVerificacionValor.SelectedIndex = ddlCodVerificacionValor.Items.IndexOf(ddlCodVerificacionValor.Items.FindByValue(oVerificacionEmpleado_TPPRow.CodVerificacionValor.ToString()));
                            // txtValor is set from the stored value code, replacing what
                            // VerificacionValor showed for the default selection.
                            txtValor.Text = oVerificacionEmpleadoBD.ValidaValor(oVerificacionEmpleado_TPPRow.CodVerificacionValor);
                            // Obs is read only when it is not null, because reading a null column
                            // through the typed row property throws.
                            if (oVerificacionEmpleado_TPPRow.IsObsNull() == false)
                                txtObs.Text = oVerificacionEmpleado_TPPRow.Obs;
                        }
                        else
                        {
                            lblMensajes.Text = "No se puede editar. Registros leidos=" + oVerificacionEmpleado_TPPDataTable.Rows.Count.ToString();
                        }
                    }
                }
            }
            catch (System.ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "VerificacionEmpleadoUC");
            }
            catch (System.Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "VerificacionEmpleadoUC");
            }
        }
        /// <summary>
        /// Same lookup as in the filter, except that the code is required here: an empty code also
        /// shows "El Código del Empleado no es válido".
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            string strMensajeError = "";
            using (ClasesGeneralesBD oClasesGeneralesBD = new ClasesGeneralesBD(Motor))
            {
                if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                    strMensajeError = oClasesGeneralesBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
            }
            lblMensajes.Text = "";
            txtEmpleado.Text = "";
            string strMensajesTexto = "";
            if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text))
                strMensajesTexto = "El Código del Empleado no es válido";
            if (strMensajesTexto == "" && txtCodEmpleado.Text != "")
            {
                if (strMensajeError == "")
                    strMensajesTexto = "El Empleado no existe";
                else
                    txtEmpleado.Text = strMensajeError;
            }
            lblMensajes.Text = strMensajesTexto;
        }

        private void ddlCodVerificacionValor_SelectedIndexChanged(object sender, EventArgs e)
        {
            VerificacionValor();
        }
        /// <summary>
        /// Shows the text ValidaValor returns for the selected value code. It is skipped when the
        /// list is empty, where SelectedItem would be null.
        /// </summary>
        public void VerificacionValor()
        {
            using (VerificacionEmpleadoBD oVerificacionEmpleadoBD = new VerificacionEmpleadoBD(Motor))
            {
                if (ddlCodVerificacionValor.Items.Count != 0)
                    txtValor.Text = oVerificacionEmpleadoBD.ValidaValor(decimal.Parse(ddlCodVerificacionValor.SelectedItem.Value));
            }
        }
        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true, true);
        }
        /// <summary>
        /// Deletes only when both hidden keys are non-empty, that is, after the form was opened in
        /// mode "U"; otherwise nothing happens and there is no redirect. Unlike the save redirects,
        /// this one passes "D" as its fourth argument.
        /// </summary>
        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                if (!hdCodEmpleado.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) &&
                    !hdCodVerificacionTipo.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    using (VerificacionEmpleadoPrc oVerificacionEmpleadoPrc = new VerificacionEmpleadoPrc(Motor))
                    {
                        oVerificacionEmpleadoPrc.Eliminar(decimal.Parse(hdCodEmpleado.Value), decimal.Parse(hdCodVerificacionTipo.Value));
                    }
                    RedireccionDesdeCRUD(null, null, "S", "D", null);
                }
            }
            catch (System.ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "VerificacionEmpleadoFltUC");
            }
            catch (System.Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "VerificacionEmpleadoFltUC");
            }
        }
        #endregion Metodos Generales
    }
}
