/*
 * Lets a user choose a purge process type and code, narrow the search by dependency, dates and
 * state, and list the matching dependencies in the shared FiltroEstandarUC1 grid. OnInit builds
 * one Motor from the session certificate and wires the text, dropdown and button handlers. It also
 * subscribes to the grid's row-binding and four optional-button events. Every process and database
 * object below is created with that Motor inside a using block. Changing the type clears the
 * process code, and changing the code clears the dependency, each time rebuilding the client
 * search buttons through EstablecerBusquedas. Grid rows offer review, reporting and two file
 * downloads, enabled per row from type and state codes; the downloads write a tab-separated file
 * under the configured PathArchivos folder and stream it back as an attachment.
 */
using EvbeLio.PP.Proceso;
using EVROLIN.HG.BD;
using System;
using System.Data;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.Proceso;
using System.Web;
using EVROLIN.HG.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EVROLIN.HG.Comun;
using EvbeLio.PP.BD;

namespace EvbeLio.PP.Web
{
    /// <summary>
    /// Derives from IUserControlFiltro and overrides Configuracion, Eliminar, Exportar and
    /// Descargar; the protected control fields are bound by ID to the markup of the matching .ascx.
    /// </summary>
    public class DepuracionPlantaDependenciasPorProcesoFltUC : EVROLIN.HG.Web.IUserControlFiltro
    {
        /// <summary>
        /// Optional cut-off date: btnBuscar_Click accepts it when empty or when Validar.EsFecha
        /// passes, and it reaches CargarFiltro as text.
        /// </summary>
        protected TextBox txtFechaDeCorte;
        /// <summary>
        /// Enabled, and given its client onclick search, only while txtCodProceso holds a code; see
        /// EstablecerBusquedas.
        /// </summary>
        protected Button btnCodDependencia;
        protected TextBox txtCiudadResidencia;
        /// <summary>
        /// Process code used by most handlers: it is uppercased before lookups and searches, it
        /// gates the dependency search, and changing it clears the dependency fields.
        /// </summary>
        protected TextBox txtCodProceso;
        /// <summary>
        /// Receives validation messages and the text EventoCatch returns for caught exceptions.
        /// </summary>
        protected Label lblMensajes;
        protected Button btnBuscar;
        /// <summary>
        /// Dependency code; its TextChanged event runs txtCodEntidadEducativa_TextChanged, which
        /// fills txtDependencia.
        /// </summary>
        protected TextBox txtCodDependencia;
        /// <summary>
        /// Holds the dependency name from the lookup; btnBuscar_Click reads an empty name next to a
        /// filled code as an unresolved dependency.
        /// </summary>
        protected TextBox txtDependencia;
        /// <summary>
        /// Enabled and given its onclick search only in DdlCodTipoProceso_SelectedIndexChanged,
        /// when a type is selected.
        /// </summary>
        protected Button btnCodProceso;
        /// <summary>
        /// Process description returned by ValidarDepuracionProceso; cleared whenever the type or
        /// the code changes.
        /// </summary>
        protected TextBox txtDescripcion;
        protected DropDownList ddlEstadoProceso;
        /// <summary>
        /// Optional start date, validated and passed on the same way as txtFechaDeCorte.
        /// </summary>
        protected TextBox txtFechaDeInicio;
        /// <summary>
        /// Process type list; its selected value is required for the description lookup, the search
        /// and the Revisar redirect, and must convert to a decimal.
        /// </summary>
        protected DropDownList ddlCodTipoProceso;
        /// <summary>
        /// Shared filter grid: it runs the query command, renders rows with reserved key columns,
        /// and raises RowDataBound and the four optional-button events handled below.
        /// </summary>
        protected EVROLIN.HG.Web.FiltroEstandarUC FiltroEstandarUC1;

        /// <summary>
        /// Created in OnInit from the session certificate and passed to every process and database
        /// object here; it is null until OnInit runs.
        /// </summary>
        private Motor obMotor;

        /// <summary>
        /// Wiring happens here, before base.OnInit and before Load, so the Load handler and the
        /// postback change and click events find their handlers attached; the Motor is built first
        /// so all of them can use it.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();

            // A missing session entry casts to null and is passed to Motor as such; an object of
            // another type makes the cast throw.
            obMotor = new Motor((Certificado)Page.Session["Certificado"]);

            // The grid raises these for each bound row and for clicks on its four optional link
            // columns; each optional handler receives the clicked GridViewRow.
            FiltroEstandarUC1.Filtro_RowDataBound += FiltroEstandarUC_Filtro_RowDataBound;
            FiltroEstandarUC1.Filtro_BtnOpcional_Click += FiltroEstandarUC_Filtro_BtnOpcional_Click;
            FiltroEstandarUC1.Filtro_BtnOpcional2_Click += FiltroEstandarUC_Filtro_BtnOpcional2_Click;
            FiltroEstandarUC1.Filtro_BtnOpcional3_Click += FiltroEstandarUC_Filtro_BtnOpcional3_Click;
            FiltroEstandarUC1.Filtro_BtnOpcional4_Click += FiltroEstandarUC_Filtro_BtnOpcional4_Click;

            base.OnInit(e);
        }

        /// <summary>
        /// txtCodDependencia's TextChanged goes to txtCodEntidadEducativa_TextChanged, the
        /// dependency lookup handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodProceso.TextChanged += new System.EventHandler(this.txtCodProceso_TextChanged);
            this.txtCodDependencia.TextChanged += new System.EventHandler(this.txtCodEntidadEducativa_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.ddlCodTipoProceso.SelectedIndexChanged += new System.EventHandler(this.DdlCodTipoProceso_SelectedIndexChanged);
            this.Load += new System.EventHandler(this.Page_Load);
        }

        #region Eventos
        /// <summary>
        /// Metodo de carga de pagina
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Startup scripts are registered on every request, outside the IsPostBack check,
                // because they are emitted only into the response being rendered.
                Page.RegisterStartupScript("ConfirmarMensaje", Scripts.ConfirmarMensaje());
                Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

                //Campo donde mira el PERMISO de menú -> programa, vista, consulta, seleccion, operación
                FiltroEstandarUC1.FiltroVistaManual = "DEPURACIONDEPENDENCIA_VUPP";

                // First load only; later postbacks keep the lists and field values through view
                // state.
                if (!Page.IsPostBack)
                {
                    using (ClasesGeneralesPrc objClasesGeneralesPrc = new ClasesGeneralesPrc(obMotor))
                    {
                        //Cargar ddlCodTipoProceso
                        LsSel objRespuestaTipoProceso = objClasesGeneralesPrc.CargarListaDepuracionTipo(false, true, false);
                        // UtilUC.CargarLista fills the dropdown from the LsSel result returned
                        // just above.
                        UtilUC.CargarLista(ddlCodTipoProceso, objRespuestaTipoProceso);

                        //Cargar ddlEstadoProceso
                        LsSel objRespuestaEstadoProceso = objClasesGeneralesPrc.CargarListaDepuracionEstado(true, false, false);
                        UtilUC.CargarLista(ddlEstadoProceso, objRespuestaEstadoProceso);

                    }

                    //Si se recibe el parametro del tipo de proceso, se trata de hacer la selección
                    if (!string.IsNullOrEmpty(Page.Request.Params["CodTipoProceso"]))
                        ddlCodTipoProceso.SelectedValue = Page.Request.Params["CodTipoProceso"];

                    // A missing CodProceso parameter leaves the box empty, so neither the
                    // description lookup nor the search below runs.
                    txtCodProceso.Text = Request.Params["CodProceso"];

                    // Called directly with null arguments to reuse its steps: clear the
                    // dependency, set the dependency search button and load the description.
                    // Example: CodTipoProceso=1 and CodProceso=ab select type 1, store the code as
                    // AB, fill the description and then load the grid below.
                    txtCodProceso_TextChanged(null, null);

                    if (!string.IsNullOrEmpty(txtCodProceso.Text))
                    {
                        // Unlike btnBuscar_Click, this path validates no dates or dependency; the
                        // dependency is empty here because the call above cleared it.
                        CargarDataGridDeResultados();
                    }

                }
            }
            catch (ApplicationException ex)
            {
                // Both catch blocks do the same thing: EventoCatch turns the exception into the
                // text shown in lblMensajes.
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaDependenciasPorProcesoFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaDependenciasPorProcesoFltUC");
            }
        }

        /// <summary>
        /// Permite establecer los eventos para la búsqueda
        /// </summary>
        private void EstablecerBusquedas()
        {
            // Called after every change of type or code so the dependency search button always
            // matches the current process code.
            if (!string.IsNullOrEmpty(txtCodProceso.Text.Trim()))
            {
                //Permite filtrar solo por empleados asociados al proceso
                string filtro = "coddepuracionproceso = '" + txtCodProceso.Text.Trim().Replace("'", "''") + "'";
                btnCodDependencia.Enabled = true;
                // Single quotes in the code are doubled inside the quoted filter value: code AB'1
                // yields coddepuracionproceso = 'AB''1'. The script also gets the client IDs of
                // the two boxes it fills.
                btnCodDependencia.Attributes.Add("onclick", BuscarPPJs.ProcesoDepuracionELBuscarDependenciasPorCodDependencia(filtro, txtCodDependencia.ClientID, txtDependencia.ClientID));
            }
            else
            {
                // Without removing the attribute, a disabled button would still carry the script
                // built for the previous code.
                btnCodDependencia.Attributes.Remove("onclick");
                btnCodDependencia.Enabled = false;
            }
        }

        /// <summary>
        /// Evento que se ejecuta al hacer click en el botón Buscar
        /// </summary>
        private void btnBuscar_Click(object sender, EventArgs e)
        {
            try
            {
                string ErrorMsg = "";

                // Rules are checked in order and only the first failure is shown. Example: with no
                // type and an empty code, only the type message appears.
                if (string.IsNullOrEmpty(ddlCodTipoProceso.SelectedValue))
                    ErrorMsg = "El tipo de proceso no es válido";

                else if (txtCodProceso.Text == "")
                    ErrorMsg = "Debe ingresar el codigo del proceso de depuración.";

                else if (txtFechaDeCorte.Text != "" && !Validar.EsFecha(txtFechaDeCorte.Text))
                    ErrorMsg = "La fecha de corte no es válida.";

                else if (txtFechaDeInicio.Text != "" && !Validar.EsFecha(txtFechaDeInicio.Text))
                    ErrorMsg = "La fecha de inicio no es válida.";

                else if (!string.IsNullOrEmpty(txtCodDependencia.Text) && string.IsNullOrEmpty(txtDependencia.Text))
                    ErrorMsg = "No se encuentra la dependencia seleccionada";

                // ErrorMsg stays empty only when every rule passed; the dependency rule depends on
                // txtDependencia, which the lookup leaves empty when it returns no name.
                if (ErrorMsg == "")
                {
                    // Uppercased in the box itself, matching the form that
                    // txtCodProceso_TextChanged stores, before the query reads it.
                    txtCodProceso.Text = txtCodProceso.Text.ToUpperInvariant();
                    CargarDataGridDeResultados();
                }
                else
                {
                    lblMensajes.Text = ErrorMsg;
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaDependenciasPorProcesoFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaDependenciasPorProcesoFltUC");
            }


        }

        /// <summary>
        /// Método que carga el DataGrid de acuerdo a los criterios de búsqueda indicados
        /// </summary>
        private void CargarDataGridDeResultados()
        {
            // Builds the query from the current field values without validating them, so callers
            // validate first (btnBuscar_Click) or pass only a process code (Page_Load). Empty
            // boxes reach CargarFiltro as empty strings.
            using (DepuracionDependenciaPrc objPadre = new DepuracionDependenciaPrc(obMotor, false, 0))
            {
                IDbCommand cmdConsultar = objPadre.CargarFiltro(
                                            txtCodDependencia.Text,
                                            txtCodProceso.Text,
                                            txtFechaDeCorte.Text,
                                            txtFechaDeInicio.Text,
                                            ddlEstadoProceso.SelectedValue
                                            );

                // The grid control uses the command built from the five criteria to fill its rows.
                FiltroEstandarUC1.CargarDatosCommand(cmdConsultar);

                // The cast assumes FiltroRegilla is a GridView; anything else throws here.
                GridView DataGridDatos = (GridView)FiltroEstandarUC1.FiltroRegilla;

                // Visibility is set after loading: the consult and delete columns are hidden, and
                // the four optional link columns customised in RowDataBound are shown.
                DataGridDatos.Columns[this.FiltroEstandarUC1.FiltroBtnConsultarIndex].Visible = false;
                DataGridDatos.Columns[this.FiltroEstandarUC1.FiltroBtnEliminarIndex].Visible = false;

                DataGridDatos.Columns[this.FiltroEstandarUC1.FiltroBtnOpcionalIndex].Visible = true;
                DataGridDatos.Columns[this.FiltroEstandarUC1.FiltroBtnOpcional2Index].Visible = true;
                DataGridDatos.Columns[this.FiltroEstandarUC1.FiltroBtnOpcional3Index].Visible = true;
                DataGridDatos.Columns[this.FiltroEstandarUC1.FiltroBtnOpcional4Index].Visible = true;
            }
        }

        /// <summary>
        /// Passes three fixed flags to the inherited ConfigurarBotones.
        /// </summary>
        public override void Configuracion()
        {
            //Configurar los botones que aparecen en el UC del Filtro.
            this.ConfigurarBotones(false, true, false);
        }

        /// <summary>
        /// Empty override; the delete column is also hidden in CargarDataGridDeResultados.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
        }

        /// <summary>
        /// Export is delegated to the grid control.
        /// </summary>
        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }

        /// <summary>
        /// Empty override; files here are produced by the two optional file buttons instead.
        /// </summary>
        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }

        /// <summary>
        /// Metodo para el boton: Revisar
        /// </summary>
        private void FiltroEstandarUC_Filtro_BtnOpcional_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            try
            {
                // Reserved-column positions are looked up by name, so the cells are found by index
                // without depending on the grid's column order.
                int i = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODDEPURACIONPROCESO");
                string CodDepuracionProceso = gridViewRow.Cells[i].Text;

                i = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODDEPENDENCIA");
                string CodDependencia = gridViewRow.Cells[i].Text;

                i = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODEMPLEADORESPONSABLE");
                string CodEmpleadoResponsable = gridViewRow.Cells[i].Text;


                // Example: type 1, process P01 and dependency D7 give
                // &CodTipoProceso=1&CodProceso=P01&CodDependencia=D7, appended to the
                // inconsistency review control's address.
                string parametros = "&CodTipoProceso=" + ddlCodTipoProceso.SelectedValue + "&CodProceso=" + CodDepuracionProceso + "&CodDependencia=" + CodDependencia;
                // Navigates to the review control with the selected row's keys.
                Response.Redirect("Default.aspx?IdMenu=PPDP&IdControl=PP/DepuracionPlantaRevisarInconsistenciasFltUC" + parametros + "&IDMM=PPDPE");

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
        /// Método: Reportar
        /// </summary>
        private void FiltroEstandarUC_Filtro_BtnOpcional2_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            try
            {
                int i = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODDEPURACIONPROCESO");
                string CodDepuracionProceso = gridViewRow.Cells[i].Text;

                i = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODDEPENDENCIA");
                string CodDependencia = gridViewRow.Cells[i].Text;

                i = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODEMPLEADORESPONSABLE");
                string CodEmpleadoResponsable = gridViewRow.Cells[i].Text;



                using (DepuracionDependenciaPrc objPrc = new DepuracionDependenciaPrc(obMotor, false, 0))
                {
                    // The responsible employee cell is converted to decimal; text that is not a
                    // number makes Convert.ToDecimal throw, which the catches below report.
                    objPrc.ReportarRevisionDependencia(CodDepuracionProceso, CodDependencia, Convert.ToDecimal(CodEmpleadoResponsable));
                    // Reached only when ReportarRevisionDependencia did not throw; the base class
                    // then handles navigation.
                    base.RedireccionDesdeCRUD();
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
        /// Método para el Boton: Archivos Actualizacion Empleados
        /// </summary>
        private void FiltroEstandarUC_Filtro_BtnOpcional3_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            try
            {
                int i = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODDEPURACIONPROCESO");
                string CodDepuracionProceso = gridViewRow.Cells[i].Text;

                i = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODDEPENDENCIA");
                string CodDependencia = gridViewRow.Cells[i].Text;

                i = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODEMPLEADORESPONSABLE");
                string CodEmpleadoResponsable = gridViewRow.Cells[i].Text;



                using (DepuracionDependenciaPrc objPadre = new DepuracionDependenciaPrc(obMotor, false, 0))
                {
                    // Writes the file and ends the response; with no employee rows it throws an
                    // ApplicationException whose message the catch below shows.
                    GenerarArchivoActualizacionEmpleado(objPadre, CodDepuracionProceso, CodDependencia);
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
        /// Metodo para el boton: Archivo Actualizacion Familiar
        /// </summary>
        private void FiltroEstandarUC_Filtro_BtnOpcional4_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            try
            {
                int i = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODDEPURACIONPROCESO");
                string CodDepuracionProceso = gridViewRow.Cells[i].Text;

                i = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODDEPENDENCIA");
                string CodDependencia = gridViewRow.Cells[i].Text;

                i = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODEMPLEADORESPONSABLE");
                string CodEmpleadoResponsable = gridViewRow.Cells[i].Text;


                using (DepuracionDependenciaPrc objPadre = new DepuracionDependenciaPrc(obMotor, false, 0))
                {
                    // Same flow as the employee file, with family rows and their own empty-result
                    // message.
                    GenerarArchivoActualizacionFamiliar(objPadre, CodDepuracionProceso, CodDependencia);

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
        /// Método para crear el archivo de actualización de empleados de la dependencia
        /// </summary>
        /// <exception cref="ApplicationException"></exception>
        private void GenerarArchivoActualizacionEmpleado(DepuracionDependenciaPrc depuracionDependenciaPrc, string codDepuracionProceso, string codDependencia)
        {
            // Each inner list becomes one line of the file and each string one column.
            List<List<string>> valores = depuracionDependenciaPrc.CargarInfoActualizacionEmpleados(codDepuracionProceso, codDependencia);

            // An empty result stops before any file is touched, so the caller shows a message
            // instead of sending an empty download.
            if (valores.Count == 0)
                throw new ApplicationException("No se encontraron empleados que cumplan con los criterios para salir en este archivo");

            // Example: process P01 and dependency D7 give ActualizacionEmpleado-P01-D7.txt; the
            // same pair always maps to the same name.
            string nombreArchivo = "ActualizacionEmpleado-" + codDepuracionProceso + "-" + codDependencia + ".txt";

            string strRuta = UtilHGWeb.LeerConfiguracion("PathArchivos");

            // The folder must already exist; this method does not create it.
            if (!Directory.Exists(strRuta))
                throw new ApplicationException("La ruta de archivos configurada no existe. Ruta: " + strRuta);

            strRuta = Path.Combine(strRuta, nombreArchivo);

            //Se define el separador de las columnas
            string separador = "\t";

            // Opened with append false, so an earlier file of the same name is replaced; the using
            // block closes the file before its length is read below.
            using (StreamWriter writer = new StreamWriter(strRuta, false))
            {
                // Example: a row of 10, X and Y is written as 10, X and Y separated by tabs, then
                // a newline.
                foreach (List<string> fila in valores)
                    writer.WriteLine(string.Join(separador, fila));
            }

            // Para hacer el llamado del archivo por link
            FileInfo archivo = new FileInfo(strRuta);

            //Respuesta hacia el cliente
            Response.Clear();
            // Clearing buffered output and headers first keeps page content out of the download.
            Response.ClearHeaders();
            // The length comes from the file on disk, which is complete only because the writer
            // was closed above.
            Response.AddHeader("Content-Length", archivo.Length.ToString());
            Response.ContentType = "text/plain";
            // The attachment disposition makes the browser save the file under its generated name.
            Response.AppendHeader("content-disposition", "attachment; filename=\"" + archivo.Name + "\"");
            Response.WriteFile(strRuta);
            // Ends the response, so no control markup follows the file contents.
            Response.End();
        }

        /// <summary>
        /// Método para crear el archivo de actualización de familiares de la dependencia
        /// </summary>
        /// <exception cref="ApplicationException"></exception>
        private void GenerarArchivoActualizacionFamiliar(DepuracionDependenciaPrc depuracionDependenciaPrc, string codDepuracionProceso, string codDependencia)
        {
            // Same steps as GenerarArchivoActualizacionEmpleado, with family rows and the
            // ActualizacionFamiliar- prefix.
            List<List<string>> valores = depuracionDependenciaPrc.CargarInfoActualizacionFamiliar(codDepuracionProceso, codDependencia);

            if (valores.Count == 0)
                throw new ApplicationException("No se encontraron registros de familiar que cumplan con los criterios para salir en este archivo");

            // Example: process P01 and dependency D7 give ActualizacionFamiliar-P01-D7.txt.
            string nombreArchivo = "ActualizacionFamiliar-" + codDepuracionProceso + "-" + codDependencia + ".txt";

            string strRuta = UtilHGWeb.LeerConfiguracion("PathArchivos");

            // As in the employee file, the configured folder must already exist.
            if (!Directory.Exists(strRuta))
                throw new ApplicationException("La ruta de archivos configurada no existe. Ruta: " + strRuta);

            strRuta = Path.Combine(strRuta, nombreArchivo);

            //Se define el separador de las columnas
            string separador = "\t";

            // Replaces any earlier file of this name and is closed before its length is read.
            using (StreamWriter writer = new StreamWriter(strRuta, false))
            {
                foreach (List<string> fila in valores)
                    writer.WriteLine(string.Join(separador, fila));
            }

            // Para hacer el llamado del archivo por link
            FileInfo archivo = new FileInfo(strRuta);

            //Respuesta hacia el cliente
            Response.Clear();
            // Clears page output, sends the tab-separated file as a text/plain attachment and ends
            // the response.
            Response.ClearHeaders();
            Response.AddHeader("Content-Length", archivo.Length.ToString());
            Response.ContentType = "text/plain";
            Response.AppendHeader("content-disposition", "attachment; filename=\"" + archivo.Name + "\"");
            Response.WriteFile(strRuta);
            Response.End();
        }

        /// <summary>
        /// Evento que se ejecuta en cada fila del datagrid
        /// </summary>
        private void FiltroEstandarUC_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {

            // Only data rows carry the reserved cells and link buttons; header and footer rows
            // pass untouched.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The three row keys are read from the reserved columns, and the process and
                // dependency are reloaded from them for each row.
                int i = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODDEPURACIONPROCESO");
                string CodDepuracionProceso = e.Row.Cells[i].Text;

                i = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODDEPENDENCIA");
                string CodDependencia = e.Row.Cells[i].Text;

                i = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODEMPLEADORESPONSABLE");
                string CodEmpleadoResponsable = e.Row.Cells[i].Text;

                //Linkbutton de opciones programables
                LinkButton linkEditarColumna1 = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonOpcionalID);
                // Only this link's text is set; its Enabled state is never changed here.
                linkEditarColumna1.Text = "Revisar";

                LinkButton linkEditarColumna2 = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonOpcional2ID);
                linkEditarColumna2.Text = "Reportar Revision";

                LinkButton linkEditarColumna3 = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonOpcional3ID);
                linkEditarColumna3.Text = "Archivo Actualización Empleado";

                using (DepuracionDependenciaPrc objDepPadre = new DepuracionDependenciaPrc(obMotor, false, 0))
                {
                    List<List<string>> valores = objDepPadre.CargarInfoActualizacionEmpleados(txtCodProceso.Text, txtCodDependencia.Text);
                    if (valores.Count == 0)
                        linkEditarColumna3.Enabled = false;
                }

                LinkButton linkEditarColumna4 = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonOpcional4ID);

                linkEditarColumna4.Text = "Archivo Actualización Familiar";

                using (DepuracionPlantaProcesoPrc ObjCliPadre = new DepuracionPlantaProcesoPrc(obMotor))
                {
                    // Loads the row's process so its type and state fields can be read below.
                    ObjCliPadre.SeleccionarSimple(CodDepuracionProceso);

                    // Type 1: the links follow the dependency's own state. Reportar Revision is
                    // enabled only at state 3, the employee file only at state 4, and the family
                    // file never.
                    if (ObjCliPadre.CodTipoProceso == 1)
                    {
                        using (DepuracionDependenciaPrc objDepPadre = new DepuracionDependenciaPrc(obMotor, false, 0))
                        {
                            // A non-numeric responsible-employee cell makes Convert.ToDecimal
                            // throw, and this handler has no catch of its own.
                            objDepPadre.SeleccionarSimple(CodDepuracionProceso, CodDependencia, Convert.ToDecimal(CodEmpleadoResponsable));

                            // Example: a dependency at state 3 gets an active Reportar link and a
                            // disabled employee file; at state 4 it is the reverse.
                            if (objDepPadre.CodDepuracionEstado == 3)
                            {
                                linkEditarColumna2.Enabled = true;
                                // The confirmation text names the row's dependency code.
                                linkEditarColumna2.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("¿Desea reportar la revision para la dependencia " + CodDependencia + "? Recuerde que no podra editar los registros de las inconsistencias reportadas"));
                            }
                            else
                                linkEditarColumna2.Enabled = false;


                            if (objDepPadre.CodDepuracionEstado == 4)
                                linkEditarColumna3.Enabled = true;
                            else
                                linkEditarColumna3.Enabled = false;
                        }

                        linkEditarColumna4.Enabled = false;
                    }
                    else
                    {
                        // Any other type: reporting is never offered, and both files follow the
                        // process state: enabled unless it is 1 or 5. Example: state 2 enables
                        // both; state 5 disables both.
                        linkEditarColumna2.Enabled = false;

                        if (ObjCliPadre.CodDepuracionEstado != 1 && ObjCliPadre.CodDepuracionEstado != 5)
                        {
                            linkEditarColumna3.Enabled = true;
                            linkEditarColumna4.Enabled = true;
                        }
                        else
                        {
                            linkEditarColumna3.Enabled = false;
                            linkEditarColumna4.Enabled = false;
                        }

                    }


                }

            }
        }

        /// <summary>
        /// Evento que se ejecuta al ingresar el código de una dependencia para buscar
        /// </summary>
        private void txtCodEntidadEducativa_TextChanged(object sender, EventArgs e)
        {
            try
            {
                using (ClasesGeneralesBD objClases = new ClasesGeneralesBD(obMotor))
                {
                    // Configuration key 6558, defaulting to N, picks the lookup: S validates the
                    // dependency code alone, anything else also passes the current process code.
                    if (obMotor.LeerConfiguracion(6558, "N").Equals("S"))
                        txtDependencia.Text = objClases.ValidaDependencia(txtCodDependencia.Text);
                    else
                        txtDependencia.Text = objClases.ValidaDependencia(txtCodDependencia.Text, txtCodProceso.Text);
                }
            }
            catch (ApplicationException ex)
            {
                // EventoCatch turns the exception into the message text, as in the other handlers.
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaRevisarInconsistenciasFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaRevisarInconsistenciasFltUC");
            }
        }

        /// <summary>
        /// Evento al momento de cambiar de texto en el código del proceso de depuración
        /// </summary>
        private void txtCodProceso_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // The dependency belongs to the previous process, so both its boxes are cleared
                // before the search button is rebuilt for the new code.
                txtCodDependencia.Text = "";
                txtDependencia.Text = "";

                // Run after the clearing, so the dependency search filter uses the new code.
                EstablecerBusquedas();

                //Limpiar el campo de descripción
                txtDescripcion.Text = string.Empty;

                //Validar si el código del proceso es válido, y a la vez mostrar la descripcion del proceso
                if (!string.IsNullOrEmpty(txtCodProceso.Text) && !string.IsNullOrEmpty(ddlCodTipoProceso.SelectedValue))
                {
                    // Needs both a code and a type; Convert.ToDecimal on the selected type needs
                    // the list to hold numeric values.
                    using (ClasesGeneralesPrc objClasesGeneralesPrc = new ClasesGeneralesPrc(obMotor))
                    {
                        // The box itself is uppercased, so later searches and the grid query use
                        // the uppercase form.
                        txtCodProceso.Text = txtCodProceso.Text.ToUpperInvariant();

                        //Traer la descripcion del proceso
                        txtDescripcion.Text = objClasesGeneralesPrc.ValidarDepuracionProceso(txtCodProceso.Text, Convert.ToDecimal(ddlCodTipoProceso.SelectedValue));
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
        /// Evento que se ejecuta al momento de seleccionar un tipo de proceso
        /// </summary>
        private void DdlCodTipoProceso_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // A new type invalidates the process code and with it the dependency;
                // EstablecerBusquedas, run with the now empty code, disables the dependency
                // search.
                txtCodProceso.Text = string.Empty;
                txtCodDependencia.Text = "";
                txtDependencia.Text = "";

                EstablecerBusquedas();

                //Limpiar el campo de descripción
                txtDescripcion.Text = string.Empty;

                // Without a selected type the process search button loses its script and is
                // disabled.
                if (string.IsNullOrEmpty(ddlCodTipoProceso.SelectedValue))
                {
                    btnCodProceso.Attributes.Remove("onclick");
                    btnCodProceso.Enabled = false;
                }
                else
                {
                    //Permite filtrar por tipo de proceso
                    string filtro = "codtipoproceso = " + ddlCodTipoProceso.SelectedValue;
                    btnCodProceso.Enabled = true;
                    // Example: type 2 gives the unquoted filter codtipoproceso = 2; the script
                    // fills the code and description boxes by client ID.
                    btnCodProceso.Attributes.Add("onclick", BuscarPPJs.ProcesoDepuracionBuscarProcesos(filtro, txtCodProceso.ClientID, txtDescripcion.ClientID));
                }

            }
            catch (ApplicationException ex)
            {
                // As elsewhere, both catches show the EventoCatch text in lblMensajes.
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaDependenciasPorProcesoFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaDependenciasPorProcesoFltUC");
            }
        }
        #endregion
    }
}
