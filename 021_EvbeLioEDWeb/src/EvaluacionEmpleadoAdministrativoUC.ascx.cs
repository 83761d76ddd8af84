/*
 * Creates or edits one employee's performance-evaluation record, working inside a host page that
 * supplies Session, Request and the navigation helpers. Page_Load builds a Motor from the session
 * certificate and the lookup helpers on every request. On a first load in "U" mode, CargarDatos
 * fills the form from the stored row, then CambiarEtiquetasPorAnoEvaluacion relabels panels by
 * evaluation year and configured motive codes. Postbacks on the code boxes look up names and call
 * BuscarVinculacion to derive the employment link, post, supervisor and city from the cut-off
 * date. btnAceptar_Click validates everything, then inserts or updates; the child grids redirect
 * to their own controls with the keys in the query string.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Web.Helpers;
using System.Web.Mvc;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.ED.BD;
using EvbeLio.ED.Proceso;

#endregion

namespace EvbeLio.ED.Web
{
    /// <summary>
    /// Web user control built on IUserControl, whose shown members RedireccionDesdeCRUD,
    /// MostrarMensajes and ConfigurarBotones are called here; Configuracion and Eliminar override
    /// its members. A new instance serves each request, so private fields hold only what the
    /// current request assigned, while control texts come back through postback.
    /// </summary>
    public class EvaluacionEmpleadoAdministrativoUC : IUserControl
    {
        /// <summary>
        /// Protected server controls are matched by ID to the markup, so renaming one here also
        /// needs the same ID in the .ascx. The text boxes double as the screen's state, and most
        /// handlers read keys such as txtCodEvaluacion, txtCodEmpleado and txtSecuencia back from
        /// them.
        /// </summary>
        protected DropDownList ddlTipo;
        protected TextBox txtFechaCorte;
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected TextBox txtEmpleado;
        protected TextBox txtCodCiudad;
        protected Button btnCodCiudad;
        protected TextBox txtCiudad;
        protected TextBox txtCargoEmpresa;
        protected DropDownList ddlCodEvaluacionMotivo;
        protected TextBox txtCodJefeInmediato;
        protected Button btnCodJefeInmediato;
        protected TextBox txtJefeInmediato;
        protected TextBox txtCodEvaluador;
        protected Button btnCodEvaluador;
        protected TextBox txtEvaluador;
        protected TextBox txtEmpleoJefeInmediato;
        protected TextBox txtEmpleoEvaluador;
        protected TextBox txtAreaJefeInmediato;
        protected TextBox txtAreaEvaluador;
        protected TextBox txtDias;
        protected TextBox txtCalificacionControlInterno;
        protected TextBox txtVinculacionDet;
        protected TextBox txtNumVinculacion;
        protected TextBox txtSecuencia;
        protected TextBox txtEstadoEval;
        protected TextBox txtCodCargoEmpresa;
        protected TextBox txtFechaIni;
        protected TextBox txtFechaFin;
        protected TextBox txtFechaFirma;
        protected TextBox txtFechaCompromisos;
        protected TextBox txtObs;
        protected TextBox txtPlanMejoramiento;
        protected DropDownList ddlEstado;
        protected Button btnCalcular;
        protected TextBox txtCalificacionEvaluacion;
        protected TextBox txtCalificacionFinal;
        protected Button btnAceptar;
        protected Label lblMensajes;
        protected Label lblUnidades;
        protected Button btnNuevaUnidad;
        protected Label lblSeguimiento;
        protected Button btnNuevoSeguimiento;
        protected DataGrid dgEvalEmpleadoSeguimientoFlt;
        protected Label lblRecurso;
        protected Button btnNuevoRecurso;
        protected DataGrid dgEvalEmpleadoRecursoFlt;
        protected DataGrid dgEvaluacionEmpleadoElementoFlt;

        #region Declaraciones

        /// <summary>
        /// Value of the "Modo" query parameter read in Page_Load; "I" and "U" pick insert or update
        /// in btnAceptar_Click, and validaEstado and CambiarEtiquetasPorAnoEvaluacion also branch
        /// on it.
        /// </summary>
        private string sModo;
        /// <summary>
        /// Raw "EVALUACIONMOTIVO" query value, compared as exact text (for example "Anual") to
        /// decide which panels and grids CargarDatos shows, and passed on unchanged in every
        /// redirect so child screens can return with it.
        /// </summary>
        private string sTipoE;
        /// <summary>
        /// Lookup helpers are rebuilt in Page_Load with the current Motor, so they must not be used
        /// before Page_Load runs.
        /// </summary>
        BuscarDescripcion bsBuscarDescripcion;
        BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
        BuscarDescripcionEvaluacion bsBuscarDescripcionEvaluacion;
        BuscarFechaIniEvaluacion bsBuscarFechaIniEvaluacion;

        BuscarFechaFinEvaluacion bsBuscarFechaFinEvaluacion;
        /// <summary>
        /// Data-access context built in Page_Load from Session["Certificado"] and handed to every
        /// BD and process object this control creates.
        /// </summary>
        private Motor Motor;
        /// <summary>
        /// Record key: evaluation, employee and sequence. Page_Load assigns these only on a first
        /// load in "U" mode; CargarDatos and CargarFechasEvaluacion select with them.
        /// </summary>
        private decimal dCodEvaluacion;
        private decimal dCodEmpleado;
        private decimal dCodigo;
        protected TextBox txtEvaluacion;
        protected Button btnCodEvaluacion;
        protected Label lblCalificacion;
        protected TextBox txtCodEvaluacion;
        /// <summary>
        /// Evaluation date fetched by several handlers and read by CambiarEtiquetasPorAnoEvaluacion
        /// to choose its 2017-onward layout, so it has to be assigned earlier in the same request.
        /// </summary>
        DateTime sFecha;
        /// <summary>
        /// Set by EvaluacionExtraordinaria from the employee's last evaluation date; the year and
        /// month copies are kept for the month count.
        /// </summary>
        DateTime sFechaUltimaEval;
        int iAnoFecha;
        int iAnoFechaUltEval;
        int iMesFechaUltEval;
        protected Button btnNuevoIndicarValorAgregado;
        protected DataGrid ddlIndicadorVlrAgregado;
        protected DataGrid dgIndicadorValorAgregado;
        protected Label lblIndicadorValorAgregado;
        protected Panel pnlDatosEvaluacion;
        protected Panel pnlObservacionesMejoramiento;
        protected Label lblFechaFirma;
        protected Label lblFechaCompromisos;
        protected Label lblCalificacionEvaluacion;
        protected Panel pnlCalificacionPonderada;
        protected Panel pnlValoracionEvaluacion;
        protected Label lblFechaNotificacion;
        protected TextBox txtFechaNotificacion;
        protected Panel pnlFechaFirma;
        protected Panel pnlFechaCompromisos;
        protected Panel pnlFechaNotificacion;
        protected Panel pnlCalcular;
        protected Panel pnlCalificacionControlInterno;
        protected Label lblCalificacionPonderada;
        protected TextBox txtValoracion;
        protected Panel pnlCalificacionDefinitiva;
        protected TextBox txtCalificacionDefinitiva;
        protected Label lblCalificacionDefinitiva;
        protected Panel pnlCalificacionCInterno;

        #endregion

        #region Configuracion

        /// <summary>
        /// Runs on every request after OnInit wires it. It validates the anti-forgery token,
        /// rebuilds Motor and the lookup helpers, and attaches client search scripts. On the first
        /// load it also loads the record when Modo is "U".
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            // Inicio Validación AntiForgeryToken
            try
            {
                // Tokens are only checked on postbacks, because the first GET has not yet posted a
                // form field to compare.
                if (IsPostBack)
                {
                    AntiForgery.Validate();
                }
            }
            catch (HttpAntiForgeryException)
            {
                // The label is set before the exception is rethrown, so nothing after this block
                // runs for a request whose token fails.
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }
            // Fin Validación AntiForgeryToken
            Motor = new Motor((Certificado) Page.Session["Certificado"]);
            // Each helper takes the Motor just created, which is why Motor must be assigned first.
            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
            bsBuscarDescripcionEvaluacion = new BuscarDescripcionEvaluacion(Motor);
            bsBuscarDescripcion = new BuscarDescripcion(Motor);
            bsBuscarFechaIniEvaluacion = new BuscarFechaIniEvaluacion(Motor);
            bsBuscarFechaFinEvaluacion = new BuscarFechaFinEvaluacion(Motor);
            // A missing parameter yields null. In that case neither the "U" load nor the save
            // branches run, and btnAceptar_Click reports the missing Modo.
            sModo = Page.Request.Params["Modo"];
            sTipoE = Page.Request.Params["EVALUACIONMOTIVO"];
            // The shared search and delete-confirmation scripts are registered on every request,
            // postbacks included, so the buttons' onclick handlers always find them.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            // Each search button opens a picker that writes the chosen code and name into the two
            // client IDs given. The employee variants post back, so the TextChanged handlers then
            // run on the server.
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            btnCodCiudad.Attributes.Add("onclick",
                BuscarJs.BuscarCiudadIl("", txtCodCiudad.ClientID,
                    txtCiudad.ClientID));
            btnCodJefeInmediato.Attributes.Add("onclick",
                BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodJefeInmediato.ClientID,
                    txtJefeInmediato.ClientID));
        
            btnCodEvaluador.Attributes.Add("onclick",
                BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEvaluador.ClientID,
                    txtEvaluador.ClientID));
            // The evaluation picker is limited by the filter text " codevaluacionclase = 1 ", the
            // same class filter txtCodEvaluacion_TextChanged applies to its own lookup.
            btnCodEvaluacion.Attributes.Add("onclick",
                BuscarJs.BuscarEvaluacionConPostBackIl(" codevaluacionclase = 1 ", txtCodEvaluacion.ClientID,
                    txtEvaluacion.ClientID));
            
            // Postbacks keep control state, so the record is loaded from the database only once,
            // on the first request.
            if (!Page.IsPostBack)
            {
                // On a first load txtCodEvaluacion is still empty here, so this call only resets
                // buttons and messages; CargarDatos calls validaEstado again once the code is
                // filled in.
                validaEstado();
                if (sModo == "U")
                {
                    // decimal.Parse throws if any of the three key parameters is missing or
                    // non-numeric, and nothing here catches it.
                    dCodEvaluacion = decimal.Parse(Page.Request.Params["CodEvaluacion"]);
                    dCodEmpleado = decimal.Parse(Page.Request.Params["CodEmpleado"]);
                    dCodigo = decimal.Parse(Page.Request.Params["Secuencia"]);

                    // CargarDatos fills txtCodEvaluacion, txtCodEmpleado and txtSecuencia and sets
                    // the field sFecha. Both calls after it depend on those values, so the order
                    // cannot change.
                    CargarDatos();
                    CambiarEtiquetasPorAnoEvaluacion(dCodEvaluacion);

                    using (var obEvaluacionEmpleado = new EvaluacionEmpleado2BD(Motor))
                    {
                        var sFecha = new DateTime();

                        sFecha =
                            Convert.ToDateTime(
                                obEvaluacionEmpleado.ObtenerFechaEvaluacion(decimal.Parse(Page.Request.Params["CodEvaluacion"])));
                        // Only evaluations dated 2017 or later check the stored record state;
                        // earlier ones leave btnAceptar as validaEstado set it.
                        iAnoFecha = sFecha.Year;
                        //la primera regla, solo si aplica para evaluaciones del 2017 en adelante
                        if (iAnoFecha >= 2017)
                        {
                            string sEstadoEvaluacion;
                            sEstadoEvaluacion =
                                obEvaluacionEmpleado.ValidarEstadoEvaluacion(decimal.Parse(txtCodEvaluacion.Text),
                                    decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text));

                            // A state of "C" disables saving while the rest of the form still
                            // loads.
                            if (sEstadoEvaluacion == "C") btnAceptar.Enabled = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Switches labels and panel visibility between two layouts. One is used for evaluations
        /// dated before 2017 or flagged with version value 1; the other for evaluations whose
        /// sFecha year is 2017 or later. For the newer layout, the motive type is compared with
        /// three configured codes to decide whether the notification date and the internal-control
        /// substitution panels apply.
        /// </summary>
        private void CambiarEtiquetasPorAnoEvaluacion(decimal dCodigoEvaluacion)
        {
            using (var obEvaluacionEmpleado = new EvaluacionEmpleado2BD(Motor))
            {
                // Configuration values 6088 and 6089 are kept as text (default "0") because they
                // are compared as strings with the motive type below.
                string sCodigosSituacionLaboral = Motor.LeerConfiguracion(6088, "0"); // CONSTANTE_CarrerAdmin
                string sCodigosVinculacionCarrerAdmEspecial = Motor.LeerConfiguracion(6089, "0"); // CONSTANTE_CarrerAdmEspecial
                decimal dEstadoVersionAnterior;
                DateTime dFechaEvaluacion = new DateTime();

                //valida si aplica versiones anteriores a la 4.0
                dFechaEvaluacion = Convert.ToDateTime(obEvaluacionEmpleado.ObtenerFechaEvaluacion(dCodigoEvaluacion));
                // A value of 1 forces the older layout even for a 2017+ date. For example, an
                // evaluation dated 2018 with flag 1 still gets "Calificación Ponderada".
                dEstadoVersionAnterior = obEvaluacionEmpleado.obtenerEstadoVersionAnterior(dCodigoEvaluacion); //1=si aplica

                // Example: an evaluation dated 2016 takes this branch whatever the flag is. When
                // neither condition holds, because sFecha was not set in this request, no label or
                // panel changes.
                if (dFechaEvaluacion.Year < 2017 || dEstadoVersionAnterior.Equals(1))
                {
                    pnlDatosEvaluacion.Visible = true;

                    lblCalificacionPonderada.Text = "Calificación Ponderada";
                    pnlValoracionEvaluacion.Visible = false;

                    pnlCalificacionDefinitiva.Visible = false;

                    lblCalificacion.Text = "Calificación de Control Interno";
                    lblFechaFirma.Text = "Fecha de Firma";
                    pnlFechaFirma.Visible = true;
                    lblFechaCompromisos.Text = "Fecha de Compromisos";
                    pnlFechaCompromisos.Visible = true;
                    lblCalificacionEvaluacion.Text = "Calificación Evaluación";
                    txtCalificacionEvaluacion.Visible = true;

                    pnlFechaNotificacion.Visible = false;
                }
                else if (sFecha.Year >= 2017)
                {
                    // This branch reads the field sFecha, not dFechaEvaluacion, so callers set
                    // sFecha first, as CargarDatos and txtCodEvaluacion_TextChanged do.
                    pnlObservacionesMejoramiento.Visible = false;
                    pnlCalificacionControlInterno.Visible = false;

                    lblCalificacionPonderada.Text = "Calificación";
                    pnlValoracionEvaluacion.Visible = true;

                    pnlCalificacionDefinitiva.Visible = true;
                    // ToString on a null Modo throws, so this relies on the query always carrying
                    // Modo when this branch runs.
                    if (Page.Request.Params["Modo"].ToString().ToUpper() == "I")
                    {
                        txtCalificacionDefinitiva.Text = "0";
                    }

                    lblCalificacion.Text = "Evaluación de Gestión por Áreas o Dependencias";
                    lblFechaFirma.Text = "Fecha de Comunicación";
                    pnlFechaFirma.Visible = true;
                    lblFechaCompromisos.Text = "Fecha de Concertación";
                    pnlFechaCompromisos.Visible = true;
                    lblCalificacionEvaluacion.Text = "Calificación";
                    txtCalificacionEvaluacion.Visible = true;

                    pnlFechaNotificacion.Visible = true;

                    //variable para el tipo de evaluacion
                    string CodTipoEvaluacion = "";
                    // The evaluation type is "N" when inserting and comes from ddlTipo when
                    // updating. FillMotivosEvaluacion picks it the same way, so ddlTipo must
                    // already hold the stored type in update mode.
                    if (Page.Request.Params["Modo"].ToString().ToUpper() == "I")
                    {
                        CodTipoEvaluacion = "N";
                    }
                    else if (Page.Request.Params["Modo"].ToString().ToUpper() == "U")
                    {
                        CodTipoEvaluacion = ddlTipo.SelectedItem.Value.ToString();
                    }

                    //Consigue el tipo de TED
                    EvaluacionDesempeno ed = new EvaluacionDesempeno(Motor);
                    // The decimal code goes through ToString to int.Parse, so a code with a
                    // fractional part would throw FormatException here.
                    string CodTipoTED = ed.Get_TipoEvaluacionTED(int.Parse(dCodigoEvaluacion.ToString()));

                    //consigue el codigo del tipo del motivo
                    using (var objEvaluacionBd = new EvaluacionBD(Motor))
                    {
                        // The evaluation class is passed as text, so the motive lookup receives it
                        // in its decimal string form.
                        decimal dClase = objEvaluacionBd.ObtieneClaseEvaluacion(dCodigoEvaluacion);

                        string TipoMotivo = ed.Get_MotivosEvaluacion(int.Parse(CodTipoTED), CodTipoEvaluacion, dClase.ToString());

                        // Value 6115 is parsed to decimal and then printed again before
                        // comparison, which normalises its text. For example, "07" becomes "7", so
                        // the match is against "7".
                        decimal dCalificacionPorTiempoServicio = decimal.Parse(Motor.LeerConfiguracion(6115, "0"));

                        //valida que si es un motivo con (Notificacion), o Sustitucion de la Calificacion de Control Interno por la del Periodo Anual
                        if (TipoMotivo == sCodigosSituacionLaboral || TipoMotivo == sCodigosVinculacionCarrerAdmEspecial || TipoMotivo == dCalificacionPorTiempoServicio.ToString())
                        {
                            //si se le aplica la notificacion
                            if (TipoMotivo == sCodigosSituacionLaboral || TipoMotivo == sCodigosVinculacionCarrerAdmEspecial)
                            {
                                // Notification applies when the motive type matches value 6088 or
                                // 6089. A match on 6088 also triggers the substitution block
                                // below; a match on 6089 alone falls into its else branch.
                                lblFechaNotificacion.Visible = true;
                                txtFechaNotificacion.Visible = true;
                                txtFechaNotificacion.Enabled = true;
                            }
                            //si se le aplica la sustitución
                            if (TipoMotivo == sCodigosSituacionLaboral || TipoMotivo == dCalificacionPorTiempoServicio.ToString())
                            {
                                // Substitution applies for a 6088 or 6115 match. The typed
                                // internal-control grade is locked, and the alternative panel
                                // pnlCalificacionCInterno is shown, which btnAceptar_Click then
                                // range-checks.
                                txtCalificacionControlInterno.Enabled = false;
                                if (sModo == "U")
                                {
                                    pnlCalificacionControlInterno.Visible = false;
                                    pnlCalificacionCInterno.Visible = true;
                                }
                                else
                                {
                                    pnlCalificacionControlInterno.Visible = false;
                                    txtCalificacionControlInterno.Text = "0";
                                    pnlCalificacionCInterno.Visible = true;
                                }
                            }
                            else
                            {
                                // Reached only for a 6089 match: both internal-control panels are
                                // hidden and the grade is forced to "0", so the save still has a
                                // numeric value.
                                pnlCalificacionControlInterno.Visible = false;
                                txtCalificacionControlInterno.Text = "0";
                                pnlCalificacionCInterno.Visible = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handlers are wired before base.OnInit, so Load already has Page_Load attached when the
        /// page lifecycle reaches it.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Only the handlers listed here are subscribed in code. The protected date handlers and
        /// txtFechaCorte_TextChanged are not added here.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEvaluacion.TextChanged += new System.EventHandler(this.txtCodEvaluacion_TextChanged);
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnCodEmpleado.Click += new System.EventHandler(this.btnCodEmpleado_Click);
            this.txtCodCiudad.TextChanged += new System.EventHandler(this.txtCodCiudad_TextChanged);
            this.txtCodJefeInmediato.TextChanged += new System.EventHandler(this.txtCodJefeInmediato_TextChanged);
            this.txtCodEvaluador.TextChanged += new System.EventHandler(this.txtCodEvaluador_TextChanged);
            txtFechaIni.TextChanged += new System.EventHandler(this.txtFechaIni_TextChanged);
            txtFechaFin.TextChanged += new System.EventHandler(this.txtFechaFin_TextChanged);
            this.btnCalcular.Click += new System.EventHandler(this.btnCalcular_Click);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.btnNuevaUnidad.Click += new System.EventHandler(this.btnNuevaUnidad_Click);
            this.dgEvaluacionEmpleadoElementoFlt.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgEvaluacionEmpleadoElementoFlt_EditCommand);
            this.dgEvaluacionEmpleadoElementoFlt.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgEvaluacionEmpleadoElementoFlt_DeleteCommand);
            this.dgEvaluacionEmpleadoElementoFlt.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgEvaluacionEmpleadoElementoFlt_ItemDataBound);
            this.btnNuevoSeguimiento.Click += new System.EventHandler(this.btnNuevoSeguimiento_Click);
            this.dgEvalEmpleadoSeguimientoFlt.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgEvalEmpleadoSeguimientoFlt_EditCommand);
            this.dgEvalEmpleadoSeguimientoFlt.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgEvalEmpleadoSeguimientoFlt_DeleteCommand);
            this.dgEvalEmpleadoSeguimientoFlt.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgEvalEmpleadoSeguimientoFlt_ItemDataBound);
            this.dgEvalEmpleadoSeguimientoFlt.SelectedIndexChanged += new System.EventHandler(this.dgEvalEmpleadoSeguimientoFlt_SelectedIndexChanged);
            this.btnNuevoRecurso.Click += new System.EventHandler(this.btnNuevoRecurso_Click);
            this.dgEvalEmpleadoRecursoFlt.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgEvalEmpleadoRecursoFlt_EditCommand);
            this.dgEvalEmpleadoRecursoFlt.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgEvalEmpleadoRecursoFlt_DeleteCommand);
            this.dgEvalEmpleadoRecursoFlt.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgEvalEmpleadoRecursoFlt_ItemDataBound);
            this.dgEvalEmpleadoRecursoFlt.SelectedIndexChanged += new System.EventHandler(this.dgEvalEmpleadoRecursoFlt_SelectedIndexChanged);
            this.btnNuevoIndicarValorAgregado.Click += new System.EventHandler(this.btnNuevoIndicarValorAgregado_Click);
            this.dgIndicadorValorAgregado.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgIndicadorValorAgregado_EditCommand);
            this.dgIndicadorValorAgregado.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgIndicadorValorAgregado_DeleteCommand);
            Load += new System.EventHandler(this.Page_Load);
        }

        /// <summary>
        /// Fills the form from the single stored row for the three key fields, then decides which
        /// grade panels, child grids and buttons are visible. Any exception is shown in lblMensajes
        /// instead of propagating, which can leave later fields empty.
        /// </summary>
        private void CargarDatos()
        {
            decimal dMaxCalf;
            dMaxCalf = 0;
            try
            {
                using (var obEvaluacionEmpleado = new EvaluacionEmpleado2BD(Motor))
                {
                    // Seleccionar loads the matching rows into DataSource, which is then cast to
                    // the typed table.
                    obEvaluacionEmpleado.Seleccionar(dCodEvaluacion, dCodEmpleado, dCodigo);

                    var dtbEvaluacionEmpleado = (EvaluacionEmpleado2Ds.EvaluacionEmpleado2_TEDDataTable) obEvaluacionEmpleado.DataSource;

                    // Anything other than exactly one row, zero or duplicates, leaves the form
                    // empty and reports the count read.
                    if (dtbEvaluacionEmpleado.Rows.Count == 1)
                    {
                        var drwEvaluacionEmpleado = (EvaluacionEmpleado2Ds.EvaluacionEmpleado2_TEDRow) dtbEvaluacionEmpleado.Rows[0];

                        //Cargando Campos
                        ddlTipo.SelectedIndex = ddlTipo.Items.IndexOf(ddlTipo.Items.FindByValue(drwEvaluacionEmpleado.Tipo.ToString()));
                        // ddlTipo is selected first because FillMotivosEvaluacion reads its value
                        // in "U" mode. The motive list is bound next so that the stored motive can
                        // be selected further down.
                        txtCodEvaluacion.Text = dCodEvaluacion.ToString();
                        FillMotivosEvaluacion(int.Parse(txtCodEvaluacion.Text));

                        // The evaluation description helper is used without a Configurar call on
                        // this path.
                        txtEvaluacion.Text = bsBuscarDescripcionEvaluacion.Valor(txtCodEvaluacion.Text);
                        // Called again now that txtCodEvaluacion holds a code, so txtEstadoEval
                        // and the "H" closed-state lockout reflect the loaded evaluation.
                        validaEstado();
                        txtFechaCorte.Text = drwEvaluacionEmpleado.FechaCorte.ToShortDateString();
                        txtVinculacionDet.Text = drwEvaluacionEmpleado.VinculacionDet.ToString();
                        txtNumVinculacion.Text = drwEvaluacionEmpleado.NumVinculacion.ToString();
                        txtCodEmpleado.Text = dCodEmpleado.ToString() ?? "";
                        txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
                        txtCodEmpleado.Enabled = false;
                       
                        txtSecuencia.Text = dCodigo.ToString() ?? "";

                        txtCodCargoEmpresa.Text = drwEvaluacionEmpleado.CodCargoEmpresaEval.ToString();
                        txtCargoEmpresa.Text = obEvaluacionEmpleado.ObtieneCargoEmpresa(txtCodCargoEmpresa.Text);
                        // FindByValue returns null when the stored motive is not in the freshly
                        // bound list, and IndexOf then gives -1.
                        ddlCodEvaluacionMotivo.SelectedIndex = ddlCodEvaluacionMotivo.Items.IndexOf(ddlCodEvaluacionMotivo.Items.FindByValue(drwEvaluacionEmpleado.CodEvaluacionMotivo.ToString()));
                        txtCodCiudad.Text = drwEvaluacionEmpleado.CodCiudad.ToString();
                        // bsBuscarDescripcion is created fresh each request, so it is pointed at
                        // the Ciudad_TH arguments right before every city lookup.
                        bsBuscarDescripcion.Configurar("Ciudad_TH", "CodCiudad", "Ciudad", "");
                        txtCiudad.Text = bsBuscarDescripcion.Valor(txtCodCiudad.Text);
                        txtCodJefeInmediato.Text = drwEvaluacionEmpleado.CodEmpleadoJefeInmediato.ToString();
                        txtJefeInmediato.Text = bsBuscarDescripcionEmpleado.Valor(txtCodJefeInmediato.Text);
                        txtEmpleoJefeInmediato.Text = drwEvaluacionEmpleado.EmpleoJefeInmediato.ToString();
                        txtAreaJefeInmediato.Text = drwEvaluacionEmpleado.AreaJefeInmediato.ToString();

                        //obteniendo la fechaevaluación
                        sFecha = Convert.ToDateTime(obEvaluacionEmpleado.ObtenerFechaEvaluacion(decimal.Parse(txtCodEvaluacion.Text)));
                        iAnoFecha = sFecha.Year;
                        // Example: a 2014 evaluation hides the internal-control grade and label. A
                        // 2017+ evaluation goes on to check whether the motive or sTipoE makes the
                        // grade editable.
                        if (iAnoFecha >= 2011 && iAnoFecha < 2017)
                        {
                            pnlCalificacionControlInterno.Visible = false;
                            txtCalificacionControlInterno.Text = "0";
                            txtCalificacionControlInterno.Visible = false;
                            lblCalificacion.Visible = false;
                        }
                        else
                        {
                            decimal dCodEvaluacionMotivo;
                            // These parse the key query parameters again, not the text boxes, so
                            // they share the same precondition as Page_Load.
                            dCodEvaluacionMotivo = obEvaluacionEmpleado.ObtenerCodEvaluacionMotivo(decimal.Parse(Page.Request.Params["CodEvaluacion"]),
                                decimal.Parse(Page.Request.Params["CodEmpleado"]), decimal.Parse(Page.Request.Params["Secuencia"]));
                            decimal dCalificacionPorTiempoServicio =
                                decimal.Parse(Motor.LeerConfiguracion(6115, "0"));

                            //si es anual, o si el motivo es por tiempo de servicio
                            if (sTipoE == "Anual")
                            {
                                // The empty text set here and in the next branch is overwritten
                                // further down by the stored CalificacionControlInterno; only the
                                // visibility settings persist.
                                pnlCalificacionControlInterno.Visible = false;
                                txtCalificacionControlInterno.Text = "";
                                txtCalificacionControlInterno.Visible = true;
                                lblCalificacion.Visible = true;
                            }
                            else if (dCodEvaluacionMotivo == dCalificacionPorTiempoServicio)
                            {
                                pnlCalificacionControlInterno.Visible = false;
                                txtCalificacionControlInterno.Text = "";
                                txtCalificacionControlInterno.Visible = true;
                                lblCalificacion.Visible = true;
                            }
                        }

                        //Evaluador
                        if (!drwEvaluacionEmpleado.IsCodEmpleadoEvaluadorNull())
                        {
                            txtCodEvaluador.Text = drwEvaluacionEmpleado.CodEmpleadoEvaluador.ToString();
                            txtEvaluador.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEvaluador.Text);
                            if (!drwEvaluacionEmpleado.IsEmpleoEvaluadorNull())
                                txtEmpleoEvaluador.Text = drwEvaluacionEmpleado.EmpleoEvaluador.ToString();
                            if (!drwEvaluacionEmpleado.IsAreaEvaluadorNull())
                                txtAreaEvaluador.Text = drwEvaluacionEmpleado.AreaEvaluador.ToString();
                        }

                        txtDias.Text = drwEvaluacionEmpleado.Dias.ToString();
                        txtFechaIni.Text = drwEvaluacionEmpleado.FechaIni.ToShortDateString();
                        txtFechaFin.Text = drwEvaluacionEmpleado.FechaFin.ToShortDateString();
                        if (!drwEvaluacionEmpleado.IsFechaFirmaNull()) txtFechaFirma.Text = drwEvaluacionEmpleado.FechaFirma.ToShortDateString();
                        if (!drwEvaluacionEmpleado.IsFechaCompromisosNull()) txtFechaCompromisos.Text = drwEvaluacionEmpleado.FechaCompromisos.ToShortDateString();
                        if (!drwEvaluacionEmpleado.IsFechaNotificacionNull()) txtFechaNotificacion.Text = drwEvaluacionEmpleado.FechaNotificacion.ToShortDateString();
                        // The stored internal-control grade replaces whatever the year branch
                        // above placed in the box.
                        txtCalificacionControlInterno.Text = drwEvaluacionEmpleado.CalificacionControlInterno.ToString();
                        txtObs.Text = drwEvaluacionEmpleado.Obs.ToString();
                        txtCalificacionEvaluacion.Text = drwEvaluacionEmpleado.CalificacionEvaluacion.ToString();
                        txtCalificacionFinal.Text = drwEvaluacionEmpleado.CalificacionFinal.ToString();

                        // Evaluations dated 2017 or later also load the definitive grade. The
                        // scale text is looked up only when that grade is not "0", with the
                        // evaluation class as a second input.
                        if (!(iAnoFecha < 2017))
                        {
                            txtCalificacionDefinitiva.Text = obEvaluacionEmpleado.ObtenerCalificacionDefinitiva(dCodEvaluacion, dCodEmpleado, dCodigo).ToString();
                            if (txtCalificacionDefinitiva.Text != "0")
                            {
                                using (var objEvaluacionBd = new EvaluacionBD(Motor))
                                {
                                    decimal dClase = objEvaluacionBd.ObtieneClaseEvaluacion(decimal.Parse(txtCodEvaluacion.Text));

                                    txtValoracion.Text = obEvaluacionEmpleado.ObtenerEvaluacionEscala(decimal.Parse(txtCalificacionDefinitiva.Text), dClase).ToString();
                                }
                            }
                        }


                        using (var objEvalEmpCompBd = new EvalEmpleadoCompromisoBD(Motor))
                        {
                            dMaxCalf = objEvalEmpCompBd.Get_MaximaCalificacionEvaluacion(decimal.Parse(Page.Request.Params["CodEvaluacion"]),
                                decimal.Parse(Page.Request.Params["CodEmpleado"]));
                        }

                        // Value 1031 (default "S") switches on the value-added indicator and
                        // resource sections. With any other value, both stay as the markup defines
                        // them.
                        if (Motor.LeerConfiguracion(1031, "S") == "S")
                        {
                            // The indicator section needs a top grade of at least 95 and sTipoE
                            // exactly "Anual" or "Periodo de Prueba". Example: 94.9 with "Anual"
                            // keeps it hidden.
                            if (dMaxCalf >= 95 && (sTipoE == "Anual" || sTipoE == "Periodo de Prueba"))
                            {
                                btnNuevoIndicarValorAgregado.Visible = true;
                                lblIndicadorValorAgregado.Visible = true;
                                dgIndicadorValorAgregado.Visible = true;
                                CargarDataGridIndicador();
                            }
                            // Exact text comparison, accents included: "Período de Prueba" here
                            // must match sTipoE character for character.
                            if (sTipoE == "Anual" || sTipoE == "Período de Prueba")
                            {
                                btnNuevoRecurso.Visible = true;
                                lblRecurso.Visible = true;
                                dgEvalEmpleadoRecursoFlt.Visible = true;
                                CargarDataGridRecurso();
                            }
                        }

                        //Campos sin Datos
                        if (!drwEvaluacionEmpleado.IsPlanMejoramientoNull()) txtPlanMejoramiento.Text = drwEvaluacionEmpleado.PlanMejoramiento.ToString();

                        // Any state other than "V" disables adding units, follow-ups and
                        // resources. The grids still load and stay visible.
                        ddlEstado.SelectedIndex = ddlEstado.Items.IndexOf(ddlEstado.Items.FindByValue(drwEvaluacionEmpleado.Estado.ToString()));
                        if (drwEvaluacionEmpleado.Estado.ToString() != "V")
                        {
                            btnNuevaUnidad.Enabled = false;
                            btnNuevoSeguimiento.Enabled = false;
                            btnNuevoRecurso.Enabled = false;
                        }
                        //Cargando Datagrids
                        CargarDataGridUnidades();
                        CargarDataGridSeguimiento();

                        // Like the label switch, a version flag of 1 brings back the older
                        // features, here the calculate button, even for a 2017+ evaluation.
                        var dclaseevaluacion = obEvaluacionEmpleado.obtenerEstadoVersionAnterior(dCodEvaluacion);

                        // The calculate button and panel appear only for the older layout.
                        // Otherwise they keep their markup visibility.
                        if (iAnoFecha < 2017 || dclaseevaluacion.Equals(1))
                        {
                            btnCalcular.Visible = true;
                            pnlCalcular.Visible = true;
                        }
                        // In edit mode the child grids and their add buttons are always made
                        // visible. The evaluation and employee identity boxes are locked so the
                        // key cannot change.
                        dgEvaluacionEmpleadoElementoFlt.Visible = true;
                        lblUnidades.Visible = true;
                        btnNuevaUnidad.Visible = true;
                        dgEvalEmpleadoSeguimientoFlt.Visible = true;
                        lblSeguimiento.Visible = true;
                        btnNuevoSeguimiento.Visible = true;
                        ddlCodEvaluacionMotivo.Enabled = true;
                        txtCodEvaluacion.Enabled = false;
                        txtEvaluacion.Enabled = false;
                        btnCodEvaluacion.Enabled = false;
                        txtEmpleado.Enabled = false;
                    }
                    else
                    {
                        // The count shows how many rows came back, for example 0 when the keys
                        // match nothing.
                        lblMensajes.Text = "No se puede editar. Registros leídos=" + dtbEvaluacionEmpleado.Rows.Count;
                    }
                }
            }
            catch (Exception exError)
            {
                // Only the message is shown; the stack trace is dropped.
                lblMensajes.Text = exError.Message;
            }
        }

        //Eventos para validar a clave foranea

        private void txtFechaCorte_TextChanged(object sender, EventArgs e)
        {
            // The cut-off date is checked against the evaluation's range only when it is a date
            // and the evaluation code is numeric. A result of 0 means out of range, but the
            // vinculación refresh still runs.
            if (Validar.EsFecha(txtFechaCorte.Text))
            {
                if (txtCodEvaluacion.Text != "" & Validar.EsNumero(txtCodEvaluacion.Text))
                {
                    decimal dAux;
                    dAux = 0;

                    using (var objEvaluacion = new EvaluacionBD(Motor))
                    {
                        // The date goes to VerificaFechaEvaluacion as the raw text typed.
                        dAux = objEvaluacion.VerificaFechaEvaluacion(decimal.Parse(txtCodEvaluacion.Text), txtFechaCorte.Text);
                    }
                    if (dAux == 0) lblMensajes.Text = "La fecha de Corte esta fuera del Rango de la Evaluación.";
                }
            }
            // The cut-off date drives all three vinculación lookups: 1 for the employee, 2 for the
            // immediate supervisor, 3 for the evaluator. Each is refreshed so none keeps data from
            // an earlier date.
            BuscarVinculacion(1);
            BuscarVinculacion(2);
            BuscarVinculacion(3);
        }

        /// <summary>
        /// Validates the typed employee code and rejects an employee already in the evaluation. If
        /// it passes, it derives the employment data and reloads the period dates.
        /// ApplicationException carries the user-facing messages; any other exception is shown in
        /// full with ToString.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            lblMensajes.Text = "";
            string sDescripcion = "";
            try
            {
                // The lookup runs before the name boxes are cleared, so a failed validation below
                // leaves both the name and the post empty.
                if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                    sDescripcion = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);

                txtEmpleado.Text = "";
                txtCargoEmpresa.Text = "";

                // Empty or non-numeric codes stop here, before any database query.
                if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text))
                    throw new ApplicationException("El Código del Empleado no es válido");

                if (sDescripcion == "")
                    throw new ApplicationException("El Empleado no existe");
                txtEmpleado.Text = sDescripcion;

                if (!Validar.EsNumero(txtCodEvaluacion.Text))
                    throw new ApplicationException("El Código de la Evaluación no es válido");
                using (var objEvaluacionEmpleado = new EvaluacionEmpleado2BD(Motor))
                {
                    // Only one record per employee and evaluation is allowed from this screen,
                    // matching the insert-time check in btnAceptar_Click.
                    if (objEvaluacionEmpleado.ExisteEmpleadoEvaluacion(decimal.Parse(txtCodEvaluacion.Text),
                        decimal.Parse(txtCodEmpleado.Text)))
                        throw new ApplicationException("El empleado ya existe para esta evaluación");
                }

                // Only the employee's link is refreshed here; the supervisor and evaluator keep
                // their current values.
                BuscarVinculacion(1);
                CargarFechasEvaluacion();
            }
            catch (ApplicationException eError)
            {
                lblMensajes.Text = eError.Message;
            }
            catch (Exception eError)
            {
                // Unexpected errors show the full ToString, type and stack included, unlike the
                // ApplicationException branch.
                lblMensajes.Text = eError.ToString();
            }
        }

        /// <summary>
        /// Reloads FechaIni and FechaFin from the stored record selected by the fields
        /// dCodEvaluacion, dCodEmpleado and dCodigo. Those fields are assigned only in Page_Load's
        /// first-load "U" path, so on a postback they hold 0. The dates are replaced only when
        /// exactly one row matches.
        /// </summary>
        private void CargarFechasEvaluacion()
        {
            using (var obEvaluacionEmpleado = new EvaluacionEmpleado2BD(Motor))
            {
                obEvaluacionEmpleado.Seleccionar(dCodEvaluacion, dCodEmpleado, dCodigo);

                var dtbEvaluacionEmpleado = (EvaluacionEmpleado2Ds.EvaluacionEmpleado2_TEDDataTable) obEvaluacionEmpleado.DataSource;

                if (dtbEvaluacionEmpleado.Rows.Count == 1)
                {
                    var drwEvaluacionEmpleado = (EvaluacionEmpleado2Ds.EvaluacionEmpleado2_TEDRow) dtbEvaluacionEmpleado.Rows[0];

                    txtFechaIni.Text = drwEvaluacionEmpleado.FechaIni.ToShortDateString();
                    txtFechaFin.Text = drwEvaluacionEmpleado.FechaFin.ToShortDateString();
                }
            }
        }

        /// <summary>
        /// Validates the supervisor code, shows the name or an error, then asks
        /// BuscarVinculacion(2) to suggest the supervisor's post and area.
        /// </summary>
        private void txtCodJefeInmediato_TextChanged(object sender, EventArgs e)
        {
            string sMensaje = "";
            string sJefeInmediato = "";

            if (txtCodJefeInmediato.Text != "" && Validar.EsNumero(txtCodJefeInmediato.Text))
            {
                sJefeInmediato = bsBuscarDescripcionEmpleado.Valor(txtCodJefeInmediato.Text);
            }

            lblMensajes.Text = "";
            txtJefeInmediato.Text = "";

            // An invalid code also wipes the post and area boxes, which btnAceptar_Click requires
            // to be non-empty.
            if (txtCodJefeInmediato.Text == "" || !Validar.EsNumero(txtCodJefeInmediato.Text))
            {
                sMensaje = "El Código del Jefe Inmediato no es válido";
                txtJefeInmediato.Text = "";
                txtEmpleoJefeInmediato.Text = "";
                txtAreaJefeInmediato.Text = "";
            }

            if (sMensaje == "" && txtCodJefeInmediato.Text != "")
            {
                if (sJefeInmediato == "") sMensaje = "El Jefe Inmediato no existe";
                else txtJefeInmediato.Text = sJefeInmediato;
            }

            lblMensajes.Text = sMensaje;
            // Runs whatever the outcome. For a non-numeric code BuscarVinculacion(2) finds no link
            // and leaves the cleared boxes empty.
            BuscarVinculacion(2);
        }

        /// <summary>
        /// Same pattern as the supervisor handler, but it does not clear the evaluator's post and
        /// area, so BuscarVinculacion(3) fills them only where they are empty.
        /// </summary>
        private void txtCodEvaluador_TextChanged(object sender, EventArgs e)
        {
            string sMensaje = "";
            string sEvaluador = "";

            if (txtCodEvaluador.Text != "" && Validar.EsNumero(txtCodEvaluador.Text)) sEvaluador = bsBuscarDescripcionEmpleado.Valor(txtCodEvaluador.Text);

            lblMensajes.Text = "";
            txtEvaluador.Text = "";

            if (txtCodEvaluador.Text == "" || !Validar.EsNumero(txtCodEvaluador.Text))
            {
                txtEvaluador.Text = "";
                sMensaje = "El Código del Evaluador no es válido";
            }

            if (sMensaje == "" && txtCodEvaluador.Text != "")
            {
                if (sEvaluador == "") sMensaje = "El Evaluador no existe";
                else txtEvaluador.Text = sEvaluador;
            }

            lblMensajes.Text = sMensaje;
            // The evaluator is optional at save time; only a code without a resolved name is
            // rejected there.
            BuscarVinculacion(3);
        }

        /// <summary>
        /// Validates the city code and shows its name. The message is built first and written once
        /// at the end, so the label ends with either the single error or an empty string.
        /// </summary>
        private void txtCodCiudad_TextChanged(object sender, EventArgs e)
        {
            string sMensaje = "";
            string sCiudad = "";

            // The lookup runs only for a numeric code; otherwise sCiudad stays empty and the
            // invalid-code message wins.
            if (txtCodCiudad.Text != "" && Validar.EsNumero(txtCodCiudad.Text))
            {
                bsBuscarDescripcion.Configurar("Ciudad_TH", "CodCiudad", "Ciudad", "");
                sCiudad = bsBuscarDescripcion.Valor(txtCodCiudad.Text);
            }

            lblMensajes.Text = "";
            txtCiudad.Text = "";

            if (txtCodCiudad.Text == "" || !Validar.EsNumero(txtCodCiudad.Text)) sMensaje = "El Código de la Ciudad no es válido";

            txtCiudad.Text = "";

            if (sMensaje == "" && txtCodCiudad.Text != "")
            {
                if (sCiudad == "") sMensaje = "La Ciudad no existe";
                else txtCiudad.Text = sCiudad;
            }


            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Resolves the employment link (VinculacionDet and NumVinculacion) valid at the cut-off
        /// date for one role. With bInd 1 (employee) it also checks eligibility and fills the post,
        /// supervisor and city. With 2 (supervisor) or 3 (evaluator) it suggests post and area. All
        /// values start at 0, and a link of 0 means none was found.
        /// </summary>
        private void BuscarVinculacion(byte bInd)
        {
            decimal dVinculacionDet;
            decimal dNumVinculacion;
            decimal dCodEsquema;
            decimal dCodNivelContratacion;
            decimal dCodCiudad;
            decimal dCodigoEvaluacion;
            decimal dClase;
            decimal dClaseMotivo;
            decimal dCodCargoTipo;
            decimal dCodSituacionLaboral;

            dVinculacionDet = 0;
            dNumVinculacion = 0;
            dCodEsquema = 0;
            dCodNivelContratacion = 0;
            dCodCiudad = 0;
            dCodigoEvaluacion = 0;
            dClase = 0;
            dClaseMotivo = 0;
            dCodCargoTipo = 0;
            dCodSituacionLaboral = 0;


            // Nothing is looked up without a valid cut-off date, and the whole method reduces to
            // an error message.
            if (Validar.EsFecha(txtFechaCorte.Text))
            {
                using (var obEvaluacionEmpleado = new EvaluacionEmpleado2BD(Motor))
                {
                    // Each role reads its own code box. A non-numeric code skips the query, so the
                    // link stays 0 and the later checks treat it as not found.
                    if (bInd == 1 && Validar.EsNumero(txtCodEmpleado.Text))
                    {
                        dVinculacionDet =
                            obEvaluacionEmpleado.ObtieneVinculacionDet(decimal.Parse(txtCodEmpleado.Text),
                                Fecha.ParseFecha(txtFechaCorte.Text));
                        dNumVinculacion =
                            obEvaluacionEmpleado.ObtieneNumVinculacion(decimal.Parse(txtCodEmpleado.Text),
                                Fecha.ParseFecha(txtFechaCorte.Text));
                        // Scheme, hiring level, post type and labour situation come from the
                        // employee's link and feed the eligibility checks for both date ranges.
                        dCodEsquema = obEvaluacionEmpleado.ObtieneCodEsquema(dNumVinculacion, dVinculacionDet);
                        dCodNivelContratacion = obEvaluacionEmpleado.ObtieneCodNivelContratacion(dNumVinculacion, dVinculacionDet);
                        dCodCargoTipo = obEvaluacionEmpleado.ObtenerCodCargoTipo(dNumVinculacion,dVinculacionDet);
                        dCodSituacionLaboral = obEvaluacionEmpleado.ObtenerCodSituacionLaboral(dNumVinculacion, dVinculacionDet);
                    }
                    else if (bInd == 2 && Validar.EsNumero(txtCodJefeInmediato.Text))
                    {
                        dVinculacionDet =
                            obEvaluacionEmpleado.ObtieneVinculacionDet(decimal.Parse(txtCodJefeInmediato.Text),
                                Fecha.ParseFecha(txtFechaCorte.Text));
                        dNumVinculacion =
                            obEvaluacionEmpleado.ObtieneNumVinculacion(decimal.Parse(txtCodJefeInmediato.Text),
                                Fecha.ParseFecha(txtFechaCorte.Text));
                        // The supervisor's post and area are cleared whenever a lookup runs, so
                        // the bInd 2 branch below always re-suggests them from the new link.
                        txtEmpleoJefeInmediato.Text = "";
                        txtAreaJefeInmediato.Text = "";
                    }
                    else if (bInd == 3 && Validar.EsNumero(txtCodEvaluador.Text))
                    {
                        dVinculacionDet =
                            obEvaluacionEmpleado.ObtieneVinculacionDet(decimal.Parse(txtCodEvaluador.Text),
                                Fecha.ParseFecha(txtFechaCorte.Text));
                        dNumVinculacion =
                            obEvaluacionEmpleado.ObtieneNumVinculacion(decimal.Parse(txtCodEvaluador.Text),
                                Fecha.ParseFecha(txtFechaCorte.Text));
                    }

                    // For the employee, decimal.Parse(txtCodEvaluacion.Text) runs unguarded, so
                    // the evaluation code must already be numeric or FormatException escapes to
                    // the caller.
                    if (bInd == 1)
                    {
                        //Aplica para evaluaciones anteriores a la 4 y en adelante, con potestad
                        string sNivelContratacion = Motor.LeerConfiguracion(1078, "");//constante motor CONSTANTE_NivelContratacionCARRERADM
                        // Value 1078 must be a comma list of numbers. An empty value splits into
                        // one empty entry, which decimal.Parse rejects in the pre-2017 loop.
                        string[] sArreglo = sNivelContratacion.Split(new Char[] { ',' });

                        using (var objEvaluacionBd = new EvaluacionBD(Motor))
                        {
                            // Evaluation type and class choose between the rules below. Class 1
                            // with type 3 is treated as the probation case in both date ranges.
                            dCodigoEvaluacion = objEvaluacionBd.ObtieneTipoEvaluacion(decimal.Parse(txtCodEvaluacion.Text));
                            dClase = objEvaluacionBd.ObtieneClaseEvaluacion(decimal.Parse(txtCodEvaluacion.Text));

                            // A NumVinculacion of 0 means no link began before the cut-off date,
                            // and nothing about the post is filled.
                            if (dNumVinculacion != 0)
                            {
                                sFecha = Convert.ToDateTime(obEvaluacionEmpleado.ObtenerFechaEvaluacion(decimal.Parse(txtCodEvaluacion.Text)));
                                iAnoFecha = sFecha.Year;

                                // 2017+ evaluations check the employee against criteria stored per
                                // evaluation. Older ones check only the scheme and hiring level
                                // against value 1078.
                                if (iAnoFecha >= 2017)//si es evaluación de la 4.0 en adelante
                                {
                                    decimal dCodClaseMotivo;
                                    dCodClaseMotivo = 0;
                                    string sCodCargoDependenciaJerarquico = "";
                                    string sCodCargoDependencia = "";
                                    string sCodEsquema = "";
                                    string sCodCargoTipo = "";
                                    int sCodEvaluacionMotivo = 0;

                                    // ObtenerCriterios fills the ref strings with comma lists.
                                    // Only the hierarchical dependency, scheme and post-type lists
                                    // are used below; the other outputs are not read.
                                    objEvaluacionBd.ObtenerCriterios(dClase, dCodigoEvaluacion, ref sCodCargoDependenciaJerarquico, ref sCodCargoDependencia,
                                        ref dCodClaseMotivo, ref sCodEsquema, ref sCodEvaluacionMotivo, ref sCodCargoTipo);

                                    string sSituacionLaboral = Motor.LeerConfiguracion(6082, ""); //constante del motor CONSTANTE_CarrerAdmin

                                    // Matching compares each list entry with decimal.ToString of
                                    // the employee's value. Example: scheme 3 matches "1,3,5" but
                                    // not "1, 3,5", because the split keeps the space.
                                    string[] sArregloNivelContratacion = sCodCargoDependenciaJerarquico.Split(new Char[] { ',' });
                                    string[] sArregloEsquema = sCodEsquema.Split(new Char[] { ',' });
                                    string[] sArregloCargoTipo = sCodCargoTipo.Split(new Char[] { ',' });
                                    string[] sArregloCodSituacionLaboral = sSituacionLaboral.Split(new Char[] { ',' });

                                    // All five tests must pass. The non-short-circuit & still
                                    // evaluates every one, and EsTiempoServicio is queried before
                                    // the check anyway.
                                    Boolean EsCodContrato = Array.Exists(sArregloNivelContratacion, element => element == dCodNivelContratacion.ToString());
                                    Boolean EsCodEsquema = Array.Exists(sArregloEsquema, element => element == dCodEsquema.ToString());
                                    Boolean EsCodCargoTipo = Array.Exists(sArregloCargoTipo, element => element == dCodCargoTipo.ToString());
                                    Boolean EsTiempoServicio = obEvaluacionEmpleado.EsTiempoServicio(decimal.Parse(txtCodEmpleado.Text),decimal.Parse(txtCodEvaluacion.Text), dClase);
                                    Boolean EsCodSituacionLaboral = Array.Exists(sArregloCodSituacionLaboral, element => element == dCodSituacionLaboral.ToString());

                                    // When all criteria pass, the link, post, supervisor and city
                                    // are all overwritten. When any fails, only the message
                                    // changes and the boxes keep their previous values.
                                    if (EsCodEsquema & EsCodContrato & EsCodCargoTipo & EsTiempoServicio & EsCodSituacionLaboral)
                                    {
                                        txtVinculacionDet.Text = dVinculacionDet.ToString();
                                        txtNumVinculacion.Text = dNumVinculacion.ToString();
                                        // Value 1092 (default "S") picks which lookup supplies the
                                        // post code, BuscarCodEncargo or BuscaCodCargoEmpresa. The
                                        // post name is then resolved from whichever code was
                                        // chosen.
                                        if (Motor.LeerConfiguracion(1092,"S") == "S") //constante de configuración nueva estructura.
                                            txtCodCargoEmpresa.Text = obEvaluacionEmpleado.BuscarCodEncargo(decimal.Parse(txtVinculacionDet.Text), decimal.Parse(txtNumVinculacion.Text));
                                        else
                                            txtCodCargoEmpresa.Text = obEvaluacionEmpleado.BuscaCodCargoEmpresa(decimal.Parse(txtVinculacionDet.Text), decimal.Parse(txtNumVinculacion.Text));
                                        txtCargoEmpresa.Text = obEvaluacionEmpleado.ObtieneCargoEmpresa(txtCodCargoEmpresa.Text);

                                        sFecha = Convert.ToDateTime(obEvaluacionEmpleado.ObtenerFechaEvaluacion(decimal.Parse(txtCodEvaluacion.Text)));
                                        iAnoFecha = sFecha.Year;

                                        string sCargoJefe = "";
                                        string sDependenciaJefe = "";
                                        bool bMotivo = false;
                                        // bMotivo is true only for class 1 with type 3 and is
                                        // passed to ObtenerDependencia, which returns the
                                        // supervisor's post and dependency through the refs.
                                        if(dClase == 1 && dCodigoEvaluacion == 3)
                                            bMotivo = true;

                                        obEvaluacionEmpleado.ObtenerDependencia(dNumVinculacion, dVinculacionDet, bMotivo, ref sCargoJefe, ref sDependenciaJefe);

                                        // The responsible person is searched for the supervisor
                                        // post over the evaluation period. txtFechaIni and
                                        // txtFechaFin are re-formatted with ToShortDateString, so
                                        // they must already hold dates.
                                        DataTable dt= objEvaluacionBd.ObetenerResponsableAdministrativo(sCargoJefe, Fecha.ParseFecha(txtFechaIni.Text).ToShortDateString()
                                            , Fecha.ParseFecha(txtFechaFin.Text).ToShortDateString());

                                        // Exactly one responsible person fills the supervisor
                                        // fields. Zero or several fall back to the employee code
                                        // in value 6081, with fixed "Sin Cargo" and "Sin Área"
                                        // texts so the required-field checks still pass.
                                        if (dt.Rows.Count == 1)
                                        {
                                            txtCodJefeInmediato.Text = dt.Rows[0]["CodEmpleado"].ToString();
                                            string sJefeInmediato = bsBuscarDescripcionEmpleado.Valor(txtCodJefeInmediato.Text);
                                            txtJefeInmediato.Text = sJefeInmediato;
                                            txtEmpleoJefeInmediato.Text = dt.Rows[0]["CargoEmpresa"].ToString();
                                            txtAreaJefeInmediato.Text = dt.Rows[0]["Dependencia"].ToString();
                                        }
                                        else
                                        {
                                            // If value 6081 is empty, the code box is left empty
                                            // and btnAceptar_Click reports an invalid supervisor
                                            // code.
                                            txtCodJefeInmediato.Text = Motor.LeerConfiguracion(6081, ""); //primer valor de la constante motor CONSTANTE_VinculacionCarrerAdmin
                                            string sJefeInmediato = bsBuscarDescripcionEmpleado.Valor(txtCodJefeInmediato.Text); //buscar el nombre de la constante
                                            txtJefeInmediato.Text = sJefeInmediato;
                                            txtEmpleoJefeInmediato.Text = "Sin Cargo";
                                            txtAreaJefeInmediato.Text = "Sin Área";
                                        }

                                        //configuramos codigo de ciudad y nombre ciudad
                                        dCodCiudad = decimal.Parse(objEvaluacionBd.ObtenerCiudad(txtNumVinculacion.Text, txtVinculacionDet.Text));
                                        txtCodCiudad.Text = dCodCiudad.ToString();
                                        bsBuscarDescripcion.Configurar("Ciudad_TH", "CodCiudad", "Ciudad", "");
                                        txtCiudad.Text = bsBuscarDescripcion.Valor(txtCodCiudad.Text);
                                    }
                                    else
                                    {
                                        lblMensajes.Text = "El Empleado no cumple con los criterios establecidos para esta evaluación";
                                    }
                                }
                                else
                                {
                                    // Pre-2017 rule: scan the value 1078 codes until one matches
                                    // the employee's scheme. A match fills the link and post,
                                    // clears the message and stops. A miss sets an error that a
                                    // later match clears, so the message reflects only the final
                                    // outcome.
                                    foreach (string cod_codigo in sArreglo)
                                    {

                                        //si es de evaluación anual, la parte anterior a la 4.0, del esquema.
                                        if (dClase == 1)
                                        {
                                            // Non-probation evaluations accept any hiring level
                                            // except 4. Example: list "2,5", scheme 5, level 1:
                                            // entry 2 sets the error, then entry 5 matches and
                                            // clears it.
                                            if (dCodigoEvaluacion != 3)
                                            {
                                                if (dCodEsquema == decimal.Parse(cod_codigo) && dCodNivelContratacion != 4)
                                                {
                                                    txtVinculacionDet.Text = dVinculacionDet.ToString();
                                                    txtNumVinculacion.Text = dNumVinculacion.ToString();
                                                    if (Motor.LeerConfiguracion(1092, "S") == "S")
                                                        txtCodCargoEmpresa.Text = obEvaluacionEmpleado.BuscarCodEncargo(decimal.Parse(txtVinculacionDet.Text), decimal.Parse(txtNumVinculacion.Text));
                                                    else
                                                        txtCodCargoEmpresa.Text = obEvaluacionEmpleado.BuscaCodCargoEmpresa(decimal.Parse(txtVinculacionDet.Text), decimal.Parse(txtNumVinculacion.Text));
                                                    txtCargoEmpresa.Text = obEvaluacionEmpleado.ObtieneCargoEmpresa(txtCodCargoEmpresa.Text);

                                                    sFecha = Convert.ToDateTime(obEvaluacionEmpleado.ObtenerFechaEvaluacion(decimal.Parse(txtCodEvaluacion.Text)));
                                                    iAnoFecha = sFecha.Year;
                                                    // The message is cleared only on a match, so an
                                                    // earlier non-matching entry's error does not
                                                    // survive.
                                                    lblMensajes.Text = "";
                                                    break;
                                                }
                                                else
                                                {
                                                    lblMensajes.Text = "El Empleado no es administrativo en carrera";
                                                }
                                            }
                                            else //evaluación de periodo probatorio.
                                            {
                                                // dClaseMotivo is assigned on each pass but not read
                                                // afterwards in this method.
                                                dClaseMotivo = decimal.Parse(cod_codigo);
                                                // The probation case is the reverse of the other
                                                // branch: it requires hiring level exactly 4.
                                                if (dCodEsquema == decimal.Parse(cod_codigo) && dCodNivelContratacion == 4)
                                                {
                                                    txtVinculacionDet.Text = dVinculacionDet.ToString();
                                                    txtNumVinculacion.Text = dNumVinculacion.ToString();
                                                    if (Motor.LeerConfiguracion(1092, "S") == "S")
                                                        txtCodCargoEmpresa.Text = obEvaluacionEmpleado.BuscarCodEncargo(decimal.Parse(txtVinculacionDet.Text), decimal.Parse(txtNumVinculacion.Text));
                                                    else
                                                        txtCodCargoEmpresa.Text = obEvaluacionEmpleado.BuscaCodCargoEmpresa(decimal.Parse(txtVinculacionDet.Text), decimal.Parse(txtNumVinculacion.Text));
                                                    txtCargoEmpresa.Text = obEvaluacionEmpleado.ObtieneCargoEmpresa(txtCodCargoEmpresa.Text);

                                                    sFecha = Convert.ToDateTime(obEvaluacionEmpleado.ObtenerFechaEvaluacion(decimal.Parse(txtCodEvaluacion.Text)));
                                                    iAnoFecha = sFecha.Year;

                                                    lblMensajes.Text = "";
                                                    break;
                                                }
                                                else
                                                {
                                                    lblMensajes.Text = "El Empleado no es administrativo en perÍodo de prueba";
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // For a class other than 1, every list entry writes
                                            // this message and nothing is filled.
                                            lblMensajes.Text = "No se encontró vinculación alguna, que iniciara antes de la fecha de corte de la evalaución.";
                                        }
                                    }
                                }
                            }
                            else
                            {
                                lblMensajes.Text = "No se encontró vinculación alguna, que iniciara antes de la fecha de corte de la evalaución.";
                            }
                        }

                    }
                    else if (bInd == 2)
                    {
                        // Both link parts must be non-zero before a post or area is suggested.
                        // Because the lookup cleared both boxes, the supervisor always gets fresh
                        // suggestions.
                        if (dVinculacionDet != 0 && dNumVinculacion != 0)
                        {
                            if (txtEmpleoJefeInmediato.Text == "")
                            {
                                txtEmpleoJefeInmediato.Text =
                                    obEvaluacionEmpleado.SugiereCargoEmpleado(dVinculacionDet, dNumVinculacion);
                            }
                            if (txtAreaJefeInmediato.Text == "")
                            {
                                txtAreaJefeInmediato.Text =
                                    obEvaluacionEmpleado.SugiereDependenciaEmpleado(dVinculacionDet, dNumVinculacion);
                            }
                        }
                    }
                    else if (bInd == 3)
                    {
                        // The evaluator's boxes are not cleared earlier, so only empty ones are
                        // filled and manual entries survive.
                        if (dVinculacionDet != 0 && dNumVinculacion != 0)
                        {
                            if (txtEmpleoEvaluador.Text == "")
                            {
                                txtEmpleoEvaluador.Text =
                                    obEvaluacionEmpleado.SugiereCargoEmpleado(dVinculacionDet, dNumVinculacion);
                            }
                            if (txtAreaEvaluador.Text == "")
                            {
                                txtAreaEvaluador.Text =
                                    obEvaluacionEmpleado.SugiereDependenciaEmpleado(dVinculacionDet, dNumVinculacion);
                            }
                        }
                    }
                }
            }
            else lblMensajes.Text = "La fecha de Corte no es válida.";
        }

        /// <summary>
        /// A server-side click re-derives the employee's link for the current cut-off date without
        /// re-validating the code.
        /// </summary>
        private void btnCodEmpleado_Click(object sender, EventArgs e)
        {
            BuscarVinculacion(1);
        }

        /// <summary>
        /// Opens the commitment screen in insert mode, passing the record key, motive text and
        /// evaluation state in the query string. The Navegar object in session records insert mode.
        /// </summary>
        private void btnNuevaUnidad_Click(object sender, EventArgs e)
        {
            // Unlike the edit handlers, this Navegar carries no return URL.
            Session["Navegar"] = new Navegar(enumModoNavegar.Insertar);
            Response.Redirect("Default.aspx?IdMenu=EDV1&IdControl=ED/EvaluacionEmpleadoCompromisoAdministrativoUC&Modo=I&CodEmpleado=" + txtCodEmpleado.Text
                + "&CodEvaluacion=" + txtCodEvaluacion.Text + "&Secuencia=" + txtSecuencia.Text + "&EVALUACIONMOTIVO=" + sTipoE + "&Estado=" + txtEstadoEval.Text);
        }

        /// <summary>
        /// Deletes one commitment, identified by the hidden key columns 2 to 5 of the clicked row,
        /// then reloads the unit grid. The grid's column order must keep these positions.
        /// </summary>
        private void dgEvaluacionEmpleadoElementoFlt_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            // Cell texts are parsed with decimal.Parse, so a blank or "&nbsp;" cell throws and is
            // reported through the catch.
            string sCodEvaluacion = e.Item.Cells[2].Text;
            string sCodEmpleado = e.Item.Cells[3].Text;
            string sSecuencia = e.Item.Cells[4].Text;
            string sCodEvaluacionCompromiso = e.Item.Cells[5].Text;
            try
            {
                using (var obEvaluacionEmpleadoCompromiso = new EvalEmpleadoCompromisoBD(Motor))
                {
                    int iResultado = obEvaluacionEmpleadoCompromiso.Borrar(decimal.Parse(sCodEvaluacion), decimal.Parse(sCodEmpleado),
                        decimal.Parse(sSecuencia), decimal.Parse(sCodEvaluacionCompromiso));

                    // Borrar's result is compared with 1. Any other count shows an error naming
                    // the commitment code, with no redirect.
                    if (iResultado == 1)
                    {
                        RedireccionDesdeCRUD("Default.aspx?IdMenu=EDV1&IdControl=ED/EvaluacionEmpleadoAdministrativoFltUC&Modo=U&CodEvaluacion=" + sCodEvaluacion
                           + "&CodEmpleado=" + sCodEmpleado + "&Secuencia=" + sSecuencia + "&EVALUACIONMOTIVO=" + sTipoE, null, "S", "D", null);
                    }
                    else
                    {
                        MostrarMensajes("No se ha podido borrar el compromiso " + sCodEvaluacionCompromiso, ExcepcionTipo.Error);
                    }
                    CargarDataGridUnidades();
                }
            }
            catch (Exception eErrores)
            {
                lblMensajes.Text = eErrores.Message;
            }
        }

        /// <summary>
        /// Opens the same commitment screen in update mode, with the selected commitment code and
        /// "HGA=E". The current path and query are stored in Navegar.
        /// </summary>
        private void dgEvaluacionEmpleadoElementoFlt_EditCommand(object source, DataGridCommandEventArgs e)
        {
            string sCodEvaluacion = e.Item.Cells[2].Text;
            string sCodEmpleado = e.Item.Cells[3].Text;
            string sSecuencia = e.Item.Cells[4].Text;
            string sCodEvaluacionCompromiso = e.Item.Cells[5].Text;

            Session["Navegar"] = new Navegar(enumModoNavegar.Actualizar, Request.Url.PathAndQuery);
            Response.Redirect("Default.aspx?IdMenu=EDV1&IdControl=ED/EvaluacionEmpleadoCompromisoAdministrativoUC&Modo=U&CodEvaluacion="
                + sCodEvaluacion + "&CodEmpleado=" + sCodEmpleado + "&Secuencia=" + sSecuencia + "&EVALUACIONMOTIVO=" + sTipoE + "&Estado=" + txtEstadoEval.Text + "&dCodCompromiso="
                + sCodEvaluacionCompromiso + "&HGA=E");
        }

        /// <summary>
        /// Row commands get the client confirmation script. The delete link is disabled and then
        /// re-enabled at once, so it ends up always enabled, unlike the follow-up and resource
        /// grids.
        /// </summary>
        private void dgEvaluacionEmpleadoElementoFlt_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                var cmdEliminar = (LinkButton) e.Item.Cells[2].FindControl("cmdEliminar");
                cmdEliminar.Enabled = false;

                cmdEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
                cmdEliminar.Enabled = true;
            }
        }

        /// <summary>
        /// Binds the commitments for the current key and decides whether another unit may be added.
        /// The integer in cell 11 of every row is summed. Adding stays allowed only while the sum
        /// is under 100 and either under the maximum grade or no maximum (0) exists.
        /// </summary>
        private void CargarDataGridUnidades()
        {
            int iSuma = 0;
            decimal dMaxCalf;
            dMaxCalf = 0;
            decimal dMaxPuntaje;
            dMaxPuntaje = 0;

            // The button starts disabled, so any early exit or exception leaves it disabled.
            btnNuevaUnidad.Enabled = false;
            try
            {
                using (var objEvaluacionEmpleadoCompromiso = new EvalEmpleadoCompromisoBD(Motor))
                {
                    objEvaluacionEmpleadoCompromiso.Seleccionar(decimal.Parse(txtCodEvaluacion.Text),
                        decimal.Parse(txtCodEmpleado.Text.ToString()), decimal.Parse(txtSecuencia.Text.ToString()));
                    dgEvaluacionEmpleadoElementoFlt.DataSource = objEvaluacionEmpleadoCompromiso.GetDataSource.DefaultView;
                    dgEvaluacionEmpleadoElementoFlt.DataBind();

                    // Convert.ToInt32 needs an integer in column 11. A blank or decimal cell
                    // throws, the catch only writes to the console, and adding stays disabled.
                    foreach (DataGridItem x in dgEvaluacionEmpleadoElementoFlt.Items)
                    {
                        int iaux = Convert.ToInt32(x.Cells[11].Text);
                        iSuma += iaux;
                    }

                    // Example: weights 30 and 40 sum to 70. With a maximum of 80, 70 < 80 enables
                    // adding; with a maximum of 70, it stays disabled unless the maximum is 0.
                    if (iSuma < 100)
                    {
                        using (var objEvalueEmpCompromiso = new EvalEmpleadoCompromisoBD(Motor))
                        {
                            dMaxCalf = objEvalueEmpCompromiso.Get_MaximaCalificacionSecuencia(decimal.Parse(Page.Request.Params["CodEvaluacion"]),
                                decimal.Parse(Page.Request.Params["CodEmpleado"]));
                            dMaxPuntaje = objEvalueEmpCompromiso.Get_MaximaPuntajeSecuencia(decimal.Parse(Page.Request.Params["CodEvaluacion"]),
                                decimal.Parse(Page.Request.Params["CodEmpleado"]), decimal.Parse(Page.Request.Params["Secuencia"]));
                        }
                       // The int sum is compared with the decimal maximum after implicit widening.
                       if(iSuma < dMaxCalf)
                        {
                            btnNuevaUnidad.Enabled = true;
                        }

                        if (dMaxCalf == 0)
                        {
                            btnNuevaUnidad.Enabled = true;
                        }
                    }
                }
            }
            catch (Exception eErrores)
            {
                // Failures go only to the console, so the user sees no message.
                Console.WriteLine(eErrores.ToString());
            }
        }

        /// <summary>
        /// Opens the follow-up screen in insert mode. EVALUACIONMOTIVO is forwarded from the raw
        /// request, which has the same value as sTipoE.
        /// </summary>
        private void btnNuevoSeguimiento_Click(object sender, EventArgs e)
        {
            Session["Navegar"] = new Navegar(enumModoNavegar.Insertar);
            Response.Redirect("Default.aspx?IdMenu=EDV1&IdControl=ED/EvalEmpleadoSeguimientoUC&Modo=I&CodEmpleado=" + txtCodEmpleado.Text
                + "&CodEvaluacion=" + txtCodEvaluacion.Text + "&Secuencia=" + txtSecuencia.Text + "&Estado=" + txtEstadoEval.Text + "&EVALUACIONMOTIVO=" + Page.Request.Params["EVALUACIONMOTIVO"]);
        }

        /// <summary>
        /// Deletes one follow-up keyed by columns 2 to 6, including its date and type. The date
        /// cell text is parsed with Fecha.ParseFecha, so the grid must render it in a form that
        /// helper accepts.
        /// </summary>
        private void dgEvalEmpleadoSeguimientoFlt_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            string sCodEvaluacion = e.Item.Cells[2].Text;
            string sCodEmpleado = e.Item.Cells[3].Text;
            string sSecuencia = e.Item.Cells[4].Text;
            string sFecha = e.Item.Cells[5].Text;
            string sTipo = e.Item.Cells[6].Text;

            try
            {
                using (var obEvaluacionEmpleadoSeguimiento = new EvalEmpleadoSeguimientoBD(Motor))
                {
                    // The grid is reloaded before the redirect, so the list is current even if the
                    // host keeps rendering this control.
                    obEvaluacionEmpleadoSeguimiento.Borrar(decimal.Parse(sCodEvaluacion),
                        decimal.Parse(sCodEmpleado), decimal.Parse(sSecuencia), Fecha.ParseFecha(sFecha.ToString()), sTipo.ToString());
                }
                CargarDataGridSeguimiento();

                RedireccionDesdeCRUD("Default.aspx?IdMenu=EDV1&IdControl=ED/EvaluacionEmpleadoAdministrativoFltUC&Modo=U&CodEvaluacion=" + sCodEvaluacion
                           + "&CodEmpleado=" + sCodEmpleado + "&Secuencia=" + sSecuencia + "&EVALUACIONMOTIVO=" + sTipoE, null, "S", "D", null);
            }
            catch (Exception eError)
            {
                lblMensajes.Text = eError.Message;
            }
        }

        /// <summary>
        /// Opens the follow-up screen in update mode with the full five-part key, the state and
        /// "HGA=E"; Navegar remembers the current URL.
        /// </summary>
        private void dgEvalEmpleadoSeguimientoFlt_EditCommand(object source, DataGridCommandEventArgs e)
        {
            string sCodEvaluacion = e.Item.Cells[2].Text;
            string sCodEmpleado = e.Item.Cells[3].Text;
            string sSecuencia = e.Item.Cells[4].Text;
            string sFecha = e.Item.Cells[5].Text;
            string sTipo = e.Item.Cells[6].Text;

            Session["Navegar"] = new Navegar(enumModoNavegar.Actualizar, Request.Url.PathAndQuery);
            Response.Redirect("Default.aspx?IdMenu=EDV1&IdControl=ED/EvalEmpleadoSeguimientoUC&Modo=U&CodEvaluacion=" + sCodEvaluacion
                 + "&CodEmpleado=" + sCodEmpleado + "&Secuencia=" + sSecuencia + "&Fecha=" + sFecha + "&Tipo=" + sTipo + "&Estado=" + txtEstadoEval.Text + "&EVALUACIONMOTIVO=" + Page.Request.Params["EVALUACIONMOTIVO"] + "&HGA=E");
        }

        /// <summary>
        /// Follow-up delete links start disabled. They are enabled, with confirmation, only when
        /// the evaluation state is "A" and the record state is "V".
        /// </summary>
        private void dgEvalEmpleadoSeguimientoFlt_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                var cmdEliminar = (LinkButton) e.Item.Cells[2].FindControl("cmdEliminarSeguimiento");
                cmdEliminar.Enabled = false;

                if (txtEstadoEval.Text == "A" && ddlEstado.SelectedItem.Value.ToString() == "V")
                {
                    cmdEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
                    cmdEliminar.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Reloads follow-ups for the key in the three text boxes. Unlike the other grid loaders it
        /// has no try/catch, so a non-numeric key throws to the caller.
        /// </summary>
        private void CargarDataGridSeguimiento()
        {
            using (var obEvalEmpSeguimiento = new EvalEmpleadoSeguimientoBD(Motor))
            {
                obEvalEmpSeguimiento.CargarFiltro(decimal.Parse(txtCodEvaluacion.Text), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text));
                dgEvalEmpleadoSeguimientoFlt.DataSource = obEvalEmpSeguimiento.DataSourceFiltro;
                dgEvalEmpleadoSeguimientoFlt.DataBind();
            }
        }

        /// <summary>
        /// Re-enables all action buttons, then reads the evaluation's state into txtEstadoEval. For
        /// a state of "H" it disables saving and calculating, and in "U" mode also adding units and
        /// follow-ups. Because the reset comes first, calling it again undoes earlier disabling by
        /// other code.
        /// </summary>
        private void validaEstado()
        {
            btnAceptar.Enabled = true;
            btnCalcular.Enabled = true;
            lblMensajes.Text = "";
            btnNuevaUnidad.Enabled = true;
            btnNuevoSeguimiento.Enabled = true;
            try
            {
                //cargando Campo relacionado a la evaluación
                using (var objEvaluacion = new EvaluacionBD(Motor))
                {
                    // The state is fetched only for a numeric code. Otherwise txtEstadoEval keeps
                    // its posted value, empty on a first load.
                    if (txtCodEvaluacion.Text != "" & Validar.EsNumero(txtCodEvaluacion.Text))
                    {
                        txtEstadoEval.Text =
                            objEvaluacion.ObtieneEstadoEvaluacion(decimal.Parse(txtCodEvaluacion.Text));
                    }
                }
            }
            catch (Exception eError)
            {
                lblMensajes.Text = eError.Message;
            }
            // The closed-state message differs by mode: insert says employees cannot be added,
            // update says the record cannot be modified.
            if (txtEstadoEval.Text == "H")
            {
                lblMensajes.Text = "La Evaluación seleccionada ya esta cerrada y no se le pueden adicionar Empleados.";
                btnAceptar.Enabled = false;
                btnCalcular.Enabled = false;
                if (sModo == "U")
                {
                    lblMensajes.Text = "La Evaluación seleccionada ya esta cerrada y no puede ser modificada.";
                    btnNuevaUnidad.Enabled = false;
                    btnNuevoSeguimiento.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Binds ddlCodEvaluacionMotivo with the motives of the evaluation's class. The class comes
        /// from the TED type of the evaluation and the evaluation type, which is "N" on insert and
        /// ddlTipo's value on update.
        /// </summary>
        public void FillMotivosEvaluacion(int CodEvaluacion)
        {
            try
            {
                //variable para el tipo de evaluacion
                string CodTipoEvaluacion = "";

                // A missing Modo makes ToString throw; the catch only logs to the console, so the
                // motive list keeps its previous items.
                if (Page.Request.Params["Modo"].ToString().ToUpper() == "I")
                {
                    CodTipoEvaluacion = "N";
                }
                else if (Page.Request.Params["Modo"].ToString().ToUpper() == "U")
                {
                    CodTipoEvaluacion = ddlTipo.SelectedItem.Value.ToString();
                }

                //Consigue el tipo de TED
                EvaluacionDesempeno ed = new EvaluacionDesempeno(Motor);
                string CodTipoTED = ed.Get_TipoEvaluacionTED(CodEvaluacion);

                //Codigo de clase de evaluacion
                string CodClaseEV = ed.Get_MotivosEvaluacion(int.Parse(CodTipoTED), CodTipoEvaluacion, "");

                //Listado de motivos de evaluacion
                var objEvaluacionMotivoSel = new EvaluacionMotivoTipoLsSel(Motor, false, CodClaseEV, "");
                // The list object's text and value field names are copied to the dropdown so the
                // bound items use the same columns.
                objEvaluacionMotivoSel.CargarDatos();
                ddlCodEvaluacionMotivo.DataSource = objEvaluacionMotivoSel.DataSource;
                ddlCodEvaluacionMotivo.DataTextField = objEvaluacionMotivoSel.DataTextField;
                ddlCodEvaluacionMotivo.DataValueField = objEvaluacionMotivoSel.DataValueField;
                ddlCodEvaluacionMotivo.DataBind();
            }
            catch (Exception eError)
            {
                // Failures are not shown to the user, and btnAceptar_Click then rejects a save
                // only if the list is empty.
                Console.WriteLine(eError.ToString());
            }
        }

        /// <summary>
        /// Binds resources for the three-part key. Parse or query errors are shown in lblMensajes
        /// and the grid keeps its old binding.
        /// </summary>
        private void CargarDataGridRecurso()
        {
            using (var objEvalEmpleadoRecurso = new EvalEmpleadoRecursoBD(Motor))
            {
                try
                {
                    decimal sCodEvaluacion = decimal.Parse(txtCodEvaluacion.Text);//codigo de la evaluacion
                    decimal sCodEmpleado = decimal.Parse(txtCodEmpleado.Text);//codigo del empleado
                    decimal sSecuencia = decimal.Parse(txtSecuencia.Text);//numero de la secuencia

                    objEvalEmpleadoRecurso.CargarFiltro(sCodEvaluacion, sCodEmpleado, sSecuencia);
                    dgEvalEmpleadoRecursoFlt.DataSource = objEvalEmpleadoRecurso.DataSourceFiltro;
                    dgEvalEmpleadoRecursoFlt.DataBind();
                }
                catch (Exception eError)
                {
                    lblMensajes.Text = eError.Message;
                }
            }
        }

        /// <summary>
        /// Binds the value-added indicators for the evaluation and employee, with no sequence. The
        /// add button is enabled only when the grid is empty, so this screen allows at most one
        /// indicator per employee and evaluation.
        /// </summary>
        private void CargarDataGridIndicador()
        {
            int iAux = 0;

            using (var objIndicadorValorAgregado = new IndicadorValorAgregadoBD(Motor))
            {
                try
                {
                    decimal sCodEvaluacion = decimal.Parse(txtCodEvaluacion.Text);//codigo de la evaluacion
                    decimal sCodEmpleado = decimal.Parse(txtCodEmpleado.Text);//codigo del empleado

                    objIndicadorValorAgregado.CargarFiltro(sCodEvaluacion, sCodEmpleado);
                    dgIndicadorValorAgregado.DataSource = objIndicadorValorAgregado.DataSourceFiltro;
                    dgIndicadorValorAgregado.DataBind();

                    // The loop only counts rows; iAux ends equal to Items.Count.
                    foreach (DataGridItem itemEvaluacionEmpleado in dgIndicadorValorAgregado.Items)
                    {
                        iAux++;
                    }
                    if (iAux != 0)
                    {
                        btnNuevoIndicarValorAgregado.Enabled = false;
                    }
                    else
                    {
                        btnNuevoIndicarValorAgregado.Enabled = true;
                    }
                }
                catch (Exception eError)
                {
                    lblMensajes.Text = eError.Message;
                }
            }
        }

        /// <summary>
        /// Deletes a resource keyed by columns 2 to 5, reloads the grid and redirects back to the
        /// filter screen in update mode with the same key and motive text.
        /// </summary>
        private void dgEvalEmpleadoRecursoFlt_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            string sCodEvaluacion = e.Item.Cells[2].Text;
            string sCodEmpleado = e.Item.Cells[3].Text;
            string sSecuencia = e.Item.Cells[4].Text;
            string sTipo = e.Item.Cells[5].Text;
            try
            {
                using (var objEvalEmpleadoRecurso = new EvalEmpleadoRecursoBD(Motor))
                {
                    objEvalEmpleadoRecurso.Borrar(decimal.Parse(sCodEvaluacion), decimal.Parse(sCodEmpleado), decimal.Parse(sSecuencia), sTipo.ToString());
                }

                CargarDataGridRecurso();

                RedireccionDesdeCRUD("Default.aspx?IdMenu=EDV1&IdControl=ED/EvaluacionEmpleadoAdministrativoFltUC&Modo=U&CodEvaluacion=" + sCodEvaluacion
                           + "&CodEmpleado=" + sCodEmpleado + "&Secuencia=" + sSecuencia + "&EVALUACIONMOTIVO=" + sTipoE, null, "S", "D", null);
            }
            catch (Exception eError)
            {
                lblMensajes.Text = eError.Message;
            }
        }

        /// <summary>
        /// Opens the resource screen in update mode with the selected type, the state and "HGA=E".
        /// </summary>
        private void dgEvalEmpleadoRecursoFlt_EditCommand(object source, DataGridCommandEventArgs e)
        {
            string sCodEvaluacion = e.Item.Cells[2].Text;
            string sCodEmpleado = e.Item.Cells[3].Text;
            string sSecuencia = e.Item.Cells[4].Text;
            string sTipo = e.Item.Cells[5].Text;

            Session["Navegar"] = new Navegar(enumModoNavegar.Actualizar, Request.Url.PathAndQuery);
            Response.Redirect("Default.aspx?IdMenu=EDV1&IdControl=ED/EvalEmpleadoRecursoUC&Modo=U&CodEvaluacion=" + sCodEvaluacion
                + "&CodEmpleado=" + sCodEmpleado + "&Secuencia=" + sSecuencia + "&Tipo=" + sTipo + "&Estado=" + txtEstadoEval.Text + "&EVALUACIONMOTIVO=" + sTipoE + "&HGA=E");
        }

        /// <summary>
        /// Resource delete links follow the same rule as follow-ups: enabled only for evaluation
        /// state "A" with record state "V".
        /// </summary>
        private void dgEvalEmpleadoRecursoFlt_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                var cmdEliminar = (LinkButton) e.Item.Cells[2].FindControl("cmdEliminarRecurso");
                cmdEliminar.Enabled = false;

                if (txtEstadoEval.Text == "A" && ddlEstado.SelectedItem.Value.ToString() == "V")
                {
                    cmdEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
                    cmdEliminar.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Opens the resource screen in insert mode. Unlike the other insert buttons, the Navegar
        /// stored here is in update mode and carries the current URL.
        /// </summary>
        private void btnNuevoRecurso_Click(object sender, EventArgs e)
        {
            Session["Navegar"] = new Navegar(enumModoNavegar.Actualizar, Request.Url.PathAndQuery);
            Response.Redirect("Default.aspx?IdMenu=EDV1&IdControl=ED/EvalEmpleadoRecursoUC&Modo=I&CodEmpleado=" + txtCodEmpleado.Text
                + "&CodEvaluacion=" + txtCodEvaluacion.Text + "&Secuencia=" + txtSecuencia.Text + "&Estado=" + txtEstadoEval.Text + "&EVALUACIONMOTIVO=" + sTipoE);
        }

        /// <summary>
        /// Validates the whole form, then inserts ("I") or updates ("U") the record. The checks run
        /// in four stages: an ordered chain where the first failing check sets the message, the
        /// internal-control range, the period length, and the grade limit of 0 to 5. Only when all
        /// pass is the data layer called.
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            string sMensaje = "";
            // Empty observations and plan are sent as one space, not an empty string.
            string sObs = " ";
            string sPlanMejoramiento = " ";
            // Order matters: each else-if runs only when everything before it passed, so the user
            // sees one message at a time. The final notification-date check is a nested if inside
            // the last else-if.
            if (txtCodEvaluacion.Text == "")
                sMensaje = "Debe escoger una Evaluación";
            else if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text))
                sMensaje = "El Código del Empleado no es válido";
            else if (txtCodEmpleado.Text != "" && txtEmpleado.Text == "")
                sMensaje = "El Empleado no esta registrado";
            else if (!Validar.EsFecha(txtFechaCorte.Text))
                sMensaje = "La Fecha de Corte no es válida";
            else if (ddlCodEvaluacionMotivo.Items.Count == 0)
                sMensaje = "Debe escoger un Motivo de Evaluación";
            else if (txtCodCiudad.Text == "" || !Validar.EsNumero(txtCodCiudad.Text))
                sMensaje = "El Código de la Ciudad no es válido";
            else if (txtCodCiudad.Text != "" && txtCiudad.Text == "")
                sMensaje = "La Ciudad no esta registrada";
            else if (txtCodJefeInmediato.Text == "" || !Validar.EsNumero(txtCodJefeInmediato.Text))
                sMensaje = "El Código del Jefe Inmediato no es válido";
            else if (txtCodJefeInmediato.Text != "" && txtJefeInmediato.Text == "")
                sMensaje = "El Jefe Inmediato no esta registrado";
            else if (txtEmpleoJefeInmediato.Text == "")
                sMensaje = "El Empleo del Jefe Inmediato es requerido";
            else if (txtAreaJefeInmediato.Text == "")
                sMensaje = "El Área del Jefe Inmediato es requerido";
            else if (txtCodEvaluador.Text != "" && txtEvaluador.Text == "")
                sMensaje = "El Miembro de Comisión Evaluadora no esta registrado";
            else if (!Validar.EsNumero(txtDias.Text))
                sMensaje = "El Número de Días evaluados es Requerido";
            else if (txtFechaIni.Text == "" || !Validar.EsFecha(txtFechaIni.Text))
                sMensaje = "La Fecha Inicial no es válida";
            else if (txtFechaFin.Text == "" || !Validar.EsFecha(txtFechaFin.Text))
                sMensaje = "La Fecha Final no es válida";
            else if (!Validar.EsNumero(txtCalificacionControlInterno.Text))
                sMensaje = "El valor de Calificación de Control Interno es Requerido";
            else if (txtCodCargoEmpresa.Text == "")
                sMensaje = "El Empleado no tiene un Cargo asociado con la Vinculación";
            else if (!Validar.EsFecha(txtFechaIni.Text) | !Validar.EsFecha(txtFechaFin.Text))
                sMensaje = "Verifique las fechas de inicio y fin";
            else if (txtObs.Text.Length > 254)
                sMensaje = "La longitud de la cadena Observaiones, supera los 255 caracteres";
            else if (txtPlanMejoramiento.Text.Length > 254)
                    sMensaje =
                        "La longitud de la cadena del plan de mejoramiento, supera los 255 caracteres";
            else if(txtFechaNotificacion.Text != "")
                if(!Validar.EsFecha(txtFechaNotificacion.Text)) sMensaje = "La fecha de notificación no es válida.";

            // Runs even when the chain already failed and can replace that message. It accepts 0
            // to 10 inclusive and rejects blank text.
            if (pnlCalificacionCInterno.Visible)
            {
                if (string.IsNullOrWhiteSpace(txtCalificacionControlInterno.Text) || decimal.Parse(txtCalificacionControlInterno.Text) < decimal.Zero || decimal.Parse(txtCalificacionControlInterno.Text) > 10)
                    sMensaje = "Calificación permitida de 1 a 10 ";
            }
            if (sMensaje == "")
            {
                // ValidacionFechas also rewrites txtDias with the computed day count, so the days
                // saved are the recomputed ones, not the typed value.
                if (ValidacionFechas(DateTime.Parse(txtFechaIni.Text), DateTime.Parse(txtFechaFin.Text)))
                {
                    decimal dCalificacionCI = decimal.Parse(txtCalificacionControlInterno.Text);
                    // Rounds away from zero before the 0-to-5 check. Example: 4.2 becomes 5 and
                    // passes; 5.01 becomes 6 and fails; -0.5 becomes -1 and fails.
                    int calificacion = (int)(dCalificacionCI < 0 ? Math.Floor(dCalificacionCI) : Math.Ceiling(dCalificacionCI));
                    if (ValidaCalificacion(calificacion))
                    {
                        decimal dCalificacionEvaluacion;
                        dCalificacionEvaluacion = 0;
                        decimal dCalificacionFinal;
                        dCalificacionFinal = 0;
                        // Optional values stay DBNull.Value unless their box holds valid data. The
                        // document type, number and date are never assigned here, so they always
                        // travel as DBNull.Value.
                        object dFechaFirma;
                        dFechaFirma = DBNull.Value;
                        object dCodEvaluador;
                        dCodEvaluador = DBNull.Value;
                        object sEmpleoEvaluador;
                        sEmpleoEvaluador = DBNull.Value;
                        object sAreaEvaluador;
                        sAreaEvaluador = DBNull.Value;
                        object dFechaCompromisos;
                        dFechaCompromisos = DBNull.Value;
                        object dCodTipoDocumento;
                        dCodTipoDocumento = DBNull.Value;
                        object sDocumento;
                        sDocumento = DBNull.Value;
                        object dFechaDocumento;
                        dFechaDocumento = DBNull.Value;
                        object dFechaNotificacion;
                        dFechaNotificacion = DBNull.Value;

                        try
                        {
                            using (var objEvaluacionEmpleado = new EvaluacionEmpleado2BD(Motor))
                            {
                                if (Validar.EsNumero(txtCalificacionEvaluacion.Text))
                                    dCalificacionEvaluacion = decimal.Parse(txtCalificacionEvaluacion.Text);
                                if (Validar.EsNumero(txtCalificacionFinal.Text))
                                    dCalificacionFinal = decimal.Parse(txtCalificacionFinal.Text);
                                // Signature and commitment dates are included only when
                                // Validar.EsFecha accepts them; otherwise they are silently sent
                                // as DBNull.
                                if (Validar.EsFecha(txtFechaFirma.Text)) dFechaFirma =
                                    Fecha.ParseFecha(txtFechaFirma.Text);
                                if (txtObs.Text != "") sObs = txtObs.Text ?? "";
                                if (txtPlanMejoramiento.Text != "") sPlanMejoramiento = txtPlanMejoramiento.Text ?? "";
                                if (txtCodEvaluador.Text != "")
                                {
                                    dCodEvaluador = decimal.Parse(txtCodEvaluador.Text);
                                    sEmpleoEvaluador = txtEmpleoEvaluador.Text;
                                    sAreaEvaluador = txtAreaEvaluador.Text;
                                }
                                if (Validar.EsFecha(txtFechaCompromisos.Text)) dFechaCompromisos =
                                    Fecha.ParseFecha(txtFechaCompromisos.Text);

                                // A non-empty notification date is parsed without another EsFecha
                                // check; the validation chain has already rejected invalid text.
                                if (txtFechaNotificacion.Text != "") dFechaNotificacion =
                                    Fecha.ParseFecha(txtFechaNotificacion.Text);

                                // Insert mode refuses a second record for the same evaluation and
                                // employee, then applies the extraordinary-interval rule before
                                // taking a new sequence number.
                                if (sModo == "I")
                                {
                                    // The count must be exactly 0; any existing record for this
                                    // pair blocks the insert.
                                    int sContador = objEvaluacionEmpleado.GetNumeroEvaluacionesInsertadas(decimal.Parse(txtCodEvaluacion.Text), decimal.Parse(txtCodEmpleado.Text));

                                    //comprobar si no ha sido insertado.
                                    if (sContador == 0)
                                    {
                                        //comprobar evaluaciones extraordinarias
                                        if (EvaluacionExtraordinaria())
                                        {
                                            // The sequence comes from the database for this
                                            // evaluation and employee. txtSecuencia is not used on
                                            // insert.
                                            dCodigo = objEvaluacionEmpleado.SiguienteSecuencia(decimal.Parse(txtCodEvaluacion.Text), decimal.Parse(txtCodEmpleado.Text));

                                            //Solo deja guardar la calificación final, que antes la calculo en el objeto web.
                                            DateTime SsFecha = new DateTime();
                                            SsFecha =
                                                Convert.ToDateTime(
                                                    objEvaluacionEmpleado.ObtenerFechaEvaluacion(
                                                        decimal.Parse(txtCodEvaluacion.Text)));
                                            // Evaluations dated 2017 or later also store the
                                            // notification date. Earlier ones call the Insertar
                                            // overload without that argument.
                                            if (!(SsFecha.Year < 2017))
                                            {
                                                //calificación final solo aplica para versiones posteriores a la 4.0
                                                objEvaluacionEmpleado.Insertar(decimal.Parse(txtCodEvaluacion.Text), decimal.Parse(txtCodEmpleado.Text),
                                                    dCodigo,
                                                    ddlTipo.SelectedItem.Value.ToString(),
                                                    decimal.Parse(txtVinculacionDet.Text),
                                                    decimal.Parse(txtNumVinculacion.Text),
                                                    Fecha.ParseFecha(txtFechaCorte.Text),
                                                    decimal.Parse(txtCodCiudad.Text),
                                                    decimal.Parse(ddlCodEvaluacionMotivo.SelectedItem.Value),
                                                    decimal.Parse(txtCodJefeInmediato.Text),
                                                    txtEmpleoJefeInmediato.Text,
                                                    txtAreaJefeInmediato.Text,
                                                    dCodEvaluador,
                                                    sEmpleoEvaluador,
                                                    sAreaEvaluador,
                                                    Fecha.ParseFecha(txtFechaIni.Text),
                                                    Fecha.ParseFecha(txtFechaFin.Text),
                                                    decimal.Parse(txtDias.Text),
                                                    dFechaFirma,
                                                    decimal.Parse(
                                                        txtCalificacionControlInterno.Text),
                                                    sObs,
                                                    dCalificacionEvaluacion,
                                                    dCalificacionFinal,
                                                    sPlanMejoramiento,
                                                    ddlEstado.SelectedItem.Value
                                                        .ToString(),
                                                    txtCodCargoEmpresa.Text,
                                                    dFechaCompromisos,
                                                    dCodTipoDocumento,
                                                    sDocumento,
                                                    dFechaDocumento,
                                                    dFechaNotificacion);
                                            }
                                            else
                                            {
                                                objEvaluacionEmpleado.Insertar(decimal.Parse(txtCodEvaluacion.Text), decimal.Parse(txtCodEmpleado.Text),
                                                    dCodigo,
                                                    ddlTipo.SelectedItem.Value.ToString(),
                                                    decimal.Parse(txtVinculacionDet.Text),
                                                    decimal.Parse(txtNumVinculacion.Text),
                                                    Fecha.ParseFecha(txtFechaCorte.Text),
                                                    decimal.Parse(txtCodCiudad.Text),
                                                    decimal.Parse(ddlCodEvaluacionMotivo.SelectedItem.Value),
                                                    decimal.Parse(txtCodJefeInmediato.Text),
                                                    txtEmpleoJefeInmediato.Text,
                                                    txtAreaJefeInmediato.Text,
                                                    dCodEvaluador,
                                                    sEmpleoEvaluador,
                                                    sAreaEvaluador,
                                                    Fecha.ParseFecha(txtFechaIni.Text),
                                                    Fecha.ParseFecha(txtFechaFin.Text),
                                                    decimal.Parse(txtDias.Text),
                                                    dFechaFirma,
                                                    decimal.Parse(
                                                        txtCalificacionControlInterno.Text),
                                                    sObs,
                                                    dCalificacionEvaluacion,
                                                    dCalificacionFinal,
                                                    sPlanMejoramiento,
                                                    ddlEstado.SelectedItem.Value
                                                        .ToString(),
                                                    txtCodCargoEmpresa.Text,
                                                    dFechaCompromisos,
                                                    dCodTipoDocumento,
                                                    sDocumento,
                                                    dFechaDocumento);
                                            }
                                            // After saving, the host navigation runs and the
                                            // browser is redirected. In ASP.NET Framework,
                                            // Response.Redirect(url) ends the request with a
                                            // ThreadAbortException, which the catch below also
                                            // sees.
                                            RedireccionDesdeCRUD(null, null, "S", null, null);
                                            Response.Redirect(NavegarControl.Ejecutar(this, "Evaluación", sModo));
                                        }
                                        else
                                        {
                                            lblMensajes.Text = "No han transcurrido 3 Meses desde la última evaluación";
                                        }
                                    }
                                    else
                                    {
                                        lblMensajes.Text =
                                            "No es posible crear la evalaución, por que el empleado ya se encuentra dentro de esta evaluación";
                                    }
                                }
                                else if (sModo == "U")
                                {
                                    if (EvaluacionExtraordinaria())
                                    {
                                        // Update mode keeps the sequence from txtSecuencia and
                                        // goes through Actualizar2, always passing the
                                        // notification date whatever the year.
                                        dCodigo = decimal.Parse(txtSecuencia.Text);

                                        objEvaluacionEmpleado.Actualizar2(decimal.Parse(txtCodEvaluacion.Text), decimal.Parse(txtCodEmpleado.Text), dCodigo,
                                                   ddlTipo.SelectedItem.Value.ToString(),
                                                   decimal.Parse(txtVinculacionDet.Text),
                                                   decimal.Parse(txtNumVinculacion.Text),
                                                   Fecha.ParseFecha(txtFechaCorte.Text),
                                                   decimal.Parse(txtCodCiudad.Text),
                                                   decimal.Parse(ddlCodEvaluacionMotivo.SelectedItem.Value),
                                                   decimal.Parse(txtCodJefeInmediato.Text),
                                                   txtEmpleoJefeInmediato.Text,
                                                   txtAreaJefeInmediato.Text,
                                                   dCodEvaluador,
                                                   sEmpleoEvaluador,
                                                   sAreaEvaluador,
                                                   Fecha.ParseFecha(txtFechaIni.Text),
                                                   Fecha.ParseFecha(txtFechaFin.Text),
                                                   decimal.Parse(txtDias.Text),
                                                   dFechaFirma,
                                                   decimal.Parse(
                                                       txtCalificacionControlInterno.Text),
                                                   sObs,
                                                   dCalificacionEvaluacion,
                                                   dCalificacionFinal,
                                                   sPlanMejoramiento,
                                                   ddlEstado.SelectedItem.Value.ToString(),
                                                   txtCodCargoEmpresa.Text,
                                                   dFechaCompromisos,
                                                   dCodTipoDocumento,
                                                   sDocumento,
                                                   dFechaDocumento,
                                                   dFechaNotificacion);
                                        RedireccionDesdeCRUD(null,null,"S","U",null);
                                        Response.Redirect(NavegarControl.Ejecutar(this, "Evaluación", sModo));
                                    }
                                    else
                                    {
                                        lblMensajes.Text = "No han transcurrido 3 Meses desde la última evaluación";
                                    }
                                }
                                else lblMensajes.Text = "Falta parámetro Modo. Consulte con su proveedor del programa";
                            }
                        }
                        catch (Exception eErrores)
                        {
                            // Every exception is also written to the console.
                            Console.WriteLine(eErrores.ToString());
                            //Meramente por que el error es un mensaje estándar, que se muestra, así haya sido controlado
                            if (eErrores.ToString() !=
                                "La cadena de entrada no tiene el formato correcto.")
                            {
                                lblMensajes.Text = eErrores.Message;
                            }
                        }
                    }
                }
            }
            else lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Computes the evaluation grade from the commitments. It first needs all three key boxes
        /// filled. It refuses when earlier evaluations of the employee are ungraded, or when there
        /// are fewer evidences than commitments.
        /// </summary>
        private void btnCalcular_Click(object sender, EventArgs e)
        {
            try
            {
                decimal dResultado;
                dResultado = new decimal();
                if (txtCodEvaluacion.Text != "")
                {
                    if (txtCodEmpleado.Text != "")
                    {
                        if (txtSecuencia.Text != "")
                        {
                            int iResultado = 0;
                            using (var objEvalueEmpCompromiso = new EvalEmpleadoCompromisoBD(Motor))
                            {
                                // A result of 0 from ValCalificaEvaluaAnteriores means no earlier
                                // evaluation blocks grading; the start date is passed as raw text.
                                iResultado = objEvalueEmpCompromiso.ValCalificaEvaluaAnteriores(decimal.Parse(txtCodEvaluacion.Text), decimal.Parse(txtCodEmpleado.Text), txtFechaIni.Text);
                            }

                            if (iResultado == 0)
                            {

                                //validar si existe algún compromiso que no tenga evidencias, no puede ser calificada la evaluación.
                                int iCompromisos, iEvidencias;
                                using (var objEvalueEmpCompromiso = new EvalEmpleadoCompromisoBD(Motor))
                                {
                                    iCompromisos = objEvalueEmpCompromiso.GetNumerodeCompromisos(decimal.Parse(txtCodEvaluacion.Text), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text));
                                }

                                using (var objEvalueEmpCompromiso = new EvalEmpleadoCompromisoBD(Motor))
                                {
                                    iEvidencias = objEvalueEmpCompromiso.GetNumeroEvidenciasXCompromiso(decimal.Parse(txtCodEvaluacion.Text), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text));
                                }

                                // Example: 4 commitments with 3 evidences is blocked; 4 with 4 or
                                // more proceeds. The check compares totals, not evidences per
                                // commitment.
                                if (iEvidencias >= iCompromisos)
                                {

                                    using (var objEvalueEmpCompromiso = new EvalEmpleadoCompromisoBD(Motor))
                                    {
                                        // The average takes the evaluated days and the
                                        // internal-control grade as inputs, so both boxes must
                                        // hold numbers or decimal.Parse throws into the generic
                                        // catch.
                                        dResultado =
                                            objEvalueEmpCompromiso.Get_PromedioCalificacion(decimal.Parse(txtCodEvaluacion.Text),
                                                decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text), decimal.Parse(txtDias.Text), decimal.Parse(txtCalificacionControlInterno.Text));
                                    }
                                    txtCalificacionEvaluacion.Enabled = true;
                                    txtCalificacionEvaluacion.Text = dResultado.ToString();
                                    txtCalificacionEvaluacion.Enabled = false;
                                    // The text is truncated, not rounded, to five characters.
                                    // Example: "87.456789" shows as "87.45".
                                    if (txtCalificacionEvaluacion.Text.Length > 5)
                                    {
                                        txtCalificacionEvaluacion.Text = txtCalificacionEvaluacion.Text.Substring(0, 5);
                                    }
                                }
                                else
                                {
                                    lblMensajes.Text = "Existen compromisos los cuáles no tienen asignado evidencias";
                                }
                            }
                            else
                            {
                                lblMensajes.Text = "No es posible calificar la evaluación, porque existen evaluaciones anteriores del empleado sin calificación";
                            }
                        }
                        else
                        {
                            lblMensajes.Text = "La secuencia es requerida";
                        }
                    }
                    else
                    {
                        lblMensajes.Text = "El código del empleado es requerido";
                    }
                }
                else
                {
                    lblMensajes.Text = "El código de la evaluación es requerida";
                }
            }
            catch (ApplicationException eMensajeCalifica)
            {
                lblMensajes.Text = eMensajeCalifica.Message;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.ToString());
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Same checks as txtFechaIni_TextChanged, wrapped in a try/catch. It runs ValidacionFechas
        /// only when both dates parse and the end date has more than one character, and its result
        /// is ignored apart from the message and txtDias.
        /// </summary>
        public void DiasEvaluacion()
        {
            try
            {
                if (Validar.EsFecha(txtFechaIni.Text))
                {
                    lblMensajes.Text = "";
                    if (txtFechaFin.Text.Length > 1)
                    {
                        if (Validar.EsFecha(txtFechaFin.Text))
                        {
                            // The boolean result is discarded; the effects are lblMensajes and,
                            // for 30 days or more, txtDias.
                            ValidacionFechas(DateTime.Parse(txtFechaIni.Text), DateTime.Parse(txtFechaFin.Text));
                        }
                        else
                        {
                            lblMensajes.Text = "Fecha final inválida";
                        }
                    }
                }
                else
                {
                    lblMensajes.Text = "Fecha Inicial inválida";
                }
            }
            catch (Exception eError)
            {
                Console.WriteLine(eError.ToString());
            }
        }

        /// <summary>
        /// When the start date changes, recomputes the period days if the end date is also valid,
        /// or reports which date is invalid.
        /// </summary>
        private void txtFechaIni_TextChanged(object sender, EventArgs e)
        {
            if (Validar.EsFecha(txtFechaIni.Text))
            {
                lblMensajes.Text = "";
                if (txtFechaFin.Text.Length > 1)
                {
                    if (Validar.EsFecha(txtFechaFin.Text))
                    {
                        ValidacionFechas(DateTime.Parse(txtFechaIni.Text), DateTime.Parse(txtFechaFin.Text));
                    }
                    else
                    {
                        lblMensajes.Text = "Fecha final inválida";
                    }
                }
            }
            else
            {
                lblMensajes.Text = "Fecha Inicial inválida";
            }
        }

        /// <summary>
        /// Requires at least 30 days between the dates, as counted by Fecha.DiferenciaDias. On
        /// success it writes that count into txtDias and clears the message; on failure it leaves
        /// txtDias unchanged.
        /// </summary>
        public bool ValidacionFechas(DateTime FechaIni, DateTime FechaFin)
        {
            bool respuesta = false;
            EvaluacionDesempeno ed = new EvaluacionDesempeno(Motor);

            //valida que la fecha de evaluación sea mayor 30 días
            int diferenciadedias = Fecha.DiferenciaDias(FechaIni, FechaFin);
            // Example: if DiferenciaDias returns 29, the period is rejected; if it returns 30,
            // txtDias becomes "30".
            if (diferenciadedias < 30)
            {
                lblMensajes.Text = "Verifique las fecha Incial y Final. Recuerde que el período de evaluación no puede ser inferior a 30 días";
                respuesta = false;
            }
            else
            { 
                lblMensajes.Text = "";
                txtDias.Text = diferenciadedias.ToString();
                respuesta = true;
            }

            return respuesta;
        }

        /// <summary>
        /// Accepts grades from 0 to 5 inclusive and writes a message for out-of-range values.
        /// btnAceptar_Click passes the value already rounded away from zero.
        /// </summary>
        public bool ValidaCalificacion(int calificacion)
        {
            if (calificacion >= 0)
            {
                if (calificacion <= 5)
                {
                    return true;
                }
                else
                {
                    lblMensajes.Text = "La calificación no puede ser mayor a 5";
                    return false;
                }
            }
            else
            {
                lblMensajes.Text = "La calificación no puede ser menor a 0";
                return false;
            }
        }

        /// <summary>
        /// Mirror of the start-date handler for the end date. Its invalid-end message is
        /// capitalised differently from the other handlers.
        /// </summary>
        private void txtFechaFin_TextChanged(object sender, EventArgs e)
        {
            if (Validar.EsFecha(txtFechaFin.Text))
            {
                lblMensajes.Text = "";
                if (txtFechaIni.Text.Length > 1)
                {
                    if (Validar.EsFecha(txtFechaIni.Text))
                    {
                        ValidacionFechas(DateTime.Parse(txtFechaIni.Text), DateTime.Parse(txtFechaFin.Text));
                    }
                    else
                    {
                        lblMensajes.Text = "Fecha Inicial inválida";
                    }
                }
            }
            else
            {
                lblMensajes.Text = "Fecha Final Inválida";
            }
        }

        /// <summary>
        /// When a new evaluation code is chosen, clears the dependent fields and loads the
        /// evaluation's name. It then sets the year-based panels, relabels the form, rebinds the
        /// motives and fills the start, end and cut-off dates. Finally it recomputes the days.
        /// </summary>
        private void txtCodEvaluacion_TextChanged(object sender, EventArgs e)
        {
            lblMensajes.Text = "";
            try
            {
                string sDescripcion = "";
                string sMensaje = "";
                lblMensajes.Text = "";
                txtEvaluacion.Text = "";
                // The dates and days are cleared first, so an unknown or invalid code leaves no
                // values from the previous evaluation.
                txtFechaIni.Text = "";
                txtFechaFin.Text = "";
                txtDias.Text = "";
                txtFechaCorte.Text = "";
                // A numeric code with no matching description sets no message, because the message
                // is only set in the non-numeric branch.
                if (txtCodEvaluacion.Text != "" && Validar.EsNumero(txtCodEvaluacion.Text))
                {
                    // The description lookup is restricted to the same class filter as the search
                    // button, so codes of other classes resolve to an empty name.
                    bsBuscarDescripcionEvaluacion.Configurar("Evaluacion_TED", "CodEvaluacion", "Evaluacion", " codevaluacionclase =1");
                    sDescripcion = bsBuscarDescripcionEvaluacion.Valor(txtCodEvaluacion.Text);
                    if (sDescripcion != "" && txtCodEvaluacion.Text != "")
                    {
                        if (sDescripcion == "")
                        {
                            sMensaje = "La Evaluación no existe";
                            txtEvaluacion.Text = "";
                        }
                        else
                        {
                            txtEvaluacion.Text = sDescripcion;
                            int iCodigoEvaluacion = int.Parse(txtCodEvaluacion.Text);

                            using (var obEvaluacionEmpleado = new EvaluacionEmpleado2BD(Motor))
                            {
                                sFecha = Convert.ToDateTime(obEvaluacionEmpleado.ObtenerFechaEvaluacion(decimal.Parse(txtCodEvaluacion.Text)));
                            }
                            iAnoFecha = sFecha.Year;
                            // Both branches reset the internal-control grade to "0" and hide its
                            // panel; they differ only in whether the text box and label stay
                            // visible.
                            if (iAnoFecha >= 2011 && iAnoFecha < 2017)
                            {
                                pnlCalificacionControlInterno.Visible = false;
                                txtCalificacionControlInterno.Text = "0";
                                txtCalificacionControlInterno.Visible = false;
                                lblCalificacion.Visible = false;
                            }
                            else
                            {
                                pnlCalificacionControlInterno.Visible = false;
                                txtCalificacionControlInterno.Text = "0";
                                txtCalificacionControlInterno.Visible = true;
                                lblCalificacion.Visible = true;
                            }

                            // Runs after sFecha is set here, which its 2017+ branch reads, and
                            // before FillMotivosEvaluacion rebinds the motive list.
                            CambiarEtiquetasPorAnoEvaluacion(decimal.Parse(txtCodEvaluacion.Text));
                            FillMotivosEvaluacion(iCodigoEvaluacion);
                            txtFechaIni.Text = bsBuscarFechaIniEvaluacion.Valor(iCodigoEvaluacion.ToString());
                            // Lookups may return date and time text; only the first ten characters
                            // are kept. Example: "01/02/2020 00:00:00" becomes "01/02/2020".
                            if (txtFechaIni.Text.Length > 10)
                            {
                                txtFechaIni.Text = txtFechaIni.Text.ToString().Substring(0, 10);
                            }
                            txtFechaFin.Text = bsBuscarFechaFinEvaluacion.Valor(iCodigoEvaluacion.ToString());
                            if (txtFechaFin.Text.Length > 10)
                            {
                                txtFechaFin.Text = txtFechaFin.Text.ToString().Substring(0, 10);
                            }
                            using (var obEvaluacionEmpleado = new EvaluacionEmpleado2BD(Motor))
                            {
                                // The cut-off date is printed with ToShortDateString, so its
                                // format follows the server culture.
                                txtFechaCorte.Text = Convert.ToDateTime(obEvaluacionEmpleado.ObtenerFechaCorteEvaluacion(iCodigoEvaluacion)).ToShortDateString();
                            }
                            // Recomputes txtDias from the dates just loaded; a period under 30
                            // days leaves an error in lblMensajes.
                            DiasEvaluacion();
                        }
                    }
                }
                else
                {
                    sMensaje = "El Código de la Evaluación no es válido";
                    txtEvaluacion.Text = "";
                }
                // Overwrites any message that DiasEvaluacion or the relabelling left, so a
                // successful selection ends with an empty label.
                lblMensajes.Text = sMensaje;
            }
            catch (Exception eError)
            {
                Console.WriteLine(eError.ToString());
                lblMensajes.Text = eError.Message;
            }
        }

        /// <summary>
        /// Writes an inline alert script straight into the response. The text is placed inside
        /// single quotes as given.
        /// </summary>
        public void SendMensajePantalla(string mensaje)
        {
            Response.Write("<script language=javascript>alert('" + mensaje + "');</script>");
        }

        /// <summary>
        /// Checks the signature date only when non-empty; the message uses the current label text,
        /// so it follows whichever layout is shown.
        /// </summary>
        protected void txtFechaFirma_TextChanged(object sender, EventArgs e)
        {
            lblMensajes.Text = "";
            if (txtFechaFirma.Text != "")
            {
                if (!Validar.EsFecha(txtFechaFirma.Text)) lblMensajes.Text = "La " + lblFechaFirma.Text + " no es válida";
            }
        }

        protected void txtFechaCompromisos_TextChanged(object sender, EventArgs e)
        {
            lblMensajes.Text = "";
            if (txtFechaCompromisos.Text != "")
            {
                if (!Validar.EsFecha(txtFechaCompromisos.Text)) lblMensajes.Text = "La " + lblFechaCompromisos.Text + " no es válida";
            }
        }

        protected void txtFechaNotificacion_TextChanged(object sender, EventArgs e)
        {
            lblMensajes.Text = "";
            if (txtFechaNotificacion.Text != "")
            {
                if (!Validar.EsFecha(txtFechaNotificacion.Text)) lblMensajes.Text = "La " + lblFechaNotificacion.Text + " no es válida";
            }
        }

        /// <summary>
        /// Decides whether a new evaluation may start. Only when the evaluation's periodicity code
        /// is 6 does it compare the start date with the employee's last evaluation; every other
        /// code returns true. The test uses whole calendar months, ignoring days.
        /// </summary>
        public bool EvaluacionExtraordinaria()
        { 
            decimal codigoPeriodicidad;
            int iAnosEvaluacion, iMesesEvaluacion;
            var objEvaluacionEmpleado = new EvaluacionEmpleado2BD(Motor);
            // The start date is parsed before the periodicity check, so invalid text throws even
            // for evaluations that skip the interval rule.
            var objFechaInicial = DateTime.Parse(txtFechaIni.Text);
            

            //consigue la periodicidad de la evaluación
            codigoPeriodicidad = objEvaluacionEmpleado.ObtenerTipoEvaluacion(decimal.Parse(txtCodEvaluacion.Text));

            //Si es Extraordinaria
            if (codigoPeriodicidad == 6)
            {
                //obtenemos la fecha de la última evaluación para comparar las fechas
                sFechaUltimaEval = Convert.ToDateTime(objEvaluacionEmpleado.ObtenerFechaUltimaEvaluacion(decimal.Parse(txtCodEmpleado.Text)));
                // The last evaluation date is stored in fields, not locals, so other members of
                // the same instance can read it afterwards.
                iAnoFechaUltEval = sFechaUltimaEval.Year;
                iMesFechaUltEval = sFechaUltimaEval.Month;

                //si ha pasado más de un año desde el de la última evaluación
                iAnosEvaluacion = objFechaInicial.Year - sFechaUltimaEval.Year;
                // More than one calendar year apart always passes. Example: last evaluation
                // November 2019, start February 2021 gives 2 and returns true.
                if (iAnosEvaluacion > 1)
                {
                    return true;
                }
                else
                {
                    //en otro caso, se calcula el número de meses transcurridos
                    iMesesEvaluacion = iAnosEvaluacion * 12 + objFechaInicial.Month - sFechaUltimaEval.Month;
                    // Example: last November 2020, start February 2021 gives 1·12 + 2 − 11 = 3,
                    // which is not over 3, so false; a start in March gives 4 and passes.
                    if (iMesesEvaluacion > 3)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }

            }
            else
            {
                // Non-extraordinary evaluations skip the interval check entirely.
                return true;
            }
        }

        /// <summary>
        /// Reads the top grade for this evaluation and employee from the query-string keys and
        /// passes it to the indicator screen as "Calificacion", opened in insert mode.
        /// </summary>
        private void btnNuevoIndicarValorAgregado_Click(object sender, EventArgs e)
        {
            decimal dMaxCalf;
            using (var objEvalEmpCompBd = new EvalEmpleadoCompromisoBD(Motor))
            {
                dMaxCalf = objEvalEmpCompBd.Get_MaximaCalificacionEvaluacion(decimal.Parse(Page.Request.Params["CodEvaluacion"]),
                    decimal.Parse(Page.Request.Params["CodEmpleado"]));
            }

            Session["Navegar"] = new Navegar(enumModoNavegar.Actualizar, Request.Url.PathAndQuery);
            Response.Redirect("Default.aspx?IdMenu=EDV1&IdControl=ED/IndicadorValorAgregadoUC&Modo=I&CodEmpleado=" + txtCodEmpleado.Text
                + "&CodEvaluacion=" + txtCodEvaluacion.Text + "&Secuencia=" + txtSecuencia.Text + "&Tipo="
                + sTipoE + "&EVALUACIONMOTIVO=" + sTipoE + "&Calificacion=" + dMaxCalf.ToString());
        }

        /// <summary>
        /// Same as the new-indicator button but in update mode with "HGA=E"; the grade is looked up
        /// again rather than read from the grid row.
        /// </summary>
        private void dgIndicadorValorAgregado_EditCommand(object source, DataGridCommandEventArgs e)
        {
            decimal dMaxCalf;
            using (var objEvalEmpCompBd = new EvalEmpleadoCompromisoBD(Motor))
            {
                dMaxCalf = objEvalEmpCompBd.Get_MaximaCalificacionEvaluacion(decimal.Parse(Page.Request.Params["CodEvaluacion"]),
                    decimal.Parse(Page.Request.Params["CodEmpleado"]));
            }
            Session["Navegar"] = new Navegar(enumModoNavegar.Actualizar, Request.Url.PathAndQuery);
            Response.Redirect("Default.aspx?IdMenu=EDV1&IdControl=ED/IndicadorValorAgregadoUC&Modo=U&CodEmpleado=" + txtCodEmpleado.Text
                + "&CodEvaluacion=" + txtCodEvaluacion.Text + "&Secuencia="
                + txtSecuencia.Text + "&Tipo=" + sTipoE + "&Calificacion="
                + dMaxCalf.ToString()
                + "&EVALUACIONMOTIVO=" + sTipoE + "&HGA=E");
        }

        /// <summary>
        /// Deletes by employee and evaluation taken from the text boxes, not from the clicked row.
        /// It then rebinds the grid, which re-enables the add button once none remain.
        /// </summary>
        private void dgIndicadorValorAgregado_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            using (var objIndicadorValorAgregado = new IndicadorValorAgregadoBD(Motor))
            {
                try
                {
                    // Arguments go in employee-then-evaluation order, the reverse of the other
                    // calls in this control.
                    objIndicadorValorAgregado.Eliminar(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtCodEvaluacion.Text));

                    CargarDataGridIndicador();

                    MostrarMensajes("El registro se eliminó correctamente.", ExcepcionTipo.Ninguna);
                }
                catch (Exception eError)
                {
                    lblMensajes.Text = eError.Message;
                }
            }
        }

        /// <summary>
        /// Subscribed in InitializeComponent but does nothing; selection in the resource and
        /// follow-up grids has no effect.
        /// </summary>
        private void dgEvalEmpleadoRecursoFlt_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void dgEvalEmpleadoSeguimientoFlt_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        #endregion

        #region METODOS_INTERNOS

        #region INSERTAR_ACTUALIZAR_ELIMINAR

        /// <summary>
        /// Passes true as the first ConfigurarBotones argument only when the evaluation state is
        /// "A" and the record state is "V"; the other three arguments are always true.
        /// </summary>
        public override void Configuracion()
        {
            if (txtEstadoEval.Text == "A" && ddlEstado.SelectedItem.Value.ToString() == "V")
            {
                ConfigurarBotones(true, true, true, true);
            }
            else
            {
                ConfigurarBotones(false, true, true, true);
            }
        }

        /// <summary>
        /// Deletes the record named by the query-string keys through the process layer, then runs
        /// the host's post-delete navigation. A parse or delete failure shows its message instead.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            string codigo = Page.Request.Params["CodEvaluacion"];
            string codigo2 = Page.Request.Params["CodEmpleado"];
            string secuencia = Page.Request.Params["Secuencia"];

            try
            {
                using (var obMotor = new EvaluacionEmpleadoAdministrativoPrc(Motor))
                {
                    // decimal.Parse fails inside the try when a key parameter is missing, so the
                    // user gets the error text and no redirect happens.
                    obMotor.Eliminar(decimal.Parse(codigo), decimal.Parse(codigo2), decimal.Parse(secuencia));
                    RedireccionDesdeCRUD(null, null, "S", "D", null);
                }
            }
            catch (Exception eError)
            {
                lblMensajes.Text = eError.Message;
            }
        }
        #endregion
        #endregion
    }
}
