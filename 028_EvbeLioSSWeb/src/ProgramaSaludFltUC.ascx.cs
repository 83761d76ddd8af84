/*
 * Searches health programs and lets the user start a new one or delete one from the results.
 * Search passes the name text and the modality and state choices to ProgramaSaludPrc.CargarFiltro,
 * then hands the returned command to FiltroEstandarUC1, which Exportar also uses. The Init handler
 * builds Motor from the session certificate before any handler needs it.
 */
namespace EvbeLio.SS.Web
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Comun;
    using EVROLIN.HG.Web;
    using EvbeLio.SS.BD;
    using EvbeLio.SS.Proceso;

    public class ProgramaSaludFltUC : IUserControlFiltro
    {
        #region Variables

        protected System.Web.UI.WebControls.DropDownList ddlModalidad;
        protected System.Web.UI.WebControls.DropDownList ddlEstado;
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.LinkButton lkbNuevo;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox txtProgramaSalud;
        private Motor Motor;
        protected EVROLIN.HG.Web.FiltroEstandarUC FiltroEstandarUC1;

        #endregion

        #region Metodos

        #region Load

        private void Page_Load(object sender, System.EventArgs e)
        {
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // The delete confirmation script is registered alongside the search script on every
            // load, postbacks included.
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            if (!Page.IsPostBack)
            {

            }
        }

        #endregion

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);

        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
            base.Load += new System.EventHandler(this.Page_Load);
            base.Init += new System.EventHandler(this.ProgramaSaludFltUC_Init);
        }

        #region Eventos

        private void ProgramaSaludFltUC_Init(object sender, EventArgs e)
        {
            // Motor is rebuilt from the session certificate on each request during Init, before
            // Load or any click handler runs.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            string sError = "";
            lblMensajes.Text = "";
            if (sError == "")
            {
                // Search always goes to CargarDataGrid, which shows its own failures in
                // lblMensajes.
                CargarDataGrid();
            }
            else
                lblMensajes.Text = sError;
        }
        #endregion

        #region Buscar

        private void CargarDataGrid()
        {
            try
            {
                using (ProgramaSaludPrc oProgramaSalud = new ProgramaSaludPrc(Motor))
                {
                    IDbCommand cmdTmp = oProgramaSalud.CargarFiltro( txtProgramaSalud.Text.Trim(), 
                        ddlModalidad.SelectedItem.Text == "(todo)" ? "" : ddlModalidad.SelectedItem.Value.ToString(),
                        ddlEstado.SelectedItem.Text == "(todo)" ? "" : ddlEstado.SelectedItem.Value.ToString());
                    
                    // The command is handed to the standard filter control before the process
                    // object is disposed.
                    FiltroEstandarUC1.CargarDatosCommand(cmdTmp);
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }

        }
        #endregion

        #region Nuevo

        private void lkbNuevo_Click(object sender, System.EventArgs e)
        {
            // A Navegar in new-add mode is stored in session, then the browser is sent to the
            // program editor with Modo=I.
            Session["Navegar"] = new Navegar(enumModoNavegar.ebNuevoAgregar);
            Response.Redirect("Default.aspx?IdMenu=SSPS&IdControl=SS/ProgramaSaludUC&Modo=I");
        }
        
        #endregion

        //------------------------------------------------------------------------//
        //------------------------ Métodos abstractos ----------------------------//
        //------------------------------------------------------------------------//
        #region IUserControl Members

        public override void Configuracion()
        {
            base.ConfigurarBotones(false, true, true);
        }

        public override void Eliminar(Dictionary<string, string>ParametrosReservados)
        {
            // The key is read outside the try, so a missing CODPROGRAMASALUD entry throws
            // KeyNotFoundException to the caller instead of showing in the label.
            string sCodigo = ParametrosReservados["CODPROGRAMASALUD"];

            try
            {
                using (ProgramaSaludBD ProgramaSalud = new ProgramaSaludBD(Motor))
                {
                    // A non-numeric code or a failed delete is logged and shown in lblMensajes.
                    ProgramaSalud.Borrar(decimal.Parse(sCodigo));
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }

        }

        //------------------------------------------------------------------------//
        //------ Estos métodos sirven para utilizar el reporte estandar ----------//
        //------------------------------------------------------------------------//
        public override void Exportar()
        {
            // Export is passed entirely to FiltroEstandarUC1.
            FiltroEstandarUC1.Exportar();
        }

        #endregion

        #endregion
    }

}
