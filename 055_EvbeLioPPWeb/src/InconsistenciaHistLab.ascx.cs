/*
 * Serves as a search filter for inconsistency history records. On the first request it fills the
 * inconsistency-type and novelty lists, and while the user types it looks up descriptions for the
 * process and employee codes. The search button checks its inputs and binds the results grid. Grid
 * binding turns each row's numeric state into a label. Clicking a row sends the browser to the
 * detail control, in read-only mode for closed records and update mode otherwise. Every data
 * object is built from the single Motor that OnInit creates from the session certificate.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;

namespace EvbeLio.PP.Web
{
    public class InconsistenciaHistLabFltUC : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.TextBox txtCodProceso;
        protected System.Web.UI.WebControls.Button btnCodProceso;
        protected System.Web.UI.WebControls.TextBox txtDescripcion;
        protected System.Web.UI.WebControls.DropDownList ddlEstado;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        protected System.Web.UI.WebControls.TextBox txtFechaReporte;
        protected System.Web.UI.WebControls.DropDownList ddlCodTipoInconsistencia;
        protected System.Web.UI.WebControls.DropDownList ddlNovedad;
        protected System.Web.UI.WebControls.DataGrid dgProcesos;
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.Button btnCodEmpleado;
        protected System.Web.UI.WebControls.Label lblFormatoFecha;
        /// <summary>
        /// Data-access context shared by every lookup in this control; it is assigned in OnInit
        /// before Load fires, so handlers can rely on it.
        /// </summary>
        Motor Motor;
        
        /// <summary>
        /// The script registration and the two onclick attributes are rebuilt on every request,
        /// while the dropdowns are bound only on the first one.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {

            this.Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
            // The search popups are given the client IDs of the code and description boxes so they
            // can write the chosen code and its text back into them.
            btnCodProceso.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarPPJs.ProcesoDepuracionBuscarProcesos("", txtCodProceso.ClientID, txtDescripcion.ClientID));
            btnCodEmpleado.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));

            // After the first request the dropdown items come back from view state, so rebinding
            // here would reset the user's selections.
            if (!Page.IsPostBack)
            {
                EvbeLio.PP.BD.InconsistenciaHistLabBD.TipoInconsistenciasLsSel TipoInconsistencias = new EvbeLio.PP.BD.InconsistenciaHistLabBD.TipoInconsistenciasLsSel(this.Motor, true);
                TipoInconsistencias.CargarDatos();

                this.ddlCodTipoInconsistencia.DataSource = TipoInconsistencias.DataSource;
                this.ddlCodTipoInconsistencia.DataTextField = TipoInconsistencias.DataTextField;
                this.ddlCodTipoInconsistencia.DataValueField = TipoInconsistencias.DataValueField;
                this.ddlCodTipoInconsistencia.DataBind();

                EvbeLio.PP.BD.InconsistenciaHistLabBD.NovedadFiltroHistLabLsSel Novedad = new EvbeLio.PP.BD.InconsistenciaHistLabBD.NovedadFiltroHistLabLsSel(this.Motor, true);
                Novedad.CargarDatos();

                this.ddlNovedad.DataSource = Novedad.DataSource;
                this.ddlNovedad.DataTextField = Novedad.DataTextField;
                this.ddlNovedad.DataValueField = Novedad.DataValueField;
                this.ddlNovedad.DataBind();

            }
        }

        /// <summary>
        /// InitializeComponent runs before base.OnInit so the Load handler and the control events
        /// are attached before the page raises them.
        /// </summary>
        protected override void OnInit(System.EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);

            // Builds Motor from the session's Certificado, which every data object in this control
            // takes in its constructor.
            this.Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }


        private void InitializeComponent()
        {
            this.txtCodProceso.TextChanged += new System.EventHandler(this.txtCodProceso_TextChanged);
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);

            this.dgProcesos.ItemCommand += new DataGridCommandEventHandler(this.dgProcesos_ItemCommand);
            this.dgProcesos.ItemDataBound += new DataGridItemEventHandler(this.dgProcesos_ItemDataBound);

            this.Load += new System.EventHandler(this.Page_Load);


        }

        /// <summary>
        /// Runs on postback when the process code changes: it uppercases the code, asks
        /// DepuracionPlantaBD for its description and shows either the description or a not-found
        /// message.
        /// </summary>
        private void txtCodProceso_TextChanged(object sender, System.EventArgs e)
        {
            // The code is uppercased before the lookup, so the query and the later search both
            // receive the uppercase form.
            this.txtCodProceso.Text = this.txtCodProceso.Text.ToUpper();
            string sDescripcionProceso = "";

            // Clearing the code also clears the stale description; the lookup below still runs
            // with the empty code.
            if (this.txtCodProceso.Text == "")
                this.txtDescripcion.Text = "";

            using (EvbeLio.PP.BD.DepuracionPlantaBD obBD = new EvbeLio.PP.BD.DepuracionPlantaBD(this.Motor))
            {
                sDescripcionProceso = obBD.ValidadProceso(this.txtCodProceso.Text);
            }
            string sPuede = "";

            // The branch runs only when a code was entered; an empty description from
            // ValidadProceso means the process was not found.
            if (sPuede == "" && this.txtCodProceso.Text != "")
            {
                if (sDescripcionProceso == "")
                    this.lblMensajes.Text = "El Proceso no existe";
                else
                    this.txtDescripcion.Text = sDescripcionProceso;
            }
        }

        /// <summary>
        /// Looks up the employee name for the typed code, then rebuilds the message and name fields
        /// from scratch so no earlier result remains.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            string sDescEmpleado = "";
            using (EvbeLio.PP.BD.ClasesGeneralesBD obBD = new EvbeLio.PP.BD.ClasesGeneralesBD(this.Motor))
            {
                // EsNumero is checked before Decimal.Parse so that non-numeric input is never
                // parsed; for input such as "12a" no lookup happens.
                if (this.txtCodEmpleado.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(this.txtCodEmpleado.Text))
                    sDescEmpleado = obBD.ValidaEmpleado(Decimal.Parse(this.txtCodEmpleado.Text));
            }

            this.lblMensajes.Text = "";
            this.txtEmpleado.Text = "";
            string sPuede = "";

            // Non-numeric input produces the invalid-code message; numeric input with no match
            // produces "El Empleado no existe".
            if (this.txtCodEmpleado.Text != "" && !EVROLIN.HG.Comun.Validar.EsNumero(this.txtCodEmpleado.Text))
                sPuede = "El Código del Empleado no es válido";

            if (sPuede == "" && this.txtCodEmpleado.Text != "")
            {
                if (sDescEmpleado == "")
                    sPuede = "El Empleado no existe";
                else
                    this.txtEmpleado.Text = sDescEmpleado;
            }
            lblMensajes.Text = sPuede;
        }

        /// <summary>
        /// Validates the filter before querying: a process code is required, and a report date, if
        /// present, must parse as a date.
        /// </summary>
        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            string sPuede = "";
            this.lblMensajes.Text = "";

            if (this.txtCodProceso.Text == "")
                sPuede = "Se Requiere el Codigo del Proceso";

            // This check runs second, so its message replaces the first: an empty process code
            // together with the date "31/31/2020" shows only the date error.
            if (this.txtFechaReporte.Text != "" && !EVROLIN.HG.Comun.Validar.EsFecha(this.txtFechaReporte.Text))
                sPuede = "Fecha de Reporte no valida.";

            if (sPuede != "")
                this.lblMensajes.Text = sPuede;
            else
                CargarDataGrid();
        }

        /// <summary>
        /// Public so a hosting page can refresh the grid; the query uses the current filter values
        /// as they stand, with no validation of its own.
        /// </summary>
        public void CargarDataGrid()
        {
            using (EvbeLio.PP.BD.InconsistenciaHistLabBD Declaraciones = new EvbeLio.PP.BD.InconsistenciaHistLabBD(this.Motor))
            {
                // The state filter passes the selected item's Value, but the type and novelty
                // filters pass the displayed Text.
                Declaraciones.CargarFiltro(this.txtCodProceso.Text, this.txtCodEmpleado.Text,this.txtFechaReporte.Text, this.ddlEstado.SelectedItem.Value,this.ddlCodTipoInconsistencia.SelectedItem.Text, this.ddlNovedad.SelectedItem.Text);
                this.dgProcesos.DataSource = Declaraciones.DataSourceFiltro.DefaultView;
                this.dgProcesos.DataBind();
            }
        }
        /// <summary>
        /// Opens the clicked record in the detail control, in mode "U" by default or "C" when the
        /// row's link reads "Consultar".
        /// </summary>
        private void dgProcesos_ItemCommand(object source, DataGridCommandEventArgs e)
        {
                LinkButton lkbAccionC = (LinkButton)e.Item.Cells[0].FindControl("lkbAccion");
                string CodInconsistenciaHistoria;
                string sModo = "U";

                try
                {
                    // The link text was set to "Consultar" in ItemDataBound for rows in state 4,
                    // so closed records open read-only.
                    if (lkbAccionC.Text == "Consultar")
                    {
                        sModo = "C";
                    }

                    // The record key is read as text from the second grid cell and passed
                    // unchanged into the query string.
                    CodInconsistenciaHistoria = e.Item.Cells[1].Text; ;
                    
                    // Stores navigation state in the session before redirecting, so the detail
                    // control can find its way back to the InconsistenciaHistLabUC entry.
                    Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.al_Primero, "Default.aspx?IdMenu=PPDB&IdControl=PP/InconsistenciaHistLabUC");
                    
                    Response.Redirect("Default.aspx?IdMenu=PPDB&IdControl=PP/InconsistenciaHistLabUC&Modo=" + sModo + "&CodInconsistenciaHistoria=" + CodInconsistenciaHistoria);

                }
                catch (Exception ex)
                {
                    lblMensajes.Text = ex.Message;
                }
        }
        /// <summary>
        /// Translates the numeric state of each data row into the text of its lblEstado label, and
        /// for state 4 switches the action link to "Consultar".
        /// </summary>
        private void dgProcesos_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            LinkButton lkbAccionC = (LinkButton)e.Item.Cells[0].FindControl("lkbAccion");
            Label lblestado = (Label)e.Item.Cells[11].FindControl("lblEstado");
            
            // Header and footer items lack the link or the data item, so both checks skip them.
            if (lkbAccionC != null)
            {
                if (e.Item.DataItem != null)
                {
                    // The state is read from the tenth column of the row. Each value from 0 to 5
                    // sets its own label, and any other value leaves the label as the template set
                    // it; for example, 2 shows "Revisada".
                    if (Convert.ToInt32(((System.Data.DataRowView)e.Item.DataItem).Row.ItemArray[9].ToString())== 5)
                    {
                        lblestado.Text = "Solicitud de Documentos";
                    }
                    if (Convert.ToInt32(((System.Data.DataRowView)e.Item.DataItem).Row.ItemArray[9].ToString()) == 4)
                    {
                        lkbAccionC.Text = "Consultar";
                        lblestado.Text = "Cerrada";
                    }
                    if (Convert.ToInt32(((System.Data.DataRowView)e.Item.DataItem).Row.ItemArray[9].ToString()) == 3)
                    {
                        lblestado.Text = "Actualizada";
                    }
                    if (Convert.ToInt32(((System.Data.DataRowView)e.Item.DataItem).Row.ItemArray[9].ToString()) == 2)
                    {
                        lblestado.Text = "Revisada";
                    }
                    if (Convert.ToInt32(((System.Data.DataRowView)e.Item.DataItem).Row.ItemArray[9].ToString()) == 1)
                    {
                        lblestado.Text = "Reportada";
                    }
                    if (Convert.ToInt32(((System.Data.DataRowView)e.Item.DataItem).Row.ItemArray[9].ToString()) == 0)
                    {
                        lblestado.Text = "Ingresada";
                    }
                    
                }
            }
        }

    }
}
