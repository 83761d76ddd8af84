/*
 * Filters alert occurrences and shows them in the shared FiltroEstandarUC1 grid. On the first load
 * it fills the module list and binds the grid with all three filters set to DBNull. After that,
 * Aceptar rebinds the grid with the alert code, module and priority the user picked. Each data row
 * has two buttons: one loads that alert's details into dgDetalles and saves the code in Session so
 * paging can reload them, and the other runs the alert and then rebinds the grid with the current
 * filters. Motor is built from the session certificate in Init, so it exists before Load and any
 * handler.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EVROLIN.HG.Web
{
    public class AlertaOcurrenciaFltUC : IUserControlFiltro
    {
        #region Variables Locales
        protected TextBox txtCodAlerta;
        protected Button btnCodAlerta;
        protected Button btnAceptar;
        protected DropDownList ddlModulo;
        protected DropDownList ddlPrioridad;
        protected TextBox txtAlerta;
        protected Label lblMensajes;
        protected DataGrid dgDetalles;
        private string sClaseEstilo = "";
        /// <summary>
        /// Data engine built from the session's certificate; it is null until the Init handler
        /// runs.
        /// </summary>
        private Motor Motor;
        protected FiltroEstandarUC FiltroEstandarUC1;
        private string sCodDetalleAlerta;
        #endregion

        #region Eventos de la Pagina
        /// <summary>
        /// Evento que se ejecuta cuando se carga la página y se está llamando a los
        /// diferentes procedimientos.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Registered on every request, postbacks included, so the lookup script is present in
            // each rendered response.
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // The client-side click handler receives the client IDs of both text boxes, so it can
            // reach them after ASP.NET renames them.
            btnCodAlerta.Attributes.Add("onclick", BuscarJs.BuscarConPostBackIl("HGAlertaCodAlerta", "", "", "", txtCodAlerta.ClientID, txtAlerta.ClientID));

            // Runs only on the first request. On postbacks, view state keeps the list and the
            // grid, and rebinding here would reset the module choice before the click handlers
            // read it.
            if (!this.Page.IsPostBack)
            {
                ModuloLsSel ModuloLs = new ModuloLsSel(Motor, true);
                ModuloLs.CargarDatos();
                ddlModulo.DataSource = (ModuloLs).DataSource;
                ddlModulo.DataTextField = ModuloLs.DataTextField;
                ddlModulo.DataValueField = ModuloLs.DataValueField;
                ddlModulo.DataBind();

                // DBNull in all three means no filter is applied.
                object CodAlerta = System.DBNull.Value;
                object CodModulo = System.DBNull.Value;
                object Prioridad = System.DBNull.Value;

                CargarDatos(CodAlerta, CodModulo, Prioridad);
            }
        }

        private void AlertaOcurrenciaFltUC_Init(object sender, EventArgs e)
        {
            // Init runs before Load, so every handler below can use Motor. The cast throws if the
            // session object is another type, and a missing entry gives a null certificate.
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// evento que se realiza cuando el codigo de la alerta se cambia la variable no implementada
        /// en este caso para en esta pantalla que es llamada de una pantalla estandar se realiza la busqueda
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtCodAlerta_TextChanged(object sender, System.EventArgs e)
        {
            // Clears any earlier message so that only this lookup's outcome is shown.
            lblMensajes.Text = "";
            try
            {
                using (AlertaBD Alerta = new AlertaBD(Motor))
                {
                    // An empty code clears the description instead of querying with an empty
                    // string.
                    if (txtCodAlerta.Text != "")
                    {
                        txtAlerta.Text = Alerta.ObtenerDatoAlerta(txtCodAlerta.Text, "ALERTA");
                    }
                    else
                    {
                        txtAlerta.Text = "";
                    }
                }
            }
            catch (ApplicationException ea)
            {
                // Both exception kinds go through UtilHGPrc.EventoCatch, and the text it returns
                // is shown instead of the error propagating.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ea, "HG", "AlertaOcurrenciaFltUC"); ;
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "AlertaOcurrenciaFltUC"); ;
            }
        }
        #endregion

        #region Eventos Controles
        /// <summary>
        /// Evento que ejecuta el botón Aceptar, para buscar una Alerta dependiendo de los
        /// filtros que se hayan seleccionado.
        /// </summary>
        /// <param name="sender">Button</param>
        /// <param name="e">System.EventArgs</param>
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            object CodAlerta = System.DBNull.Value;
            object CodModulo = System.DBNull.Value;
            object Prioridad = System.DBNull.Value;

            if (txtCodAlerta.Text != "")
            {
                CodAlerta = txtCodAlerta.Text;
            }
            if (ddlModulo.SelectedItem.Text != "(todo)")
            {
                CodModulo = ddlModulo.SelectedValue;
            }
            if (ddlPrioridad.SelectedItem.Text != "(todo)")
            {
                Prioridad = ddlPrioridad.SelectedValue;
            }
            CargarDatos(CodAlerta, CodModulo, Prioridad);
        }

        /// <summary>
        /// Este método se encarga de validar los datos recibidos y se invoca para la posterior
        /// carga de los mismos.
        /// </summary>
        /// <param name="CodAlerta">Variable que identifica la Alerta.</param>
        /// <param name="CodModulo">Variable que identifica el Módulo.</param>
        /// <param name="Prioridad">Variable que identifica la Prioridad.</param>
        public void CargarDatos(Object CodAlerta, Object CodModulo, Object Prioridad)
        {
            using (AlertaPrc Alerta = new AlertaPrc(Motor))
            {
                // AlertaPrc builds the command and FiltroEstandarUC1 loads it. The command is
                // handed over before the using block disposes AlertaPrc.
                IDbCommand cmd = Alerta.CargarFiltroOcurrencia(CodAlerta, CodModulo, Prioridad);
                FiltroEstandarUC1.CargarDatosCommand(cmd);
            }

            // Hides the first two columns and shows the third and fourth, which assumes at least
            // four columns. DataBind is called again so the new visibility is rendered.
            var gvFiltro = (GridView)FiltroEstandarUC1.FiltroRegilla;
            gvFiltro.Columns[0].Visible = false;
            gvFiltro.Columns[1].Visible = false;
            gvFiltro.Columns[2].Visible = true;
            gvFiltro.Columns[3].Visible = true;
            gvFiltro.DataBind();
        }
        #endregion

        #region Eventos de FiltroEstandar
        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header and footer rows don't contain the row buttons, so only data rows are
            // relabelled.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                LinkButton lb = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonConsultarPersonalizado);
                lb.Text = "Ver Detalle";

                LinkButton lbEjecutar = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonOpcionalID);
                lbEjecutar.Text = "Ejecutar Ahora";
            }
        }
        private void Filtro_BtnConsultarPersonalizado_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            object CodAlerta = System.DBNull.Value;
            object CodModulo = System.DBNull.Value;
            object Prioridad = System.DBNull.Value;
            try
            {

                // The alert code column is found by its reserved field name rather than a fixed
                // index, so it follows whatever column order the query returns.
                int iNumeroCampo = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODALERTA");
                AlertaPrc Alerta = new AlertaPrc(Motor);
                // Kept in Session because dgDetalles_PageIndexChanged needs the same code on later
                // postbacks.
                Session["CodDetalleAlerta"] = gridViewRow.Cells[iNumeroCampo].Text;
                dgDetalles.DataSource = Alerta.CargarDetalles(Session["CodDetalleAlerta"].ToString());
                // Resets to the first page so a newly chosen alert doesn't open at the previous
                // alert's page index.
                dgDetalles.CurrentPageIndex = 0;
                dgDetalles.DataBind();
            }
            catch (ApplicationException ea)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ea, "HG", "AlertaOcurrenciaFltUC"); ;
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "AlertaOcurrenciaFltUC"); ;
            }
        }

        private void FiltroEstandarUC1_Filtro_BtnOpcional_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            object CodAlerta = System.DBNull.Value;
            object CodModulo = System.DBNull.Value;
            object Prioridad = System.DBNull.Value;

            try
            {
                using (var oAlertaPrc = new AlertaPrc(Motor))
                {
                    var iNumeroCampo = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODALERTA");
                    // Runs the row's alert, then rebuilds the filters from the current controls by
                    // the same rules as btnAceptar_Click, so the grid reflects the run.
                    oAlertaPrc.ProcesarAlertaManual(gridViewRow.Cells[iNumeroCampo].Text);

                    if (txtCodAlerta.Text != "") CodAlerta = txtCodAlerta.Text;
                    if (ddlModulo.SelectedItem.Text != "(todo)") CodModulo = ddlModulo.SelectedValue;
                    if (ddlPrioridad.SelectedItem.Text != "(todo)") Prioridad = ddlPrioridad.SelectedValue;
                    CargarDatos(CodAlerta, CodModulo, Prioridad);
                }
            }
            catch (ApplicationException ea)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ea, "HG", "AlertaOcurrenciaFltUC"); ;
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "AlertaOcurrenciaFltUC"); ;
            }
        }
        #endregion

        #region Eventos de DataGrid
        /// <summary>
        /// Cambia a una nueva página de los detalles de la entidad.
        /// </summary>
        /// <param name="source">Object</param>
        /// <param name="e">System.Web.UI.WebControls.DataGridPageChangedEventArgs</param>
        private void dgDetalles_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            try
            {
                if (this.Page.IsPostBack)
                {
                    dgDetalles.CurrentPageIndex = e.NewPageIndex;
                    AlertaPrc Alerta = new AlertaPrc(Motor);
                    // Uses the code saved by the 'Ver Detalle' handler. If no row was opened yet
                    // in this session, the entry is null, ToString throws, and the catch below
                    // reports it.
                    dgDetalles.DataSource = Alerta.CargarDetalles(Session["CodDetalleAlerta"].ToString());
                    dgDetalles.DataBind();
                }
            }
            catch (ApplicationException ea)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ea, "HG", "AlertaOcurrenciaFltUC"); ;
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "AlertaOcurrenciaFltUC"); ;
            }
        }
        #endregion
 

        #region Web Form Designer generated code

        /// <summary>
        /// OnInit
        /// </summary>
        /// <param name="e">System.EventArgs</param>
        protected override void OnInit(EventArgs e)
        {
            // The handlers are attached before base.OnInit raises Init, which is what lets
            // AlertaOcurrenciaFltUC_Init run.
            InitializeComponent();
            base.OnInit(e);
        }
        /// <summary>
        /// OnInit
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodAlerta.TextChanged += new System.EventHandler(this.txtCodAlerta_TextChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.dgDetalles.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgDetalles_PageIndexChanged);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.AlertaOcurrenciaFltUC_Init);

            this.FiltroEstandarUC1.Filtro_BtnOpcional_Click += new Action<object, EventArgs, GridViewRow>(this.FiltroEstandarUC1_Filtro_BtnOpcional_Click);
            this.FiltroEstandarUC1.Filtro_BtnConsultarPersonalizado_Click += new Action<object, EventArgs, GridViewRow>(this.Filtro_BtnConsultarPersonalizado_Click);
            this.FiltroEstandarUC1.Filtro_RowDataBound += new Action<object, GridViewRowEventArgs>(this.FiltroEstandarUC1_Filtro_RowDataBound);
        }
        #endregion

        #region IUserControlFiltro Members

        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);
        }

        /// <summary>
        /// Left empty, so a delete request from the standard screen has no effect here.
        /// </summary>
        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
        }

        public override void Exportar()
        {
            // Export is delegated to the shared filter grid.
            FiltroEstandarUC1.Exportar();
        }

        /// <summary>
        /// Left empty, so download does nothing for this control.
        /// </summary>
        public override void Descargar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
        }

        #endregion
    }
}
