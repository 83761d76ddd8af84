/*
 * A filter user control that searches periodic novelties by vinculation, concept code, date range
 * and state, shows the results in FiltroEstandarUC1, and lets the user start a new record or
 * delete one. The Init handler builds Motor from the session certificate, and every lookup, search
 * and delete after that uses it, so that handler must run before any other one. Typing an employee
 * code fills the vinculation list, and typing a concept code fills its description. The search
 * validates the inputs and passes a command to the grid. Each bound row then disables its delete
 * button when its vinculation is inactive.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EvbeLio.CL.BD;
using EVROLIN.HG.Web;
using EvbeLio.CL.Proceso;
using System.Data.SqlClient;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.CL.Web
{
    public class NovPeriodicaFltUC : IUserControlFiltro
    {
        protected TextBox txtCodConcepto;
        protected Button btnCodConcepto;
        protected TextBox txtConcepto;
        protected TextBox txtFechaIni;
        protected TextBox txtFechaFin;
        protected Button btnBuscar;
        protected LinkButton lkbNuevo;
        protected Label lblMensajes;
        protected DropDownList ddlVinculacion;
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected DropDownList ddlEstado;
        /// <summary>
        /// Created once per request in NovPeriodicaFltUC_Init and passed to every BD and Prc object
        /// in this control.
        /// </summary>
        private Motor Motor;
        protected FiltroEstandarUC FiltroEstandarUC1;

        /// <summary>
        /// Holds the result of validarLiquidacion from the last Eliminar call; any nonzero value
        /// blocks the delete.
        /// </summary>
        private int validar=0;
        #region Metodos.

        /// <summary>
        /// evento llamado cada que se recarga la pagina donde se encuentra este control(metodo que se ejecuta inicial)
        /// aqui se preguntan condiciones antes de procesar los eventos y metodos de la pagina.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            // These scripts and onclick attributes are set on every request, postbacks included,
            // before the first-load check.
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", this.txtCodEmpleado.ClientID, this.txtCodEmpleado.ClientID));
            btnCodConcepto.Attributes.Add("onclick", BuscarCLJs.BuscarConceptoNovedadActivaIl("", txtCodConcepto.ClientID, txtConcepto.ClientID));

            //si  la pagina no es  un postback entonces cargue los valores.
            if (Page.IsPostBack != true)
            {
                // Only the first request prefills the start date, with the minimum frequency date
                // formatted by ToShortDateString in the current culture.
                try
                {
                    NovPeriodicaBD novPeriodicaBD = new NovPeriodicaBD(Motor);
                    txtFechaIni.Text = novPeriodicaBD.FechaMinimaFrecuencia().ToShortDateString();
                }
                catch (ApplicationException ex)
                {
                    // Both catch branches pass the exception to EventoCatch with module "CL" and
                    // this class name, and show the text it returns.
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovPeriodicaFltUC");
                }
                catch (Exception ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovPeriodicaFltUC");
                }
            }
            // Control events such as TextChanged and Click run after Load, so messages they set
            // are written after this reset and stay visible.
            lblMensajes.Text = "";
        }

        protected override void OnInit(EventArgs e)
        {
            // InitializeComponent runs before base.OnInit so the Init subscription below is
            // already attached when base.OnInit raises Init; reversing the order would leave Motor
            // unset.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.txtCodConcepto.TextChanged += new System.EventHandler(this.txtCodConcepto_TextChanged);
            this.btnBuscar.Click += new EventHandler(this.btnBuscar_Click);
            this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.NovPeriodicaFltUC_Init);
            this.FiltroEstandarUC1.Filtro_RowDataBound += new System.Action<object, System.Web.UI.WebControls.GridViewRowEventArgs>(this.FiltroEstandarUC1_Filtro_RowDataBound);
        }

        private void NovPeriodicaFltUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        private void lkbNuevo_Click(object sender, EventArgs e)
        {
            // Puts the navigation mode in session before redirecting, so the target page can open
            // in insert mode; the query string carries Modo=I, Origen=1 and DetOrigen=0.
            Session["Navegar"] = new Navegar(enumModoNavegar.Insertar);
            Response.Redirect("Default.aspx?IdMenu=CLNVPR&IdControl=CL/NovPeriodicaUC&Modo=I&Origen=" + 1.ToString()+"&DetOrigen=0");
        }

        public void CargarDataGrid()
        {
            using (NovPeriodicaPrc novPeriodicaPrc = new NovPeriodicaPrc(Motor))
            {
                // The filter values are passed as raw text. The employee code is not passed
                // itself, only the selected vinculation and the state.
                IDbCommand dbCommand = novPeriodicaPrc.CargarFiltro(ddlVinculacion.SelectedValue, txtCodConcepto.Text, txtFechaIni.Text, txtFechaFin.Text, ddlEstado.SelectedValue);
                // The grid loads the command inside the using block, while novPeriodicaPrc is
                // still alive.
                FiltroEstandarUC1.CargarDatosCommand(dbCommand);
            }
        }

        private void btnBuscar_Click(object sender, EventArgs e)
        {
            string validacion = "";
            try
            {
                // At least one of vinculation, concept code, start date or end date is required,
                // and the state does not count. The else-if chain reports only the first failure,
                // so if both dates are invalid only the start date message appears.
                if (string.IsNullOrEmpty(ddlVinculacion.SelectedValue) && txtCodConcepto.Text == "" && txtFechaIni.Text == "" && txtFechaFin.Text == "")
                    validacion = "se debe llenar como minimo algun campo para el filtro";
                else if (!Validar.EsFechaBlanco(txtFechaIni.Text))
                    validacion = "Fecha Inicial no es valida";
                else if (!Validar.EsFechaBlanco(txtFechaFin.Text))
                    validacion = "Fecha Fin no es valida";

                if (validacion != "")
                {
                    lblMensajes.Text = validacion;
                    return;
                }

                CargarDataGrid();
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovPeriodicaFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovPeriodicaFltUC");
            }
        }

        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows are skipped; only data rows carry a vinculation
            // number.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Button btnEliminar = (Button)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonEliminarID);
                using (UtilCLBD utilCL = new UtilCLBD(Motor))
                {
                    // The reserved NUMVINCULACION column is located by name, so the cell index
                    // follows the grid's column layout.
                    int PosVincu = FiltroEstandarUC1.ObtenerPosicionCamposReservados("NUMVINCULACION");
                    decimal numVinculacion = decimal.Parse(e.Row.Cells[PosVincu].Text);
                    // A new UtilCLBD is opened for each row. An active vinculation leaves the
                    // delete button as it was.
                    if (!utilCL.VinculacionActiva(numVinculacion))
                        btnEliminar.Enabled = false;
                }
            }
        }

        private void txtCodConcepto_TextChanged(object sender, EventArgs e)
        {
            string desConcepto;
            string mensaje = "";
            // The code is uppercased and written back, so the textbox shows the value that was
            // actually looked up.
            txtCodConcepto.Text = txtCodConcepto.Text.ToUpper();
            desConcepto = txtCodConcepto.Text;
            using (NovPeriodicaBD novPeriodicaBD = new NovPeriodicaBD(Motor))
            {
                if (txtCodConcepto.Text != "")
                    desConcepto = novPeriodicaBD.ValidaConceptoNovPeriodica(desConcepto.ToUpper());
            }
            lblMensajes.Text = "";
            txtConcepto.Text = "";
            if (txtCodConcepto.Text != "")
            {
                if (desConcepto == "")
                {
                    mensaje = "El Concepto no existe";
                }
                else
                {
                    txtConcepto.Text = desConcepto;
                }
            }
            lblMensajes.Text = mensaje;
        }

        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            string nombre = "";
            lblMensajes.Text = "";
            string mensaje = "";
            using (ClasesGeneralesBD clasesGeneralesBD = new ClasesGeneralesBD(Motor))
            {
                // The code must be non-empty and numeric. It is parsed as decimal for the employee
                // check and as long for the vinculation list.
                if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                {
                    nombre = clasesGeneralesBD.ValidaEmpleado((decimal.Parse(txtCodEmpleado.Text)));
                    if (nombre != "")
                    {
                        VinculacionesLsSel2 ls = new VinculacionesLsSel2(Motor, false, long.Parse(txtCodEmpleado.Text));
                        ls.CargarDatos();
                        ddlVinculacion.DataSource = ls.DataSource;
                        ddlVinculacion.DataTextField = ls.DataTextField;
                        ddlVinculacion.DataValueField = ls.DataValueField;
                        ddlVinculacion.DataBind();
                    }
                    else
                        mensaje = "El Empleado no existe";
                }
                else
                {
                    mensaje = "El Código del Empleado no es válido";
                    // Clearing the list means the check below always replaces this message with
                    // the no-vinculation one.
                    ddlVinculacion.Items.Clear();
                }
            }

            // This runs after every branch. For example, an existing employee with no
            // vinculations, or an invalid code, ends with "No existe vinculacion para este
            // empleado".
            if (ddlVinculacion.Items.Count == 0)
                mensaje = "No existe vinculacion para este empleado";
            lblMensajes.Text = mensaje;
        }

        /// <summary>
        /// configura que tipo de acciones estan disponibles en el componente (ej Exportar y Nuevo).
        /// </summary>
        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // The keys are the grid's reserved fields, and the Dictionary indexer throws
            // KeyNotFoundException if any of them is absent.
            string numVinculacion = ParametrosReservados["NUMVINCULACION"];
            string codConcepto = ParametrosReservados["CODCONCEPTO"];
            string secuenciaNovedad = ParametrosReservados["SECUENCIANOVPERIODICA"];
            string estado = ParametrosReservados["ESTADO"];

            try
            {
                using (NovPeriodicaPrc novPeriodicaPrc = new NovPeriodicaPrc(Motor))
                {
                    // The checks run in this order: state H, then confirmed historic liquidation,
                    // then any liquidation, and only then the delete. The first check that matches
                    // sets the message and ends the method.
                    if(estado=="H")
                    {
                        lblMensajes.Text = "No se puede borrar la novedad. Novedad con Estado Historico";
                    }
                    else
                    {
                        if (novPeriodicaPrc.validarLiquidacionHistoriConfirmado(decimal.Parse(numVinculacion), codConcepto,
                            decimal.Parse(secuenciaNovedad)))
                            lblMensajes.Text =
                                "No se puede eliminar la novedad, ya tiene registros de liquidación históricos confirmados";
                        else
                        {
                             validar = novPeriodicaPrc.validarLiquidacion(decimal.Parse(numVinculacion), decimal.Parse(secuenciaNovedad), codConcepto);

                            if (validar != 0)
                            {
                                // ValidarEliminar is cleared only in this branch, not when
                                // deletion is refused for the historic state or a confirmed
                                // liquidation.
                                FiltroEstandarUC1.ValidarEliminar = false;
                                lblMensajes.Text="La ausencia se encuentra liquidada y no es posible borrar el registro";
                            }
                            else
                            {    
                                // This is reached only when validarLiquidacion returned 0 for this
                                // vinculation, sequence and concept.
                                novPeriodicaPrc.Borrar(decimal.Parse(numVinculacion),codConcepto,decimal.Parse(secuenciaNovedad));
                            }   
                        } 
                    }
                 }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovPeriodicaFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovPeriodicaFltUC");
            }
        }

        public override void Exportar()
        {
            // Export is delegated to the grid, which holds the data loaded by the last search.
            FiltroEstandarUC1.Exportar();
        }

        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }

        #endregion

    }
}
