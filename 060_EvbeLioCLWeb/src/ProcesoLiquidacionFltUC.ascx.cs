/*
 * Lets the user look up liquidation processes by period, an optional month and a text value, and
 * manage the detail lines of one chosen process. On Init a Motor is built from the session
 * certificate, and every database class here is handed that Motor. The first load fills the period
 * list. The search button builds a code and passes the filter command to FiltroEstandarUC1, whose
 * grid rows get an "Enviar Correo" button and a "Detalle" button. "Detalle" binds the lower
 * DataGrid and stores the code in a hidden field, which is where the new-detail button later reads
 * it back.
 */
using System;

using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using EVROLIN.HG.Proceso;


using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;


namespace EvbeLio.CL.Web
{
    /// <summary>
    /// Hooks its own handlers into the events of FiltroEstandarUC1 and answers the base class's
    /// overrides for configuration, deletion and export.
    /// </summary>
    public class ProcesoLiquidacionFltUC : IUserControlFiltro
    {
        protected Button btnBuscar;
        protected LinkButton lkbNuevo;
        protected Label lblMensajes;
        protected TextBox txtNomina;
        protected DropDownList ddlPeriodo;
        protected DropDownList ddlMes;
        protected DataGrid dgProcesoLiquidacionDetFlt;
        protected Button btnNuevoProcesoLiquidacionDet;
        protected HiddenField hdCodNomina;
        /// <summary>
        /// Shared by every handler and database call in the control, and set only in
        /// ProcesoLiquidacionFltUC_Init, so any code that runs before Init would find it null.
        /// </summary>
        private Motor Motor;
        protected FiltroEstandarUC FiltroEstandarUC1;

        private void Page_Load(object sender, EventArgs e)
        {
            // Registered on every request, postbacks included, so the confirm-delete script is
            // always on the page.
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());

            // The period list is bound only on the first request and then kept by view state, so a
            // postback keeps the user's selection.
            if (!Page.IsPostBack)
            {
                ProcesoLiquidacionPeriodoLsSel periodo = new ProcesoLiquidacionPeriodoLsSel(this.Motor, false);
                periodo.CargarDatos();
                ddlPeriodo.DataSource = periodo.DataSource;
                ddlPeriodo.DataTextField = periodo.DataTextField;
                ddlPeriodo.DataValueField = periodo.DataValueField;
                ddlPeriodo.DataBind();
            }

            // Load runs before the click handlers, so this clears the previous message while any
            // message a handler sets later in the same request still shows.
            lblMensajes.Text = "";
        }


        protected override void OnInit(EventArgs e)
        {
            // Wiring has to happen before base.OnInit raises Init, or ProcesoLiquidacionFltUC_Init
            // would not run and Motor would stay null.
            InitializeComponent();
            base.OnInit(e);
        }
        private void InitializeComponent()
        {
            lkbNuevo.Click += new EventHandler(lkbNuevo_Click);
            btnBuscar.Click += new EventHandler(btnBuscar_Click);
            btnNuevoProcesoLiquidacionDet.Click += new EventHandler(btnNuevoProcesoLiquidacionDet_Click);

            this.dgProcesoLiquidacionDetFlt.EditCommand += new DataGridCommandEventHandler(this.dgProcesoLiquidacionDetFlt_EditCommand);
            this.dgProcesoLiquidacionDetFlt.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgProcesoLiquidacionDetFlt_DeleteCommand);
            this.dgProcesoLiquidacionDetFlt.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgProcesoLiquidacionDetFlt_ItemDataBound);

            this.Load += new System.EventHandler(this.Page_Load);
            Init += new System.EventHandler(ProcesoLiquidacionFltUC_Init);

            this.FiltroEstandarUC1.Filtro_BtnOpcional_Click += FiltroEstandarUC1_Filtro_BtnOpcional_Click;
            this.FiltroEstandarUC1.Filtro_BtnConsultarPersonalizado_Click += Filtro_BtnConsultarPersonalizado_Click;
            this.FiltroEstandarUC1.Filtro_RowDataBound += FiltroEstandarUC1_Filtro_RowDataBound;
        }

        void ProcesoLiquidacionFltUC_Init(object sender, EventArgs e)
        {
            this.Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        private void lkbNuevo_Click(object sender, EventArgs e)
        {
            Session["Navegar"] = new Navegar(enumModoNavegar.Insertar);
            // Opens the header editor in insert mode, and the Navegar object in session carries
            // that mode.
            Response.Redirect("Default.aspx?IdMenu=CLLQDE&IdControl=CL/ProcesoLiquidacionUC&Modo=I");
        }

        public void CargarDataGrid()
        {
            string sCodNomina = ddlPeriodo.SelectedItem.Value;
            if (this.ddlMes.SelectedItem.Value != "(todo)")
                sCodNomina += this.ddlMes.SelectedItem.Value;
            GridView oGridView;
            using (ProcesoLiquidacionPrc oProcesoLiquidacionPrc = new ProcesoLiquidacionPrc(this.Motor))
            {
                // The command is built and handed to the filter while the processor is still
                // inside its using block, and the grid is bound after it is disposed.
                System.Data.IDbCommand oComando = oProcesoLiquidacionPrc.CargarFiltro(sCodNomina, this.txtNomina.Text);
                FiltroEstandarUC1.CargarDatosCommand(oComando);
            }
            oGridView = ((GridView)FiltroEstandarUC1.FiltroRegilla);
            // Columns 2 and 3 are switched on before DataBind so that they render with this
            // binding.
            oGridView.Columns[2].Visible = true;
            oGridView.Columns[3].Visible = true;
            oGridView.DataBind();
        }

        private void btnBuscar_Click(object sender, EventArgs e)
        {
            try
            {
                this.CargarDataGrid();
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }

        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Looks up which cell holds the reserved CODNOMINA field, so the code is read by
                // position rather than by a fixed index.
                int miPosicion = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODNOMINA");
                string sCodNomina = e.Row.Cells[miPosicion].Text;
                LinkButton oLinkButton = ((LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonOpcionalID));
                // Single quotes in the code are doubled so it can sit inside the quoted condition.
                // The mail button is enabled only when the Publicar value read for this code turns
                // into the string "S".
                oLinkButton.Enabled = Motor.LeerEscalar("Publicar", "procesoliquidacion_tcl", "codnomina='" + sCodNomina.Replace("'", "''") + "'", "N").ToString() == "S" ? true : false;
                oLinkButton.Visible = true;
                oLinkButton.Text = "Enviar Correo";


                // The "Detalle" button is enabled and shown on every data row, whatever the
                // publication state.
                LinkButton oLinkButtonConsultarPersonalizado = ((LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonConsultarPersonalizado));
                oLinkButtonConsultarPersonalizado.Enabled = true;
                oLinkButtonConsultarPersonalizado.Visible = true;
                oLinkButtonConsultarPersonalizado.Text = "Detalle";


            }


        }

        private void FiltroEstandarUC1_Filtro_BtnOpcional_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            int miPosicion = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODNOMINA");
            string sCodNomina = gridViewRow.Cells[miPosicion].Text;

            using (ProcesoLiquidacionBD oProcesoLiquidacionBD = new ProcesoLiquidacionBD(this.Motor))
            {
                // Sends the mail for the code of the row that was clicked, and shows no result
                // message here.
                oProcesoLiquidacionBD.EnviarCorreo(sCodNomina);
            }
        }

        private void Filtro_BtnConsultarPersonalizado_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            int miPosicion = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODNOMINA");
            string sCodNomina = gridViewRow.Cells[miPosicion].Text;
            // Stored in a hidden field so the code survives to a later postback, where
            // btnNuevoProcesoLiquidacionDet_Click reads it.
            this.hdCodNomina.Value = sCodNomina;

            this.CargarDataGridDetalle(sCodNomina);
            // The new-detail button shows up only after a process has been opened, so a detail
            // cannot be added without a code.
            this.btnNuevoProcesoLiquidacionDet.Visible = true;
        }

        public void CargarDataGridDetalle(string sCodNomina)
        {
            using (ProcesoLiquidacionDetBD oProcesoLiquidacionDetBD = new ProcesoLiquidacionDetBD(this.Motor))
            {
                oProcesoLiquidacionDetBD.CargarFiltro(sCodNomina);
                // Binds to the DefaultView of the filter table, which the BD object fills in
                // CargarFiltro.
                this.dgProcesoLiquidacionDetFlt.DataSource = oProcesoLiquidacionDetBD.DataSourceFiltro.DefaultView;
                this.dgProcesoLiquidacionDetFlt.DataBind();
            }
        }

        private void btnNuevoProcesoLiquidacionDet_Click(object sender, EventArgs e)
        {
            string sCodNomina = this.hdCodNomina.Value;

            Session["Navegar"] = new Navegar(enumModoNavegar.Insertar);
            // Opens the detail editor in insert mode for the process stored in the hidden field.
            Response.Redirect("Default.aspx?IdMenu=CLLQDE&IdControl=CL/ProcesoLiquidacionDetUC&Modo=I&CodNomina=" + sCodNomina + "&HGA=C");
        }

        private void dgProcesoLiquidacionDetFlt_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            string sCodNomina;
            string sCodProcesoLiquidacionDet;
            try
            {
                using (ProcesoLiquidacionDetBD oProcesoLiquidacionDetBD = new ProcesoLiquidacionDetBD(this.Motor))
                {
                    // Cell 2 holds the process code and cell 3 holds the detail number. A
                    // non-numeric number makes decimal.Parse throw, and the general catch shows
                    // that error.
                    sCodNomina = e.Item.Cells[2].Text;
                    sCodProcesoLiquidacionDet = e.Item.Cells[3].Text;
                    oProcesoLiquidacionDetBD.Seleccionar(sCodNomina, decimal.Parse(sCodProcesoLiquidacionDet));
                    // The Navegar object carries the filter page's address, so the editor can
                    // return here after an update.
                    Session["Navegar"] = new Navegar(enumModoNavegar.ConsultarUpdate, "Default.aspx?IdMenu=CLLQDE&IdControl=CL/ProcesoLiquidacionFltUC");
                    Response.Redirect("Default.aspx?IdMenu=CLLQDE&IdControl=CL/ProcesoLiquidacionDetUC&Modo=U&CodNomina=" + sCodNomina + "&CodProcesoLiquidacionDet=" + sCodProcesoLiquidacionDet);
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "CL", "VinculacionUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "CL", "VinculacionUC");
            }
        }

        private void dgProcesoLiquidacionDetFlt_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            // These cells are read outside the try, but parsing and deletion happen inside it, so
            // a bad number is reported in lblMensajes.
            string sCodNomina = e.Item.Cells[2].Text;
            string sCodProcesoLiquidacionDet = e.Item.Cells[3].Text;
            try
            {
                using (ProcesoLiquidacionDetBD oProcesoLiquidacionDetBD = new ProcesoLiquidacionDetBD(this.Motor))
                {
                    oProcesoLiquidacionDetBD.Borrar(sCodNomina, (decimal.Parse(sCodProcesoLiquidacionDet)));
                    // Rebinds the same process's details so the deleted line disappears at once.
                    this.CargarDataGridDetalle(sCodNomina);
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "CL", "VinculacionUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "CL", "VinculacionUC");
            }
        }

        private void dgProcesoLiquidacionDetFlt_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Only data rows and alternating rows have the delete button, so headers and footers
            // are skipped.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                LinkButton cmdEliminar = (LinkButton)e.Item.Cells[3].FindControl("cmdEliminar");
                // Adds a client-side confirmation to the delete link so that a cancel never posts
                // back.
                cmdEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
            }
        }

        #region Overrides

        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                // A missing CODNOMINA key throws KeyNotFoundException, and the general catch turns
                // it into a message.
                string sCodNomina = ParametrosReservados["CODNOMINA"];
                using (ProcesoLiquidacionBD oProcesoLiquidacionBD = new ProcesoLiquidacionBD(this.Motor))
                {
                    oProcesoLiquidacionBD.Borrar(sCodNomina);
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "CL", "ProcesoLiquidacionFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "CL", "ProcesoLiquidacionFltUC");
            }
        }

        public override void Exportar()
        {
            // Export is passed on to the filter control, which holds the loaded data.
            this.FiltroEstandarUC1.Exportar();
        }

        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }

        #endregion
    }
}
