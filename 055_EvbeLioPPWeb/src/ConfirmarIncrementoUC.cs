/*
 * Starts the confirmation of salary increments for a chosen administrative act. OnInit wires the
 * handlers, and the Init handler creates the Motor from the session certificate. Page_Load checks
 * the anti-forgery token on postbacks and fills the act dropdown on first load. Accepting checks a
 * permission and validates the act type, date and number. It then starts the confirmation to
 * obtain a process code, runs the remaining work on a separate thread and redirects to the process
 * status control with that code.
 */
using System;
using System.Web;
using System.Web.Helpers;
using System.Web.Mvc;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;
using System.Threading;

namespace EvbeLio.PP.Web
{
    public class ConfirmarIncrementoUC : EVROLIN.HG.Web.IUserControl
    {
        protected System.Web.UI.WebControls.DropDownList ddlCodActoAdministrativo;
        protected System.Web.UI.WebControls.TextBox txtFechaActoAdministrativo;
        protected System.Web.UI.WebControls.TextBox txtNumeroActoAdministrativo;
        protected System.Web.UI.WebControls.CheckBox chkVerificar;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.CheckBox chkActualizar;
        /// <summary>
        /// Created in ConfirmarIncrementoUC_Init and passed to every list and process object in
        /// this control.
        /// </summary>
        private EVROLIN.HG.BD.Motor Motor;

        #region Métodos Privados

        private void Page_Load(object sender, EventArgs e)
        {
            #region CSRF

            try
            {
                if (IsPostBack)
                {
                    AntiForgery.Validate();
                }
            }
            catch (HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            #endregion CSRF

            if (!this.Page.IsPostBack)
            {
                EsquemaGrupoLsSel Esq = new EsquemaGrupoLsSel(Motor);
                Esq.CargarDatos();

                // Act types are bound only on first load. Their selected value is later parsed as
                // a decimal, so the bound values must be numeric.
                ActoAdministrativoLsSel AA = new ActoAdministrativoLsSel(Motor, false);
                AA.CargarDatos();

                ddlCodActoAdministrativo.DataSource = AA.DataSource;
                ddlCodActoAdministrativo.DataTextField = AA.DataTextField;
                ddlCodActoAdministrativo.DataValueField = AA.DataValueField;
                ddlCodActoAdministrativo.DataBind();
            }
        }

        /// <summary>
        /// The handlers are attached before base.OnInit raises Init. This lets
        /// ConfirmarIncrementoUC_Init run during that same Init, so Motor exists before Page_Load
        /// or a click needs it.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ConfirmarIncrementoUC_Init);
        }

        private void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                bool _ActualizarHistorico = chkActualizar.Checked;
                // The permission check runs before any validation or work is done.
                this.Motor.Seguridad.Permiso("IncrementosSalariales", "E");

                IncrementosCargoPrc InPrc = new IncrementosCargoPrc(this.Motor);
                // EsIncrementoPensionado is true only when configuration entry 6538 reads "S"; the
                // entry defaults to "N".
                InPrc.EsIncrementoPensionado = this.Motor.LeerConfiguracion(6538, "N").Equals("S");

                lblMensajes.Text = "";

                // The checks form a chain: the first failure writes its message and the later
                // checks are skipped, and the work below runs only if lblMensajes is still empty.
                // For example, an unchecked chkVerificar yields "Primero debe verificar el
                // proceso" even when the date is also wrong.
                if (!chkVerificar.Checked) lblMensajes.Text = "Primero debe verificar el proceso";
                else
                if (ddlCodActoAdministrativo.SelectedItem.Value == "") lblMensajes.Text = "Debe seleccionar un tipo de Acto Administrativo";
                else
                if (string.IsNullOrWhiteSpace(txtFechaActoAdministrativo.Text) || !Validar.EsFecha(txtFechaActoAdministrativo.Text)) lblMensajes.Text = "Fecha de Acto Administrativo no es válida";
                else
                if ((txtNumeroActoAdministrativo.Text == "_" || txtNumeroActoAdministrativo.Text == "-") || string.IsNullOrWhiteSpace(txtNumeroActoAdministrativo.Text)) lblMensajes.Text = "Número de Nombramiento NO valido";
                else
                if (txtNumeroActoAdministrativo.Text != "")
                {
                    // The number must also match the configured pattern. Any exception from
                    // PatronValidar is replaced by an ApplicationException with the
                    // allowed-characters message, while a lone "_" or "-" has already been
                    // rejected above.
                    using (UtilHGPrc Ut = new UtilHGPrc(this.Motor))
                    {
                        try
                        {
                            Ut.PatronValidar(UtilHGPrc.CrearCodClavePatron("PP", "VIN", "NUMACTOADMVO", ""), txtNumeroActoAdministrativo.Text);
                        }
                        catch
                        {
                            throw new ApplicationException("Numero de Acto Administrativo NO valido, caracteres permitidos alfanumericos y los siguientes simbolos( -  _ )");
                        }
                    }
                }


                if (lblMensajes.Text == "")
                {
                    // The values are parsed only after the checks above pass, so the date text has
                    // already been accepted by EsFecha.
                    decimal _CodAA = decimal.Parse(ddlCodActoAdministrativo.SelectedItem.Value);
                    DateTime _FechaAA = DateTime.Parse(txtFechaActoAdministrativo.Text);
                    string _NumeroAA = txtNumeroActoAdministrativo.Text;

                    // IniciarConfirmacionIncrementos returns the process code before the remaining
                    // work starts. The same InPrc instance then runs
                    // AplicarConfirmacionIncrementos, so the flag set above carries over.
                    long _CodProceso = InPrc.IniciarConfirmacionIncrementos(_CodAA, _FechaAA, _NumeroAA);

                    // Se ejecuta el incremento en un hilo independiente
                    Thread th = new Thread(InPrc.AplicarConfirmacionIncrementos);
                    // A thread created this way is a foreground thread by default, and this
                    // request does not wait for it to finish.
                    th.Start();

                    // The redirect passes the process code to the status control in the query
                    // string.
                    base.RedireccionDesdeCRUD("Default.aspx?IdMenu=PR&IDMM=PR&IdControl=HG/ProcesoEstadoUC&CodProceso=" + _CodProceso.ToString(), null, "S", "E", null);
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "ConfirmarIncrementoUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "ConfirmarIncrementoUC");
            }
        }

        private void ConfirmarIncrementoUC_Init(object sender, EventArgs e)
        {
            this.Motor = new EVROLIN.HG.BD.Motor(((Certificado)this.Page.Session["Certificado"]));
        }

        #endregion 

        public override void Configuracion()
        {
            this.ConfigurarBotones(false, true, true, true);
            base.NoImplementaNavegacion();
        }
    }
}
