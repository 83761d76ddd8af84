/*
 * Searches depuración processes by type, code, description, cut-off and start dates and state, and
 * shows the result in the FiltroEstandarUC1 grid with per-row actions. OnInit builds the Motor
 * from the session certificate and wires the grid events, and every process object created later
 * shares that Motor. Load fills the two drop-down lists on the first request. The search button
 * validates input and calls CargarFiltro, and RowDataBound then reads each row's state and type to
 * label and enable its buttons. The row buttons close or start a process, open its dependencies
 * page, or write a semicolon-separated file under the configured folder and send it to the browser
 * as a download.
 */
using System;
using System.Collections.Generic;
using EvbeLio.PP.BD;
using EVROLIN.HG.BD;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using System.IO;
using System.Data;
using System.Web.UI.WebControls;
using EVROLIN.HG.Comun;
using System.Web.UI;


namespace EvbeLio.PP.Web
{
    /// <summary>
    /// Derives from IUserControlFiltro; its overridable Configuracion, Eliminar, Exportar and
    /// Descargar are implemented at the end of the class.
    /// </summary>
    public class DepuracionPlantaFltUC : IUserControlFiltro
    {
        #region Variables locales

        protected TextBox txtDescripcion;
        protected TextBox txtCodProceso;
        protected TextBox txtFechaDeInicio;
        protected TextBox txtFechaDeCorte;
        protected Button btnBuscar;
        protected Label lblMensajes;
        protected Button btnCodProceso;
        protected DropDownList ddlCodTipoProceso;
        protected DropDownList ddlEstado;
        protected FiltroEstandarUC FiltroEstandarUC1;
        private EvbeLio.PP.BD.DepuracionFltDs dsDepuracionFl;
        /// <summary>
        /// Shared context that every Prc object and every UtilHGPrc.EventoCatch call in this
        /// control receives; it is rebuilt on each request.
        /// </summary>
        private Motor obMotor;

        #endregion

        #region OnInit

        /// <summary>
        /// Runs before Load, so the Motor and the grid event handlers are in place before Page_Load
        /// or any postback event handler uses them.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            this.InitializeComponent();
            base.OnInit(e);

            // The cast throws InvalidCastException if the session slot holds a different type.
            obMotor = new Motor((Certificado)Page.Session["Certificado"]);

            // Handlers are attached on every request because event subscriptions do not survive
            // between requests. The five optional buttons map to start/close, dependencies,
            // employee file, family file and relocation file.
            FiltroEstandarUC1.Filtro_RowDataBound += FiltroEstandarUC_Filtro_RowDataBound;
            FiltroEstandarUC1.Filtro_BtnOpcional_Click += FiltroEstandarUC_Filtro_BtnOpcional_Click;
            FiltroEstandarUC1.Filtro_BtnOpcional2_Click += FiltroEstandarUC_Filtro_BtnOpcional2_Click;
            FiltroEstandarUC1.Filtro_BtnOpcional3_Click += FiltroEstandarUC_Filtro_BtnOpcional3_Click;
            FiltroEstandarUC1.Filtro_BtnOpcional4_Click += FiltroEstandarUC_Filtro_BtnOpcional4_Click;
            FiltroEstandarUC1.Filtro_BtnOpcional5_Click += FiltroEstandarUC_Filtro_BtnOpcional5_Click;
        }
        /// <summary>
        /// Wires the search button, the code text box and the type list, hooks Page_Load to this
        /// control's Load event, and sets up the data set between BeginInit and EndInit.
        /// </summary>
        private void InitializeComponent()
        {
            this.dsDepuracionFl = new EvbeLio.PP.BD.DepuracionFltDs();
            ((System.ComponentModel.ISupportInitialize)(this.dsDepuracionFl)).BeginInit();
            this.txtCodProceso.TextChanged += new System.EventHandler(this.txtCodProceso_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.ddlCodTipoProceso.SelectedIndexChanged += new System.EventHandler(this.DdlCodTipoProceso_SelectedIndexChanged);
            // 
            // dsDepuracionFl
            // 
            this.dsDepuracionFl.DataSetName = "dsDepuracionFl";
            this.dsDepuracionFl.Locale = new System.Globalization.CultureInfo("en-US");
            this.Load += new System.EventHandler(this.Page_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dsDepuracionFl)).EndInit();
        }

        #endregion

        #region Page_Load

        private void Page_Load(object sender, EventArgs e)
        {
            // Startup scripts are registered on every request, postbacks included, so the
            // confirmation, message and search functions are present in each rendered page.
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            Page.RegisterStartupScript("ConfirmarMensaje", Scripts.ConfirmarMensaje());
            Page.RegisterStartupScript("Mensaje", Scripts.Mensaje(""));

            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            // The lists are filled only on the first request. Refilling on a postback would
            // replace the user's selection before the click handlers, which run after Load, read
            // it.
            if (!Page.IsPostBack)
            {
                using (ClasesGeneralesPrc obClGenPr = new ClasesGeneralesPrc(obMotor))
                {
                    LsSel loLsSel = obClGenPr.CargarListaDepuracionTipo(false, true, false);
                    UtilUC.CargarLista(ddlCodTipoProceso, loLsSel);

                    loLsSel = obClGenPr.CargarListaDepuracionEstado(true, false, false);
                    UtilUC.CargarLista(ddlEstado, loLsSel);
                }
            }
        }

        #endregion

        /// <summary>
        /// Checks inputs in a fixed order and reports only the first failure: missing type, then a
        /// non-empty but invalid cut-off date, then a non-empty but invalid start date. Empty dates
        /// pass. Example: with no type selected and a bad date, only the type message is shown.
        /// </summary>
        private void btnBuscar_Click(object sender, EventArgs e)
        {
            string sMensaje = "";

            if (string.IsNullOrEmpty(ddlCodTipoProceso.SelectedValue))
                sMensaje = "El tipo de proceso no es válido";
            else if (txtFechaDeCorte.Text != "" && !Validar.EsFecha(txtFechaDeCorte.Text))
                sMensaje = "La fecha de corte no es válida.";
            else if (txtFechaDeInicio.Text != "" && !Validar.EsFecha(txtFechaDeInicio.Text))
                sMensaje = "La fecha de inicio no es válida.";

            // The code is upper-cased and the grid reloaded only when every check passes;
            // otherwise the grid keeps its previous contents.
            if (sMensaje == "")
            {
                // Upper-casing matches txtCodProceso_TextChanged, so the query receives the code
                // in the same form the lookup used.
                txtCodProceso.Text = txtCodProceso.Text.ToUpperInvariant();
                CargarFiltro();
            }
            else
            {
                lblMensajes.Text = sMensaje;
            }
        }

        /// <summary>
        /// Shared reload used by search, close and delete. It builds the command from the current
        /// field values and binds it into FiltroEstandarUC1, so after an action the grid uses
        /// whatever criteria are on screen.
        /// </summary>
        private void CargarFiltro()
        {
            try
            {
                using (DepuracionPlantaProcesoPrc obDepurProcPrc = new DepuracionPlantaProcesoPrc(obMotor))
                {
                    // Arguments go in the order code, description, cut-off date, start date,
                    // state, type. The date strings are passed as typed; only the search path has
                    // checked them first.
                    IDbCommand loComando = obDepurProcPrc.CargarFiltro(txtCodProceso.Text, txtDescripcion.Text,
                        txtFechaDeCorte.Text, txtFechaDeInicio.Text, ddlEstado.SelectedValue, ddlCodTipoProceso.SelectedValue);

                    FiltroEstandarUC1.CargarDatosCommand(loComando);

                    var regilla = FiltroEstandarUC1.FiltroRegilla as GridView;
                    regilla.Columns[FiltroEstandarUC1.FiltroBtnOpcionalIndex].Visible = true;
                    regilla.Columns[FiltroEstandarUC1.FiltroBtnOpcional2Index].Visible = true;
                    regilla.Columns[FiltroEstandarUC1.FiltroBtnOpcional3Index].Visible = true;
                    regilla.Columns[FiltroEstandarUC1.FiltroBtnOpcional4Index].Visible = true;
                    // The four optional-button columns are located through indexes exposed by
                    // FiltroEstandarUC1, but this column is addressed by fixed position. Adding or
                    // moving grid columns changes which column this line shows.
                    regilla.Columns[7].Visible = true;
                }
            }
            catch (ApplicationException ex)
            {
                // Both catch branches pass the exception, the module code and the control name to
                // UtilHGPrc.EventoCatch and show the returned text in lblMensajes, so failures are
                // reported on the page instead of propagating.
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaFltUC");
            }
        }

        #region FiltroEstandarRegillaUC

        /// <summary>
        /// Handles the first optional row button, whose CommandName was set in
        /// FiltroEstandarUC_Filtro_RowDataBound. CerrarProceso closes the process and reloads the
        /// grid; IniciarProceso configures the start and leaves for the process-state page. The
        /// code comes from the cell at the position FiltroEstandarUC1 reports for
        /// CODDEPURACIONPROCESO.
        /// </summary>
        private void FiltroEstandarUC_Filtro_BtnOpcional_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            try
            {
                int position = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODDEPURACIONPROCESO");

                // Reads the cell's rendered text, so the key must be a bound field shown at that
                // position.
                string codProceso = gridViewRow.Cells[position].Text;

                using (DepuracionPlantaProcesoPrc obDepurProcPrc = new DepuracionPlantaProcesoPrc(obMotor))
                {
                    // The two checks are independent, but a button carries a single CommandName,
                    // so at most one branch runs.
                    if (((LinkButton)sender).CommandName == "CerrarProceso")
                    {
                        obDepurProcPrc.CerrarProceso(codProceso);
                        CargarFiltro();
                    }
                    if (((LinkButton)sender).CommandName == "IniciarProceso")
                    {
                        DepuracionPlantaProcesoPrc obDepPrc = new DepuracionPlantaProcesoPrc(obMotor);
                        obDepPrc.ConfigurarInicioProceso(codProceso);

                        // The grid is not reloaded here because the request leaves the page.
                        RedireccionDesdeCRUD("Default.aspx?IdMenu=PPDP&IdControl=HG/ProcesoEstadoUC&IDMM=PR", null, "S", null);
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaFltUC");
            }
        }
        /// <summary>
        /// Opens the dependency filter for the row's process, passing the selected type and the
        /// row's code in the query string. Example: type 1 and code P01 append
        /// &amp;CodTipoProceso=1&amp;CodProceso=P01. RowDataBound disables this button while the
        /// process is Registrado.
        /// </summary>
        private void FiltroEstandarUC_Filtro_BtnOpcional2_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            try
            {
                int position = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODDEPURACIONPROCESO");

                string codProceso = gridViewRow.Cells[position].Text;

                string sparams = "&CodTipoProceso=" + ddlCodTipoProceso.SelectedValue + "&CodProceso=" + codProceso;
                // Passing true ends the response right after the redirect.
                Response.Redirect("Default.aspx?IdMenu=PPDP&IdControl=PP/DepuracionPlantaDependenciasPorProcesoFltUC" + sparams, true);
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaFltUC");
            }
        }
        /// <summary>
        /// Builds and downloads the employee update file for the row's process; the generator
        /// receives this process object so the data load uses the same Motor.
        /// </summary>
        private void FiltroEstandarUC_Filtro_BtnOpcional3_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            try
            {
                int position = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODDEPURACIONPROCESO");
                string codProceso = gridViewRow.Cells[position].Text;

                using (DepuracionPlantaProcesoPrc obDepurProcPrc = new DepuracionPlantaProcesoPrc(obMotor))
                {
                    GenerarArchivoActualizacionEmpleado(obDepurProcPrc, codProceso);
                }
            }
            catch (ApplicationException ex)
            {
                // Here ApplicationException also carries the generator's own messages, such as no
                // matching employees or a missing configured folder.
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaFltUC");
            }
        }

        /// <summary>
        /// Unlike the other file handlers, this one creates no DepuracionPlantaProcesoPrc; the
        /// generator opens its own DepuracionDependenciaPrc.
        /// </summary>
        private void FiltroEstandarUC_Filtro_BtnOpcional4_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            try
            {
                int position = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODDEPURACIONPROCESO");
                string codProceso = gridViewRow.Cells[position].Text;

                GenerarArchivoActualizacionFamiliar(codProceso);
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaFltUC");
            }
        }

        /// <summary>
        /// Produces the relocation file for the row's process. RowDataBound sets this button's
        /// caption but never changes its Enabled state.
        /// </summary>
        private void FiltroEstandarUC_Filtro_BtnOpcional5_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            try
            {
                int position = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODDEPURACIONPROCESO");
                string codProceso = gridViewRow.Cells[position].Text;

                using (DepuracionPlantaProcesoPrc obDepurProcPrc = new DepuracionPlantaProcesoPrc(obMotor))
                {
                    GenerarArchivoMasivo(obDepurProcPrc, codProceso);
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaFltUC");
            }
        }

        /// <summary>
        /// Loads one list of fields per output line, writes them to
        /// PathArchivos/ActualizacionEmpleado-code.txt, then streams that file to the browser as an
        /// attachment. Example: code P01 with rows [A,B] and [C,D] gives
        /// ActualizacionEmpleado-P01.txt containing the lines A;B and C;D.
        /// </summary>
        private void GenerarArchivoActualizacionEmpleado(DepuracionPlantaProcesoPrc depuracionPlantaProcesoPrc, string codDepuracionProceso)
        {
            List<List<string>> detalle = depuracionPlantaProcesoPrc.CargarInfoActualizacionEmpleados(codDepuracionProceso);
            // An empty result throws before any file is touched, so an earlier file with the same
            // name is left as it was.
            if (detalle.Count == 0) 
                throw new ApplicationException("No se encontraron empleados " +
                    "que cumplan con los criterios para salir en este archivo");

            string nombreArchivo = "ActualizacionEmpleado-" + codDepuracionProceso + ".txt";
            string path = UtilHGWeb.LeerConfiguracion("PathArchivos");
            // The folder comes from configuration and is not created here; if it is absent, the
            // user gets the message with the path.
            if (!Directory.Exists(path)) 
                throw new ApplicationException("La ruta de archivos configurada no existe. Ruta: " + path);
            path = Path.Combine(path, nombreArchivo);

            string separador = ";";
            
            // Passing false opens the file for overwrite, so each run replaces the file for the
            // same process. StreamWriter writes UTF-8 by default.
            using (var stream = new StreamWriter(path, false))
            {
                foreach (var linea in detalle)
                {
                    // Fields are joined with ; as they are, without quoting or escaping.
                    stream.WriteLine(string.Join(separador, linea));
                }
            }


            // The writer is already closed here, so FileInfo.Length reports the full size that
            // goes into Content-Length.
            FileInfo toDownload = new FileInfo(path);
            // Clearing the buffered output and headers leaves only the file in the response body.
            // Response.End then stops the rest of the page processing.
            Response.Clear();
            Response.ClearHeaders();
            Response.AddHeader("Content-Length", toDownload.Length.ToString());
            Response.ContentType = "text/plain";
            Response.AppendHeader("content-disposition", "attachment; filename=\"" + toDownload.Name + "\"");
            Response.WriteFile(path);
            Response.End();
        }

        /// <summary>
        /// Same steps as GenerarArchivoActualizacionEmpleado, with CargarInfoArchivoMasivo as the
        /// source and the name ArchivoReubicacion-code.csv; the content type is still text/plain.
        /// </summary>
        private void GenerarArchivoMasivo(DepuracionPlantaProcesoPrc depuracionPlantaProcesoPrc, string codDepuracionProceso)
        {
            List<List<string>> detalle = depuracionPlantaProcesoPrc.CargarInfoArchivoMasivo(codDepuracionProceso);
            if (detalle.Count == 0)
                throw new ApplicationException("No se encontraron empleados " +
                    "que cumplan con los criterios para salir en este archivo");

            string nombreArchivo = "ArchivoReubicacion-" + codDepuracionProceso + ".csv";
            string path = UtilHGWeb.LeerConfiguracion("PathArchivos");
            if (!Directory.Exists(path))
                throw new ApplicationException("La ruta de archivos configurada no existe. Ruta: " + path);
            path = Path.Combine(path, nombreArchivo);

            string separador = ";";

            using (var stream = new StreamWriter(path, false))
            {
                foreach (var linea in detalle)
                {
                    stream.WriteLine(string.Join(separador, linea));
                }
            }


            FileInfo toDownload = new FileInfo(path);
            Response.Clear();
            Response.ClearHeaders();
            Response.AddHeader("Content-Length", toDownload.Length.ToString());
            Response.ContentType = "text/plain";
            Response.AppendHeader("content-disposition", "attachment; filename=\"" + toDownload.Name + "\"");
            Response.WriteFile(path);
            Response.End();
        }

        /// <summary>
        /// Same file steps as the employee file, but the rows come from
        /// DepuracionDependenciaPrc.CargarInfoActualizacionFamiliar, which is opened and disposed
        /// before the file is written. The empty-result message refers to family records.
        /// </summary>
        private void GenerarArchivoActualizacionFamiliar(string codDepuracionProceso)
        {
            List<List<string>> detalle = new List<List<string>>();
            using (DepuracionDependenciaPrc depDepPrc = new DepuracionDependenciaPrc(obMotor, false, -1))
            {
                detalle = depDepPrc.CargarInfoActualizacionFamiliar(codDepuracionProceso, "", -1);
            }

            if (detalle.Count == 0)
                throw new ApplicationException("No se encontraron registros de familiar " +
                    "que cumplan con los criterios para salir en este archivo");


            string nombreArchivo = "ActualizacionFamiliar-" + codDepuracionProceso + ".txt";
            string path = UtilHGWeb.LeerConfiguracion("PathArchivos");
            if (!Directory.Exists(path))
                throw new ApplicationException("La ruta de archivos configurada no existe. Ruta: " + path);
            path = Path.Combine(path, nombreArchivo);

            string separador = ";";

            using (var stream = new StreamWriter(path, false))
            {
                foreach (var linea in detalle)
                {
                    stream.WriteLine(string.Join(separador, linea));
                }
            }

            FileInfo toDownload = new FileInfo(path);
            Response.Clear();
            Response.ClearHeaders();
            Response.AddHeader("Content-Length", toDownload.Length.ToString());
            Response.ContentType = "text/plain";
            Response.AppendHeader("content-disposition", "attachment; filename=\"" + toDownload.Name + "\"");
            Response.WriteFile(path);
            Response.End();
        }

        /// <summary>
        /// Runs once per data row as the grid binds and fetches that row's process with
        /// SeleccionarSimple, so binding N rows makes N extra lookups. It sets the captions first,
        /// then applies the state and type rules in order, with later blocks overriding earlier
        /// ones.
        /// </summary>
        private void FiltroEstandarUC_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                int position = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODDEPURACIONPROCESO");
                string codProceso = e.Row.Cells[position].Text;

                decimal codDepuracionEstado = 0;
                decimal codTipoProceso = 0;
                using (DepuracionPlantaProcesoPrc obDepPP = new DepuracionPlantaProcesoPrc(obMotor))
                {
                    obDepPP.SeleccionarSimple(codProceso);
                    codDepuracionEstado = obDepPP.CodDepuracionEstado;
                    codTipoProceso = obDepPP.CodTipoProceso;
                }

                Button btnELiminar = (Button)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonEliminarID);

                LinkButton btnOpcional = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonOpcionalID);
                // Start is the default command. The blocks below may rename it Cerrar and switch
                // its CommandName to CerrarProceso.
                btnOpcional.Text = "Iniciar Proceso";
                btnOpcional.CommandName = "IniciarProceso";

                LinkButton btnOpcional2 = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonOpcional2ID);
                btnOpcional2.Text = "Dependencias";

                LinkButton btnOpcional3 = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonOpcional3ID);
                btnOpcional3.Text = "Archivo Actualización Empleado";

                LinkButton btnOpcional4 = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonOpcional4ID);
                btnOpcional4.Text = "Archivo Actualización Familiar";

                LinkButton btnOpcional5 = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonOpcional5ID);
                btnOpcional5.Text = "Archivo Reubicación";

                // In the Registrado state, start asks for confirmation and Dependencias is
                // disabled. In any other state, delete and the first button are disabled and
                // captioned Cerrar, unless the next block enables it again.
                if (codDepuracionEstado == (decimal)enumDepuracionProcesoEstados.Registrado)
                {
                    btnOpcional.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("¿Desea iniciar el proceso " + codProceso + "?"));
                    btnOpcional2.Enabled = false;
                }
                else
                {
                    btnELiminar.Enabled = false;
                    btnOpcional.Text = "Cerrar";
                    btnOpcional.Enabled = false;
                }

                // Closing is offered for a Planificado process in Cerrado_Planificado, or for a
                // Terminacion_Contrato process in any state other than Registrado or Iniciado.
                // Example: a Planificado process in Cerrado_Planificado first falls into the else
                // above and gets a disabled Cerrar, then this block re-enables it with
                // CerrarProceso and a confirmation.
                if ((codTipoProceso == (decimal)enumDepuracionProcesoTipo.Planificado &&
                    codDepuracionEstado == (decimal)enumDepuracionProcesoEstados.Cerrado_Planificado) ||
                    (codTipoProceso == (decimal)enumDepuracionProcesoTipo.Terminacion_Contrato &&
                    codDepuracionEstado != (decimal)enumDepuracionProcesoEstados.Registrado &&
                    codDepuracionEstado != (decimal)enumDepuracionProcesoEstados.Iniciado))
                {
                    btnOpcional.Text = "Cerrar";
                    btnOpcional.CommandName = "CerrarProceso";
                    btnOpcional.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("¿Desea cerrar el proceso " + codProceso + "?"));
                    btnOpcional.Enabled = true;
                }  
                // The employee file uses exactly the same condition as closing.
                if ((codTipoProceso == (decimal)enumDepuracionProcesoTipo.Planificado &&
                    codDepuracionEstado == (decimal)enumDepuracionProcesoEstados.Cerrado_Planificado) ||
                    (codTipoProceso == (decimal)enumDepuracionProcesoTipo.Terminacion_Contrato &&
                    codDepuracionEstado != (decimal)enumDepuracionProcesoEstados.Registrado &&
                    codDepuracionEstado != (decimal)enumDepuracionProcesoEstados.Iniciado))
                    btnOpcional3.Enabled = true;
                else
                    btnOpcional3.Enabled = false;

                // The family file uses only the Terminacion_Contrato half of that condition. A
                // Planificado process in Cerrado_Planificado can be closed and gets the employee
                // file, but not the family file.
                if (codTipoProceso == (decimal)enumDepuracionProcesoTipo.Terminacion_Contrato &&
                    codDepuracionEstado != (decimal)enumDepuracionProcesoEstados.Registrado &&
                    codDepuracionEstado != (decimal)enumDepuracionProcesoEstados.Iniciado)
                    btnOpcional4.Enabled = true;
                else
                    btnOpcional4.Enabled = false;



            }

        }

        #endregion

        /// <summary>
        /// The description is cleared first, so a skipped or failed lookup never leaves the text of
        /// a previous code. The lookup runs only when both a code and a type are present, and the
        /// type value must convert to decimal.
        /// </summary>
        private void txtCodProceso_TextChanged(object sender, EventArgs e)
        {
            try
            {
                txtDescripcion.Text = string.Empty;

                if (!string.IsNullOrEmpty(txtCodProceso.Text) && !string.IsNullOrEmpty(ddlCodTipoProceso.SelectedValue))
                {
                    using (ClasesGeneralesPrc obClGenPr = new ClasesGeneralesPrc(obMotor))
                    {
                        txtCodProceso.Text = txtCodProceso.Text.ToUpperInvariant();
                        txtDescripcion.Text = obClGenPr.ValidarDepuracionProceso(txtCodProceso.Text, Convert.ToDecimal(ddlCodTipoProceso.SelectedValue));                        
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaFltUC");
            }
        }

        /// <summary>
        /// A new type makes the chosen code stale, so code and description are cleared. With no
        /// type, the search button is disabled and its click script removed; otherwise the script
        /// is rebuilt with the type as filter. Example: value 3 gives codtipoproceso = 3.
        /// </summary>
        private void DdlCodTipoProceso_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                txtCodProceso.Text = string.Empty;
                txtDescripcion.Text = string.Empty;

                if (string.IsNullOrEmpty(ddlCodTipoProceso.SelectedValue))
                {
                    btnCodProceso.Attributes.Remove("onclick");
                    btnCodProceso.Enabled = false;
                }
                else
                {
                    string param = "codtipoproceso = " + ddlCodTipoProceso.SelectedValue;
                    btnCodProceso.Enabled = true;
                    btnCodProceso.Attributes.Add("onclick", BuscarPPJs.ProcesoDepuracionBuscarProcesos(param, txtCodProceso.ClientID, txtDescripcion.ClientID));
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaFltUC");
            }
        }

        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true);
        }

        /// <summary>
        /// Deletes the process whose code arrives under CODDEPURACIONPROCESO, then reloads the grid
        /// with the current criteria. A missing key raises KeyNotFoundException, which the general
        /// catch reports like any other error.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                string CodProceso = ParametrosReservados["CODDEPURACIONPROCESO"];

                using (DepuracionPlantaProcesoPrc depuracionPlantaProcesoPrc = new DepuracionPlantaProcesoPrc(obMotor))
                {
                    depuracionPlantaProcesoPrc.Eliminar(CodProceso);
                    CargarFiltro();
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaFltUC");
            }
        }

        /// <summary>
        /// Export is delegated to FiltroEstandarUC1, which holds the bound data.
        /// </summary>
        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }

        /// <summary>
        /// This control offers files only through its row buttons, not through this entry point.
        /// </summary>
        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
            throw new NotSupportedException();
        }
    }
}
