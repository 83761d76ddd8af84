/*
 * Filter panel that lists occasional novelty records for one of an employee's employment links, in
 * a shared FiltroEstandarUC grid. When the employee code changes, the code is checked and the
 * employee's links are loaded into ddlVinculacion. Search loads the grid from the selected link
 * and the two date boxes. Each data row is then adjusted: the consult button is disabled, and
 * delete is enabled only when the row's link is active. Deleting reads the key values from the
 * row's reserved parameters, refuses records in state "H", and reloads the grid.
 */
using System;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using EVROLIN.HG.Proceso;

namespace EvbeLio.PP.Web
{
    /// <summary>
    /// Motor and _filtroEstandarUC are both set in the Init handler. Every other method depends on
    /// them.
    /// </summary>
    public class NovContratoFltUC : IUserControlFiltro
    {
        protected System.Web.UI.WebControls.TextBox txtFechaOcurrencia;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox txtFechaLiquidacion;
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.DropDownList ddlVinculacion;
        protected System.Web.UI.WebControls.Button btnCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        protected System.Web.UI.WebControls.DropDownList ddlEstado;

        Motor Motor;
        FiltroEstandarUC _filtroEstandarUC;
        /// <summary>
        /// The field is declared as a plain UserControl. The typed reference used everywhere is
        /// found by ID in the Init handler.
        /// </summary>
        protected System.Web.UI.UserControl FiltroEstandarUC1;

        protected void Page_Load(object sender, EventArgs e)
        {
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());

            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("",
                txtCodEmpleado.ClientID,
                txtEmpleado.ClientID));

            lblMensajes.Text = "";
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// The handlers are attached before base.OnInit, so the Init handler runs during this same
        /// OnInit call.
        /// </summary>
        private void InitializeComponent()
        {
            txtCodEmpleado.TextChanged += new System.EventHandler(txtCodEmpleado_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new EventHandler(NovContratoFltUC_Init);
        }

        /// <summary>
        /// The row-bound handler is attached during Init, before any search or postback binds the
        /// grid, so every data row passes through it.
        /// </summary>
        void NovContratoFltUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            _filtroEstandarUC = (FiltroEstandarUC)this.FindControl("FiltroEstandarUC1");
            _filtroEstandarUC.Filtro_RowDataBound += _filtroEstandarUC_Filtro_RowDataBound;
        }

        /// <summary>
        /// Throws on the first invalid field. A missing or non-numeric employee code is an error,
        /// while empty dates are allowed.
        /// </summary>
        private void ValidarFormulario()
        {
            // Verifica que los campos esten correctos
            if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text))
                throw new ApplicationException("El Codigo del empleado NO es valido");
            if (txtFechaOcurrencia.Text != "" && !Validar.EsFecha(txtFechaOcurrencia.Text))
                throw new ApplicationException("La Fecha de Ocurrencia NO es valida");
            if (txtFechaLiquidacion.Text != "" && !Validar.EsFecha(txtFechaLiquidacion.Text))
                throw new ApplicationException("La Fecha de Liquidacion NO es valida");
        }

        /// <summary>
        /// Queries with the selected link and both date texts as typed. With no link loaded,
        /// SelectedValue is empty.
        /// </summary>
        public void CargarDataGrid()
        {
            using (NovOcasionalBD NovOcasionalBD = new NovOcasionalBD(Motor))
            {
                var cmd = NovOcasionalBD.CargarFiltro(ddlVinculacion.SelectedValue, "PACON", txtFechaLiquidacion.Text, 
                    txtFechaOcurrencia.Text, "R"
                    );
                _filtroEstandarUC.CargarDatosCommand(cmd);

                var re = (System.Web.UI.WebControls.GridView)_filtroEstandarUC.FiltroRegilla;
                // Column 0 is hidden after the command is loaded and before DataBind, so it is
                // hidden in the rows that get rendered.
                re.Columns[0].Visible = false;
                re.DataBind();
            }
        }

        /// <summary>
        /// Each check overwrites lblMensajes, so only the last failing check shows. An invalid
        /// occurrence date hides an invalid liquidation date.
        /// </summary>
        public void ValidarCondicionFiltro()
        {
            if (ddlVinculacion.Items.Count == 0)
                if (txtFechaLiquidacion.Text == "")
                    if (txtFechaOcurrencia.Text == "")
                        if (ddlEstado.SelectedValue == "(todo)")
                            lblMensajes.Text = "Se debe llenar como minimo algun campo para el filtro";
            if (!Validar.EsFechaBlanco(txtFechaLiquidacion.Text))
                lblMensajes.Text = "La Fecha de Liquidacion no es valida.";
            if (!Validar.EsFechaBlanco(txtFechaOcurrencia.Text))
                lblMensajes.Text = "La Fecha de Ocurrencia no es valida.";
        }

        /// <summary>
        /// Rebuilds the link list for the typed employee. Each failure throws an
        /// ApplicationException that the catch turns into a message. An empty code throws nothing
        /// and leaves the list empty.
        /// </summary>
        protected void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {

            string vEmpleado = "";

            lblMensajes.Text = "";
            txtEmpleado.Text = "";

            lblMensajes.Text = "";
            // The old links are cleared first, so a failed lookup never leaves the previous
            // employee's links selectable.
            ddlVinculacion.Items.Clear();

            try
            {
                string vMensaje = "";

                using (ClasesGeneralesBD ClasesGeneralesBD = new ClasesGeneralesBD(Motor))
                {
                    if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                    {
                        vEmpleado = ClasesGeneralesBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));

                        if (vEmpleado != "")
                        {
                            VinculacionesLsSel2 Vinculacion = new VinculacionesLsSel2(Motor, false, long.Parse(txtCodEmpleado.Text));
                            Vinculacion.CargarDatos();

                            ddlVinculacion.DataSource = Vinculacion.DataSource;
                            ddlVinculacion.DataTextField = Vinculacion.DataTextField;
                            ddlVinculacion.DataValueField = Vinculacion.DataValueField;
                            ddlVinculacion.DataBind();
                        }
                        else
                            throw new ApplicationException("El Empleado no existe");

                        // An employee that exists but has no links is reported as an error.
                        if (ddlVinculacion.Items.Count == 0)
                        {
                            throw new ApplicationException("No existe vinculacion para este empleado");                            
                        }
                    }
                    else
                    {
                        if (txtCodEmpleado.Text != "" && !Validar.EsNumero(txtCodEmpleado.Text))
                        {
                            throw new ApplicationException("El Código del Empleado no es válido");
                        }
                    }
                }
                lblMensajes.Text = vMensaje;
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "NovContratoUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "NovContratoFltUC");
            }
        }

        protected void btnBuscar_Click(object sender, EventArgs e)
        {
            CargarDataGrid();
        }

        public override void Configuracion()
        {
            base.ConfigurarBotones(false, true, true);
        }

        /// <summary>
        /// Reads the selected row's keys from the reserved parameters. A missing key throws
        /// KeyNotFoundException, and this method does not catch it.
        /// </summary>
        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            string vNumVinculacion = ParametrosReservados["NUMVINCULACION"];
            string vCodConcepto = ParametrosReservados["CODCONCEPTO"];
            string vClaseConcepto = ParametrosReservados["CLASECONCEPTO"];
            string vSecuenciaNovOcasional = ParametrosReservados["SECUENCIANOVOCASIONAL"];
            string vEstado = ParametrosReservados["ESTADO"];

            using (NovOcasionalPrc NovOcasionalPrc = new NovOcasionalPrc(Motor))
            {
                if (vEstado == "H")
                    lblMensajes.Text = "No se puede borrar la novedad. Novedad con Estado Historico";
                else
                {
                    // The grid is reloaded after the delete so the removed row disappears.
                    NovOcasionalPrc.Borrar(decimal.Parse(vNumVinculacion), vCodConcepto, vClaseConcepto, decimal.Parse(vSecuenciaNovOcasional.ToString()));
                    CargarDataGrid();
                }
            }
        }
        public override void Exportar()
        {
            _filtroEstandarUC.Exportar();
        }

        public override void Descargar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
        }

        /// <summary>
        /// Runs for every grid row. Header and footer rows are skipped because they do not hold a
        /// link number.
        /// </summary>
        void _filtroEstandarUC_Filtro_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            if (e.Row.RowType == System.Web.UI.WebControls.DataControlRowType.DataRow)
            {
                // This is the cell index of the NUMVINCULACION column. Its text is parsed as a
                // decimal for the active-link check.
                var ip = _filtroEstandarUC.ObtenerPosicionCamposReservados("NUMVINCULACION");
                using (UtilCLBD re = new UtilCLBD(Motor))
                {
                    var b1 = (System.Web.UI.WebControls.Button)e.Row.FindControl(_filtroEstandarUC.FiltroBotonEliminarID);
                    var b2 = ((System.Web.UI.WebControls.Button)e.Row.FindControl(_filtroEstandarUC.FiltroBotonConsultarID));
                    b2.Enabled = false;

                    // Delete stays available only when the link is active. Rows whose link is no
                    // longer active cannot be deleted from the grid.
                    if (!re.VinculacionActiva(decimal.Parse(e.Row.Cells[ip].Text))) b1.Enabled = false;
                    else b1.Enabled = true;
                }
            }
        }
    }
}
