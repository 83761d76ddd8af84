/*
 * A filter user control for compensatory-hour records: the limit-type list chooses between a
 * cargo/grade search (value "1") and a vinculación search (value "2"), and the panel for that type
 * is shown. Each search turns the entered criteria into a command from
 * CompensatorioHorasPrc.CargarFiltro and hands it to the embedded FiltroEstandarUC1, which owns
 * the grid. Every grid row gets "Consultar" and "Eliminar" links: the first redirects to the edit
 * control with the row's keys, and the second deletes by those keys and reloads the grid. Motor is
 * built in Init from the session certificate and is shared by every database call and error
 * handler, so Init must run before any other handler.
 */
using EVROLIN.HG.Web;
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EvbeLio.CL.Proceso;
using EvbeLio.PP.BD;

namespace EvbeLio.CL.Web
{
    /// <summary>
    /// Hosted through the IUserControlFiltro base, which receives the Configuracion, Eliminar,
    /// Exportar and Descargar overrides at the end of the class.
    /// </summary>
    public class CompensatorioHorasFltUC : IUserControlFiltro
    {
        protected DropDownList ddlCodTipoLimite;
        protected TextBox txtEmpleado;
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected DropDownList ddlVinculacion;
        protected Panel paVinculacion;
        protected TextBox txtCodCargoEmpresa;
        protected Button btnCodCargoEmpresa;
        protected TextBox txtCargoEmpresa;
        protected DropDownList ddlGrado;
        protected Panel paCargoGrado;
        protected Label lblMensajes;
        protected Button btnAceptar;
        protected TextBox txtHoras;
        protected FiltroEstandarUC FiltroEstandarUC1;
        /// <summary>
        /// Created once per request in CompensatorioHorasFltUC_Init. Every BD/Prc object and every
        /// EventoCatch call below uses it.
        /// </summary>
        Motor Motor;
        
        void Page_Load(object sender, EventArgs e)
        {
            try
            {
                Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
                Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());

                // The lookup buttons get client onclick scripts built from the code and name text
                // boxes' ClientIDs, so the client-side search can write into those boxes.
                btnCodCargoEmpresa.Attributes.Add("onclick", BuscarCLJs.BuscarCargoEmpresaConPostBackIl("", txtCodCargoEmpresa.ClientID, txtCargoEmpresa.ClientID));
                btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
                // Only the first load resets the form, so later postbacks keep what the user
                // typed.
                if (!this.IsPostBack)
                    EstablecerEstados();

                // Utilizar la manual acorde con el tipo
                switch (ddlCodTipoLimite.SelectedValue)
                {
                    // This switch runs on every load, postbacks included, so the standard filter
                    // always uses the view/filter pair that matches the current selection. Any
                    // other value leaves the filter control's previous settings unchanged.
                    case "1":
                        FiltroEstandarUC1.FiltroVistaManual = "COMPENSATORIOHORASCARGO_VUCL";
                        FiltroEstandarUC1.FiltroManual = "COMPENSATORIOHORASFLTUCCARGO";
                        break;
                    case "2":
                        FiltroEstandarUC1.FiltroVistaManual = "COMPENSATORIOHORASVINC_VUCL";
                        FiltroEstandarUC1.FiltroManual = "COMPENSATORIOHORASFLTUCVINC";
                        break;
                }
            }
            catch (ApplicationException ex)
            {
                // Both catch blocks do the same thing: the exception goes through EventoCatch with
                // the module and control names, and the returned text is shown in the message
                // label.
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioHorasFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioHorasFltUC");
            }
        }
        protected override void OnInit(EventArgs e)
        {
            // Handlers are wired before base.OnInit raises the Init event. Without this order
            // CompensatorioHorasFltUC_Init would not be attached in time and Motor would stay
            // null.
            this.InitializeComponent();
            base.OnInit(e);
        }
        private void InitializeComponent() {
            this.FiltroEstandarUC1.Filtro_RowDataBound += new System.Action<object,System.Web.UI.WebControls.GridViewRowEventArgs>(this.FiltroEstandarUC1_Filtro_RowDataBound);
            this.FiltroEstandarUC1.Filtro_BtnOpcional_Click += new System.Action<object,System.EventArgs,System.Web.UI.WebControls.GridViewRow>(this.FiltroEstandarUC1_Filtro_BtnOpcional_Click);
            this.FiltroEstandarUC1.Filtro_BtnConsultarPersonalizado_Click += new System.Action<object,System.EventArgs,System.Web.UI.WebControls.GridViewRow>(this.FiltroEstandarUC1_Filtro_BtnConsultarPersonalizado_Click);
            this.ddlCodTipoLimite.SelectedIndexChanged += new System.EventHandler(this.ddlCodTipoLimite_SelectedIndexChanged);
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.txtCodCargoEmpresa.TextChanged += new System.EventHandler(this.txtCodCargoEmpresa_TextChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.CompensatorioHorasFltUC_Init);
        }
        private void CompensatorioHorasFltUC_Init(object sender, EventArgs e)
        {
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }
        

        /// <summary>
        /// Resets the employee name and the vinculación list, checks that the code is numeric and
        /// that ValidaEmpleado returns a non-empty name, then fills ddlVinculacion with that
        /// employee's vinculaciones. Example: "12a" fails EsNumero, so the label shows "El Código
        /// del Empleado no es válido" and the list stays empty.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            string sEmpleado= "";
            lblMensajes.Text = "";
            txtEmpleado.Text = "";
            ddlVinculacion.Items.Clear();
            try
            {
                using (ClasesGeneralesBD oClasesGeneralesBD = new ClasesGeneralesBD(Motor))
                {
                    if (txtCodEmpleado.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
                    {
                        sEmpleado = oClasesGeneralesBD.ValidaEmpleado(Decimal.Parse(txtCodEmpleado.Text));
                        if (sEmpleado != "")
                        {
                            /**VINCULACION**/
                            VinculacionesLsSel2 oVinculacionesLsSel = new VinculacionesLsSel2(Motor, true, long.Parse(txtCodEmpleado.Text));
                            oVinculacionesLsSel.CargarDatos();
                            ddlVinculacion.DataSource = oVinculacionesLsSel.DataSource;
                            ddlVinculacion.DataTextField = oVinculacionesLsSel.DataTextField;
                            ddlVinculacion.DataValueField = oVinculacionesLsSel.DataValueField;
                            ddlVinculacion.DataBind();
                        }
                        else
                            throw new ApplicationException("El Empleado no existe");
                    }
                    else
                    {
                        ddlVinculacion.Items.Clear();
                        throw new ApplicationException("El Código del Empleado no es válido");
                    }
                }
                // This check runs after the using block, so an existing employee with no
                // vinculaciones still gets a message.
                if (ddlVinculacion.Items.Count == 0)
                {
                    throw new ApplicationException("No existe vinculacion para este empleado");
                }
            }
            catch (ApplicationException ex)
            {
                // An ApplicationException shows only its message. Any other exception shows its
                // full ToString text.
                lblMensajes.Text = ex.Message;
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.ToString();
            }
        }
        
        /// <summary>
        /// Looks up the cargo name and puts it in txtCargoEmpresa, then binds the grade list for
        /// that cargo. An empty code or an unknown cargo throws before the grade list is rebound,
        /// so the previous grades stay in ddlGrado.
        /// </summary>
        private void txtCodCargoEmpresa_TextChanged(object sender, EventArgs e)
        {
            string sCargo= "";
            lblMensajes.Text = "";
            try
            {
                using (ClasesGeneralesBD oClasesGeneralesBD = new ClasesGeneralesBD(Motor))
                {
                    if (txtCodCargoEmpresa.Text != "")
                    {
                        sCargo = oClasesGeneralesBD.ValidaCargoEmpresa(txtCodCargoEmpresa.Text, 0);
                        txtCargoEmpresa.Text = sCargo;
                    }
                    else
                        throw new ApplicationException("El Codigo del no es valido");

                    if (sCargo == "")
                        throw new ApplicationException("El Cargo no existe");
                }
                using (VinculacionDetBD oVinculacionDetBD = new VinculacionDetBD(Motor))
                {
                    #region GradosVinculacion
                    GradoVinculacionLsSel oGradoVinculacion = new GradoVinculacionLsSel(Motor, true, txtCodCargoEmpresa.Text, "0");
                    // The grade list asks the loader for its "all" item and not its "none" item.
                    oGradoVinculacion.AgregarItemTodo = true;
                    oGradoVinculacion.AgregarItemNinguno = false;
                    oGradoVinculacion.CargarDatos();
                    ddlGrado.DataSource = oGradoVinculacion.DataSource;
                    ddlGrado.DataTextField = oGradoVinculacion.DataTextField;
                    ddlGrado.DataValueField = oGradoVinculacion.DataValueField;
                    ddlGrado.DataBind();
                    #endregion

                   
                }
                
                
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = ex.Message;
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.ToString();
            }
        }
        
        /// <summary>
        /// The panels are switched without clearing their inputs, and the search is then rerun. By
        /// this point Page_Load has already seen the new posted value and pointed the filter at the
        /// matching view.
        /// </summary>
        private void ddlCodTipoLimite_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlCodTipoLimite.SelectedValue.Equals("1"))
            {
                paCargoGrado.Visible = true;
                paVinculacion.Visible = false;
            }
            if (ddlCodTipoLimite.SelectedValue.Equals("2"))
            {
                paCargoGrado.Visible = false;
                paVinculacion.Visible = true;
            }
            // the search button's load, with its messages
            btnAceptar_Click(sender, e);
        }
        
        /// <summary>
		/// Establece los Estados del Formulario para cambio o modificación.
		/// </summary>
		public void EstablecerEstados()
        {
            // Shows the panel for the selected type and clears that panel's inputs. A selection
            // other than "1" or "2" changes nothing.
            if (ddlCodTipoLimite.SelectedValue == "1")
            {
                paCargoGrado.Visible = true;
                paVinculacion.Visible = false;
                txtCodCargoEmpresa.Text = "";
                txtCargoEmpresa.Text = "";
                ddlGrado.Items.Clear();
            }
            if (ddlCodTipoLimite.SelectedValue == "2")
            {
                paCargoGrado.Visible = false;
                paVinculacion.Visible = true;
                txtCodEmpleado.Text = "";
                ddlVinculacion.Items.Clear();
            }
        }
        /// <summary>
        /// Wraps CargarDataGrid so that validation failures and query errors are reported in
        /// lblMensajes.
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                CargarDataGrid();
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text =EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor,ex, "CL", "CompensatorioHorasFltUC"); 
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex,"CL", "CompensatorioHorasFltUC");
            }
        }

        /// <summary>
        /// Validaciones del lado el servidor para el formulario.
        /// </summary>
        public void ValidarFormulario()
        {
            // Empty fields pass, and only non-empty ones must be numeric. Example: txtHoras "abc"
            // throws here, before any query runs.
            if (txtCodCargoEmpresa.Text != "" && !EVROLIN.HG.Comun.Validar.EsNumero(txtCodCargoEmpresa.Text))
                throw new ApplicationException("El Código del Cargo no tiene el formato correcto");
            if (txtHoras.Text != "" && !EVROLIN.HG.Comun.Validar.EsNumero(txtHoras.Text))
                throw new ApplicationException("El campo Horas no tiene el formato correcto");
            if (txtCodEmpleado.Text != "" && !EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
                throw new ApplicationException("El campo CodEmpleado no tiene el formato correcto"); 
        }

        /// <summary>
        /// Carga la grilla
        /// </summary>
        public void CargarDataGrid()
        {
            // The label is cleared first, and then ValidarFormulario may throw, which stops the
            // load before the database is touched.
            lblMensajes.Text = "";
            ValidarFormulario();
            object CODCARGOEMPRESA;
            // Each blank input becomes DBNull.Value, and a filled one is passed as its text.
            // Example: only Horas "8" gives CODCARGOEMPRESA, CODGRADO, NUMVINCULACION and
            // CODEMPLEADO as DBNull and HORAS as "8". Inputs in the hidden panel are still read,
            // because switching type does not clear them.
            if (txtCodCargoEmpresa.Text == "")
                CODCARGOEMPRESA = DBNull.Value;
            else
                CODCARGOEMPRESA = txtCodCargoEmpresa.Text;

            object CODGRADO;
            if (ddlGrado.SelectedValue == "")
                CODGRADO = DBNull.Value;
            else
                CODGRADO = ddlGrado.SelectedValue;

            object HORAS;
            if (txtHoras.Text == "")
                HORAS = DBNull.Value;
            else
                HORAS = txtHoras.Text;

            object NUMVINCULACION;
            if (ddlVinculacion.SelectedValue == "")
                NUMVINCULACION = DBNull.Value;
            else
                NUMVINCULACION = ddlVinculacion.SelectedValue;

            object CODEMPLEADO;
            if (txtCodEmpleado.Text == "")
                CODEMPLEADO = DBNull.Value;
            else
                CODEMPLEADO = txtCodEmpleado.Text;

            System.Web.UI.WebControls.GridView GridView;
            using (CompensatorioHorasPrc oCompensatorioHorasPrc = new CompensatorioHorasPrc(Motor))
            {
                // The selected limit type is parsed to an int and passed along with the five
                // criteria. The filter control then loads its data from the returned command.
                System.Data.IDbCommand ConsultaCmd = oCompensatorioHorasPrc.CargarFiltro(int.Parse(ddlCodTipoLimite.SelectedValue), CODCARGOEMPRESA, CODGRADO, HORAS, NUMVINCULACION, CODEMPLEADO);
                FiltroEstandarUC1.CargarDatosCommand(ConsultaCmd);
            }
            // The filter's grid is cast to GridView. Columns 0 and 1 are hidden and 2 and 3 are
            // shown before binding, so the grid needs at least four columns.
            GridView = (System.Web.UI.WebControls.GridView)FiltroEstandarUC1.FiltroRegilla;
            GridView.Columns[0].Visible = false;
            GridView.Columns[1].Visible = false;
            GridView.Columns[2].Visible = true;
            GridView.Columns[3].Visible = true;
            GridView.DataBind();
        }
        

        /// <summary>
        /// The visible panel decides which keys are read from the clicked row. Cell positions come
        /// from the filter's reserved-field lookup by column name, not from fixed indexes. After
        /// each delete the grid is reloaded so it reflects the change.
        /// </summary>
        private void FiltroEstandarUC1_Filtro_BtnOpcional_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            try
            {
                string CODCARGOEMPRESA, CODGRADO;
                decimal NUMVINCULACION;
                using (CompensatorioHorasPrc oCompensatorioHorasPrc = new CompensatorioHorasPrc(Motor))
                {
                    if (paCargoGrado.Visible)
                    {
                        int intCampoBusqueda;
                        intCampoBusqueda = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODCARGOEMPRESA");
                        int intCampoBusqueda2;
                        intCampoBusqueda2 = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODGRADO");

                        CODCARGOEMPRESA = gridViewRow.Cells[intCampoBusqueda].Text;
                        CODGRADO = gridViewRow.Cells[intCampoBusqueda2].Text;

                        oCompensatorioHorasPrc.Eliminar(CODCARGOEMPRESA, CODGRADO);

                        CargarDataGrid();
                    }
                    if (paVinculacion.Visible)
                    {
                        int intCampoBusqueda;
                        intCampoBusqueda = FiltroEstandarUC1.ObtenerPosicionCamposReservados("NUMVINCULACION");
                        // The vinculación cell text is parsed as a decimal. Text that is not
                        // numeric throws, and the general catch below reports it.
                        NUMVINCULACION = Decimal.Parse(gridViewRow.Cells[intCampoBusqueda].Text);
                        oCompensatorioHorasPrc.Eliminar(NUMVINCULACION);
                        CargarDataGrid();
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioHorasFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioHorasFltUC");
            }
        }

        /// <summary>
        /// Stores a Navegar with a URL back to this filter, then redirects to CompensatorioHorasUC
        /// in mode U with the row's keys in the query string.
        /// </summary>
        private void FiltroEstandarUC1_Filtro_BtnConsultarPersonalizado_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            try
            {
                /**Variables para navegacion en el paginador **/
                Session["Navegar"] = new Navegar(enumModoNavegar.CONFIGURADO, "Default.aspx?IdMenu=CLCOLH&IdControl=CL/CompensatorioHorasFltUC");
                string CODCARGOEMPRESA, CODGRADO, NUMVINCULACION;
                if (paCargoGrado.Visible)
                {
                    int intCampoBusqueda;
                    intCampoBusqueda = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODCARGOEMPRESA");
                    int intCampoBusqueda2;
                    intCampoBusqueda2 = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODGRADO");

                    CODCARGOEMPRESA = gridViewRow.Cells[intCampoBusqueda].Text;
                    CODGRADO = gridViewRow.Cells[intCampoBusqueda2].Text;
                    // The type 1 redirect carries the cargo code and grade taken from the row's
                    // reserved columns.
                    Response.Redirect("Default.aspx?IdMenu=CLCOLH&IdControl=CL/CompensatorioHorasUC&Modo=U&Tipo=1&CodCargo=" + CODCARGOEMPRESA + "&Grado=" + CODGRADO);
                }
                if (paVinculacion.Visible)
                {
                    int intCampoBusqueda;
                    intCampoBusqueda = FiltroEstandarUC1.ObtenerPosicionCamposReservados("NUMVINCULACION");

                    NUMVINCULACION = gridViewRow.Cells[intCampoBusqueda].Text;
                    // The type 2 redirect carries only the vinculación number.
                    Response.Redirect("Default.aspx?IdMenu=CLCOLH&IdControl=CL/CompensatorioHorasUC&Modo=U&Tipo=2&NumVinculacion=" + NUMVINCULACION);
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioHorasFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioHorasFltUC");
            }
        }

        /// <summary>
        /// Only data rows get this treatment. The two link buttons, found by the IDs the filter
        /// control exposes, are shown and relabeled, and their clicks reach the Consultar and
        /// Eliminar handlers above.
        /// </summary>
        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                LinkButton lnkbtnOpcional = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonOpcionalID);
                LinkButton lnkbtnConsPersonalizado = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonConsultarPersonalizado);
                lnkbtnConsPersonalizado.Visible = true;
                lnkbtnConsPersonalizado.Text = "Consultar";
                lnkbtnOpcional.Visible = true;
                lnkbtnOpcional.Text = "Eliminar";
            }
        }
        public override void Configuracion()
        {           
            // Passes three fixed flags to the base's button setup.
            ConfigurarBotones(false, true, true); 
        }
        public override void Eliminar(System.Collections.Generic.Dictionary<String, String> ParametrosReservados)
        {
        }
        public override void Exportar()
        {
            // Export is handed to the embedded standard filter, which owns the grid data.
            FiltroEstandarUC1.Exportar();
        }
        public override void Descargar(System.Collections.Generic.Dictionary<String, String> ParametrosReservados)
        {
        }
    }
}
