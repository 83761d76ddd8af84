/*
 * Search screen for costing processes. The user gives a process code, a default grade, a cut-off
 * date, a state and a concept group, and Buscar checks these and passes a command built from them
 * to FiltroEstandarUC1, which shows and exports the rows. The Motor created during Init from the
 * session certificate is shared by every handler. The two code boxes are looked up on TextChanged,
 * and the description found goes into the paired text box. Eliminar deletes one process by its
 * reserved key and reloads the grid.
 */
using System;
using System.Web.UI.WebControls;
using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EvbeLio.CL.BD;
using System.Collections.Generic;

namespace EvbeLio.CL.Web
{
    using HG = EVROLIN.HG; // HG.BD/HG.Web mean EVROLIN.HG: EvbeLio.HG (020, 045) would hide it here
    public class CosteoProcesoFltUC : IUserControlFiltro
    {
        /// <summary>
        /// Created in Init from the session certificate, before any handler runs.
        /// </summary>
        HG.BD.Motor Motor;
        protected Label lblMensajes;
        protected Button btnBuscar;
        protected TextBox txtCosteoProceso;
        protected Button btnCodCosteoProceso;
        protected TextBox txtGradoPorDefecto;
        protected Button btnCodGrado;
        protected TextBox txtCodGrado;
        protected TextBox txtFechaCorte;
        protected DropDownList ddlEstado;
        protected DropDownList ddlCodConceptoGrupo;
        protected TextBox txtCodCosteoProceso;
        /// <summary>
        /// Receives the filter command, shows its rows and does the export.
        /// </summary>
        protected FiltroEstandarUC FiltroEstandarUC1;

        private void Page_Load(object sender, EventArgs e)
        {
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            // Each lookup script writes the chosen code and its description into the paired boxes.
            btnCodCosteoProceso.Attributes.Add("onclick", BuscarCLJs.BuscarCosteoProcesoIl("", txtCodCosteoProceso.ClientID,txtCosteoProceso.ClientID));
            btnCodGrado.Attributes.Add("onclick", BuscarCLJs.BuscarGradoIl("", txtCodGrado.ClientID, txtGradoPorDefecto.ClientID));


            if (!Page.IsPostBack)
            {
                // Passes true where the edit screen passes false when it loads the same list.
                ConceptoGrupoLsSel LsSel = new ConceptoGrupoLsSel(Motor, true);
                LsSel.CargarDatos();
                ddlCodConceptoGrupo.DataSource = LsSel.DataSource;
                ddlCodConceptoGrupo.DataTextField = LsSel.DataTextField;
                ddlCodConceptoGrupo.DataValueField = LsSel.DataValueField;
                ddlCodConceptoGrupo.DataBind();
            }
        }

        private void CosteoProcesoFltUC_Init(object sender, EventArgs e)
        {
            Motor = new HG.BD.Motor((HG.BD.Certificado)Page.Session["Certificado"]);
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }
        private void InitializeComponent()
        {
            this.txtCodCosteoProceso.TextChanged += new EventHandler(txtCodCosteoProceso_TextChanged);
            this.txtCodGrado.TextChanged += new EventHandler(txtCodGrado_TextChanged);
            this.btnBuscar.Click += new EventHandler(btnBuscar_Click);
            this.Load += new EventHandler(Page_Load);
            this.Init += new EventHandler(CosteoProcesoFltUC_Init);
        }
        private void txtCodCosteoProceso_TextChanged(object sender, EventArgs e)
        {
            string sMensaje = "";
            try
            {
                using (CosteoProcesoBD DAT = new CosteoProcesoBD(Motor))
                {
                    sMensaje = DAT.ValidaCosteoProceso(txtCodCosteoProceso.Text);
                }
                // Both the label and the description are cleared first, so a description from an
                // earlier code never stays next to a new one; an empty lookup result means not
                // found.
                lblMensajes.Text = "";
                txtCosteoProceso.Text = "";
                string sError = "";
                if (sMensaje == "") sError = "El Costeo Proceso no existe"; else txtCosteoProceso.Text = sMensaje;
                lblMensajes.Text = sError;
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CosteoProcesoFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CosteoProcesoFltUC");
            }
        }
        private void txtCodGrado_TextChanged(object sender, EventArgs e)
        {
            
            string sMensaje = "";
            try
            {
                using (CosteoProcesoBD DAT = new CosteoProcesoBD(Motor))
                {
                    sMensaje = DAT.ValidaGrado(txtCodGrado.Text);
                }

                lblMensajes.Text = "";
                // Same pattern as the process code: clear, then show either the description or the
                // not-found message.
                txtGradoPorDefecto.Text = "";
                string sError = "";
                if (sMensaje == "") sError = "El Grado por Defecto no existe"; else txtGradoPorDefecto.Text = sMensaje;
                lblMensajes.Text = sError;
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CosteoProcesoFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CosteoProcesoFltUC");
            }
        }
        private void CargarDataGrid(bool sBuscar = false)
        {
            try
            {                
                using (CosteoProcesoBD DAT = new CosteoProcesoBD(Motor))
                {
                    // The reload after a delete calls Seleccionar(" ") first, while a search
                    // passes true and skips that step.
                    if (!sBuscar) DAT.Seleccionar(" ");

                    // The grade filter is taken from txtGradoPorDefecto, the box the lookup fills,
                    // not from txtCodGrado.
                    var Cmd = DAT.CargarFiltroII(txtCodCosteoProceso.Text, txtFechaCorte.Text, ddlEstado.SelectedValue,
                        ddlCodConceptoGrupo.SelectedValue, txtGradoPorDefecto.Text);
                    FiltroEstandarUC1.CargarDatosCommand(Cmd);
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CosteoProcesoFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CosteoProcesoFltUC");
            }
        }
        private void btnBuscar_Click(object sender, EventArgs e)
        {
            string sMsj = "";
            string sMensaje;
            bool sBuscar = true;
            // Both lookups run outside the try, and each refreshes its description box.
            using (CosteoProcesoBD DAT = new CosteoProcesoBD(Motor))
            {
                sMensaje = DAT.ValidaCosteoProceso(txtCodCosteoProceso.Text);
            }
            lblMensajes.Text = "";
            txtCosteoProceso.Text = "";
            if (sMensaje == "") sMsj = "El Costeo Proceso no existe"; else txtCosteoProceso.Text = sMensaje;
            lblMensajes.Text = sMsj;

            string sMensajeG;
            using (CosteoProcesoBD DAT = new CosteoProcesoBD(Motor))
            {
                sMensajeG = DAT.ValidaGrado(txtCodGrado.Text);
            }
            lblMensajes.Text = "";
            txtGradoPorDefecto.Text = "";
            if (sMensajeG == "") sMsj = "El Grado por Defecto no existe"; else txtGradoPorDefecto.Text = sMensajeG;
            lblMensajes.Text = sMsj;


            string sError = "";
            // The label is cleared again here, so after the lookups only a date error or a search
            // error stays visible.
            lblMensajes.Text = "";
            try
            {
                // An empty cut-off date is allowed; a non-empty one must pass EsFecha before the
                // search runs.
                if (txtFechaCorte.Text != "" && !HG.Comun.Validar.EsFecha(txtFechaCorte.Text))
                    sError = "Fecha de Corte no valida"; 
                if (sError == "")
                {
                    CargarDataGrid(sBuscar);
                }
                else lblMensajes.Text = sError;
                    
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CosteoProcesoFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CosteoProcesoFltUC");
            }
        }
        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);
        }
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        { 
            // The Dictionary indexer throws KeyNotFoundException when CODCOSTEOPROCESO is missing.
            string CodCosteoProceso = ParametrosReservados["CODCOSTEOPROCESO"];

            using (CosteoProcesoBD DAT = new CosteoProcesoBD(Motor))
            {
                DAT.Borrar(CodCosteoProceso);
            }
            // Reloads with false, so Seleccionar(" ") runs before the filter command is rebuilt.
            CargarDataGrid(false);
        }
        public override void Exportar()
        { FiltroEstandarUC1.Exportar(); }

        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        { }
    }
}
