/*
 * Lets a user create, edit, check and delete one benefit formula, keyed by factor code, benefit
 * type and employee type. OnInit builds the shared Motor from the session certificate and reads
 * Modo and the key values from the request. Page_Load then checks the anti-forgery token on
 * postbacks, wires the client-side buttons and lists that insert text into the formula box, and
 * fills the lists on first load. The Verificar, Aceptar and Eliminar handlers each open their own
 * FormulaPrestacionPrc over that Motor. Every handler except Page_Load's token check puts errors
 * into lblMensajes.
 */
namespace EvbeLio.PE.Web
{
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Comun;
    using EVROLIN.HG.Proceso;
    using EVROLIN.HG.Web;
    using EvbeLio.PE.Proceso;
    using System;
    using System.Collections.Generic;
    using System.Web.Helpers;
    using System.Web.Mvc;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class FormulaPrestacionUC : IUserControl
    {
        /// <summary>
        /// Built once per request in OnInit from the session "Certificado"; every Prc object here
        /// shares it, so it must exist before any handler runs.
        /// </summary>
        private Motor motor;
        private ClasesGeneralesPrc prcClasesGenerales;
        /// <summary>
        /// Only "U" selects edit, both for loading and saving; any other value leads to insert on
        /// save.
        /// </summary>
        private string modo;
        private string codFactor;
        /// <summary>
        /// Stays 0 when the request has no CodTipoPrestacion, the same as the employee-type field
        /// below.
        /// </summary>
        private decimal codTipoPrestacion;
        private decimal codTipoFuncionario;

        protected TextBox txtCodFactor;
        protected Button btnFactor;
        protected TextBox txtFactor;
        protected DropDownList ddlPrestacionPrincipal;
        protected DropDownList ddlTipoFuncionario;
        protected TextBox txtPrioridad;
        protected DropDownList ddlTipoPromedio;
        protected TextBox txtPrioridadDescuento;
        protected Button btnOperadorSuma;
        protected Button btnOperadorResta;
        protected Button btnOperadorMultiplicar;
        protected Button btnOperadorDividir;
        protected Button btnOperadorAbrir;
        protected Button btnOperadorCerrar;
        protected Button btnOperadorMayor;
        protected Button btnOperadorMenor;
        protected Button btnOperadorIgual;
        protected Button btnOperadorAnd;
        protected Button btnOperadorOr;
        protected Button btnVerificar;
        protected TextBox txtFormulaFuente;
        protected ListBox lstVariables;
        protected ListBox lstFunciones;
        protected TextBox txtObservaciones;
        protected Button btnAceptar;
        protected Label lblMensajes;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (this.IsPostBack)
                {
                    // On postback, a missing or mismatched token throws before anything else in
                    // the method runs.
                    AntiForgery.Validate();
                }
            }
            catch (HttpAntiForgeryException)
            {
                // The message is set and the exception is rethrown, so the button wiring and
                // first-load filling below are skipped for that request.
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            // Cleared on every load so a message from an earlier postback does not stay on screen
            // after the next action.
            lblMensajes.Text = string.Empty;
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            // Passes the client IDs of both the code box and the description box, so the lookup
            // script can address both fields.
            btnFactor.Attributes.Add("onclick", BuscarPEJs.BuscarFactorIl(txtCodFactor.ClientID, txtFactor.ClientID));

            // Each operator button calls the client-side insertbbcode with the formula box and its
            // symbol; for example, pressing the And button inserts '&', and Or inserts '|'.
            btnOperadorSuma.Attributes.Add("onclick", "insertbbcode(" + txtFormulaFuente.ClientID + ",'+');");
            btnOperadorResta.Attributes.Add("onclick", "insertbbcode(" + txtFormulaFuente.ClientID + ",'-');");
            btnOperadorMultiplicar.Attributes.Add("onclick", "insertbbcode(" + txtFormulaFuente.ClientID + ",'*');");
            btnOperadorDividir.Attributes.Add("onclick", "insertbbcode(" + txtFormulaFuente.ClientID + ",'/');");
            btnOperadorAbrir.Attributes.Add("onclick", "insertbbcode(" + txtFormulaFuente.ClientID + ",'(');");
            btnOperadorCerrar.Attributes.Add("onclick", "insertbbcode(" + txtFormulaFuente.ClientID + ",')');");
            btnOperadorMayor.Attributes.Add("onclick", "insertbbcode(" + txtFormulaFuente.ClientID + ",'>');");
            btnOperadorMenor.Attributes.Add("onclick", "insertbbcode(" + txtFormulaFuente.ClientID + ",'<');");
            btnOperadorIgual.Attributes.Add("onclick", "insertbbcode(" + txtFormulaFuente.ClientID + ",'=');");
            btnOperadorAnd.Attributes.Add("onclick", "insertbbcode(" + txtFormulaFuente.ClientID + ",'&');");
            btnOperadorOr.Attributes.Add("onclick", "insertbbcode(" + txtFormulaFuente.ClientID + ",'|');");

            // A double-click inserts the list's current value. Items are added as plain strings,
            // so value and text match, and an entry such as "Dia(Fecha)" arrives with its
            // placeholder argument, which the user must replace.
            lstVariables.Attributes.Add("ondblclick", "insertbbcode(" + txtFormulaFuente.ClientID
                + ",document.getElementById('" + lstVariables.ClientID + "').value);");
            lstFunciones.Attributes.Add("ondblclick", "insertbbcode(" + txtFormulaFuente.ClientID
                + ",document.getElementById('" + lstFunciones.ClientID + "').value);");

            // Lists and record data are loaded only on the first request; later postbacks rely on
            // the controls keeping their items and values between requests.
            if (!this.Page.IsPostBack)
                CargueInicial();
        }

        protected override void OnInit(EventArgs e)
        {
            // Session must hold a Certificado here; the cast runs before any try block in this
            // class.
            motor = new Motor((Certificado)this.Page.Session["Certificado"]);
            prcClasesGenerales = new ClasesGeneralesPrc(motor);

            // Each value is copied only when present and non-empty, so absent parameters leave the
            // field defaults (null strings, 0 decimals). A non-numeric CodTipoPrestacion or
            // CodTipoFuncionario makes Convert.ToDecimal throw here, outside any catch in this
            // class.
            if (!string.IsNullOrEmpty(this.Page.Request.Params["Modo"]))
                modo = this.Page.Request.Params["Modo"];
            if (!string.IsNullOrEmpty(this.Page.Request.Params["CodFactor"]))
                codFactor = this.Page.Request.Params["CodFactor"];
            if (!string.IsNullOrEmpty(this.Page.Request.Params["CodTipoPrestacion"]))
                codTipoPrestacion = Convert.ToDecimal(this.Page.Request.Params["CodTipoPrestacion"]);
            if (!string.IsNullOrEmpty(this.Page.Request.Params["CodTipoFuncionario"]))
                codTipoFuncionario = Convert.ToDecimal(this.Page.Request.Params["CodTipoFuncionario"]);

            // The request values are read before the base initialization, so they are already set
            // when later page events use them.
            base.OnInit(e);
        }

        private void CargueInicial()
        {
            try
            {
                // The three drop-downs must be filled before CargarDatos runs, because it selects
                // values in them by key.
                LsSel lsSel = prcClasesGenerales.CargarListaTipoPrestacionSolicitud(-1, false, true, false);
                UtilUC.CargarLista(ddlPrestacionPrincipal, lsSel);

                lsSel = prcClasesGenerales.CargarListaTipoFuncionario(false, false, false);
                UtilUC.CargarLista(ddlTipoFuncionario, lsSel);

                lsSel = prcClasesGenerales.CargarListaTipoPromedio(false, true, false);
                UtilUC.CargarLista(ddlTipoPromedio, lsSel);

                CargarVariables();
                CargarFunciones();

                // In edit mode the stored record overwrites the defaults. If it is not found, the
                // exception from CargarDatos lands in the catch below and its text is shown.
                if (modo.Equals("U"))
                    CargarDatos();
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Fixed names offered for the formula; the list is not read from any data source.
        /// </summary>
        public void CargarVariables()
        {
            lstVariables.Items.Add("Aumov");
            lstVariables.Items.Add("Basico");
            lstVariables.Items.Add("CodCargoEmpresa");
            lstVariables.Items.Add("CodMetodoCalculo");
            lstVariables.Items.Add("FechaIniCalculo");
            lstVariables.Items.Add("FechaIniLiq");
            lstVariables.Items.Add("FechaFinCalculo");
            lstVariables.Items.Add("FechaFinLiq");
            lstVariables.Items.Add("MontoSolicitado");
            lstVariables.Items.Add("Psuba");
            lstVariables.Items.Add("RegimenCesantias");
            lstVariables.Items.Add("RegimenPension");
            lstVariables.Items.Add("Subta");
            lstVariables.Items.Add("TiempoServicio");
        }

        /// <summary>
        /// Function signatures with their argument placeholders, inserted verbatim by double-click;
        /// quoted arguments show where a code string is expected.
        /// </summary>
        public void CargarFunciones()
        {
            lstFunciones.Items.Add("Anticipos()");
            lstFunciones.Items.Add("BasicoPromedio()");
            lstFunciones.Items.Add("CesantiasAnualizadas()");
            lstFunciones.Items.Add("CesantiasFNA()");
            lstFunciones.Items.Add("CesantiasGALBEDEXAplicadas()");
            lstFunciones.Items.Add("Dia(Fecha)");
            lstFunciones.Items.Add("DiferenciaDias(FechaIni, FechaFin, Tipo)");
            lstFunciones.Items.Add("Fecha(Anio, Mes, Dia)");
            lstFunciones.Items.Add("FechaAtras(Fecha, \"Unidad\", Cantidad)");
            lstFunciones.Items.Add("FechaFormato(Fecha, \"Formato\")");
            lstFunciones.Items.Add("Mes(Fecha)");
            lstFunciones.Items.Add("NovedadGalbedex()");
            lstFunciones.Items.Add("NovedadGalbedexFactor(\"CodFactor\")");
            lstFunciones.Items.Add("Novedad()");
            lstFunciones.Items.Add("NovOcasional(\"CodConcepto\")");
            lstFunciones.Items.Add("NovPeriodica(\"CodConcepto\")");
            lstFunciones.Items.Add("NovPeriodicaUltima(\"CodConcepto\")");
            lstFunciones.Items.Add("PrestacionEconomica(\"Columna\")");
            lstFunciones.Items.Add("Si(Condicion, ValorVerdadero, ValorFalso)");
            lstFunciones.Items.Add("SumaDescuentos()");
            lstFunciones.Items.Add("SumaDescuentosXTipoDescuento(CodTipoDescuento)");
            lstFunciones.Items.Add("SumaDescuentosXTipoValor(\"TipoValor\")");
            lstFunciones.Items.Add("SumaFactores()");
            lstFunciones.Items.Add("TablaValores(Grupo, Elemento)");
            lstFunciones.Items.Add("Valor(\"CodConcepto\")");
            lstFunciones.Items.Add("ValorColeccion(\"CodColeccion\")");
            lstFunciones.Items.Add("ValorPromedio(\"CodConcepto\")");
            lstFunciones.Items.Add("ValorPromedioProporcional(\"CodConcepto\")");
            lstFunciones.Items.Add("ValorPromedioTipo(\"CodConcepto\", TipoPromedio)");
            lstFunciones.Items.Add("ValorPromedioTipoFechas(\"CodConcepto\", <TipoPromedio>, FechaIni, FechaFin, <Incluir/Excluir>)");
            lstFunciones.Items.Add("ValorPromedioModo(\"CodConcepto\", Modo)");
            lstFunciones.Items.Add("ValorFechas(\"CodConcepto\", FechaIni, FechaFin)");
            lstFunciones.Items.Add("VariableValor(\"CodVariable\")");
            lstFunciones.Items.Add("VincDet(\"Columna\")");
			lstFunciones.Items.Add("UltimoValor(\"CodConcepto\")");
			lstFunciones.Items.Add("Year(Fecha)");
        }

        private void CargarDatos()
        {
            // Looks up the record by the three key values taken from the request in OnInit.
            using (FormulaPrestacionPrc formulaPrestacionPrc = new FormulaPrestacionPrc(motor))
            {
                formulaPrestacionPrc.Seleccionar(codFactor, codTipoPrestacion, codTipoFuncionario);
                if (formulaPrestacionPrc.Existe)
                {
                    txtCodFactor.Text = formulaPrestacionPrc.CodFactor;
                    // Fills the description box from the factor code, using the same lookup as
                    // txtCodFactor_TextChanged.
                    txtFactor.Text = prcClasesGenerales.ValidarFactor(txtCodFactor.Text);
                    ddlPrestacionPrincipal.SelectedValue = (formulaPrestacionPrc.CodTipoPrestacion).ToString();
                    ddlTipoFuncionario.SelectedValue = (formulaPrestacionPrc.CodTipoFuncionario).ToString();
                    txtPrioridad.Text = (formulaPrestacionPrc.Prioridad).ToString();
                    ddlTipoPromedio.SelectedValue = formulaPrestacionPrc.CodTipoPromedio.ToString();
                    txtFormulaFuente.Text = formulaPrestacionPrc.FormulaFuente;
                    if (!formulaPrestacionPrc.IsObservacionesNull)
                        txtObservaciones.Text = formulaPrestacionPrc.Observaciones;
                    // A missing discount priority is shown as an empty box, which
                    // ValidarFormulario also accepts as "no value".
                    txtPrioridadDescuento.Text = formulaPrestacionPrc.PrioridadDescuento.HasValue ? formulaPrestacionPrc.PrioridadDescuento.ToString() : "";

                    // The three key fields are locked in edit mode, so saving updates the same
                    // record instead of moving it to another key.
                    txtCodFactor.Enabled = false;
                    ddlPrestacionPrincipal.Enabled = false;
                    ddlTipoFuncionario.Enabled = false;
                }
                else
                    throw new ApplicationException(string.Format(
                        "No se puede editar. No se encontro el registro con factor({0}) TipoPrestacion({1}) TipoFuncionario({2})",
                        codFactor, codTipoPrestacion, codTipoFuncionario));
            }
        }

        /// <summary>
        /// Each check throws ApplicationException with a user-facing message, and the first failure
        /// stops the rest. EsNumero runs before each Convert.ToDecimal so the conversion only sees
        /// text that passed it; for example "abc" fails as not valid, while "0" passes EsNumero and
        /// then fails the greater-than-zero rule.
        /// </summary>
        private void ValidarFormulario()
        {
            // Called for its own checks; the description it returns is not used here.
            prcClasesGenerales.ValidarFactor(txtCodFactor.Text);
            if (!Validar.EsNumero(ddlPrestacionPrincipal.SelectedValue))
                throw new ApplicationException("La prestación principal no es válida.");
            if (!Validar.EsNumero(ddlTipoFuncionario.SelectedValue))
                throw new ApplicationException("El tipo de funcionario no es válido.");
            if (!Validar.EsNumero(txtPrioridad.Text))
                throw new ApplicationException("La prioridad no es válida.");
            if (Convert.ToDecimal(txtPrioridad.Text) <= 0)
                throw new ApplicationException("La prioridad debe ser mayor a cero (0).");
            // Trim makes a formula of only spaces count as empty.
            if (string.IsNullOrEmpty(txtFormulaFuente.Text.Trim()))
                throw new ApplicationException("La fórmula no puede estar vacía.");
            if (!Validar.EsNumero(ddlTipoPromedio.SelectedValue))
                throw new ApplicationException("El tipo de promedio no es válido.");
            // The discount priority is optional: blank or whitespace skips both checks, but any
            // text must be numeric and above zero, so "-1" is rejected by the second rule.
            if (!string.IsNullOrWhiteSpace(txtPrioridadDescuento.Text) && !Validar.EsNumero(txtPrioridadDescuento.Text))
                throw new ApplicationException("La prioridad de descuento no es válida.");
            if (!string.IsNullOrWhiteSpace(txtPrioridadDescuento.Text) && Convert.ToDecimal(txtPrioridadDescuento.Text) <= 0)
                throw new ApplicationException("La prioridad de descuento debe ser mayor a cero (0).");
        }

        protected void txtCodFactor_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Cleared first, so an empty code or a failed lookup leaves no stale description.
                txtFactor.Text = String.Empty;
                if (!String.IsNullOrEmpty(txtCodFactor.Text))
                {
                    // Codes are compared in upper case, so "ab1" is stored and looked up as "AB1".
                    txtCodFactor.Text = txtCodFactor.Text.ToUpperInvariant();
                    txtFactor.Text = prcClasesGenerales.ValidarFactor(txtCodFactor.Text);
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void btnVerificar_Click(object sender, EventArgs e)
        {
            try
            {
                using (FormulaPrestacionPrc formulaPrestacionPrc = new FormulaPrestacionPrc(motor))
                {
                    string formulaGenerada = string.Empty;
                    string msgDepurarFormula = string.Empty;
                    bool formulaOK = false;

                    // Only checks the formula text; nothing is saved. The three ref values are
                    // filled by ValidarFormula, and only the flag and the debug message are shown
                    // to the user.
                    formulaPrestacionPrc.ValidarFormula(txtFormulaFuente.Text, ref formulaGenerada, ref msgDepurarFormula, ref formulaOK);

                    if (formulaOK)
                    {
                        lblMensajes.Text = "Fórmula Ok";
                    }
                    else
                    {
                        // On failure the user sees the debug message from ValidarFormula instead
                        // of a fixed text.
                        lblMensajes.Text = msgDepurarFormula;
                    }
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                // Runs before any database call, so invalid input never reaches Insertar or
                // Actualizar.
                ValidarFormulario();

                using (FormulaPrestacionPrc formulaPrestacionPrc = new FormulaPrestacionPrc(motor))
                {
                    if (modo.Equals("U"))
                    {
                        // The factor code and observations are trimmed but the formula text is
                        // passed as typed. The discount priority goes as raw text, which can be
                        // empty.
                        formulaPrestacionPrc.Actualizar(txtCodFactor.Text.Trim(), Convert.ToDecimal(ddlPrestacionPrincipal.SelectedValue),
                            Convert.ToDecimal(ddlTipoFuncionario.SelectedValue), Convert.ToDecimal(txtPrioridad.Text),
                            txtFormulaFuente.Text, txtObservaciones.Text.Trim(), Convert.ToDecimal(ddlTipoPromedio.SelectedValue), txtPrioridadDescuento.Text);

                        // After an update, navigation points back to the filter control.
                        Session["Navegar"] = new Navegar(enumModoNavegar.MenuControl, "Default.aspx?IdMenu=PEPA&IdControl=PE/FormulaPrestacionFltUC");
                        RedireccionDesdeCRUD(null, null, "S", modo, null);
                    }
                    else
                    {
                        formulaPrestacionPrc.Insertar(txtCodFactor.Text.Trim(), Convert.ToDecimal(ddlPrestacionPrincipal.SelectedValue),
                            Convert.ToDecimal(ddlTipoFuncionario.SelectedValue), Convert.ToDecimal(txtPrioridad.Text),
                            txtFormulaFuente.Text, txtObservaciones.Text.Trim(), Convert.ToDecimal(ddlTipoPromedio.SelectedValue), txtPrioridadDescuento.Text);

                        // After an insert, navigation points back to this same control in mode
                        // "I", ready for another new formula.
                        Session["Navegar"] = new Navegar(enumModoNavegar.MenuControl, "Default.aspx?IdMenu=PEPA&IdControl=PE/FormulaPrestacionUC&Modo=I");
                        RedireccionDesdeCRUD(null, null, "S", modo, null);
                    }
                }

                // Redirects using the navigation target set in the branch above.
                Response.Redirect(NavegarControl.Ejecutar(this, "FormulaPrestacion", modo));
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Passes true for all four flags of the base class's button setup.
        /// </summary>
        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true, true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                // Takes the key from the request, not from the fields set in OnInit.
                // Convert.ToDecimal turns a missing value into 0 instead of throwing.
                string codFactor = Page.Request.Params["CODFACTOR"];
                string codTipoPrestacion = Page.Request.Params["CODTIPOPRESTACION"];
                string codTipoFuncionario = Page.Request.Params["CODTIPOFUNCIONARIO"];

                using (FormulaPrestacionPrc formulaPrestacionPrc = new FormulaPrestacionPrc(motor))
                {
                    formulaPrestacionPrc.Eliminar(codFactor, Convert.ToDecimal(codTipoPrestacion), Convert.ToDecimal(codTipoFuncionario));

                    RedireccionDesdeCRUD(null, null, "S", "D", null);
                }
            }
            catch (ApplicationException)
            {
                lblMensajes.Text = "La fórmula no se puede eliminar, tiene registros asociados.";
            }
            catch (Exception ex)
            {
                // Any other error goes through UtilHGPrc.EventoCatch, and the text it returns is
                // shown to the user.
                lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex, "PE", "FormulaPrestacionFltUC");
            }
        }
    }
}
