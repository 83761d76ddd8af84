/*
 * Starts a payroll-budget process: it takes a budget code from the request, lets the user pick a
 * payroll process, and on Generate launches the processing on a separate thread. The Motor built
 * at Init from the session certificate is shared by every handler. The two TextChanged handlers
 * turn codes into names in txtPresupuesto and txtNomina and write any error into lblMensajes.
 * btnGenerar_Click then runs only when that label is empty and the payroll name is filled, so the
 * handlers' results gate generation. sHGA, read from the request on first load, switches the
 * button and navigation layout in Configuracion.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using EvbeLio.CL.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;

namespace EvbeLio.CL.Web
{
    public class PresupuestoNominaUC : IUserControl
    {
        protected Label lblMensajes;
        protected TextBox txtPresupuesto;
        protected Button btnCodPresupuesto;
        protected Button btnGenerar;
        protected TextBox txtCodNomina;
        protected Button btnCodNomina;
        protected TextBox txtNomina;
        protected TextBox txtCodPresupuesto;

        string sHGA = "";

        #region Eventos

        private void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                // On postbacks the anti-forgery token is checked; a mismatch sets the message and
                // rethrows, so the rest of the load never runs.
                if (IsPostBack)
                {
                    // Esto fallará si el token no coincide con el enviado en la página
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // The search buttons get client-side onclick handlers that fill a code textbox and its
            // name textbox by their client IDs; these handlers are added again on every request.
            btnCodPresupuesto.Attributes.Add("onclick", BuscarCLJs.BuscarPresupuestoIl("", txtCodPresupuesto.ClientID, txtPresupuesto.ClientID));

            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodNomina.Attributes.Add("onclick", BuscarCLJs.BuscarNominaProcesoLiquidacionConPostBackIl("", txtCodNomina.ClientID, txtNomina.ClientID));

            if (!this.Page.IsPostBack)
            {
                //Capturo Parametros
                txtCodPresupuesto.Text = this.Page.Request.Params["CodPresupuesto"];
                // sHGA is only assigned here on the first request; on postbacks it keeps its ""
                // initializer.
                sHGA = this.Page.Request.Params["HGA"];
                // The change handler is called directly so the budget name and any "not found"
                // message appear on first display; for an empty code it sets "El Presupuesto no
                // existe", which the check below overwrites.
                txtCodPresupuesto_TextChanged(txtCodPresupuesto.Text, EventArgs.Empty);

                if (txtCodPresupuesto.Text == "")
                {
                    lblMensajes.Text = "Error. No carga Presupuesto";
                    btnGenerar.Enabled = false;
                }
            }
        }


        protected override void OnInit(EventArgs e)
        {
            // Handlers, including the Init handler that creates Motor, are attached before
            // base.OnInit raises the Init event, so Motor exists by the time Load runs.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            // 
            // PresupuestoNominaUC
            // 
            this.txtCodPresupuesto.TextChanged += new System.EventHandler(this.txtCodPresupuesto_TextChanged);
            this.txtCodNomina.TextChanged += new System.EventHandler(this.txtCodNomina_TextChanged);
            this.btnGenerar.Click += new System.EventHandler(this.btnGenerar_Click);

            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.PresupuestoNominaUC_Init);
        }

        /// <summary>
        /// Data-access engine created per request from the session's Certificado and passed to
        /// every BD and process object here.
        /// </summary>
        private EVROLIN.HG.BD.Motor Motor;

        private void PresupuestoNominaUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
        }

        #endregion
        #region Nativos


        //Permiso, CR en modo Insertar, EL labels mensajes vacio
        private void btnGenerar_Click(object sender, EventArgs e)
        {
            try
            {
                // In a postback, change events are raised before the click, so a message left by
                // either TextChanged handler stops generation here.
                if (lblMensajes.Text == "")
                {
                    //Aqui Mira si parametros de pantalla no estan vacios

                    if (txtNomina.Text != "")
                    {
                        // The permission check comes before the process is created; a failure
                        // thrown here lands in the catch below and shows in the label.
                        Motor.Seguridad.Permiso("PresupuestoNomina", "E");
                        long iCodTransaccion;

                        EvbeLio.CL.Proceso.PresupuestoNominaPrc hilo = new EvbeLio.CL.Proceso.PresupuestoNominaPrc (this.Motor);
                        // The budget and movement codes come from the query parameters, not the
                        // textboxes; a missing or non-numeric value makes decimal.Parse throw,
                        // which the general catch turns into the label message.
                        iCodTransaccion = hilo.InicializarConfirmacionNomina(txtCodNomina.Text, decimal.Parse(this.Page.Request.Params["CodPresupuesto"]), decimal.Parse(this.Page.Request.Params["CodMovimientoPresupuesto"].ToString()));

                        // EjecutarProceso runs on its own thread, and the page redirects to the
                        // process-status control without waiting for it.
                        System.Threading.Thread oThread = new System.Threading.Thread(new System.Threading.ThreadStart(hilo.EjecutarProceso));
                        oThread.Start();
                        this.RedireccionDesdeCRUD("Default.aspx?IdMenu=" + this.Page.Request.Params["IdMenu"] + "&IDMM=PR&IdControl=HG/ProcesoEstadoUC",
                        null, "S", "E", null);
                    }
                    else
                    {
                        this.RedireccionDesdeCRUD(null, null, "S", null, null);
                        // The thrown message is caught by the ApplicationException handler below
                        // and passed to EventoCatch for the label text.
                        throw (new ApplicationException("Proceso de Nomina no existe o no esta en proceso"));
                    }
                }

            }
            catch (ApplicationException error)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, (Exception)error, "CL", "PresupuestoNominaUC");
            }
            catch (Exception error)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, (Exception)error, "CL", "PresupuestoNominaUC");
            }
        }


        private void txtCodPresupuesto_TextChanged(object sender, System.EventArgs e)
        {
            string sPresupuesto = "";
            try
            {
                using (PresupuestoDetBD oPresupuestoDetBD = new PresupuestoDetBD(Motor))
                {
                    // A non-numeric code such as "12a" skips the lookup, leaving sPresupuesto
                    // empty and producing "El Presupuesto no existe".
                    if (txtCodPresupuesto.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(txtCodPresupuesto.Text))
                        sPresupuesto = oPresupuestoDetBD.ValidaPresupuesto(decimal.Parse(txtCodPresupuesto.Text));
                }
                lblMensajes.Text = "";
                txtPresupuesto.Text = "";
                string sMensaje = "";
                if (sPresupuesto == "") sMensaje = "El Presupuesto no existe";
                else txtPresupuesto.Text = sPresupuesto;

                lblMensajes.Text = sMensaje;
            }
            catch (ApplicationException error)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, (Exception)error, "CL", "PresupuestoNominaUC");
            }
            catch (Exception error)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, (Exception)error, "CL", "PresupuestoNominaUC");
            }
        }


        private void txtCodNomina_TextChanged(object sender, System.EventArgs e)
        {
            string sMensaje = "";
            string sNomina = "";
            
            // Exceptions from this lookup are not caught inside this handler.
            using (ClasesGeneralesBD oClasesGeneralesBD = new ClasesGeneralesBD(Motor))
            {
                if (txtCodNomina.Text != "")
                    sNomina = oClasesGeneralesBD.ValidaCodNomina(txtCodNomina.Text); 
            }
            lblMensajes.Text = "";
            txtNomina.Text = "";

            // An empty payroll code clears the name and the message without reporting an error;
            // only a non-empty code that resolves to "" reports one.
            if (txtCodNomina.Text != "")
            {
                if (sNomina == "")
                    sMensaje = "Proceso de Nomina no existe o no esta en proceso";
                else
                    txtNomina.Text = sNomina;
            }

            lblMensajes.Text = sMensaje;
        }



        //AUTOM*************Configuración del control 
        public override void Configuracion()
        {
            // With sHGA "C" the first and third button flags become false and the first navigation
            // flag becomes true; any other value gives the reverse.
            ConfigurarBotones((this.sHGA.Equals("C")) ? false : true, true, (this.sHGA.Equals("C")) ? false : true, true);
            ConfigurarNavegacion((this.sHGA.Equals("C")) ? true : false, true, null, true, null);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados) { throw new NotSupportedException("Eliminar no está disponible en este control."); }

        #endregion
    }
}
