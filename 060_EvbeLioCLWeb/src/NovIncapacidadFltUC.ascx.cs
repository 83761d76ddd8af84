/*
 * Filters incapacity records for a grid hosted in FiltroEstandarUC1. The user picks an employee,
 * whose lookup fills the vinculación list, plus a concept, diagnosis, start date and state.
 * btnBuscar_Click then builds an IDbCommand from these values through NovIncapacidadBD and hands
 * it to the grid. Each text-changed handler validates its code and shows the matching description
 * or an error in lblMensajes. As rows bind, each row's delete button is enabled only when its
 * vinculación is active, and Eliminar removes a record unless its state is "H", then reloads the
 * grid with the same filters.
 */
namespace EvbeLio.CL.Web
{
    using System;
    using System.Collections.Generic;
    using System.Web;
    using System.Web.Mvc;
    using System.Data;
    using System.Web.UI.WebControls;
    using EVROLIN.HG.Comun;
    using EvbeLio.CL.BD;
    using EVROLIN.HG.BD;
    using EvbeLio.CL.Web;
    using EvbeLio.CL.Proceso;
    using EVROLIN.HG.Proceso;
    using EVROLIN.HG.Web;


    public class NovIncapacidadFltUC : IUserControlFiltro
    {
        protected TextBox txtFechaIni;
        protected Button btnBuscar;
        protected Label lblMensajes;
        protected TextBox txtConcepto;
        protected Button btnCodConcepto;
        protected TextBox txtCodConcepto;
        protected DropDownList ddlVinculacion;
        protected Button btnCodEmpleado;
        protected TextBox txtCodEmpleado;
        protected TextBox txtDiagnostico;
        protected TextBox txtCodDiagnostico;
        protected Button btnCodDiagnostico;
        protected DropDownList ddlEstado;
        protected FiltroEstandarUC FiltroEstandarUC1;
        /// <summary>
        /// Created in the Init handler from the session certificate and used by every BD object in
        /// the handlers below.
        /// </summary>
        private Motor Motor;

        #region Protected

        /// <summary>
        /// Runs on every request, so the scripts and the client click handlers of the three lookup
        /// buttons are registered again after each postback. The employee lookup passes
        /// txtCodEmpleado's id for both targets, so only the code box receives the choice; the
        /// vinculación list is filled by txtCodEmpleado_TextChanged on postback.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
			Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtCodEmpleado.ClientID));
            btnCodConcepto.Attributes.Add("onclick", BuscarCLJs.BuscarConceptoNovedadActivaIl("", txtCodConcepto.ClientID, txtConcepto.ClientID));	
            btnCodDiagnostico.Attributes.Add("onclick", BuscarCLJs.BuscarDiagnosticoTipoIl("", txtCodDiagnostico.ClientID, txtDiagnostico.ClientID));	
        }
       
        #region CódigoGenerado

        #region Web

        /// <summary>
        /// InitializeComponent must run before base.OnInit so the Init handler, which creates Motor
        /// and hooks the grid event, is attached before Init is raised.
        /// </summary>
        override protected void OnInit(System.EventArgs e)
        {
            //
            // CODEGEN: Esta llamada es obligatoria por el Diseñador de Web Forms.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new EventHandler(txtCodEmpleado_TextChanged);
            this.txtCodConcepto.TextChanged += new EventHandler(txtCodConcepto_TextChanged);
            this.txtCodDiagnostico.TextChanged += new EventHandler(txtCodDiagnostico_TextChanged);
            this.btnBuscar.Click += new EventHandler(this.btnBuscar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.NovIncapacidadFltUC_Init);
        }
        private void NovIncapacidadFltUC_Init(object sender, System.EventArgs e)
        {
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
            // The grid's row event is hooked during Init so it is in place before any row is bound
            // in this request.
            FiltroEstandarUC1.Filtro_RowDataBound += new Action<object, System.Web.UI.WebControls.GridViewRowEventArgs>(FiltroEstandarUC1_Filtro_RowDataBound);
       

        }

 
        #endregion

        /// <summary>
        /// Builds the filter command from the current control values and passes it to
        /// FiltroEstandarUC1. It is called after a search and after a delete; blank text boxes are
        /// passed as empty strings.
        /// </summary>
        public void CargarDataGrid()
        {
            lblMensajes.Text = "";
            using (NovIncapacidadBD NovBD = new NovIncapacidadBD(Motor))
            {
                NovBD.Seleccionar(decimal.Zero, decimal.Zero);
                IDbCommand Cmd = NovBD.CargarFiltroII(ddlVinculacion.SelectedValue, txtCodConcepto.Text, txtFechaIni.Text, txtCodDiagnostico.Text,ddlEstado.SelectedValue);
                FiltroEstandarUC1.CargarDatosCommand(Cmd);
            }
        }
        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            // No query runs when the start date fails Validar.EsFechaBlanco. Database errors are
            // turned into the label text by UtilHGPrc.EventoCatch.
            if (!Validar.EsFechaBlanco(txtFechaIni.Text)) lblMensajes.Text = "La Fecha Inicial no es valida";
            else
            {
                try
                {
                    CargarDataGrid();
                }
                catch (ApplicationException eUs)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, eUs, "CL", "NovIncapacidadFltUC");
                }
                catch (Exception eEx)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, eEx, "CL", "NovIncapacidadFltUC");
                }
            }
        }
        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            // Only data rows carry the delete button. Header and footer rows are skipped.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Button btnEliminar = (Button)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonEliminarID);
                using (UtilCLBD UtilCl = new UtilCLBD(Motor))
                {         
                    // The vinculación number is read from the cell at the position of the reserved
                    // column NUMVINCULACION and must parse as a decimal before VinculacionActiva
                    // is asked.
                    int iPosVinculacion = FiltroEstandarUC1.ObtenerPosicionCamposReservados("NUMVINCULACION");   	        
                    string numvinculacion = e.Row.Cells[iPosVinculacion].Text;
                    if (!UtilCl.VinculacionActiva(decimal.Parse(numvinculacion))) btnEliminar.Enabled = false;
                    else btnEliminar.Enabled = true;
                }

            }
        }
        /// <summary>
        /// Upper-cases the code in place before the lookup, so "abc" is both shown and searched as
        /// "ABC". An empty code gives the invalid-code message, and an unknown or inactive code
        /// gives the not-found message.
        /// </summary>
        private void txtCodConcepto_TextChanged(object sender, System.EventArgs e)
        {
            string sRta = "";
            string Error = "";
            txtConcepto.Text = "";
            using (NovIncapacidadBD clsClaseBD = new NovIncapacidadBD(Motor))
            {
                if (txtCodConcepto.Text != "")
                {
                    sRta = txtCodConcepto.Text;
                    txtCodConcepto.Text = sRta.ToUpper();
                    sRta = clsClaseBD.ValidaConceptoNovIncapacidad(sRta.ToUpper());
                }
            }

            // The label and the description are cleared again here, after the lookup, before the
            // result is applied.
            lblMensajes.Text = "";
            txtConcepto.Text = "";
            if (txtCodConcepto.Text == "") Error = "El Código del Concepto no es válido";
            if (Error == "" && txtCodConcepto.Text != "")
            {
                if (sRta == "") Error = "El Concepto no existe o no es un Concepto Activo";
                else txtConcepto.Text = sRta;
            }
            lblMensajes.Text = Error;
        }

        /// <summary>
        /// Looks up a numeric employee code and, when the employee exists, rebinds ddlVinculacion
        /// with that employee's vinculaciones.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            string sRta = "";
            lblMensajes.Text = "";
            string Error = "";
            using (ClasesGeneralesBD clsClaseBD = new ClasesGeneralesBD(Motor))
            {
                if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                {
                    sRta = clsClaseBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
                    if (sRta != "")
                    {
                        VinculacionesLsSel2 clsVin = new VinculacionesLsSel2(Motor, false, long.Parse(txtCodEmpleado.Text));
                        clsVin.CargarDatos();
                        ddlVinculacion.DataSource = clsVin.DataSource;
                        ddlVinculacion.DataTextField = clsVin.DataTextField;
                        ddlVinculacion.DataValueField = clsVin.DataValueField;
                        ddlVinculacion.DataBind();
                    }
                    else Error = "El Empleado no existe";
                }
                else
                {
                    Error = "El Código del Empleado no es válido";
                    ddlVinculacion.Items.Clear();
                }
            }
            // This check runs last and overrides earlier messages. A non-numeric code clears the
            // list, so the no-vinculación message is the one shown. An unknown employee leaves any
            // earlier list in place.
            if (ddlVinculacion.Items.Count == 0)
            {
                Error = "No existe vinculacion para este empleado";
            }
            lblMensajes.Text = Error;
        }
        /// <summary>
        /// Same flow as the concept handler: the code is upper-cased, looked up with
        /// ValidaTipoDiagnostico, and either the description or an error is shown.
        /// </summary>
        private void txtCodDiagnostico_TextChanged(object sender, System.EventArgs e)
        {
            string sRta = "";
            string Error = "";
            txtDiagnostico.Text = "";
            using (NovIncapacidadBD clsClaseBD = new NovIncapacidadBD(Motor))
            {
                if (txtCodDiagnostico.Text != "")
                {
                    sRta = txtCodDiagnostico.Text;
                    txtCodDiagnostico.Text = sRta.ToUpper();
                    sRta = clsClaseBD.ValidaTipoDiagnostico(sRta.ToUpper());
                }
            }

            lblMensajes.Text = "";
            txtDiagnostico.Text = "";
            if (txtCodDiagnostico.Text == "") Error = "El Código del Diagnostico no es válido";
            if (Error == "" && txtCodDiagnostico.Text != "")
            {
                if (sRta == "") Error = "El diagnostico no existe";
                else txtDiagnostico.Text = sRta;
            }
            lblMensajes.Text = Error;
        }

        #endregion	
        #endregion
		#region Miembros de IUserControl

        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);
        }

        /// <summary>
        /// ParametrosReservados must contain the NUMVINCULACION, SECUENCIA, CODCONCEPTO and ESTADO
        /// keys. Records in state "H" are refused with a message. Others are deleted through
        /// NovIncapacidadPrc.Borrar by vinculación and sequence, and the grid is reloaded.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            string numvinculacion = ParametrosReservados["NUMVINCULACION"];
            string secuencia = ParametrosReservados["SECUENCIA"];
            string sCodConcepto = ParametrosReservados["CODCONCEPTO"];
            string sEstado = ParametrosReservados["ESTADO"];

            if (sEstado != "H")
            {
                using (NovOcasionalBD oNovOcasionalBD = new NovOcasionalBD(Motor))
                {
                    using (NovIncapacidadPrc classPrc = new NovIncapacidadPrc(Motor))
                    {
					    classPrc.Borrar(decimal.Parse(numvinculacion), decimal.Parse(secuencia));
					    CargarDataGrid();
                    }
                }
            }
            else lblMensajes.Text = "No se puede eliminar Incapacidad. Esta se encuentra en estado Historico";
        }
        
        public override void Exportar()
        {
            // Export is handed entirely to the hosted grid control.
            FiltroEstandarUC1.Exportar();
        }




		#endregion


    }
}
