/*
 * Filters historical liquidation rows by nomina process, process detail, employee link and concept
 * type and class, and shows them through the shared FiltroEstandarUC1 grid. Typing a process code
 * fills the process name and its detail list. Typing an employee code fills that employee's link
 * list. Search resolves a process number from the code and detail, then passes a command from
 * HistoricoLiquidacionBD to the grid. Eliminar deletes one row identified by the reserved grid
 * keys, then reruns the search.
 */
using System;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

using System.Data;

using System.Web.UI.WebControls;
using EVROLIN.HG.Web;

namespace EvbeLio.CL.Web
{
    /// <summary>
    /// Filter control behind the historical liquidation grid. Search and delete both go through
    /// CargarDataGrid.
    /// </summary>
    public class HistoricoLiquidacionFltUC : IUserControlFiltro
    {
        protected Label lblMensajes;
        protected Button btnBuscar;
        protected DropDownList ddlVinculacion;
        protected TextBox txtCodEmpleado;
        protected DropDownList ddlTipoConcepto;
        protected DropDownList ddlClaseConcepto;
        protected TextBox txtEmpleado;
        protected DropDownList ddlProcesoLiquidacionDet;
        protected Button btnCodEmpleado;
        protected Button btnProceso;
        protected TextBox txtCodProceso;
        protected TextBox txtProceso;
        protected FiltroEstandarUC FiltroEstandarUC1;

        private ProcesoLiquidacionDetLsSel lsProcesoLiquidacionDet;
        private Motor Motor;

        /// <summary>
        /// Registers the lookup and confirmation scripts and wires the two lookup buttons to open
        /// searches that write back into the code text boxes.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            this.Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            this.btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", this.txtCodEmpleado.ClientID, this.txtCodEmpleado.ClientID));
            this.btnProceso.Attributes.Add("onclick", BuscarCLJs.BuscarProcesoLiquidacionConPostBackIl("", this.txtCodProceso.ClientID, this.txtProceso.ClientID, "H", true));
        }

        protected override void OnInit(System.EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new EventHandler(txtCodEmpleado_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(HistoricoLiquidacionFltUC_Init);
            this.txtCodProceso.TextChanged += new System.EventHandler(txtCodProceso_TextChanged);
        }

        /// <summary>
        /// Builds the Motor from the session certificate. Every database and process call in this
        /// control uses it.
        /// </summary>
        void HistoricoLiquidacionFltUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// Loads the detail entries for the given nomina code into ddlProcesoLiquidacionDet. The
        /// list object is also kept in the lsProcesoLiquidacionDet field.
        /// </summary>
        private void CargarProcesoLiquidacionDet(string CodNomina)
        {
            using (ProcesoLiquidacionDetLsSel tmpProcesoLiquidacionDet = this.lsProcesoLiquidacionDet = new ProcesoLiquidacionDetLsSel(this.Motor, false))
            {
                this.lsProcesoLiquidacionDet.CodNomina = CodNomina;
                this.lsProcesoLiquidacionDet.CargarDatos();
                this.ddlProcesoLiquidacionDet.DataSource = this.lsProcesoLiquidacionDet.DataSource;
                this.ddlProcesoLiquidacionDet.DataTextField = this.lsProcesoLiquidacionDet.DataTextField;
                this.ddlProcesoLiquidacionDet.DataValueField = this.lsProcesoLiquidacionDet.DataValueField;
                this.ddlProcesoLiquidacionDet.DataBind();
            }
        }

        /// <summary>
        /// ApplicationExceptions raised by CargarDataGrid, such as a missing process or detail, end
        /// up here as the message text.
        /// </summary>
        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            try
            {
                this.CargarDataGrid();
            }
            catch (System.ApplicationException ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "HistoricoLiquidacionFltUC");
            }
            catch (System.Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "HistoricoLiquidacionFltUC");
            }
        }

        /// <summary>
        /// Clears the name, message and link list, then fills the link list only when the code is
        /// numeric and ValidaEmpleado returns a non-empty string.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            String Mensaje = "";
            this.lblMensajes.Text = "";
            this.txtEmpleado.Text = "";
            string sMensaje = "";
            this.ddlVinculacion.Items.Clear();

            using (ClasesGeneralesBD cgbd = new ClasesGeneralesBD(Motor))
            {
                if (this.txtCodEmpleado.Text != "" && Validar.EsNumero(this.txtCodEmpleado.Text))
                {
                    Mensaje = cgbd.ValidaEmpleado(System.Decimal.Parse(this.txtCodEmpleado.Text));
                    if (Mensaje != "")
                    {
                        VinculacionesLsSel2 lsVinculaciones = new VinculacionesLsSel2(Motor, false, long.Parse(this.txtCodEmpleado.Text));
                        lsVinculaciones.CargarDatos();
                        this.ddlVinculacion.DataSource = lsVinculaciones.DataSource;
                        this.ddlVinculacion.DataTextField = lsVinculaciones.DataTextField;
                        this.ddlVinculacion.DataValueField = lsVinculaciones.DataValueField;
                        this.ddlVinculacion.DataBind();
                    }
                    else sMensaje = "El Empleado no existe";
                }
                else
                {
                    sMensaje = "El Código del Empleado no es válido";
                }
                
            }
            // An empty list replaces any earlier message with this one, including the invalid-code
            // case.
            if (this.ddlVinculacion.Items.Count == 0)
            {
                sMensaje = "No existe vinculacion para este empleado";
            }
            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Turns the filter inputs into command arguments. The value "0" in either concept list, or
        /// an empty link list, becomes "" (no filter on that field).
        /// </summary>
        public void CargarDataGrid()
        {
            this.lblMensajes.Text = "";
            using (HistoricoLiquidacionBD HistoricoLiquidacionBD = new HistoricoLiquidacionBD(this.Motor))
            {
                object pVinculacion;
                object pTipoConcepto;
                object pClaseConcepto;

                if (this.ddlVinculacion.Items.Count == 0)
                    pVinculacion = "";
                else
                    pVinculacion = this.ddlVinculacion.SelectedItem.Value;

                if (this.ddlTipoConcepto.SelectedItem.Value == "0")
                    pTipoConcepto = "";
                else
                    pTipoConcepto = this.ddlTipoConcepto.SelectedItem.Value;

                if (this.ddlClaseConcepto.SelectedItem.Value == "0")
                    pClaseConcepto = "";
                else
                    pClaseConcepto = this.ddlClaseConcepto.SelectedItem.Value;

                decimal codProceso;
                using (ProcesoLiquidacionDetBD tmpProcesoLiquidacionDetBD = new ProcesoLiquidacionDetBD(Motor))
                {
                    // Both the process code and a detail entry are required. Missing either throws
                    // before any query, and the caller shows the text.
                    if (String.IsNullOrEmpty(txtCodProceso.Text))
                        throw new ApplicationException("No se seleccionó ningún proceso para Reintegros x Caja o Pago Inactivos, por favor verifique");
                    if (String.IsNullOrEmpty(ddlProcesoLiquidacionDet.SelectedValue))
                        throw new ApplicationException("No se seleccionó ningún proceso detalle para Reintegros x Caja o Pago Inactivos, por favor verifique");
                    // Resolves the numeric process from the code and the chosen detail value,
                    // which must parse as a decimal.
                    codProceso = tmpProcesoLiquidacionDetBD.ObtenerCodProceso(txtCodProceso.Text, decimal.Parse(ddlProcesoLiquidacionDet.SelectedItem.Value));
                }

                IDbCommand tmpCommand = HistoricoLiquidacionBD.CargarFiltroII(txtCodProceso.Text, codProceso, pVinculacion, pTipoConcepto, pClaseConcepto);
                this.FiltroEstandarUC1.CargarDatosCommand(tmpCommand);
                ((GridView)FiltroEstandarUC1.FiltroRegilla).Columns[FiltroEstandarUC1.FiltroBtnConsultarIndex].Visible = false;
            }
        }

        /// <summary>
        /// Clears the name and detail list, then looks up the nomina name. An empty name is treated
        /// as an invalid code. The same code then keys the detail list.
        /// </summary>
        private void txtCodProceso_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                txtProceso.Text = string.Empty;
                ddlProcesoLiquidacionDet.Items.Clear();

                if (!string.IsNullOrEmpty(txtCodProceso.Text))
                {
                    using (HistoricoLiquidacionPrc tmpHistoricoLiquidacion = new HistoricoLiquidacionPrc(Motor))
                    {
                        txtProceso.Text = tmpHistoricoLiquidacion.ObtenerNomina(txtCodProceso.Text);
                    }
                    if (string.IsNullOrEmpty(txtProceso.Text))
                        throw new ApplicationException("El proceso de nomina no es válido");
                    CargarProcesoLiquidacionDet(txtCodProceso.Text);
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "HistoricoLiquidacionFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "HistoricoLiquidacionFltUC");
            }
        }

        public override void Configuracion()
        {
            this.ConfigurarBotones(false, true, true);
        }

        /// <summary>
        /// Reads the row keys from ParametrosReservados. CODPROCESO and NUMVINCULACION must parse
        /// as decimals. After the delete, the grid is reloaded with the current filter, so the
        /// process fields must still be filled.
        /// </summary>
        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            decimal NumVinculacion;
            decimal CodProceso;
            String CodNomina = ParametrosReservados["CODNOMINA"];
            CodProceso = System.Decimal.Parse(ParametrosReservados["CODPROCESO"]);
            NumVinculacion = System.Decimal.Parse(ParametrosReservados["NUMVINCULACION"]);

            String CodConcepto = ParametrosReservados["CODCONCEPTO"];
            String Fecha = ParametrosReservados["FECHA"];
            using (HistoricoLiquidacionPrc HistoricoLiquidacionPrc = new HistoricoLiquidacionPrc(this.Motor))
            {
                HistoricoLiquidacionPrc.EliminarLiquidacionHistorica(CodNomina, NumVinculacion, CodProceso, CodConcepto, Fecha);
            }
            this.CargarDataGrid();
        }

        /// <summary>
        /// Export is handed entirely to the embedded standard filter grid.
        /// </summary>
        public override void Exportar()
        {
            this.FiltroEstandarUC1.Exportar();
        }

        public override void Descargar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
        }
    }
}
