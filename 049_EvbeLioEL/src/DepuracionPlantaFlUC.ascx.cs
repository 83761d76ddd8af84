/*
 * Lists the dependencies of the user's current depuración process and lets the user filter them,
 * report inconsistencies for one, open its registration screen or download its pending employees.
 * OnInit builds the shared Motor and user number from the session certificate before Page_Load or
 * any event handler runs, and every handler passes both to the process classes. On first load the
 * control finds the process in course, fills the header fields and state list, and enables the
 * dependency lookup. Grid rows carry process, dependency and employee codes in cells 3 to 5, which
 * both the row binding and the row commands read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Newtonsoft.Json.Linq;
using EVROLIN.HG.BD;
using System.Data.SqlClient;
using EVROLIN.HG.Comun;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.PP.Web;

using UtilUC = EvbeLio.PE.Web.UtilUC;
namespace EvbeLio.EL
{
    public class DepuracionPlantaFlUC : System.Web.UI.UserControl
    {
        protected DataGrid dgProcesos;
        protected TextBox txtDescripcion;
        protected TextBox txtCodProceso;
        protected TextBox txtFechaDeInicio;
        protected TextBox txtFechaDeCorte;
        protected Button btnBuscar;
        protected Label lblMensajes;
        protected DropDownList ddlEstado;
        protected Button btnCodEntidadEducativa;
        protected TextBox txtCodDependencia;
        protected TextBox txtDependencia;
        protected TextBox txtFechaDeCierre;

        /// <summary>
        /// Created in OnInit from the session certificate and passed to every process and data
        /// object this control builds.
        /// </summary>
        private Motor obMotor;
        /// <summary>
        /// Certificate user as a decimal; used as the responsible-employee filter in every query
        /// and process call.
        /// </summary>
        private decimal _usuario;

        private void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Registered on every request, postbacks included, so the client search and
                // confirm helpers exist after each round trip.
                Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
                Page.RegisterStartupScript("ConfirmarMensaje", Scripts.ConfirmarMensaje());

                if (!Page.IsPostBack)
                {
                    using (var Clases = new ClasesGeneralesPrc(obMotor))
                    using (var Proceso = new DepuracionPlantaProcesoPrc(obMotor, true, _usuario))
                    {
                        var obDataSeleccion = Clases.CargarListaDepuracionEstado(true, false, false);
                        UtilUC.CargarLista(ddlEstado, obDataSeleccion);

                        // If no process is found, the exception goes to the catch, which shows its
                        // message, and the header fields stay empty.
                        string CodProceso = Proceso.ObtenerProcesoDepuracionEnCurso(_usuario);
                        if (string.IsNullOrEmpty(CodProceso))
                            throw new ApplicationException("No se encuentra un proceso de depuración en curso");

                        Proceso.SeleccionarSimple(CodProceso);

                        txtCodProceso.Text = Proceso.CodDepuracionProceso;
                        txtDescripcion.Text = Proceso.DepuracionProceso;
                        // Short dates follow the current culture's pattern, which btnBuscar later
                        // re-checks with Validar.EsFecha.
                        txtFechaDeCorte.Text = Proceso.FechaCorte.ToShortDateString();
                        txtFechaDeInicio.Text = Proceso.FechaInicio.ToShortDateString();
                        txtFechaDeCierre.Text = Proceso.FechaCierre.ToShortDateString();

                        // Must run after txtCodProceso is filled, because it does nothing while
                        // that text is empty.
                        EstablecerBusquedas();
                        //SI EL PARAMETRO DE CONFIGURACION ESTA ACTIVO Y EL PROCESO ES POR DEPENDENCIA SE REDIRIGE
                        if (obMotor.LeerConfiguracion(6553, "N").Equals("S") && !string.IsNullOrEmpty(txtCodProceso.Text))
                        {
                            if (Proceso.EsProcesoxDependencia(txtCodProceso.Text))
                                Response.Redirect("Default.aspx?IdControl=DepuracionPlantaEmpleados2FltUC&Proceso=D&CodProceso="+txtCodProceso.Text);
                        }

                    }

                }

            }
            catch (Exception ex)
            {

                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Enables the dependency lookup button only when a process code is present, limiting
        /// results to dependencies of that process where this user is responsible.
        /// </summary>
        private void EstablecerBusquedas()
        {
            if (!string.IsNullOrEmpty(txtCodProceso.Text.Trim()))
            {
                //dependencias
                string Where = "codempleadoresponsable = '" + _usuario + "'" +
               " AND coddepuracionproceso = '" + txtCodProceso.Text.Trim().Replace("'", "''") + "'";

                btnCodEntidadEducativa.Enabled = true;
                // The script receives the client IDs of both text boxes so a chosen dependency
                // fills its code and name.
                btnCodEntidadEducativa.Attributes.Add("onclick",BuscarPPJs.ProcesoDepuracionELBuscarDependenciasPorCodDependencia
                    (Where, txtCodDependencia.ClientID, txtDependencia.ClientID));
            }
        }

        /// <summary>
        /// Each failing check overwrites MsgWarning, so only the last failure shows; an empty
        /// process code plus a bad start date shows the start date message.
        /// </summary>
        private void btnBuscar_Click(object sender, EventArgs e)
        {
            string MsgWarning = "";

            if (txtCodProceso.Text == "")
                MsgWarning = "El código del proceso es requerido.";

            if (txtFechaDeCorte.Text != "" && !Validar.EsFecha(txtFechaDeCorte.Text))
                MsgWarning = "La fecha de corte no es válida.";

            if (txtFechaDeInicio.Text != "" && !Validar.EsFecha(txtFechaDeInicio.Text))
                MsgWarning = "La fecha de inicio no es válida.";

            // A code without a name means the TextChanged lookup returned nothing for it.
            if (!string.IsNullOrEmpty(txtCodDependencia.Text) && string.IsNullOrEmpty(txtDependencia.Text))
                MsgWarning = "No se encuentra la dependencia seleccionada";

            if (MsgWarning == "")
            {
                // Returns to the first page so a narrower result set is not shown from a page past
                // its end.
                dgProcesos.CurrentPageIndex = 0;
                CargarDataGridDeResultados();
            }
            else
            {
                lblMensajes.Text = MsgWarning;
            }
        }

        /// <summary>
        /// Rebinds the grid from scratch; used by search, paging and after reporting, filtering by
        /// user, dependency code, process code and selected state.
        /// </summary>
        private void CargarDataGridDeResultados()
        {
            //la dependencia se refiere a las entidades educativas
            //bien que son las entidades educativas que van a ver en este grid y pueden ingresar con ese login
            using (var Proceso = new DepuracionDependenciaPrc(obMotor, true, _usuario))
            { 
                DataView obData = Proceso.CargarFiltroEL(_usuario, txtCodDependencia.Text, txtCodProceso.Text, this.ddlEstado.SelectedValue);
                dgProcesos.DataSource = obData;
                dgProcesos.DataBind();
            }
        }

        private void dgProcesos_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                // Paging commands are left to dgProcesos_PageIndexChanged.
                if (e.CommandName != "Page")
                {
                    // Cell positions must match the grid's column layout; the same positions are
                    // read in dgProcesos_ItemDataBound.
                    string CodProceso = e.Item.Cells[3].Text;
                    string CodDependencia = e.Item.Cells[4].Text;
                    string CodEmpleadoDJ = e.Item.Cells[5].Text;

                    if (e.CommandName == "Select")
                    {
                        using (var Proceso = new DepuracionDependenciaPrc(obMotor, true, _usuario))
                        {
                            // If the schedule check throws, the catch shows its message and no
                            // redirect or report happens.
                            Proceso.ValidarCronograma();
                        }


                        // Stores where the next control's cancel action returns, so the user comes
                        // back to this list.
                        Session["Navegar"] = new Navegar(enumModoNavegar.CancelarPanel, "Default.aspx?IdControl=DepuracionPlantaFlUC");
                        string CadenaRedireccion = "Default.aspx?IdControl=DepuracionPlantaRegistrarInconsistenciasFlUC&Proceso=D&CodProceso=" + CodProceso + "&CodDependencia=" + CodDependencia;
                        Response.Redirect(CadenaRedireccion);
                    }
                    else if (e.CommandName == "ReportarInconsistencias")
                    {
                        
                        using (var Proceso = new DepuracionDependenciaPrc(obMotor, true, _usuario))
                        {
                            Proceso.ValidarCronograma();

                            // A non-numeric employee cell makes Convert.ToDecimal throw; the catch
                            // then shows the message and nothing is reported.
                            Proceso.ReportarDependencia(CodProceso, CodDependencia, Convert.ToDecimal(CodEmpleadoDJ));
                        }
                        // Rebinding refreshes the row's state and the enabled flag on its report
                        // link.
                        CargarDataGridDeResultados();
                    }
                    else if (e.CommandName == "ArchivoPendientes")
                    {
                        CargarArchivoPendientes(CodProceso, CodDependencia);
                    }
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Writes one line per pending entry to a file named after process and dependency, such as
        /// DepuracionPendientes-12-300.txt for process 12 and dependency 300, replacing any earlier
        /// file of that name, then sends it as a download.
        /// </summary>
        private void CargarArchivoPendientes(string codDepuracionProceso, string codDependencia)
        {
            using (DepuracionDependenciaPrc Proceso = new DepuracionDependenciaPrc(obMotor, true, _usuario))
            {
                List<string> pendientes = Proceso.CargarListaPendientes(codDepuracionProceso, codDependencia);
                // An empty list stops here, so no empty file is written or sent.
                if (pendientes.Count == 0) throw new ApplicationException(string.Format("No tiene empleados pendientes por validar en el proceso {0} de la dependencia {1}", codDepuracionProceso, codDependencia));
                string nameFile = string.Format("DepuracionPendientes-{0}-{1}.txt", codDepuracionProceso, codDependencia);

                string pathFile = UtilHGWeb.LeerConfiguracion("PathArchivos");
                if (!System.IO.Directory.Exists(pathFile)) throw new ApplicationException(string.Format("La ruta de archivos configurada no existe. Ruta: {0}", pathFile));

                pathFile = System.IO.Path.Combine(pathFile, nameFile);
                System.IO.FileInfo fileInfo;
                using (System.IO.StreamWriter tw = new System.IO.StreamWriter(pathFile, false))
                {
                    foreach (string strLine in pendientes) tw.WriteLine(strLine);
                }

                // Read after the writer is disposed, so Length counts all written content.
                fileInfo = new System.IO.FileInfo(pathFile);
                Response.Clear();
                Response.ClearHeaders();
                Response.AddHeader("Content-Length", fileInfo.Length.ToString());
                Response.ContentType = "text/plain";
                Response.AppendHeader("content-disposition", string.Format("attachment; filename=\"{0}\"", fileInfo.Name));
                Response.WriteFile(pathFile);
                // Ends the response so no page markup follows the file content.
                Response.End();
            }
        }

        /// <summary>
        /// Runs only for data rows and queries the dependency's state once per row; the report link
        /// is enabled only for states 2 or 6 and then asks for confirmation before posting back.
        /// </summary>
        private void dgProcesos_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                string CodProceso = e.Item.Cells[3].Text;
                string CodDependencia = e.Item.Cells[4].Text;

                LinkButton lnkbReportarInconsistencias = (LinkButton)e.Item.FindControl("lnkbReportarInconsistencias");

                using (DepuracionDependenciaPrc Proceso = new DepuracionDependenciaPrc(obMotor, true, _usuario))
                {
                    Proceso.SeleccionarSimple(CodProceso, CodDependencia, _usuario);

                    if (Proceso.CodDepuracionEstado == 2 || Proceso.CodDepuracionEstado == 6)
                    {
                        lnkbReportarInconsistencias.Enabled = true;
                        lnkbReportarInconsistencias.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("¿Desea terminar el reporte de inconsistencias para la dependencia " +
                        CodDependencia + "? Recuerde que no podra registrar nuevas inconsistencias."));
                    }
                    else
                        lnkbReportarInconsistencias.Enabled = false;
                }
            }
        }

        private void dgProcesos_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            // Keeps the current filters, since CargarDataGridDeResultados reads them again from
            // the controls.
            dgProcesos.CurrentPageIndex = e.NewPageIndex;
            CargarDataGridDeResultados();
        }

        protected override void OnInit(EventArgs e)
        {
            // Handlers, Load included, are wired before base.OnInit so they are in place for this
            // request.
            InitializeComponent();
            base.OnInit(e);

            // The Motor depends on the certificate stored in session under "Certificado".
            obMotor = new Motor((Certificado)Page.Session["Certificado"]);
            _usuario = Convert.ToDecimal(obMotor.Certificado.Usuario);
        }

        private void InitializeComponent()
        {
            this.txtCodDependencia.TextChanged += new System.EventHandler(this.txtCodDependencia_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.dgProcesos.ItemCommand += new DataGridCommandEventHandler(this.dgProcesos_ItemCommand);
            this.dgProcesos.PageIndexChanged += new DataGridPageChangedEventHandler(this.dgProcesos_PageIndexChanged);
            this.dgProcesos.ItemDataBound += new DataGridItemEventHandler(this.dgProcesos_ItemDataBound);

            this.Load += new System.EventHandler(this.Page_Load);
        }
        /// <summary>
        /// Runs on postback when the code text changed; an empty result from ValidaDependencia
        /// leaves the name blank, which makes btnBuscar reject the search.
        /// </summary>
        private void txtCodDependencia_TextChanged(object sender, EventArgs e)
        {
            using (var Motor = new ClasesGeneralesBD(obMotor))
            {
                txtDependencia.Text = Motor.ValidaDependencia(txtCodDependencia.Text, txtCodProceso.Text, _usuario);
            }
        }

    }
}
