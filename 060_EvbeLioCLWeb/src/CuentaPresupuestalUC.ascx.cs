/*
 * Edits one CuentaPresupuestal record: code, description, parent, level, tree format, and the
 * EsGrupo and Activo flags. On a first load in mode U, it reads the record through
 * CuentaPresupuestalPrc and fills the form. When Aceptar is clicked, it validates, turns the check
 * boxes into S or N, and inserts or updates according to Modo. The parent code is checked against
 * existing accounts both when it changes and during validation, and its description box is
 * refilled from that lookup each time. Page_Init builds the Motor from the session certificate,
 * and the hidden code field lets Eliminar work after postbacks.
 */
using System;
using System.Collections.Generic;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using System.Web.Helpers;
using System.Web.Mvc;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace EvbeLio.CL.Web
{
    public abstract class CuentaPresupuestalUC : IUserControl
    {
        protected TextBox txtCodCuentaPresupuestal;
        protected TextBox txtCuentaPresupuestal;
        protected TextBox txtCodCuentaPresupuestalPadre;
        protected Button btnCodPadre;
        protected TextBox txtCuentaPresupuestalPadre;
        protected TextBox txtNivel;
        protected TextBox txtArbolFormato;
        protected CheckBox chkEsActiva;
        protected CheckBox chkEsGrupo;

        protected Button btnAceptar;
        protected Label lblMensajes;
        protected HiddenField hdCodCuentaPresupuestal;

        /// <summary>
        /// Built in Page_Init and shared by every CuentaPresupuestalPrc created in this control and
        /// by the error logger.
        /// </summary>
        private Motor Motor;
        /// <summary>
        /// Read on every request so that Aceptar knows whether to insert or update.
        /// </summary>
        private string sModo;
        /// <summary>
        /// Set only during a first load in mode U.
        /// </summary>
        private string sCodCuentaPresupuestal;

        private void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Si es un PostBack, validar el token anti-falsificación
                if (IsPostBack)
                {
                    // On a failed check, the message is set and the exception is rethrown, so the
                    // remaining load steps do not run.
                    AntiForgery.Validate();
                }
            }
            catch (HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            // Registers the shared search script before wiring the parent lookup button that calls
            // it.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            // The lookup writes the chosen parent code and description into the two parent boxes
            // by their client ids.
            btnCodPadre.Attributes.Add("onclick", BuscarCLJs.BuscarCuentaPresupuestalIl("", txtCodCuentaPresupuestalPadre.ClientID, txtCuentaPresupuestalPadre.ClientID, ""));

            try
            {
                // If Modo is missing, ToString on null throws; the general catch below reports it
                // in lblMensajes.
                sModo = Page.Request["Modo"].ToString();

                if (!Page.IsPostBack)
                {
                    if (sModo == "U")
                    {
                        sCodCuentaPresupuestal = Page.Request["CodCuentaPresupuestal"].ToString();
                        // Copied into the hidden field so that Eliminar can find the record on
                        // later postbacks.
                        hdCodCuentaPresupuestal.Value = Page.Request["CodCuentaPresupuestal"];

                        CargarDatos(sCodCuentaPresupuestal);
                    }
                }
            }
            catch (ApplicationException exAPP)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exAPP, "CL", "CuentaPresupuestalUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CuentaPresupuestalUC");
            }

            lblMensajes.Text = "";
        }

        private void Page_Init(object sender, EventArgs e) { Motor = new Motor((Certificado)Page.Session["Certificado"]); }
        private void CargarDatos(string CodCuentaPresupuestal)
        {
            using (CuentaPresupuestalPrc myCuentaPresupuestalPrc = new CuentaPresupuestalPrc(Motor))
            {
                CuentaPresupuestalDs.CUENTAPRESUPUESTAL_TCLDataTable myDataTable = myCuentaPresupuestalPrc.SeleccionarCuentaPresupuestal(CodCuentaPresupuestal);
                // The first row is taken immediately, so an empty result throws here, before the
                // count check below.
                CuentaPresupuestalDs.CUENTAPRESUPUESTAL_TCLRow myRow = (CuentaPresupuestalDs.CUENTAPRESUPUESTAL_TCLRow)myDataTable.Rows[0];

                // The code identifies the record, so it is locked once an existing record is
                // shown.
                txtCodCuentaPresupuestal.Enabled = false;

                // Boxes are filled only when exactly one row comes back; with several rows, only
                // the locked code box changes.
                if (myDataTable.Rows.Count == 1)
                {
                    myRow = (CuentaPresupuestalDs.CUENTAPRESUPUESTAL_TCLRow)myDataTable.Rows[0];

                    // Each nullable column is copied only after its null test, because reading a
                    // null typed column throws StrongTypingException.
                    if (!myRow.IsCodCuentaPresupuestalNull())
                        txtCodCuentaPresupuestal.Text = myRow.CodCuentaPresupuestal.ToString();

                    if (!myRow.IsCuentaPresupuestalNull())
                        txtCuentaPresupuestal.Text = myRow.CuentaPresupuestal;

                    if (!myRow.IsCodPadreNull())
                        txtCodCuentaPresupuestalPadre.Text = myRow.CodPadre;
                    // The parent description is looked up even when the parent code is empty, and
                    // whatever the lookup returns is shown.
                    txtCuentaPresupuestalPadre.Text = myCuentaPresupuestalPrc.ValidaCuentaPresupuestal(txtCodCuentaPresupuestalPadre.Text);

                    if (!myRow.IsNivelNull())
                        txtNivel.Text = Convert.ToString(myRow.Nivel);

                    if (!myRow.IsCodArbolFormatoNull())
                        txtArbolFormato.Text = Convert.ToString(myRow.CodArbolFormato);

                    // EsGrupo and Activo are read directly; only S or N changes the check box, and
                    // any other value leaves it unchanged.
                    if (myRow.EsGrupo != "")
                    {
                        if (myRow.EsGrupo == "S")
                            chkEsGrupo.Checked = true;
                        else if (myRow.EsGrupo == "N")
                            chkEsGrupo.Checked = false;
                    }

                    if (myRow.Activo != "")
                    {
                        if (myRow.Activo == "S")
                            chkEsActiva.Checked = true;
                        else if (myRow.Activo == "N")
                            chkEsActiva.Checked = false;
                    }
                }
            }
        }

        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            string sEsActiva = "";
            string sEsGrupo = "";

            try
            {
                // Runs before any flag conversion or write; it also refreshes the parent
                // description box.
                ValidarFormulario();

                using (CuentaPresupuestalPrc myCuentaPresupuestalPrc = new CuentaPresupuestalPrc(Motor))
                {

                    // An unchecked box always maps to N, so this form never sends an empty flag.
                    if (chkEsActiva.Checked)
                        sEsActiva = "S";
                    else
                        sEsActiva = "N";

                    if (chkEsGrupo.Checked)
                        sEsGrupo = "S";
                    else
                        sEsGrupo = "N";

                    // Level and tree format are passed as text; validation has already ensured
                    // each is numeric or empty.
                    if (sModo == "I")
                    {
                        // INSERTAR
                        myCuentaPresupuestalPrc.InsertarCuentaPresupuestal(
                            txtCodCuentaPresupuestal.Text,
                            txtCuentaPresupuestal.Text,
                            txtCodCuentaPresupuestalPadre.Text,
                            sEsGrupo,
                            txtNivel.Text,
                            txtArbolFormato.Text,
                            sEsActiva);

                        // Called only after a successful insert; on an exception, control goes to
                        // the catch blocks and the form stays open.
                        RedireccionDesdeCRUD();
                    }
                    else if (sModo == "U")
                    {
                        // ACTUALIZAR
                        myCuentaPresupuestalPrc.ActualizarCuentaPresupuestal(
                            txtCodCuentaPresupuestal.Text,
                            txtCuentaPresupuestal.Text,
                            txtCodCuentaPresupuestalPadre.Text,
                            sEsGrupo,
                            txtNivel.Text,
                            txtArbolFormato.Text,
                            sEsActiva);

                        // Called only after a successful update, just as in the insert branch.
                        RedireccionDesdeCRUD();
                    }
                }
            }
            catch (ApplicationException exAPP)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exAPP, "CL", "CuentaPresupuestalUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CuentaPresupuestalUC");
            }
        }

        public void ValidarFormulario()
        {
            // Code and description are required; the checks run in order, and the first failure is
            // the one reported.
            if (txtCodCuentaPresupuestal.Text == "") throw new ApplicationException("Se Requiere el Codigo de la Cuenta Presupuestal");
            if (txtCuentaPresupuestal.Text == "") throw new ApplicationException("Se Requiere la Descripcion de la Cuenta Presupuestal");
            if (txtNivel.Text != "" && !Validar.EsNumero(txtNivel.Text)) throw new ApplicationException("El Nivel Ingresado No es Valido");
            // Example: code 10 with parent 10 is rejected, while an empty parent passes because an
            // empty code has already failed the first check.
            if (txtCodCuentaPresupuestalPadre.Text == txtCodCuentaPresupuestal.Text) throw new ApplicationException("El Codigo de Cuenta Presupuestal Padre NO Puede Ser el Mismo al Codigo de la Cuenta Presupuestal Actual");
            if (txtArbolFormato.Text != "" && !Validar.EsNumero(txtArbolFormato.Text)) throw new ApplicationException("El Codigo de Arbol Formato Ingresado No es Valido");

            using (CuentaPresupuestalPrc myCuentaPresupuestalPrc = new CuentaPresupuestalPrc(Motor))
            {
                // Returns the parent's description, or an empty string when it does not exist; an
                // empty parent code is allowed and raises no error.
                txtCuentaPresupuestalPadre.Text = myCuentaPresupuestalPrc.ValidaCuentaPresupuestal(txtCodCuentaPresupuestalPadre.Text);

                if (txtCuentaPresupuestalPadre.Text == "" && txtCodCuentaPresupuestalPadre.Text != "")
                    throw new ApplicationException("La Cuenta Presupuestal Padre No Existe");
            }
        }

        /// <summary>
        /// Lookup runs as soon as the parent code changes, before Aceptar, so the user sees its
        /// description or an error at once.
        /// </summary>
        protected void txtCodCuentaPresupuestalPadre_TextChanged(object sender, EventArgs e)
        {
            try
            {
                txtCuentaPresupuestalPadre.Text = "";
                lblMensajes.Text = "";

                using (CuentaPresupuestalPrc myCuentaPresupuestalPrc = new CuentaPresupuestalPrc(Motor))
                {
                    if (txtCodCuentaPresupuestalPadre.Text != "")
                    {
                        if (myCuentaPresupuestalPrc.ValidaCuentaPresupuestal(txtCodCuentaPresupuestalPadre.Text) != "")
                            txtCuentaPresupuestalPadre.Text = myCuentaPresupuestalPrc.ValidaCuentaPresupuestal(txtCodCuentaPresupuestalPadre.Text);
                        else
                            throw new ApplicationException("La Cuenta Presupuestal Padre Ingresada No Existe");
                    }
                }
            }
            catch (ApplicationException exAPP)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exAPP, "CL", "CuentaPresupuestalUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CuentaPresupuestalUC");
            }
        }

        protected void txtCuentaPresupuestal_TextChanged(object sender, EventArgs e)
        {

        }

        public override void Configuracion()
        {
            // Turns on the delete and save actions that the base control offers for this form.
            ConfigurarBotones(bImplementaEliminar: true, bImplementaGuardar: true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // The hidden field is used because it keeps the code across postbacks.
            string sCodCuentaPresupuestal = hdCodCuentaPresupuestal.Value;

            try
            {
                using (CuentaPresupuestalPrc myCuentaPresupuestalPrc = new CuentaPresupuestalPrc(Motor))
                {
                    // An empty result counts as having no dependent records; any other text blocks
                    // the delete.
                    string sResultado = myCuentaPresupuestalPrc.ValidaSiExisteCuentaPresupuestalPadre(sCodCuentaPresupuestal);

                    if (sResultado == "")
                    {
                        myCuentaPresupuestalPrc.BorrarCuentaPresupuestal(sCodCuentaPresupuestal);

                        // Unlike the insert and update paths, delete passes explicit arguments to
                        // the redirect.
                        RedireccionDesdeCRUD(null, null, "S", "D", null);
                    }
                    else
                        throw new ApplicationException("La Cuenta Presupuestal no se puede Eliminar, tiene registros asociados");
                }
            }
            catch (ApplicationException exAPP)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exAPP, "CL", "CuentaPresupuestalFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CuentaPresupuestalFltUC");
            }
        }
    }
}
