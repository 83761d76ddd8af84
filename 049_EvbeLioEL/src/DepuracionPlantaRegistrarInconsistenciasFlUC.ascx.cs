/*
 * Lists the employees of one dependency within a depuración process and sends each row to the
 * control that matches its state. OnInit builds a Motor from the session certificate and reads the
 * numeric user id, and both go to every process class created below. On the first request the
 * status filter is filled, and CargarDatos reads CodProceso and CodDependencia from the query
 * string, shows the process header and the dependency name, and loads the grid. btnBuscar_Click
 * and paging reload the grid through CargarDataGridDeResultados, and ItemDataBound sets each row's
 * links from the dependency and employee states. The edit, item-command and new-employee handlers
 * call ValidarCronograma first, then store a target in Session["Navegar"] and redirect.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.Web;
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using UtilUC = EvbeLio.PE.Web.UtilUC;
namespace EvbeLio.EL
{
    public class DepuracionPlantaRegistrarInconsistenciasFlUC : System.Web.UI.UserControl
    {
        #region InitializeComponent
        /// <summary>
        /// Wires the grid, button and text-box handlers before base.OnInit, then builds obMotor
        /// from the "Certificado" session value.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);

            obMotor = new Motor((Certificado)Page.Session["Certificado"]);
            // The certificate's Usuario is converted to decimal once here, so a non-numeric value
            // throws during OnInit, before any handler runs.
            this._usuario = Convert.ToDecimal(this.obMotor.Certificado.Usuario);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodDependencia.TextChanged += new System.EventHandler(this.txtCodDependencia_TextChanged);
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.TxtCodEmpleado_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
            this.dgEmpleados.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgEmpleados_ItemCommand);
            this.dgEmpleados.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgEmpleados_PageIndexChanged);
            this.dgEmpleados.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgEmpleados_EditCommand);
            this.dgEmpleados.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgEmpleados_ItemDataBound);
            this.btnVolver.Click += new System.EventHandler(this.BtnVolver_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        #region Variables
        private EVROLIN.HG.BD.Motor obMotor;
        /// <summary>
        /// The user id passed to every DepuracionEmpleadoPrc and DepuracionDependenciaPrc this
        /// control creates, and also as the third argument of the dependency lookup in
        /// ItemDataBound.
        /// </summary>
        private decimal _usuario;

        protected System.Web.UI.WebControls.TextBox txtDescripcion;
        protected System.Web.UI.WebControls.TextBox txtFechaDeCorte;
        protected System.Web.UI.WebControls.TextBox txtCodProceso;
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox txtFechaDeInicio;
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected System.Web.UI.WebControls.LinkButton lkbNuevo;
        protected System.Web.UI.WebControls.DataGrid dgEmpleados;
        protected System.Web.UI.WebControls.TextBox txtCodDependencia;
        protected System.Web.UI.WebControls.TextBox txtDependencia;
        protected System.Web.UI.WebControls.DropDownList ddlEstadoRegistro;
        protected System.Web.UI.WebControls.TextBox txtFechaCierre;
        protected System.Web.UI.WebControls.Button btnEmpleado;
        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        protected System.Web.UI.WebControls.Button btnVolver;
        #endregion

        #region Constructores
        public DepuracionPlantaRegistrarInconsistenciasFlUC()
        {
        }
        #endregion

        #region Page_Load
        private void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                // The search and confirm scripts and the employee search button's onclick are
                // registered on every request; the button script writes into txtCodEmpleado and
                // txtEmpleado through their client IDs.
                Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
                Page.RegisterStartupScript("ConfirmarMensaje", Scripts.ConfirmarMensaje());
                btnEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleado_VIPPIl(string.Empty, txtCodEmpleado.ClientID, txtEmpleado.ClientID));

                if (!Page.IsPostBack)
                {
                    using (ClasesGeneralesPrc clClasesGeneralesPrc = new ClasesGeneralesPrc(obMotor))
                    {
                        // On the first request only, the status filter is filled from
                        // CargarListaDepuracionEstadoEmpleado with the arguments as shown;
                        // CargarDatos then loads the header and the grid.
                        LsSel clCargos = clClasesGeneralesPrc.CargarListaDepuracionEstadoEmpleado(4, true, false, false);
                        UtilUC.CargarLista(ddlEstadoRegistro, clCargos);
                    }

                    CargarDatos();
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        #endregion

        #region CargarDatos
        private void CargarDatos()
        {
            // txtCodProceso first takes the query value so ValidaDependencia can use it; it is
            // overwritten below with the code returned by the process record.
            this.txtCodProceso.Text = this.Page.Request.Params["CodProceso"];
            this.txtCodDependencia.Text = this.Page.Request.Params["CodDependencia"];
            using (var clClases = new ClasesGeneralesBD(obMotor))
            {
                this.txtDependencia.Text = clClases.ValidaDependencia(this.txtCodDependencia.Text, this.txtCodProceso.Text);
            }
            using (DepuracionPlantaProcesoPrc clDepuracionPlantaProcesoPrc = new DepuracionPlantaProcesoPrc(obMotor))
            {
                // SeleccionarSimple loads the process by the raw query value, and its fields fill
                // the header boxes, with each date formatted through UtilUC.FechaAText.
                clDepuracionPlantaProcesoPrc.SeleccionarSimple(this.Page.Request.Params["CodProceso"]);
                this.txtCodProceso.Text = clDepuracionPlantaProcesoPrc.CodDepuracionProceso;
                this.txtDescripcion.Text = clDepuracionPlantaProcesoPrc.DepuracionProceso;
                this.txtFechaDeCorte.Text = UtilUC.FechaAText(clDepuracionPlantaProcesoPrc.FechaCorte);
                this.txtFechaDeInicio.Text = UtilUC.FechaAText(clDepuracionPlantaProcesoPrc.FechaInicio);
                this.txtFechaCierre.Text = UtilUC.FechaAText(clDepuracionPlantaProcesoPrc.FechaCierre);

                using (EvbeLio.PP.BD.DepuracionPlantaBD clDepuracionPlantaBD = new EvbeLio.PP.BD.DepuracionPlantaBD(obMotor))
                {
                    // The new-employee link is hidden when the process state is 3, 4 or 5; for any
                    // other state it keeps the visibility set in the markup.
                    if (clDepuracionPlantaProcesoPrc.CodDepuracionEstado == 3 ||
                        clDepuracionPlantaProcesoPrc.CodDepuracionEstado == 4 ||
                        clDepuracionPlantaProcesoPrc.CodDepuracionEstado == 5)
                        this.lkbNuevo.Visible = false;
                }
            }
            // The page index is reset to 0 before loading, so the grid starts on its first page.
            this.dgEmpleados.CurrentPageIndex = 0;
            CargarDataGridDeResultados();
        }
        #endregion

        #region btnBuscar_Click
        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            string strMensaje = "";

            // The search is refused when a dependency code is present but no name was found for
            // it. txtDependencia is filled by txtCodDependencia_TextChanged, so a code whose
            // lookup returned empty text shows the message, and the grid keeps its current rows.
            if (!string.IsNullOrEmpty(this.txtCodDependencia.Text) && string.IsNullOrEmpty(this.txtDependencia.Text))
                strMensaje = "No se encuentra la dependencia seleccionada";

            if (string.IsNullOrEmpty(strMensaje))
            {
                // Starts from the first page because the filter may have changed.
                dgEmpleados.CurrentPageIndex = 0;
                CargarDataGridDeResultados();
            }
            else
            {
                lblMensajes.Text = strMensaje;
            }

        }
        #endregion

        #region CargarDataGridDeResultados
        private void CargarDataGridDeResultados()
        {
            try
            {
                using (EvbeLio.PP.Proceso.DepuracionEmpleadoPrc clDepuracionEmpleadoPrc = new EvbeLio.PP.Proceso.DepuracionEmpleadoPrc(obMotor, true, _usuario))
                {
                    // Filters by the process code, dependency code, employee code and selected
                    // status exactly as they stand; an empty employee box is passed as empty text.
                    // DataBind raises ItemDataBound for each row, so an exception thrown there
                    // also lands in this catch.
                    this.dgEmpleados.DataSource = clDepuracionEmpleadoPrc.CargarFiltroEL(this.txtCodProceso.Text, this.txtCodDependencia.Text, this.txtCodEmpleado.Text, ddlEstadoRegistro.SelectedValue);
                    this.dgEmpleados.DataBind();
                }

            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        #endregion

        #region dgEmpleados_EditCommand
        private void dgEmpleados_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            try
            {
                using (EvbeLio.PP.Proceso.DepuracionDependenciaPrc clDepuracionDependenciaPrc = new EvbeLio.PP.Proceso.DepuracionDependenciaPrc(obMotor, true, _usuario))
                {
                    // ValidarCronograma runs before anything else; if it throws, the catch shows
                    // its message and no navigation happens.
                    clDepuracionDependenciaPrc.ValidarCronograma();
                }

                // The employee code is read from the row's fifth cell (index 4), so moving grid
                // columns changes what is read. Text such as "1234" becomes 1234, while
                // non-numeric text or a value beyond the int range throws into the catch.
                Decimal lngCodEmpleado = Convert.ToInt32(e.Item.Cells[4].Text);

                using (EvbeLio.PP.Proceso.DepuracionEmpleadoPrc clDepuracionEmpleadoPrc = new EvbeLio.PP.Proceso.DepuracionEmpleadoPrc(obMotor, true, _usuario))
                {
                    clDepuracionEmpleadoPrc.SeleccionarSimple(this.txtCodProceso.Text, this.txtCodDependencia.Text, lngCodEmpleado);
                    // The employee's original state picks the target: 2 opens
                    // DepuracionPlantaNuevoEmpleado2UC with the employee code, 3 opens
                    // DepuracionPlantaInexistenteUC, and any other value opens
                    // DepuracionPlantaInconsistenciasPorEmpleado2UC with TipoProceso=D. Each
                    // branch stores a Navegar entry in the session before it redirects.
                    if (clDepuracionEmpleadoPrc.CodDepuracionEstadoOri == 2)
                    {
                        Session["Navegar"] = new Navegar(enumModoNavegar.abrir, string.Format("Default.aspx?IdControl=DepuracionPlantaNuevoEmpleado2UC&CodProceso={0}&CodDependencia={1}&CodEmpleado={2}", this.txtCodProceso.Text, this.txtCodDependencia.Text, lngCodEmpleado));
                        Response.Redirect(string.Format("Default.aspx?IdControl=DepuracionPlantaNuevoEmpleado2UC&CodProceso={0}&CodDependencia={1}&CodEmpleado={2}", this.txtCodProceso.Text, this.txtCodDependencia.Text, lngCodEmpleado));
                    }
                    else if (clDepuracionEmpleadoPrc.CodDepuracionEstadoOri == 3)
                    {
                        Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.abrir, "Default.aspx?IdControl=DepuracionPlantaInexistenteUC" + "&CodProceso=" + this.txtCodProceso.Text
                                    + "&CodDependencia=" + this.txtCodDependencia.Text
                                    + "&CodEmpleadoSeleccionado=" + lngCodEmpleado);
                        Response.Redirect("Default.aspx?IdControl=DepuracionPlantaInexistenteUC" + "&CodProceso=" + this.txtCodProceso.Text
                                    + "&CodDependencia=" + this.txtCodDependencia.Text
                                    + "&CodEmpleado=" + lngCodEmpleado);
                    }
                    else
                    {
                        Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.abrir, "Default.aspx?IdControl=DepuracionPlantaInconsistenciasPorEmpleado2UC" + "&CodProceso=" + this.txtCodProceso.Text
                                    + "&CodDependencia=" + this.txtCodDependencia.Text
                                    + "&CodEmpleado=" + lngCodEmpleado + "&TipoProceso=D");
                        Response.Redirect("Default.aspx?IdControl=DepuracionPlantaInconsistenciasPorEmpleado2UC" + "&CodProceso=" + this.txtCodProceso.Text
                                    + "&CodDependencia=" + this.txtCodDependencia.Text
                                    + "&CodEmpleado=" + lngCodEmpleado + "&TipoProceso=D");
                    }
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        #endregion

        #region dgEmpleados_PageIndexChanged
        private void dgEmpleados_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            // Stores the new index and reloads from the database, because the grid's data source
            // is not kept across postbacks.
            dgEmpleados.CurrentPageIndex = e.NewPageIndex;

            CargarDataGridDeResultados();
        }
        #endregion

        #region dgEmpleados_ItemDataBound
        private void dgEmpleados_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            // Only data rows are handled; header, footer and pager rows have no employee cell to
            // read.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                // Same index-4 cell and conversion as the edit handler.
                Decimal lngCodEmpleado = Convert.ToInt32(e.Item.Cells[4].Text);
                // Each data row triggers two lookups, the dependency record and the employee
                // record, so a page of 10 rows makes 20 SeleccionarSimple calls.
                using (EvbeLio.PP.Proceso.DepuracionDependenciaPrc clDepuracionDependenciaPrc = new EvbeLio.PP.Proceso.DepuracionDependenciaPrc(obMotor, true, _usuario))
                {
                    clDepuracionDependenciaPrc.SeleccionarSimple(this.txtCodProceso.Text, this.txtCodDependencia.Text, _usuario);
                    using (EvbeLio.PP.Proceso.DepuracionEmpleadoPrc clDepuracionEmpleadoPrc = new EvbeLio.PP.Proceso.DepuracionEmpleadoPrc(obMotor, true, _usuario))
                    {
                        clDepuracionEmpleadoPrc.SeleccionarSimple(this.txtCodProceso.Text, this.txtCodDependencia.Text, lngCodEmpleado);

                        // Both links are found by ID in the row template; if either ID is missing,
                        // the variable is null and setting its properties below throws.
                        LinkButton lkbValidar = (LinkButton)e.Item.FindControl("lnkbValidar");
                        LinkButton lkbInexistente = (LinkButton)e.Item.FindControl("lnkbInexistente");


                        // The inexistente link is enabled only when the dependency state is 2 and
                        // the employee state is 1. It then gets a confirm prompt with the employee
                        // code; for code 1234 the prompt reads "¿Desea reportar al empleado 1234
                        // como inexistente?".
                        if (clDepuracionDependenciaPrc.CodDepuracionEstado == 2 && clDepuracionEmpleadoPrc.CodDepuracionEstadoEmp == 1)
                        {
                            lkbInexistente.Enabled = true;
                            lkbInexistente.Attributes.Add("onclick", EVROLIN.HG.Web.Scripts.ConfimarMensajeIl($"¿Desea reportar al empleado {lngCodEmpleado} como inexistente?"));
                        }
                        else
                            lkbInexistente.Enabled = false;

                        // For dependency states 3, 4 or 5 the validate link reads "Consultar";
                        // otherwise it keeps its template text.
                        if (clDepuracionDependenciaPrc.CodDepuracionEstado == 3 ||
                            clDepuracionDependenciaPrc.CodDepuracionEstado == 4 ||
                            clDepuracionDependenciaPrc.CodDepuracionEstado == 5)
                        {
                            lkbValidar.Text = "Consultar";
                        }

                    }
                }
            }
        }

        #endregion

        #region lkbNuevo_Click
        private void lkbNuevo_Click(object sender, System.EventArgs e)
        {
            try
            {
                using (EvbeLio.PP.Proceso.DepuracionDependenciaPrc clDepuracionDependenciaPrc = new EvbeLio.PP.Proceso.DepuracionDependenciaPrc(obMotor, true, _usuario))
                {
                    // ValidarCronograma must pass before navigating; unlike the state-2 branch of
                    // the edit handler, no CodEmpleado is passed to
                    // DepuracionPlantaNuevoEmpleado2UC.
                    clDepuracionDependenciaPrc.ValidarCronograma();
                }

                Session["Navegar"] = new Navegar(enumModoNavegar.abrir,
                    string.Format("Default.aspx?IdControl=DepuracionPlantaNuevoEmpleado2UC&CodProceso={0}&CodDependencia={1}",
                    this.txtCodProceso.Text,
                    this.txtCodDependencia.Text));
                Response.Redirect(string.Format("Default.aspx?IdControl=DepuracionPlantaNuevoEmpleado2UC&CodProceso={0}&CodDependencia={1}",
                    this.txtCodProceso.Text,
                    this.txtCodDependencia.Text));
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        #endregion

        #region txtCodDependencia_TextChanged
        private void txtCodDependencia_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                using (var clClasesGeneralesBD = new ClasesGeneralesBD(obMotor))
                {
                    // Looks up the dependency name within the current process; btnBuscar_Click
                    // treats an empty result as a dependency that was not found.
                    txtDependencia.Text = clClasesGeneralesBD.ValidaDependencia(txtCodDependencia.Text, this.txtCodProceso.Text);
                }
            }

            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }

        }
        #endregion

        #region dgEmpleados_ItemCommand
        private void dgEmpleados_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            try
            {
                // DataGrid raises ItemCommand for every row command before the specific edit or
                // page event, so this ValidarCronograma call also runs ahead of those handlers.
                // Only the "Inexistente" command navigates from here.
                using (EvbeLio.PP.Proceso.DepuracionDependenciaPrc clDepuracionDependenciaPrc = new EvbeLio.PP.Proceso.DepuracionDependenciaPrc(obMotor, true, _usuario))
                {
                    clDepuracionDependenciaPrc.ValidarCronograma();
                }

                if (e.CommandName == "Inexistente")
                {
                    // Same index-4 cell and conversion as the other grid handlers.
                    Decimal lngCodEmpleadoSeleccionado = Convert.ToInt32(e.Item.Cells[4].Text);

                    Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.abrir, "Default.aspx?IdControl=DepuracionPlantaInexistenteUC" + "&CodProceso=" + this.txtCodProceso.Text
                           + "&CodDependencia=" + this.txtCodDependencia.Text
                           + "&CodEmpleadoSeleccionado=" + lngCodEmpleadoSeleccionado);
                    Response.Redirect("Default.aspx?IdControl=DepuracionPlantaInexistenteUC" + "&CodProceso=" + this.txtCodProceso.Text
                                + "&CodDependencia=" + this.txtCodDependencia.Text
                                + "&CodEmpleado=" + lngCodEmpleadoSeleccionado);
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        #endregion

        #region TxtCodEmpleado_TextChanged
        private void TxtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                // The name is cleared first, so an emptied code or a failed lookup leaves no
                // earlier name behind.
                this.txtEmpleado.Text = string.Empty;
                if (!string.IsNullOrEmpty(txtCodEmpleado.Text))
                {
                    using (var clClasesGeneralesPrc = new ClasesGeneralesPrc(obMotor))
                    {
                        this.txtEmpleado.Text = clClasesGeneralesPrc.ValidarEmpleado(txtCodEmpleado.Text, true);
                    }
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }

        }
        #endregion
        #region BtnVolver_Click
        private void BtnVolver_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Returns to DepuracionPlantaFlUC, storing the target in Session["Navegar"] first,
                // as the other handlers do.
                Session["Navegar"] = new Navegar(enumModoNavegar.abrir, "Default.aspx?IdControl=DepuracionPlantaFlUC");
                Response.Redirect("Default.aspx?IdControl=DepuracionPlantaFlUC");
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        #endregion
    }
}
