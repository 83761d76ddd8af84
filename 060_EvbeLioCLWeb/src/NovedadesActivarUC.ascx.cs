/*
 * Activates imported occasional novelties after the user ticks a confirmation box. The Init
 * handler creates the Motor from the session certificate, and Page_Load checks the anti-forgery
 * token on postbacks. btnAceptar_Click checks that the occasional-novelty schedule is open before
 * calling NovOcasionalBD.ActivarNovedadesImportadas.
 */
namespace EvbeLio.CL.Web
{
    using EvbeLio.CL.BD;
    using EvbeLio.CL.Proceso;
    using EvbeLio.CL.Web;
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Comun;
    using EVROLIN.HG.Proceso;
    using EVROLIN.HG.Web;
    using System;
    using System.Web;
    using System.Web.Mvc;
    using System.Web.UI.WebControls;


    public class NovedadesActivarUC : IUserControl
    {
        protected Label lblMensajes;
        protected Button btnAceptar;
        protected CheckBox chkVerificar;
        private Motor Motor;

        #region Protected

        private void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                // The token is checked only on postbacks. On failure the message is set and the
                // exception is rethrown, so no handler runs.
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }
        }
       
        #region CódigoGenerado

        #region Web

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
            this.btnAceptar.Click += new EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.NovedadesActivarUC_Init);
        }
        #endregion
 
 
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {

            
            lblMensajes.Text = "";

            // The check box is the only guard before the process. An unchecked box sets the
            // message, which skips the work below.
            if (!chkVerificar.Checked) lblMensajes.Text = "Primero debe verificar el proceso";

            if (lblMensajes.Text == "")
            {
				try
				{
					using (NovOcasionalBD oNovOcasionalBD = new NovOcasionalBD(Motor))
					{
                        using (UtilHGBD oUtilHGBD = new UtilHGBD(Motor))
                        {
                            // When the schedule for enumNovedadTipo.Ocasionales is not open, its
                            // message becomes an ApplicationException shown through the catch
                            // below, and nothing is activated.
                            EstadoCronograma Estado = oUtilHGBD.CronogramaNovedad(enumNovedadTipo.Ocasionales);
                            if (!Estado.ObtenerEstado() ) throw new ApplicationException(Estado.ObtenerMensaje().ToString());
                            oNovOcasionalBD.ActivarNovedadesImportadas();

                            lblMensajes.Text = string.Empty;
                            // On success the label is cleared and the result is shown through
                            // MostrarMensajes as information.
                            MostrarMensajes ("El proceso fue ejecutado con exito.", ExcepcionTipo.Information);
                        }
					}
				}
				catch (ApplicationException eUs)	
				{
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, eUs, "CL", "NovedadesActivarUC");
				}
				catch (Exception eEx)
				{
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, eEx, "CL", "NovedadesActivarUC");
				}
			}
		}
        private void NovedadesActivarUC_Init(object sender, System.EventArgs e)
        {
            // Every database object in the click handler uses this Motor, so the Init handler must
            // run first.
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }
        #endregion	
        #endregion
		#region Miembros de IUserControl

        public override void Configuracion()
        {
            NoImplementaNavegacion();
        }

		#endregion
    }

}
