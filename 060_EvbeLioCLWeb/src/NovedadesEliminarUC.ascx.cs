/*
 * Deletes imported novelties of the type chosen in ddlTipoNovedad after the user ticks a
 * confirmation box. Type "P" needs a positive process number and calls
 * ImportarArchivosPrc.EliminarNovPeriodica; any other type calls EliminarNovOcasional. The Init
 * handler creates the Motor, and Page_Load checks the anti-forgery token on postbacks. A
 * successful delete shows the returned message and redirects.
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

    public class NovedadesEliminarUC : IUserControl
    {
        protected CheckBox chkVerificar;
        protected Button btnAceptar;
        protected Label lblMensajes;
        protected DropDownList ddlTipoNovedad;
        protected Label lblProceso;
        protected TextBox txtProceso;
        private Motor Motor;

        #region Protected

        private void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                // The token is checked only on postbacks. On failure the message is set and the
                // exception is rethrown, so no delete can run.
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
            this.ddlTipoNovedad.SelectedIndexChanged +=new  EventHandler(ddlTipoNovedad_SelectedIndexChanged);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.NovedadesEliminarUC_Init);
        }
        #endregion
        private void ddlTipoNovedad_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Shows the process number field only for type "P", the only type whose delete uses
            // it.
            if (ddlTipoNovedad.SelectedValue.ToString() == "P")
            {
                lblProceso.Visible = true;
                txtProceso.Visible = true;
            }
            else
            {
                lblProceso.Visible = false;
                txtProceso.Visible = false; ;
            }
        }

        private void NovedadesEliminarUC_Init(object sender, System.EventArgs e)
        {
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);

        }

 
        #endregion
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            lblMensajes.Text = "";

            // The checks run in order, and a later one can overwrite an earlier message, but any
            // non-empty message stops the delete. For type "P", a process of "0" passes the number
            // check and then fails the positive test.
            if (!chkVerificar.Checked) lblMensajes.Text = "Primero debe verificar el proceso";
            
            if (ddlTipoNovedad.SelectedValue.ToString() == "P")	
            {
                if (txtProceso.Text == "" || !Validar.EsNumero(txtProceso.Text)) lblMensajes.Text = "Se requiere un numero de Proceso";
                else if (decimal.Parse(txtProceso.Text) <= 0 ) lblMensajes.Text = "El numero de Proceso no es valido";
            }
            if (lblMensajes.Text == "")
            {
				try
				{
                    string RetornarMensaje;
                   
                    // The message returned by the delete is shown before the redirect below runs.
                    ImportarArchivosPrc import = new ImportarArchivosPrc(Motor);
                    if (ddlTipoNovedad.SelectedValue == "P") RetornarMensaje =import.EliminarNovPeriodica(decimal.Parse(txtProceso.Text)); 
                    else RetornarMensaje = import.EliminarNovOcasional(); 
                    lblMensajes.Text = RetornarMensaje;
				}
				catch (ApplicationException eUs)	
				{
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, eUs, "CL", "NovedadesEliminarUC");
                    return;
				}
				catch (Exception eEx)
				{
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, eEx, "CL", "NovedadesEliminarUC");
                    return;
				}
                // The redirect runs only after a successful delete; a caught error returns first
                // so its message stays shown.
                RedireccionDesdeCRUD(null, null, "S", "D");
			}
		}
		#endregion	
		#region Miembros de IUserControl

        public override void Configuracion()
        {
            NoImplementaNavegacion();
            // Navigation is first switched off and then configured again with these flags.
            ConfigurarNavegacion(true, false, null, true, null);
        }

		#endregion
      
    }

}
