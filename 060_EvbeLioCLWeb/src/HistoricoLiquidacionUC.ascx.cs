/*
 * Records one manual historical payroll-liquidation entry for an employee, and deletes one
 * identified by query-string keys. Postbacks from the employee, third-party, concept and process
 * code boxes look up names in the database and refill dependent lists: employment links for the
 * employee and process details for the process. The concept-class dropdown re-derives the concept
 * type and whether a third party is required. The accept button runs ValidarDatos, resolves the
 * process type from the chosen detail and inserts through HistoricoLiquidacionPrc. Every database
 * object shares the Motor built at Init, so Init must run before any handler.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;

namespace EvbeLio.CL.Web
{
    /// <summary>
    /// Overrides Configuracion and Eliminar from its base class and uses the base's
    /// RedireccionDesdeCRUD and ConfigurarBotones helpers.
    /// </summary>
    public class HistoricoLiquidacionUC : IUserControl
    {
        #region CONTROLES
        protected TextBox txtCodEmpleado;
        protected TextBox txtEmpleado;
        protected DropDownList ddlVinculacion;
        protected DropDownList ddlTipoConcepto;
        protected DropDownList ddlClaseConcepto;
        protected Button btnAceptar;
        protected TextBox txtValor;
        protected Button btnCodTercero;
        protected TextBox txtCodTercero;
        protected TextBox txtTercero;
        protected Label lblMensajes;
        protected TextBox txtFecha;
        protected DropDownList ddlProcesoLiquidacionDet;
        protected Button btnCodEmpleado;
        protected TextBox txtConcepto;
        protected Button btnCodConcepto;
        protected TextBox txtCodConcepto;
        protected CheckBox chkSinHistorico;
        protected Label lblTercero;
        protected Button btnProceso;
        protected TextBox txtCodProceso;
        protected TextBox txtProceso;
        protected HiddenField hdCodNomina;
        protected HiddenField hdCodProceso;
        protected HiddenField hdNumVinculacion;
        protected HiddenField hdCodConcepto;
        #endregion
        #region PROPIEDADES DE LA CLASE
        /// <summary>
        /// Reassigned and disposed on each call to CargarProcesoLiquidacionDet, so between calls it
        /// refers to an already disposed list.
        /// </summary>
        private ProcesoLiquidacionDetLsSel lsProcesoLiquidacionDet;
        /// <summary>
        /// Built once per request in HistoricoLiquidacionUC_Init and passed to every BD and Prc
        /// object and to UtilHGPrc.EventoCatch.
        /// </summary>
        private Motor Motor;
        #endregion
        #region EVENTOS DE LA CLASE

        private void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                // The anti-forgery check runs on every postback. A first GET has nothing to
                // validate.
                if (IsPostBack) System.Web.Helpers.AntiForgery.Validate();
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            // The search script is registered on every load, and the buttons' onclick handlers are
            // rewired to the client-side search helpers each time; the employee button passes the
            // code box's client id for both target arguments, while the others pass the code box
            // and the name box.
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtCodEmpleado.ClientID));
            btnCodTercero.Attributes.Add("onclick", BuscarCLJs.BuscarTercerosIl("", txtCodTercero.ClientID, txtTercero.ClientID));
            btnCodConcepto.Attributes.Add("onclick", BuscarCLJs.BuscarConceptoNovedadActivaConPostBackIl("", txtCodConcepto.ClientID, txtConcepto.ClientID));
            btnProceso.Attributes.Add("onclick", BuscarCLJs.BuscarProcesoLiquidacionConPostBackIl("", txtCodProceso.ClientID, txtProceso.ClientID, "H", true));


            // Copied from the request on every load, postbacks included, so Eliminar always works
            // with the keys of the current URL.
            hdCodNomina.Value = this.Page.Request.Params["CodNomina"];
            hdCodProceso.Value = this.Page.Request.Params["CodProceso"];
            hdNumVinculacion.Value = this.Page.Request.Params["NumVinculacion"];
            hdCodConcepto.Value = this.Page.Request.Params["CodConcepto"];
        }
        protected override void OnInit(System.EventArgs e)
        {
            // InitializeComponent must run before base.OnInit, because the base raises Init and
            // HistoricoLiquidacionUC_Init has to be attached by then or Motor would stay null.
            InitializeComponent();
            base.OnInit(e);
        }
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.ddlVinculacion.SelectedIndexChanged += new System.EventHandler(this.ddlVinculacion_SelectedIndexChanged);
            this.txtCodConcepto.TextChanged += new System.EventHandler(this.txtCodConcepto_TextChanged);
            this.ddlTipoConcepto.SelectedIndexChanged += new System.EventHandler(this.ddlTipoConcepto_SelectedIndexChanged);
            this.txtCodTercero.TextChanged += new System.EventHandler(this.txtCodTercero_TextChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.ddlClaseConcepto.SelectedIndexChanged += new System.EventHandler(this.ddlClaseConcepto_SelectedIndexChanged);
            txtCodProceso.TextChanged += new EventHandler(txtCodProceso_TextChanged);
            this.Init += HistoricoLiquidacionUC_Init;
        }

        private void HistoricoLiquidacionUC_Init(object sender, EventArgs e)
        {
            // The cast yields null when the session holds no certificate, and that null is passed
            // on to Motor.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }
        #endregion
        #region METODOS DE LA CLASE
        /// <summary>
        /// Binds the process-detail dropdown for the given code; DataBind copies the items before
        /// the using block disposes the list object.
        /// </summary>
        private void CargarProcesoLiquidacionDet(string CodNomina)
        {
            using (lsProcesoLiquidacionDet = new ProcesoLiquidacionDetLsSel(Motor, false))
            {
                lsProcesoLiquidacionDet.CodNomina = CodNomina;
                lsProcesoLiquidacionDet.CargarDatos();
                ddlProcesoLiquidacionDet.DataSource = lsProcesoLiquidacionDet.DataSource;
                ddlProcesoLiquidacionDet.DataTextField = lsProcesoLiquidacionDet.DataTextField;
                ddlProcesoLiquidacionDet.DataValueField = lsProcesoLiquidacionDet.DataValueField;
                ddlProcesoLiquidacionDet.DataBind();
            }

        }
        /// <summary>
        /// Throws an ApplicationException at the first failing rule, so order matters: emptiness
        /// and EsNumero checks come before decimal.Parse and DateTime.Parse are relied on. For
        /// example, a value of "0" passes EsNumero, parses to 0 and is rejected by the
        /// greater-than-zero rule. When every rule passes, the message label is cleared.
        /// </summary>
        private void ValidarDatos()
        {
            if (string.IsNullOrEmpty(txtCodProceso.Text)) { throw new ApplicationException("No se ha seleccionado nigun proceso de historicos de liquidacion"); }
            if (ddlProcesoLiquidacionDet.Items.Count == 0) { throw new ApplicationException("El proceso de liquidacion no tiene asignado nigun detalle  para historicos de liquidacion"); }
            if (ddlVinculacion.Items.Count == 0) { throw new ApplicationException("no existe niguna Vinculacion"); }
            if (txtConcepto.Text == "") { throw new ApplicationException("Debe ingresar algun codigo de concepto"); }
            if (ddlTipoConcepto.SelectedItem.Value == "(todo)") { throw new ApplicationException("Debe selecionar un tipo de concepto"); }
            if (ddlClaseConcepto.SelectedItem.Value == "(todo)") { throw new ApplicationException("Debe selecionar una Clase de  concepto"); }
            // RequiereTercero also enables or disables the third-party controls, so validating
            // refreshes that part of the form as a side effect.
            if (RequiereTercero() == true && txtCodTercero.Text == "") { throw new ApplicationException("Debe ingresar un codigo de Tercero"); }
            if (txtValor.Text == "") { throw new ApplicationException("Debe ingresar Valor"); }
            if (txtValor.Text != "" && Validar.EsNumero(txtValor.Text) == false) { throw new ApplicationException("El valor debe ser numerico"); }
            if (txtValor.Text != "" && decimal.Parse(txtValor.Text) <= 0) { throw new ApplicationException("El valor debe ser mayor que cero"); }
            if (txtFecha.Text == "") { throw new ApplicationException("Debe ingresar un Valor para Fecha"); }
            if (txtFecha.Text != "" && Validar.EsFecha(txtFecha.Text) == false) { throw new ApplicationException("Fecha Invalida"); }
            // A required third-party code must be numeric, and its name box must have been filled
            // by txtCodTercero_TextChanged; an empty name means that lookup found nothing.
            if (RequiereTercero() == true && txtCodTercero.Text != "")
            {
                if (Validar.EsNumero(txtCodTercero.Text) == true)
                {
                    if (txtTercero.Text == "") { throw new ApplicationException("El Tercero No Existe."); }
                }
                else { throw new ApplicationException("Codigo de Tercero No valido."); }
            }
            // Only the format is checked here; the employee's existence is covered indirectly by
            // the non-empty employment-link list checked earlier.
            if (Validar.EsNumero(txtCodEmpleado.Text) == false) { throw new ApplicationException("El Codigo del empleado No es valido"); }
            lblMensajes.Text = "";
        }
        #endregion

        #region EVENTOS DE CONTROLES
        #region METODOS DE EVENTOS
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            decimal TipoProceso;
            // An absent third party reaches the insert as a database null; it becomes a decimal
            // only when a code was typed.
            object Tercero = DBNull.Value;
            try
            {
                ValidarDatos();
                if (lblMensajes.Text == "")
                {
                    if (txtCodTercero.Text != "") Tercero = decimal.Parse(txtCodTercero.Text);
                    using (HistoricoLiquidacionPrc HistoricoLiquidacionPrc = new HistoricoLiquidacionPrc(Motor))
                    {
                        using (ProcesoLiquidacionDetBD ProcesoLiquidacionDetBD = new ProcesoLiquidacionDetBD(Motor))
                        {
                            // The process type comes from the process code plus the selected
                            // detail value, and is truncated to int before the cast to
                            // enumProcesoL.
                            TipoProceso = ProcesoLiquidacionDetBD.ObtenerCodProceso(txtCodProceso.Text, decimal.Parse(ddlProcesoLiquidacionDet.SelectedItem.Value));
                        }
                        HistoricoLiquidacionPrc.InsertarLiquidacionHitorica(
                                    txtCodProceso.Text,
                                    (enumProcesoL)(int)TipoProceso,
                                    decimal.Parse(txtCodEmpleado.Text),
                                    decimal.Parse(ddlVinculacion.SelectedItem.Value),
                                    decimal.Parse(txtValor.Text),
                                    ddlTipoConcepto.SelectedItem.Value,
                                    ddlClaseConcepto.SelectedItem.Value,
                                    Tercero,
                                    DateTime.Parse(txtFecha.Text),
                                    (string)txtCodConcepto.Text,
                                    chkSinHistorico.Checked);
                        // Reached only after the insert returns without throwing; any exception
                        // skips the redirect and lands in the catch blocks.
                        RedireccionDesdeCRUD(null, null, "S", "I", null);
                    }

                }
            }
            catch (ApplicationException f)
            {
                // Both catch branches do the same thing: EventoCatch receives the exception with
                // module "CL" and this control's name, and returns the text shown in the label.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, f, "CL", "HistoricoLiquidacionUC");
            }
            catch (Exception f)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, f, "CL", "HistoricoLiquidacionUC");
            }

        }
        /// <summary>
        /// Checks the typed employee code and rebinds the employment links. An empty or non-numeric
        /// code, or an employee that ValidaEmpleado does not return, clears the list; a found
        /// employee gets its links bound.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            string Val = "";
            lblMensajes.Text = "";
            txtEmpleado.Text = "";
            string mensaje = "";
            using (ClasesGeneralesBD ClasesGeneralesBD = new ClasesGeneralesBD(Motor))
            {
                if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                {
                    Val = ClasesGeneralesBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
                    if (Val != "")
                    {
                        VinculacionesLsSel2 vinculacion = new VinculacionesLsSel2(Motor, false, long.Parse(txtCodEmpleado.Text));
                        vinculacion.CargarDatos();
                        ddlVinculacion.DataSource = vinculacion.DataSource;
                        ddlVinculacion.DataTextField = vinculacion.DataTextField;
                        ddlVinculacion.DataValueField = vinculacion.DataValueField;
                        ddlVinculacion.DataBind();
                    }
                    else
                    {
                        mensaje = "El Empleado no existe";
                        ddlVinculacion.Items.Clear();
                    }
                }
                else
                {
                    mensaje = "El Código del Empleado no es válido";
                    ddlVinculacion.Items.Clear();
                }
            }

            // This check runs last and overwrites any earlier message whenever the list is empty.
            // For example, "abc" first sets the invalid-code message and clears the list, so the
            // user finally sees the no-link message.
            if (ddlVinculacion.Items.Count == 0)
            {
                mensaje = "No existe vinculacion para este empleado";
            }

            lblMensajes.Text = mensaje;
        }
        /// <summary>
        /// The lookup runs before the name and message are cleared. An empty code ends with no
        /// message and an empty name, a non-numeric code gives the invalid message, and a numeric
        /// code that is not found gives the does-not-exist message.
        /// </summary>
        private void txtCodTercero_TextChanged(object sender, System.EventArgs e)
        {
            string mensaje = "";
            string Val = "";
            
            using (ClasesGeneralesBD ClasesGeneralesBD = new ClasesGeneralesBD(Motor))
            {
                if (txtCodTercero.Text != "" && Validar.EsNumero(txtCodTercero.Text)) Val = ClasesGeneralesBD.ValidaTercero(decimal.Parse(txtCodTercero.Text));
            }
            lblMensajes.Text = "";
            txtTercero.Text = "";
            if (txtCodTercero.Text != "" && Validar.EsNumero(txtCodTercero.Text) == false) mensaje = "El Código del Tercero no es válido";
            if (mensaje == "" && txtCodTercero.Text != "")
            {
                if (Val == "") mensaje = "El Tercero no existe"; else txtTercero.Text = Val;
            }

            lblMensajes.Text = mensaje;
        }

        private void txtCodConcepto_TextChanged(object sender, System.EventArgs e)
        {
            string Val = "";
            string Concepto = "";


            string strTexto = txtCodConcepto.Text;
            // The code is written back in upper case, so later calls such as ObtenerTipoConcepto
            // receive the same casing the lookup used.
            txtCodConcepto.Text = strTexto.ToUpper();
            try
            {
                using (ClasesGeneralesBD ClasesGeneralesBD = new ClasesGeneralesBD(Motor))
                {
                    if (txtCodConcepto.Text != "") Val = ClasesGeneralesBD.ValidaConcepto(strTexto.ToUpper());
                }
                lblMensajes.Text = "";
                txtConcepto.Text = "";
                if (txtCodConcepto.Text != "")
                {
                    if (Val == "") throw new ApplicationException("El Concepto no existe");
                    Concepto = Val;
                    txtConcepto.Text = Concepto;
                    // Forcing class VN makes ValidarConcepto copy the concept's own type
                    // unchanged; if the list has no VN item, setting it throws and the generic
                    // catch reports it.
                    ddlClaseConcepto.SelectedValue = enumClaseConceptoL.VN.ToString();
                    ValidarConcepto();
                }
            }
            catch (ApplicationException f)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, f, "CL", "HistoricoLiquidacionUC");
            }
            catch (Exception f)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, f, "CL", "HistoricoLiquidacionUC");
            }
        }
        private void AplicarValidacionTipoConcepto()
        {
            decimal codTipoProceso;
            string Tipo;

            using (ProcesoLiquidacionDetBD ProcesoLiquidacionDetBD = new ProcesoLiquidacionDetBD(Motor))
            {
                codTipoProceso = ProcesoLiquidacionDetBD.ObtenerCodProceso(txtCodProceso.Text, decimal.Parse(ddlProcesoLiquidacionDet.SelectedItem.Value));
            }

            using (HistoricoLiquidacionBD HistoricoLiquidacionBD = new HistoricoLiquidacionBD(Motor))
            {
                Tipo = HistoricoLiquidacionBD.ObtenerTipoConcepto(txtCodConcepto.Text);
            }
            if (codTipoProceso == 18)
            {
                if (Tipo == enumTipoConceptoL.I.ToString() || Tipo == enumTipoConceptoL.D.ToString())
                {
                    switch (Tipo)
                    {
                        case "I":
                            ddlTipoConcepto.SelectedIndex = ddlTipoConcepto.Items.IndexOf(ddlTipoConcepto.Items.FindByValue(enumTipoConceptoL.D.ToString()));
                            ddlClaseConcepto.SelectedIndex = ddlClaseConcepto.Items.IndexOf(ddlClaseConcepto.Items.FindByValue(enumClaseConceptoL.RI.ToString()));
                            break;
                        case "D":
                            ddlTipoConcepto.SelectedIndex = ddlTipoConcepto.Items.IndexOf(ddlTipoConcepto.Items.FindByValue(enumTipoConceptoL.I.ToString()));
                            ddlClaseConcepto.SelectedIndex = ddlClaseConcepto.Items.IndexOf(ddlClaseConcepto.Items.FindByValue(enumClaseConceptoL.RJ.ToString()));
                            break;
                    }
                }
            }
            // Called only to refresh the third-party controls for the new type; the result is
            // discarded.
            RequiereTercero();

        }
        private void ddlVinculacion_SelectedIndexChanged(object sender, System.EventArgs e)
        {

        }
        /// <summary>
        /// Returns true when the selected concept type is D or A. Along the way it enables the
        /// third-party box, button and name, and switches the label between the required and
        /// optional CSS classes, so callers use it both as a test and as a UI refresh.
        /// </summary>
        private bool RequiereTercero()
        {
            bool Rta;
            Rta = ddlTipoConcepto.SelectedItem.Value == enumTipoConceptoL.D.ToString() || ddlTipoConcepto.SelectedItem.Value == enumTipoConceptoL.A.ToString();
            txtCodTercero.Enabled = Rta;
            btnCodTercero.Enabled = Rta;
            txtTercero.Enabled = Rta;
            if (Rta) lblTercero.CssClass = "FormaEtiqueta"; else lblTercero.CssClass = "FormaEtiquetaOpcional";
            return Rta;
        }
        private void btnFecha_Click(object sender, System.EventArgs e)
        {

        }
        private void ddlTipoConcepto_SelectedIndexChanged(object sender, System.EventArgs e)
        {

        }
        private void ValidarConcepto()
        {
            if (!string.IsNullOrEmpty(txtCodConcepto.Text))
            {
                string conceptoTipo = string.Empty;

                using (HistoricoLiquidacionPrc hlprc = new HistoricoLiquidacionPrc(Motor))
                {
                    conceptoTipo = hlprc.ObtenerTipoConcepto(txtCodConcepto.Text);
                }
                switch (ddlClaseConcepto.SelectedValue)
                {
                    case "VN":
                    case "RJ":
                        ddlTipoConcepto.SelectedValue = conceptoTipo;
                        break;
                    case "RI":
                        ddlTipoConcepto.SelectedValue = conceptoTipo.Equals("I") ? "D" : conceptoTipo.Equals("D") ? "I" : conceptoTipo;
                        break;
                }
                RequiereTercero();
            }


        }
        #endregion
        /// <summary>
        /// A class change can flip the concept type, and with it whether a third party is required,
        /// so the mapping is run again.
        /// </summary>
        private void ddlClaseConcepto_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                ValidarConcepto();
            }
            catch (ApplicationException f)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, f, "CL", "HistoricoLiquidacionUC");
            }
            catch (Exception f)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, f, "CL", "HistoricoLiquidacionUC");
            }
        }
        private void txtCodProceso_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // The name and the detail list are cleared first, so a stale detail can never pair
                // with a new code; an empty code leaves both empty.
                txtProceso.Text = string.Empty;
                ddlProcesoLiquidacionDet.Items.Clear();
                if (!string.IsNullOrEmpty(txtCodProceso.Text))
                {
                    using (HistoricoLiquidacionPrc HistoricoLiquidacionPrc = new HistoricoLiquidacionPrc(Motor))
                    {
                        txtProceso.Text = HistoricoLiquidacionPrc.ObtenerNomina(txtCodProceso.Text);
                    }
                    // An unknown process leaves the detail list empty, which ValidarDatos later
                    // rejects.
                    if (string.IsNullOrEmpty(txtProceso.Text)) { throw new ApplicationException("El proceso de nomina no es válido"); }
                    // The process code itself is what is passed in as CodNomina.
                    CargarProcesoLiquidacionDet(txtCodProceso.Text);
                }
            }
            catch (ApplicationException f)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, f, "CL", "HistoricoLiquidacionUC");
            }
            catch (Exception f)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, f, "CL", "HistoricoLiquidacionUC");
            }
        }
        #endregion

        #region IUserControl Members
        public override void Configuracion()
        {
            base.ConfigurarBotones(false, false, true, true);
        }
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            decimal CodProceso, NumVinculacion;
            string CodNomina = hdCodNomina.Value;
            // These parses run before the try block, so an empty or non-numeric key raises out of
            // Eliminar instead of being shown through EventoCatch.
            CodProceso = decimal.Parse(hdCodProceso.Value);
            NumVinculacion = decimal.Parse(hdNumVinculacion.Value);
            string CodConcepto = hdCodConcepto.Value;

            try
            {
                // The navigation mode is stored in the session before the delete call, so it is
                // already set even if the delete throws.
                Session["Navegar"] = new Navegar(enumModoNavegar.Eliminar);
                using (HistoricoLiquidacionPrc HistoricoLiquidacionPrc = new HistoricoLiquidacionPrc(Motor))
                {
                    HistoricoLiquidacionPrc.EliminarLiquidacionHistorica(CodNomina, NumVinculacion, CodProceso, CodConcepto, "");
                }
                RedireccionDesdeCRUD(null, null, "S", null, null);
            }
            catch (ApplicationException f)
            {
                // Errors here are reported under the name "HistoricoLiquidacionFltUC" rather than
                // this control's own name.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, f, "CL", "HistoricoLiquidacionFltUC");
            }
            catch (Exception f)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, f, "CL", "HistoricoLiquidacionFltUC");
            }
        }
        #endregion
    }
}
