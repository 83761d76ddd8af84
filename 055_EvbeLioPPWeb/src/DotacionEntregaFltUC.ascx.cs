/*
 * Lists dotación delivery periods for a chosen year and optional month in a shared filter grid,
 * and lets the user add dotación to a period or delete one. OnInit wires the handlers, and the
 * Init handler then builds the Motor from the session certificate. Every database and process call
 * here uses that Motor. The search button fills the grid through CargarDataGrid. The grid's custom
 * row button and the inherited Eliminar both read the row's ESTADO and CODDOTACIONENTREGA values,
 * refuse to act on a period in state "H", and report the outcome in lblMensajes.
 */
using System;
using System.Data;
using EvbeLio.PP.BD;
using System.Web.UI.WebControls;
using EvbeLio.PP.Proceso;
using System.Web.UI;

namespace EvbeLio.PP.Web
{
    public class DotacionEntregaFltUC : EVROLIN.HG.Web.IUserControlFiltro
    {
        protected Button btnBuscar;
        protected Label lblMensajes;
        protected DropDownList ddlPeriodo;
        protected DropDownList ddlMes;
        protected EVROLIN.HG.Web.FiltroEstandarUC FiltroEstandarUC1;
        /// <summary>
        /// Database engine built in Init from the session certificate; every DotacionEntregaBD and
        /// IncluirDotacionEntregaPrc here is created on it, so it must be set before any handler
        /// runs.
        /// </summary>
        EVROLIN.HG.BD.Motor Motor;

        private void Page_Load(object sender, EventArgs e)
        {
            // Registered on every request, postbacks included, so the delete confirmation script
            // is present whenever the grid is shown.
            Page.RegisterStartupScript("ConfirmarEliminar", EVROLIN.HG.Web.Scripts.ConfirmarEliminar());

            if (!Page.IsPostBack)
            {
                ddlPeriodo.Items.Clear();
                // Offers next year down to four years back, newest first: with current year Y the
                // list is Y+1, Y, Y-1, Y-2, Y-3, Y-4, six entries; it is filled only on first load
                // so the user's selection survives postbacks.
                for (int Periodo = DateTime.Now.Year + 1; Periodo > DateTime.Now.Year - 5; Periodo--)
                {
                    ListItem li = new ListItem(Periodo.ToString(), Periodo.ToString());
                    ddlPeriodo.Items.Add(li);
                }
            }
            // Cleared on every load so a message from an earlier postback does not linger;
            // handlers that run after Load set a new one.
            lblMensajes.Text = "";
        }
        protected override void OnInit(EventArgs e)
        {
            // Handlers are wired before base.OnInit raises Init, so the DotacionEntregaFltUC_Init
            // subscription made here still runs for this request.
            InitializeComponent();

            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            ddlPeriodo.SelectedIndexChanged += new EventHandler(ddlPeriodo_SelectedIndexChanged);
            btnBuscar.Click += new EventHandler(btnBuscar_Click);
            Load += new EventHandler(Page_Load);
            Init += new EventHandler(DotacionEntregaFltUC_Init);
            FiltroEstandarUC1.Filtro_RowDataBound += new Action<object, GridViewRowEventArgs>(FiltroEstandarUC1_Filtro_RowDataBound);
            FiltroEstandarUC1.Filtro_BtnConsultarPersonalizado_Click += new Action<object, EventArgs, GridViewRow>(Filtro_BtnConsultarPersonalizado_Click);
        }

        private void DotacionEntregaFltUC_Init(object sender, EventArgs e)
        {
            Motor = new EVROLIN.HG.BD.Motor(((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]));
            // Re-resolves the embedded filter control by ID after its events were already
            // subscribed in InitializeComponent.
            FiltroEstandarUC1 = (EVROLIN.HG.Web.FiltroEstandarUC)FindControl("FiltroEstandarUC1");
        }

        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {
	        if (e.Row.RowType == DataControlRowType.DataRow)
	        {
		        // Relabels the grid's custom per-row button on data rows only, since header and
		        // footer rows are skipped by the check above.
		        LinkButton _btnConsultarPersonalizado = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonConsultarPersonalizado);
		        _btnConsultarPersonalizado.Text = "Incluir dotación";
	        }
        }

        public void CargarDataGrid()
        {
            string sCod = ddlPeriodo.SelectedItem.Value;
            if (ddlMes.SelectedItem.Value != "(todo)")
            {
                sCod = sCod + ddlMes.SelectedItem.Value;
            }
            using(DotacionEntregaBD DotacionEntregaBD = new DotacionEntregaBD(Motor))
            {
                DotacionEntregaBD.Seleccionar(" ");
                // The composed code and the bare year go to the query, and the returned command is
                // handed to the filter control to load its data.
                IDbCommand Command = DotacionEntregaBD.CargarFiltroII(sCod, ddlPeriodo.SelectedItem.Value);
                FiltroEstandarUC1.CargarDatosCommand(Command);
            }
            GridView Grid = (GridView)FiltroEstandarUC1.FiltroRegilla;
            // The third column is made visible before the grid is bound.
            Grid.Columns[2].Visible = true;
            Grid.DataBind();
        }

        private void Filtro_BtnConsultarPersonalizado_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            try
            {
                using (IncluirDotacionEntregaPrc incluirDotacionEntregaPrc = new IncluirDotacionEntregaPrc(Motor))
                {
                    // Column positions come from the filter control's reserved fields, and the
                    // values are read as the cells' displayed text.
                    int posicionEstado = FiltroEstandarUC1.ObtenerPosicionCamposReservados("ESTADO");
                    string estado = gridViewRow.Cells[posicionEstado].Text;

                    int posicionCodDotacionEntrega = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODDOTACIONENTREGA");
                    string codDotacionEntrega = gridViewRow.Cells[posicionCodDotacionEntrega].Text;

                    // A period in state "H" is refused with a message; any other state applies the
                    // inclusion for that period's code.
                    if (estado == "H")
                    {
                        lblMensajes.Text = "A este registro no se puede incluir dotacion, su estado es histórico.";
                    }
                    else
                    {
                        incluirDotacionEntregaPrc.IniciarValores(codDotacionEntrega);
                        var registrosAfectados = incluirDotacionEntregaPrc.Aplicar();
                        // The affected-record count is reported by throwing an
                        // ApplicationException, which the catch below routes through EventoCatch
                        // into lblMensajes; the using block disposes the process as the exception
                        // leaves it.
                        throw new System.ApplicationException("Se incluyeron " + registrosAfectados.ToString() + " para entrega de dotación.");
                    }
                }
            }
            catch (System.ApplicationException f)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, f, "PP", "VinculacionUC");
            }
            catch (System.Exception f)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, f, "PP", "VinculacionUC");
            }
        }

        private void btnBuscar_Click(object sender, EventArgs e)
        {
            try
            {
                CargarDataGrid();
            }
            catch (System.ApplicationException f)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, f, "PP", "DotacionEntregaFltUC");
            }
            catch (System.Exception f)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, f, "PP", "DotacionEntregaFltUC");
            }
        }
        private void ddlPeriodo_SelectedIndexChanged(object sender, EventArgs e)
        {
            
        }
        public override void Configuracion()
        {
            base.ConfigurarBotones(false, true, true);
        }
        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                using (DotacionEntregaBD DotacionEntregaBD = new DotacionEntregaBD(Motor))
                {
                    // The details check runs before the state check, so a historic period that has
                    // details shows the details message; both refusal branches set ValidarEliminar
                    // to false on the filter control and leave the record in place.
                    string sCodDotacionEntrega = ParametrosReservados["CODDOTACIONENTREGA"];
                    // Consultando si existen Detalles.
                    if (DotacionEntregaBD.LeerExistenciaDotacionEntregaDet(sCodDotacionEntrega) > 0)
                    {
                        FiltroEstandarUC1.ValidarEliminar = false;
			            lblMensajes.Text = "Este registro no se puede eliminar, tiene entregas de dotacion registradas.";
                    }
			        else
		            {
                        string sEstado = ParametrosReservados["ESTADO"];
			            if (sEstado == "H")
                        { 
                            FiltroEstandarUC1.ValidarEliminar = false;
				            lblMensajes.Text = "Este registro no se puede eliminar, su estado es histórico."; 
                        }
                        else
                        {
                            DotacionEntregaBD.Borrar(sCodDotacionEntrega);
                        }
		            }
                }
            }
            catch (System.ApplicationException f)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, f, "PP", "DotacionEntregaFltUC");
            }
            catch (System.Exception f)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, f, "PP", "DotacionEntregaFltUC");
            }
        }
        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }
    }
}
