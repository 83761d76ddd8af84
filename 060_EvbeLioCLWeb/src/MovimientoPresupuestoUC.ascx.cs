/*
 * Edits one budget movement inside a Web Forms user control. The Init handler builds a Motor from
 * the session certificate. Page_Load checks the anti-forgery token on postbacks and fills the
 * budget-operation list. In "U" mode it also loads the stored movement and locks the inputs when
 * that movement is already confirmed. The Modo request parameter, read on every load into sModo,
 * decides in btnAceptar_Click whether the form inserts a new movement or updates the one named by
 * CodPresupuesto and CodMovimientoPresupuesto. Budget checks go through PresupuestoDetBD, whose
 * state value is tested against the bit flags ELIMINAR and MOVIMIENTOS, and Eliminar reads its
 * keys from hidden fields.
 */
namespace EvbeLio.CL.Web
{
    using System;
    using System.Collections.Generic;
    using System.Web;
    using System.Web.Mvc;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using EvbeLio.CL.BD;
    using EvbeLio.CL.Web;
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Comun;
    using EVROLIN.HG.Proceso;
    using EVROLIN.HG.Web;

    public class MovimientoPresupuestoUC : IUserControl
    {
        /// <summary>
        /// Stays empty until Page_Load copies the Modo request parameter into it. Load runs before
        /// click handlers, so btnAceptar_Click sees the value for the current request.
        /// </summary>
        private string sModo = "";
        /// <summary>
        /// Data-access context passed to every BD and list object in this control. It is created in
        /// the Init handler, so it exists before Page_Load and any event handler runs.
        /// </summary>
        private Motor Motor;
        /// <summary>
        /// Bit flags tested against PresupuestoDetBD.OpcionEstadoPresupuesto. For example, a state
        /// value of 5 (binary 101) has ELIMINAR (1) and MOVIMIENTOS (4) set but not EDITAR (2).
        /// </summary>
        private const int ELIMINAR = 1;
        private const int EDITAR = 2;
        private const int MOVIMIENTOS = 4;
        protected CheckBox chkConfirmado;
        protected TextBox txtDescripcion;
        protected DropDownList ddlCodOperacionPresupuestal;
        protected TextBox txtNumeroCDP;
        protected TextBox txtCodPresupuesto;
        protected Button btnCodPresupuesto;
        protected TextBox txtFechaMovimiento;
        protected TextBox txtPresupuesto;
        protected Label lblMensajes;
        protected Button btnAceptar;
        protected TextBox txtObs;
        protected HiddenField hdCodPresupuesto;
        protected HiddenField hdCodMovimientoPresupuesto;
        protected HiddenField hdCodOperacionPresupuestal;

        #region Protected

        private void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                // The token is checked only on postbacks. On failure the message is set and the
                // exception rethrown, so the rest of Page_Load does not run.
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }
            // Registers the shared search script and makes the lookup button write the chosen
            // budget code into txtCodPresupuesto and its description into txtPresupuesto on the
            // client.
            Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
            btnCodPresupuesto.Attributes.Add("onclick", EvbeLio.CL.Web.BuscarCLJs.BuscarPresupuestoIl("", txtCodPresupuesto.ClientID, txtPresupuesto.ClientID));	
			sModo = Page.Request.Params["Modo"];
            // The operation list and the stored values are loaded only on the first request; on
            // postbacks the controls keep their posted and view-state values.
            if (!Page.IsPostBack)
            {
                try
                {
                    OperacionPresupuestalLsSel Op = new OperacionPresupuestalLsSel(Motor, false);
                    Op.CargarDatos();
                    ddlCodOperacionPresupuestal.DataSource = Op.DataSource;
                    ddlCodOperacionPresupuestal.DataTextField = Op.DataTextField;
                    ddlCodOperacionPresupuestal.DataValueField = Op.DataValueField;
                    ddlCodOperacionPresupuestal.DataBind();

                    if (sModo == "U")
                    {
                        // The keys are copied into hidden fields so that Eliminar, which runs on a
                        // later postback, can read the budget and movement codes.
                        hdCodPresupuesto.Value = Page.Request.Params["CodPresupuesto"];
                        hdCodMovimientoPresupuesto.Value = Page.Request.Params["CodMovimientoPresupuesto"];
                        hdCodOperacionPresupuestal.Value = Page.Request.Params["CodOperacionPresupuestal"];
                        CargarDatos(decimal.Parse(Page.Request.Params["CodPresupuesto"]), decimal.Parse(Page.Request.Params["CodMovimientoPresupuesto"]));
                        // Bloquear el Movimiento si esta Confirmado
                        using (MovimientoPresupuestoBD by = new MovimientoPresupuestoBD(Motor))
                        {
                            // When the movement is already confirmed, an alert is registered and
                            // the inputs are locked. Only the direct children in this.Controls are
                            // visited: text boxes become read-only, lists and buttons are
                            // disabled, and other control types, such as the confirmation check
                            // box, are left as they are.
                            if (by.ValidaConfirmadoMovimiento( decimal.Parse(Page.Request.Params["CodPresupuesto"].ToString()), Page.Request.Params["CodMovimientoPresupuesto"].ToString()))
                            {
		                        string sScript = "<script> alert('Este Movimiento no se puede Editar, Ya se encuentra Confirmado'); </script>";
		                        Page.RegisterStartupScript("Ventana", sScript);
		                        foreach (Control c in this.Controls)
		                        {
		                            if (c is TextBox)
		                            {
		                                TextBox t = (TextBox)c;
		                                t.ReadOnly = true;
		                            }
		                            else if (c is DropDownList)
		                            {
		                                DropDownList d = (DropDownList)c;
		                                d.Enabled = false;
		                            }
		                            else if (c is Button)
		                            {
		                                Button b = (Button)c;
		                                b.Enabled = false;
		                            }

		                        }
                            }
                        }										
                    }
                }
				catch (Exception ex)
				{
					// Load errors are logged through UtilHG.EventoCatch and the exception message
					// is shown in the label, while the page still renders.
					UtilHG.EventoCatch(ex);
					lblMensajes.Text = ex.Message;
				}
            }
        }
        private void MovimientoPresupuestoUC_Init(object sender, System.EventArgs e)
        {
            // Reads the certificate from session state; every later database call in this control
            // uses the Motor built here.
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }

        #region CódigoGenerado

        #region Web

        /// <summary>
        /// InitializeComponent runs before base.OnInit so the Init, Load and control handlers are
        /// attached before the Init event is raised. Reversing the order would skip
        /// MovimientoPresupuestoUC_Init and leave Motor null.
        /// </summary>
        override protected void OnInit(System.EventArgs e)
        {
            //
            // CODEGEN: Esta llamada es obligatoria por el Diseñador de Web Forms.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.txtCodPresupuesto.TextChanged += new EventHandler(txtCodPresupuesto_TextChanged);
            this.btnAceptar.Click += new EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.MovimientoPresupuestoUC_Init);

        }

        #endregion
        /// <summary>
        /// Fills the form from one stored movement. Exactly one row must come back; otherwise the
        /// count is reported (0 rows gives "Registros leidos=0") and the fields stay empty.
        /// </summary>
        private void CargarDatos(decimal CodPresupuesto, decimal CodMovimientoPresupuesto)
        { 
            try
            {
                using (MovimientoPresupuestoBD ClassBD = new MovimientoPresupuestoBD(Motor))
                {
                    ClassBD.Seleccionar(CodPresupuesto, CodMovimientoPresupuesto);
                    MovimientoPresupuestoDs.MovimientoPresupuesto_TCLDataTable tb = (MovimientoPresupuestoDs.MovimientoPresupuesto_TCLDataTable)ClassBD.DataSource;
                    if (tb.Rows.Count == 1)
                    {
                        MovimientoPresupuestoDs.MovimientoPresupuesto_TCLRow r =(MovimientoPresupuestoDs.MovimientoPresupuesto_TCLRow)tb.Rows[0];
                        txtCodPresupuesto.Text = CodPresupuesto.ToString();
                        using (PresupuestoDetBD ClassBD2 = new PresupuestoDetBD(Motor))
                        {
                        // The budget description comes from ValidaPresupuesto, the same lookup
                        // that txtCodPresupuesto_TextChanged and btnAceptar_Click use.
                        txtPresupuesto.Text = ClassBD2.ValidaPresupuesto(decimal.Parse(txtCodPresupuesto.Text));
                        }
                        txtFechaMovimiento.Text = r.FechaMovimiento.ToShortDateString();
                        txtNumeroCDP.Text = r.NumeroCDP.ToString();
                        // FindByValue returns null when the stored operation is not in the list.
                        // IndexOf then gives -1, and the list ends up with no selected item.
                        ddlCodOperacionPresupuestal.SelectedIndex = ddlCodOperacionPresupuestal.Items.IndexOf(ddlCodOperacionPresupuestal.Items.FindByValue(r.CodOperacionPresupuestal.ToString()));
                        txtDescripcion.Text = r.Descripcion.ToString();
                        if(!r.IsObsNull()) txtObs.Text = r.Obs.ToString();
                        // Confirmado is stored as "S" or "N". Any value other than "S" leaves the
                        // box unchecked.
                        if (r.Confirmado.ToString() == "S")  chkConfirmado.Checked = true;
                        else  chkConfirmado.Checked = false;
                    }
                    else
                    {
                        lblMensajes.Text = "No se puede editar. Registros leidos=" + tb.Rows.Count.ToString();
                    }
                }
			}
            catch (ApplicationException eUs)	
            {
                // Both catch branches hand the exception to UtilHGPrc.EventoCatch and show the
                // message it returns.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, eUs, "CL", "MovimientoPresupuestoUC");
			}
            catch (Exception eEx)
            {
                lblMensajes.Text =  UtilHGPrc.EventoCatch(Motor, eEx, "CL", "MovimientoPresupuestoUC");
			}
        }
        /// <summary>
        /// Runs on postback when the budget code changes. It clears the name and the message, looks
        /// the budget up, and reports when the budget does not exist or its state lacks the
        /// MOVIMIENTOS flag.
        /// </summary>
        private void txtCodPresupuesto_TextChanged(object sender, EventArgs e)
        {
            string sRta = "";
            lblMensajes.Text = "";
            txtPresupuesto.Text = "";
            string sError = "";
            try
            {
                using (PresupuestoDetBD pd = new PresupuestoDetBD(Motor))
                {
                    // A non-numeric code raises ApplicationException, which the catch below turns
                    // into the label text, so no lookup runs.
                    if (!Validar.EsNumero(txtCodPresupuesto.Text)) throw new ApplicationException("El Presupuesto no es valido.");
                    if (txtCodPresupuesto.Text != "" && Validar.EsNumero(txtCodPresupuesto.Text)) sRta = pd.ValidaPresupuesto(decimal.Parse(txtCodPresupuesto.Text));
                    int EstadoPto = pd.OpcionEstadoPresupuesto(decimal.Parse(txtCodPresupuesto.Text)) & MOVIMIENTOS;
                    // For a state of 6 (binary 110), 6 & 4 = 4 and movements are allowed. For a
                    // state of 3 (binary 011), 3 & 4 = 0 and the state error is set.
                    if ( txtCodPresupuesto.Text != "" && (pd.OpcionEstadoPresupuesto(decimal.Parse(txtCodPresupuesto.Text)) & MOVIMIENTOS) != MOVIMIENTOS) sError = "El Estado del presupuesto no admite Movimientos";
                }
                // A missing budget overrides the state message, so only one message is shown. When
                // the budget is found, its name fills txtPresupuesto even if the state error is
                // also set.
                if (sRta == "") sError = "El Presupuesto no existe";
                else txtPresupuesto.Text = sRta;
                lblMensajes.Text = sError;
            }
            catch (ApplicationException eUs)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, eUs, "CL", "MovimientoPresupuestoUC");
            }
            catch (Exception eEx)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, eEx, "CL", "MovimientoPresupuestoUC");
            }
        }

        //Boton Aceptar
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            // Validates the form, then inserts or updates depending on sModo. Error holds the
            // single message shown when a check fails.
            string Error = "";
            lblMensajes.Text = "";
            decimal CodPresupuesto, CodMovimiento;
            // Observations are sent as DBNull unless the box has text.
            object Obs = System.DBNull.Value;
            try
            {
                using (PresupuestoDetBD pd = new PresupuestoDetBD(Motor))
                {
                    // The budget checks form one chain: empty code, non-numeric code, unknown
                    // budget, then a state without the MOVIMIENTOS flag.
                    if (txtCodPresupuesto.Text == "") Error = "El Codigo del Presupuesto no es valido";
                    if (txtCodPresupuesto.Text != "" && !Validar.EsNumero(txtCodPresupuesto.Text)) Error = "El Codigo del Presupuesto no es valido";
                    else if (txtCodPresupuesto.Text != "" && pd.ValidaPresupuesto(decimal.Parse(txtCodPresupuesto.Text)) == "") Error = "El presupuesto no existe";
                    else if (txtCodPresupuesto.Text != "" && (pd.OpcionEstadoPresupuesto(decimal.Parse(txtCodPresupuesto.Text)) & MOVIMIENTOS) != MOVIMIENTOS) Error = "El Estado del presupuesto no admite Movimientos";
                }
                // This chain starts with a plain if, so a failing field check replaces any budget
                // message set above. For example, an unknown budget with a bad date shows only the
                // date message. Observations are limited to 250 characters.
                if ( !Validar.EsFecha(txtFechaMovimiento.Text) ) Error = "La Fecha del Movimiento no es valida";
                else if (ddlCodOperacionPresupuestal.Items.Count < 1) Error = "Seleccione una Operacion Presupuestal";
                else if (txtNumeroCDP.Text == "") Error = "Se requiere un Numero CDP del Movimiento";
                else if (txtDescripcion.Text == "") Error = "Se requiere una Descripcion del Movimiento";
                else if (txtObs.Text.Length > 250) Error = "Demasiados Caracteres en el Campo Observacion";
                // Nothing is written unless every check passed.
                if ( Error == "")
                {
                    if ( txtObs.Text != "" ) Obs = txtObs.Text;
                    using ( MovimientoPresupuestoBD ClassBD = new MovimientoPresupuestoBD(Motor) )
                    {
                    // Any Modo other than "I" or "U" writes nothing and shows a message instead.
                    if (sModo == "I")
                    {
                        // Insert mode takes the budget from the text box and asks
                        // ConsecutivoCodMovimiento for the new movement code. The record gets
                        // DateTime.Now alongside the parsed movement date, plus "S" or "N" from
                        // the check box.
                        CodPresupuesto =  decimal.Parse(txtCodPresupuesto.Text);
                        CodMovimiento = ClassBD.ConsecutivoCodMovimiento();
                        ClassBD.Insertar(CodPresupuesto, CodMovimiento, DateTime.Now, Fecha.ParseFecha(txtFechaMovimiento.Text), txtNumeroCDP.Text, ddlCodOperacionPresupuestal.SelectedValue,  txtDescripcion.Text, Obs, chkConfirmado.Checked ? "S" : "N", System.DBNull.Value);
                        RedireccionDesdeCRUD(null, null, "S", null);
                    }
                    else if (sModo == "U")
                    {
                        // Update mode keys the record by the request parameters, not by
                        // txtCodPresupuesto, so the budget and movement codes written are those
                        // named in the request.
                        CodPresupuesto =  decimal.Parse(Page.Request.Params["CodPresupuesto"]);
                        CodMovimiento =  decimal.Parse(Page.Request.Params["CodMovimientoPresupuesto"]);
                        ClassBD.Actualizar(CodPresupuesto, CodMovimiento, DateTime.Now, Fecha.ParseFecha(txtFechaMovimiento.Text), txtNumeroCDP.Text, ddlCodOperacionPresupuestal.SelectedValue, txtDescripcion.Text, Obs, chkConfirmado.Checked ? "S" : "N", System.DBNull.Value);
                        RedireccionDesdeCRUD(null, null, "S", null);
                    }
                    else lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                    }
                }
                else lblMensajes.Text =  Error;
            }
            catch (ApplicationException eUs)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, eUs, "CL", "MovimientoPresupuestoUC");
            }
            catch (Exception eEx)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, eEx, "CL", "MovimientoPresupuestoUC");
            }
        }
       
		#endregion	
		#endregion

		#region Miembros de IUserControl

        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true, true);
        }



        /// <summary>
        /// Deletes the movement named by the hidden fields, which are filled when the control is
        /// opened in "U" mode. Deletion is refused with an alert when the budget state lacks the
        /// ELIMINAR flag (for example, a state of 4 gives 4 &amp; 1 = 0). After a delete, the
        /// control redirects with "D".
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                using (PresupuestoDetBD pd = new PresupuestoDetBD(Motor))
                {
                //Validar si el Estado Actual del presupuesto admite Eliminacion
                if ((pd.OpcionEstadoPresupuesto(decimal.Parse(hdCodPresupuesto.Value)) & ELIMINAR) != ELIMINAR)
                {
		            string sScript = "<script> alert('Este Movimiento no se puede eliminar, El Estado del Presupuesto no lo permite'); </script>";
		            Page.RegisterStartupScript("Ventana", sScript);
                }
                else
                    {
                    using (MovimientoPresupuestoBD ClassBD = new MovimientoPresupuestoBD(Motor))
                    {
                    ClassBD.Borrar(decimal.Parse(hdCodPresupuesto.Value), decimal.Parse(hdCodMovimientoPresupuesto.Value));
                    }
                    RedireccionDesdeCRUD(null, null, "S", "D");
                    }
                }
            }
            catch (ApplicationException eUs)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, eUs, "CL", "MovimientoPresupuestoFltUC");
            }
            catch (Exception eEx)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, eEx, "CL", "MovimientoPresupuestoFltUC");
            }
        }
		#endregion
    }

}
