/*
 * Serves the form that creates and edits one evaluation record. On first load it fills the class,
 * type, interpretation and stage lists, and in update mode ("U") copies the stored evaluation into
 * the fields. Postback handlers for class, type and date changes recompute end and close dates,
 * the previous-version checkbox and which date panel is shown. On accept, validarFormulario and
 * ValidaEvaluacionAdministrativoSemestral must both pass before EvaluacionPrc inserts or updates,
 * with the call variant picked by class and type, followed by a redirect. When class and type
 * match the configured stage codes, a stage calendar kept in ViewState replaces the fixed
 * follow-up dates and is saved along with the evaluation.
 */
namespace EvbeLio.ED.Web
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Web.Helpers;
    using System.Web.Mvc;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    using EVROLIN.HG.BD;
    using EVROLIN.HG.Comun;
    using EVROLIN.HG.Proceso;
    using EVROLIN.HG.Web;
    using EvbeLio.ED.BD;
    using EvbeLio.ED.Modelo;
    using EvbeLio.ED.Proceso;

    /// <summary>
    /// User control behind the evaluation form. The protected fields below are the markup controls.
    /// The hidden fields carry lookup codes between postbacks. Motor is passed to every data and
    /// configuration object this class creates.
    /// </summary>
    public class EvaluacionUC : IUserControl
    {
        protected global::System.Web.UI.WebControls.Button btnAceptar;
        protected global::System.Web.UI.WebControls.Button btnAgregarEtapa;
        protected global::System.Web.UI.WebControls.Button btnCancelarEdicionEtapa;
        protected global::System.Web.UI.WebControls.TextBox txtFechaIni;
        protected global::System.Web.UI.WebControls.TextBox txtFechaConcertacion;
        protected global::System.Web.UI.WebControls.TextBox txtFechaSeguimiento1;
        protected global::System.Web.UI.WebControls.TextBox txtFechaSeguimiento2;
        protected global::System.Web.UI.WebControls.TextBox txtFechaSeguimiento3;
        protected global::System.Web.UI.WebControls.TextBox txtFechaSeguimiento4;
        protected global::System.Web.UI.WebControls.TextBox txtFechaCalificacion;
        protected global::System.Web.UI.WebControls.TextBox txtFechaFin;
        protected global::System.Web.UI.WebControls.TextBox txtFechaCierre;
        protected global::System.Web.UI.WebControls.TextBox txtObs;
        protected global::System.Web.UI.WebControls.DropDownList ddlCodEvaluacionTipo;
        protected global::System.Web.UI.WebControls.TextBox txtEvaluacion;
        protected global::System.Web.UI.WebControls.TextBox txtCodEvaluacion;
        protected global::System.Web.UI.WebControls.Label lblMensajes;
        protected global::System.Web.UI.WebControls.DropDownList ddlCodEvaluacionInterpretacion;
        protected global::System.Web.UI.WebControls.DropDownList ddlEstado;
        protected global::System.Web.UI.WebControls.DropDownList ddlEvaluacionClase;
        protected global::System.Web.UI.WebControls.DropDownList ddlEtapa;
        protected global::System.Web.UI.WebControls.CheckBox chkVersionAnterior;
        protected global::System.Web.UI.WebControls.Panel pnlFechas;
        protected global::System.Web.UI.WebControls.Panel pnlEtapas;
        protected global::System.Web.UI.WebControls.GridView gvEtapas;
        protected global::System.Web.UI.WebControls.TextBox txtEtapaFechaInicio;
        protected global::System.Web.UI.WebControls.TextBox txtEtapaFechaFin;
        protected global::System.Web.UI.WebControls.TextBox txtEtapaFechaLimite;
        protected global::System.Web.UI.WebControls.TextBox txtFechaCalificacion2;
        protected global::System.Web.UI.WebControls.Label lblFechaCalificacion;
        protected global::System.Web.UI.WebControls.Label lblFechaseguimiento1;
        protected global::System.Web.UI.WebControls.Label lblFechaseguimiento2;
        protected global::System.Web.UI.WebControls.Label lblFechaseguimiento3;
        protected global::System.Web.UI.WebControls.Label lblFechaseguimiento4;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl fechaConcertacion;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl fechaSeguimiento3;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl fechaSeguimiento4;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl pnlFechaCalificacion2;
        /// <summary>
        /// Filled once on first load from EvaluacionEmpleado3Prc. Because the value lives in a
        /// hidden input, later postbacks can compare the selected class against it without querying
        /// again.
        /// </summary>
        protected global::System.Web.UI.WebControls.HiddenField hfCodClaseGerentes;
        /// <summary>
        /// Type code that, on its own, sends insert and update to the gerentes variants. Those
        /// variants include follow-up date 3 and calification date 2. txtFechaIni_TextChanged also
        /// skips the automatic end-date calculation when the selected type matches it.
        /// </summary>
        protected global::System.Web.UI.WebControls.HiddenField hfCodTipoGerentes;
        /// <summary>
        /// Class code read from EvaluacionPrc on first load. Matching it switches saving to the
        /// rama judicial variants, skips the concertation check, locks interpretation in update
        /// mode and lets CalculoPeriodo fill the dates.
        /// </summary>
        protected global::System.Web.UI.WebControls.HiddenField hfCodClaseRamaJudicial;
        /// <summary>
        /// Holds the code of the stage being edited in the stage form. When it does not parse as a
        /// number, btnAgregarEtapa_Click treats the click as adding a new stage.
        /// </summary>
        protected global::System.Web.UI.WebControls.HiddenField hfEtapaEditCod;
        /// <summary>
        /// Set by validarFormulario when a check fails. btnAceptar_Click saves only while this is
        /// still empty after validation.
        /// </summary>
        public string sMensaje = string.Empty;
        /// <summary>
        /// Read from the Modo request parameter on every load, postbacks included. "I" means insert
        /// and "U" means update; any other value makes the accept button report the missing
        /// parameter.
        /// </summary>
        private string sModo;
        /// <summary>
        /// Built in EvaluacionUC_Init from the session certificate, so it exists before Page_Load
        /// and every event handler runs.
        /// </summary>
        private Motor Motor;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Runs before anything else in the load so that a postback with a failing token does
            // no binding or saving work.
            try
            {
                // Guardia anti-CSRF para PostBacks (no aplica en la primera carga)
                if (IsPostBack)
                {
                    // Lanza HttpAntiForgeryException si falta/expiró el token o no coincide con la cookie.
                    AntiForgery.Validate();
                }
            }
            catch (HttpAntiForgeryException)
            {
                // Mensaje amigable para el usuario
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                // The message is set and the exception is rethrown, so the rest of Page_Load and
                // the postback event handlers do not run for this request.
                throw;
            }

            // Not persisted, so it must be read on every request. The click and change handlers
            // rely on it being set here before they run.
            sModo = Page.Request.Params["Modo"];

            // Registered on every load, not just the first, so the script is present after each
            // postback.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            // Lists bound here keep their items across postbacks through ViewState. Rebinding them
            // on a postback would lose the user's selection.
            if (!Page.IsPostBack)
            {
                // The interpretation list is bound from EvaluacionInterpretacionLsSel, which
                // supplies the data source and the text and value field names.
                EvaluacionInterpretacionLsSel LsSelEvaluacionInterpretacion = new EvaluacionInterpretacionLsSel(Motor, false);

                LsSelEvaluacionInterpretacion.CargarDatos();
                ddlCodEvaluacionInterpretacion.DataSource = LsSelEvaluacionInterpretacion.DataSource;
                ddlCodEvaluacionInterpretacion.DataTextField = LsSelEvaluacionInterpretacion.DataTextField;
                ddlCodEvaluacionInterpretacion.DataValueField = LsSelEvaluacionInterpretacion.DataValueField;
                ddlCodEvaluacionInterpretacion.DataBind();

                // The class list is bound first, so its default selected item decides which types
                // FillTipoEvaluacion loads just below.
                EvaluacionClase ClaseEvaluacion = new EvaluacionClase(Motor, false);

                ClaseEvaluacion.CargarDatos();
                ddlEvaluacionClase.DataSource = ClaseEvaluacion.DataSource;
                ddlEvaluacionClase.DataTextField = ClaseEvaluacion.DataTextField;
                ddlEvaluacionClase.DataValueField = ClaseEvaluacion.DataValueField;
                ddlEvaluacionClase.DataBind();

                // The stage combo must be filled before CargarDatos, because
                // CargarCalendarioEtapas looks up stage names in its items.
                CargarEtapasDDL();

                // A new evaluation starts as "Registrado". The third state item stays disabled
                // until CargarDatos enables it for stored records in state "H" or "A".
                ddlEstado.SelectedValue = "Registrado";
                ddlEstado.Items[2].Enabled = false;

                // Any failure in this block, including a non-numeric default class value at
                // int.Parse, skips the remaining statements in the block and leaves the hidden
                // fields as rendered by the markup; loading continues.
                try
                {
                    // The type list depends on the class. Loading it here for the default class
                    // keeps the two combos consistent before the user changes anything.
                    var Codigo = int.Parse(ddlEvaluacionClase.SelectedItem.Value.ToString());

                    FillTipoEvaluacion(Codigo);

                    using (EvaluacionEmpleado3Prc evaluacionEmpleado3Prc = new EvaluacionEmpleado3Prc(Motor))
                    {
                        hfCodClaseGerentes.Value = evaluacionEmpleado3Prc.CodEvaluacionClaseGerentes.ToString();
                        hfCodTipoGerentes.Value = evaluacionEmpleado3Prc.CodEvaluacionTipoGerentes.ToString();
                    }

                    using (EvaluacionPrc evaluacionPrc = new EvaluacionPrc(Motor))
                    {
                        hfCodClaseRamaJudicial.Value = evaluacionPrc.CodClaseRamaJudicial.ToString();
                    }
                }
                catch
                {
                }

                // In update mode the CODEVALUACION parameter must parse as a decimal, or the load
                // fails here. CargarDatos selects class and type first; CargarFechaAdicionales
                // then overwrites follow-up dates 1 to 4 from the model, and
                // HabilitarInterpretacion needs the class already selected.
                if (sModo == "U")
                {
                    CargarDatos(decimal.Parse(Page.Request.Params["CODEVALUACION"]));
                    CargarFechaAdicionales(decimal.Parse(Page.Request.Params["CODEVALUACION"]));
                    HabilitarInterpretacion();
                }

                // Runs last so panel visibility and the stage grid reflect the class and type just
                // selected, whether they are defaults or loaded values.
                HabilitarFechasAdicionales();
            }
        }

        #region Web Form Designer generated code

        /// <summary>
        /// InitializeComponent subscribes EvaluacionUC_Init to Init before base.OnInit raises that
        /// event. The order guarantees Motor is created during Init.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Wires the accept button, the change events of the class and type combos and the three
        /// main date boxes, plus the Load and Init handlers. The stage handlers are protected
        /// methods not subscribed here.
        /// </summary>
        private void InitializeComponent()
        {
            ddlEvaluacionClase.SelectedIndexChanged += new EventHandler(ddlEvaluacionClase_SelectedIndexChanged);
            ddlCodEvaluacionTipo.SelectedIndexChanged += new EventHandler(ddlCodEvaluacionTipo_SelectedIndexChanged);
            txtFechaIni.TextChanged += new EventHandler(txtFechaIni_TextChanged);
            txtFechaFin.TextChanged += new EventHandler(txtFechaFin_TextChanged);
            txtFechaCierre.TextChanged += new EventHandler(txtFechaCierre_TextChanged);
            this.btnAceptar.Click += new EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(EvaluacionUC_Init);
        }
        #endregion

        /// <summary>
        /// Controla que los campos del formulario tengan el formato correcto
        /// </summary>
        private void validarFormulario()
        {
            // Each check throws on the first failure, so only the first problem found is reported.
            // Optional dates fail only when they are filled in but do not parse.
            try
            {
                if (this.txtEvaluacion.Text == "")
                    throw new ApplicationException("Debe ingresar la Descripción para la evaluación");
                if (txtEvaluacion.Text.Length > 50)
                    throw new ApplicationException("El nombre de la evaluación es demasiado largo");
                if (ddlCodEvaluacionTipo.Items.Count == 0)
                    throw new ApplicationException("Debe escoger un Tipo de evaluación");

                if (ddlEvaluacionClase.SelectedItem.Text == "(todo)")
                    throw new ApplicationException("Debe escoger un Tipo de clase evaluación");
                if (ddlCodEvaluacionTipo.SelectedItem.Text == "(todo)")
                    throw new ApplicationException("Debe escoger un Tipo de tipo evaluación");
                if (ddlCodEvaluacionInterpretacion.Items.Count == 0)
                    throw new ApplicationException("Debe escoger un Tipo de Interpretación");
                if ((this.txtFechaIni.Text == "") || (!Validar.EsFecha(txtFechaIni.Text)))
                    throw new ApplicationException("La Fecha Inicial no es válida");

                // The concertation date is only checked outside the rama judicial class;
                // HabilitarFechasAdicionales hides that field and clears its text for that class.
                if (ddlEvaluacionClase.SelectedValue != hfCodClaseRamaJudicial.Value)
                    if (txtFechaConcertacion.Text != "" && !Validar.EsFecha(txtFechaConcertacion.Text))
                        throw new ApplicationException("La Fecha de concertación no es válida");
                if (txtFechaSeguimiento1.Text != "" && !Validar.EsFecha(txtFechaSeguimiento1.Text))
                    throw new ApplicationException("La Fecha de seguimiento 1 no es válida");
                if (txtFechaSeguimiento2.Text != "" && !Validar.EsFecha(txtFechaSeguimiento2.Text))
                    throw new ApplicationException("La Fecha de seguimiento 2 no es válida");
                if (txtFechaSeguimiento3.Text != "" && !Validar.EsFecha(txtFechaSeguimiento3.Text))
                    throw new ApplicationException("La Fecha de seguimiento 3 no es válida");
                if (txtFechaSeguimiento4.Text != "" && !Validar.EsFecha(txtFechaSeguimiento4.Text))
                    throw new ApplicationException("La Fecha de seguimiento 4 no es válida");
                if (txtFechaCalificacion.Text != "" && !Validar.EsFecha(txtFechaCalificacion.Text))
                    throw new ApplicationException("La Fecha de calificación no es válida");

                // Start, end and close dates are mandatory. The follow-up and calification dates
                // above may stay empty.
                if ((this.txtFechaFin.Text == "") || (!Validar.EsFecha(txtFechaFin.Text)))
                    throw new ApplicationException("La Fecha Final no es válida");

                if (string.IsNullOrWhiteSpace(txtFechaCierre.Text))
                    throw new ApplicationException("La Fecha de Cierre no es válida");

                if (string.IsNullOrWhiteSpace(txtFechaCierre.Text) || (!Validar.EsFecha(txtFechaCierre.Text)))
                    throw new ApplicationException("La Fecha de Cierre no es válida");

                // Observation text is limited to 500 characters; an empty value passes.
                if ((this.txtObs.Text != "") && (this.txtObs.Text.Length > 500))
                    throw new ApplicationException("La longitud de la observación excede los 500 caracteres");
            }
            catch (Exception ex)
            {
                // The formatted message is stored in sMensaje, which is what btnAceptar_Click
                // inspects, and is also shown in the label.
                sMensaje = UtilHGPrc.EventoCatch(Motor, ex, "ED", "EvaluacionUC");
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "ED", "EvaluacionUC");
            }
        }

        /// <summary>
        /// Controla las acciones cuando el usuario le da click en aceptar. Inserta o actualiza la evaluacione
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            // Cleared so that a message left from an earlier step cannot block this save;
            // validarFormulario refills it on failure.
            sMensaje = String.Empty;
            object sFechaCierre = System.DBNull.Value;
            validarFormulario();
            // An empty message means every check in validarFormulario passed. The administrative
            // date rules are checked next, and they write their own message to the label.
            if (sMensaje == "")
            {
                if (ValidaEvaluacionAdministrativoSemestral() == true)
                {
                    try
                    {
                        using (EvaluacionPrc evaluacionPrc = new EvaluacionPrc(Motor))
                        {
                            if ((txtObs.Text != ""))
                                sFechaCierre = txtObs.Text;
                            else
                                sFechaCierre = " ";

                            // Insert mode. The branch order matters: the gerentes type is tested
                            // before the rama judicial class, so a record whose type matches the
                            // gerentes code takes the first path whatever its class is.
                            if (sModo == "I")
                            {
                                decimal iRegs;
                                iRegs = 0;

                                // The gerentes variant sends follow-up date 3 and both
                                // calification dates. Its return value is not kept, so iRegs stays
                                // 0.
                                if (ddlCodEvaluacionTipo.SelectedValue == hfCodTipoGerentes.Value)
                                    evaluacionPrc.Insertar(
                                        txtEvaluacion.Text,
                                        ddlEvaluacionClase.SelectedValue,
                                        ddlCodEvaluacionTipo.SelectedValue,
                                        ddlCodEvaluacionInterpretacion.SelectedValue,
                                        txtFechaIni.Text, txtFechaFin.Text,
                                        txtFechaCierre.Text, sFechaCierre.ToString(),
                                        ddlEstado.SelectedValue,
                                        chkVersionAnterior.Checked,
                                        txtFechaConcertacion.Text,
                                        txtFechaSeguimiento1.Text,
                                        txtFechaSeguimiento2.Text,
                                        txtFechaSeguimiento3.Text,
                                        txtFechaCalificacion.Text,
                                        txtFechaCalificacion2.Text);
                                else if (ddlEvaluacionClase.SelectedValue == hfCodClaseRamaJudicial.Value)
                                    evaluacionPrc.InsertarTipoRamaJudicial(
                                        txtEvaluacion.Text,
                                        ddlEvaluacionClase.SelectedValue,
                                        ddlCodEvaluacionTipo.SelectedValue,
                                        ddlCodEvaluacionInterpretacion.SelectedValue,
                                        txtFechaIni.Text, txtFechaFin.Text,
                                        txtFechaCierre.Text, sFechaCierre.ToString(),
                                        ddlEstado.SelectedValue,
                                        chkVersionAnterior.Checked,
                                        txtFechaConcertacion.Text,
                                        txtFechaSeguimiento1.Text,
                                        txtFechaSeguimiento2.Text,
                                        txtFechaSeguimiento3.Text,
                                        txtFechaSeguimiento4.Text,
                                        txtFechaCalificacion.Text);
                                else
                                {
                                    // In stage mode an evaluation cannot be created already in
                                    // state "A". Stage dates are checked against the evaluation's
                                    // start and close before the insert, so a conflict throws
                                    // before anything is written.
                                    if (EsModoEtapas())
                                    {
                                        if (ddlEstado.SelectedValue == "A")
                                            throw new ApplicationException("No se puede crear una evaluación en estado Acitva.");

                                        // Validar
                                        ValidarFechasEtapasVsEvaluacion();

                                        // The returned value is used as the new evaluation's code,
                                        // both for saving the calendar and for the success
                                        // message.
                                        iRegs = evaluacionPrc.Insertar(
                                            txtEvaluacion.Text,
                                            ddlEvaluacionClase.SelectedValue,
                                            ddlCodEvaluacionTipo.SelectedValue,
                                            ddlCodEvaluacionInterpretacion.SelectedValue,
                                            txtFechaIni.Text, txtFechaFin.Text,
                                            txtFechaCierre.Text, sFechaCierre.ToString(),
                                            ddlEstado.SelectedValue,
                                            chkVersionAnterior.Checked,
                                            txtFechaConcertacion.Text,
                                            txtFechaSeguimiento1.Text,
                                            txtFechaSeguimiento2.Text,
                                            txtFechaCalificacion.Text,
                                            txtFechaCalificacion2.Text);

                                        // Guardar calendario
                                        if (EtapasAgregadas != null && EtapasAgregadas.Count > 0)
                                            evaluacionPrc.GuardarCalendario(iRegs, EtapasAgregadas);
                                    }
                                    else
                                        iRegs = evaluacionPrc.Insertar(
                                            txtEvaluacion.Text,
                                            ddlEvaluacionClase.SelectedValue,
                                            ddlCodEvaluacionTipo.SelectedValue,
                                            ddlCodEvaluacionInterpretacion.SelectedValue,
                                            txtFechaIni.Text, txtFechaFin.Text,
                                            txtFechaCierre.Text, sFechaCierre.ToString(),
                                            ddlEstado.SelectedValue,
                                            chkVersionAnterior.Checked,
                                            txtFechaConcertacion.Text,
                                            txtFechaSeguimiento1.Text,
                                            txtFechaSeguimiento2.Text,
                                            txtFechaCalificacion.Text,
                                            txtFechaCalificacion2.Text);
                                }

                                // The code is appended only when it is not 0. For example, iRegs =
                                // 57 gives "Se guardo con éxito la evaluación 57", while the
                                // gerentes and rama judicial paths leave it at 0 and get no
                                // number.
                                String sMensaje1 = "Se guardo con éxito la evaluación" + (iRegs.ToString() != "0" ? " " + iRegs.ToString() : "");
                                lblMensajes.Text = sMensaje1;
                                // The fields are cleared and the return navigation to the
                                // evaluation list is stored in the session before the redirect.
                                LimpiarControles();
                                Session["Navegar"] = new Navegar(enumModoNavegar.listado, "Default.aspx?IdMenu=EDEV&IdControl=ED/EvaluacionFltUC");
                                RedireccionDesdeCRUD(null, sMensaje1, "S", sModo, null);
                            }
                            else if (sModo == "U")
                            {
                                // Update mode. It uses the same branch order as insert, with the
                                // record code taken from txtCodEvaluacion.
                                String sMensaje1;
                                if (ddlCodEvaluacionTipo.SelectedValue == hfCodTipoGerentes.Value)
                                    evaluacionPrc.Actualizar(
                                        txtCodEvaluacion.Text, txtEvaluacion.Text,
                                        ddlEvaluacionClase.SelectedValue, ddlCodEvaluacionTipo.SelectedValue,
                                        ddlCodEvaluacionInterpretacion.SelectedValue,
                                        txtFechaIni.Text, txtFechaFin.Text,
                                            txtFechaCierre.Text, sFechaCierre.ToString(),
                                            ddlEstado.SelectedValue, chkVersionAnterior.Checked,
                                            txtFechaConcertacion.Text,
                                            txtFechaSeguimiento1.Text,
                                            txtFechaSeguimiento2.Text,
                                            txtFechaSeguimiento3.Text,
                                            txtFechaCalificacion.Text,
                                            txtFechaCalificacion2.Text);
                                else
                            if (ddlEvaluacionClase.SelectedValue == hfCodClaseRamaJudicial.Value)
                                    evaluacionPrc.ActualizarTipoRamaJudicial(
                                        txtCodEvaluacion.Text, txtEvaluacion.Text,
                                        ddlEvaluacionClase.SelectedValue, ddlCodEvaluacionTipo.SelectedValue,
                                        ddlCodEvaluacionInterpretacion.SelectedValue,
                                        txtFechaIni.Text, txtFechaFin.Text,
                                            txtFechaCierre.Text, sFechaCierre.ToString(),
                                            ddlEstado.SelectedValue, chkVersionAnterior.Checked,
                                            txtFechaConcertacion.Text,
                                            txtFechaSeguimiento1.Text,
                                            txtFechaSeguimiento2.Text,
                                            txtFechaSeguimiento3.Text,
                                            txtFechaSeguimiento4.Text,
                                            txtFechaCalificacion.Text);
                                else
                                {
                                    // In stage mode, activation is checked first (it requires
                                    // employees when the state is "A"), then the stage dates, and
                                    // only then is the record updated.
                                    if (EsModoEtapas())
                                    {
                                        ValidarEvaluacionIniciada();
                                        ValidarFechasEtapasVsEvaluacion();

                                        evaluacionPrc.Actualizar(
                                           txtCodEvaluacion.Text, txtEvaluacion.Text,
                                           ddlEvaluacionClase.SelectedValue, ddlCodEvaluacionTipo.SelectedValue,
                                           ddlCodEvaluacionInterpretacion.SelectedValue,
                                           txtFechaIni.Text, txtFechaFin.Text,
                                            txtFechaCierre.Text, sFechaCierre.ToString(),
                                            ddlEstado.SelectedValue, chkVersionAnterior.Checked,
                                            txtFechaConcertacion.Text,
                                            txtFechaSeguimiento1.Text,
                                            txtFechaSeguimiento2.Text,
                                            txtFechaCalificacion.Text,
                                            txtFechaCalificacion2.Text);

                                        // The calendar is saved under the existing code shown in
                                        // the form. A non-numeric value here throws and is
                                        // reported by the catch below.
                                        decimal codEvaluacion = Convert.ToDecimal(txtCodEvaluacion.Text);

                                        // Guardar calendario
                                        if (EtapasAgregadas != null && EtapasAgregadas.Count > 0)
                                            evaluacionPrc.GuardarCalendario(codEvaluacion, EtapasAgregadas);
                                    }
                                    else
                                        evaluacionPrc.Actualizar(
                                        txtCodEvaluacion.Text, txtEvaluacion.Text,
                                        ddlEvaluacionClase.SelectedValue, ddlCodEvaluacionTipo.SelectedValue,
                                        ddlCodEvaluacionInterpretacion.SelectedValue,
                                        txtFechaIni.Text, txtFechaFin.Text,
                                            txtFechaCierre.Text, sFechaCierre.ToString(),
                                            ddlEstado.SelectedValue, chkVersionAnterior.Checked,
                                            txtFechaConcertacion.Text,
                                            txtFechaSeguimiento1.Text,
                                            txtFechaSeguimiento2.Text,
                                            txtFechaCalificacion.Text,
                                            txtFechaCalificacion2.Text);
                                }

                                // The message uses the code from the form, so the number appears
                                // for every update whose code is not 0.
                                sMensaje1 = "Se guardo con éxito la evaluación" + (Convert.ToDecimal(txtCodEvaluacion.Text).ToString() != "0" ?
                                " " + Convert.ToDecimal(txtCodEvaluacion.Text).ToString() :
                                ""
                            );

                                Session["Navegar"] = new Navegar(enumModoNavegar.listado, "Default.aspx?IdMenu=EDEV&IdControl=ED/EvaluacionFltUC");
                                RedireccionDesdeCRUD(null, sMensaje1, "S", sModo, (null));
                            }
                            else
                                lblMensajes.Text = "Falta parámetro Modo. Consulte con su proveedor del programa";
                        }
                    }
                    catch (Exception ex)
                    { lblMensajes.Text = ex.Message; }
                }
            }
            else
                lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Carga los datos de la evaluacion en los campos del formulario
        /// </summary>
        /// <param name="dConsecutivo">codigo de la evaluacion a consultar</param>
        private void CargarDatos(decimal dConsecutivo)
        {
            // Any exception while reading is shown in the label, leaving the form partly filled.
            try
            {
                using (EvaluacionBD oEvaluacionBD = new EvaluacionBD(Motor))
                {
                    // Seleccionar loads the rows for this code into DataSource, which is read back
                    // as the typed evaluation table.
                    oEvaluacionBD.Seleccionar(dConsecutivo);
                    EvaluacionDs.Evaluacion_TEDDataTable LdtEvaluacion = (EvaluacionDs.Evaluacion_TEDDataTable)oEvaluacionBD.DataSource;

                    // Editing needs exactly one row. Zero or several rows only produce a message
                    // with the count read.
                    if (LdtEvaluacion.Rows.Count == 1)
                    {
                        EvaluacionDs.Evaluacion_TEDRow LdrEvaluacion = (EvaluacionDs.Evaluacion_TEDRow)LdtEvaluacion.Rows[0];
                        txtCodEvaluacion.Text = dConsecutivo.ToString() != "" ? dConsecutivo.ToString() : "";
                        txtEvaluacion.Text = LdrEvaluacion.Evaluacion != "" ? LdrEvaluacion.Evaluacion : "";

                        if (LdrEvaluacion.EsVersionAnterior == "S")
                        {
                            chkVersionAnterior.Checked = true;
                        }
                        else
                        {
                            chkVersionAnterior.Checked = false;
                        }

                        // The class is selected by value before the type list is rebuilt. The type
                        // list depends on the class, so the stored type can only be found after
                        // FillTipoEvaluacion runs.
                        ddlEvaluacionClase.SelectedIndex = ddlEvaluacionClase.Items.IndexOf(ddlEvaluacionClase.Items.FindByValue(LdrEvaluacion.CodEvaluacionClase.ToString()));
                        if (ddlEvaluacionClase.SelectedItem.Text != "(todo)")
                        {
                            var Codigo = int.Parse(ddlEvaluacionClase.SelectedItem.Value.ToString());

                            FillTipoEvaluacion(Codigo);
                            ddlCodEvaluacionTipo.SelectedIndex = ddlCodEvaluacionTipo.Items.IndexOf(ddlCodEvaluacionTipo.Items.FindByValue(LdrEvaluacion.CodEvaluacionTipo.ToString()));
                        }
                        ddlCodEvaluacionInterpretacion.SelectedIndex = ddlCodEvaluacionInterpretacion.Items.IndexOf(ddlCodEvaluacionInterpretacion.Items.FindByValue(LdrEvaluacion.CodEvaluacionInterpretacion.ToString()));
                        // Dates are written with the server culture's short date format. That is
                        // the same text the Validar.EsFecha and DateTime.Parse calls in the
                        // handlers read back.
                        txtFechaIni.Text = LdrEvaluacion.FechaIni.ToShortDateString();
                        // Optional dates are only written when the column is not null, so their
                        // boxes stay empty otherwise.
                        if (!LdrEvaluacion.IsFechaConcertacionNull())
                            txtFechaConcertacion.Text = LdrEvaluacion.FechaConcertacion.ToShortDateString();
                        if (!LdrEvaluacion.IsFechaSeguimiento1Null())
                            txtFechaSeguimiento1.Text = LdrEvaluacion.FechaSeguimiento1.ToShortDateString();
                        if (!LdrEvaluacion.IsFechaSeguimiento2Null())
                            txtFechaSeguimiento2.Text = LdrEvaluacion.FechaSeguimiento2.ToShortDateString();
                        if (!LdrEvaluacion.IsFechaSeguimiento3Null())
                            txtFechaSeguimiento3.Text = LdrEvaluacion.FechaSeguimiento3.ToShortDateString();
                        if (!LdrEvaluacion.IsFechaSeguimiento4Null())
                            txtFechaSeguimiento4.Text = LdrEvaluacion.FechaSeguimiento4.ToShortDateString();
                        if (!LdrEvaluacion.IsFechaCalificacionNull())
                            txtFechaCalificacion.Text = LdrEvaluacion.FechaCalificacion.ToShortDateString();
                        if (!LdrEvaluacion.IsFechaCalificacion2Null())
                            txtFechaCalificacion2.Text = LdrEvaluacion.FechaCalificacion2.ToShortDateString();
                        txtFechaFin.Text = LdrEvaluacion.FechaFin.ToShortDateString();
                        txtFechaCierre.Text = LdrEvaluacion.FechaCierre.ToShortDateString();
                        if (!LdrEvaluacion.IsObsNull())
                            txtObs.Text = LdrEvaluacion.Obs != "" ? LdrEvaluacion.Obs : "";
                        ddlEstado.SelectedIndex = ddlEstado.Items.IndexOf(ddlEstado.Items.FindByValue(LdrEvaluacion.Estado.ToString()));
                        // Start, end and close dates, version, type and class are locked for any
                        // stored record. Stage mode below may unlock the three dates again.
                        txtFechaIni.Enabled = false;
                        txtFechaFin.Enabled = false;
                        txtFechaCierre.Enabled = false;
                        chkVersionAnterior.Enabled = false;
                        ddlCodEvaluacionTipo.Enabled = false;
                        ddlEvaluacionClase.Enabled = false;

                        // State "H" locks every editable field, the state combo included. Item 2
                        // is enabled only so the stored state can be displayed as selected.
                        if (ddlEstado.SelectedItem.Value.ToString() == "H")
                        {
                            this.txtEvaluacion.Enabled = false;
                            this.ddlCodEvaluacionTipo.Enabled = false;
                            this.ddlCodEvaluacionInterpretacion.Enabled = false;
                            this.txtFechaIni.Enabled = false;
                            this.txtFechaFin.Enabled = false;
                            this.txtFechaCierre.Enabled = false;
                            ddlEstado.Items[2].Enabled = true;
                            this.ddlEstado.Enabled = false;
                            this.txtObs.Enabled = false;
                            this.ddlEvaluacionClase.Enabled = false;
                            this.chkVersionAnterior.Enabled = false;
                            this.txtFechaSeguimiento1.Enabled = false;
                            this.txtFechaSeguimiento2.Enabled = false;
                            this.txtFechaSeguimiento3.Enabled = false;
                            this.txtFechaSeguimiento4.Enabled = false;
                            this.txtFechaCalificacion.Enabled = false;
                        }

                        // State "A" keeps the description and the state combo editable, while the
                        // type, dates, observation and version stay locked.
                        if (ddlEstado.SelectedItem.Value.ToString() == "A")
                        {
                            this.ddlCodEvaluacionTipo.Enabled = false;
                            this.ddlCodEvaluacionInterpretacion.Enabled = false;
                            this.txtFechaIni.Enabled = false;
                            this.txtFechaFin.Enabled = false;
                            this.txtFechaCierre.Enabled = false;
                            ddlEstado.Items[2].Enabled = true;
                            this.ddlEstado.Enabled = true;
                            this.txtObs.Enabled = false;
                            this.ddlEvaluacionClase.Enabled = false;
                            this.chkVersionAnterior.Enabled = false;
                        }

                        // In stage mode the saved calendar is loaded into ViewState. When
                        // ValidarEvaluacion returns false, which ValidarEvaluacionIniciada treats
                        // as no employees assigned, the start, end and close dates become editable
                        // again.
                        if (EsModoEtapas())
                        {
                            CargarCalendarioEtapas(dConsecutivo);

                            using (EvaluacionAdmProvisionalPrc evaluacionAdmProvisionalPrc = new EvaluacionAdmProvisionalPrc(Motor))
                            {
                                if (!evaluacionAdmProvisionalPrc.ValidarEvaluacion(dConsecutivo))
                                {
                                    txtFechaIni.Enabled = true;
                                    txtFechaFin.Enabled = true;
                                    txtFechaCierre.Enabled = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Shows the number of rows read, so a missing record (0) can be told apart
                        // from a duplicated one.
                        lblMensajes.Text = "No se puede editar. Registros leídos=" + LdtEvaluacion.Rows.Count.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }

        private void EvaluacionUC_Init(object sender, EventArgs e)
        {
            // Requires a Certificado in the session under "Certificado"; an object of another type
            // makes this cast throw during Init.
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// Controla las acciones que de daran en el control de clase de evaluacione
        /// </summary>
        private void ddlEvaluacionClase_SelectedIndexChanged(object sender, EventArgs e)
        {
            // carga los tipos de evaluacion relacionado a la clase de evaluacion escogida
            if (ddlEvaluacionClase.SelectedItem.Text != "(Todos)")
            {
                // The selected class value must be an integer, or int.Parse throws inside the
                // handler.
                var Codigo = int.Parse(ddlEvaluacionClase.SelectedItem.Value.ToString());

                FillTipoEvaluacion(Codigo);
            }

            // Runs even when the types were not reloaded, so the date panels follow the current
            // class and type.
            HabilitarFechasAdicionales();
        }

        /// <summary>
        /// Evalua si el tipo de evaluacion o el tipo de clase fueron modificados en la entidad
        /// de la nueva version
        /// </summary>
        private void TieneNuevaVersion()
        {
            // Decides the previous-version checkbox from a configured list of class:type pairs. A
            // matching pair forces it checked and locked; otherwise it is unchecked and editable.
            string Numero = "";
            String LsClases = "";
            string[] LaClaseTipo;
            string[] ClaseTipo;

            List<EntidadClaseTipoEvaluacion> List = new List<EntidadClaseTipoEvaluacion>();
            List<string> nuevaVersion = new List<string>();

            //Cargar las clases en una lista
            LsClases = Motor.LeerConfiguracion(1112, "2:5");
            // The configuration text is split on commas into pairs. For example, the default "2:5"
            // yields one entry with Clase "2" and Tipo "5".
            LaClaseTipo = LsClases.Split(',');

            EntidadClaseTipoEvaluacion entidadCTE = null;

            foreach (string item in LaClaseTipo)
            {
                // Every entry must contain a colon; an entry without one makes ClaseTipo[1] throw,
                // and nothing in this method catches it.
                ClaseTipo = item.Split(':');
                entidadCTE=new EntidadClaseTipoEvaluacion();
                entidadCTE.Clase = ClaseTipo[0].ToString();
                entidadCTE.Tipo = ClaseTipo[1].ToString();
                List.Add(entidadCTE);
            }

            //Preguntar si fue modificado en la nueva versión.
            foreach (EntidadClaseTipoEvaluacion item in List)
            {
                // The first pair equal to both selected values ends the search; values are
                // compared as strings.
                if (ddlEvaluacionClase.SelectedValue == item.Clase
                    && ddlCodEvaluacionTipo.SelectedValue == item.Tipo)
                {
                    chkVersionAnterior.Checked = true;
                    chkVersionAnterior.Enabled = false;
                    return;
                }
            }

            // The handler for type changes may override this result afterwards, because it calls
            // ValidaVersion right after this method.
            chkVersionAnterior.Checked = false;
            chkVersionAnterior.Enabled = true;
        }

        /// <summary>
        /// Carga los tipos de evaluacion relacionados con la clase de evaluacion
        /// </summary>
        /// <param name="CodigoClase">parametro para la consulta</param>
        public void FillTipoEvaluacion(int CodigoClase)
        {
            // Any failure is written to the console and leaves the type list as it was bound
            // before.
            try
            {
                // Configuration entry 1031, with default "S", selects which constructor of
                // EvaluacionTipoLsSel is used. Only the value "N" takes this branch without the
                // class filter argument.
                if (Motor.LeerConfiguracion(1031, "S") == "N")
                {
                    EvaluacionDesempeno objSolicitud = new EvaluacionDesempeno(Motor);
                    // Get_TiposEvaluacion returns a string built from the class code, which
                    // EvaluacionTipoLsSel takes as its filter when loading the types.
                    String TiposEvaluacion = objSolicitud.Get_TiposEvaluacion(CodigoClase);

                    EvaluacionTipoLsSel LsSelEvaluacionTipo = new EvaluacionTipoLsSel(Motor, true, TiposEvaluacion);

                    LsSelEvaluacionTipo.CargarDatos();
                    ddlCodEvaluacionTipo.DataSource = LsSelEvaluacionTipo.DataSource;
                    ddlCodEvaluacionTipo.DataTextField = LsSelEvaluacionTipo.DataTextField;
                    ddlCodEvaluacionTipo.DataValueField = LsSelEvaluacionTipo.DataValueField;
                    ddlCodEvaluacionTipo.DataBind();
                }
                else
                {
                    //Las evaluaciones para gerentes es por clase = 6
                    decimal CodigoEvaluacionClaseGerentes = 6;
                    EvaluacionDesempeno objSolicitud = new EvaluacionDesempeno(Motor);
                    String TiposEvaluacion = objSolicitud.Get_TiposEvaluacion(CodigoClase);

                    // Same binding as the branch above, but the gerentes class code is passed as
                    // an extra argument.
                    EvaluacionTipoLsSel LsSelEvaluacionTipo = new EvaluacionTipoLsSel(Motor, true, TiposEvaluacion, CodigoEvaluacionClaseGerentes);

                    LsSelEvaluacionTipo.CargarDatos();
                    ddlCodEvaluacionTipo.DataSource = LsSelEvaluacionTipo.DataSource;
                    ddlCodEvaluacionTipo.DataTextField = LsSelEvaluacionTipo.DataTextField;
                    ddlCodEvaluacionTipo.DataValueField = LsSelEvaluacionTipo.DataValueField;
                    ddlCodEvaluacionTipo.DataBind();
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Control luego de que el usuario inserte los datos en la tabla. Mensaje informativo de que los datos se guardaron correctamente
        /// </summary>
        public void LimpiarControles()
        {
            // Clears only the description, start, end, close and observation fields; the combos
            // and optional dates keep their values.
            this.txtEvaluacion.Text = "";
            this.txtFechaIni.Text = "";
            this.txtFechaFin.Text = "";
            this.txtFechaCierre.Text = "";
            this.txtObs.Text = "";
        }

        public bool ValidaEvaluacionAdministrativoSemestral()
        {
            // Rules apply only to class value "1", keyed on the type's display text after
            // trimming. Any other combination falls through to the final branch and passes.
            if (ddlEvaluacionClase.SelectedItem.Value.ToString() == "1"
                & ddlCodEvaluacionTipo.SelectedItem.Text.ToString().Trim() == "Semestral")//Administrativo Semestral
            {
                try
                {
                    // With a start year Y, the first semester requires start on 1 February of Y,
                    // end on 31 July of Y and close later than the start but no later than 15
                    // August of Y. The second semester requires start on 1 August of Y, end on 31
                    // January of Y+1 and close no later than 15 February of Y+1.
                    int sw = 0;
                    DateTime FechaCierre = DateTime.Parse(txtFechaCierre.Text);
                    DateTime FechaInicial = DateTime.Parse(txtFechaIni.Text);
                    DateTime FechaFinal = DateTime.Parse(txtFechaFin.Text);
                    DateTime FechaIni1Sem = new DateTime(int.Parse(FechaInicial.Year.ToString()), 2, 1);
                    DateTime FechaFin1Sem = new DateTime(int.Parse(FechaInicial.Year.ToString()), 7, 31);
                    DateTime FechaCierre1sem = new DateTime(int.Parse(FechaInicial.Year.ToString()), 8, 15);
                    sw = FechaInicial.Year + 1;
                    DateTime FechaIni2Sem = new DateTime(int.Parse(FechaInicial.Year.ToString()), 8, 1);
                    DateTime FechaFin2Sem = new DateTime(sw, 1, 31);
                    DateTime FechaCierre2sem = new DateTime(sw, 2, 15);
                    if (FechaInicial == FechaIni1Sem)//fecha inicial
                    {
                        if (FechaFinal == FechaFin1Sem)//Fecha final
                        {
                            if (FechaCierre > FechaInicial)	//Fecha cierre
                            {
                                if (FechaCierre <= FechaCierre1sem)
                                {
                                    using (EvaluacionBD evaluacion = new EvaluacionBD(Motor))
                                    {
                                        int cantPrimeraEva;
                                        // The database count of administrative semester
                                        // evaluations for the same start and end dates must be 0;
                                        // any existing one blocks the save.
                                        cantPrimeraEva = evaluacion.ValidaEvaluacionSemestralAdministrativos(FechaInicial, FechaFinal);
                                        if (cantPrimeraEva == 0)
                                        {
                                            lblMensajes.Text = "";
                                            return true;
                                        }
                                        else
                                        {
                                            lblMensajes.Text = "Ya existe primera evaluación semestral para administrativos, para el año: " + FechaInicial.Year.ToString();
                                            return false;
                                        }
                                    }
                                }
                                else
                                {
                                    // The limit date is shown as the first ten characters of its
                                    // culture-formatted text, which is the date part when the
                                    // short date is ten characters long.
                                    lblMensajes.Text = "La fecha de cierre excede, la fecha límite establecida :" + FechaCierre1sem.ToString().Substring(0, 10) + " para la primera evaluación semestral";
                                    return false;
                                }
                            }
                            else
                            {
                                lblMensajes.Text = "La fecha Cierre no puede ser menor o igual a la fecha inicial";
                                return false;
                            }
                        }
                        else
                        {
                            lblMensajes.Text = "La fecha final no corresponde como fecha válida final. Fecha final válida es: " + FechaFin1Sem.ToString().Substring(0, 10);
                            return false;
                        }
                    }
                    else if (FechaInicial == FechaIni2Sem)//fecha inicial
                    {
                        if (FechaFinal == FechaFin2Sem)//Fecha final
                        {
                            if (FechaCierre > FechaInicial)	//Fecha cierre
                            {
                                if (FechaCierre <= FechaCierre2sem)
                                {
                                    using (EvaluacionBD evaluacion = new EvaluacionBD(Motor))
                                    {
                                        int cantSegundaEva;
                                        cantSegundaEva = evaluacion.ValidaEvaluacionSemestralAdministrativos(FechaInicial, FechaFinal);
                                        if (cantSegundaEva == 0)
                                        {
                                            lblMensajes.Text = "";
                                            return true;
                                        }
                                        else
                                        {
                                            lblMensajes.Text = "Ya existe segunda evaluación semestral para administrativos, para el año: " + FechaInicial.Year.ToString();
                                            return false;
                                        }
                                    }
                                }
                                else
                                {
                                    lblMensajes.Text = "La fecha de cierre excede, la fecha límite establecida :" + FechaCierre2sem.ToString().Substring(0, 10) + " para la segunda evaluación semestral";
                                    return false;
                                }
                            }
                            else
                            {
                                lblMensajes.Text = "La fecha cierre no puede ser menor o igual a la fecha inicial";
                                return false;
                            }
                        }
                        else
                        {
                            lblMensajes.Text = "La fecha final no corresponde como fecha válida final. Fecha final válida es:" + FechaFin2Sem.ToString().Substring(0, 10);
                            return false;
                        }
                    }
                    else
                    {
                        lblMensajes.Text = "La fecha inicial no corresponde, como fecha válida inicial para la ninguna de las dos evaluaciones semestrales: " + FechaIni1Sem.ToString().Substring(0, 10) + " o " + FechaIni2Sem.ToString().Substring(0, 10);
                        return false;
                    }
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e.ToString());
                    return false;
                }
            }
            else if (ddlEvaluacionClase.SelectedItem.Value.ToString() == "1" & ddlCodEvaluacionTipo.SelectedItem.Text.ToString().Trim() == "Anual")
            {
                // Annual rule: with start year Y, the start must be 1 February of Y, the end 31
                // January of Y+1, and the close strictly later than that end date.
                int sw = 0;
                DateTime FechaCierre = DateTime.Parse(txtFechaCierre.Text);
                DateTime FechaInicial = DateTime.Parse(txtFechaIni.Text);
                DateTime FechaFinal = DateTime.Parse(txtFechaFin.Text);
                sw = FechaInicial.Year + 1;
                DateTime FechaIni = new DateTime(int.Parse(FechaInicial.Year.ToString()), 2, 1);
                DateTime FechaFin = new DateTime(sw, 1, 31);
                DateTime FechaCierre1 = new DateTime(sw, 2, 15);
                if (FechaInicial == FechaIni)//Fecha inicial
                {
                    if (FechaFinal == FechaFin)
                    {
                        if (FechaCierre > FechaFin)
                        {
                            return true;
                        }
                        else
                        {
                            lblMensajes.Text = "La fecha de cierre  no es válida. La fecha de cierre debe ser mayor a la fecha final de la evaluación";
                            return false;
                        }
                    }
                    else
                    {
                        lblMensajes.Text = "La fecha de fin no es válida. Fecha valida para fin de evaluación anual administrativos :" + FechaFin.ToString().Substring(0, 10);
                        return false;
                    }
                }
                else
                {
                    lblMensajes.Text = "La fecha de inicio  no es válida. Fecha válida para inicio de evaluación anual administrativos :" + FechaIni.ToString().Substring(0, 10);
                    return false;
                }
            }
            else if (ddlEvaluacionClase.SelectedItem.Value.ToString() == "1" & ddlCodEvaluacionTipo.SelectedItem.Text.ToString().Trim() == "Período de Prueba")
            {
                // Trial period rule: the start date is not restricted here, the end must be on or
                // before 31 July of the year after the start, and the close must be strictly after
                // the end.
                int sw = 0;
                DateTime FechaCierre = DateTime.Parse(txtFechaCierre.Text);
                DateTime FechaInicial = DateTime.Parse(txtFechaIni.Text);
                DateTime FechaFinal = DateTime.Parse(txtFechaFin.Text);
                sw = FechaInicial.Year + 1;
                DateTime FechaIni = new DateTime(2017, 2, 1);
                DateTime FechaFin = new DateTime(sw, 7, 31);
                DateTime FechaCierre1 = new DateTime(sw, 8, 15);

                if (FechaFinal <= FechaFin)
                {
                    if (FechaFinal < DateTime.Parse(txtFechaCierre.Text))
                        return true;
                    else
                    {
                        lblMensajes.Text = "La fecha de Cierre debe ser Mayor que la Fecha Final";
                        return false;
                    }
                }
                else
                {
                    lblMensajes.Text = "La fecha de fin no es válida. Fecha válida para fin de evaluación Período de Prueba administrativos menor o igual a:" + FechaFin.ToString().Substring(0, 10);
                    return false;
                }
            }

            else if (ddlEvaluacionClase.SelectedItem.Value.ToString() == "1" & ddlCodEvaluacionTipo.SelectedItem.Text.ToString().Trim() == "Inferior a un año") //Administrativo Inferior a 1 año
            {

                // Rule for periods under one year: the start must be on or after 1 February of its
                // own year, and the close may equal the end date (>=), unlike the annual rule's
                // strict comparison.
                int sw = 0;
                DateTime FechaCierre = DateTime.Parse(txtFechaCierre.Text);
                DateTime FechaFinal = DateTime.Parse(txtFechaFin.Text);
                DateTime FechaInicial = DateTime.Parse(txtFechaIni.Text);
                DateTime FechaIni = new DateTime(int.Parse(FechaInicial.Year.ToString()), 2, 1);
                DateTime FechaCierre1 = FechaFinal.AddDays(15);
                FechaIni = new DateTime(int.Parse(FechaInicial.Year.ToString()), 2, 1);

                if (FechaInicial >= FechaIni)	//Fecha Inicial
                {
                    if (FechaCierre >= FechaFinal)
                    {
                        return true;
                    }
                    else
                    {
                        lblMensajes.Text = "La fecha de cierre  no es válida. La fecha de cierre debe ser mayor a la fecha final de la evaluacion";
                        return false;
                    }
                }
                else
                {
                    lblMensajes.Text = "La fecha de inicio  no es válida. Fecha válida para inicio de evaluación Inferior a un año administrativos mayor o igual a:" + FechaIni.ToString().Substring(0, 10);
                    return false;
                }


            }
            else	//Otros casos
            {
                // Classes and types without a rule here are accepted.
                return true;
            }
        }

        /// <summary>
        /// Al cambiar el tipo de evaluación ajusta la fecha final, la versión y las fechas adicionales
        /// </summary>
        private void ddlCodEvaluacionTipo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // For class 1 semestral, the end box becomes read-only and is emptied.
            // txtFechaIni_TextChanged then fills it from the start date through
            // AsigaFechaFinSemestral.
            if (ddlCodEvaluacionTipo.SelectedItem.Text.Trim() == "Semestral" && ddlEvaluacionClase.SelectedValue.ToString() == "1")
            {
                txtFechaFin.ReadOnly = true;
                txtFechaFin.Text = "";
            }
            else if (ddlCodEvaluacionTipo.SelectedItem.Text.Trim() == "Inferior a un año" && ddlEvaluacionClase.SelectedValue.ToString() == "1")
            {
                lblMensajes.Text = "Recuerde que la fecha inicial de la evaluación debe ser mayor a la última evaluación del empleado.";
            }
            else
            {
                lblMensajes.Text = "";
                txtFechaFin.ReadOnly = false;
            }

            // The order decides the checkbox. TieneNuevaVersion sets it from the configured pairs,
            // the two overrides below clear it, and ValidaVersion runs last and can set it again,
            // except for class 2 Anual where it returns early.
            TieneNuevaVersion();

            if (ddlEvaluacionClase.SelectedValue == "2"
                && ddlCodEvaluacionTipo.SelectedValue == "5")
                chkVersionAnterior.Checked = false;

            if (ddlEvaluacionClase.SelectedValue == hfCodClaseGerentes.Value
                && ddlCodEvaluacionTipo.SelectedValue == hfCodTipoGerentes.Value)
                chkVersionAnterior.Checked = false;

            ValidaVersion();

            HabilitarFechasAdicionales();

            // When creating in stage mode, state item 1 is disabled so it cannot be chosen for a
            // new evaluation.
            if (sModo == "I")
                if (EsModoEtapas())
                    ddlEstado.Items[1].Enabled = false;
        }

        /// <summary>
        /// Esta función es importante, ya que el primero la inicial y además hace la fecha final. Además también
        /// evalua si es según la nueva versión que se asigna la fecha final
        /// </summary>
        private void txtFechaIni_TextChanged(object sender, EventArgs e)
        {
            // The message is cleared first, so any text left afterwards comes from this handler or
            // from AsigaFechaFinSemestral.
            lblMensajes.Text = "";

            // The end date is recomputed for every type except the gerentes one, whose dates are
            // entered by hand.
            if (ddlCodEvaluacionTipo.SelectedValue != hfCodTipoGerentes.Value)
                AsigaFechaFinSemestral();

            // In stage mode the dates are only compared and a warning is shown. The first conflict
            // found returns, and the save still checks the stage rules separately.
            if (EsModoEtapas())
            {
                if (!string.IsNullOrEmpty(txtFechaIni.Text) && Validar.EsFecha(txtFechaIni.Text))
                {
                    DateTime fechaIni = DateTime.Parse(txtFechaIni.Text);

                    if (!string.IsNullOrEmpty(txtFechaFin.Text) && Validar.EsFecha(txtFechaFin.Text))
                    {
                        DateTime fechaFin = DateTime.Parse(txtFechaFin.Text);

                        if (fechaIni > fechaFin)
                        {
                            lblMensajes.Text = "La fecha inicial no debe ser mayor a la fecha final.";
                            return;
                        }
                    }

                    if (!string.IsNullOrEmpty(txtFechaCierre.Text) && Validar.EsFecha(txtFechaCierre.Text))
                    {
                        DateTime fechaCierre = DateTime.Parse(txtFechaCierre.Text);

                        if (fechaIni > fechaCierre)
                            lblMensajes.Text = "La fecha inicial no debe ser mayor a la fecha cierre.";
                    }
                }
            }
        }

        private void txtFechaFin_TextChanged(object sender, EventArgs e)
        {
            // Stage mode checks end against start first and stops there on conflict. Otherwise it
            // compares end with close and clears the message when they agree or either date is
            // missing.
            lblMensajes.Text = "";

            if (EsModoEtapas())
            {
                if (!string.IsNullOrEmpty(txtFechaFin.Text) && Validar.EsFecha(txtFechaFin.Text))
                {
                    DateTime fechaFin = DateTime.Parse(txtFechaFin.Text);

                    if (!string.IsNullOrEmpty(txtFechaIni.Text) && Validar.EsFecha(txtFechaIni.Text))
                    {
                        DateTime fechaIni = DateTime.Parse(txtFechaIni.Text);

                        if (fechaIni > fechaFin)
                        {
                            lblMensajes.Text = "La fecha final no debe ser menor a la fecha inicial.";
                            return;
                        }
                    }

                    if (!string.IsNullOrEmpty(txtFechaCierre.Text) && Validar.EsFecha(txtFechaCierre.Text))
                    {
                        DateTime fechaCierre = DateTime.Parse(txtFechaCierre.Text);

                        if (fechaFin > fechaCierre)
                            lblMensajes.Text = "La fecha final no debe ser mayor a la fecha cierre.";
                        else
                            lblMensajes.Text = "";
                    }
                    else
                        lblMensajes.Text = "";
                }
                else
                    lblMensajes.Text = "";
            }
        }

        private void txtFechaCierre_TextChanged(object sender, EventArgs e)
        {
            // Mirrors the end-date handler: close is compared with start, then with end, and only
            // a warning is shown.
            lblMensajes.Text = "";

            if (EsModoEtapas())
            {
                if (!string.IsNullOrEmpty(txtFechaCierre.Text) && Validar.EsFecha(txtFechaCierre.Text))
                {
                    DateTime fechaCierre = DateTime.Parse(txtFechaCierre.Text);

                    if (!string.IsNullOrEmpty(txtFechaIni.Text) && Validar.EsFecha(txtFechaIni.Text))
                    {
                        DateTime fechaIni = DateTime.Parse(txtFechaIni.Text);

                        if (fechaIni > fechaCierre)
                        {
                            lblMensajes.Text = "La fecha cierre no debe ser menor a la fecha inicial.";
                            return;
                        }
                    }

                    if (!string.IsNullOrEmpty(txtFechaFin.Text) && Validar.EsFecha(txtFechaFin.Text))
                    {
                        DateTime fechaFin = DateTime.Parse(txtFechaFin.Text);

                        if (fechaFin > fechaCierre)
                            lblMensajes.Text = "La fecha cierre no debe ser menor a la fecha final.";
                        else
                            lblMensajes.Text = "";
                    }
                    else
                        lblMensajes.Text = "";
                }
                else
                    lblMensajes.Text = "";
            }
        }

        /// <summary>
        /// Busca la fecha final de acuerdo a la fecha inicial para las evaluaciones semestrales
        /// </summary>
        public void AsigaFechaFinSemestral()
        {
            // Validation problems and parse errors are both turned into exceptions and shown in
            // the label by the catch at the end.
            try
            {
                String sMensaje = string.Empty;
                // The three dates are checked in order and only the first invalid one is reported.
                // An invalid start also clears end and close, since they would be derived from it.
                if (!string.IsNullOrEmpty(txtFechaIni.Text) && !Validar.EsFecha(txtFechaIni.Text))
                {
                    sMensaje = "La Fecha Inicial no es válida";
                    txtFechaFin.Text = string.Empty;
                    txtFechaCierre.Text = string.Empty;
                }
                else if (!string.IsNullOrEmpty(txtFechaFin.Text) && !Validar.EsFecha(txtFechaFin.Text))
                    sMensaje = "La Fecha Final no es válida";
                else if (!string.IsNullOrEmpty(txtFechaCierre.Text) && !Validar.EsFecha(txtFechaCierre.Text))
                    sMensaje = "La Fecha de Cierre no es válida";

                if (!string.IsNullOrEmpty(sMensaje))
                {
                    throw new Exception(sMensaje);
                }

                // Parses the start even when no rule below needs it; an empty start throws a
                // FormatException, whose message the catch shows.
                DateTime dFechaIni = DateTime.Parse(txtFechaIni.Text);
                DateTime dFechaFin;

                if (ddlCodEvaluacionTipo.SelectedItem.Text.Trim() == "Semestral" && ddlEvaluacionClase.SelectedValue.ToString() == "1")
                {
                    if (EVROLIN.HG.Comun.Validar.EsFecha(this.txtFechaIni.Text) == true)
                    {
                        dFechaIni = DateTime.Parse(txtFechaIni.Text);
                        // The end date is derived with Fecha.SumaDias30 from the start and 180,
                        // and written in short date format.
                        dFechaFin = Fecha.SumaDias30(dFechaIni, 180);
                        txtFechaFin.Text = dFechaFin.ToShortDateString();
                        lblMensajes.Text = "";
                    }
                    else
                    {
                        lblMensajes.Text = "El Formato de la fecha de inicio no es válida";
                    }
                }
                else if (ddlCodEvaluacionTipo.SelectedItem.Text == "Período de Prueba" && ddlEvaluacionClase.SelectedValue.ToString() == "1")
                {
                    if (EVROLIN.HG.Comun.Validar.EsFecha(this.txtFechaIni.Text) == true)
                    {
                        dFechaIni = DateTime.Parse(txtFechaIni.Text);
                        dFechaFin = Fecha.SumaDias30(dFechaIni, 180);	//Esta fecha final debe ser la real 
                        txtFechaFin.Text = dFechaFin.ToShortDateString();
                        lblMensajes.Text = "";
                    }
                    else
                        lblMensajes.Text = "El Formato de la fecha de inicio no es válida";
                }
                else if (ddlCodEvaluacionTipo.SelectedItem.Text == "Anual" && ddlEvaluacionClase.SelectedValue.ToString() == "1")
                {
                    if (EVROLIN.HG.Comun.Validar.EsFecha(this.txtFechaIni.Text) == true)
                    {
                        // The annual end is derived with 360 through Fecha.SumaDias30. The close
                        // box is emptied so the user enters it, and
                        // ValidaEvaluacionAdministrativoSemestral later requires it to fall after
                        // the end.
                        dFechaFin = Fecha.SumaDias30(dFechaIni, 360);	//Esta fecha final debe ser la real
                        DateTime dFechaCierre1 = Fecha.SumaDias30(dFechaIni, 375);
                        txtFechaFin.Text = dFechaFin.ToShortDateString();
                        txtFechaCierre.Text = "";
                        lblMensajes.Text = "";
                    }
                    else
                        lblMensajes.Text = "El Formato de la fecha de inicio no es válida";
                }
                else if (ddlCodEvaluacionTipo.SelectedItem.Text == "Inferior a un año" && ddlEvaluacionClase.SelectedValue.ToString() == "1")
                {
                    if (EVROLIN.HG.Comun.Validar.EsFecha(this.txtFechaIni.Text) == true)
                    {
                        // No end date is derived for periods under one year, so both end and close
                        // are cleared for manual entry.
                        txtFechaFin.Text = "";
                        txtFechaCierre.Text = "";
                        lblMensajes.Text = "";
                    }
                    else
                        lblMensajes.Text = "El Formato de la fecha de inicio no es válida";
                }
                else if (ddlCodEvaluacionTipo.SelectedValue == "8" && ddlEvaluacionClase.SelectedValue == "1")
                {
                    if (EVROLIN.HG.Comun.Validar.EsFecha(txtFechaIni.Text))
                    {
                        dFechaFin = Fecha.SumaDias30(dFechaIni, 360);	//Esta fecha final debe ser la real
                        txtFechaFin.Text = dFechaFin.ToShortDateString();
                        txtFechaCierre.Text = string.Empty;
                        lblMensajes.Text = string.Empty;
                    }
                    else
                    {
                        lblMensajes.Text = "El Formato de la fecha de inicio no es válida";
                    }
                }
                else if (ddlEvaluacionClase.SelectedValue == hfCodClaseRamaJudicial.Value)
                {
                    // For the rama judicial class, CalculoPeriodo fills the follow-up, end and
                    // close dates from the server calculation.
                    if (Validar.EsFecha(txtFechaIni.Text))
                        CalculoPeriodo();
                    else
                        lblMensajes.Text = "El Formato de la fecha de inicio no es válida";
                }

                // Runs after any branch above, so for class 1 Anual from the threshold year on,
                // ValidaVersion recomputes the end date and empties the close date again.
                ValidaVersion();
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }

        public void ValidaVersion()
        {
            // Class 2 Anual returns here, leaving the checkbox and dates exactly as the caller
            // left them.
            if (ddlEvaluacionClase.SelectedValue.ToString() == "2" && ddlCodEvaluacionTipo.SelectedItem.Text == "Anual")
                return;

            // When the start is empty or invalid, FechaInicio stays at year 1. It then misses both
            // year tests and ends in the final branch, which checks the box.
            DateTime FechaInicio = new DateTime();
            FechaInicio = default(DateTime);
            DateTime dFechaFin;
            DateTime dFechaCierre1;

            if (!string.IsNullOrEmpty(txtFechaIni.Text) && Validar.EsFecha(txtFechaIni.Text))
            {
                FechaInicio = DateTime.Parse(txtFechaIni.Text);
            }

            // From the hard-coded threshold year on, the previous-version option is unchecked and
            // locked; some class 1 types also get their end date recomputed and their close date
            // cleared.
            if (FechaInicio.Year >= 2017)
            {
                if (ddlEvaluacionClase.SelectedValue.ToString() == "1" && ddlCodEvaluacionTipo.SelectedItem.Text == "Anual")
                {
                    if (ddlCodEvaluacionTipo.SelectedItem.Text != "(todo)")
                    {
                        dFechaFin = Fecha.SumaDias30(FechaInicio, 360);	//Esta fecha final debe ser la real
                        dFechaCierre1 = Fecha.SumaDias30(FechaInicio, 375);
                        txtFechaFin.Text = dFechaFin.ToShortDateString();
                        txtFechaCierre.Text = "";
                        lblMensajes.Text = "";
                    }
                }
                else if (ddlEvaluacionClase.SelectedValue.ToString() == "1" && ddlCodEvaluacionTipo.SelectedItem.Text == "Periodo de Prueba")
                {
                    if (ddlCodEvaluacionTipo.SelectedItem.Text != "(todo)")
                    {
                        dFechaFin = Fecha.SumaDias30(FechaInicio, 180);	//Esta fecha final debe ser la real
                        dFechaCierre1 = Fecha.SumaDias30(FechaInicio, 195);
                        txtFechaFin.Text = dFechaFin.ToShortDateString();
                        txtFechaCierre.Text = "";
                        lblMensajes.Text = "";
                    }
                }

                chkVersionAnterior.Checked = false;
                chkVersionAnterior.Enabled = false;
            }
            else if (ddlEvaluacionClase.SelectedValue.ToString() == "2" && ddlCodEvaluacionTipo.SelectedItem.Text == "Periodo de Prueba" && FechaInicio.Year >= 2012 && FechaInicio.Year < 2017)
            {
                chkVersionAnterior.Checked = false;
                chkVersionAnterior.Enabled = false;
            }
            else
            {
                // Any other case checks and locks the box, so the older version is forced.
                chkVersionAnterior.Checked = true;
                chkVersionAnterior.Enabled = false;
            }

            // The gerentes pair and the rama judicial class are unchecked last, overriding every
            // branch above.
            if (ddlEvaluacionClase.SelectedValue == hfCodClaseGerentes.Value
                && ddlCodEvaluacionTipo.SelectedValue == hfCodTipoGerentes.Value)
                chkVersionAnterior.Checked = false;

            if (ddlEvaluacionClase.SelectedValue == hfCodClaseRamaJudicial.Value)
                chkVersionAnterior.Checked = false;

        }

        private void HabilitarFechasAdicionales()
        {
            // In stage mode the fixed date panel is hidden and all its fields are emptied, so none
            // of those dates reach the insert or update calls, which read them from these text
            // boxes.
            if (EsModoEtapas())
            {
                pnlFechas.Visible = false;
                pnlEtapas.Visible = true;

                txtFechaConcertacion.Text = "";
                txtFechaSeguimiento1.Text = "";
                txtFechaSeguimiento2.Text = "";
                txtFechaSeguimiento3.Text = "";
                txtFechaSeguimiento4.Text = "";
                txtFechaCalificacion.Text = "";
                txtFechaCalificacion2.Text = "";

                // Refrescar etapas
                BindEtapas();
            }
            else
            {
                pnlEtapas.Visible = false;
                pnlFechas.Visible = true;

                // Configuration entries 6196 and 6197 give the gerencial class and type codes,
                // read each time this runs. Their defaults are "1" and "8".
                decimal CodigoClaseGerencial = Convert.ToDecimal(Motor.LeerConfiguracion(6196, "1"));
                decimal CodigoTipoGerencial = Convert.ToDecimal(Motor.LeerConfiguracion(6197, "8"));

                // Branches are tested in order and the first match sets the panel. Each branch
                // sets only some of the inner sections, so a section hidden by one branch stays as
                // it was unless a later call sets it again.
                if (ddlEvaluacionClase.SelectedValue == "2" && ddlCodEvaluacionTipo.SelectedValue == "3") // Evaluaciones Docentes período de Practica
                {
                    pnlFechas.Visible = false;
                }
                else if (ddlEvaluacionClase.SelectedValue == "2" && ddlCodEvaluacionTipo.SelectedValue == "5") // Evaluaciones Docentes inferior a un año
                {
                    pnlFechas.Visible = true;
                    fechaSeguimiento3.Visible = false;
                    pnlFechaCalificacion2.Visible = false;
                    lblFechaCalificacion.Text = "Fecha Calificación";
                }
                else if (ddlEvaluacionClase.SelectedValue == CodigoClaseGerencial.ToString() && ddlCodEvaluacionTipo.SelectedValue == CodigoTipoGerencial.ToString()) // Evaluación Docentes gerenciales
                {
                    pnlFechas.Visible = true;
                    pnlFechaCalificacion2.Visible = true;
                    fechaSeguimiento3.Visible = false;
                    lblFechaCalificacion.Text = "Fecha calificación I semestre";
                }
                else if (ddlEvaluacionClase.SelectedValue == hfCodClaseGerentes.Value
                        && ddlCodEvaluacionTipo.SelectedValue == hfCodTipoGerentes.Value) // Otras EMpleado - Gerencial de desempeño
                {
                    pnlFechas.Visible = true;
                    pnlFechaCalificacion2.Visible = true;
                    lblFechaCalificacion.Text = "Fecha calificación I semestre";
                    fechaSeguimiento3.Visible = true;
                    chkVersionAnterior.Checked = false;
                }
                else if (ddlEvaluacionClase.SelectedValue == hfCodClaseRamaJudicial.Value) // Evaluaciones Rama Judicial
                {
                    // For the rama judicial class the concertation field is hidden and emptied,
                    // while follow-ups 3 and 4 are shown. This matches validarFormulario skipping
                    // the concertation check for that class.
                    pnlFechas.Visible = true;
                    pnlFechaCalificacion2.Visible = false;
                    fechaConcertacion.Visible = false;
                    fechaSeguimiento3.Visible = true;
                    fechaSeguimiento4.Visible = true;
                    txtFechaConcertacion.Text = string.Empty;
                    chkVersionAnterior.Checked = false;
                    lblFechaCalificacion.Text = "Fecha Calificación";
                }
                else if (ddlEvaluacionClase.SelectedValue != hfCodClaseRamaJudicial.Value)
                {
                    if (pnlFechas.Visible)
                    {
                        fechaSeguimiento4.Visible = false;

                        // The label classes are reset and then set to the optional style, so
                        // follow-ups 1 to 3 show as not required.
                        lblFechaseguimiento1.CssClass = "";
                        lblFechaseguimiento2.CssClass = "";
                        lblFechaseguimiento3.CssClass = "";

                        lblFechaseguimiento1.CssClass = "FormaEtiquetaOpcional";
                        lblFechaseguimiento2.CssClass = "FormaEtiquetaOpcional";
                        lblFechaseguimiento3.CssClass = "FormaEtiquetaOpcional";

                        lblFechaCalificacion.Text = "Fecha Calificación";
                    }
                }
                else // No deberia pasar
                {
                    pnlFechas.Visible = false;
                    pnlFechaCalificacion2.Visible = false;
                    fechaSeguimiento3.Visible = false;

                    txtFechaConcertacion.Text = string.Empty;
                    txtFechaSeguimiento1.Text = string.Empty;
                    txtFechaSeguimiento2.Text = string.Empty;
                    txtFechaSeguimiento3.Text = string.Empty;
                    txtFechaSeguimiento4.Text = string.Empty;
                    txtFechaCalificacion.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Esta función es smpre la primera en ejecutarse y permite verificar la configuración de los botones de navegar
        /// </summary>	
        public override void Configuracion()
        {
            // The first argument is true when the ESTADO request parameter equals "R". The
            // remaining three are passed as true.
            ConfigurarBotones(Page.Request.Params["ESTADO"] == "R" ? true : false,
                    // Ocultar el botón Modificar
                    true,
                    // Ocultar el botón Eliminar
                    true,
                    // Ocultar el botón Consultar
                    true);
        }

        /// <summary>
        /// Este método Elimina una evaluacion
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // The code is passed to EvaluacionPrc.Eliminar as the raw request string. After
            // success, the redirect reports mode "D"; errors are shown in the label.
            string dConsecutivo = Page.Request.Params["CODEVALUACION"];
            try
            {
                using (EvaluacionPrc evaluacionPrc = new EvaluacionPrc(Motor))
                {
                    evaluacionPrc.Eliminar(dConsecutivo);

                    RedireccionDesdeCRUD(null, null, "S", "D", null);
                }
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Asigna los valores los campos del formulario, tomando como referencia los datos modelo
        /// </summary>
        private void CargarFechaAdicionales(decimal codEvaluacion)
        {
            // Called after CargarDatos, so follow-up dates 1 to 4 end up showing the model's
            // values, or blank where the model has none.
            using (EvaluacionPrc evaluacionPrc = new EvaluacionPrc(Motor))
            {
                Evaluacion_MED evaluacionModelo = evaluacionPrc.SeleccionarModelo(codEvaluacion);

                // The value is turned to text and parsed back with Convert.ToDateTime, so both
                // steps use the current culture before formatting as a short date.
                if (evaluacionModelo.FECHASEGUIMIENTO1.HasValue)
                    txtFechaSeguimiento1.Text = (Convert.ToDateTime(evaluacionModelo.FECHASEGUIMIENTO1.ToString()).ToShortDateString());
                else
                    txtFechaSeguimiento1.Text = "";

                if (evaluacionModelo.FECHASEGUIMIENTO2.HasValue)
                    txtFechaSeguimiento2.Text = (Convert.ToDateTime(evaluacionModelo.FECHASEGUIMIENTO2.ToString()).ToShortDateString());
                else
                    txtFechaSeguimiento2.Text = "";

                if (evaluacionModelo.FECHASEGUIMIENTO3.HasValue)
                    txtFechaSeguimiento3.Text = (Convert.ToDateTime(evaluacionModelo.FECHASEGUIMIENTO3.ToString()).ToShortDateString());
                else
                    txtFechaSeguimiento3.Text = "";

                if (evaluacionModelo.FECHASEGUIMIENTO4.HasValue)
                    txtFechaSeguimiento4.Text = (Convert.ToDateTime(evaluacionModelo.FECHASEGUIMIENTO4.ToString()).ToShortDateString());
                else
                    txtFechaSeguimiento4.Text = "";
            }
        }

        private void HabilitarInterpretacion()
        {
            // Only disables the interpretation combo; nothing here enables it again.
            if (ddlEvaluacionClase.SelectedValue == hfCodClaseRamaJudicial.Value)
                ddlCodEvaluacionInterpretacion.Enabled = false;
        }

        private void CalculoPeriodo()
        {
            using (EvaluacionPrc evaluacionPrc = new EvaluacionPrc(Motor))
            {
                // The server computes the rama judicial period from the start date text, the rama
                // judicial class code and the selected type. The follow-up, end and close boxes
                // are overwritten with the strings it returns.
                IntervalosMeses intervalo = evaluacionPrc.CalculoPeriodoRamaJudicial(this.txtFechaIni.Text, hfCodClaseRamaJudicial.Value, ddlCodEvaluacionTipo.SelectedValue);

                txtFechaSeguimiento1.Text = intervalo.FechaSeguimiento1;
                txtFechaSeguimiento2.Text = intervalo.FechaSeguimiento2;
                txtFechaSeguimiento3.Text = intervalo.FechaSeguimiento3;
                txtFechaSeguimiento4.Text = intervalo.FechaSeguimiento4;
                txtFechaFin.Text = intervalo.FechaFin;
                txtFechaCierre.Text = intervalo.FechaCierre;
            }
        }

        #region ETAPAS
        /// <summary>
        /// Stage calendar kept in ViewState across postbacks. The getter stores a new empty list on
        /// first access, so callers get a list back. Changes made to the returned list or its items
        /// persist because the same instance stays in ViewState until it is saved. Items must
        /// remain serializable for ViewState.
        /// </summary>
        private List<EtapaFechaItem> EtapasAgregadas
        {
            get
            {
                object o = ViewState["EtapasAgregadas"];
                if (o == null)
                {
                    var lst = new List<EtapaFechaItem>();
                    ViewState["EtapasAgregadas"] = lst;
                    return lst;
                }
                return (List<EtapaFechaItem>)o;
            }
            set { ViewState["EtapasAgregadas"] = value; }
        }

        private bool EsModoEtapas()
        {
            // Configuration entries 9440 and 9441 (defaults "1" and "36") are read on every call
            // and compared as decimal text. For example, "36" becomes 36, then "36", which matches
            // a selected type value of "36".
            decimal codigoEvaluacionClaseEtapas = Convert.ToDecimal(Motor.LeerConfiguracion(9440, "1"));
            decimal codigoEvaluacionTipoEtapas = Convert.ToDecimal(Motor.LeerConfiguracion(9441, "36"));
            return ddlEvaluacionClase.SelectedValue == codigoEvaluacionClaseEtapas.ToString()
                && ddlCodEvaluacionTipo.SelectedValue == codigoEvaluacionTipoEtapas.ToString();
        }

        private void CargarEtapasDDL()
        {
            // Rebinding replaces every item, which clears the selection and re-enables items
            // disabled by BindEtapas.
            Etapa LsSelEtapa = new Etapa(Motor, false);

            LsSelEtapa.CargarDatos();
            ddlEtapa.DataSource = LsSelEtapa.DataSource;
            ddlEtapa.DataTextField = LsSelEtapa.DataTextField;
            ddlEtapa.DataValueField = LsSelEtapa.DataValueField;
            ddlEtapa.DataBind();
        }

        private void BindEtapas()
        {
            // The grid shows the ViewState list, then combo items whose code is already in it are
            // disabled so a stage cannot be chosen twice. Items whose value is not a decimal are
            // left unchanged.
            gvEtapas.DataSource = EtapasAgregadas;
            gvEtapas.DataBind();

            // Bloquear etapas ya agregadas en el combo
            foreach (ListItem li in ddlEtapa.Items)
            {
                decimal cod;
                if (decimal.TryParse(li.Value, out cod))
                    li.Enabled = !EtapasAgregadas.Any(x => x.CodEtapa == cod);
            }
        }

        protected void btnAgregarEtapa_Click(object sender, EventArgs e)
        {
            decimal codEtapa;
            decimal codEtapaEdicion;

            // Checks run in order and return at the first failure with its message: stage
            // selection, the three dates, their order, then the limits set by the evaluation.
            lblMensajes.Text = "";

            if (string.IsNullOrWhiteSpace(ddlEtapa.SelectedValue))
            {
                lblMensajes.Text = "Debe seleccionar una etapa.";
                return;
            }
            if (!decimal.TryParse(ddlEtapa.SelectedValue, out codEtapa))
            {
                lblMensajes.Text = "Etapa inválida.";
                return;
            }

            DateTime fi, ff, fl;

            if (!TryParseFechaStrict(txtEtapaFechaInicio.Text, out fi))
            {
                lblMensajes.Text = "Fecha Inicio no es válida.";
                return;
            }
            if (!TryParseFechaStrict(txtEtapaFechaFin.Text, out ff))
            {
                lblMensajes.Text = "Fecha Fin no es válida.";
                return;
            }
            // The close date is optional. When empty, fl is DateTime.MinValue, which the checks
            // below and ValidarFechasEtapasVsEvaluacion treat as no close date.
            if (!TryParseFechaStrict(txtEtapaFechaLimite.Text, out fl, opcional: true))
            {
                lblMensajes.Text = "Fecha de Cierre no es válida.";
                return;
            }

            if (ff < fi)
            {
                lblMensajes.Text = "La Fecha Fin no puede ser menor que la Fecha Inicio.";
                return;
            }

            if (DateTime.MinValue != fl && fl < ff)
            {
                lblMensajes.Text = "La Fecha de Cierre no puede ser menor que la Fecha Fin.";
                return;
            }

            // Evaluation limits are only enforced when the evaluation start, and for the close
            // checks also the close, are filled in and valid. Otherwise the stage is accepted on
            // its own dates.
            if (!string.IsNullOrEmpty(txtFechaIni.Text) && Validar.EsFecha(txtFechaIni.Text))
            {
                DateTime fechaIniEva = DateTime.Parse(txtFechaIni.Text);
                if (fechaIniEva > fi)
                {
                    lblMensajes.Text = "La fecha inicio de la etapa no debe ser menor a la fecha inicial de la evaluación.";
                    return;
                }

                if (!string.IsNullOrEmpty(txtFechaCierre.Text) && Validar.EsFecha(txtFechaCierre.Text))
                {
                    DateTime fechaCierreEva = DateTime.Parse(txtFechaCierre.Text);
                    if (DateTime.MinValue != fl && fl > fechaCierreEva)
                    {
                        lblMensajes.Text = "La fecha de cierre de la etapa no debe ser mayor a la fecha cierre de la evaluación.";
                        return;
                    }

                    if (ff > fechaCierreEva)
                    {
                        lblMensajes.Text = "La fecha de fin de la etapa no debe ser mayor a la fecha cierre de la evaluación.";
                        return;
                    }
                }
            }

            var nombreEtapa = ddlEtapa.SelectedItem?.Text ?? "";

            // A numeric hidden value means the row is being edited; an empty value means a new
            // stage is being added.
            var isEdit = decimal.TryParse(hfEtapaEditCod.Value, out codEtapaEdicion);

            if (!isEdit)
            {
                // Stage codes are unique in the list, so a second add of the same code is refused.
                if (EtapasAgregadas.Any(x => x.CodEtapa == codEtapa))
                {
                    lblMensajes.Text = "Esta etapa ya fue agregada.";
                    return;
                }

                EtapasAgregadas.Add(new EtapaFechaItem
                {
                    CodEtapa = codEtapa,
                    NombreEtapa = nombreEtapa,
                    FechaInicio = fi,
                    FechaFin = ff,
                    FechaLimite = fl
                });

                LimpiarFormularioEtapa();
                BindEtapas();
            }
            else
            {
                // Editing changes only the three dates. The code and name stay, since the combo is
                // disabled while editing.
                var item = EtapasAgregadas.FirstOrDefault(x => x.CodEtapa == codEtapaEdicion);
                if (item == null)
                {
                    lblMensajes.Text = "No se encontró la etapa a actualizar.";
                    LimpiarFormularioEtapa();
                    BindEtapas();
                    return;
                }

                item.FechaInicio = fi;
                item.FechaFin = ff;
                item.FechaLimite = fl;

                LimpiarFormularioEtapa();
                BindEtapas();
            }
        }
        /// <summary>
        /// Parses a date with the current culture's short date pattern, exactly. With opcional,
        /// empty or blank input succeeds with DateTime.MinValue; years before yearMin, or after
        /// yearMax when given, are rejected.
        /// </summary>
        private bool TryParseFechaStrict(
    string input,
    out DateTime fecha,
    int yearMin = 1970,       // ajusta según tu dominio (ej. 1900 o 2000)
    int? yearMax = null,      // opcional (ej. 2100)
    bool opcional = false)    // si true, permite vacío y retorna MinValue y true
        {
            fecha = default(DateTime);

            // Vacío
            if (!opcional && string.IsNullOrWhiteSpace(input))
                return false;

            if (opcional && string.IsNullOrWhiteSpace(input))
            {
                fecha = DateTime.MinValue;
                return true;
            }

            // The pattern comes from the current culture, but the text is parsed with invariant
            // culture, so "/" in the pattern matches a literal slash. For a pattern "dd/MM/yyyy",
            // text laid out year-first fails.
            input = input.Trim();

            // Ej. "dd/MM/yyyy" o "MM/dd/yyyy", etc.
            var pattern = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;

            // Aplica el patrón exactamente (sin tolerancias raras)
            if (!DateTime.TryParseExact(
                    input,
                    pattern,
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.None,   // <-- strict de verdad
                    out fecha))
            {
                return false;
            }

            // Rango razonable
            if (fecha.Year < yearMin) return false;
            if (yearMax.HasValue && fecha.Year > yearMax.Value) return false;

            return true;
        }


        protected void btnCancelarEdicionEtapa_Click(object sender, EventArgs e)
        {
            // Returns the stage form to add mode without changing the stage list.
            LimpiarFormularioEtapa();
        }

        protected void gvEtapas_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            decimal codEtapa;

            // Grid commands are ignored while the stage start box is disabled.
            if (!txtEtapaFechaInicio.Enabled)
                return;

            // The command argument must parse as the stage code; otherwise the command is ignored.
            if (!decimal.TryParse(e.CommandArgument?.ToString(), out codEtapa))
                return;

            if (e.CommandName == "DEL_ETAPA")
            {
                // Deleting the stage that is open for editing first resets the form, so a later
                // update cannot target a removed code.
                if (hfEtapaEditCod.Value == codEtapa.ToString())
                    LimpiarFormularioEtapa();

                // A new filtered list is assigned back to ViewState, and BindEtapas then
                // re-enables the removed stage in the combo.
                EtapasAgregadas = EtapasAgregadas.Where(x => x.CodEtapa != codEtapa).ToList();
                BindEtapas();
            }
            else if (e.CommandName == "EDIT_ETAPA")
            {
                var item = EtapasAgregadas.FirstOrDefault(x => x.CodEtapa == codEtapa);
                if (item == null) return;

                // Rebinding restores the stage's combo item, which BindEtapas had disabled because
                // it is already in the list, so it can be selected while editing.
                CargarEtapasDDL();

                ddlEtapa.SelectedValue = item.CodEtapa.ToString();
                // Dates are shown as dd/MM/yyyy, and an empty close date is shown for MinValue. On
                // save, TryParseFechaStrict reads them back with the culture's short date pattern.
                txtEtapaFechaInicio.Text = item.FechaInicio.ToString("dd/MM/yyyy");
                txtEtapaFechaFin.Text = item.FechaFin.ToString("dd/MM/yyyy");
                txtEtapaFechaLimite.Text = item.FechaLimite == DateTime.MinValue ? "" : item.FechaLimite.ToString("dd/MM/yyyy");

                ddlEtapa.Enabled = false;
                // Storing the code switches btnAgregarEtapa_Click to update mode for this stage.
                hfEtapaEditCod.Value = item.CodEtapa.ToString();

                btnAgregarEtapa.Text = "Actualizar";

                lblMensajes.Text = "";

                btnCancelarEdicionEtapa.Visible = true;
            }
        }

        private void CargarCalendarioEtapas(decimal codEvaluacion)
        {
            using (EvaluacionPrc evaluacionPrc = new EvaluacionPrc(Motor))
            {
                // A null result is treated as an empty calendar. Names come from the stage combo,
                // so it must already be bound; a code missing from the combo is shown as "Etapa"
                // plus its code.
                var lst = evaluacionPrc.SeleccionarCalendario(codEvaluacion) ?? new List<EtapaFechaItem>();

                foreach (var etapa in lst)
                {
                    var li = ddlEtapa.Items.FindByValue(etapa.CodEtapa.ToString());
                    etapa.NombreEtapa = li != null
                        ? li.Text
                        : "Etapa " + etapa.CodEtapa.ToString();
                }

                // Replaces whatever list ViewState held, then refreshes the grid and combo.
                EtapasAgregadas = lst;
                BindEtapas();
            }
        }

        private void LimpiarFormularioEtapa()
        {
            // Resets every field that btnAgregarEtapa_Click and the edit command read, so the next
            // click adds a new stage.
            ddlEtapa.Enabled = true;
            ddlEtapa.ClearSelection();
            txtEtapaFechaInicio.Text = "";
            txtEtapaFechaFin.Text = "";
            txtEtapaFechaLimite.Text = "";
            hfEtapaEditCod.Value = "";
            btnAgregarEtapa.Text = "Agregar";
            btnAgregarEtapa.CssClass = "btn btn-primary btn-block";
            btnCancelarEdicionEtapa.Visible = false;
        }

        private void ValidarFechasEtapasVsEvaluacion()
        {
            // Both dates are parsed without a check; validarFormulario has already required them
            // before saving reaches this call.
            DateTime fechaIniEva = DateTime.Parse(txtFechaIni.Text);
            DateTime fechaCierreEva = DateTime.Parse(txtFechaCierre.Text);

            // The first stage breaking a rule throws with its name, and btnAceptar_Click shows
            // that message without saving.
            foreach (var etapa in EtapasAgregadas)
            {
                if (fechaIniEva > etapa.FechaInicio)
                {
                    throw new ApplicationException("La fecha inicio de la etapa " + etapa.NombreEtapa + " no puede ser menor a la fecha inicial de la evaluación.");
                }

                if (DateTime.MinValue != etapa.FechaLimite && etapa.FechaLimite > fechaCierreEva)
                {
                    throw new ApplicationException("La fecha de cierre de la etapa " + etapa.NombreEtapa + " no debe ser mayor a la fecha cierre de la evaluación.");
                }

                if (etapa.FechaFin > fechaCierreEva)
                {
                    throw new ApplicationException("La fecha de fin de la etapa " + etapa.NombreEtapa + " no debe ser mayor a la fecha cierre de la evaluación.");
                }
            }
        }

        private void ValidarEvaluacionIniciada()
        {
            // Only activation is checked. When ValidarEvaluacion returns false for this code, the
            // update is stopped with an exception before anything is written.
            if (ddlEstado.SelectedValue == "A")
            {
                using (EvaluacionAdmProvisionalPrc evaluacionAdmProvisionalPrc = new EvaluacionAdmProvisionalPrc(Motor))
                {
                    if (!evaluacionAdmProvisionalPrc.ValidarEvaluacion(Convert.ToDecimal(txtCodEvaluacion.Text)))
                        throw new ApplicationException("Debe asignar empleados a la evaluación antes de activarla");
                }
            }
        }
        #endregion
    }
}
