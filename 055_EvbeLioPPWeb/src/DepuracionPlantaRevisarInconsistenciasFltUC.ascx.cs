/*
 * A filter screen lets the user pick a process type, a process code and optional filters, then
 * lists matching employee records from the DEPURACIONEMPLEADO_VUPP view through FiltroEstandarUC1.
 * On the first request it fills the drop-downs, can prefill fields from query-string parameters,
 * and searches at once when a process code arrives. Changing the type or the process code clears
 * the fields that depend on it and rewires the client-side lookup buttons. Each grid row gets a
 * "Validar" or "Consultar" link whose enabled state comes from stored process, dependency and
 * employee states, and clicking it redirects to a page chosen by process type and origin. The
 * report button calls ActualizarDepuracionEstadoFinal with "7" for every listed row, then reloads
 * the grid filtered by process code alone.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;

namespace EvbeLio.PP.Web
{
    public class DepuracionPlantaRevisarInconsistenciasFltUC : IUserControlFiltro
    {
        #region Cosas iniciales

        protected TextBox txtDescripcion;
        protected TextBox txtFechaDeCorte;
        protected TextBox txtCodProceso;
        protected TextBox txtCodEmpleado;
        protected TextBox txtNumDocumento;
        protected TextBox txtFechaDeInicio;
        protected TextBox txtNombre1;
        protected TextBox txtApellido1;
        protected Button btnBuscar;
        protected Button btnReportar;
        protected Label lblMensajes;
        protected TextBox txtDependencia;
        protected TextBox txtCodDependencia;
        protected Button btnCodDependencia;
        protected DropDownList ddlEstadoEmp;
        protected DropDownList ddlEstadoEmpFinal;
        protected Button btnCodProceso;
        protected DropDownList ddlCodTipoProceso;
        protected FiltroEstandarUC FiltroEstandarUC1;

        /// <summary>
        /// Holds the DataTable most recently bound to the grid. It is overwritten from the grid's
        /// DataSource after each bind and read only for its row count.
        /// </summary>
        private DataTable Table = new DataTable();

        protected override void OnInit(EventArgs e)
        {
            // Handlers must be wired here, before Load fires. The Motor is built from the session
            // "Certificado" before any handler runs, because every handler and data helper below
            // uses obMotor.
            InitializeComponent();
            obMotor =
                new Motor((Certificado)Page.Session["Certificado"]);
            base.OnInit(e);

        }

        void InitializeComponent()
        {

            this.txtCodProceso.TextChanged += new EventHandler(txtCodProceso_TextChanged);
            this.txtCodDependencia.TextChanged += new EventHandler(this.txtCodDependencia_TextChanged);
            this.btnBuscar.Click += new EventHandler(this.btnBuscar_Click);
            this.btnReportar.Click += new EventHandler(this.btnReportar_Click);
            this.ddlCodTipoProceso.SelectedIndexChanged += new System.EventHandler(this.DdlCodTipoProceso_SelectedIndexChanged);
            this.Load += new EventHandler(this.Page_Load);
            this.FiltroEstandarUC1.Filtro_BtnOpcional_Click += new Action<object, EventArgs, GridViewRow>(FiltroEstandarUC1_Filtro_BtnOpcional_Click);
            this.FiltroEstandarUC1.Filtro_RowDataBound += new Action<object, GridViewRowEventArgs>(FiltroEstandarUC1_Filtro_RowDataBound);

        }

        private Motor obMotor;

        #endregion

        #region Eventos de la pagina
        private void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // The search script is registered on every request, postbacks included.
                Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
                if (!Page.IsPostBack)
                {
                    // The lists load only on the first request; on postbacks the controls are
                    // expected to keep their items and selections.
                    using (ClasesGeneralesPrc clsG = new ClasesGeneralesPrc(obMotor))
                    {
                        LsSel lsSentencia = clsG.CargarListaDepuracionTipo(false, true, false);
                        UtilUC.CargarLista(this.ddlCodTipoProceso, lsSentencia);
                        // Both calls use the same loader and differ only in the first argument:
                        // one fills the initial employee-state list and the other the final one.
                        lsSentencia = clsG.CargarListaDepuracionEstadoEmpleado(4, true, false, false);
                        UtilUC.CargarLista(this.ddlEstadoEmp, lsSentencia);
                        lsSentencia = clsG.CargarListaDepuracionEstadoEmpleado(8, true, false, false);
                        UtilUC.CargarLista(this.ddlEstadoEmpFinal, lsSentencia);
                    }

                    // The type must be selected before txtCodProceso_TextChanged runs below,
                    // because that method looks up the description only when a type is selected.
                    if (!string.IsNullOrEmpty(Page.Request.Params["CodTipoProceso"]))
                        ddlCodTipoProceso.SelectedValue = Page.Request.Params["CodTipoProceso"];

                    // The handlers are called directly with null arguments, since neither reads
                    // them. Order matters: the process handler clears txtCodDependencia, so the
                    // dependency code is assigned only after it.
                    txtCodProceso.Text = Page.Request.Params["CodProceso"];
                    txtCodProceso_TextChanged(null, null);
                    txtCodDependencia.Text = Page.Request.Params["CodDependencia"];
                    txtCodDependencia_TextChanged(null, null);


                    // The automatic search runs only when a process code came in the query string.
                    if (!string.IsNullOrEmpty(txtCodProceso.Text))
                    {
                        CargarDataGridDeResultados();
                    }

                }

                // This runs on every request. Only when setting 6558 reads "S" (the default is
                // "N") is the extra state option added and the report button's visibility managed
                // here.
                if (obMotor.LeerConfiguracion(6558, "N").Equals("S"))
                {
                    // ListItem equality compares text and value, so this check stops the option
                    // being added twice across postbacks.
                    if (!ddlEstadoEmp.Items.Contains(new ListItem("Inexistente y Nuevo", "2,3")))
                        ddlEstadoEmp.Items.Add(new ListItem("Inexistente y Nuevo", "2,3"));

                    // On the first request this overrides the visibility that
                    // CargarDataGridDeResultados set just above. On postbacks, click handlers run
                    // after Load, so their own visibility setting takes effect last.
                    if (ddlCodTipoProceso.SelectedValue.Equals("") || txtCodProceso.Text.Equals(""))
                        btnReportar.Visible = false;
                    else btnReportar.Visible = true;
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaRevisarInconsistenciasFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaRevisarInconsistenciasFltUC");
            }

        }

        private void btnBuscar_Click(object sender, EventArgs e)
        {

            try
            {
                // The code is upper-cased before validation, so the query and the lookups all see
                // the same form.
                txtCodProceso.Text = txtCodProceso.Text.ToUpperInvariant();
                string sMensaje = "";

                // The checks stop at the first failure, so only one message is shown at a time.
                // The dates are optional and are checked only when filled in.
                if (string.IsNullOrEmpty(ddlCodTipoProceso.SelectedValue))
                    sMensaje = "El tipo de proceso no es válido";
                else if (txtCodProceso.Text == "")
                    sMensaje = "Debe ingresar el codigo del proceso de depuración.";
                else if (txtFechaDeCorte.Text != "" && !Validar.EsFecha(txtFechaDeCorte.Text)) sMensaje = "Fecha de Corte no valida";
                else if (txtFechaDeInicio.Text != "" && !Validar.EsFecha(txtFechaDeInicio.Text)) sMensaje = "Fecha de Inicio no valida";
                else if (!string.IsNullOrEmpty(txtCodDependencia.Text) && string.IsNullOrEmpty(txtDependencia.Text)) sMensaje = "No se encuentra la dependencia seleccionada";

                if (sMensaje == "")
                {
                    CargarDataGridDeResultados();
                }
                else
                {
                    this.lblMensajes.Text = sMensaje;
                }


            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaRevisarInconsistenciasFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaRevisarInconsistenciasFltUC");
            }


        }

        private void btnReportar_Click(object sender, EventArgs e)
        {

            try
            {

                // The grid is reloaded with the current filters first, so the update loop below
                // works on exactly the rows that match them.
                using (DepuracionEmpleadoPrc cls = new DepuracionEmpleadoPrc(obMotor, false, -1))
                {
                    FiltroEstandarUC1.FiltroVistaManual = "DEPURACIONEMPLEADO_VUPP";
                    IDbCommand lscmd = cls.CargarFiltro(txtCodProceso.Text, txtCodDependencia.Text, txtFechaDeCorte.Text, txtFechaDeInicio.Text, txtNumDocumento.Text, txtNombre1.Text, txtApellido1.Text, txtCodEmpleado.Text, ddlEstadoEmp.SelectedValue, ddlEstadoEmpFinal.SelectedValue);
                    FiltroEstandarUC1.CargarDatosCommand(lscmd);
                }

                ((GridView)FiltroEstandarUC1.FiltroRegilla).DataBind();

                Table = ((GridView)FiltroEstandarUC1.FiltroRegilla).DataSource as DataTable;
                // With no rows the button hides and nothing is updated.
                btnReportar.Visible = Table.Rows.Count > 0;
                if (Table.Rows.Count > 0)
                {
                    string codEmpleado, codDependencia;
                    string codDepuracionProceso = String.Empty;

                    foreach (DataRow row in Table.Rows)
                    {
                        //variables
                        codEmpleado = row["HGF_CodEmpleado"].ToString();
                        codDependencia = row["HGF_CodDependencia"].ToString();
                        codDepuracionProceso = txtCodProceso.Text;

                        using (DepuracionEmpleadoPrc clsActualizar = new DepuracionEmpleadoPrc(obMotor))
                        {
                            // Each row is updated through its own DepuracionEmpleadoPrc instance,
                            // built with only the Motor.
                            clsActualizar.ActualizarDepuracionEstadoFinal(codDepuracionProceso, codDependencia, decimal.Parse(codEmpleado), "7");
                        }
                    }

                    MostrarMensajes("Proceso de reporte ejecutado correctamente", ExcepcionTipo.Informacion);

                    // After reporting, every filter except the process code and type is cleared,
                    // and the grid is reloaded with only the process code as its filter. Column
                    // visibility is not changed here.
                    using (DepuracionEmpleadoPrc cls = new DepuracionEmpleadoPrc(obMotor, false, -1))
                    {
                        txtCodDependencia.Text = "";
                        txtCodDependencia.Text = "";
                        txtFechaDeCorte.Text = "";
                        txtFechaDeInicio.Text = "";
                        txtNumDocumento.Text = "";
                        txtNombre1.Text = "";
                        txtApellido1.Text = "";
                        txtCodEmpleado.Text = "";
                        ddlEstadoEmp.SelectedValue = "";
                        ddlEstadoEmpFinal.SelectedValue = "";
                        FiltroEstandarUC1.FiltroVistaManual = "DEPURACIONEMPLEADO_VUPP";
                        IDbCommand lscmd = cls.CargarFiltro(txtCodProceso.Text, txtCodDependencia.Text, txtFechaDeCorte.Text, txtFechaDeInicio.Text, txtNumDocumento.Text, txtNombre1.Text, txtApellido1.Text, txtCodEmpleado.Text, ddlEstadoEmp.SelectedValue, ddlEstadoEmpFinal.SelectedValue);
                        FiltroEstandarUC1.CargarDatosCommand(lscmd);
                    }
                }

            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaRevisarInconsistenciasFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaRevisarInconsistenciasFltUC");
            }


        }

        #endregion

        #region Cargue de datos

        /// <summary>
        /// Page_Load and btnBuscar_Click both call this. It builds the filter command from every
        /// field, binds the grid, and shows the report button only when rows came back.
        /// </summary>
        void CargarDataGridDeResultados()
        {


            using (DepuracionEmpleadoPrc cls = new DepuracionEmpleadoPrc(obMotor, false, -1))
            {
                FiltroEstandarUC1.FiltroVistaManual = "DEPURACIONEMPLEADO_VUPP";
                IDbCommand lscmd = cls.CargarFiltro(txtCodProceso.Text, txtCodDependencia.Text, txtFechaDeCorte.Text, txtFechaDeInicio.Text, txtNumDocumento.Text, txtNombre1.Text, txtApellido1.Text, txtCodEmpleado.Text, ddlEstadoEmp.SelectedValue, ddlEstadoEmpFinal.SelectedValue);
                FiltroEstandarUC1.CargarDatosCommand(lscmd);
            }

            ((GridView)FiltroEstandarUC1.FiltroRegilla).Columns[0].Visible = false;
            ((GridView)FiltroEstandarUC1.FiltroRegilla).Columns[1].Visible = false;
            ((GridView)FiltroEstandarUC1.FiltroRegilla).Columns[2].Visible = false;
            ((GridView)FiltroEstandarUC1.FiltroRegilla).Columns[3].Visible = true;

            ((GridView)FiltroEstandarUC1.FiltroRegilla).DataBind();

            Table = ((GridView)FiltroEstandarUC1.FiltroRegilla).DataSource as DataTable;
            btnReportar.Visible = Table.Rows.Count > 0;
        }

        #endregion
        #region Eventos txt / ComboBox

        private void txtCodDependencia_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // The process code is passed with the dependency code, and the returned name goes
                // into txtDependencia. btnBuscar_Click depends on that name being non-empty to
                // accept a dependency code.
                using (ClasesGeneralesBD clsG = new ClasesGeneralesBD(obMotor))
                {
                    txtDependencia.Text = clsG.ValidaDependencia(txtCodDependencia.Text, txtCodProceso.Text);
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaRevisarInconsistenciasFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaRevisarInconsistenciasFltUC");
            }


        }

        private void txtCodProceso_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // A dependency picked for the old process code no longer applies, so it is cleared
                // and the lookup button is rewired for the new code.
                txtCodDependencia.Text = "";
                txtDependencia.Text = "";
                EstablecerBusquedas();

                txtDescripcion.Text = String.Empty;

                // The description is looked up only when both a code and a type are present.
                // Convert.ToDecimal requires the selected type value to be numeric.
                if (!string.IsNullOrEmpty(txtCodProceso.Text) && !string.IsNullOrEmpty(ddlCodTipoProceso.SelectedValue))
                {
                    using (ClasesGeneralesPrc clsG = new ClasesGeneralesPrc(obMotor))
                    {
                        txtCodProceso.Text = txtCodProceso.Text.ToUpperInvariant();
                        txtDescripcion.Text = clsG.ValidarDepuracionProceso(txtCodProceso.Text, Convert.ToDecimal(ddlCodTipoProceso.SelectedValue));
                    }
                }

            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaRevisarInconsistenciasFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaRevisarInconsistenciasFltUC");
            }


        }

        /// <summary>
        /// Enables the dependency lookup only when a process code is present. The button's onclick
        /// then carries a filter limited to that code.
        /// </summary>
        private void EstablecerBusquedas()
        {

            if (!String.IsNullOrEmpty(txtCodProceso.Text.Trim()))
            {
                // Single quotes are doubled and the code is trimmed, so " O'X " becomes
                // coddepuracionproceso = 'O''X'.
                string filtro = "coddepuracionproceso = '" + txtCodProceso.Text.Trim().Replace("'", "''") + "'";
                btnCodDependencia.Enabled = true;
                btnCodDependencia.Attributes.Add("onclick", BuscarPPJs.ProcesoDepuracionELBuscarDependenciasPorCodDependencia(filtro, txtCodDependencia.ClientID, txtDependencia.ClientID));
            }
            else
            {
                // With no code, both the client script and the button are removed.
                btnCodDependencia.Attributes.Remove("onclick");
                btnCodDependencia.Enabled = false;
            }
        }

        private void DdlCodTipoProceso_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // A new type makes the process code and everything under it stale.
                // EstablecerBusquedas then sees an empty code and disables the dependency lookup.
                txtCodProceso.Text = String.Empty;
                txtCodDependencia.Text = "";
                txtDependencia.Text = "";
                EstablecerBusquedas();
                txtDescripcion.Text = String.Empty;

                if (string.IsNullOrEmpty(ddlCodTipoProceso.SelectedValue))
                {
                    btnCodProceso.Attributes.Remove("onclick");
                    btnCodProceso.Enabled = false;
                }
                else
                {
                    // The selected value goes into the filter as is: a value of 1 gives
                    // "codtipoproceso = 1".
                    string filtro = "codtipoproceso = " + ddlCodTipoProceso.SelectedValue;
                    btnCodProceso.Enabled = true;
                    btnCodProceso.Attributes.Add("onclick", BuscarPPJs.ProcesoDepuracionBuscarProcesos(filtro, txtCodProceso.ClientID, txtDescripcion.ClientID));
                }

            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaFlUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaFlUC");
            }
        }

        #endregion
        #region Botones UC

        /// <summary>
        /// Only data rows are handled; header and footer rows are left alone. The key values are
        /// read from cell text at the positions of the reserved fields, and the process record is
        /// loaded to decide which stored state controls the link. The lookups run once for every
        /// bound row.
        /// </summary>
        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                LinkButton linkButton = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonOpcionalID);
                linkButton.Visible = true;
                linkButton.Text = "Validar";


                int posicionColCodDepuracion = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODDEPURACIONPROCESO"); // CODDEPURACIONPROCESO
                int posicionColCodEmpleado = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODEMPLEADO"); // CODEMPLEADO
                int posicionColCodigoDependencia = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODDEPENDENCIA"); // CODDEPENDENCIA

                string codDepuracionProceso = e.Row.Cells[posicionColCodDepuracion].Text;
                string codDependencia = e.Row.Cells[posicionColCodigoDependencia].Text;
                string codEmpleado = e.Row.Cells[posicionColCodEmpleado].Text;

                using (DepuracionPlantaProcesoPrc clsProceso = new DepuracionPlantaProcesoPrc(obMotor, false, -1))
                {
                    clsProceso.SeleccionarSimple(codDepuracionProceso);
                    if (clsProceso.CodTipoProceso == 1)//si es depuracion planta
                    {
                        using (DepuracionDependenciaPrc depDepenPrc = new DepuracionDependenciaPrc(obMotor, false, -1))
                        {

                            // A result of -1 means no responsible employee was found, so the link
                            // stays disabled. Otherwise a dependency state of 3 or more enables
                            // it: a state of 2 disables it, while 4, 5 or 6 enables it and also
                            // relabels it "Consultar".
                            decimal codEmpleadoResp = depDepenPrc.ObtenerCodEmpleadoResponsable(codDepuracionProceso, codDependencia);
                            if (codEmpleadoResp != -1)
                            {
                                depDepenPrc.SeleccionarSimple(codDepuracionProceso, codDependencia, codEmpleadoResp);
                                if (depDepenPrc.CodDepuracionEstado >= 3)
                                    linkButton.Enabled = true;
                                else
                                    linkButton.Enabled = false;


                                if (depDepenPrc.CodDepuracionEstado == 4 ||
                                   depDepenPrc.CodDepuracionEstado == 6 ||
                                   depDepenPrc.CodDepuracionEstado == 5)
                                    linkButton.Text = "Consultar";
                            }
                            else
                                linkButton.Enabled = false;

                        }
                    }

                    else// si es actualizacion de planta
                    {
                        using (DepuracionEmpleadoPrc depEmpPrc = new DepuracionEmpleadoPrc(obMotor, false, -1))
                        {
                            depEmpPrc.SeleccionarSimple(codDepuracionProceso, codDependencia, Convert.ToDecimal(codEmpleado));


                            // An employee state from 2 to 5 enables the link. A final state of 6,
                            // 7 or 8 relabels it "Consultar"; the "7" written by btnReportar_Click
                            // is one of these.
                            if (depEmpPrc.CodDepuracionEstadoEmp == 3 ||
                                   depEmpPrc.CodDepuracionEstadoEmp == 2 ||
                                   depEmpPrc.CodDepuracionEstadoEmp == 4 ||
                                   depEmpPrc.CodDepuracionEstadoEmp == 5)
                                linkButton.Enabled = true;
                            else
                                linkButton.Enabled = false;


                            if (depEmpPrc.CodEstadoEmpFinal == 8 ||
                                   depEmpPrc.CodEstadoEmpFinal == 6 ||
                                   depEmpPrc.CodEstadoEmpFinal == 7)
                                linkButton.Text = "Consultar";
                        }
                    }
                }

            }

        }

        /// <summary>
        /// Reads the same three reserved cells as the row binding. For process type 1 it loads the
        /// employee's origin state and sends a record whose origin is 2 to the new-employee page,
        /// and any other to the inconsistencies page. Other types go to the validation page. The
        /// cell values are concatenated into the URL without encoding.
        /// </summary>
        private void FiltroEstandarUC1_Filtro_BtnOpcional_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            int posicionColCodDepuracon = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODDEPURACIONPROCESO"); // CODDEPURACIONPROCESO
            int posicionColCodEmpl = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODEMPLEADO"); // CODEMPLEADO
            int posicionColCodeDep = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODDEPENDENCIA"); // CODDEPENDENCIA

            string codDepuracionProceso = gridViewRow.Cells[posicionColCodDepuracon].Text;
            string codDependencia = gridViewRow.Cells[posicionColCodeDep].Text;
            string codEmpleado = gridViewRow.Cells[posicionColCodEmpl].Text;

            using (DepuracionPlantaProcesoPrc clsProceso = new DepuracionPlantaProcesoPrc(obMotor, false, -1))
            {
                clsProceso.SeleccionarSimple(codDepuracionProceso);
                using (DepuracionEmpleadoPrc depEmpPrc = new DepuracionEmpleadoPrc(obMotor, false, -1))
                {
                    depEmpPrc.SeleccionarSimple(codDepuracionProceso, codDependencia, Convert.ToDecimal(codEmpleado));
                    if (clsProceso.CodTipoProceso == 1)
                    {
                        //si el origen es 2 se redirecciona a la pagina de agregar empleado
                        if (depEmpPrc.CodDepuracionEstadoOri == 2)
                        {
                            Response.Redirect("Default.aspx?IdMenu=PPDPC&IdControl=PP/DepuracionPlantaNuevoEmpleado2UC&Modo=U&CodProceso=" + codDepuracionProceso + "&CodDependencia=" + codDependencia + "&CodEmpleado=" + codEmpleado + "&IDMM=PPDPE");
                        }
                        else
                        {
                            Response.Redirect("Default.aspx?IdMenu=PPDPC&IdControl=PP/DepuracionPlantaInconsistenciasPorEmpleado2UC&Modo=U&CodProceso=" + codDepuracionProceso + "&CodDependencia=" + codDependencia + "&CodEmpleado=" + codEmpleado + "&IDMM=PPDPE");
                        }
                    }
                    else
                    {
                        string parametros = "CodProceso=" + codDepuracionProceso + "&CodDependencia=" + codDependencia + "&CodEmpleado=" + codEmpleado;
                        Response.Redirect("Default.aspx?IdMenu=PPDPC&IdControl=PP/DepuracionPlantaValidacionEmpleadoUC&Modo=U&" + parametros);
                    }
                }
            }


        }
        #endregion

        #region Metodos sobreescritos Interfaz IUserControlFiltro

        public override void Configuracion()
        {
            base.ConfigurarBotones(false, true, false);
        }

        /// <summary>
        /// This filter supports neither delete nor download; both requests throw
        /// NotSupportedException.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            throw new NotSupportedException();
        }

        public override void Exportar()
        {
            // Export is handed entirely to the embedded grid control, which holds the data that
            // was last loaded.
            FiltroEstandarUC1.Exportar();
        }

        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
