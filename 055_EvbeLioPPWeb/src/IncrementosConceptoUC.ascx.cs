/*
 * An ASP.NET user control that starts an increment process by concept for a scheme group from a
 * given date. Load checks the anti-forgery token on postbacks, clears the message, wires a concept
 * search and binds the scheme groups on the first request. Editing the concept code runs
 * ValidaConcepto, which fills the description only for a code that passes
 * ClasesGeneralesBD.ValidaConcepto. The accept button requires both code and description plus a
 * valid date. IncrementosConceptoPrc.IniciarValores then returns a process code, Aplicar runs on a
 * separate thread, and the user is redirected to the process-status page.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;

namespace EvbeLio.PP.Web
{
    public class IncrementosConceptoUC : EVROLIN.HG.Web.IUserControl
    {
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        private string sModo;
        protected System.Web.UI.WebControls.TextBox txtCodConcepto;
        protected System.Web.UI.WebControls.Button btnCodConcepto;
        protected System.Web.UI.WebControls.TextBox txtConcepto;
        protected System.Web.UI.WebControls.TextBox txtFecha;
        protected System.Web.UI.WebControls.DropDownList ddlCodEsquemaGrupo;
        /// <summary>
        /// Created in IncrementosConceptoUC_Init from the session certificate.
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
                // Rethrown after the message is set, so the request does not continue.
                throw;
            }
            //ANTI-CSRF

            lblMensajes.Text = "";
            // Copied from the base class on every load.
            sModo = base.Modo;
            Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
            // The search is limited to rows matching EsNovedad='S' and Activo='S', and fills both
            // the code and description boxes.
            btnCodConcepto.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarPPJs.BuscarConceptoConPostBackIl(" EsNovedad='S' and Activo='S' ", txtCodConcepto.ClientID, txtConcepto.ClientID));

            if (!Page.IsPostBack)
            {
                EsquemaGrupoLsSel CuentaLs = new EsquemaGrupoLsSel(Motor);
                CuentaLs.CargarDatos();
                this.ddlCodEsquemaGrupo.DataSource = CuentaLs.DataSource;
                this.ddlCodEsquemaGrupo.DataTextField = CuentaLs.DataTextField;
                this.ddlCodEsquemaGrupo.DataValueField = CuentaLs.DataValueField;
                this.ddlCodEsquemaGrupo.DataBind();
            }
        }
        #endregion


        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodConcepto.TextChanged += new System.EventHandler(this.txtCodConcepto_TextChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.IncrementosConceptoUC_Init);
        }

        #endregion

        private void IncrementosConceptoUC_Init(object sender, System.EventArgs e)
        {
            // Runs during Init, before Load and the change and click handlers that use Motor.
            Motor = new Motor((EVROLIN.HG.BD.Certificado)this.Page.Session["Certificado"]);
        }
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            try
            {
                long CodProceso;

                IncrementosConceptoPrc IncEs = new IncrementosConceptoPrc(Motor);

                // The description is filled only by a successful ValidaConcepto, so a typed but
                // unverified code is rejected here.
                if (txtCodConcepto.Text == "" || txtConcepto.Text == "")
                    throw new ApplicationException("El Código del Concepto no es válido");
                if (!Validar.EsFecha(txtFecha.Text))
                    throw new ApplicationException("La Fecha  no es válida");

                // The date is parsed only after Validar.EsFecha accepts it. The scheme group value
                // is parsed as a decimal. The concept code has already been uppercased by
                // ValidaConcepto.
                CodProceso=IncEs.IniciarValores(Fecha.ParseFecha(txtFecha.Text), decimal.Parse(ddlCodEsquemaGrupo.SelectedItem.Value), txtCodConcepto.Text);

                //Ejecuta Aplicar
                System.Threading.Thread t1 = new System.Threading.Thread(IncEs.Aplicar);
                // Aplicar runs on its own thread so the redirect below can happen immediately. Its
                // exceptions are not caught by this try block.
                t1.Start();
                //Redireccion al proceso(ProcesoEstadoUC)
                RedireccionDesdeCRUD("Default.aspx?IdMenu=PR&IDMM=PR&IdControl=HG/ProcesoEstadoUC&CodProceso=" + CodProceso.ToString(), null, "S", "E", null);
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "IncrementosConceptoUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "IncrementosConceptoUC");
            }
        }
        private void txtCodConcepto_TextChanged(object sender, System.EventArgs e)
        {
            ValidaConcepto();
        }
        /// <summary>
        /// Clears the description first, so every failure leaves it empty and btnAceptar_Click will
        /// reject the concept.
        /// </summary>
        private void ValidaConcepto()
        {
            string sConcepto = "";
            txtConcepto.Text = "";
            try
            {
                using (ClasesGeneralesBD ClasBD = new ClasesGeneralesBD(Motor))
                {
                    if (txtCodConcepto.Text != "")
                    {
                        sConcepto = txtCodConcepto.Text;
                        // Writes the uppercased code back to the box, and the lookup also uses the
                        // uppercased code.
                        txtCodConcepto.Text = sConcepto.ToUpper();
                        sConcepto = ClasBD.ValidaConcepto(sConcepto.ToUpper());
                    }

                    // Also reached for an empty code, which reports an invalid code rather than a
                    // missing concept.
                    if (txtCodConcepto.Text == "")
                        throw new ApplicationException("El Código del Concepto no es válido");
                    if (sConcepto == "")
                        throw new ApplicationException("El Concepto no existe o no es un Concepto Activo");

                    txtConcepto.Text = sConcepto;
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "IncrementosConceptoUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "IncrementosConceptoUC");
            }
        }

        public override void Configuracion()
        {
            // This control does not offer navigation.
            this.NoImplementaNavegacion();
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // Deletion does not apply to this control, so it always throws.
            throw new NotSupportedException();
        }
    }
}
