/*
 * Search screen for frequencies. The user types an optional code, name and date range,
 * btnBuscar_Click checks them, and CargarDataGrid asks FrecuenciaBD.CargarFiltro for a command
 * that FiltroEstandarUC1 runs and shows. The Init handler builds Motor from the session
 * Certificado before Load and any click handler run, and every database call here goes through
 * that Motor. Row deletion arrives through Eliminar with the key in ParametrosReservados. Exportar
 * hands off to the grid control, and lkbNuevo_Click sends the user to the FrecuenciaUC editor in
 * insert mode.
 */
#region Using
using System;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EvbeLio.CL.BD;
using System.Data;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using System.Collections.Generic;

#endregion
#region FrecuenciaFltUC
namespace EvbeLio.CL.Web
{
    public class FrecuenciaFltUC : EVROLIN.HG.Web.IUserControlFiltro
    {
        #region Controles
        protected TextBox txtFrecuencia;
        protected TextBox txtFechaIni;
        protected TextBox txtFechaFin;
        protected Button btnBuscar;
        protected LinkButton lkbNuevo;
        protected Label lblMensajes;
        protected TextBox txtCodFrecuencia;
        /// <summary>
        /// Built once per request in FrecuenciaFltUC_Init and null until then, so nothing may touch
        /// the database before Init.
        /// </summary>
        private Motor Motor;
        protected FiltroEstandarUC FiltroEstandarUC1;
        #endregion
        #region Page_Load
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Registered on every load, postbacks included, so the client scripts are on each
            // rendered page.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", EVROLIN.HG.Web.Scripts.ConfirmarEliminar());

            // Load runs before the click handlers, so clearing here wipes the previous request's
            // message while still letting a handler of this request set a new one.
            lblMensajes.Text = "";
        }
        #endregion
        #region FrecuenciaFltUC_Init
        private void FrecuenciaFltUC_Init(object sender, System.EventArgs e)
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
			// InitializeComponent must run before base.OnInit so the Init handler is already
			// attached when the Init event is raised.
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
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.FrecuenciaFltUC_Init);

        }
        #endregion
        #region lkbNuevo_Click
        private void lkbNuevo_Click(object sender, System.EventArgs e)
		{
            // The Navegar entry in session carries the same URL as the redirect; Response.Redirect
            // ends the response, so nothing after it runs.
            Session["Navegar"] = new Navegar(enumModoNavegar.ControlCRUD, "Default.aspx?IdMenu=CLPMFP" + "&IdControl=CL/FrecuenciaUC" + "&Modo=I");
            Response.Redirect("Default.aspx?IdMenu=CLPMFP" + "&IdControl=CL/FrecuenciaUC" + "&Modo=I");
		}
		#endregion
        #region CargarDataGrid
        public void CargarDataGrid()
        {
            using (FrecuenciaBD oFrecuenciaBD = new FrecuenciaBD(Motor))
            {
                // All four filter values go through as raw text, and empty boxes are passed as
                // empty strings.
                IDbCommand Comando = oFrecuenciaBD.CargarFiltro(txtCodFrecuencia.Text, txtFrecuencia.Text, txtFechaIni.Text, txtFechaFin.Text);
                FiltroEstandarUC1.CargarDatosCommand(Comando);
            }
        }
		#endregion
		#region btnBuscar_Click
		private void btnBuscar_Click(object sender, System.EventArgs e)
		{
            string sMensaje = "";
            // Each check fires only when its box is non-empty, so blank filters are allowed. The
            // else-if chain reports just the first failure: a bad code together with a bad start
            // date shows only the code message.
            if (txtCodFrecuencia.Text != "" && !Validar.EsNumero(txtCodFrecuencia.Text))
                sMensaje = "El Código no es válido";
            else if (txtFechaIni.Text != "" && !Validar.EsFecha(txtFechaIni.Text))
                sMensaje = "La Fecha Inicial no es válida";
            else if (txtFechaFin.Text != "" && !Validar.EsFecha(txtFechaFin.Text))
                sMensaje = "La Fecha Final no es válida";

            if (sMensaje == "")
            {
                try
                {
                    using (FrecuenciaBD oFrecuenciaBD = new FrecuenciaBD(Motor))
                    {
                        oFrecuenciaBD.Seleccionar(decimal.Zero);
                        CargarDataGrid();
                    }
                }
                catch (ApplicationException Ex)
                {
                    // Both catch blocks turn the exception into text through
                    // UtilHGPrc.EventoCatch, with module CL and this control's name, so no error
                    // escapes the click.
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "CL", "FrecuenciaFltUC");
                }
                catch (Exception Ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "CL", "FrecuenciaFltUC");
                }
            }
            else
                lblMensajes.Text = sMensaje;
		}
        #endregion

        #region Configuracion
        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);
        }
        #endregion
        #region Eliminar
        /// <param name="ParametrosReservados">CODFRECUENCIA</param>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // The key lookup sits outside the try, so a missing CODFRECUENCIA entry is not caught
            // here. A non-numeric value fails in decimal.Parse inside the try and is shown as a
            // message.
            string CodFrecuencia = ParametrosReservados["CODFRECUENCIA"];
            try
            {
                using (FrecuenciaBD oFrecuenciaBD = new FrecuenciaBD(Motor))
                {
                    oFrecuenciaBD.Borrar(decimal.Parse(CodFrecuencia));
                }
            }
            catch (ApplicationException Ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "CL", "FrecuenciaFltUC");
            }
            catch (Exception Ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "CL", "FrecuenciaFltUC");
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
