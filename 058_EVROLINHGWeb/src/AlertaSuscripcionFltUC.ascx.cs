/*
 * Filters alert subscriptions by alert code and priority and binds the result into
 * FiltroEstandarUC1. Nothing is bound on the first load, so the grid fills only after Buscar.
 * Changing the alert code fills in its description, and the Nuevo link opens the subscription
 * editor in insert mode. Eliminar calls BorrarAlertaSuscripcion and then BorrarAlertaOcurrencia
 * for the selected row. Motor is built from the session certificate in Init, and every handler
 * depends on it.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EVROLIN.HG.Web
{
    public class AlertaSuscripcionFltUC : IUserControlFiltro
    {
        #region Variables Locales
        protected TextBox txtCodAlerta;
        protected Button btnCodAlerta;
        protected TextBox txtAlerta;
        protected Button btnBuscar;
        protected LinkButton lkbNuevo;
        protected DropDownList ddlPrioridad;
        private Motor Motor;
        protected FiltroEstandarUC FiltroEstandarUC1;
        protected Label lblMensajes;
        /// <summary>
        /// IdMenu from the query string, read on each Load so lkbNuevo_Click can put it into the
        /// navigation target.
        /// </summary>
        String sIdMenu = null;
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
            // Both scripts are registered on every request, postbacks included.
            this.Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            sIdMenu = Page.Request.Params["IdMenu"];

            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // Same lookup wiring as the occurrence filter: both text boxes are passed by their
            // client IDs.
            btnCodAlerta.Attributes.Add("onclick", BuscarJs.BuscarConPostBackIl("HGAlertaCodAlerta", "", "", "", txtCodAlerta.ClientID, txtAlerta.ClientID));
        }

        private void AlertaSuscripcionFltUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }
        #endregion

        #region Eventos Controles
        /// <summary>
        /// Evento Clic que llama al procedimiento cargar datos.
        /// </summary>
        /// <param name="sender">Button</param>
        /// <param name="e">System.EventArgs</param>
        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            object CodAlerta = System.DBNull.Value;
            object Prioridad = System.DBNull.Value;

            if (txtCodAlerta.Text != "") CodAlerta = txtCodAlerta.Text;
            if (ddlPrioridad.SelectedValue != "(todo)") Prioridad = ddlPrioridad.SelectedValue;
            CargarDatos(CodAlerta, Prioridad);
        }

        /// <summary>
        /// Este método se encarga de validar los datos recibidos y se invoca para la posterior
        /// carga de los mismos.
        /// </summary>
        /// <param name="CodAlerta">Recibe el Código de la Alerta.</param>
        /// <param name="Prioridad">Recibe el Código de la Prioridad.</param>
        public void CargarDatos(Object CodAlerta, Object Prioridad)
        {
            using (AlertaPrc Alerta = new AlertaPrc(Motor))
            {
                // No column visibility is changed here, so the grid keeps whatever layout
                // FiltroEstandarUC1 gives it.
                IDbCommand cmd = Alerta.CargarFiltroSuscripcion(CodAlerta, Prioridad);
                FiltroEstandarUC1.CargarDatosCommand(cmd);
            }
        }
        private void txtCodAlerta_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                using (AlertaBD oAlerta = new AlertaBD(Motor))
                {
                    // An empty code clears the description without querying. Lookup errors are
                    // shown in lblMensajes.
                    if (txtCodAlerta.Text != "") txtAlerta.Text = oAlerta.ObtenerDatoAlerta(txtCodAlerta.Text, "ALERTA");
                    else txtAlerta.Text = "";
                }
            }
            catch (ApplicationException ea)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ea, "HG", "AlertaSuscripcionFltUC"); ;
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "AlertaSuscripcionFltUC"); ;
            }
        }
        private void lkbNuevo_Click(object sender, System.EventArgs e)
        {
            // The navigation target saved in Session carries IdMenu. The redirect opens
            // AlertaSuscripcionUC with Modo=I, and Response.Redirect ends the current request.
            Session["Navegar"] = new Navegar(enumModoNavegar.Especifico, "Default.aspx?IdMenu=" + sIdMenu + "&IdControl=HG/AlertaSuscripcionUC&Modo=I");
            Response.Redirect("Default.aspx?&IdControl=HG/AlertaSuscripcionUC&Modo=I");
        }
        #endregion

        #region Web Form Designer generated code
        /// <summary>
        /// OnInit
        /// </summary>
        /// <param name="e">System.EventArgs</param>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }
        /// <summary>
        /// OnInit
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodAlerta.TextChanged += new System.EventHandler(this.txtCodAlerta_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.AlertaSuscripcionFltUC_Init);
        }
        #endregion

        #region IUserControlFiltro Members

        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);
        }

        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            // Both reserved keys must be present, or the Dictionary indexer throws
            // KeyNotFoundException.
            String sCodAlerta = ParametrosReservados["CODALERTA"];
            String sCodConexion = ParametrosReservados["CODCONEXION"];

            using (AlertaBD alerta = new AlertaBD(Motor))
            {
                // The subscription is removed first and then the occurrences, through one AlertaBD
                // instance that is disposed afterwards.
                alerta.BorrarAlertaSuscripcion(sCodConexion, sCodAlerta);
                alerta.BorrarAlertaOcurrencia(sCodAlerta);
            }
        }

        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }

        /// <summary>
        /// Left empty, so download does nothing here.
        /// </summary>
        public override void Descargar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
        }

        #endregion
    }
}
