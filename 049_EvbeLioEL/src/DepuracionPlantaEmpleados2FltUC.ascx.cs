/*
 * Shows one staff-clearing process with a filtered, paged grid of its employees, and lets the user
 * search, export the filtered rows as a downloadable semicolon-separated file, open a per-employee
 * form, or set every listed row to state "5" in one step. OnInit builds obMotor from the session
 * certificate, and every database and process object in the control gets that one engine.
 * Page_Load runs on every request, postbacks included, and reloads the user's own dependency code
 * into CodDependencia. Because the load runs before the click, change and grid handlers,
 * CodDependencia is always set when those handlers use it to limit the grid query and the export
 * query. The header fields, dropdowns and first grid binding are loaded only on the first request;
 * later requests rely on view state.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Web;
using EvbeLio.PP.Web;
using EVROLIN.HG.Web;
using EVROLIN.HG.Comun;
using System.IO;

using UtilUC = EvbeLio.PE.Web.UtilUC;
namespace EvbeLio.EL
{
    /// <summary>
    /// Page user control built on the IUserControl base; the two base overrides at the end have
    /// empty bodies.
    /// </summary>
    public class DepuracionPlantaEmpleados2FltUC : IUserControl
    {
        #region Controles

        protected TextBox txtDescripcion;
        protected TextBox txtFechaDeCorte;
        protected TextBox txtCodProceso;
        protected Button btnBuscar;
        protected Label lblMensajes;
        protected TextBox txtFechaDeInicio;
        protected TextBox txtCodEmpleado;
        protected LinkButton lkbNuevo;
        protected DataGrid dgEmpleados;
        protected TextBox txtCodDependencia;
        protected TextBox txtDependencia;
        protected DropDownList ddlEstadoRegistro;
        protected DropDownList ddlEstadoEntidad;
        protected TextBox txtFechaCierre;
        protected Button btnEmpleado;
        protected TextBox txtEmpleado;
        protected Button btnExportar;
        protected Button btnDependencia;
        protected Button btnActualizar;

        #endregion Controles

        #region Atributros

        /// <summary>
        /// Built fresh on each request in OnInit, so it is available to every handler that runs
        /// after init.
        /// </summary>
        EVROLIN.HG.BD.Motor obMotor;
        /// <summary>
        /// Numeric user id parsed from the certificate; the process objects created with a true
        /// flag receive it.
        /// </summary>
        decimal _usuario;
        /// <summary>
        /// Dependency code of the grid row that was clicked, read from cell 3; it lives only for
        /// the current request.
        /// </summary>
        string CodDependenciaEmp;
        /// <summary>
        /// User's own dependency code, re-read on every Page_Load; it prefixes the dependency
        /// lookup filter and is passed to the grid and export queries.
        /// </summary>
        string CodDependencia;
        /// <summary>
        /// Holds the rows of the latest binding in this request only; a new empty table is created
        /// per request, so btnActualizar_Click must rebind before it reads it.
        /// </summary>
        private System.Data.DataTable Table = new System.Data.DataTable();

        #endregion Atributros

        #region Eventos

        /// <summary>
        /// The handlers are wired before base.OnInit so that the Load handler is attached before
        /// the load phase. The certificate must be in session, and its Usuario must parse as a
        /// decimal, or the conversion throws outside any try block.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
            obMotor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)this.Page.Session["Certificado"]);

            _usuario = Convert.ToDecimal(obMotor.Certificado.Usuario);
        }

        private void InitializeComponent()
        {
            txtCodDependencia.TextChanged += new EventHandler(txtCodDependencia_TextChanged);
            txtCodEmpleado.TextChanged += new EventHandler(TxtCodEmpleado_TextChanged);
            btnBuscar.Click += new EventHandler(btnBuscar_Click);
            lkbNuevo.Click += new EventHandler(lkbNuevo_Click);
            dgEmpleados.ItemCommand += new DataGridCommandEventHandler(dgEmpleados_ItemCommand);
            dgEmpleados.PageIndexChanged += new DataGridPageChangedEventHandler(dgEmpleados_PageIndexChanged);
            dgEmpleados.EditCommand += (new DataGridCommandEventHandler(this.dgEmpleados_EditCommand));
            dgEmpleados.ItemDataBound += (new DataGridItemEventHandler(this.dgEmpleados_ItemDataBound));
            btnExportar.Click += new EventHandler(this.btnExportar_Click);
            btnActualizar.Click += (new EventHandler(this.btnActualizar_Click));
            this.Load += new EventHandler(this.Page_Load);
        }

        /// <summary>
        /// The scripts, button attributes and CodDependencia are rebuilt on postbacks as well,
        /// because neither the attributes nor the field survive a request on their own.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                // A startup script registered under a key is emitted only once, even if the same
                // key is registered twice.
                this.Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
                this.Page.RegisterStartupScript("ConfirmarMensaje", EVROLIN.HG.Web.Scripts.ConfirmarMensaje());

                // The client-side employee search writes the chosen code and name straight into
                // the two text boxes by their client IDs.
                btnEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleado_VIPPIl(string.Empty, txtCodEmpleado.ClientID, txtEmpleado.ClientID));
                btnActualizar.Attributes.Add("onclick", EVROLIN.HG.Web.Scripts.ConfimarMensajeIl("Recuerde que este proceso es irreversible. ¿Está seguro de ejecutarlo?"));
                using (EvbeLio.PP.BD.DepuracionPlantaBD objWriter =
                    new EvbeLio.PP.BD.DepuracionPlantaBD(obMotor))
                {
                    CodDependencia = objWriter.ObtenerCodDependenciaUsuario(decimal.Parse(obMotor.Certificado.Usuario));
                }
                // Single quotes are doubled so that each value stays a string literal; for example
                // 01'2 becomes 01''2. The trailing % makes the lookup match every dependency whose
                // code starts with the user's code. A request with no CodProceso parameter throws
                // here, and the catch below shows the error.
                btnDependencia.Attributes.Add("onclick", BuscarJs.BuscarDependenciaxPadre(" CODDEPENDENCIA LIKE '" + CodDependencia.ToString().Replace("'", "''") + "%' AND CODDEPURACIONPROCESO = '" + this.Page.Request.Params["CodProceso"].ToString().Replace("'", "''") + "'", txtCodDependencia.ClientID, txtDependencia.ClientID));

                // The dropdown items and the grid persist through view state on postbacks, so they
                // are filled only on the first request.
                if (!this.Page.IsPostBack)
                {
                    using (var objWriter
                        = new EvbeLio.PP.Proceso.ClasesGeneralesPrc(obMotor))
                    {
                        var ls = objWriter.CargarListaDepuracionEstadoEmpleado(4, true, false, false);
                        UtilUC.CargarLista(ddlEstadoRegistro, ls);

                        ls = objWriter.CargarListaDepuracionEstadoEmpleado(8, true, false, false);
                        UtilUC.CargarLista(ddlEstadoEntidad, ls);
                    }

                    // Must run after the dropdowns are filled, because the grid query reads their
                    // selected values.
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

        #region Métodos

        /// <summary>
        /// Reads the process and dependency codes from the query string and resolves the dependency
        /// name before the grid is bound. txtCodProceso is then overwritten with the code stored on
        /// the process record.
        /// </summary>
        private void CargarDatos()
        {
            txtCodProceso.Text = this.Page.Request.Params["CodProceso"];
            txtCodDependencia.Text = this.Page.Request.Params["CodDependencia"];
            using (var objWriter = new EvbeLio.PP.BD.ClasesGeneralesBD(obMotor))
            {
                // An empty returned name is what btnBuscar_Click treats as an unknown dependency.
                txtDependencia.Text = objWriter.ValidaDependencia(txtCodDependencia.Text, txtCodProceso.Text);
            }
            using (PP.Proceso.DepuracionPlantaProcesoPrc objDepuracioProcesoPrc = new PP.Proceso.DepuracionPlantaProcesoPrc(obMotor))
            {
                objDepuracioProcesoPrc.SeleccionarSimple(this.Page.Request.Params["CodProceso"]);
                txtCodProceso.Text = objDepuracioProcesoPrc.CodDepuracionProceso;
                txtDescripcion.Text = objDepuracioProcesoPrc.DepuracionProceso;
                txtFechaDeCorte.Text = UtilUC.FechaAText(objDepuracioProcesoPrc.FechaCorte);
                txtFechaDeInicio.Text = UtilUC.FechaAText(objDepuracioProcesoPrc.FechaInicio);
                txtFechaCierre.Text = UtilUC.FechaAText(objDepuracioProcesoPrc.FechaCierre);

                using (PP.BD.DepuracionPlantaBD objDepuracionValidacionBD = new PP.BD.DepuracionPlantaBD(obMotor))
                {
                    // When the process is in state 3, 4 or 5, the button that adds a new employee
                    // is hidden.
                    if (objDepuracioProcesoPrc.CodDepuracionEstado == 3 || objDepuracioProcesoPrc.CodDepuracionEstado == 4 || objDepuracioProcesoPrc.CodDepuracionEstado == 5)
                        lkbNuevo.Visible = false;
                }
            }

            // Resetting to page 0 keeps a page index left in view state from going beyond the
            // pages of the new result.
            dgEmpleados.CurrentPageIndex = 0;
            CargarDataGridDeResultados();
        }

        /// <summary>
        /// Change events are raised before click events, so txtDependencia already reflects the
        /// typed code. For example, an unknown code 999 leaves the name empty, and the message
        /// replaces the search.
        /// </summary>
        private void btnBuscar_Click(object sender, EventArgs e)
        {
            string CodigoError = "";
            if (!string.IsNullOrEmpty(txtCodDependencia.Text) && string.IsNullOrEmpty(txtDependencia.Text))
                CodigoError = "No se encuentra la dependencia seleccionada";

            if (CodigoError == "")
            {
                dgEmpleados.CurrentPageIndex = 0;
                CargarDataGridDeResultados();
            }
            else
            {
                lblMensajes.Text = CodigoError;
            }
        }



        /// <summary>
        /// The export uses the process, employee, registration state, dependency box, user
        /// dependency and entity state filters. GenerarArchivoFiltro ends the response when it
        /// succeeds.
        /// </summary>
        private void btnExportar_Click(object sender, System.EventArgs e)
        {
            try
            {
                using (PP.Proceso.DepuracionDependenciaPrc objDepuracionDepen = new PP.Proceso.DepuracionDependenciaPrc(obMotor, false, -1))
                {
                    GenerarArchivoFiltro(objDepuracionDepen, txtCodProceso.Text, txtCodEmpleado.Text, ddlEstadoRegistro.SelectedValue);
                }

            }
            catch (Exception errorPagina)
            {
                UtilHG.EventoCatch(errorPagina);
                lblMensajes.Text = errorPagina.Message;
            }
        }

        /// <summary>
        /// Rebinds with the current filters, then sets every returned row to state "5". The rows
        /// come from the underlying table, so they include rows on pages that are not shown. The
        /// grid displays the rows as they were before the update.
        /// </summary>
        private void btnActualizar_Click(object sender, EventArgs e)
        {
            try
            {
                using (PP.Proceso.DepuracionEmpleadoPrc objEmpleadoVerificado = new PP.Proceso.DepuracionEmpleadoPrc(obMotor, true, _usuario))
                {
                    dgEmpleados.DataSource = objEmpleadoVerificado.CargarFiltroELEmp(txtCodProceso.Text, txtCodDependencia.Text, txtCodEmpleado.Text, ddlEstadoRegistro.SelectedValue, CodDependencia, ddlEstadoEntidad.SelectedValue);
                    dgEmpleados.DataBind();
                    // The query result must be a DataView, or the cast throws and the catch shows
                    // the message.
                    Table = ((System.Data.DataView)dgEmpleados.DataSource).Table;
                    // Both buttons are hidden when the filter returns no rows.
                    btnExportar.Visible = Table.Rows.Count > 0;
                    btnActualizar.Visible = Table.Rows.Count > 0;
                }
                if (Table.Rows.Count > 0)
                {
                    foreach (System.Data.DataRow dr in Table.Rows)
                    {
                        object CodEmpleado = dr["CodEmpleado"];
                        object CodDepen = dr["CodDependencia"];
                        string CodProceso = txtCodProceso.Text;
                        using (PP.Proceso.DepuracionEmpleadoPrc objEmpleadoPrc = new PP.Proceso.DepuracionEmpleadoPrc(obMotor))
                        {
                            // The employee code from the row must parse as a decimal.
                            objEmpleadoPrc.ActualizarDepuracionEstado(CodProceso, CodDepen.ToString(), decimal.Parse(CodEmpleado.ToString()), "5");
                            using (PP.Proceso.DepuracionDependenciaPrc objvalidacionDependenciaPrc = new PP.Proceso.DepuracionDependenciaPrc(obMotor, true, _usuario))
                            {

                                // Runs once per row, so a dependency with several listed employees
                                // is reported once for each of them.
                                objvalidacionDependenciaPrc.ReportarDependenciaEL(CodProceso, CodDepen.ToString(), Convert.ToDecimal(obMotor.Certificado.Usuario));
                            }
                        }

                    }
                }
            }
            catch (Exception errorPagina)
            {
                UtilHG.EventoCatch(errorPagina);
                lblMensajes.Text = errorPagina.Message;
            }
        }



        /// <summary>
        /// Shared by the first load, by search and by paging; the caller sets CurrentPageIndex
        /// before calling it.
        /// </summary>
        private void CargarDataGridDeResultados()
        {
            try
            {
                using (PP.Proceso.DepuracionEmpleadoPrc objEmpleadoVerificado = new PP.Proceso.DepuracionEmpleadoPrc(obMotor, true, _usuario))
                {
                    dgEmpleados.DataSource = objEmpleadoVerificado.CargarFiltroELEmp(txtCodProceso.Text, txtCodDependencia.Text, txtCodEmpleado.Text, ddlEstadoRegistro.SelectedValue, CodDependencia, ddlEstadoEntidad.SelectedValue);
                    dgEmpleados.DataBind();
                    Table = ((System.Data.DataView)dgEmpleados.DataSource).Table;
                    btnExportar.Visible = Table.Rows.Count > 0;
                    btnActualizar.Visible = Table.Rows.Count > 0;
                }


            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Cell 4 must hold an integer employee code and cell 3 the dependency code. The employee's
        /// original state chooses the form: state 2 opens the new-employee form, state 3 the
        /// nonexistent form, and any other state the per-employee inconsistencies form. Each branch
        /// stores a navigation entry in session and then redirects.
        /// </summary>
        private void dgEmpleados_EditCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                decimal intCodEmpleado = Convert.ToInt32(e.Item.Cells[4].Text);
                string strCodDependencia = e.Item.Cells[3].Text;
                CodDependenciaEmp = strCodDependencia;

                using (PP.Proceso.DepuracionEmpleadoPrc objEmpleadoVerificado = new PP.Proceso.DepuracionEmpleadoPrc(obMotor, true, _usuario))
                {
                    objEmpleadoVerificado.SeleccionarSimple(
                        txtCodProceso.Text
                        , strCodDependencia
                        , intCodEmpleado
                    );

                    if (objEmpleadoVerificado.CodDepuracionEstadoOri == 2)
                    {
                        Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.Formulario, string.Format("Default.aspx?IdControl=DepuracionPlantaNuevoEmpleado2UC&CodProceso={0}&CodDependencia={1}&CodEmpleado={2}", txtCodProceso.Text, strCodDependencia, intCodEmpleado));
                        Response.Redirect(string.Format("Default.aspx?IdControl=DepuracionPlantaNuevoEmpleado2UC&CodProceso={0}&CodDependencia={1}&CodEmpleado={2}", txtCodProceso.Text, strCodDependencia, intCodEmpleado));
                    }
                    else if (objEmpleadoVerificado.CodDepuracionEstadoOri == 3)
                    {
                        Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.Formulario, string.Format("Default.aspx?IdControl=DepuracionPlantaInexistenteUC&CodProceso={0}&CodDependencia={1}&CodEmpleadoSeleccionado={2}", txtCodProceso.Text, strCodDependencia, intCodEmpleado));
                        Response.Redirect(string.Format("Default.aspx?IdControl=DepuracionPlantaInexistenteUC&CodProceso={0}&CodDependencia={1}&CodEmpleado={2}", txtCodProceso.Text, strCodDependencia, intCodEmpleado));
                    }
                    else
                    {
                        Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.Formulario, String.Format("Default.aspx?IdControl=DepuracionPlantaInconsistenciasPorEmpleado2UC&CodProceso={0}&CodDependencia={1}&CodEmpleado={2}&TipoProceso=D", txtCodProceso.Text, strCodDependencia, intCodEmpleado));
                        Response.Redirect(String.Format("Default.aspx?IdControl=DepuracionPlantaInconsistenciasPorEmpleado2UC&CodProceso={0}&CodDependencia={1}&CodEmpleado={2}&TipoProceso=D", txtCodProceso.Text, strCodDependencia, intCodEmpleado));
                    }
                } 
                
            }
            catch (Exception errorPagina)
            {
                UtilHG.EventoCatch(errorPagina);
                lblMensajes.Text = errorPagina.Message;
            }

        }

        /// <summary>
        /// The grid's page size applies to the rebound data, so a new query runs for every page
        /// change.
        /// </summary>
        private void dgEmpleados_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            dgEmpleados.CurrentPageIndex = e.NewPageIndex;
            CargarDataGridDeResultados();
        }

        /// <summary>
        /// Each inner list becomes one line joined by semicolons; for example ["10","A"] is written
        /// as 10;A. An empty result throws, and btnExportar_Click turns that into a message.
        /// </summary>
        private void GenerarArchivoFiltro(PP.Proceso.DepuracionDependenciaPrc depuracionDependenciaPrc, string codDepuracionProceso, object CodEmpleado, object DepuracionEstado)
        {
            List<List<string>> listaConteo;
            listaConteo = depuracionDependenciaPrc.CargarInfoFiltroDepuracion(codDepuracionProceso, CodEmpleado, DepuracionEstado,txtCodDependencia.Text,CodDependencia, ddlEstadoEntidad.SelectedValue);
            if (listaConteo.Count == 0)
                throw (new ApplicationException("No se encontraron registros de filtro que cumplan con los criterios para salir en este archivo"));


            // The file name depends only on the process code, so a later export of the same
            // process overwrites the file.
            string strNombreArchivo = string.Format("FiltroDepuracionEL-{0}.csv", codDepuracionProceso);

            // The configured folder must already exist; the file is not written otherwise.
            string strPath = UtilHGWeb.LeerConfiguracion("PathArchivos");

            if (!Directory.Exists(strPath))
            {
                throw (new ApplicationException(string.Format("La ruta de archivos configurada no existe. Ruta: {0}", strPath)));
            }

            // A trailing separator is added so that the prefix check below cannot match a sibling
            // folder; for example C:\Arch becomes C:\Arch\, and C:\Arch2\x no longer matches.
            string strCarpeta = Path.GetFullPath(strPath);
            if (!strCarpeta.EndsWith(Path.DirectorySeparatorChar.ToString()) && !strCarpeta.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                strCarpeta += Path.DirectorySeparatorChar;

            // A process code with .. or separators can resolve outside the folder, and the check
            // then rejects it.
            strPath = Path.GetFullPath(Path.Combine(strCarpeta, strNombreArchivo));

            if (!strPath.StartsWith(strCarpeta, StringComparison.OrdinalIgnoreCase))
            {
                throw (new ApplicationException("El nombre del archivo no es válido."));
            }

            string strDelimiter = ";";

            // The false argument overwrites any earlier file rather than appending to it.
            using (StreamWriter sw = new StreamWriter(strPath, false))
            {
                foreach (List<string> item in listaConteo)
                {
                    sw.WriteLine(String.Join(strDelimiter, item));
                }
            }

            FileInfo fiArchivoFinal = new FileInfo(strPath);

            // Anything already buffered for the page is discarded, so the download contains only
            // the file.
            Response.Clear();

            Response.ClearHeaders();

            Response.AddHeader("Content-Length",
                                                fiArchivoFinal.Length.ToString());

            Response.ContentType = "text/plain";

            Response.AppendHeader("content-disposition",
                                               string.Format(@"attachment; filename=""{0}""",
                                                                                            fiArchivoFinal.Name));

            Response.WriteFile(strPath);

            // Ends the request, so no page markup follows the file.
            Response.End();
        }

        /// <summary>
        /// Runs only for data rows, so header, footer and pager rows are skipped. For each row it
        /// loads the dependency record for the filter box's dependency and the employee record, so
        /// every bound row costs two lookups. It has no try block, so a template without the two
        /// link buttons makes it throw.
        /// </summary>
        private void dgEmpleados_ItemDataBound(object sender, DataGridItemEventArgs e)
        {

            if ((((e.Item.ItemType
                        == System.Web.UI.WebControls.ListItemType.Item)
                        || (e.Item.ItemType
                        == System.Web.UI.WebControls.ListItemType.AlternatingItem))))
            {
                decimal intCodEmpleado = Convert.ToInt32(e.Item.Cells[4].Text);
                using (PP.Proceso.DepuracionDependenciaPrc objValidacionDependenciaPrc = new PP.Proceso.DepuracionDependenciaPrc(obMotor, true, _usuario))
                {
                    objValidacionDependenciaPrc.SeleccionarSimple(txtCodProceso.Text, txtCodDependencia.Text, _usuario);
                    using (PP.Proceso.DepuracionEmpleadoPrc objEmpleadoVerificado = new PP.Proceso.DepuracionEmpleadoPrc(obMotor, true, _usuario))
                    {
                        objEmpleadoVerificado.SeleccionarSimple(txtCodProceso.Text, txtCodDependencia.Text, intCodEmpleado);
                        var lnkbValidar = (System.Web.UI.WebControls.LinkButton)e.Item.FindControl("lnkbValidar");
                        var lnkbInexistente = (LinkButton)e.Item.FindControl("lnkbInexistente");
                        lnkbInexistente.Enabled = true;
                        // The confirmation text includes the row's employee code.
                        lnkbInexistente.Attributes.Add("onclick", EVROLIN.HG.Web.Scripts.ConfimarMensajeIl(String.Format("¿Desea reportar al empleado {0} como inexistente?", intCodEmpleado)));
                        // When the dependency is in state 3, 4 or 5, the validate link is
                        // relabelled so it reads as a consult action.
                        if (objValidacionDependenciaPrc.CodDepuracionEstado == 3 || objValidacionDependenciaPrc.CodDepuracionEstado == 4 || objValidacionDependenciaPrc.CodDepuracionEstado == 5)
                            lnkbValidar.Text = "Consultar";
                    }

                }


            }
        }

        /// <summary>
        /// Configuration entry 6553, which defaults to N, decides the redirect. When it equals S,
        /// the new-employee form opens without a dependency; otherwise the form gets the dependency
        /// from the filter box.
        /// </summary>
        private void lkbNuevo_Click(object sender, EventArgs e)
        {
            try
            {
                if (obMotor.LeerConfiguracion(6553, "N").Equals("S"))
                {
                    Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.Formulario, string.Format("Default.aspx?IdControl=DepuracionPlantaNuevoEmpleado2UC&CodProceso={0}", txtCodProceso.Text));
                    Response.Redirect(string.Format("Default.aspx?IdControl=DepuracionPlantaNuevoEmpleado2UC&CodProceso={0}", txtCodProceso.Text));
                }
                else
                {
                    Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.Formulario, string.Format("Default.aspx?IdControl=DepuracionPlantaNuevoEmpleado2UC&CodProceso={0}&CodDependencia={1}", txtCodProceso.Text, txtCodDependencia.Text));
                    Response.Redirect(string.Format("Default.aspx?IdControl=DepuracionPlantaNuevoEmpleado2UC&CodProceso={0}&CodDependencia={1}", txtCodProceso.Text, txtCodDependencia.Text));
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Runs before click events on the same postback, so the search sees the refreshed name.
        /// </summary>
        private void txtCodDependencia_TextChanged(object sender, EventArgs e)
        {
            try
            {
                using (var objWriter = new EvbeLio.PP.BD.ClasesGeneralesBD(obMotor))
                {
                    txtDependencia.Text = objWriter.ValidaDependencia(txtCodDependencia.Text, txtCodProceso.Text);
                }
            }

            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// The grid raises ItemCommand for every command, including Edit, before the specific
        /// event. ValidarCronograma therefore runs first, and an exception from it is caught here
        /// and shown as a message.
        /// </summary>
        private void dgEmpleados_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                using (PP.Proceso.DepuracionDependenciaPrc objDepenPrc = new PP.Proceso.DepuracionDependenciaPrc(obMotor, true, _usuario))
                {
                    objDepenPrc.ValidarCronograma();
                }
                if ((e.CommandName == "Inexistente"))
                {
                    decimal intCodEmpleado = Convert.ToInt32(e.Item.Cells[4].Text);
                    CodDependenciaEmp = e.Item.Cells[3].Text;
                    // With entry 6553 set to S, the redirect uses the dependency from the clicked
                    // row; otherwise it uses the dependency in the filter box.
                    if (obMotor.LeerConfiguracion(6553, "N").Equals("S"))
                    {
                        Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.Formulario, string.Format("Default.aspx?IdControl=DepuracionPlantaInexistenteUC&CodProceso={0}&CodDependencia={1}&CodEmpleadoSeleccionado={2}", txtCodProceso.Text, CodDependenciaEmp, intCodEmpleado));
                        Response.Redirect(string.Format("Default.aspx?IdControl=DepuracionPlantaInexistenteUC&CodProceso={0}&CodDependencia={1}&CodEmpleado={2}", txtCodProceso.Text, CodDependenciaEmp, intCodEmpleado));
                    }
                    else
                    {
                        Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.Formulario, string.Format("Default.aspx?IdControl=DepuracionPlantaInexistenteUC&CodProceso={0}&CodDependencia={1}&CodEmpleadoSeleccionado={2}", txtCodProceso.Text, txtCodDependencia.Text, intCodEmpleado));
                        Response.Redirect(string.Format("Default.aspx?IdControl=DepuracionPlantaInexistenteUC&CodProceso={0}&CodDependencia={1}&CodEmpleado={2}", txtCodProceso.Text, txtCodDependencia.Text, intCodEmpleado));
                    }
                }
            }
            catch (Exception ex)
            {

                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }              
        }

        private void TxtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Clearing the name first means that a blank code, or a lookup that throws, leaves
                // no stale name behind.
                txtEmpleado.Text = string.Empty;
                if (!string.IsNullOrEmpty(txtCodEmpleado.Text))
                {
                    using (PP.Proceso.ClasesGeneralesPrc objClasesGeneralesPrc = new PP.Proceso.ClasesGeneralesPrc(obMotor))
                    {
                        txtEmpleado.Text = objClasesGeneralesPrc.ValidarEmpleado(txtCodEmpleado.Text, true);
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

        /// <summary>
        /// Required by the base class; it does nothing here.
        /// </summary>
        public override void Configuracion()
        {
        }

        /// <summary>
        /// Required by the base class; the reserved parameters are not used.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
        }
    }
}
