#region Using
using System;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using System.Data;
using EVROLIN.HG.Proceso;
using System.Collections.Generic;
#endregion
#region FuncionFltUC
namespace EvbeLio.CL.Web
{
    public class FuncionFltUC : EVROLIN.HG.Web.IUserControlFiltro
    {
        #region Controles
        protected TextBox txtFuncion;
        protected DropDownList ddlTabla;
        protected Button btnBuscar;
        protected LinkButton lkbNuevo;
        protected Label lblMensajes;
        protected TextBox txtCodFuncion;
        private Motor Motor;
        protected FiltroEstandarUC FiltroEstandarUC1;
        #endregion
        #region Page_Load
        private void Page_Load(object sender, System.EventArgs e)
        {
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());

            if (!Page.IsPostBack)
            {
                ListItem Item = new ListItem("(todo)", "");
                ddlTabla.Items.Add(Item);
                CargarTablas();
            }


            lblMensajes.Text = "";
        }
        #endregion
        #region FuncionFltUC_Init
        private void FuncionFltUC_Init(object sender, System.EventArgs e)
		{
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
		}

		#endregion
        #region OnInit
        /// <summary>
		/// Inicializar el control
		/// </summary>
		/// <param name="e"></param>
		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		#endregion
		#region InitializeComponent
		/// <summary>
		///		Método necesario para admitir el Diseñador, no se puede modificar
		///		el contenido del método con el editor de código.
		/// </summary>
		private void InitializeComponent()
		{    
            this.txtCodFuncion.TextChanged += new System.EventHandler(this.txtCodFuncion_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.FuncionFltUC_Init);
            this.FiltroEstandarUC1.Filtro_RowDataBound += new System.Action<object, System.Web.UI.WebControls.GridViewRowEventArgs>(this.FiltroEstandarUC1_Filtro_RowDataBound);
        }
        #endregion
        #region CargarTablas
        public void CargarTablas()
        {
            CargarListas oCargarListas = new CargarListas();
            // i runs from 0 to 3 inclusive, adding four items whose text and value are the same
            // string from CargarListas.Tablas.
            for (int i = 0; i <= 3; i++)
            {
                ListItem Item = new ListItem(oCargarListas.Tablas(i), oCargarListas.Tablas(i));
                ddlTabla.Items.Add(Item);
            }
        }
        #endregion
        #region lkbNuevo_Click
        private void lkbNuevo_Click(object sender, System.EventArgs e)
		{
            // Stores the Navegar entry with the same URL used in the redirect; Response.Redirect
            // ends the response.
            Session["Navegar"] = new Navegar(enumModoNavegar.ControlCRUD, "Default.aspx?IdMenu=CLPMFN" + "&IdControl=CL/FuncionUC" + "&Modo=I");
            Response.Redirect("Default.aspx?IdMenu=CLPMFN" + "&IdControl=CL/FuncionUC" + "&Modo=I");
		}
		#endregion
        #region CargarDataGrid
        public void CargarDataGrid()
        {
            using (FuncionPrc oFuncionPrc = new FuncionPrc(Motor))
            {
                // SelectedItem.Value relies on ddlTabla holding items, which Page_Load adds on the
                // first request.
                IDbCommand Comando = oFuncionPrc.CargarFiltro(txtCodFuncion.Text, txtFuncion.Text, ddlTabla.SelectedItem.Value);
                FiltroEstandarUC1.CargarDatosCommand(Comando);
            }
        }
		#endregion
		#region btnBuscar_Click
		private void btnBuscar_Click(object sender, System.EventArgs e)
		{
            try
            {
                // Se deja la instancia del FuncionBD para que no se pierda la conexion por inactividad
                using (FuncionBD oFuncionBD = new FuncionBD(Motor))
                {
                    CargarDataGrid();
                }
            }
            catch (ApplicationException Ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "CL", "FuncionFltUC");
            }
            catch (Exception Ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "CL", "FuncionFltUC");
            }
        }
		#endregion
        #region txtCodFuncion_TextChanged
        private void txtCodFuncion_TextChanged(object sender, System.EventArgs e)
        {
            // TextChanged is raised on postback before the button's Click, so the search already
            // sees the code in upper case.
            if (txtCodFuncion.Text != "")
                txtCodFuncion.Text = txtCodFuncion.Text.ToUpper();
        }
        #endregion
        #region FiltroEstandarUC1_Filtro_RowDataBound
        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows are skipped; only data rows carry the buttons.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The button IDs come from FiltroEstandarUC1, and the casts assume those controls
                // are Buttons.
                Button btnEliminar = (Button)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonEliminarID);
                Button btnConsultar = (Button)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonConsultarID);

                // Rows whose reserved EDITABLE cell is exactly "N" get the view and delete buttons
                // disabled.
                int iPosCampo = FiltroEstandarUC1.ObtenerPosicionCamposReservados("EDITABLE");
                // The column index is looked up by reserved field name, so the check follows
                // wherever EDITABLE sits in the row.
                if (e.Row.Cells[iPosCampo].Text == "N")
                {
                    btnConsultar.Enabled = false;
                    btnEliminar.Enabled = false;
                }
            }
        }
        #endregion

        #region Configuracion

        public override void Configuracion()
        {

            ConfigurarBotones(false, true, true);
        }
        #endregion
        #region Eliminar
        /// <param name="ParametrosReservados">CODFUNCION</param>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // The lookup is outside the try, so a missing CODFUNCION key is not caught here. The
            // code is passed on as a string without parsing.
            string CodFuncion = ParametrosReservados["CODFUNCION"];
            try
            {
                using (FuncionBD oFuncionBD = new FuncionBD(Motor))
                {
                    /// Proceso de borrado de parámetros de Función
                    oFuncionBD.BorrarFuncionParamTotal(CodFuncion);
                    // Runs only after BorrarFuncionParamTotal returned. If that call throws, the
                    // function row is left in place and the error is shown.
                    oFuncionBD.Borrar(CodFuncion);
                }
            }
            catch (ApplicationException Ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "CL", "FuncionFltUC");
            }
            catch (Exception Ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "CL", "FuncionFltUC");
            }
        }
        #endregion
        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }
        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }
    }
}
#endregion
