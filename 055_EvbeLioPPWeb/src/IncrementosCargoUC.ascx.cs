/*
 * An ASP.NET user control that starts a salary increment by position for a scheme group or a
 * single employee. Load checks the anti-forgery token on postbacks and wires the employee search
 * script. On the first request it also binds the scheme groups and administrative acts. The accept
 * button checks the permission and lets ValidarControles throw the first failing rule.
 * IncrementosCargoPrc.IniciarValores then returns a process code, Aplicar runs on a separate
 * thread, and the user is redirected to the process-status page with that code.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Threading;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;

namespace EvbeLio.PP.Web
{
    public class IncrementosCargoUC : EVROLIN.HG.Web.IUserControl
    {
        protected System.Web.UI.WebControls.TextBox txtFechaIncremento;
        protected System.Web.UI.WebControls.DropDownList ddlCodEsquemaGrupo;
        protected System.Web.UI.WebControls.DropDownList ddlCodActoAdministrativo;
        protected System.Web.UI.WebControls.TextBox txtFechaActoAdministrativo;
        protected System.Web.UI.WebControls.TextBox txtNumeroActoAdministrativo;
        protected System.Web.UI.WebControls.CheckBox chkVerificar;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.CheckBox chkActualizar;
        protected System.Web.UI.WebControls.CheckBox chkInactivos;
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected System.Web.UI.WebControls.Button btnCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        /// <summary>
        /// Created in IncrementosCargoUC_Init from the session certificate, before Load and the
        /// postback handlers use it.
        /// </summary>
        private Motor Motor;

        #region Eventos
        private void Page_Load(object sender, System.EventArgs e)
        {
            //ANTI-CSRF
            try
            {
                // The token is validated only on postbacks.
                if (base.IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                // The message is set, but the exception is rethrown, so the request stops before
                // any handler runs.
                throw;
            }
            //ANTI-CSRF

            Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
            // Wired on every load, postbacks included. The search fills both txtCodEmpleado and
            // txtEmpleado.
            btnCodEmpleado.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarJs.BuscarEmpleado01Il("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            if (!Page.IsPostBack)
            {
                EsquemaGrupoLsSel CuentaLs = new EsquemaGrupoLsSel(Motor);
                CuentaLs.CargarDatos();
                this.ddlCodEsquemaGrupo.DataSource = CuentaLs.DataSource;
                this.ddlCodEsquemaGrupo.DataTextField = CuentaLs.DataTextField;
                this.ddlCodEsquemaGrupo.DataValueField = CuentaLs.DataValueField;
                this.ddlCodEsquemaGrupo.DataBind();


                // The administrative acts are loaded with false as the second argument, whereas
                // the retroactive control passes true.
                ActoAdministrativoLsSel LsActoAdmi = new ActoAdministrativoLsSel(Motor, false);
                LsActoAdmi.CargarDatos();
                this.ddlCodActoAdministrativo.DataSource = LsActoAdmi.DataSource;
                this.ddlCodActoAdministrativo.DataTextField = LsActoAdmi.DataTextField;
                this.ddlCodActoAdministrativo.DataValueField = LsActoAdmi.DataValueField;
                this.ddlCodActoAdministrativo.DataBind();

            }
        }
        #endregion

        #region Web Form Designer generated code
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // base.OnInit raises Init, so the handlers attached by InitializeComponent, including
            // the one that creates Motor, must already be in place.
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.chkActualizar.CheckedChanged += new System.EventHandler(this.chkActualizar_CheckedChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.IncrementosCargoUC_Init);
        }
        #endregion

        #region Eventos
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                // The permission check on "IncrementosSalariales" with "E" comes before validation
                // and before any process object is created.
                Motor.Seguridad.Permiso("IncrementosSalariales", "E");
                // Throws an ApplicationException on the first failed rule, which skips the process
                // start and lands in the first catch.
                ValidarControles();

                IncrementosCargoPrc IncES = new IncrementosCargoPrc(Motor);
                IncES.esOrigenIncrementoEsquema = true;
                // Returns the process code used in the redirect. The date is passed as raw text,
                // because it may be empty when chkActualizar is checked. The act date is parsed
                // only after ValidarControles has accepted it.
                long CodProceso = IncES.IniciarValores(txtFechaIncremento.Text, ddlCodEsquemaGrupo.SelectedValue, Decimal.Parse(ddlCodActoAdministrativo.SelectedItem.Value), DateTime.Parse(txtFechaActoAdministrativo.Text),
                txtNumeroActoAdministrativo.Text, chkActualizar.Checked, chkInactivos.Checked, txtCodEmpleado.Text);

                //Ejecuta Aplicar
                System.Threading.Thread t1 = new System.Threading.Thread(IncES.Aplicar);
                // Aplicar runs on its own thread, so this request can redirect at once and
                // progress is followed on ProcesoEstadoUC through CodProceso. Exceptions raised
                // inside Aplicar occur on that thread, outside this try block.
                t1.Start();
                //Redireccion al proceso(ProcesoEstadoUC)
                RedireccionDesdeCRUD("Default.aspx?IdMenu=PR&IDMM=PR&IdControl=HG/ProcesoEstadoUC&CodProceso=" + CodProceso.ToString(),null, "S", "E", null);
            }
            catch (ApplicationException ex)
            {
                // Expected validation errors show only their message. Any other exception shows
                // its full ToString text.
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.ToString();
            }
        }

        /// <summary>
        /// Each rule throws an ApplicationException, so only the first failure is reported. An
        /// invalid increment date is allowed only when chkActualizar is checked.
        /// </summary>
        private void ValidarControles()
        {
            if (chkVerificar.Checked == false) { throw new ApplicationException("No se ha chequeado la opción de verificar el proceso"); }
            if (!Validar.EsFecha(txtFechaIncremento.Text) && chkActualizar.Checked == false) { throw new ApplicationException("Fecha de Incremento no es valida"); }
            // Checks txtEmpleado, not txtCodEmpleado. That box is filled only by a successful
            // lookup or by the search popup, so a typed but unverified code does not satisfy this
            // rule.
            if ((ddlCodEsquemaGrupo.SelectedValue == "") && (txtEmpleado.Text == "")) { throw new ApplicationException("Debe seleccionar Grupo esquema ó a un Empleado"); }
            if (ddlCodActoAdministrativo.SelectedItem.Value == "") { throw new ApplicationException("Debe seleccionat un tipo de Acto Administrativo"); }
            if (!Validar.EsFecha(txtFechaActoAdministrativo.Text)) { throw new ApplicationException("Fecha de Acto Administrativo no es valida"); }
            if (txtNumeroActoAdministrativo.Text == "") { throw new ApplicationException("Numero de Acto Administrativo no es valido"); }
        }

        private void IncrementosCargoUC_Init(object sender, System.EventArgs e)
        {
            Motor = new Motor((EVROLIN.HG.BD.Certificado)this.Page.Session["Certificado"]);
        }
        #endregion

        /// <summary>
        /// Checking the box disables and clears the increment date. Unchecking it re-enables the
        /// box but does not restore the previous text.
        /// </summary>
        private void chkActualizar_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkActualizar.Checked)
            {
                txtFechaIncremento.Enabled = false;
                txtFechaIncremento.Text = "";
            }
            else
                txtFechaIncremento.Enabled = true;

        }
        #region Metodos
        /// <summary>
        /// Clears the name first, so any failing lookup leaves it empty and ValidarControles then
        /// requires a scheme group. An empty code clears the name without a message.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            lblMensajes.Text = "";
            txtEmpleado.Text = "";
            string Codigo = "";
            try
            {

                if (txtCodEmpleado.Text != "")
                {
                    using (ClasesGeneralesBD Cls = new ClasesGeneralesBD(Motor))
                    {
                        if (Validar.EsNumero(txtCodEmpleado.Text))
                        {
                            // ValidaEmpleado returns an empty string for an unknown employee,
                            // which is turned into an exception and then a message.
                            Codigo = Cls.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
                            if (Codigo != "")
                                txtEmpleado.Text = Codigo;
                            else throw new ApplicationException("El Empleado no existe");
                        }
                        else
                            throw new ApplicationException("El Código del Empleado no es válido");
                    }
                }
            }
            catch (ApplicationException ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "IncrementosCargoUC");

            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "IncrementosCargoUC");

            }

        }

        /// <summary>
        /// Base-class hooks: button configuration and no navigation.
        /// </summary>
        public override void Configuracion()
        {
            this.ConfigurarBotones(false, true, true, true);
            this.NoImplementaNavegacion();
        }

        /// <summary>
        /// Deletion does not apply to this control, so it always throws.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            throw new NotSupportedException();
        }
        #endregion

    }
}
