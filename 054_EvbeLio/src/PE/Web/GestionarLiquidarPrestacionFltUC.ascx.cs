/*
 * Builds a search filter over prestación records and sends the user from a result row to the page
 * that handles it. OnInit creates a Motor from the session "Certificado", builds the
 * ClasesGeneralesPrc helper on it and attaches this class's handlers to the standard filter
 * control. Page_Load then names the filter's view and fills the dropdowns, but only on the first
 * request. A search validates the inputs, builds a command from every filter field and binds it to
 * the filter control's grid. Row binding looks up each record to label and enable the row buttons,
 * and each button handler redirects with that row's CODPRESTACIONECONOMICA value.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.Proceso;
using EVROLIN.HG.Web;


namespace EvbeLio.PE.Web
{
    /// <summary>
    /// Overrides Configuracion, Eliminar, Exportar and Descargar from the IUserControlFiltro base
    /// and places its own search fields on top of FiltroEstandarUC1.
    /// </summary>
    public class GestionarLiquidarPrestacionFltUC : EVROLIN.HG.Web.IUserControlFiltro
    {
        /// <summary>
        /// Runs the bound query, owns the result grid and raises the row-bound and row-button
        /// events handled below; it also reports the column position of reserved fields such as
        /// CODPRESTACIONECONOMICA.
        /// </summary>
        protected EVROLIN.HG.Web.FiltroEstandarUC FiltroEstandarUC1;
        /// <summary>
        /// Created in OnInit from the session certificate and shared by every process object and
        /// error-logging call here, so it has to exist before Page_Load or any event handler runs.
        /// </summary>
        private Motor motor;
        private ClasesGeneralesPrc prcClasesGenerales;
        private EVROLIN.HG.Web.OpcionesFiltroUC ucOpcionesFiltro;
        protected TextBox txtFechaSolicitud;
        protected TextBox txtNumeroSolicitud;
        protected TextBox txtFechaRadicacionNURF;
        protected TextBox txtNumeroRadicacionNURF;
        protected DropDownList ddlGenericoPrestacion;
        protected DropDownList ddlPrestacionPrincipal;
        protected DropDownList ddlClasificacion;
        protected DropDownList ddlEstadoPrestacion;
        protected DropDownList ddlTipoConsulta;
        protected TextBox txtCodEmpleado;
        protected Button btnEmpleado;
        protected TextBox txtEmpleado;
        protected Button btnBuscar;
        protected Label lblMensajes;

        /// <summary>
        /// The message label is cleared on every request so an earlier error does not stay on
        /// screen. The dropdowns are filled only when the page is not a postback, so later
        /// postbacks keep the user's selections instead of reloading the lists.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            lblMensajes.Text = string.Empty;
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());//Carga de scrip
            // Passes the client IDs of the code and name text boxes so the client-side employee
            // search can write its result back into both of them.
            btnEmpleado.Attributes.Add("onclick", BuscarPEJs.BuscarEmpleadoDocenteIl(motor, txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            FiltroEstandarUC1.FiltroVistaManual = "LIQUIDARPRESTACION_VUPE";
            FiltroEstandarUC1.FiltroManual = "LIQUIDARPRESTACIONFLTUC";
            if (!this.Page.IsPostBack)
                CargueInicial();
        }

        /// <summary>
        /// The Motor and the helper are built before base.OnInit and InitializeComponent, so they
        /// are ready when the handlers attached there and Page_Load first use them.
        /// </summary>
        protected override void OnInit(System.EventArgs e)
        {
            motor = new Motor((Certificado)((System.Web.UI.Page)this.Page).Session["Certificado"]);
            prcClasesGenerales = new ClasesGeneralesPrc(motor);
            base.OnInit(e);
            InitializeComponent();
        }


        /// <summary>
        /// The order matters: the generic list is filled first because the principal list is loaded
        /// from its selected value. If any call throws, the message is shown and the lists after it
        /// stay empty.
        /// </summary>
        private void CargueInicial()
        {
            try
            {
                //Seleccionar los campos que se van a mostrar en el DropDownList del Filtro.
                LsSel oLsSel = prcClasesGenerales.CargarListaTipoPrestacionSolicitud(-1, false, true, false);

                //Realizar la carga del DropDownList del filtro.
                UtilUC.CargarLista(ddlGenericoPrestacion, oLsSel);
                // A blank or whitespace selection becomes -1. For example, a selected value of "3"
                // loads the types for 3, and an empty list passes -1.
                oLsSel = prcClasesGenerales.CargarListaTipoPrestacion((string.IsNullOrWhiteSpace(ddlGenericoPrestacion.SelectedValue) ? -1 : Convert.ToDecimal(ddlGenericoPrestacion.SelectedValue)), true, false, false);
                UtilUC.CargarLista(ddlPrestacionPrincipal, oLsSel);
                oLsSel = prcClasesGenerales.CargarListaClasificacion(true, false, false);
                UtilUC.CargarLista(ddlClasificacion, oLsSel);
                oLsSel = prcClasesGenerales.CargarListaEstadoPrestacion(true, false, false);
                UtilUC.CargarLista(ddlEstadoPrestacion, oLsSel);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Event subscriptions are not kept between requests, so OnInit must attach these six
        /// handlers again on every request, before the filter control raises any of them.
        /// </summary>
        private void InitializeComponent()
        {
            FiltroEstandarUC1.Filtro_RowDataBound += new System.Action<object, GridViewRowEventArgs>(FiltroEstandarUC1_Filtro_RowDataBound);
            FiltroEstandarUC1.Filtro_BtnConsultarPersonalizado_Click += new System.Action<object, EventArgs, GridViewRow>(Filtro_BtnConsultarPersonalizado_Click);
            FiltroEstandarUC1.Filtro_BtnOpcional_Click += new System.Action<object, EventArgs, GridViewRow>(FiltroEstandarUC1_Filtro_BtnOpcional_Click);
            FiltroEstandarUC1.Filtro_BtnOpcional2_Click += new System.Action<object, EventArgs, GridViewRow>(FiltroEstandarUC1_Filtro_BtnOpcional2_Click);
            FiltroEstandarUC1.Filtro_BtnOpcional3_Click += new System.Action<object, EventArgs, GridViewRow>(FiltroEstandarUC1_Filtro_BtnOpcional3_Click);
            FiltroEstandarUC1.Filtro_BtnOpcional4_Click += new System.Action<object, EventArgs, GridViewRow>(FiltroEstandarUC1_Filtro_BtnOpcional4_Click);
        }

        /// <summary>
        /// Validation runs first and throws on bad input. In that case CargarFiltro is skipped and
        /// only the exception message is shown.
        /// </summary>
        protected void btnBuscar_Click(object sender, EventArgs e)
        {
            try
            {
                ValidarFormulario();
                CargarFiltro();
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }


        /// <summary>
        /// Validar campos de texto
        /// </summary>
        private void ValidarFormulario()
        {
            // An empty date is allowed. Only non-empty trimmed text is checked with
            // Validar.EsFecha, so "" passes but unparseable text stops the search.
            if (!string.IsNullOrEmpty(txtFechaSolicitud.Text.Trim()) && !EVROLIN.HG.Comun.Validar.EsFecha(txtFechaSolicitud.Text.Trim()))
                throw new ApplicationException("La fecha de solicitud no es válida.");

            if (!string.IsNullOrEmpty(txtFechaRadicacionNURF.Text.Trim()) && !EVROLIN.HG.Comun.Validar.EsFecha(txtFechaRadicacionNURF.Text.Trim()))
                throw new ApplicationException("La fecha de radicación NURF no es válida.");

            // The returned value is not used here. Only an exception from ValidarEmpleadoDocente
            // stops the search.
            if (!string.IsNullOrEmpty(txtCodEmpleado.Text.Trim()))
                prcClasesGenerales.ValidarEmpleadoDocente(txtCodEmpleado.Text);
        }

        /// <summary>
        /// Realiza la carga de filtro 
        /// </summary>
        private void CargarFiltro(Int32 page = 0)
        {
            // An ApplicationException is logged under the "PE" module and any other exception
            // under "VT". In both cases the text returned by UtilHGPrc.EventoCatch is shown in the
            // label.
            try
            {
                GestionarPrestacionPrc prcGestionarPrestacion = new GestionarPrestacionPrc(motor);
                // Text boxes are passed trimmed and dropdowns as their raw selected values, in the
                // order CargarFiltro declares its parameters.
                IDbCommand cmd = prcGestionarPrestacion.CargarFiltro(txtFechaSolicitud.Text.Trim(), txtNumeroSolicitud.Text.Trim(), txtFechaRadicacionNURF.Text.Trim(), txtNumeroRadicacionNURF.Text.Trim(), ddlGenericoPrestacion.SelectedValue, ddlPrestacionPrincipal.SelectedValue, ddlClasificacion.SelectedValue, txtCodEmpleado.Text.Trim(), ddlEstadoPrestacion.SelectedValue, ddlTipoConsulta.SelectedValue);

                // The sort order is set before CargarDatosCommand so that it takes effect when the
                // command's data is loaded.
                FiltroEstandarUC1.FiltroCampoOrden = "ORDENMIGRACION, ORDENESTADO, ORDENTRAMITE, ORDENRECURSOREPOSICION, FECHASOLICITUD";
                FiltroEstandarUC1.CargarDatosCommand(cmd);
                // Columns are addressed by fixed index: 0 and 1 are hidden, and 2 through 6 are
                // shown. The indexes must match the grid layout that the filter control builds.
                GridView Regilla = (GridView)FiltroEstandarUC1.FiltroRegilla;
                Regilla.Columns[0].Visible = false;
                Regilla.Columns[1].Visible = false;
                Regilla.Columns[2].Visible = true;
                Regilla.Columns[3].Visible = true;
                Regilla.Columns[4].Visible = true;
                Regilla.Columns[5].Visible = true;
                Regilla.Columns[6].Visible = true;
                // The handler is attached after the data is loaded but before DataBind, so
                // Regilla_RowDataBound runs for every row of this bind.
                Regilla.RowDataBound += new GridViewRowEventHandler(Regilla_RowDataBound);
                Regilla.DataBind();

            }
            catch (ApplicationException ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.motor, ex, "PE", "GestionarLiquidarPrestacionFltUC");
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.motor, ex, "VT", "GestionarLiquidarPrestacionFltUC");
            }
        }

        /// <summary>
        /// DatGridRow
        /// </summary>
        protected void Regilla_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                //Ocultar el link text pagar cuando la prestación no se liquido.
                String strSiguienteAccion = e.Row.Cells[24].Text.Trim();
                // An empty bound cell renders as "&nbsp;" rather than an empty string, so both
                // forms mean the claim has no next action. Cells 24 and 25 are fixed positions and
                // must match the column order of the bound query.
                if (string.IsNullOrEmpty(strSiguienteAccion) || strSiguienteAccion == "&nbsp;")
                {
                    e.Row.Cells[25].Text = "";
                }
            }
        }

        /// <summary>
        /// Reads the record code from cell 3 and converts it to decimal, so non-numeric text throws
        /// and ends up in the label. It stores a Navegar entry for GestionarPrestacionUC in the
        /// session and then redirects to the same URL.
        /// </summary>
        protected void dgGestionarLiquidar_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                Decimal intCodPrestacionEconomica = Convert.ToDecimal(e.Item.Cells[3].Text);
                Session["Navegar"] = new Navegar(enumModoNavegar.Nuevo, "Default.aspx?IdMenu=PEDCGL&IdControl=PE/GestionarPrestacionUC&CodPrestacionEconomica=" + intCodPrestacionEconomica.ToString());
                Response.Redirect("Default.aspx?IdMenu=PEDCGL&IdControl=PE/GestionarPrestacionUC&CodPrestacionEconomica=" + intCodPrestacionEconomica.ToString());
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }

        }

        /// <summary>
        /// Follows the same steps as the delete handler (cell 3, session Navegar entry, redirect),
        /// but targets LiquidacionPrestacionUC.
        /// </summary>
        protected void dgGestionarLiquidar_EditCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                Decimal intCodPrestacionEconomica = Convert.ToDecimal(e.Item.Cells[3].Text);
                Session["Navegar"] = new Navegar(enumModoNavegar.Nuevo, "Default.aspx?IdMenu=PEDCGL&IdControl=PE/LiquidacionPrestacionUC&CodPrestacionEconomica=" + intCodPrestacionEconomica.ToString());
                Response.Redirect("Default.aspx?IdMenu=PEDCGL&IdControl=PE/LiquidacionPrestacionUC&CodPrestacionEconomica=" + intCodPrestacionEconomica.ToString());
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Runs the search again, passing the new page index to CargarFiltro, but only on a
        /// postback.
        /// </summary>
        protected void dgGestionarLiquidar_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {

            if (Page.IsPostBack)
                CargarFiltro(e.NewPageIndex);
        }

        /// <summary>
        /// The name is cleared first, so an empty code, or a code that makes ValidarEmpleadoDocente
        /// throw, never leaves the previous employee's name on screen. A valid code fills the name
        /// from the method's return value.
        /// </summary>
        protected void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                txtEmpleado.Text = string.Empty;
                if (!string.IsNullOrEmpty(txtCodEmpleado.Text))
                    txtEmpleado.Text = prcClasesGenerales.ValidarEmpleadoDocente(txtCodEmpleado.Text);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Reloads the principal list whenever the generic selection changes. A blank selection
        /// maps to -1, as in CargueInicial.
        /// </summary>
        protected void ddlGenericoPrestacion_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                //Seleccionar los campos que se van a mostrar en el DropDownList del Filtro.
                LsSel oLsSel = prcClasesGenerales.CargarListaTipoPrestacion((string.IsNullOrWhiteSpace(ddlGenericoPrestacion.SelectedValue) ? -1 : Convert.ToDecimal(ddlGenericoPrestacion.SelectedValue)), true, false, false);

                //Realizar la carga del DropDownList del filtro.
                UtilUC.CargarLista(ddlPrestacionPrincipal, oLsSel);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Follows the same steps as the delete handler (cell 3, session Navegar entry, redirect),
        /// but targets BeneficiarioPrestacionUC.
        /// </summary>
        protected void dgGestionarLiquidar_CancelCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                Decimal intCodPrestacionEconomica = Convert.ToDecimal(e.Item.Cells[3].Text);

                Session["Navegar"] = new Navegar(enumModoNavegar.Nuevo, "Default.aspx?IdMenu=PEDCGL&IdControl=PE/BeneficiarioPrestacionUC&CodPrestacionEconomica=" + intCodPrestacionEconomica.ToString());
                Response.Redirect("Default.aspx?IdMenu=PEDCGL&IdControl=PE/BeneficiarioPrestacionUC&CodPrestacionEconomica=" + intCodPrestacionEconomica.ToString());
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// For each data row, this reads the record code from the reserved column position and
        /// loads the record, which means one lookup per row. It derives two flags: esMigracion when
        /// ESMIGRACION equals "S", and esTutela when CODTIPOTRAMITE equals 2. For example, "N" with
        /// 1 enables the first four buttons, "S" with 1 disables them all, and "N" with 2 also
        /// disables them all.
        /// </summary>
        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                int lngPosicionCodPrestacionEconomica = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODPRESTACIONECONOMICA");
                decimal lngCodPrestacionEconomica = Convert.ToDecimal(e.Row.Cells[lngPosicionCodPrestacionEconomica].Text);

                bool esMigracion;
                bool esTutela;
                // The using block disposes the process object as soon as the two flags have been
                // read.
                using (PrestacionEconomicaPrc prcPrestacionEconomica = new PrestacionEconomicaPrc(motor))
                {
                    FendaNo.Modelo.PE.PrestacionEconomica_MPE oPrestacionEconomica = prcPrestacionEconomica.Seleccionar(lngCodPrestacionEconomica);
                    esMigracion = oPrestacionEconomica.ESMIGRACION == "S";
                    esTutela = oPrestacionEconomica.CODTIPOTRAMITE == 2;
                }

                // Each button is found by the ID the filter control exposes and cast to
                // LinkButton, so a missing or differently typed control throws during binding.
                LinkButton btnGestionar = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonConsultarPersonalizado);
                btnGestionar.Text = "Gestionar";
                btnGestionar.Enabled = !esMigracion;
                LinkButton btnConsultar = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonOpcionalID);
                btnConsultar.Text = "Consultar";
                btnConsultar.Enabled = !esMigracion;
                LinkButton btnActos = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonOpcional2ID);
                btnActos.Text = "Actos";
                btnActos.Enabled = !esMigracion;
                LinkButton btnProceso = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonOpcional3ID);
                btnProceso.Text = "Proceso";
                btnProceso.Enabled = !esMigracion;
                LinkButton btnConsultarFallo = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonOpcional4ID);
                btnConsultarFallo.Text = "Consultar Fallo";
                // Consultar Fallo is disabled for every row, whatever the flags say.
                btnConsultarFallo.Enabled = false;

                //Desactivar los botones para boton pago por tutela        
                if (esTutela)
                {
                    btnGestionar.Enabled = false;
                    btnConsultar.Enabled = false;
                    btnActos.Enabled = false;
                    btnProceso.Enabled = false;
                    btnConsultarFallo.Enabled = false;
                }
            }
        }

        /// <summary>
        /// The cell text is added to the URL as it stands, with no decimal conversion, unlike the
        /// cell-3 handlers. The target is GestionarPrestacionUC with Modo=U.
        /// </summary>
        private void Filtro_BtnConsultarPersonalizado_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            try
            {
                int lngPosicionCodPrestacionEconomica = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODPRESTACIONECONOMICA");

                string intCodPrestacionEconomica = gridViewRow.Cells[lngPosicionCodPrestacionEconomica].Text;
                Response.Redirect("Default.aspx?IdMenu=PEDCGL&IdControl=PE/GestionarPrestacionUC&CodPrestacionEconomica=" + intCodPrestacionEconomica + "&Modo=U");
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Redirects to the document validation query page, using the code read from the same
        /// reserved column as the other row buttons.
        /// </summary>
        private void FiltroEstandarUC1_Filtro_BtnOpcional_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            try
            {
                int lngPosicionCodPrestacionEconomica = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODPRESTACIONECONOMICA");

                string intCodPrestacionEconomica = gridViewRow.Cells[lngPosicionCodPrestacionEconomica].Text;
                Response.Redirect("FM/ValidacionDocumental/Consultar?IdMenu=PEDCGL&codPrestacionEconomica=" + intCodPrestacionEconomica);
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Redirects to the acts editor for the row's record code.
        /// </summary>
        private void FiltroEstandarUC1_Filtro_BtnOpcional2_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            try
            {
                int lngPosicionCodPrestacionEconomica = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODPRESTACIONECONOMICA");

                string intCodPrestacionEconomica = gridViewRow.Cells[lngPosicionCodPrestacionEconomica].Text;
                Response.Redirect("PE/PrestacionActo/Editar?IdMenu=PEDCGL&codPrestacionEconomica=" + intCodPrestacionEconomica);
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Redirects to the process page for the row's record code.
        /// </summary>
        private void FiltroEstandarUC1_Filtro_BtnOpcional3_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            try
            {
                int lngPosicionCodPrestacionEconomica = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODPRESTACIONECONOMICA");

                string intCodPrestacionEconomica = gridViewRow.Cells[lngPosicionCodPrestacionEconomica].Text;
                Response.Redirect("PE/ProcesoPrestacion/ProcesoPrestacion?IdMenu=PEDCGL&codPrestacionEconomica=" + intCodPrestacionEconomica);
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Redirects to the ruling editor. Row binding disables this button on every row.
        /// </summary>
        private void FiltroEstandarUC1_Filtro_BtnOpcional4_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            try
            {
                int lngPosicionCodPrestacionEconomica = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODPRESTACIONECONOMICA");

                string intCodPrestacionEconomica = gridViewRow.Cells[lngPosicionCodPrestacionEconomica].Text;
                Response.Redirect("FM/GestionarFallo/Editar?IdMenu=PEDCGL&codPrestacionEconomica=" + intCodPrestacionEconomica);


            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        public override void Configuracion()
        {
            ConfigurarBotones(false, true, false);
        }

        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
        }

        /// <summary>
        /// Export is handed entirely to the standard filter control, which holds the bound results.
        /// </summary>
        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }

        public override void Descargar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
        }
    }
}
