/*
 * Search screen for occasional novelties, where the user filters by vinculación, concept,
 * settlement date, occurrence date or status. btnBuscar validates the filter and passes it to
 * NovOcasionalPrc.CargarFiltro, and FiltroEstandarUC1 receives the resulting command. While each
 * grid row is bound, its delete button is disabled when the vinculación is inactive and the
 * ESRELIQUIDACION cell is 'N'. Eliminar removes a row using the reserved column values it
 * receives. The employee and concept boxes validate themselves on change, and lkbNuevo opens the
 * edit control in insert mode.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;

namespace EvbeLio.CL.Web
{
public class NovOcasionalFltUC : EVROLIN.HG.Web.IUserControlFiltro
{
#region atributos

        protected TextBox txtCodConcepto;
        protected Button btnCodConcepto;
        protected TextBox txtConcepto;
        protected TextBox txtFechaOcurrencia;
        protected Label lblMensajes;
        protected TextBox txtFechaLiquidacion;
        protected Button btnBuscar;
        protected LinkButton lkbNuevo;
        protected DropDownList ddlVinculacion;
        protected Button btnCodEmpleado;
        protected TextBox txtCodEmpleado;
        protected TextBox txtEmpleado;
        protected DropDownList ddlEstado;
        /// <summary>
        /// Created in the Init handler from the session certificate, before Load and the postback
        /// events that use it.
        /// </summary>
        private Motor Motor;
        protected FiltroEstandarUC FiltroEstandarUC1;

#endregion

#region eventos

        /// <summary>
        /// Se ejecuta al cargar la pagina
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, EventArgs e)
        {
            // Scripts and search-button handlers are registered on every load. The label is
            // cleared here, so each postback starts without an old message.
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            btnCodConcepto.Attributes.Add("onclick", BuscarCLJs.BuscarConceptoNovedadActivaIl("", txtCodConcepto.ClientID, txtConcepto.ClientID));
            lblMensajes.Text = "";
        }

        /// <summary>
        /// Inicializacion
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Iniciliazacion
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.txtCodConcepto.TextChanged += new System.EventHandler(this.txtCodConcepto_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.NovOcasionalFltUC_Init);
            this.FiltroEstandarUC1.Filtro_RowDataBound += new Action<object, GridViewRowEventArgs>(FiltroEstandarUC1_Filtro_RowDataBound);
        }

        /// <summary>
        /// Abre la conexion con la BD e inicializa el servidor
        /// </summary>
        private void NovOcasionalFltUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// lkbNuevo_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lkbNuevo_Click(object sender, EventArgs e)
        {
            // A fresh Navegar state is stored before leaving. The redirect opens NovOcasionalUC
            // with Modo=I, Origen 1 and DetOrigen 0.
            Session["Navegar"] = new Navegar(enumModoNavegar.Inicio);
            Response.Redirect("Default.aspx?IdMenu=CLNVOC&IdControl=CL/NovOcasionalUC&Modo=I&Origen=" + 1 + "&DetOrigen=0");//DetOrigen es para un control de detalle dentro de un detalle, es decir para acceder a la tercera página de editar
        }

        /// <summary>
        /// Metodos para Cargar el filtro.
        /// </summary>
        public void CargarDataGrid()
        {
            using (NovOcasionalPrc oNovOcasionalPrc = new NovOcasionalPrc(Motor))
            {
                // Filter values are passed as raw strings, empty for unused fields, and the chosen
                // status value is passed as is.
                IDbCommand Command = oNovOcasionalPrc.CargarFiltro(ddlVinculacion.SelectedValue,
                txtCodConcepto.Text, txtFechaLiquidacion.Text, txtFechaOcurrencia.Text, ddlEstado.SelectedValue);
                // The command is handed to the grid while oNovOcasionalPrc is still open.
                FiltroEstandarUC1.CargarDatosCommand(Command);
            }
        }

        /// <summary>
        /// Boton Buscar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBuscar_Click(object sender, EventArgs e)
        {
            try
            {

                // ValidarCondicionFiltro reports problems only through lblMensajes, which
                // Page_Load cleared, so an empty label means the filter passed.
                ValidarCondicionFiltro();
                if (lblMensajes.Text == "")
                    CargarDataGrid();
            }
            catch (Exception ex)
            {
                // Any failure while loading is shown as the bare exception message.
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Rutina de validacion del filtro
        /// </summary>
        public void ValidarCondicionFiltro()
        {
            if (ddlVinculacion.Items.Count == 0)
                if(txtCodConcepto.Text == "")
                    if (txtFechaLiquidacion.Text == "")
                       if (txtFechaOcurrencia.Text == "")
                          if(ddlEstado.SelectedValue== "(todo)")
                    lblMensajes.Text = "se debe llenar como minimo algun campo para el filtro";
            // Blank dates pass. When both dates are invalid, the occurrence-date message, set
            // last, is the one shown.
            if (!Validar.EsFechaBlanco(txtFechaLiquidacion.Text))
                lblMensajes.Text = "La Fecha de Liquidacion no es valida.";
            if (!Validar.EsFechaBlanco(txtFechaOcurrencia.Text))
                lblMensajes.Text = "La Fecha de Ocurrencia no es valida.";
        }

        /// <summary>
        /// Gridview en la posición RowDataBound
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            // Only data rows carry a delete button to adjust; header and footer rows are skipped.
            if (e.Row.RowType == System.Web.UI.WebControls.DataControlRowType.DataRow)
            {
                Button btnEliminar = (Button)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonEliminarID);
                using (UtilCLBD oUtilCLBD = new UtilCLBD(Motor))
                {
                    // Cell positions are looked up by reserved field name rather than by fixed
                    // index, and the vinculación cell must parse as decimal.
                    int iNumVinculacion = FiltroEstandarUC1.ObtenerPosicionCamposReservados("NUMVINCULACION");
                    int iRelacionEmpleado = FiltroEstandarUC1.ObtenerPosicionCamposReservados("ESRELIQUIDACION");
                    decimal dtemp = Decimal.Parse(e.Row.Cells[iNumVinculacion].Text);
                    string stemp = e.Row.Cells[iRelacionEmpleado].Text;
                    // Si la vinculacion no esta activa y la novedad no es de reliquidacion (N),
                    // no se permite eliminarla
                    if (!oUtilCLBD.VinculacionActiva(dtemp) && !string.IsNullOrWhiteSpace(stemp) && stemp.Equals("N" ))
                    {
                        // For example, an inactive vinculación with 'N' loses its button, while
                        // any other value or a blank cell keeps it.
                        btnEliminar.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Cargar el Concepto
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtCodConcepto_TextChanged(object sender, EventArgs e)
        {
            string sRetorno = "";
            string sError = "";
            // The code is upper-cased and its description fetched; an empty result means not found
            // or not active.
            using (NovOcasionalBD oNovOcasionalBD = new NovOcasionalBD(Motor)) {
                if (txtCodConcepto.Text != "")
                {
                    sRetorno = txtCodConcepto.Text;
                    txtCodConcepto.Text = sRetorno.ToUpper();
                    sRetorno = oNovOcasionalBD.ValidaConceptoNovOcasional(sRetorno.ToUpper());
                }
            }
                lblMensajes.Text = "";
                // The description is cleared before deciding, so it is filled only when the lookup
                // returned text.
                txtConcepto.Text = "";
                if (txtCodConcepto.Text == "")
                    sError = "El Código del Concepto no es válido";
                if (sError == "" && txtCodConcepto.Text != "")
                {
                    if (sRetorno == "")
                        sError = "El Concepto no existe o no es un Concepto Activo";
                    else
                        txtConcepto.Text = sRetorno;
                }
                lblMensajes.Text = sError;
        }

        /// <summary>
        ///  Cargar la informacion del empleado al darle enter al txtCodEmpleado.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            String sRetorno = "";
            lblMensajes.Text = "";
            txtEmpleado.Text = "";
            // Vinculaciones are cleared first, so an invalid or unknown employee leaves the list
            // empty.
            ddlVinculacion.Items.Clear();
            string sError = "";
            using (ClasesGeneralesBD oClasesGeneralesBD = new ClasesGeneralesBD(Motor)) {
                if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                {
                    // The result only decides whether vinculaciones are loaded; txtEmpleado stays
                    // empty in this handler.
                    sRetorno = oClasesGeneralesBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));                   
                    if (sRetorno != "")
                    {
                        VinculacionesLsSel2 loVinculaciones = new VinculacionesLsSel2(Motor, false, long.Parse(txtCodEmpleado.Text ) );
                        loVinculaciones.CargarDatos();
                        ddlVinculacion.DataSource = loVinculaciones.DataSource;
                        ddlVinculacion.DataTextField = loVinculaciones.DataTextField;
                        ddlVinculacion.DataValueField = loVinculaciones.DataValueField;
                        ddlVinculacion.DataBind();
                        
                    }
                    else
                        sError = "El Empleado no existe";

                }
                else
                {
                    sError = "El Código del Empleado no es válido";
                    ddlVinculacion.Items.Clear();
                }
            }
            // An empty list replaces any earlier error, so an invalid or unknown employee also
            // ends with this message, as does a valid employee without vinculaciones.
            if(ddlVinculacion.Items.Count==0)
                {
                        sError = "No existe vinculacion para este empleado";                    
                }
                lblMensajes.Text = sError;
        }

        #endregion

#region metodos publicos

        /// <summary>
        /// Configuracion de los botones del formulario
        /// </summary>
        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);
        }

        /// <summary>
        /// Metodo de eliminar cuando se dispara el command
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // Keys are read from the row's reserved fields; a missing key throws
            // KeyNotFoundException, which the catch shows.
            string NumVinculacion = ParametrosReservados["NUMVINCULACION"];
            string CodConcepto = ParametrosReservados["CODCONCEPTO"];
            string ClaseConcepto = ParametrosReservados["CLASECONCEPTO"];
            string SecuenciaNovOcasional = ParametrosReservados["SECUENCIANOVOCASIONAL"];
            string Estado = ParametrosReservados["ESTADO"];
            string FechaOcurrencia = ParametrosReservados["FECHAOCURRENCIA"];
            try
            {
                using (NovOcasionalPrc oNovOcasionalPrc = new NovOcasionalPrc(Motor))
                {
                    // Historic novelties, and vinculaciones with an existing liquidation, are
                    // refused with a message. Otherwise the novelty is deleted, then its
                    // reliquidation entry.
                    if (Estado == "H")
                        lblMensajes.Text = "No se puede borrar la novedad. Novedad con Estado Historico";
                    else if(oNovOcasionalPrc.ExisteLiquidacion(decimal.Parse(NumVinculacion)))
                        lblMensajes.Text = "La novedad esta en un proceso de reliquidación no se puede eliminar.";
                    else
                    {

                        oNovOcasionalPrc.Borrar(decimal.Parse(NumVinculacion), CodConcepto, ClaseConcepto, decimal.Parse(SecuenciaNovOcasional.ToString()));
                        // The reliquidation entry is matched by vinculación and by the occurrence
                        // date, passed as FECHAINI and parsed with the current culture.
                        oNovOcasionalPrc.BorrarNovReliquidacion(new NovReliquidacion_MCL { NUMVINCULACION = decimal.Parse(NumVinculacion), FECHAINI = System.Convert.ToDateTime(FechaOcurrencia) });

                    }

                }
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Metodo de exportar al datagrid
        /// </summary>
        public override void Exportar()
        {
            // Export is delegated to the grid control.
            FiltroEstandarUC1.Exportar();
        }

        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }
        #endregion
}
}
