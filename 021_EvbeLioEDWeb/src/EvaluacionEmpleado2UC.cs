/*
 * Web Forms user control that creates or edits one employee evaluation record, identified by
 * evaluation code, employee code and sequence. Init builds a shared Motor from the session
 * certificate. Page_Load checks anti-forgery on postbacks, reads Modo and, in mode U, parses the
 * three keys and loads the record into the form. Code and date TextChanged handlers cascade
 * through BuscarVinculacion and ValidacionFechas to fill the bond, city, position, dependency,
 * supervisor, evaluator and evaluated days. btnAceptar_Click revalidates, inserts or updates, then
 * redirects, while grid commands redirect to child editors or delete rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Helpers;
using System.Web.Mvc;
using EVROLIN.HG.Comun;
using System.Data.SqlClient;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.ED.BD;
using EvbeLio.ED.Proceso;
using DataException = System.Data.DataException;

namespace EvbeLio.ED.Web {
    /// <summary>
    ///		Descripción breve de EvaluacionEmpleado2UC.
    /// </summary>
    public class EvaluacionEmpleado2UC : IUserControl
    {
        /// <summary>
        /// Controls defined in the markup. ASP.NET fills these protected fields by matching control
        /// IDs, so a field renamed here must also be renamed in the markup. The handlers wired in
        /// InitializeComponent expect each of them to exist.
        /// </summary>
        protected System.Web.UI.WebControls.DataGrid dgEvaluacionEmpleadoAtributoFlt;
        protected System.Web.UI.WebControls.Button btnNuevaUnidad;
        protected System.Web.UI.WebControls.Button btnNuevoSeguimiento;
        protected System.Web.UI.WebControls.DataGrid dgEvalEmpleadoSeguimientoFlt;
        protected System.Web.UI.WebControls.DataGrid dgEvalEmpleadoRecursoFlt;
        protected System.Web.UI.WebControls.Button btnNuevoRecurso;
        protected System.Web.UI.WebControls.DropDownList ddlTipo;
        protected System.Web.UI.WebControls.TextBox txtFechaCorte;
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected System.Web.UI.WebControls.Button btnCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        protected System.Web.UI.WebControls.TextBox txtCodCiudad;
        protected System.Web.UI.WebControls.Button btnCodCiudad;
        protected System.Web.UI.WebControls.TextBox txtCiudad;
        protected System.Web.UI.WebControls.TextBox txtCargoEmpresa;
        protected System.Web.UI.WebControls.DropDownList ddlCodEvaluacionMotivo;
        protected System.Web.UI.WebControls.TextBox txtCodJefeInmediato;
        protected System.Web.UI.WebControls.Button btnCodJefeInmediato;
        protected System.Web.UI.WebControls.TextBox txtJefeInmediato;
        protected System.Web.UI.WebControls.TextBox txtCodEvaluador;
        protected System.Web.UI.WebControls.Button btnCodEvaluador;
        protected System.Web.UI.WebControls.TextBox txtEvaluador;
        protected System.Web.UI.WebControls.TextBox txtEmpleoJefeInmediato;
        protected System.Web.UI.WebControls.TextBox txtEmpleoEvaluador;
        protected System.Web.UI.WebControls.TextBox txtAreaJefeInmediato;
        protected System.Web.UI.WebControls.TextBox txtAreaEvaluador;
        protected System.Web.UI.WebControls.TextBox txtDias;
        protected System.Web.UI.WebControls.TextBox txtCalificacionControlInterno;
        protected System.Web.UI.WebControls.TextBox txtVinculacionDet;
        protected System.Web.UI.WebControls.TextBox txtNumVinculacion;
        protected System.Web.UI.WebControls.TextBox txtSecuencia;
        protected System.Web.UI.WebControls.TextBox txtEstadoEval;
        protected System.Web.UI.WebControls.TextBox txtCodCargoEmpresa;
        protected System.Web.UI.WebControls.TextBox txtFechaIni;
        protected System.Web.UI.WebControls.TextBox txtFechaFin;
        protected System.Web.UI.WebControls.TextBox txtFechaFirma;
        protected System.Web.UI.WebControls.TextBox txtFechaCompromisos;
        protected System.Web.UI.WebControls.TextBox txtObs;
        protected System.Web.UI.WebControls.TextBox txtPlanMejoramiento;
        protected System.Web.UI.WebControls.DropDownList ddlEstado;
        protected System.Web.UI.WebControls.Button btnCalcular;
        protected System.Web.UI.WebControls.TextBox txtCalificacionEvaluacion;
        protected System.Web.UI.WebControls.TextBox txtCalificacionFinal;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox txtCodEvaluacion;
        protected System.Web.UI.WebControls.Button btnCodEvaluacion;
        protected System.Web.UI.WebControls.TextBox txtEvaluacion;
        protected System.Web.UI.WebControls.DropDownList ddlOrigen;
        protected System.Web.UI.WebControls.DropDownList ddlCauReferencia;
        protected System.Web.UI.WebControls.TextBox txtNivelDicta;
        protected System.Web.UI.WebControls.TextBox txtDependencia;
        protected System.Web.UI.WebControls.TextBox txtPorcentaje;
        protected System.Web.UI.WebControls.TextBox txtCalificacion;
        protected System.Web.UI.WebControls.TextBox txtValoracion;
        protected System.Web.UI.WebControls.Panel pnlDependenciaNivel;
        protected System.Web.UI.WebControls.Panel pnlOrigen;
        protected System.Web.UI.WebControls.Panel pnlReferencia;
        protected System.Web.UI.WebControls.Panel pnlEvaluador;
        protected System.Web.UI.WebControls.Panel pnlInfoEvaluacion;
        protected System.Web.UI.WebControls.Panel pnlPlanMejoramiento;
        protected System.Web.UI.WebControls.Panel pnlCompetencias;
        protected System.Web.UI.WebControls.Panel pnlSeguimiento;
        protected System.Web.UI.WebControls.Panel pnlRecursos;
        protected System.Web.UI.WebControls.Panel pnlMotivoCambioDetalle;
        protected System.Web.UI.WebControls.Panel pnlPorcentajeAnterior;
        protected System.Web.UI.WebControls.Panel pnlPorcentaje;
        protected System.Web.UI.WebControls.TextBox txtPorcentajeNumero;
        protected System.Web.UI.WebControls.TextBox txtPorcentajeConcertado;
        protected System.Web.UI.WebControls.TextBox txtMotivoCambioDetalle;
        protected System.Web.UI.WebControls.Panel pnlMotivoCambio;
        protected System.Web.UI.WebControls.DropDownList ddlMotivoCambio;
        protected System.Web.UI.WebControls.TextBox txtFechaCambio;
        /// <summary>
        /// Hidden fields are posted back with the form, so unlike the private fields below they
        /// keep their values between requests. The two code fields hold the supervisor and
        /// evaluator codes as loaded in mode U. MotivoCambio compares the current textboxes against
        /// this snapshot.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hfCodEmpleadoResponsable;
        protected System.Web.UI.WebControls.HiddenField hfCodEmpleadoEvaluador;
        /// <summary>
        /// Set to "1" or "0" by FillMotivosEvaluacion from the evaluation's class and type.
        /// MotivoCambio, CargarMotivoCambioDetalle and CargarControlesDocenteAnual read it to
        /// switch the panels and fields for that evaluation kind.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hfEsDocentesAnual;
        /// <summary>
        /// Standard filter control. Eliminar touches it only when it is not null, turning off
        /// ValidarEliminar after a failed delete.
        /// </summary>
        protected FiltroEstandarUC FiltroEstandarUC1;

        /// <summary>
        /// Read from the Modo request parameter on every load. "U" loads an existing record and
        /// sends updates, and "I" sends inserts from btnAceptar_Click. Any other value reaches the
        /// fallback message there.
        /// </summary>
        private String sModo;
        /// <summary>
        /// Record keys are parsed from the query string only in mode U. In any other mode they stay
        /// 0, so CargarMotivoCambioDetalle, CargarControlesDocenteAnual, ValidarEstadoEmpleado and
        /// Eliminar query with zeros.
        /// </summary>
        private decimal dCodEvaluacion;
        private decimal dCodEmpleado;
        private decimal dSecuencia;

        /// <summary>
        /// Description and date lookup helpers, all built in EvaluacionEmpleado2UC_Init around the
        /// same Motor. bsBuscarDescripcion is shared by different tables, so callers configure it
        /// right before each Valor call.
        /// </summary>
        private BuscarDescripcion bsBuscarDescripcion;
        private BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
        private BuscarDescripcionEvaluacion bsBuscarDescripcionEvaluacion;
        private BuscarFechaIniEvaluacion bsFechaIni;
        private BuscarFechaFinEvaluacion bsFechaFin;
        /// <summary>
        /// Created from the session certificate in the Init handler. Every BD and Prc object in
        /// this control is constructed with it, so nothing that uses it can run before Init.
        /// </summary>
        private Motor Motor;

        // Variable para indicar si la evaluacion seleccionada tiene referencia de otra evaluacion
        private bool requiereReferencia = false;

        // Variable para permitir la carga de la evaluacion referencia y si la evaluacion Normal tiene  Evaluacion referencia
        private bool tieneReferencia = false;

        // Variable para validar si la versión de la evaluacion seleccionada es vieja
        private bool esVersionAnterior = false;

        // Variable para validar si la evaluación es de período de prueba
        private bool esPeriodoPrueba = false;

        /// <summary>
        /// Used by CargarControlesDocenteAnual to load the motive-of-change list and to turn a
        /// valuation code into its text. It is also created in the Init handler.
        /// </summary>
        ClasesGeneralesPrc _clasesGeneralesPrc;

        // Auto: Codigo que se ejecuta al cargar la página
        private void Page_Load(object sender, System.EventArgs e) {
            // Anti-forgery tokens are checked only on postbacks, since the first request has no
            // posted token. On failure the label gets a message and the exception is rethrown, so
            // nothing else in Page_Load runs for that request.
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
            // Modo is read again on each request rather than kept, because private fields are not
            // preserved across postbacks.
            sModo = Page.Request.Params["Modo"];
            if (sModo == "U") {
                // decimal.Parse throws if a key is missing or not numeric. Nothing here catches
                // it, so a malformed mode-U URL fails the whole page load.
                dCodEvaluacion = decimal.Parse(Page.Request.Params["CODEVALUACION"]);
                dCodEmpleado = decimal.Parse(Page.Request.Params["CODEMPLEADO"]);
                dSecuencia = decimal.Parse(Page.Request.Params["SECUENCIA"]);
                // Se valida si la versión de la evaluación seleccionada es la antigua
                validarVersion(dCodEvaluacion);
            }

            // Startup scripts are registered on every request, postbacks included, so the
            // client-side lookup and delete-confirmation functions exist whenever the buttons
            // below call them.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            // Each lookup button gets a client-side onclick that receives the client IDs of its
            // code and description textboxes, so the popup can write the chosen values back. The
            // employee, supervisor, evaluator and evaluation lookups use the postback variants,
            // which let the matching TextChanged handler run on the server.
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            btnCodCiudad.Attributes.Add("onclick", BuscarJs.BuscarCiudadIl("", txtCodCiudad.ClientID,txtCiudad.ClientID));
            btnCodJefeInmediato.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodJefeInmediato.ClientID, txtJefeInmediato.ClientID));
            btnCodEvaluador.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEvaluador.ClientID, txtEvaluador.ClientID));    
            // The filter string excludes evaluation class 1 from the popup.
            // txtCodEvaluacion_TextChanged configures the same filter for typed codes, so the two
            // must stay identical.
            btnCodEvaluacion.Attributes.Add("onclick", BuscarJs.BuscarEvaluacionConPostBackIl(" codevaluacionclase not in(1)", txtCodEvaluacion.ClientID, txtEvaluacion.ClientID));

            // Para que sólo se ejecute una vez
            if (!Page.IsPostBack) {
            // The origin list is bound before CargarDatos because CargarDatos selects the stored
            // origin by value; binding afterwards would replace the items and lose that selection.
            // On postbacks the list comes back from view state.
            EvaluacionOrigenLsSel cposOrigen = new EvaluacionOrigenLsSel(Motor, false);
                cposOrigen.CargarDatos();
                ddlOrigen.DataSource = cposOrigen.DataSource;
                ddlOrigen.DataTextField = cposOrigen.DataTextField;
                ddlOrigen.DataValueField = cposOrigen.DataValueField;
                ddlOrigen.DataBind();
                if (sModo == "U") {
                    CargarDatos();
                    // The loaded supervisor and evaluator codes are copied only after CargarDatos
                    // has finished. While CargarDatos runs, the supervisor handler calls
                    // MotivoCambio(true) with these hidden fields still blank, so the
                    // motive-of-change panel stays hidden on first load.
                    hfCodEmpleadoResponsable.Value = txtCodJefeInmediato.Text;
                    hfCodEmpleadoEvaluador.Value = txtCodEvaluador.Text;
                }

                CargarControlesDocenteAnual();
            }
        }

        /// <summary>
        /// Sets esVersionAnterior from the evaluation's version marker: only "S" makes it true, and
        /// any other value makes it false. The flag is reset on each request, so Page_Load,
        /// txtCodEvaluacion_TextChanged, btnAceptar_Click and ValidarDatosFormulario each call this
        /// before reading it.
        /// </summary>
        private void validarVersion(decimal dCodEvaluacion)
        {
            using (EvaluacionBD eval = new EvaluacionBD(Motor))
            {
                if (eval.ObtenerVersionEvaluacion(dCodEvaluacion) == "S")
                    esVersionAnterior = true;
                else  
                    esVersionAnterior= false;
            }
        }

        /// <summary>
        /// InitializeComponent runs before base.OnInit because it subscribes the Init handler.
        /// base.OnInit then raises Init, which creates Motor and the lookup helpers before
        /// Page_Load or any change handler needs them.
        /// </summary>
        override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: esta llamada es requerida por el Diseñador de Web Forms ASP.NET.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Método necesario para admitir el Diseñador, no se puede modificar
		///		el contenido de este método con el editor de código.
		/// </summary>
		private void InitializeComponent() {    
            this.txtCodEvaluacion.TextChanged += new System.EventHandler(this.txtCodEvaluacion_TextChanged);
            this.txtFechaCorte.TextChanged += new System.EventHandler(this.txtFechaCorte_TextChanged);
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.txtCodCiudad.TextChanged += new System.EventHandler(this.txtCodCiudad_TextChanged);
            this.txtCodJefeInmediato.TextChanged += new System.EventHandler(this.txtCodJefeInmediato_TextChanged);
            this.txtCodEvaluador.TextChanged += new System.EventHandler(this.txtCodEvaluador_TextChanged);
            this.txtFechaIni.TextChanged += new System.EventHandler(this.txtFechaIni_TextChanged);
            this.txtFechaFin.TextChanged += new System.EventHandler(this.txtFechaFin_TextChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.btnNuevaUnidad.Click += new System.EventHandler(this.btnNuevaUnidad_Click);
            this.dgEvaluacionEmpleadoAtributoFlt.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgEvaluacionEmpleadoAtributoFlt_EditCommand);
            this.dgEvaluacionEmpleadoAtributoFlt.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgEvaluacionEmpleadoAtributoFlt_DeleteCommand);
            this.dgEvaluacionEmpleadoAtributoFlt.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgEvaluacionEmpleadoAtributoFltFlt_ItemDataBound);
            this.btnNuevoSeguimiento.Click += new System.EventHandler(this.btnNuevoSeguimiento_Click);
            this.dgEvalEmpleadoSeguimientoFlt.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgEvalEmpleadoSeguimientoFlt_EditCommand);
            this.dgEvalEmpleadoSeguimientoFlt.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgEvalEmpleadoSeguimientoFlt_DeleteCommand);
            this.dgEvalEmpleadoSeguimientoFlt.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgEvalEmpleadoSeguimientoFlt_ItemDataBound);
            this.btnNuevoRecurso.Click += new System.EventHandler(this.btnNuevoRecurso_Click);
            this.dgEvalEmpleadoRecursoFlt.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgEvalEmpleadoRecursoFlt_EditCommand);
            this.dgEvalEmpleadoRecursoFlt.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgEvalEmpleadoRecursoFlt_DeleteCommand);
            this.dgEvalEmpleadoRecursoFlt.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgEvalEmpleadoRecursoFlt_ItemDataBound);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.EvaluacionEmpleado2UC_Init);
            this.ddlOrigen.SelectedIndexChanged += new System.EventHandler(this.ddlOrigen_SelectedIndexChanged);
		}

        /// <summary>
        /// Origin value "1" needs no reference evaluation. Any other origin shows the reference
        /// panel and fills ddlCauReferencia with candidate evaluations, keyed by the codes
        /// currently in txtCodEvaluacion and txtCodEmpleado. A non-numeric code makes decimal.Parse
        /// throw, which the general catch turns into the label message.
        /// </summary>
        private void ddlOrigen_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlOrigen.SelectedItem.Value!="1")
            {
                requiereReferencia = true;
                pnlReferencia.Visible = true;
                try
                {
                    using (EvaluacionEmpleado2BD eval = new EvaluacionEmpleado2BD(Motor))
                    {
                        DataTable dt = eval.ObtenerEvaluacionReferencia(decimal.Parse(txtCodEvaluacion.Text),
                            decimal.Parse(txtCodEmpleado.Text));
                        // With no rows the list is not rebound, and the exception skips the rest,
                        // so ddlCauReferencia keeps whatever items it already held.
                        // ValidarDatosFormulario rejects the save only when that list is empty.
                        if (dt.Rows.Count < 1)
                        {
                            tieneReferencia = false;
                            throw new 
                                ApplicationException("No se ha encontrado una evaluación Normal para el empleado "+txtCodEmpleado.Text +
                                    " en la evaluación "+txtCodEvaluacion.Text);
                        }
                        // Items show EVALUACIONDESC but carry SECUENCIA as their value.
                        // btnAceptar_Click saves that value as CodEvaluacionReferencia.
                        ddlCauReferencia.DataSource = dt;
                        ddlCauReferencia.DataTextField = "EVALUACIONDESC";
                        ddlCauReferencia.DataValueField = "SECUENCIA";
                        ddlCauReferencia.DataBind();
                        tieneReferencia = true;
                    }
                }
                catch (ApplicationException an)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, an, "ED", "EvaluacionEmpleado2UC");
                }
                catch (Exception ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "ED", "EvaluacionEmpleado2UC");
                }
            }
            else
            {
                requiereReferencia = false;
                pnlReferencia.Visible = false;
            }
        }

        /// <summary>
        /// Wired to Init in InitializeComponent. It reads the Certificado object from session and
        /// builds Motor from it, then builds every lookup helper and _clasesGeneralesPrc on that
        /// same Motor.
        /// </summary>
        private void EvaluacionEmpleado2UC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
            bsBuscarDescripcion = new BuscarDescripcion(Motor);
            bsBuscarDescripcionEvaluacion = new BuscarDescripcionEvaluacion(Motor);
            bsFechaIni = new BuscarFechaIniEvaluacion(Motor);
            bsFechaFin = new BuscarFechaFinEvaluacion(Motor);
            _clasesGeneralesPrc = new ClasesGeneralesPrc(Motor);
        }

        /// <summary>
        /// Fills start and end from the evaluation's configured dates as short date text and copies
        /// the end into the cut-off date. ValidacionFechas may then move the start forward to the
        /// hire date and recomputes days. Setting Text from code does not raise TextChanged, so no
        /// lookups run here. Any parse or lookup failure only shows its message.
        /// </summary>
        private void CargarFechasSugeridas(decimal CodEvaluacion) {
            try {
                txtFechaIni.Text = DateTime.Parse(bsFechaIni.Valor(CodEvaluacion.ToString())).ToShortDateString();
                txtFechaFin.Text = DateTime.Parse(bsFechaFin.Valor(CodEvaluacion.ToString())).ToShortDateString();
                txtFechaCorte.Text = txtFechaFin.Text;
                ValidacionFechas(DateTime.Parse(txtFechaIni.Text), DateTime.Parse(txtFechaFin.Text));
            }
            catch (Exception ex) {
                lblMensajes.Text = ex.Message;
            }

        }

        /// <summary>
        /// Loads the mode-U record into the form, and the order of steps matters. Key textboxes and
        /// ddlTipo are filled before FillMotivosEvaluacion, validaEstado and the grid loaders,
        /// because those read them back from the controls. Any error, including the
        /// ApplicationException for missing employee data, ends the method with its message and
        /// skips later steps such as the suggested dates.
        /// </summary>
        private void CargarDatos() {
            try {
                using (EvaluacionEmpleado2BD eval = new EvaluacionEmpleado2BD(Motor))
                {
                    // Seleccionar loads by the three keys, and the form is filled only when
                    // exactly one row comes back.
                    eval.Seleccionar(dCodEvaluacion, dCodEmpleado, dSecuencia);
                    EvaluacionEmpleado2Ds.EvaluacionEmpleado2_TEDDataTable tabla = 
                        (EvaluacionEmpleado2Ds.EvaluacionEmpleado2_TEDDataTable) eval.DataSource;
                    if (tabla.Rows.Count == 1)
                    {
                        EvaluacionEmpleado2Ds.EvaluacionEmpleado2_TEDRow registro = 
                            (EvaluacionEmpleado2Ds.EvaluacionEmpleado2_TEDRow) tabla.Rows[0];
                        // Selecting through IndexOf(FindByValue(...)) means a stored value missing
                        // from the list gives index -1 and leaves nothing selected instead of
                        // throwing. ddlTipo must be set before FillMotivosEvaluacion, which reads
                        // its selected value in mode U.
                        ddlTipo.SelectedIndex = ddlTipo.Items.IndexOf(
                            ddlTipo.Items.FindByValue(registro.Tipo.ToString()));
                        txtCodEvaluacion.Text = dCodEvaluacion.ToString();
                        // Binds the motive list for this evaluation and sets hfEsDocentesAnual and
                        // esPeriodoPrueba, which later steps and CargarControlesDocenteAnual read.
                        FillMotivosEvaluacion(int.Parse(dCodEvaluacion.ToString()));
                        txtEvaluacion.Text = bsBuscarDescripcionEvaluacion.Valor(txtCodEvaluacion.Text);
                        // validaEstado parses txtCodEvaluacion, filled just above, and stores the
                        // evaluation's state in txtEstadoEval. The grids bound further down read
                        // that state to enable their delete links.
                        validaEstado();
                        txtFechaCorte.Text = registro.FechaCorte.ToShortDateString();
                        txtVinculacionDet.Text = registro.VinculacionDet.ToString();
                        txtNumVinculacion.Text = registro.NumVinculacion.ToString();
                        txtCodEmpleado.Text = dCodEmpleado.ToString() ?? "";
                        txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
                        txtCodEmpleado.Enabled = false;
                        txtSecuencia.Text = dSecuencia.ToString() ?? "";
                        txtCodCargoEmpresa.Text = registro.CodCargoEmpresaEval.ToString();
                        // The position description comes from the stored position code. In the
                        // newer-version block below, both are replaced by values from the
                        // employee's bond.
                        txtCargoEmpresa.Text = eval.ObtieneCargoEmpresa(txtCodCargoEmpresa.Text);
                        ddlCodEvaluacionMotivo.SelectedIndex = ddlCodEvaluacionMotivo.Items.IndexOf(
                            ddlCodEvaluacionMotivo.Items.FindByValue(registro.CodEvaluacionMotivo.ToString()));
                        txtCodCiudad.Text = registro.CodCiudad.ToString();
                        // The shared description helper is pointed at the city table before each
                        // lookup, because other callers configure it differently.
                        bsBuscarDescripcion.Configurar("Ciudad_TH", "CodCiudad", "Ciudad", "");
                        txtCiudad.Text = bsBuscarDescripcion.Valor(txtCodCiudad.Text);
                        txtCodJefeInmediato.Text = registro.CodEmpleadoJefeInmediato.ToString();
                        txtJefeInmediato.Text = bsBuscarDescripcionEmpleado.Valor(txtCodJefeInmediato.Text);
                        txtEmpleoJefeInmediato.Text = registro.EmpleoJefeInmediato.ToString();
                        txtAreaJefeInmediato.Text = registro.AreaJefeInmediato.ToString();
                        // Typed-dataset properties throw on DBNull, so every nullable column is
                        // tested with its Is...Null method before it is read. The evaluator and
                        // its position and area are optional.
                        if (!registro.IsCodEmpleadoEvaluadorNull())
                        {
                            txtCodEvaluador.Text = registro.CodEmpleadoEvaluador.ToString();
                            txtEvaluador.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEvaluador.Text);
                            if (!registro.IsEmpleoEvaluadorNull()) txtEmpleoEvaluador.Text = registro.EmpleoEvaluador.ToString();
                            if (!registro.IsAreaEvaluadorNull()) txtAreaEvaluador.Text = registro.AreaEvaluador.ToString();
                        }
                        txtDias.Text = registro.Dias.ToString();
                        txtFechaIni.Text = registro.FechaIni.ToShortDateString();
                        txtFechaFin.Text = registro.FechaFin.ToShortDateString();
                        if (!registro.IsFechaFirmaNull()) txtFechaFirma.Text = registro.FechaFirma.ToShortDateString();
                        if (!registro.IsFechaCompromisosNull()) txtFechaCompromisos.Text = registro.FechaCompromisos.ToShortDateString();
                        txtCalificacionControlInterno.Text = registro.CalificacionControlInterno.ToString();
                        txtObs.Text = registro.Obs.ToString();
                        txtCalificacionEvaluacion.Text = registro.CalificacionEvaluacion.ToString();
                        txtCalificacionFinal.Text = registro.CalificacionFinal.ToString();
                        if (!registro.IsPlanMejoramientoNull()) txtPlanMejoramiento.Text = registro.PlanMejoramiento.ToString();
                        ddlEstado.SelectedIndex = ddlEstado.Items.IndexOf(
                            ddlEstado.Items.FindByValue(registro.Estado.ToString()));
                        // Si estado evaluacion empleado es cerrado no puede adicionar atributos 
                        // (competencias), seguimientos ni planes de desarrollo
                        if (registro.Estado.ToString()!="V")
                        {
                            btnNuevaUnidad.Enabled = false;
                            btnNuevoSeguimiento.Enabled = false;
                            btnNuevoRecurso.Enabled = false;
                        }
                        // The three grids are bound only after the key textboxes, txtEstadoEval
                        // and ddlEstado are set. The loaders parse the keys, and each
                        // ItemDataBound handler reads both states.
                        CargarDataGridUnidades();
                        CargarDataGridSeguimiento();
                        CargarDataGridRecurso();
                        pnlCompetencias.Visible = true;
                        pnlSeguimiento.Visible = true;
                        pnlRecursos.Visible = true;
                        
                        // Como estamos editando los siguientes campos no se pueden editar
                        txtCodEvaluacion.Enabled = false;
                        btnCodEvaluacion.Enabled = false;
                        txtEvaluacion.Enabled = false;
                        
                        txtCodEmpleado.Enabled = false;
                        btnCodEmpleado.Enabled = false;
                        txtEmpleado.Enabled = false;

                        // -- si estamos trabajando con una evalaucion antigua no mostramos estos objetos como el origen 
                        //de la evaluación, nivel de dependencia o información del evaluador, pues esto no aplicaba. Además
                        // Bloqueamos el campo ciudad, ya que este no se recarga por consulta
                        pnlOrigen.Visible = false;
                        pnlDependenciaNivel.Visible = false;
                        pnlEvaluador.Visible = false;
                        pnlInfoEvaluacion.Visible = false;
                        txtCodCiudad.Enabled = false;
                        btnCodCiudad.Enabled = false;

                        // ObtenerPorcentajeEscala returns the percentage, valuation text and grade
                        // through ref parameters. The zero and empty starting values are what the
                        // boxes show if it leaves them unchanged.
                        decimal porcentaje = 0;
                        decimal calificacion = 0;
                        string valoracion = "";
                        eval.ObtenerPorcentajeEscala(dCodEvaluacion, dCodEmpleado, dSecuencia, ref porcentaje,
                            ref valoracion, ref calificacion);
                        txtPorcentaje.Text = porcentaje.ToString();
                        txtValoracion.Text = valoracion.ToString();
                        txtCalificacion.Text = calificacion.ToString();
                        
                        // For newer-version records, the panels hidden above are shown again and
                        // the bond data is reloaded, so the origin, dependency level and evaluator
                        // blocks reflect current data.
                        if (!esVersionAnterior) {
                            #region Campos mas relevantes
                            decimal vinculacionDet, numVinculacion;
                            vinculacionDet = 0;
                            numVinculacion = 0;
                            string descNivelDicta = "";
                            string descCargoEmpresa = "";
                            string descCargoEmpleado = "";
                            string descDependencia = "";
                            string codDependencia = "0";
                            decimal codCiudadEmpleado = 0;
                            decimal codCargoEmpresa = 0;
                            vinculacionDet = registro.VinculacionDet;
                            numVinculacion = registro.NumVinculacion;

                            // Ubicar Controles asociados a nuevo tipo de evaluaciones de versiones 5
                            pnlOrigen.Visible = true;
                            pnlDependenciaNivel.Visible = true;
                            // The stored origin is selected when present, and a null origin clears
                            // the selection.
                            if (!registro.IsCodEvaluacionOrigenNull())
                                ddlOrigen.SelectedIndex = ddlOrigen.Items.IndexOf(ddlOrigen.Items.
                                    FindByValue(registro.CodEvaluacionOrigen.ToString()));
                            else
                                ddlOrigen.ClearSelection();
                            // For any origin other than "1", the reference list is reloaded from
                            // the record's own evaluation and employee codes and the reference
                            // panel is shown.
                            if (ddlOrigen.SelectedValue != "1")
                            {
                                using (EvaluacionEmpleado2BD eval1 = new EvaluacionEmpleado2BD(Motor))
                                {
                                    DataTable dt = eval1.ObtenerEvaluacionReferencia(registro.CodEvaluacion,
                                                                                     registro.CodEmpleado);
                                    ddlCauReferencia.DataSource = dt;
                                    ddlCauReferencia.DataTextField = "EVALUACIONDESC";
                                    ddlCauReferencia.DataValueField = "SECUENCIA";
                                    ddlCauReferencia.DataBind();
                                    tieneReferencia = true;
                                    pnlReferencia.Visible = true;
                                }
                            }

                            // Current bond data replaces the stored position and city. An empty
                            // level description means the bond data could not be read: the
                            // employee-derived fields are cleared and an ApplicationException goes
                            // to the outer catch.
                            eval.ObtenerDatosEmpleado(registro.NumVinculacion, registro.VinculacionDet, 
                                ref descNivelDicta, ref codCiudadEmpleado, 
                                ref descCargoEmpleado, ref codCargoEmpresa, ref descCargoEmpresa);
                            if (descNivelDicta == "")
                            {
                                LimpiarCampos();
                                throw new
                                    ApplicationException("No se ha podido cargar el nivel dicta del Empleado. vinculación: " + 
                                        registro.NumVinculacion.ToString() + " detalle:" + registro.VinculacionDet.ToString());
                            }
                            txtNumVinculacion.Text = numVinculacion.ToString();
                            txtVinculacionDet.Text = vinculacionDet.ToString();
                            txtNivelDicta.Text = descNivelDicta;
                            // txtCodCiudad_TextChanged is called directly to resolve the city
                            // name. It ignores its arguments, so null is passed for both.
                            txtCodCiudad.Text = codCiudadEmpleado.ToString(); // Cargamos la ciudad del empleado de la evaluacion
                            txtCodCiudad_TextChanged(null, null);
                            txtCargoEmpresa.Text = descCargoEmpresa;
                            txtCodCargoEmpresa.Text = codCargoEmpresa.ToString();

                            // codDependencia starts as "0" and changes only when a dependency is
                            // found, so "0" afterwards is the not-found signal, handled the same
                            // way as a missing level.
                            eval.ObtenerDependencia(registro.NumVinculacion, registro.VinculacionDet, false,
                                ref codDependencia, ref descDependencia);
                            if (codDependencia == "0")
                            {
                                LimpiarCampos();
                                throw new ApplicationException("No se ha podido cargar la dependencia del Empleado. vinculación: " + 
                                    numVinculacion.ToString() + " detalle:" + vinculacionDet.ToString());
                            }

                            txtDependencia.Text = descDependencia;
                            // The stored supervisor is used only when its code is nonzero and its
                            // position is non-empty. The change handler clears and re-suggests
                            // position and area and may default the evaluator, so the stored
                            // position and area are written back after it.
                            if (registro.CodEmpleadoJefeInmediato!=0 && registro.EmpleoJefeInmediato!="")
                            {
                                txtCodJefeInmediato.Text = registro.CodEmpleadoJefeInmediato.ToString();
                                txtCodJefeInmediato_TextChanged(null, null);
                                txtEmpleoJefeInmediato.Text = registro.EmpleoJefeInmediato;
                                txtAreaJefeInmediato.Text = registro.AreaJefeInmediato;
                            }
                            else
                            {
                                txtCodJefeInmediato.Text = "";
                                txtJefeInmediato.Text = "";
                                txtEmpleoJefeInmediato.Text = "";
                                txtAreaJefeInmediato.Text = "";
                            }
                            // The evaluator is written again after the supervisor handler, which
                            // copies the supervisor into an empty evaluator code. This restores
                            // the stored evaluator with its position and area.
                            if (!registro.IsCodEmpleadoEvaluadorNull())
                            {
                                txtCodEvaluador.Text = registro.CodEmpleadoEvaluador.ToString();
                                txtEvaluador.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEvaluador.Text);
                                if (!registro.IsEmpleoEvaluadorNull()) txtEmpleoEvaluador.Text = registro.EmpleoEvaluador.ToString();
                                if (!registro.IsAreaEvaluadorNull()) txtAreaEvaluador.Text = registro.AreaEvaluador.ToString();
                            }
                            #endregion
                        
                            // Origin and reference are shown but disabled, so in mode U
                            // btnAceptar_Click sends the loaded values.
                            pnlInfoEvaluacion.Visible = true;
                            pnlEvaluador.Visible = true;
                            ddlOrigen.Enabled = false;
                            ddlCauReferencia.Enabled = false;

                            // Si es versión nueva, ocultamos estos controles, en las siguientes versiones se habilitaran con 
                            // Alguna opción NO DB.
                            pnlCompetencias.Visible = false;
                            pnlSeguimiento.Visible = false;
                            pnlRecursos.Visible = false;
                        }
                        // Runs last and replaces the start, end and cut-off dates read from the
                        // record with the evaluation's suggested dates, then recomputes days
                        // through ValidacionFechas.
                        CargarFechasSugeridas(decimal.Parse(txtCodEvaluacion.Text));
                        // Reads hfEsDocentesAnual, which FillMotivosEvaluacion set earlier in this
                        // method.
                        CargarMotivoCambioDetalle();
                    }
                    else {
                        // With zero or several rows nothing is loaded, and the count read is
                        // shown.
                        lblMensajes.Text = "No se puede editar. Registros leídos=" + tabla.Rows.Count.ToString();
                    }
                }
            }
         catch (Exception ex) {
            lblMensajes.Text = ex.Message;
         }
        }

        /// <summary>
        /// Handles a cut-off date change. When an evaluation is chosen, a VerificaFechaEvaluacion
        /// result of 0 marks the date as outside the evaluation's range. BuscarVinculacion clears
        /// the label at its start, so that warning is replaced by whatever the lookups below leave
        /// there.
        /// </summary>
        private void txtFechaCorte_TextChanged(object sender, System.EventArgs e) {
            lblMensajes.Text = "";
            if (Validar.EsFecha(txtFechaCorte.Text)) {
                if (txtCodEvaluacion.Text !="") {
                    decimal diasEval = 0;
                    using (EvaluacionBD eval = new EvaluacionBD(Motor))
                    {
                        diasEval = eval.VerificaFechaEvaluacion(decimal.Parse(txtCodEvaluacion.Text), 
                            txtFechaCorte.Text);

                    }
                    if (diasEval == 0) lblMensajes.Text = "La fecha de Corte esta fuera del Rango de la Evaluación.";
                }
            }
            // The bond is found by cut-off date, so employee, supervisor and evaluator are looked
            // up again whenever it changes. Exceptions from these calls are shown in the message
            // label.
            try
            {
                // Order matters: the employee lookup may set the supervisor and, through its
                // handler, the evaluator before calls 2 and 3 look up their bonds.
                BuscarVinculacion(1);
                BuscarVinculacion(2);
                BuscarVinculacion(3);
            }
            catch (ApplicationException an)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, an, "ED", "EvaluacionEmpleado2UC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "ED", "EvaluacionEmpleado2UC");
            }
        } // fin txtFechaCorte_TextChanged

        /// <summary>
        /// Handles an employee code change. It clears everything derived from the previous
        /// employee, validates the code and shows the name. Only when the code names an existing
        /// employee does it run the bond lookup and the date check. For example, "abc" gives the
        /// invalid-code message, and a numeric code with no description gives the missing-employee
        /// message; both stop before any lookup.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e) {
            string intmensaje = "";
            string mensaje = "";
            LimpiarCampos();
            if (txtCodEmpleado.Text !="" && Validar.EsNumero(txtCodEmpleado.Text))
                mensaje = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
            
            lblMensajes.Text = "";
            txtEmpleado.Text = "";

            if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text))
                intmensaje = "El Código del Empleado no es válido";
            if (intmensaje == "" && txtCodEmpleado.Text != "")
            {
                if (mensaje == "") intmensaje = "El Empleado no existe";
                else txtEmpleado.Text = mensaje;
            }

            lblMensajes.Text = intmensaje;
            if (intmensaje == "")
            {
                try
                {
                    BuscarVinculacion(1);
                    // DateTime.Parse throws on an empty or invalid start or end date. The general
                    // catch turns that into the label message.
                    ValidacionFechas(DateTime.Parse(txtFechaIni.Text), 
                                     DateTime.Parse(txtFechaFin.Text));
                }
                catch (ApplicationException an)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, an, "ED", "EvaluacionEmpleado2UC");
                }
                catch (Exception ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "ED", "EvaluacionEmpleado2UC");
                }
            }
        }
        
        /// <summary>
        /// Clears only fields derived from the employee's bond and responsibles. Codes, bond
        /// numbers, city and the position code are left for the caller to overwrite.
        /// </summary>
        private void LimpiarCampos()
        {
            txtDependencia.Text = "";
            txtNivelDicta.Text = "";
            txtCargoEmpresa.Text = "";
            txtCodJefeInmediato.Text = "";
            txtJefeInmediato.Text = "";
            txtEmpleoJefeInmediato.Text = "";
            txtAreaJefeInmediato.Text = "";
            txtCodEvaluador.Text = "";
            txtEvaluador.Text = "";
            txtEmpleoEvaluador.Text = "";
            txtAreaEvaluador.Text = "";
        }

        /// <summary>
        /// Handles a supervisor code change. MotivoCambio(false) first hides the motive-of-change
        /// panel and resets its inputs, and MotivoCambio(true) at the end decides again with the
        /// new code, so any earlier motive choice is discarded. A non-empty code with no
        /// description, including a non-numeric one, reports that the supervisor does not exist.
        /// </summary>
        private void txtCodJefeInmediato_TextChanged(object sender, System.EventArgs e) {
            string mensaje = "";
            this.MotivoCambio(false);
            if (txtCodJefeInmediato.Text != "" && Validar.EsNumero(txtCodJefeInmediato.Text))
                mensaje = bsBuscarDescripcionEmpleado.Valor(txtCodJefeInmediato.Text);
            
            lblMensajes.Text = "";
            txtJefeInmediato.Text = "";
            txtEmpleoJefeInmediato.Text = "";
            txtAreaJefeInmediato.Text = "";

            string intmensaje = "";
            if (intmensaje == "" && txtCodJefeInmediato.Text != "")
            {
                if (mensaje == "") intmensaje = "El Jefe Inmediato no existe";
                else txtJefeInmediato.Text = mensaje;
            }

            lblMensajes.Text = intmensaje;

            // Re-suggests the supervisor's position and area from its bond, since both were
            // cleared above. An invalid cut-off date makes BuscarVinculacion throw, and this
            // handler does not catch it.
            BuscarVinculacion(2);
            // An empty evaluator defaults to the supervisor, and the evaluator handler then fills
            // its name, position and area the same way.
            if (txtCodEvaluador.Text == "")
            {
                txtCodEvaluador.Text = txtCodJefeInmediato.Text;
                txtCodEvaluador_TextChanged(txtCodEvaluador, null);
            }
            
            this.MotivoCambio(true);
        }

        /// <summary>
        /// Mirrors the supervisor handler for the evaluator. It resets the motive-of-change state,
        /// resolves the name, clears position and area and re-suggests them through
        /// BuscarVinculacion(3), then re-evaluates the panel.
        /// </summary>
        private void txtCodEvaluador_TextChanged(object sender, System.EventArgs e) {
            string mensaje = "";
            this.MotivoCambio(false);
            if (txtCodEvaluador.Text != "" && Validar.EsNumero(txtCodEvaluador.Text))
                mensaje = bsBuscarDescripcionEmpleado.Valor(txtCodEvaluador.Text);
            
            lblMensajes.Text = "";
            txtEvaluador.Text = "";
            txtEmpleoEvaluador.Text = "";
            txtAreaEvaluador.Text = "";
            
            string intmensaje = "";
            if (intmensaje == "" && txtCodEvaluador.Text != "")
            {
                if (mensaje == "") intmensaje = "El Evaluador no Existe";
                else txtEvaluador.Text = mensaje;
            }

            lblMensajes.Text = intmensaje;

            BuscarVinculacion(3);
            MotivoCambio(true);
        }

        /// <summary>
        /// Shows the motive-of-change panel only when hfEsDocentesAnual is "1", habilitar is true,
        /// the mode is U, and the supervisor or evaluator code differs from its non-blank snapshot.
        /// For example, with supervisor 100 loaded, entering 200 shows the panel. Entering 100
        /// again with the evaluator unchanged hides it and clears motive and date. A blank snapshot
        /// never counts as a change.
        /// </summary>
        private void MotivoCambio(bool habilitar)
        {
            if (hfEsDocentesAnual.Value == "1" & habilitar && sModo=="U" && 
                ((!string.IsNullOrWhiteSpace(hfCodEmpleadoResponsable.Value) && hfCodEmpleadoResponsable.Value != txtCodJefeInmediato.Text) ||
                (!string.IsNullOrWhiteSpace(hfCodEmpleadoEvaluador.Value) && hfCodEmpleadoEvaluador.Value != txtCodEvaluador.Text)))
            {
                pnlMotivoCambio.Visible = true;
            }
            else
            {
                ddlMotivoCambio.SelectedValue = string.Empty;
                txtFechaCambio.Text = string.Empty;
                pnlMotivoCambio.Visible = false;
            }
        }

        /// <summary>
        /// Resolves the city name from the city table. An empty or non-numeric code reports an
        /// invalid code, and a numeric code without a name reports a missing city; the label ends
        /// with that message or empty.
        /// </summary>
        private void txtCodCiudad_TextChanged(object sender, System.EventArgs e) {
            string intmensaje = "";
            string mensaje = "";
            if (txtCodCiudad.Text !="" && Validar.EsNumero(txtCodCiudad.Text)) {
                bsBuscarDescripcion.Configurar("Ciudad_TH", "CodCiudad", "Ciudad", "");
                mensaje = bsBuscarDescripcion.Valor(txtCodCiudad.Text);
            }

            lblMensajes.Text = "";
            txtCiudad.Text = "";
            if (txtCodCiudad.Text == "" || !Validar.EsNumero(txtCodCiudad.Text))
                intmensaje = "El Código de la Ciudad no es válido";
            if (intmensaje == "" && txtCodCiudad.Text != "")
            {
                if (mensaje == "") intmensaje = "La Ciudad no existe";
                else txtCiudad.Text = mensaje;
            }

            lblMensajes.Text = intmensaje;
        } // fin txtCodCiudad_TextChanged

        /// <summary>
        ///  Procedimiento que me busca la vinculacion y el detalle del empleado, del jefe inmediato
        ///  o del evaluador
        /// </summary>
        /// <param name="bInd">1 Empleado, 2 Jefe Inmediato, 3 Evaluador</param>
        private void BuscarVinculacion(byte bInd) {
            // Each call starts by clearing the label. Without a valid cut-off date nothing is
            // looked up and an ApplicationException is thrown. Bond numbers are found as of the
            // cut-off date, so changing that date changes which bond, city, position and
            // dependency are used.
            lblMensajes.Text = "";
            decimal vDet, nVinc, codEsquema, codNivelContratacion, tipoCriterio, 
                EvalCorrer;
            vDet = 0;
            nVinc = 0;
            codEsquema = 0;
            codNivelContratacion = 0;
            tipoCriterio = 0;
            EvalCorrer = 0;
            decimal claseEvaluacion = 0;
            string descNivelDicta = "";
            string descCargoEmpresa = "";
            string descCargoEmpleado = "";
            string codJefeInmediato = "";
            string empleoJefeInmediato = "";
            string areaJefeInmediato = "";
            string descDependencia = "";
            string codDependencia = "0";
            decimal codCiudadEmpleado = 0;
            decimal codCargoEmpresa = 0;

            if (Validar.EsFecha(txtFechaCorte.Text)) {
                using (EvaluacionEmpleado2BD eval = new EvaluacionEmpleado2BD(Motor)) {
                    // In the employee branch, a zero bond number means no active bond at the
                    // cut-off date. Derived fields are cleared and the lookup stops with an
                    // exception.
                    if (bInd == 1 && Validar.EsNumero(txtCodEmpleado.Text))
                    {
                        nVinc = eval.ObtieneNumVinculacion(decimal.Parse(txtCodEmpleado.Text), Fecha.ParseFecha(txtFechaCorte.Text));
                        vDet = eval.ObtieneVinculacionDet(decimal.Parse(txtCodEmpleado.Text), Fecha.ParseFecha(txtFechaCorte.Text));
                        txtNumVinculacion.Text = nVinc.ToString();
                        txtVinculacionDet.Text = vDet.ToString();
                        if (nVinc == 0) {
                            LimpiarCampos();
                            throw new 
                                ApplicationException("El empleado no tiene un detalle de vinculación activa para las fechas de la Evaluación.");
                        }
                        
                        // Scheme and hiring level are kept for the eligibility test further down.
                        codEsquema = eval.ObtieneCodEsquema(nVinc, vDet);
                        
                        codNivelContratacion = eval.ObtieneCodNivelContratacion(nVinc, vDet );
                        
                        eval.ObtenerDatosEmpleado(nVinc, vDet, 
                                                  ref descNivelDicta, ref codCiudadEmpleado, 
                                                  ref descCargoEmpleado, ref codCargoEmpresa, ref descCargoEmpresa);
                        if (descNivelDicta == "")
                        {
                            LimpiarCampos();
                            throw new 
                                ApplicationException("No se ha podido cargar el nivel dicta del Empleado. vinculación: " + nVinc.ToString() + " detalle:" + vDet.ToString());
                        }
                        txtNivelDicta.Text = descNivelDicta;
                        txtCodCiudad.Text = codCiudadEmpleado.ToString();           // Cargamos la ciudad del empleado de la evaluacion
                        txtCodCiudad_TextChanged(null, null);                       // Cargamos la ciudad del empleado de la evaluacion
                        txtCodCiudad.Enabled = false;                               // Cargamos la ciudad del empleado de la evaluacion
                        btnCodCiudad.Enabled = false;                               // Cargamos la ciudad del empleado de la evaluacion
                        
                        txtCargoEmpresa.Text = descCargoEmpresa;
                        txtCodCargoEmpresa.Text = codCargoEmpresa.ToString();

                        eval.ObtenerDependencia(nVinc, vDet, false, ref codDependencia , ref descDependencia);
                        if (codDependencia=="0")
                        {
                            LimpiarCampos();
                            throw new ApplicationException("No se ha podido cargar la dependencia del Empleado. vinculación: " +
                                                            nVinc.ToString() + " detalle:" + vDet.ToString());
                        }

                        txtDependencia.Text = descDependencia;
                        // Responsibles are derived from the position code and dependency as of the
                        // end date, so txtFechaFin must already hold a valid date; DateTime.Parse
                        // throws otherwise.
                        using (EvaluacionPrc evalPrc = new EvaluacionPrc(Motor))
                        {
                            evalPrc.ObtenerDatosResponsables(txtCodCargoEmpresa.Text, codDependencia,
                                                             DateTime.Parse(txtFechaFin.Text),
                                                             out codJefeInmediato, out empleoJefeInmediato, out areaJefeInmediato);
                        }
                        // No supervisor code, or the position text "Sin Cargo", clears the
                        // supervisor code, name and position but not its area. Otherwise the code
                        // is set and its handler runs, which looks up the supervisor's bond and
                        // may default the evaluator. The returned position then overwrites the
                        // suggested one.
                        if (codJefeInmediato == "" || empleoJefeInmediato == "Sin Cargo")
                        {
                            txtCodJefeInmediato.Text = "";
                            txtJefeInmediato.Text = "";
                            txtEmpleoJefeInmediato.Text = "";
                        }
                        else
                        {
                            txtCodJefeInmediato.Text = codJefeInmediato;
                            txtCodJefeInmediato_TextChanged(null, null); 
                            txtEmpleoJefeInmediato.Text = empleoJefeInmediato;
                        }
                    // Counts evaluations already stored for this evaluation and employee. The
                    // count decides below whether eligibility is checked.
                    using (EvaluacionEmpleado2BD eval1 = new EvaluacionEmpleado2BD(Motor))
                    {
                        EvalCorrer = eval1.GetNumeroEvaluacionesInsertadas(decimal.Parse(txtCodEvaluacion.Text),
                                                                           decimal.Parse(txtCodEmpleado.Text));
                    }
                } // fin if (ind==1)
                    else if (bInd == 2 && Validar.EsNumero(txtCodJefeInmediato.Text))
                    {
                        // The supervisor and evaluator branches only fetch bond numbers here. A
                        // non-numeric code leaves both at 0, which skips the suggestions further
                        // down.
                        vDet = eval.ObtieneVinculacionDet(decimal.Parse(txtCodJefeInmediato.Text), 
                            Fecha.ParseFecha(txtFechaCorte.Text));
                        nVinc = eval.ObtieneNumVinculacion(decimal.Parse(txtCodJefeInmediato.Text), 
                            Fecha.ParseFecha(txtFechaCorte.Text));
                    } // fin if (ind==2)
                    else if (bInd == 3 && Validar.EsNumero(txtCodEvaluador.Text))
                    {
                        vDet = eval.ObtieneVinculacionDet(decimal.Parse(txtCodEvaluador.Text), 
                            Fecha.ParseFecha(txtFechaCorte.Text));
                        nVinc = eval.ObtieneNumVinculacion(decimal.Parse(txtCodEvaluador.Text), 
                            Fecha.ParseFecha(txtFechaCorte.Text));
                    }// fin if (ind==3)
                    // When no evaluation exists yet (count 0), tipoCriterio receives the
                    // evaluation type and EvalCorrer is reused for the criterion result from type,
                    // class and hiring level. Both type branches accept the same case, scheme not
                    // 1 and criterion 1, and differ only in the rejection message. For example,
                    // scheme 2 with criterion 1 refreshes the position, while scheme 1 is
                    // rejected. With a count above 0, only older-version evaluations reject the
                    // employee.
                    if (bInd == 1) {
                        // f no tiene esta evaluación debe ser un docente con el tipo de criterio correcto
                        if (EvalCorrer == 0) {
                            using (EvaluacionBD eval1 = new EvaluacionBD(Motor))
                            {
                                tipoCriterio = eval1.ObtieneTipoEvaluacion(decimal.Parse(txtCodEvaluacion.Text));
                                claseEvaluacion = eval1.ObtieneClaseEvaluacion(decimal.Parse(txtCodEvaluacion.Text));
                                EvalCorrer = eval1.ObtieneTipoCriterio(tipoCriterio, codNivelContratacion, claseEvaluacion);
                            }
                            if (nVinc != 0) {
                                if (tipoCriterio!=3) {// diferente de docente anual
                                    if (codEsquema != 1 && EvalCorrer == 1) {
                                        // The position code is refreshed from the bond. When
                                        // configuration 1093 (default "S") reads "S", it comes
                                        // from BuscarCodEncargo, otherwise from
                                        // BuscaCodCargoEmpresa. Both take the bond detail first
                                        // and the bond number second, and the description is then
                                        // looked up from the new code.
                                        txtVinculacionDet.Text = vDet.ToString();
                                        txtNumVinculacion.Text = nVinc.ToString();

                                        // Los docentes de medio tiempos tambien deben ser evaluados por esta evaluacuón, por tanto se ha hecho necesario que el codcargoempresa seleccionado se 
                                        // haga a través de esta constante 1093 que me busca el codencargo desde encargo_th, sino por ahí lo pueden cambiar
                                        if (Motor.LeerConfiguracion(1093, "S") == "S")
                                            txtCodCargoEmpresa.Text = eval.BuscarCodEncargo(
                                                decimal.Parse(txtVinculacionDet.Text), decimal.Parse(txtNumVinculacion.Text));
                                        else
                                            txtCodCargoEmpresa.Text = eval.BuscaCodCargoEmpresa(
                                                decimal.Parse(txtVinculacionDet.Text), decimal.Parse(txtNumVinculacion.Text));

                                        txtCargoEmpresa.Text = eval.ObtieneCargoEmpresa(txtCodCargoEmpresa.Text);
                                    }
                                    else {
                                        throw new ApplicationException("El Empleado no es docente en carrera");
                                    }
                                }
                                else {
                                    if (codEsquema != 1 && EvalCorrer == 1) {
                                        txtVinculacionDet.Text = vDet.ToString();
                                        txtNumVinculacion.Text = nVinc.ToString();
                                        if (Motor.LeerConfiguracion(1093, "S") == "S")
                                            txtCodCargoEmpresa.Text = eval.BuscarCodEncargo(
                                                decimal.Parse(txtVinculacionDet.Text), 
                                                decimal.Parse(txtNumVinculacion.Text));
                                        else
                                            txtCodCargoEmpresa.Text = eval.BuscaCodCargoEmpresa(
                                                decimal.Parse(txtVinculacionDet.Text), 
                                                decimal.Parse(txtNumVinculacion.Text));

                                        txtCargoEmpresa.Text = eval.ObtieneCargoEmpresa(txtCodCargoEmpresa.Text);
                                    }
                                    else
                                        throw new ApplicationException("El Empleado no es Docente en Período de Prueba");
                                }
                            } // fin valición número de la vinculación
                            else throw new ApplicationException("El Empleado no esta activo o no se encuentra vinculado");
                        }
                        else {
                            if (esVersionAnterior)
                            {
                                throw new ApplicationException("El Empleado ya tiene una evaluación ingresada");
                            }
                        }
                    } // fin if (ind==1)
                    else if (bInd == 2) {
                        // For the supervisor, position and area are suggested from its bond only
                        // into empty boxes, so values restored by CargarDatos or returned by
                        // ObtenerDatosResponsables are kept.
                        if (vDet != 0 && nVinc != 0) {
                            if (txtEmpleoJefeInmediato.Text == "") {
                                txtEmpleoJefeInmediato.Text = eval.SugiereCargoEmpleado(vDet, nVinc);
                            }
                            if (txtAreaJefeInmediato.Text == "") {
                                txtAreaJefeInmediato.Text = eval.SugiereDependenciaEmpleado(vDet, nVinc);
                            }
                        }
                    } // fin if (ind==2)
                    else if (bInd == 3) {
                        // For the evaluator, the same rule applies: only empty position and area
                        // boxes are filled.
                        if (vDet != 0 && nVinc != 0) {
                            if (txtEmpleoEvaluador.Text == "") {
                                txtEmpleoEvaluador.Text = eval.SugiereCargoEmpleado(vDet, nVinc);
                            }
                            if (txtAreaEvaluador.Text == "") {
                                txtAreaEvaluador.Text = eval.SugiereDependenciaEmpleado(vDet, nVinc);
                            }
                        }
                    } // fin if (ind==3)
                } // fin using
            } // fin if Validar.EsFecha(txtFechaCorte.Text)
            else throw new ApplicationException("La fecha de Corte no es válida.");
        }

        private void btnCodEmpleado_Click(object sender, System.EventArgs e) {
            BuscarVinculacion(1);
        }
        
        /// <summary>
        /// Stores a Detail navigation object in session and redirects to the attribute editor in
        /// insert mode. The URL carries the record keys, the evaluation state and the
        /// EVALUACIONMOTIVO parameter forwarded from this request. Response.Redirect ends the
        /// current request.
        /// </summary>
        private void btnNuevaUnidad_Click(object sender, System.EventArgs e) {
            Session["Navegar"] = new Navegar(enumModoNavegar.Detail);
            Response.Redirect("Default.aspx?IdMenu=EDV2AD&IdControl=ED/EvaluacionEmpleadoAtributoUC&Modo=I&"
                +"CodEmpleado=" + txtCodEmpleado.Text + "&CodEvaluacion=" + txtCodEvaluacion.Text + "&Secuencia="
                +txtSecuencia.Text +"&Estado="+txtEstadoEval.Text + "&EVALUACIONMOTIVO="
                +Page.Request.Params["EVALUACIONMOTIVO"]);
        }
        
        /// <summary>
        /// The row key comes from cell positions 2 to 5, so the grid's column order must match.
        /// Dependents are removed with BorrarEnCascada before the attribute row itself, and the
        /// grid is rebound. Results are then recalculated from the row's evaluation code and the
        /// employee and sequence textboxes. Any failure shows its message.
        /// </summary>
        private void dgEvaluacionEmpleadoAtributoFlt_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e) {
            string CodEvaluacion = e.Item.Cells[2].Text;
            string CodEmpleado = e.Item.Cells[3].Text;
            string Secuencia = e.Item.Cells[4].Text;
            string CodAtributo = e.Item.Cells[5].Text;
            try {
                using (EvaluacionEmpleadoAtributoBD esp = new EvaluacionEmpleadoAtributoBD(Motor))
                {
                    esp.BorrarEnCascada(decimal.Parse(CodEvaluacion), decimal.Parse(CodEmpleado),
                                        decimal.Parse(Secuencia), decimal.Parse(CodAtributo));
                    esp.Borrar(decimal.Parse(CodEvaluacion), decimal.Parse(CodEmpleado),
                               decimal.Parse(Secuencia), decimal.Parse(CodAtributo));
                }
                CargarDataGridUnidades();
                //Se recalcula la calificación por el cambio que se hizo
                using (EvaluarPrc Evaluar = new EvaluarPrc(Motor))
                {
                    Evaluar.CalcularResultadosEvaluacion2(decimal.Parse(CodEvaluacion), decimal.Parse(txtCodEmpleado.Text),
                                                          decimal.Parse(txtSecuencia.Text));
                }
            }
            catch (Exception ex) {
                lblMensajes.Text = ex.Message;
            }
        }
        /// <summary>
        /// Update navigation keeps the current path and query in session so the editor can return
        /// to this record. The row's key goes in the redirect URL.
        /// </summary>
        private void dgEvaluacionEmpleadoAtributoFlt_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e) {
            string CodEvaluacion = e.Item.Cells[2].Text;
            string CodEmpleado = e.Item.Cells[3].Text;
            string Secuencia = e.Item.Cells[4].Text;
            string CodAtributo = e.Item.Cells[5].Text;
            Session["Navegar"] = new Navegar(enumModoNavegar.Update,Request.Url.PathAndQuery);
            Response.Redirect("Default.aspx?IdMenu=EDV2AD&IdControl=ED/EvaluacionEmpleadoAtributoUC&Modo=U&CodEvaluacion=" +
                CodEvaluacion + "&CodEmpleado=" + CodEmpleado + "&Secuencia=" + Secuencia + "&CodAtributo=" + CodAtributo
                + "&Estado=" + txtEstadoEval.Text + "&EVALUACIONMOTIVO=" + Page.Request.Params["EVALUACIONMOTIVO"] + "&HGA=E");
        }
        
        /// <summary>
        /// Only data rows, not header or footer, have the delete link, found by ID in cell 2. It
        /// starts disabled and is enabled with a confirm-on-click script only when txtEstadoEval is
        /// "A" and ddlEstado is "V". Both must be set before DataBind runs.
        /// </summary>
        private void dgEvaluacionEmpleadoAtributoFltFlt_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e) {
            if (e.Item.ItemType==ListItemType.Item || 
                e.Item.ItemType  ==  ListItemType.AlternatingItem ) {
                System.Web.UI.WebControls.LinkButton cmd = (System.Web.UI.WebControls.LinkButton) e.Item.Cells[2].FindControl("cmdEliminarUnidad");
                cmd.Enabled = false;
                if (txtEstadoEval.Text == "A" &&    
                    ddlEstado.SelectedItem.Value.ToString()=="V"){ // Si el estado de la evaluación es Activo y el estado
                                                                 // de la Evaluacion en cuestón todavía esta en default
                                                                 // se permite editar y borrar.
                    cmd.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
                    cmd.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Binds the attribute grid for the keys in the three key textboxes. decimal.Parse throws
        /// if any is empty, so callers fill them first.
        /// </summary>
        private void CargarDataGridUnidades() {
            using (EvaluacionEmpleadoAtributoBD esp = new EvaluacionEmpleadoAtributoBD(Motor)) {
                esp.CargarFiltro(decimal.Parse(txtCodEvaluacion.Text), decimal.Parse(txtCodEmpleado.Text), 
                    decimal.Parse(txtSecuencia.Text));
                dgEvaluacionEmpleadoAtributoFlt.DataSource = esp.DataSourceFiltro;
                dgEvaluacionEmpleadoAtributoFlt.DataBind();
            }
        }

        /// <summary>
        /// Same pattern as btnNuevaUnidad_Click, targeting the follow-up editor in insert mode.
        /// </summary>
        private void btnNuevoSeguimiento_Click(object sender, System.EventArgs e) {
            Session["Navegar"] = new Navegar(enumModoNavegar.Detail);
            Response.Redirect("Default.aspx?IdMenu=EDV2AD&IdControl=ED/EvalEmpleadoSeguimientoUC&Modo=I&CodEmpleado=" +
                txtCodEmpleado.Text + "&CodEvaluacion=" + txtCodEvaluacion.Text + "&Secuencia=" + txtSecuencia.Text 
                +"&Estado="+txtEstadoEval.Text + "&EVALUACIONMOTIVO=" + Page.Request.Params["EVALUACIONMOTIVO"]);
        }
        
        /// <summary>
        /// Follow-up rows are keyed by cells 2 to 6, including a date and a type. The date is
        /// parsed with the fully qualified EVROLIN.HG.Comun.Fecha because the local string named
        /// Fecha hides that class in this method. Unlike attribute deletion, no recalculation
        /// follows.
        /// </summary>
        private void dgEvalEmpleadoSeguimientoFlt_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e) {
            string CodEvaluacion = e.Item.Cells[2].Text;
            string CodEmpleado = e.Item.Cells[3].Text;
            string Secuencia = e.Item.Cells[4].Text;
            string Fecha = e.Item.Cells[5].Text;
            string Tipo = e.Item.Cells[6].Text;
            try {
                using (EvalEmpleadoSeguimientoBD esp = new EvalEmpleadoSeguimientoBD(Motor))
                {
                    esp.Borrar(decimal.Parse(CodEvaluacion), decimal.Parse(CodEmpleado), decimal.Parse(Secuencia),
                               EVROLIN.HG.Comun.Fecha.ParseFecha(Fecha), Tipo.ToString());
                }
                CargarDataGridSeguimiento();
            }
            catch (Exception ex) {
                lblMensajes.Text = ex.Message;
            }
        }
        /// <summary>
        /// Passes the row's date and type text unchanged in the query string, alongside the keys,
        /// state and forwarded motive.
        /// </summary>
        private void dgEvalEmpleadoSeguimientoFlt_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e) {
            string CodEvaluacion = e.Item.Cells[2].Text;
            string CodEmpleado = e.Item.Cells[3].Text;
            string Secuencia = e.Item.Cells[4].Text;
            string Fecha = e.Item.Cells[5].Text;
            string Tipo = e.Item.Cells[6].Text;
            Session["Navegar"] = new Navegar(enumModoNavegar.Update,Request.Url.PathAndQuery);
            Response.Redirect("Default.aspx?IdMenu=EDV2AD&IdControl=ED/EvalEmpleadoSeguimientoUC&Modo=U&CodEvaluacion=" + 
                CodEvaluacion + "&CodEmpleado=" + CodEmpleado + "&Secuencia=" + Secuencia + "&Fecha=" + Fecha + "&Tipo=" 
                + Tipo + "&Estado=" + txtEstadoEval.Text + "&EVALUACIONMOTIVO=" + Page.Request.Params["EVALUACIONMOTIVO"] 
                + "&HGA=E");
        }
        /// <summary>
        /// Same enable rule as the attribute grid, applied to the cmdEliminarSeguimiento link.
        /// </summary>
        private void dgEvalEmpleadoSeguimientoFlt_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e) {
            if (e.Item.ItemType == ListItemType.Item || 
                e.Item.ItemType  ==  ListItemType.AlternatingItem) {
                System.Web.UI.WebControls.LinkButton cmd = (System.Web.UI.WebControls.LinkButton) e.Item.Cells[2].FindControl("cmdEliminarSeguimiento");
                cmd.Enabled = false;
                if (txtEstadoEval.Text == "A" &&    
                    ddlEstado.SelectedItem.Value.ToString()=="V") {
                    cmd.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
                    cmd.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Binds the follow-up grid for the current key textboxes, which must already hold numbers.
        /// </summary>
        private void CargarDataGridSeguimiento() {
            using (EvalEmpleadoSeguimientoBD esp = new EvalEmpleadoSeguimientoBD(Motor)) {
                esp.CargarFiltro(decimal.Parse(txtCodEvaluacion.Text), decimal.Parse(txtCodEmpleado.Text), 
                    decimal.Parse(txtSecuencia.Text));
                dgEvalEmpleadoSeguimientoFlt.DataSource = esp.DataSourceFiltro;
                dgEvalEmpleadoSeguimientoFlt.DataBind();
            }
        }

        /// <summary>
        ///     Procedimiento que me valida el estado de la evaluacion que no sea
        ///     actualización o eliminación para inhabilitar los botones de acción respectivos.
        /// </summary>
        private void validaEstado() {
            // Buttons and label are first reset to enabled and empty, so a state from an earlier
            // evaluation code does not linger. If the state lookup fails, the message shows and
            // txtEstadoEval keeps its previous text. State "H" disables accept and calculate, and
            // in mode U also the new attribute and follow-up buttons; btnNuevoRecurso is not
            // changed here.
            btnAceptar.Enabled = true;
            btnCalcular.Enabled = true;
            lblMensajes.Text = "";
            btnNuevaUnidad.Enabled = true;
            btnNuevoSeguimiento.Enabled = true;
            try {
                using (EvaluacionBD eval = new EvaluacionBD(Motor)) {
                    txtEstadoEval.Text = eval.ObtieneEstadoEvaluacion(decimal.Parse(txtCodEvaluacion.Text));
                }
            }
            catch (Exception ex ) {
                lblMensajes.Text = ex.Message;
            }
            if (txtEstadoEval.Text=="H") {
                lblMensajes.Text = "La Evaluación seleccionada ya esta cerrada y no se le pueden adicionar Empleados.";
                btnAceptar.Enabled = false;
                btnCalcular.Enabled = false;
                if (sModo == "U") {
                    lblMensajes.Text = "La Evaluación seleccionada ya esta cerrada y no puede ser modificada.";
                    btnNuevaUnidad.Enabled = false;
                    btnNuevoSeguimiento.Enabled = false;
                }
            }
        } // fin validaEstado

        /// <summary>
        /// Binds the resource grid for the current key textboxes, which must already hold numbers.
        /// </summary>
        private void CargarDataGridRecurso() {
            using (EvalEmpleadoRecursoBD esp = new EvalEmpleadoRecursoBD(Motor)) {
                esp.CargarFiltro(decimal.Parse(txtCodEvaluacion.Text), decimal.Parse(txtCodEmpleado.Text), 
                    decimal.Parse(txtSecuencia.Text));
                dgEvalEmpleadoRecursoFlt.DataSource = esp.DataSourceFiltro;
                dgEvalEmpleadoRecursoFlt.DataBind();
            }
        }
        /// <summary>
        /// Resource rows are keyed by cells 2 to 5, the last being the type. After deleting, the
        /// grid is rebound, and failures show their message.
        /// </summary>
        private void dgEvalEmpleadoRecursoFlt_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e) {
            string CodEvaluacion = e.Item.Cells[2].Text;
            string CodEmpleado = e.Item.Cells[3].Text;
            string Secuencia = e.Item.Cells[4].Text;
            string Tipo = e.Item.Cells[5].Text;
            try {
                using (EvalEmpleadoRecursoBD esp = new EvalEmpleadoRecursoBD(Motor))
                {
                    esp.Borrar(decimal.Parse(CodEvaluacion), decimal.Parse(CodEmpleado), decimal.Parse(Secuencia),
                               Tipo.ToString());
                }
                CargarDataGridRecurso();
            }
            catch (Exception ex) {
                lblMensajes.Text = ex.Message;
            }
        }
        /// <summary>
        /// Redirects to the resource editor in update mode, keeping the current URL in session for
        /// the return.
        /// </summary>
        private void dgEvalEmpleadoRecursoFlt_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e) {
            string CodEvaluacion = e.Item.Cells[2].Text;
            string CodEmpleado = e.Item.Cells[3].Text;
            string Secuencia = e.Item.Cells[4].Text;
            string Tipo = e.Item.Cells[5].Text;
            Session["Navegar"] = new Navegar(enumModoNavegar.Update,Request.Url.PathAndQuery);
            Response.Redirect("Default.aspx?IdMenu=EDV2AD&IdControl=ED/EvalEmpleadoRecursoUC&Modo=U&CodEvaluacion=" +
                CodEvaluacion + "&CodEmpleado=" + CodEmpleado + "&Secuencia=" + Secuencia + "&Tipo=" + Tipo 
                + "&Estado=" + txtEstadoEval.Text + "&EVALUACIONMOTIVO=" + Page.Request.Params["EVALUACIONMOTIVO"] + "&HGA=E");
        } // fin dgEvalEmpleadoRecursoFlt_EditCommand

        /// <summary>
        /// Same enable rule as the other grids, applied to cmdEliminarRecurso.
        /// </summary>
        private void dgEvalEmpleadoRecursoFlt_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                System.Web.UI.WebControls.LinkButton cmd =
                    (System.Web.UI.WebControls.LinkButton) e.Item.Cells[2].FindControl("cmdEliminarRecurso");
                cmd.Enabled = false;
                if (txtEstadoEval.Text == "A" && ddlEstado.SelectedItem.Value.ToString() == "V")
                {
                    cmd.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
                    cmd.Enabled = true;
                }
            }
        }


        /// <summary>
        /// Opens the resource editor in insert mode with the record keys, state and forwarded
        /// motive.
        /// </summary>
        private void btnNuevoRecurso_Click(object sender, System.EventArgs e) {
            Session["Navegar"] = new Navegar(enumModoNavegar.Detail);
            Response.Redirect("Default.aspx?IdMenu=EDV2AD&IdControl=ED/EvalEmpleadoRecursoUC&Modo=I&CodEmpleado=" +
                txtCodEmpleado.Text + "&CodEvaluacion=" + txtCodEvaluacion.Text + "&Secuencia=" + txtSecuencia.Text 
                +"&Estado="+txtEstadoEval.Text + "&EVALUACIONMOTIVO=" + Page.Request.Params["EVALUACIONMOTIVO"]);
        }

        /// <summary>
        /// Saves the form. It checks the required evaluation and dates, defaults the
        /// control-interno grade, runs a fresh ValidacionFechas, then treats any text left in the
        /// label as an error. For example, 20 evaluated days leave the 30-day warning in the label
        /// and the save stops with that message. After that come ValidarDatosFormulario, optional
        /// values, version-specific values, eligibility, and the insert or update.
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e) {
            string mensaje = "";
            string PlanMejoramiento = " ";
            string Obs = " ";
            try {
            if (txtCodEvaluacion.Text == "") throw (new ApplicationException("Debe escoger una Evaluación"));
            else if (txtFechaIni.Text == "" || !Validar.EsFecha(txtFechaIni.Text))
                throw (new ApplicationException("La Fecha Inicial no es válida"));
            else if (txtFechaFin.Text == "" || !Validar.EsFecha(txtFechaFin.Text))
                throw (new ApplicationException("La Fecha Final no es válida"));
            // An empty control-interno grade is saved as 0, so it passes the numeric check in
            // ValidarDatosFormulario.
            if (txtCalificacionControlInterno.Text == "") txtCalificacionControlInterno.Text = "0";

            // Both dates were checked just above. This recomputes days and may move the start date
            // to the hire date before saving.
            if (txtFechaIni.Text != "" && Validar.EsFecha(txtFechaIni.Text)) {
                if (txtFechaFin.Text != "" && Validar.EsFecha(txtFechaFin.Text))
                    ValidacionFechas(DateTime.Parse(txtFechaIni.Text), 
                        DateTime.Parse(txtFechaFin.Text));
            }
				// Any message left by earlier handlers or by ValidacionFechas becomes a blocking
				// error here.
				mensaje = lblMensajes.Text;
				if (mensaje != "") throw (new ApplicationException(mensaje));
                ValidarDatosFormulario();
                decimal calificacionEvaluacion = 0;
                decimal calificacionFinal = 0;
                decimal codEsquema, codNivelContratacion, tipoEvaluacion, tipoCriterio, 
                    claseEvaluacion;
                codEsquema = 0;
                codNivelContratacion = 0;
                tipoEvaluacion = 0;
                tipoCriterio = 0;
                claseEvaluacion = 0;
                // Optional columns default to DBNull.Value and are replaced only when their
                // textbox holds a valid value.
                object FechaFirma = DBNull.Value;
                object CodEmpleadoEvaluador = DBNull.Value;
                object EmpleoEvaluador = DBNull.Value;
                object AreaEvaluador = DBNull.Value;
                object FechaCompromisos = DBNull.Value;
                object CodEvaluacionReferencia = DBNull.Value;
                object CodEvaluacionOrigen = DBNull.Value;
                object NivelDependencia = DBNull.Value;

                using (EvaluacionEmpleado2BD eval = new EvaluacionEmpleado2BD(Motor)) {
                    // Non-numeric grades are saved as 0.
                    if (Validar.EsNumero(txtCalificacionEvaluacion.Text))
                        calificacionEvaluacion = decimal.Parse(txtCalificacionEvaluacion.Text);
                    if (Validar.EsNumero(txtCalificacionFinal.Text))
                        calificacionFinal = decimal.Parse(txtCalificacionFinal.Text);
                    if (Validar.EsFecha(txtFechaFirma.Text))
                        FechaFirma = Fecha.ParseFecha(txtFechaFirma.Text);
                    // Empty observations and plan are sent as their initial single-space values,
                    // not as empty strings.
                    if (txtObs.Text != "")
                        Obs = txtObs.Text ?? "";
                    if (txtPlanMejoramiento.Text != "")
                        PlanMejoramiento = txtPlanMejoramiento.Text ?? "";
                    // Evaluator data is sent only with an evaluator code; otherwise all three
                    // values stay DBNull. Position and area are sent as typed, even when empty.
                    if (txtCodEvaluador.Text != "") {
                        CodEmpleadoEvaluador = decimal.Parse(txtCodEvaluador.Text);
                        EmpleoEvaluador = txtEmpleoEvaluador.Text;
                        AreaEvaluador = txtAreaEvaluador.Text;
                    }
                    if (Validar.EsFecha(txtFechaCompromisos.Text))
                        FechaCompromisos = Fecha.ParseFecha(txtFechaCompromisos.Text);

                    // The version is re-read because the flag is reset each request, and the
                    // newer-version values below depend on it.
                    validarVersion(decimal.Parse(txtCodEvaluacion.Text));

                    if (esVersionAnterior == false) {
                        if (ddlOrigen.SelectedValue != "1")
                        {
                            // ValidarDatosFormulario has already rejected an empty reference list
                            // for origins other than "1", so SelectedItem has an item to read
                            // here.
                            CodEvaluacionReferencia = ddlCauReferencia.SelectedItem.Value.ToString();
                        }
                        CodEvaluacionOrigen = ddlOrigen.SelectedItem.Value ;
                        EvaluacionPrc Eval = new EvaluacionPrc(Motor);
                        // The dependency level is derived from the bond numbers and position code
                        // currently in the form.
                        NivelDependencia = Eval.ObtenerNivelEmpleado(txtNumVinculacion.Text, txtVinculacionDet.Text, txtCodCargoEmpresa.Text);

                    }

                    // verificar q el empleado sea de carrera.
                    codEsquema = eval.ObtieneCodEsquema(decimal.Parse(txtNumVinculacion.Text), 
                        decimal.Parse(txtVinculacionDet.Text));
                    // Eligibility is checked again on the server from the bond numbers in the
                    // form. This is the same test BuscarVinculacion applies, so a form filled
                    // before the data changed is still rejected.
                    codNivelContratacion = eval.ObtieneCodNivelContratacion(decimal.Parse(txtNumVinculacion.Text), 
                        decimal.Parse(txtVinculacionDet.Text));
                    tipoEvaluacion = 0;
                    tipoCriterio = 0;
                    claseEvaluacion = 0;
                    using (EvaluacionBD eval1 = new EvaluacionBD(Motor)) {
                        tipoEvaluacion = eval1.ObtieneTipoEvaluacion(decimal.Parse(txtCodEvaluacion.Text));
                        claseEvaluacion = eval1.ObtieneClaseEvaluacion(decimal.Parse(txtCodEvaluacion.Text));
                        tipoCriterio = eval1.ObtieneTipoCriterio(tipoEvaluacion, codNivelContratacion, claseEvaluacion);
                    } // fin using
                    // Both branches reject scheme 1 or any criterion other than 1 and differ only
                    // in the message. For example, type 3 with scheme 2 and criterion 1 passes,
                    // while any type with scheme 1 fails.
                    if (tipoEvaluacion!=3) {
                        if (codEsquema == 1 || tipoCriterio != 1)
                            throw (new ApplicationException("El Empleado no es docente en carrera"));
                    }
                    else if (codEsquema == 1 || tipoCriterio != 1) 
                        throw (new ApplicationException("El Empleado no es Docente en Período de Prueba"));
                        
                    using (EvaluacionEmpleado2Prc evalprc=new EvaluacionEmpleado2Prc(Motor)) 
                    {
                        // The insert sends the form values as text or as the prepared objects,
                        // then redirects back to the evaluation filter list.
                        if (sModo == "I") {
                            evalprc.Insertar(txtCodEvaluacion.Text, txtCodEmpleado.Text, 
                                ddlTipo.SelectedItem.Value, txtVinculacionDet.Text, txtNumVinculacion.Text, 
                                txtFechaCorte.Text, txtCodCiudad.Text, ddlCodEvaluacionMotivo.SelectedItem.Value, 
                                txtCodJefeInmediato.Text, txtEmpleoJefeInmediato.Text, txtAreaJefeInmediato.Text, 
                                CodEmpleadoEvaluador, EmpleoEvaluador, AreaEvaluador, txtFechaIni.Text, txtFechaFin.Text, 
                                txtDias.Text, FechaFirma, txtCalificacionControlInterno.Text, Obs, 
                                calificacionEvaluacion, calificacionFinal, PlanMejoramiento, ddlEstado.SelectedItem.Value,
                                txtCodCargoEmpresa.Text, FechaCompromisos, NivelDependencia, CodEvaluacionOrigen,
                                CodEvaluacionReferencia);
                           
                            RedireccionDesdeCRUD("Default.aspx?"
                                + "IdMenu=EDV2AD&IdControl=ED/EvaluacionEmpleado2FltUC"
                                + "&IDMM=EDV2AD&Modo=I", null, "S", sModo, null);
                        }
                        else if (sModo == "U") {
                            // Motive-of-change values are sent only while the panel is visible;
                            // otherwise they stay DBNull. The panel's visibility is also passed as
                            // a flag.
                            object _FechaMotivoCambio = DBNull.Value;
                            object _CodMotivoCambio = DBNull.Value;

                            bool _PnlMotivoCambio = pnlMotivoCambio.Visible;
                            if (_PnlMotivoCambio)
                            {
                                _CodMotivoCambio = ddlMotivoCambio.SelectedValue;
                                _FechaMotivoCambio = txtFechaCambio.Text;
                            }

                            evalprc.Actualizar(
                                txtCodEvaluacion.Text, 
                                txtCodEmpleado.Text, 
                                txtSecuencia.Text,
                                ddlTipo.SelectedItem.Value, 
                                txtVinculacionDet.Text, 
                                txtNumVinculacion.Text, 
                                txtFechaCorte.Text,
                                txtCodCiudad.Text, 
                                ddlCodEvaluacionMotivo.SelectedItem.Value, 
                                txtCodJefeInmediato.Text, 
                                txtEmpleoJefeInmediato.Text, 
                                txtAreaJefeInmediato.Text, 
                                CodEmpleadoEvaluador, 
                                EmpleoEvaluador, 
                                AreaEvaluador, 
                                txtFechaIni.Text, 
                                txtFechaFin.Text, 
                                txtDias.Text,
                                FechaFirma, 
                                txtCalificacionControlInterno.Text, 
                                Obs, 
                                calificacionEvaluacion, 
                                calificacionFinal, 
                                PlanMejoramiento,
                                ddlEstado.SelectedItem.Value, 
                                txtCodCargoEmpresa.Text, 
                                FechaCompromisos, 
                                NivelDependencia, 
                                CodEvaluacionOrigen,
                                CodEvaluacionReferencia,
                                _PnlMotivoCambio,
                                _CodMotivoCambio,
                                _FechaMotivoCambio);
                            
                            // Results are recalculated after an update, before redirecting. The
                            // insert path does not call this.
                            CalcularResultados();

                            RedireccionDesdeCRUD("Default.aspx?"
                                + "IdMenu=EDV2AD&IdControl=ED/EvaluacionEmpleado2FltUC"
                                + "&IDMM=EDV2AD&Modo=I", null, "S", sModo, null);
                        }
                        else
                            lblMensajes.Text = "Falta parámetro Modo. Consulte con su proveedor del programa";
					} // fin using
                } // fin using
            }
            catch (ApplicationException an)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, an, "ED", "EvaluacionEmpleado2UC");
            }
            catch (Exception ex) {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "ED", "EvaluacionEmpleado2UC");
            }
        }
        /// <summary>
        /// Public check run by btnAceptar_Click. The else-if chain stops at the first failing rule
        /// and throws an ApplicationException with its message, so the order sets which problem the
        /// user sees first. Newer versions also need a reference for origins other than "1" and a
        /// complete evaluator. A 999-character plan passes and 1000 characters fail. A visible
        /// motive-of-change panel needs a motive and a valid date.
        /// </summary>
        public void ValidarDatosFormulario() {

            validarVersion(decimal.Parse(txtCodEvaluacion.Text));

            if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text))
                throw (new ApplicationException("El Código del Empleado no es válido"));
            else if (txtCodEmpleado.Text != "" && txtEmpleado.Text == "")
                throw (new ApplicationException("El Empleado no esta registrado"));
            else if (!Validar.EsFecha(txtFechaCorte.Text)) throw (new ApplicationException("La Fecha de Corte no es válida"));
            
            else if (ddlCodEvaluacionMotivo.Items.Count == 0)
                throw (new ApplicationException("No hay motivos de Evaluación ligados a este tipo de Evaluación"));
            else if (txtCodCiudad.Text == "" || !Validar.EsNumero(txtCodCiudad.Text))
                throw (new ApplicationException("El Código de la Ciudad no es válido"));
            else if (txtCodCiudad.Text != "" && txtCiudad.Text == "")
                throw (new ApplicationException("La Ciudad no esta registrada"));
            else if (txtCodJefeInmediato.Text == "" || !Validar.EsNumero(txtCodJefeInmediato.Text))
                throw (new ApplicationException("El Código del Jefe Inmediato no es válido"));
            else if (txtEmpleoJefeInmediato.Text == "")
                throw (new ApplicationException("El Empleo del Jefe Inmediato es requerido"));
            else if (txtAreaJefeInmediato.Text == "")
                throw (new ApplicationException("El Área del Jefe Inmediato es requerido"));
            else if (!Validar.EsNumero(txtDias.Text)) 
                throw (new ApplicationException("El Número de Días evaluados es Requerido"));
            else if (!Validar.EsNumero(txtCalificacionControlInterno.Text))
                throw (new ApplicationException("El valor de Calificación de Control Interno es Requerido"));
            else if (txtCodCargoEmpresa.Text == "")
                throw (new ApplicationException("El Empleado no tiene un Cargo asociado con la Vinculación"));

            if (esVersionAnterior == false) {
                if ((ddlOrigen.SelectedValue != "1"))
                {
                    if (ddlCauReferencia.Items.Count == 0)
                        throw (new ApplicationException("El origen de la evaluación requiere una evaluación de referencia"));
                }

                if (txtCodEvaluador.Text=="")
                    throw (new ApplicationException("El Código del Evaluador es requerido para esta evaluación"));
                else if (!Validar.EsNumero(txtCodEvaluador.Text))
                    throw (new ApplicationException("El Código del Evaluador no es válido"));
                else if (txtEmpleoEvaluador.Text == "")
                    throw (new ApplicationException("El Empleo del Evaluador es requerido"));
                else if (txtAreaEvaluador.Text == "")
                    throw (new ApplicationException("El Área del Evaluador es requerido"));
            }

            if(txtPlanMejoramiento.Text.Length > 999)
                throw (new ApplicationException("La longitud de la cadena del plan de mejoramiento, supera los 1000 caracteres"));

            if (pnlMotivoCambio.Visible && string.IsNullOrWhiteSpace(ddlMotivoCambio.SelectedValue))
                throw (new ApplicationException("Debe seleccionar un motivo de cambio válido"));

            if (pnlMotivoCambio.Visible && !Validar.EsFecha(txtFechaCambio.Text))
                throw (new ApplicationException("Debe seleccionar una fecha de cambio válida"));
        } // fin ValidarDatosFormulario

        private void btnCalcular_Click(object sender, System.EventArgs e) {
        } // fin btnCalcular_Click

        /// <summary>
        /// Recomputes the evaluation results for the three keys in the textboxes. It is called
        /// after an update.
        /// </summary>
        private void CalcularResultados() {
            using (EvaluarPrc Evaluar = new EvaluarPrc(Motor)) {
                Evaluar.CalcularResultadosEvaluacion2(decimal.Parse(txtCodEvaluacion.Text), 
                    decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text));
            }
        } // CalcularResultados

        /// <summary>
        /// Handles an evaluation code change. validarVersion runs first, so older versions hide the
        /// origin, evaluator, info and dependency panels. For an existing evaluation, validaEstado,
        /// FillMotivosEvaluacion, CargarFechasSugeridas and CargarControlesDocenteAnual run in that
        /// order; the last reads the flags FillMotivosEvaluacion sets. The final assignment leaves
        /// the label empty on success, replacing messages from those steps.
        /// </summary>
        private void txtCodEvaluacion_TextChanged(object sender, EventArgs e) {
            string mensaje = "";
            if (txtCodEvaluacion.Text !="" && Validar.EsNumero(txtCodEvaluacion.Text)) {
                // The filter matches the one the lookup popup uses.
                bsBuscarDescripcionEvaluacion.Configurar("Evaluacion_TED", "CodEvaluacion", "Evaluacion", " codevaluacionclase not in(1)");
                mensaje = bsBuscarDescripcionEvaluacion.Valor(txtCodEvaluacion.Text);
                // Se valida si la versión de la evaluación seleccionada es la antigua y se ocultan los controles que no aplican
                validarVersion(decimal.Parse(txtCodEvaluacion.Text));

                if (esVersionAnterior)
                {
                    pnlOrigen.Visible = false;
                    pnlEvaluador.Visible = false;
                    pnlInfoEvaluacion.Visible = false;
                    pnlDependenciaNivel.Visible = false;
                }
            }

            lblMensajes.Text = "";
            txtEvaluacion.Text = "";

            string intmensaje = "";
            if (txtCodEvaluacion.Text == "" || !Validar.EsNumero(txtCodEvaluacion.Text)) 
                intmensaje = "El Código de la Evaluación no es válido";
            if (intmensaje == "" && txtCodEvaluacion.Text != "" ) {
                if (mensaje == "") intmensaje = "La Evaluación no existe";
                else {
                    txtEvaluacion.Text = mensaje;
                    validaEstado();
                    FillMotivosEvaluacion(int.Parse(txtCodEvaluacion.Text));
                    CargarFechasSugeridas(decimal.Parse(txtCodEvaluacion.Text));
                    CargarControlesDocenteAnual();
                }
            }

            lblMensajes.Text = intmensaje;
        }
        
        public void FillMotivosEvaluacion(int CodEvaluacion) {
            try {
                string tipo = "";
                // Si es nuevo el tipo de motivo es siempre "N"
                // Si es modifica se lee de la evaluación empleado.
                if (Page.Request.Params["Modo"].ToString().ToUpper() == "I") {
                    tipo = "N"; // Nuevo
                }
                else if (Page.Request.Params["Modo"].ToString().ToUpper() == "U") {
                    tipo = ddlTipo.SelectedItem.Value.ToString();
                }
                string _tipoEvaluacion;
                decimal _claseEvaluacion;
                using (EvaluacionBD eval = new EvaluacionBD(Motor))
                {
                    _claseEvaluacion = eval.ObtieneClaseEvaluacion(CodEvaluacion);
                    using (EvaluacionDesempeno prueba = new EvaluacionDesempeno(Motor))
                    {
                        _tipoEvaluacion = prueba.Get_TipoEvaluacionTED(CodEvaluacion);
                        String _motivosEvaluacion = prueba.Get_MotivosEvaluacion(int.Parse(_tipoEvaluacion), tipo,
                                                                                 _claseEvaluacion.ToString());
                        EvaluacionMotivoTipoLsSel cposMotivoEmpleado = new EvaluacionMotivoTipoLsSel(Motor, false,
                                                                                                     _motivosEvaluacion, "");
                        cposMotivoEmpleado.CargarDatos();
                        ddlCodEvaluacionMotivo.DataSource = cposMotivoEmpleado.DataSource;
                        ddlCodEvaluacionMotivo.DataTextField = cposMotivoEmpleado.DataTextField;
                        ddlCodEvaluacionMotivo.DataValueField = cposMotivoEmpleado.DataValueField;
                        ddlCodEvaluacionMotivo.DataBind();
                    }
                }

                if (_claseEvaluacion == 2 && _tipoEvaluacion == "3")
                {
                    txtFechaFirma.Enabled = false;
                    txtFechaCompromisos.Enabled = false;
                    esPeriodoPrueba = true;
                }

                if(_claseEvaluacion == 2 && _tipoEvaluacion == "5") 
                    hfEsDocentesAnual.Value = "1";
                else
                    hfEsDocentesAnual.Value = "0";
            }
            catch (Exception ex ) {
                lblMensajes.Text = ex.Message;
            }
        } // fin FillMotivosEvaluacion

        /// <summary>
        /// A start date change clears days and recomputes them only when both dates are valid. An
        /// end date of one character or less counts as not entered and gives no message.
        /// </summary>
        private void txtFechaIni_TextChanged(object sender, System.EventArgs e) {
            txtDias.Text = "";
            if (Validar.EsFecha(txtFechaIni.Text)) {
                lblMensajes.Text = "";
                if (txtFechaFin.Text.Length >1 ) {
                    if (Validar.EsFecha(txtFechaFin.Text)) 
                        ValidacionFechas(DateTime.Parse(txtFechaIni.Text),
                            (DateTime.Parse(txtFechaFin.Text)));
                    else lblMensajes.Text = "Fecha final inválida";
                }
            }
            else lblMensajes.Text = "Fecha Inicial inválida";
        }
        
        /// <summary>
        /// Mirror of the start-date handler with the roles of the two dates swapped.
        /// </summary>
        private void txtFechaFin_TextChanged(object sender, System.EventArgs e) {
            txtDias.Text = "";
            if (Validar.EsFecha(txtFechaFin.Text)) {
                lblMensajes.Text = "";
                if (txtFechaIni.Text.Length > 1) {
                    if (Validar.EsFecha(txtFechaIni.Text)) ValidacionFechas(DateTime.Parse(txtFechaIni.Text),
                        (DateTime.Parse(txtFechaFin.Text)));
                    else lblMensajes.Text = "Fecha Inicial inválida";
                }
            }
            else lblMensajes.Text = "Fecha Final Inválida";
        }
        /// <summary>
        /// Computes evaluated days. With an employee code, start and end are read from the
        /// textboxes rather than the parameters, and the start moves forward to the hire date of
        /// the bond in txtNumVinculacion. For example, a start ten days before the hire date
        /// becomes the hire date. Without an employee code the parameters are used, and the
        /// adjusted start is written back.
        /// </summary>
        private void ValidacionFechas(DateTime FechaIni, DateTime FechaFin) {
            // Valida que el empleado haya estado en la empresa en este periodo,
            // las fechas que me pone la empresa son con base en carrera administrativa,
            // pero si el empleado aún no tiene carrera administrativa debe ser evaluado como empleado de nómina 
            // y no evaluar con respecto a la fecha de carreda.
            decimal vd, ua;
            DateTime ua1, uaFechaIni, uaFechaFin;
            string Tipo;
            decimal dias;
            if (txtCodEmpleado.Text!="") {
                EvaluacionEmpleado2BD eval = new EvaluacionEmpleado2BD(Motor);
                vd = eval.ObtieneVinculacionDet(decimal.Parse(txtCodEmpleado.Text), 
                    Fecha.ParseFecha(txtFechaCorte.Text));
                ua1 = DateTime.Parse(eval.ObtenerFechaIngresoEmpresa(decimal.Parse(txtNumVinculacion.Text)).ToString());
                uaFechaIni = Convert.ToDateTime(txtFechaIni.Text);
                uaFechaFin = Convert.ToDateTime(txtFechaFin.Text);
                
                if (ua1 > uaFechaIni) {
                      uaFechaIni = ua1;
                }
            }
            else {
                uaFechaIni = FechaIni;
                uaFechaFin = FechaFin;
            }
            txtFechaIni.Text = uaFechaIni.ToShortDateString();
            dias = 0;
            // Days are counted only when the bond number is numeric. Type "3" uses
            // DiasEvaluacionPeriodoEmpleado and any other type uses DiasEvaluacionEmpleado; the
            // process object is disposed in the finally block either way.
            if (Validar.EsNumero(txtNumVinculacion.Text)) {
                EvaluacionEmpleado2Prc eval = new EvaluacionEmpleado2Prc(Motor);
                try {
                    using (EvaluacionDesempeno prueba = new EvaluacionDesempeno(Motor))
                    {
                        Tipo = prueba.Get_TipoEvaluacionTED(int.Parse(txtCodEvaluacion.Text));
                    }
                    if (Tipo=="3") { 
                        dias = eval.DiasEvaluacionPeriodoEmpleado(decimal.Parse(txtCodEmpleado.Text), uaFechaIni, uaFechaFin);
                    }
                    else {
                        dias = eval.DiasEvaluacionEmpleado(decimal.Parse(txtCodEmpleado.Text), uaFechaIni, uaFechaFin);
                    }
                }
                finally {
                    if (eval != null) eval.Dispose();
                }
            }
            // Fewer than 30 days leaves a warning in the label, which btnAceptar_Click treats as
            // an error, and counts below 1 show as "0". For example, 12 shows 12 with the warning,
            // while 45 shows 45 and clears the label. With no numeric bond number the count stays
            // 0, so the warning appears.
            if (dias < 30) {
                lblMensajes.Text = "Verifique las fecha Inicial y Final. Recuerde " + 
                    "que el período de evaluación no puede ser inferior a 30 días";
                if (dias < 1) {txtDias.Text = "0";} else {txtDias.Text = dias.ToString();}
            }
            else {
                lblMensajes.Text = "";
                txtDias.Text = dias.ToString();
            }
        }

        /// <summary>
        /// Applies only to the annual-teacher kind. It reads the stored motive-of-change detail for
        /// the record keys and shows its panel when the text is not blank; other kinds leave the
        /// panel unchanged.
        /// </summary>
        private void CargarMotivoCambioDetalle()
        {
            if(hfEsDocentesAnual.Value=="1")
            {
                using (EvaluacionEmpleado2Prc _eval = new EvaluacionEmpleado2Prc(Motor))
                {
                    String _motivo_cambio_desempeno_docente_anual = _eval.MotivoCambioDetalle(dCodEvaluacion, dCodEmpleado, dSecuencia);
                    if(!string.IsNullOrWhiteSpace(_motivo_cambio_desempeno_docente_anual))
                    {
                        pnlMotivoCambioDetalle.Visible = true;
                        txtMotivoCambioDetalle.Text = _motivo_cambio_desempeno_docente_anual;
                    }
                    else
                        pnlMotivoCambioDetalle.Visible = false;
                }
            }
        }

        /// <summary>
        /// Motive-of-change items are cleared first, so repeated calls do not duplicate them. For
        /// the annual-teacher kind, it loads the list, hides the competency, follow-up and resource
        /// panels, and locks the city and both dates. It also reads percentages, final grade and
        /// valuation for the record keys, which are zeros outside mode U.
        /// </summary>
        private void CargarControlesDocenteAnual()
        {
            ddlMotivoCambio.Items.Clear();
            if(hfEsDocentesAnual.Value=="1")
            {
                LsSel _motivosCambio = _clasesGeneralesPrc.CargarListaMotivoCambio(false, true, false);
                UtilUC.CargarLista(ddlMotivoCambio, _motivosCambio);

                pnlOrigen.Visible = true;
                pnlInfoEvaluacion.Visible = true;
                pnlEvaluador.Visible = true;
                pnlCompetencias.Visible = false;
                pnlSeguimiento.Visible = false;
                pnlRecursos.Visible = false;
                btnCodCiudad.Enabled = false;
                txtCodCiudad.Enabled = false;
                txtFechaFirma.Enabled = false;
                txtFechaCompromisos.Enabled = false;

                using (EvaluacionEmpleado2Prc _eval = new EvaluacionEmpleado2Prc(Motor))
                {
                    txtPorcentajeNumero.Text = _eval.PorcentajeAvanzado(dCodEvaluacion, dCodEmpleado, dSecuencia).ToString();
                    txtPorcentajeConcertado.Text = _eval.PorcentajeConcertado(dCodEvaluacion, dCodEmpleado, dSecuencia).ToString();
                    CalificacionFinal _calificacionFinal = _eval.SeleccionarCalificacionFinal(dCodEvaluacion, dCodEmpleado, dSecuencia);
                    txtCalificacion.Text = _calificacionFinal.Calificacion.ToString();
                    // The valuation text is set only when a final grade exists; otherwise the box
                    // keeps its current text.
                    if(_calificacionFinal.Existe)
                        txtValoracion.Text = _clasesGeneralesPrc.ValidarEvaluacionValoracion(_calificacionFinal.CodEvaluacionValoracion.ToString(), true);

                    ValidarEstadoEmpleado();
                }
            }

            // Outside mode U the plan text is emptied. The plan and percentage panels are then
            // switched on the flag, and esPeriodoPrueba hides the plan panel regardless of the
            // flag.
            if (sModo != "U") txtPlanMejoramiento.Text = string.Empty;
            pnlPlanMejoramiento.Visible = hfEsDocentesAnual.Value != "1";
            pnlPorcentajeAnterior.Visible = hfEsDocentesAnual.Value != "1";
            pnlPorcentaje.Visible = hfEsDocentesAnual.Value == "1";

            if(esPeriodoPrueba)
            {
                pnlPlanMejoramiento.Visible = false;
            }
        }

        /// <summary>
        /// Loads the record by its keys and, when its state is "A", shows the annulled-evaluation
        /// message and disables accept.
        /// </summary>
        private void ValidarEstadoEmpleado()
        {
            using (EvaluacionEmpleado2Prc _eval = new EvaluacionEmpleado2Prc(Motor))
            {
                _eval.Seleccionar(dCodEvaluacion,dCodEmpleado,dSecuencia);
                if(_eval.Estado == "A")
                {
                    lblMensajes.Text = "No se puede modificar una evaluación anulada";
                    btnAceptar.Enabled = false;
                }
            }
        }
        /// <summary>
        /// The condition holds exactly when txtEstadoEval is "A" and ddlEstado is "V"; only then is
        /// the first ConfigurarBotones argument true.
        /// </summary>
        public override void Configuracion() {

            if (txtEstadoEval.Text == "A" &&
                (ddlEstado.SelectedItem.Value.ToString() == "V" || txtEstadoEval.Text == "R") &&
                ddlEstado.SelectedItem.Value.ToString() == "V")
            {
				ConfigurarBotones(true, true, true, true);
			}
			else {
				ConfigurarBotones(false, true, true, true);
			}
        }
        /// <summary>
        /// Deletes the record. If it has an end date, it looks up the sequence of the evaluation
        /// found for that end date and keeps that one's GetFechaFin value in EvalSigFechaIni.
        /// Dependents, the motive of change and the record are then removed in that order, and
        /// ActualizaFecha_Dias runs only when all three dates were found. On failure the filter's
        /// delete is marked as not validated and the message shown.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados) {
            // Código bueno para los casos en que la base de datos no tenga los triggers correspondientes
            decimal i;
            string FechaIni, FechaFin;
            string EvalSigFechaIni = "";
            try {
                EvaluacionEmpleado2BD eval = new EvaluacionEmpleado2BD(Motor);
                try {
                    FechaIni = eval.GetFechaIni(dCodEvaluacion, dCodEmpleado, dSecuencia);
                    FechaFin = eval.GetFechaFin(dCodEvaluacion, dCodEmpleado, dSecuencia);
                    if (FechaFin != "") {
                        // buscar la secuencia siguiente a la evaluación que queremos eliminar
                        // para hacer cambios en ella.
                        i = eval.GetSecuencia(dCodEvaluacion, dCodEmpleado, DateTime.Parse(FechaFin));
                        EvalSigFechaIni = eval.GetFechaFin(dCodEvaluacion, dCodEmpleado, i);
                    }
                    eval.BorrarEnCascada(dCodEvaluacion, dCodEmpleado, dSecuencia);
                    eval.EliminarMotivoCambio(dCodEvaluacion, dCodEmpleado, dSecuencia);
                    eval.Borrar(dCodEvaluacion, dCodEmpleado, dSecuencia);
                    if (FechaIni != "" && FechaFin != "" && EvalSigFechaIni!="") {
                        eval.ActualizaFecha_Dias(dCodEvaluacion, dCodEmpleado, DateTime.Parse(FechaIni), 
                            DateTime.Parse(FechaFin), DateTime.Parse(EvalSigFechaIni));
                        
                    }
                    RedireccionDesdeCRUD(null, null, "S", "D", null);
                }
				finally {
                    if (eval != null) eval.Dispose();
                }
            }
            catch (ApplicationException an)
            {
                if (FiltroEstandarUC1 != null) FiltroEstandarUC1.ValidarEliminar = false;
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, an, "ED", "EvaluacionEmpleado2UC");
            }
            catch (Exception ex) {
                if (FiltroEstandarUC1 != null) FiltroEstandarUC1.ValidarEliminar = false;
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "ED", "EvaluacionEmpleado2UC");
            }
        }
	
    }
}
