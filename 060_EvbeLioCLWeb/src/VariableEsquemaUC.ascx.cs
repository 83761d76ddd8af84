/*
 * Edits one dated value of a variable, optionally tied to a schema, in a form whose mode ("I" for
 * insert, "U" for update) comes from the Modo request parameter. On first load the schema dropdown
 * is bound. In update mode the record named by CodVariable and Secuencia is also read into the
 * fields. Accepting validates the fields and checks that the date range does not cross an existing
 * record. It then inserts or updates through VariableEsquemaBD and returns through
 * RedireccionDesdeCRUD; in insert mode an existing record found for the start date is first closed
 * on the day before the new start. Every database object uses the Motor built from the session
 * certificate during Init.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EvbeLio.CL.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.CL.Web
{
    /// <summary>
    /// EDITAR - ELIMINAR - CREAR
    /// </summary>
    public class VariableEsquemaUC : EVROLIN.HG.Web.IUserControl
    {
        protected TextBox txtVariable;
        protected Button btnAceptar;
        protected Label lblMensajes;
        protected TextBox txtFechaIni;
        protected TextBox txtFechaFin;
        protected TextBox txtValor;
        protected DropDownList ddlCodEsquema;
        protected TextBox txtCodVariable;
        /// <summary>
        /// Read again from the request on every load because it is not kept in view state, so
        /// Page_Load must set it before the click handler reads it.
        /// </summary>
        string sModo;
        protected TextBox txtSecuencia;
        protected Button btnCodVariable;
        /// <summary>
        /// Holds the variable code followed by the sequence. For example, code ABC with sequence 3
        /// gives "ABC3". It is set only on the first load in update mode.
        /// </summary>
        protected HiddenField hdCodVariableSecuencia;

        /// <summary>
        /// Built in VariableEsquemaUC_Init from the session certificate and shared by every BD
        /// object created in this control.
        /// </summary>
        private EVROLIN.HG.BD.Motor Motor;
        
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Only postbacks carry a form token to check; the first request of the page has
                // nothing to validate.
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                // The exception is rethrown after setting the message, so the request stops here
                // instead of going on to the event handlers.
                throw;
            }

            sModo = Page.Request.Params["Modo"];

            Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
            // The lookup button fills both the code box and the description box on the client,
            // using their rendered client IDs.
            btnCodVariable.Attributes.Add("onclick", BuscarCLJs.BuscarVariableIl("", txtCodVariable.ClientID, txtVariable.ClientID));
            
            // The dropdown is bound only once; on postbacks its items and selection come back from
            // view state, and rebinding here would replace the user's choice.
            if (!Page.IsPostBack)
            {
                EsquemaLsSel Esquema = new EsquemaLsSel(Motor, true);
                Esquema.CargarDatos();
                ddlCodEsquema.DataSource = Esquema.DataSource;
                ddlCodEsquema.DataTextField = Esquema.DataTextField;
                ddlCodEsquema.DataValueField = Esquema.DataValueField;
                ddlCodEsquema.DataBind();
 
                // In update mode the key comes from the query string, and a missing or non-numeric
                // Secuencia makes Decimal.Parse throw here.
                if (sModo == "U")
                {
                    CargarDatos(Page.Request.Params["CodVariable"],
                        Decimal.Parse(Page.Request.Params["Secuencia"].ToString()));
                    hdCodVariableSecuencia.Value = Page.Request.Params["CodVariable"] +
                        Decimal.Parse(Page.Request.Params["Secuencia"].ToString()).ToString();
                }
                
            }
            
            // Clears any message left from the previous request; click and text-change handlers
            // run after Load, so messages they set are still shown.
            lblMensajes.Text = "";
        }

        private void VariableEsquemaUC_Init(object sender, EventArgs e)
        {
            // Init runs before Load, so Motor exists before Page_Load or any handler uses it.
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: Esta llamada es requerida por el diseñador de Web Forms ASP.NET.
            //
            InitializeComponent();
            // InitializeComponent runs before base.OnInit so the Init subscription is in place
            // when base.OnInit raises the event.
            base.OnInit(e);
        }

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodVariable.TextChanged += new System.EventHandler(this.txtCodVariable_TextChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.VariableEsquemaUC_Init);
        }

        /// <summary>
        /// Validation leaves at most one message in sMensaje, and the record is written only when
        /// it stays empty.
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            DateTime dtFechaFin;
            string sMensaje = "";
            string sFechaRD;
            object oFechaFin, oCodEsquema;
            decimal dSecuencia;

            using (VariableEsquemaBD Dt = new VariableEsquemaBD(Motor))
            {
                using (VariableBD dts = new VariableBD(Motor))
                {
                    // This check stands apart from the else-if chain below, so when the chain also
                    // finds a problem its message replaces this one.
                    if (txtVariable.Text == "")
                        sMensaje = "Debe ingresar una Variable";
                    // The chain stops at the first failing rule: start date required and valid,
                    // end date optional but valid, end not before start, numeric value, then an
                    // existing code when one is given.
                    if (txtFechaIni.Text == "" || !(Validar.EsFecha(txtFechaIni.Text)))
                        sMensaje = "La Fecha Inicial no es válida";
                    else if (txtFechaFin.Text != "" && !(Validar.EsFecha(txtFechaFin.Text)))
                        sMensaje = "La Fecha Final no es válida";
                    else if (txtFechaIni.Text != "" && txtFechaFin.Text != "" &&
                        Validar.EsFecha(txtFechaIni.Text) && Validar.EsFecha(txtFechaFin.Text) &&
                        Fecha.ParseFecha(txtFechaFin.Text) < Fecha.ParseFecha(txtFechaIni.Text))
                        sMensaje = "La Fecha Inicial debe ser menor a la Fecha Final";
                    else if (txtValor.Text == "" || !(Validar.EsNumero(txtValor.Text)))
                        sMensaje = "El Valor no es válido";
                    else if (txtCodVariable.Text != "" && dts.ValidaVariable(txtCodVariable.Text) == "")
                        sMensaje = "La Variable no existe";
                    else if (txtFechaIni.Text != "" && Validar.EsFecha(txtFechaIni.Text)
                        && ddlCodEsquema.SelectedItem.Value == "")
                    {
                        try
                        {
                            sFechaRD = Dt.CalculaFechaIni(txtCodVariable.Text, txtFechaIni.Text, txtFechaFin.Text,
                                sModo, sModo == "U" ? Decimal.Parse(txtSecuencia.Text) : 0);

                            // A non-empty result that parses as a date is reported as the date of
                            // the clashing record.
                            if (sFechaRD != "" && Validar.EsFecha(sFechaRD))
                                sMensaje = "Las Fechas se cruzan con el Registro existente en " + sFechaRD;
                        }
                        catch (Exception ex)
                        {
                            // This branch shows the raw exception text, whereas the schema branch
                            // below sends errors through UtilHGPrc.EventoCatch.
                            sMensaje = ex.Message;
                        }
                    }
                    else if (txtFechaIni.Text != "" && Validar.EsFecha(txtFechaIni.Text)
                        && ddlCodEsquema.SelectedItem.Value != "")
                    {
                        try
                        {
                            // Same crossing check, narrowed by the selected schema code parsed as
                            // a decimal from the dropdown value.
                            sFechaRD = Dt.CalculaFechaIniConEsquema(txtCodVariable.Text,
                                Decimal.Parse(ddlCodEsquema.SelectedItem.Value),
                                txtFechaIni.Text, txtFechaFin.Text, sModo,
                                sModo == "U" ? Decimal.Parse(txtSecuencia.Text) : 0);

                            if (sFechaRD != "" && Validar.EsFecha(sFechaRD))
                                sMensaje = "Las Fechas se cruzan con el Registro existente en " + sFechaRD;
                        }
                        catch (ApplicationException ex)
                        {
                            sMensaje = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VariableEsquemaUC");
                        }
                        catch (Exception ex)
                        {
                            sMensaje = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VariableEsquemaUC");
                        }
                    }

                    if (sMensaje == "")
                    {
                        // An empty end date becomes DBNull so the column is stored as null; when
                        // present it was already validated above.
                        if (txtFechaFin.Text != "" && Validar.EsFecha(txtFechaFin.Text))
                            oFechaFin = Fecha.ParseFecha(txtFechaFin.Text);
                        else
                            oFechaFin = DBNull.Value;

                        // An empty dropdown value means no schema and is stored as DBNull.
                        if (ddlCodEsquema.SelectedItem.Value != "")
                            oCodEsquema = Decimal.Parse(ddlCodEsquema.SelectedItem.Value);
                        else
                            oCodEsquema = DBNull.Value;

                        try
                        {
                            if (sModo == "I")
                            {
                                if (oCodEsquema == DBNull.Value)
                                {
                                    // Asks for an existing record of this variable for the start
                                    // date. A non-empty result is parsed as a decimal and used as
                                    // the key of the record to close.
                                    sFechaRD = Dt.VerificaRegistro(txtCodVariable.Text, txtFechaIni.Text);

                                    if (sFechaRD != "")
                                    {
                                        // The found record is closed on the day before the new
                                        // start, so a new start of 15/03 gives it an end of 14/03
                                        // and the two ranges meet without overlapping.
                                        dtFechaFin = Fecha.ParseFecha(txtFechaIni.Text).AddDays(-1);
                                        Dt.ActualizaRegistro(txtCodVariable.Text, Decimal.Parse(sFechaRD), dtFechaFin);
                                    }
                                }
                                else
                                {
                                    sFechaRD = Dt.VerificaRegistroConEsquema(txtCodVariable.Text,
                                        Decimal.Parse(ddlCodEsquema.SelectedItem.Value), txtFechaIni.Text);

                                    if (sFechaRD != "")
                                    {
                                        dtFechaFin = Fecha.ParseFecha(txtFechaIni.Text).AddDays(-1);
                                        Dt.ActualizaRegistro(txtCodVariable.Text, Decimal.Parse(sFechaRD), dtFechaFin);
                                    }
                                }

                                // The sequence is computed after any closing update, and the new
                                // row is then inserted with it.
                                dSecuencia = Dt.CalculaSecuencia(txtCodVariable.Text);
                                Dt.Insertar(Fecha.ParseFecha(txtFechaIni.Text),
                                    txtCodVariable.Text, oFechaFin,
                                    oCodEsquema, Decimal.Parse(txtValor.Text), dSecuencia);
                                RedireccionDesdeCRUD(null, null, "S", null, null);
                            }
                            else if (sModo == "U")
                            {
                                // Update uses the sequence held in txtSecuencia as the key and
                                // closes no other record.
                                Dt.Actualizar(Fecha.ParseFecha(txtFechaIni.Text),
                                    txtCodVariable.Text, oFechaFin, oCodEsquema, Decimal.Parse(txtValor.Text),
                                    Decimal.Parse(txtSecuencia.Text));
                                RedireccionDesdeCRUD(null, null, "S", null, null);
                            }
                            else
                                lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";

                        }
                        catch (ApplicationException ex)
                        {
                            lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VariableEsquemaUC");
                        }
                        catch (Exception ex)
                        {
                            lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VariableEsquemaUC");
                        }
                    }
                    else
                        lblMensajes.Text = sMensaje;
                }
            }
        }

        /// <summary>
        /// Loads one record for editing and locks the code box and lookup button so the key cannot
        /// change. Any result other than exactly one row only shows the row count read.
        /// </summary>
        public void CargarDatos(string CodVariable, decimal Secuencia)
        {
            try
            {

                using (VariableEsquemaBD Dt = new VariableEsquemaBD(Motor))
                {
                    using (VariableBD dts = new VariableBD(Motor))
                    {
                        Dt.Seleccionar(CodVariable, Secuencia);

                        VariableEsquemaDs.VariableEsquema_TCLDataTable DtsTmp = (VariableEsquemaDs.VariableEsquema_TCLDataTable)Dt.DataSource;
                        if (DtsTmp.Rows.Count == 1)
                        {
                            VariableEsquemaDs.VariableEsquema_TCLRow MyRow = (VariableEsquemaDs.VariableEsquema_TCLRow)DtsTmp.Rows[0];
                            txtCodVariable.Text = MyRow.CodVariable;
                            txtCodVariable.ReadOnly = true;
                            btnCodVariable.Enabled = false;
                            // The row does not carry the description, so it is looked up again by
                            // code.
                            txtVariable.Text = dts.ValidaVariable(txtCodVariable.Text);
                            txtFechaIni.Text = MyRow.FechaIni.ToShortDateString();

                            // End date and schema are nullable columns; when null, the textbox
                            // stays empty and the dropdown keeps its bound default selection.
                            if (!(MyRow.IsFechaFinNull()))
                                txtFechaFin.Text = MyRow.FechaFin.ToShortDateString();

                            if (!(MyRow.IsCodEsquemaNull()))
                                ddlCodEsquema.SelectedIndex = ddlCodEsquema.Items.IndexOf(ddlCodEsquema.Items.FindByValue(MyRow.CodEsquema.ToString()));

                            txtValor.Text = MyRow.Valor.ToString();
                            // The sequence is kept in a textbox so the crossing check and the
                            // update on postback can read it back.
                            txtSecuencia.Text = MyRow.Secuencia.ToString();
                        }
                        else
                        {
                            lblMensajes.Text = "No se puede editar. Registros leidos=" + DtsTmp.Rows.Count.ToString();
                        }
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VariableEsquemaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VariableEsquemaUC");
            }
        }

        /// <summary>
        /// Uppercases the typed code, looks up its description and shows either the description or
        /// an error. An empty code clears the description and shows an invalid-code message.
        /// </summary>
        private void txtCodVariable_TextChanged(object sender, System.EventArgs e)
        {
            string sVariable = "";
            string sMensaje = "";

            using (VariableBD dts = new VariableBD(Motor))
            {
                if (txtCodVariable.Text != "")
                {
                    sVariable = txtCodVariable.Text;
                    // The box is rewritten in upper case and the lookup uses the same value, so
                    // "abc" is shown and looked up as "ABC".
                    txtCodVariable.Text = sVariable.ToUpper();
                    sVariable = dts.ValidaVariable(sVariable.ToUpper());
                }
            }

            lblMensajes.Text = "";
            txtVariable.Text = "";

            if (txtCodVariable.Text == "")
                sMensaje = "El Código de la Variable no es válido";

            if (sMensaje == "" && txtCodVariable.Text != "")
            {
                if (sVariable == "")
                    sMensaje = "La Variable no existe";
                else
                    txtVariable.Text = sVariable;
            }

            if (sMensaje != "")
                lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Case-insensitive comparison, so "u" and "U" both take the update configuration, whose
        /// first argument is false.
        /// </summary>
        public override void Configuracion()
        {
            if (string.Compare(base.Request.Params["Modo"], "U", true) == 0)
            {
                ConfigurarNavegacion(false, true, null, true, null);
            }
            else
            {
                ConfigurarNavegacion(true, true, null, true, null);
            }
        }

        /// <summary>
        /// Deletion is not handled by this control; the override does nothing.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
        }
    }
}
