/*
 * Converts an existing evaluation record of one employee. On first load it reads the evaluation,
 * employee and sequence codes from the query string, fills the evaluation and reason lists, and
 * shows the stored record's dates and days. Event handlers look up the employee name, check the
 * cutoff date against the evaluation's range and recompute the day count when the end date
 * changes. On Aceptar, btnAceptar_Click runs the field checks, then ValidaFechas, then one of the
 * EvaluarPrc conversion calls, and redirects back to the employee evaluation page. Each request
 * builds a new Motor from the session certificate, and every data object on the page shares it.
 */
namespace EvbeLio.EL
{
    using System;
    using System.Data;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    using EVROLIN.HG.BD;
    using EvbeLio.ED.BD;
    using EvbeLio.ED.Proceso;

    using EVROLIN.HG.Comun;
    using EVROLIN.HG.Web;

    /// <summary>
    /// Conversión de la evaluación de un empleado
    /// </summary>
    public class ConvertirEvaluacionUC : System.Web.UI.UserControl
    {
        /// <summary>
        /// Read from the "Modo" request parameter on every request, so that it is still set on
        /// postback when it is passed to NavegarControl for the redirect.
        /// </summary>
        private string sModo;

        /// <summary>
        /// Objeto EVROLIN.HG.BD.Motor
        /// </summary>
        private Motor Motor;

        /// <summary>
        /// Objeto para obtener la Descripción de la Evaluación
        /// </summary>
        private BuscarDescripcionEvaluacion bsBuscarDescripcionEvaluacion;

        /// <summary>
        /// Objeto para obtener la Descripción del Empleado
        /// </summary>
        private BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;

        /// <summary>
        /// Gives the evaluation type, the reason filters and a reason's description; it is rebuilt
        /// on every Page_Load.
        /// </summary>
        private EvaluacionDesempeno EvalucionDs;
        /// <summary>
        /// Used to read the evaluation class in Page_Load and again in ValidaFechas.
        /// </summary>
        private EvaluacionBD EvaClase;

        /// <summary>
        /// These three codes are parsed from the query string only on the first request, just
        /// before CargarDatos reads them. Fields do not survive a postback, so no other method uses
        /// them.
        /// </summary>
        private decimal dCodEvaluacion;
        private decimal dCodEmpleado;
        private decimal dCodigo;

        /// <summary>
        /// Evaluation class. It is set in Page_Load on first load and read again in ValidaFechas,
        /// because its value is lost between requests.
        /// </summary>
        private decimal ClaseEv;

        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected TextBox txtEmpleado;
        protected DropDownList ddlCodEvaluacion;
        protected TextBox txtEstadoEval;
        protected TextBox txtSecuencia;
        protected Label lblTipo;
        protected DropDownList ddlTipo;
        /// <summary>
        /// The labels lblFechaCorte, lblFechaIni, lblFechaFin and lblDias hold values from the
        /// stored record. Later code uses them as reference bounds: the cutoff for the vinculación
        /// lookups, the start year, the evaluation end and the maximum number of days.
        /// </summary>
        protected Label lblFechaCorte;
        protected TextBox txtFechaCorte;
        protected Label lblMotivo;
        protected DropDownList ddlCodEvaluacionMotivo;
        protected Label lblFechaIni;
        protected TextBox txtFechaIni;
        protected Label lblFechaFin;
        protected TextBox txtFechaFin;
        protected Label lblDias;
        protected TextBox txtDias;
        protected Label lblEstado;
        protected DropDownList ddlEstado;
        protected Button btnAceptar;
        protected Label lblMensajes;

        #region Eventos

        /// <summary>
        /// Evento TextChanged del control txtCodEmpleado
        /// </summary>
        /// <param name="sender">Objeto sender</param>
        /// <param name="e">Evento EventArgs</param>
        protected void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            // The name stays empty unless the code is non-empty and numeric, so the lookup is
            // never called with text such as "12a".
            string sNombre = "";

            if (this.txtCodEmpleado.Text != "")
                if (Validar.EsNumero(this.txtCodEmpleado.Text))
                    sNombre = this.bsBuscarDescripcionEmpleado.Valor(this.txtCodEmpleado.Text);

            this.lblMensajes.Text = "";
            this.txtEmpleado.Text = "";

            string sMensaje = "";

            // Both an empty code and a non-numeric one give the same invalid-code message.
            if (this.txtCodEmpleado.Text == "" || (!Validar.EsNumero(this.txtCodEmpleado.Text)))
                sMensaje = "El Código del Empleado no es válido";

            // Only when the format is valid: an empty result from the lookup means no employee
            // matched, and the name box stays empty.
            if ((sMensaje == "") && (this.txtCodEmpleado.Text != ""))
            {
                if (sNombre == "")
                    sMensaje = "El Empleado no existe";
                else
                    this.txtEmpleado.Text = sNombre;
            }

            this.lblMensajes.Text = sMensaje;
        }

        protected void txtFechaCorte_TextChanged(object sender, System.EventArgs e)
        {
            // Acts only on a valid date with at least one evaluation listed. A result of 0 is
            // taken as out of range. Any other result leaves the current message as it is, so an
            // earlier warning is not cleared.
            if (Validar.EsFecha(this.txtFechaCorte.Text))
            {
                if (this.ddlCodEvaluacion.Items.Count != 0)
                {
                    decimal CodigoSecuencia = new decimal();
                    using (EvaluacionBD EvaluacionBD = new EvaluacionBD(Motor))
                    {
                        CodigoSecuencia = EvaluacionBD.VerificaFechaEvaluacion(Decimal.Parse(this.ddlCodEvaluacion.SelectedItem.Value), this.txtFechaCorte.Text);
                    }
                    if (CodigoSecuencia == 0)
                    {
                        lblMensajes.Text = "La fecha de Corte esta fuera del Rango de la Evaluación.";
                    }
                }
            }
        }

        protected void txtFechaFin_TextChanged(object sender, System.EventArgs e)
        {
            // The day count follows every edit of the end date, using the current start date (see
            // CalculaDias).
            CalculaDias();
        }
        #endregion


        #region Metodos

        #region Metodos del Formulario

        /// <summary>
        /// Evento Load del formulario
        /// </summary>
        /// <param name="sender">Objeto sender</param>
        /// <param name="e">Evento EventArgs</param>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Runs on every request, so the session must hold an EVROLIN.HG.BD.Certificado under
            // "Certificado" or the cast fails.
            this.Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
            this.bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(this.Motor);

            sModo = this.Page.Request.Params["Modo"];

            EvalucionDs = new EvaluacionDesempeno(this.Motor);
            //Variable que me guarda la clase de la evaluacion

            EvaClase = new EvaluacionBD(this.Motor);

            // Registers the search script that the employee button's onclick handler needs.
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            // The search writes the chosen code and name into these two boxes by client ID and
            // then posts back.
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", this.txtCodEmpleado.ClientID, this.txtEmpleado.ClientID));

            using (EvalEmpleadoCompromisoBD EvalEmpleadoComp = new EvalEmpleadoCompromisoBD(this.Motor))
            {
                // Decimal.Parse runs on every request, including postbacks, so a missing or
                // non-numeric CodEvaluacion or CodEmpleado parameter throws before any control is
                // loaded.
                decimal EvalCalificada = EvalEmpleadoComp.EvaluacionesCalificadas(Decimal.Parse(this.Page.Request.Params["CodEvaluacion"]), Decimal.Parse(this.Page.Request.Params["CodEmpleado"]));
                // When graded evaluations already exist, Aceptar first asks the user to confirm
                // that all of them must be graded again; otherwise the click posts back without a
                // prompt.
                if (EvalCalificada > 0)
                {
                    this.Page.RegisterStartupScript("ConfirmarMensaje", Scripts.ConfirmarMensaje());

                    btnAceptar.Attributes.Add("OnClick", Scripts.ConfimarMensajeIl("Si convierte esta evaluación, debe volver a calificar todas las evaluaciones, desea continuar?"));


                }
            }

            // The lists and the stored record load only once. On postback the controls keep their
            // values through view state.
            if (!this.Page.IsPostBack)
            {
                EvaluacionesLsSel lsEvaluaciones = new EvaluacionesLsSel(this.Motor, false);
                lsEvaluaciones.CargarDatos();
                this.ddlCodEvaluacion.DataSource = lsEvaluaciones.DataSource;
                this.ddlCodEvaluacion.DataTextField = lsEvaluaciones.DataTextField;
                this.ddlCodEvaluacion.DataValueField = lsEvaluaciones.DataValueField;
                this.ddlCodEvaluacion.DataBind();


                // Checks the state of the item selected by default. CargarDatos checks again after
                // it selects the requested evaluation.
                this.validaEstado();

                int CodigoEvaluacion = Int32.Parse(this.Page.Request.Params["CodEvaluacion"]);
                this.ClaseEv = this.EvaClase.ObtieneClaseEvaluacion(CodigoEvaluacion);
                string TipoEval = this.EvalucionDs.Get_TipoEvaluacionTED(CodigoEvaluacion);
                string SumarMotivos = "";

                // The reason filter is built only for class 1. For any other class SumarMotivos
                // stays "" and is passed to the reason list as it is.
                if (this.ClaseEv == 1)
                {
                    int Nreg = EvalucionDs.GetNumeroEvaluacionesSemestrales(CodigoEvaluacion, Decimal.Parse(this.Page.Request.Params["CodEmpleado"]));
                    // Example: with no semiannual evaluations yet (Nreg 0) and type "5", the
                    // semiannual reasons are used. Any other combination uses the
                    // partial/annual/semiannual set.
                    if ((Nreg == 0) & (TipoEval == "5"))
                    {
                        SumarMotivos = EvalucionDs.Get_MotivoEvaluacionSemestral(Int32.Parse(TipoEval), "P", this.ClaseEv.ToString());
                    }
                    else
                    {
                        SumarMotivos = EvalucionDs.Get_MotivosEvaluParcialAnualSemestral(Int32.Parse(TipoEval), "P", this.ClaseEv.ToString());
                    }
                    // Type "3" overrides whichever filter was chosen above with the general
                    // evaluation reasons.
                    if (TipoEval == "3")
                    {
                        SumarMotivos = "";
                        SumarMotivos = EvalucionDs.Get_MotivosEvaluacion(Int32.Parse(TipoEval), "P", this.ClaseEv.ToString());
                    }

                }

                DateTime FechaInicio;
                using (EvaluacionEmpleado2BD dt = new EvaluacionEmpleado2BD(this.Motor))
                {
                    FechaInicio = Convert.ToDateTime(dt.ObtenerFechaEvaluacion(CodigoEvaluacion));
                }
                int ano = FechaInicio.Year;

                // The reason list is limited by the SumarMotivos filter built above.
                EvaluacionMotivoTipoLsSel lsMotivos = new EvaluacionMotivoTipoLsSel(Motor, false, SumarMotivos, "");
                lsMotivos.CargarDatos();
                this.ddlCodEvaluacionMotivo.DataSource = lsMotivos.DataSource;
                this.ddlCodEvaluacionMotivo.DataTextField = lsMotivos.DataTextField;
                this.ddlCodEvaluacionMotivo.DataValueField = lsMotivos.DataValueField;
                this.ddlCodEvaluacionMotivo.DataBind();

                this.dCodEvaluacion = Decimal.Parse(this.Page.Request.Params["CodEvaluacion"]);
                this.dCodEmpleado = Decimal.Parse(this.Page.Request.Params["CodEmpleado"]);
                this.dCodigo = Decimal.Parse(this.Page.Request.Params["Secuencia"]);
                // Fills the form from the single stored row that matches the three codes.
                this.CargarDatos();
            }
        }

        /// <summary>
        /// Evento Click en Aceptar
        /// </summary>
        /// <param name="sender">Objeto sender</param>
        /// <param name="e">Evento EventArgs</param>
        protected void btnAceptar_Click(object sender, System.EventArgs e)
        {
            string sMensaje = "";

            // Recomputes txtDias from the current start and end dates before it is checked. If the
            // end date is invalid, txtDias keeps its old value.
            this.CalculaDias();

            // The chain stops at the first failed check. Example: lblDias "180" with txtDias "200"
            // gives "El Número de Días no puede ser superior a 180".
            if (this.ddlCodEvaluacion.Items.Count == 0)
                sMensaje = "Debe escoger una Evaluación";
            else if (this.txtCodEmpleado.Text == "" || (!Validar.EsNumero(this.txtCodEmpleado.Text)))
                sMensaje = "El Código del Empleado no es válido";
            else if (this.txtCodEmpleado.Text != "" && this.txtEmpleado.Text == "")
                sMensaje = "El Empleado no esta registrado";
            else if (!Validar.EsFecha(this.txtFechaCorte.Text))
                sMensaje = "La Fecha de Corte no es válida";
            else if (this.ddlCodEvaluacionMotivo.Items.Count == 0)
                sMensaje = "Debe escoger un Motivo de Evaluación";
            else if (!Validar.EsNumero(this.txtDias.Text))
                sMensaje = "El Número de Días evaluados es Requerido";
            else if (Decimal.Parse(this.txtDias.Text) > Decimal.Parse(this.lblDias.Text))
                sMensaje = "El Número de Días no puede ser superior a " + this.lblDias.Text;
            else if (this.txtFechaIni.Text == "" || (!Validar.EsFecha(this.txtFechaIni.Text)))
                sMensaje = "La Fecha Inicial no es válida";
            else if (this.txtFechaFin.Text == "" || (!Validar.EsFecha(this.txtFechaFin.Text)))
                sMensaje = "La Fecha Final no es válida";
            else if (Fecha.ParseFecha(this.txtFechaFin.Text) <= Fecha.ParseFecha(this.txtFechaIni.Text))
                sMensaje = "La Fecha Final no es válida";

            // ValidaFechas writes its own message when it returns false, so that branch needs no
            // else.
            if (sMensaje == "")
            {
                if (ValidaFechas() == true)
                {
                    try
                    {
                        using (EvaluarPrc Prc = new EvaluarPrc(this.Motor))
                        {

                            // The year comes from the stored start date in lblFechaIni, not from
                            // the edited txtFechaIni.
                            int AnoVigencia = System.DateTime.Parse(this.lblFechaIni.Text).Year;
                            // Years at or after this threshold take the immediate-boss route and
                            // pass the start date. Earlier years use ConvertirEvaluacion, which
                            // gets no start date.
                            if (AnoVigencia >= 2017)
                            {

                                using (EvaluacionBD EvaluacionBase = new EvaluacionBD(Motor))
                                    using (EvaluacionEmpleado2BD EvaluacionEmple = new EvaluacionEmpleado2BD(Motor))
                                    {
                                        decimal CodigoMotivo = decimal.Parse(this.ddlCodEvaluacionMotivo.SelectedItem.Value);
                                        // Decides, from the evaluation, employee, sequence and
                                        // reason, whether the responsible-administrator lookup
                                        // applies.
                                        bool tieneJefeInmediato = EvaluacionEmple.AplicaValidacionJefeInmediato(decimal.Parse(this.ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(this.txtCodEmpleado.Text), decimal.Parse(this.txtSecuencia.Text), CodigoMotivo);

                                        if (tieneJefeInmediato)
                                        {
                                            // Convertir evaluación con responsable administrativo.
                                            DataTable ResponsableAdministrativo = new DataTable();
                                            // Both vinculación lookups use the stored cutoff in
                                            // lblFechaCorte, not the edited txtFechaCorte.
                                            decimal ReporteVinculacionDet = EvaluacionEmple.ObtieneVinculacionDet(decimal.Parse(this.txtCodEmpleado.Text), Fecha.ParseFecha(this.lblFechaCorte.Text));
                                            decimal ReporteVinculacion = EvaluacionEmple.ObtieneNumVinculacion(decimal.Parse(this.txtCodEmpleado.Text), Fecha.ParseFecha(this.lblFechaCorte.Text));
                                            string empleado = "";
                                            string NumDependenciaNivel = "";
                                            // Fills empleado and NumDependenciaNivel by ref. Only
                                            // empleado is used next, to find the administrative
                                            // responsible over the stored start–end range.
                                            EvaluacionEmple.ObtenerDependencia(ReporteVinculacion, ReporteVinculacionDet, false, ref empleado, ref NumDependenciaNivel);

                                            ResponsableAdministrativo = EvaluacionBase.ObetenerResponsableAdministrativo(empleado, Fecha.ParseFecha(this.lblFechaIni.Text).ToShortDateString(), Fecha.ParseFecha(this.lblFechaFin.Text).ToShortDateString());

                                            string ResponsableAdmin = "";
                                            string CargoAdmin = "";
                                            string DependenciaAdmin = "";

                                            // The non-short-circuit | still gives a plain OR. With
                                            // 0 rows or more than 2 rows the conversion runs
                                            // without a boss. With 1 or 2 rows the first row
                                            // supplies the boss.
                                            if (ResponsableAdministrativo.Rows.Count == 0 | ResponsableAdministrativo.Rows.Count > 2)
                                            {

                                                Prc.ConvertirEvaluacionSinJefeInmediato(Decimal.Parse(this.ddlCodEvaluacion.SelectedItem.Value), Decimal.Parse(this.txtCodEmpleado.Text), Decimal.Parse(this.txtSecuencia.Text),
                                              Fecha.ParseFecha(this.txtFechaCorte.Text), Decimal.Parse(this.ddlCodEvaluacionMotivo.SelectedItem.Value),
                                              Fecha.ParseFecha(this.txtFechaFin.Text), Decimal.Parse(this.txtDias.Text), Fecha.ParseFecha(this.txtFechaIni.Text));
                                            }
                                            else
                                            {
                                                // CodEmpleado must parse as a decimal when it is
                                                // passed to the conversion below.
                                                ResponsableAdmin = ResponsableAdministrativo.Rows[0]["CodEmpleado"].ToString();
                                                CargoAdmin = ResponsableAdministrativo.Rows[0]["CargoEmpresa"].ToString();
                                                DependenciaAdmin = ResponsableAdministrativo.Rows[0]["Dependencia"].ToString();

                                                Prc.ConvertirEvaluacionConJefeInmediato(Decimal.Parse(this.ddlCodEvaluacion.SelectedItem.Value), Decimal.Parse(this.txtCodEmpleado.Text), Decimal.Parse(this.txtSecuencia.Text),
                                               Fecha.ParseFecha(this.txtFechaCorte.Text), Decimal.Parse(this.ddlCodEvaluacionMotivo.SelectedItem.Value),
                                               Fecha.ParseFecha(this.txtFechaFin.Text), Decimal.Parse(this.txtDias.Text), Decimal.Parse(ResponsableAdmin), CargoAdmin, DependenciaAdmin, Fecha.ParseFecha(this.txtFechaIni.Text));
                                            }
                                        }
                                        else
                                        {
                                            Prc.ConvertirEvaluacionSinJefeInmediato(Decimal.Parse(this.ddlCodEvaluacion.SelectedItem.Value), Decimal.Parse(this.txtCodEmpleado.Text), Decimal.Parse(this.txtSecuencia.Text),
                                                Fecha.ParseFecha(this.txtFechaCorte.Text), Decimal.Parse(this.ddlCodEvaluacionMotivo.SelectedItem.Value),
                                                Fecha.ParseFecha(this.txtFechaFin.Text), Decimal.Parse(this.txtDias.Text), Fecha.ParseFecha(this.txtFechaIni.Text));
                                        }

                                        // Reached only after a conversion call returns; it goes
                                        // back to the employee evaluation page in the same mode.
                                        Response.Redirect(NavegarControl.Ejecutar(this, "EvaluacionEmpleado", sModo));
                                    }
                            }
                            else
                            {
                                Prc.ConvertirEvaluacion(Decimal.Parse(this.ddlCodEvaluacion.SelectedItem.Value), Decimal.Parse(this.txtCodEmpleado.Text), Decimal.Parse(this.txtSecuencia.Text),
                                    Fecha.ParseFecha(this.txtFechaCorte.Text), Decimal.Parse(this.ddlCodEvaluacionMotivo.SelectedItem.Value),
                                    Fecha.ParseFecha(this.txtFechaFin.Text), Decimal.Parse(this.txtDias.Text));

                                Response.Redirect(NavegarControl.Ejecutar(this, "EvaluacionEmpleado", sModo));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure in the lookups, the parsing or the conversion shows the
                        // exception text instead of redirecting.
                        this.lblMensajes.Text = ex.Message;
                    }
                }
            }
            else
                this.lblMensajes.Text = sMensaje;
        }

        private void validaEstado()
        {
            // Enabling Aceptar and clearing the message first keeps a closed state from an earlier
            // check from carrying over.
            this.btnAceptar.Enabled = true;
            this.lblMensajes.Text = "";

            using (EvaluacionBD EvaBD = new EvaluacionBD(this.Motor))
            {
                this.txtEstadoEval.Text = EvaBD.ObtieneEstadoEvaluacion(Decimal.Parse(this.ddlCodEvaluacion.SelectedItem.Value));
            }
            // State "H" locks the form: Aceptar is disabled and the reason is shown.
            if (this.txtEstadoEval.Text == "H")
            {
                this.lblMensajes.Text = "La Evaluación seleccionada ya esta cerrada y no puede ser modificada.";
                this.btnAceptar.Enabled = false;
            }


        }


        /// <summary>
        /// Evento para Cargar los datos en la busqueda
        /// </summary>
        private void CargarDatos()
        {
            try
            {
                using (EvaluacionEmpleado2BD oEvaluacionEmpleadoBD = new EvaluacionEmpleado2BD(this.Motor))
                {
                    // Selects by evaluation, employee and sequence. The form is filled only when
                    // exactly one row matches.
                    oEvaluacionEmpleadoBD.Seleccionar(this.dCodEvaluacion, this.dCodEmpleado, this.dCodigo);
                    EvaluacionEmpleado2Ds.EvaluacionEmpleado2_TEDDataTable dtEvaluacionEmpleado =
                        (EvaluacionEmpleado2Ds.EvaluacionEmpleado2_TEDDataTable)oEvaluacionEmpleadoBD.DataSource;

                    if (dtEvaluacionEmpleado.Rows.Count == 1)
                    {
                        EvaluacionEmpleado2Ds.EvaluacionEmpleado2_TEDRow drEvaluacionEmpleado =
                            (EvaluacionEmpleado2Ds.EvaluacionEmpleado2_TEDRow)dtEvaluacionEmpleado.Rows[0];

                        // Selects the requested evaluation and then locks the list, so the
                        // conversion always targets the loaded record.
                        this.ddlCodEvaluacion.SelectedIndex = this.ddlCodEvaluacion.Items.IndexOf(
                            this.ddlCodEvaluacion.Items.FindByValue(this.dCodEvaluacion.ToString()));
                        this.ddlCodEvaluacion.Enabled = false;
                        // Rechecks the closed state now that the requested evaluation is selected.
                        this.validaEstado();
                        this.lblFechaCorte.Text = drEvaluacionEmpleado.FechaCorte.ToShortDateString();
                        this.txtCodEmpleado.Text = this.dCodEmpleado.ToString();
                        this.txtEmpleado.Text = this.bsBuscarDescripcionEmpleado.Valor(this.txtCodEmpleado.Text);
                        // The employee is fixed for this record; txtSecuencia keeps the sequence
                        // that the conversion calls parse.
                        this.txtCodEmpleado.Enabled = false;
                        this.txtSecuencia.Text = this.dCodigo.ToString();
                        this.ddlCodEvaluacionMotivo.SelectedIndex = this.ddlCodEvaluacionMotivo.Items.IndexOf(
                            this.ddlCodEvaluacionMotivo.Items.FindByValue(drEvaluacionEmpleado.CodEvaluacionMotivo.ToString()));
                        // Shows the stored reason's description next to the reason list, which may
                        // be filtered differently.
                        this.lblMotivo.Text = this.EvalucionDs.Get_MotivoEvaluacion(Int32.Parse(drEvaluacionEmpleado.CodEvaluacionMotivo.ToString()));
                        this.lblDias.Text = drEvaluacionEmpleado.Dias.ToString();
                        this.lblFechaIni.Text = drEvaluacionEmpleado.FechaIni.ToShortDateString();
                        this.txtFechaIni.Text = drEvaluacionEmpleado.FechaIni.ToShortDateString();
                        this.lblFechaFin.Text = drEvaluacionEmpleado.FechaFin.ToShortDateString();
                        // The cutoff box starts at the stored end date. ValidaFechas then checks
                        // it against the edited start date and that end.
                        this.txtFechaCorte.Text = this.lblFechaFin.Text;
                    }
                    else
                    {
                        // Example: 0 or 2 matching rows gives "Registros leídos=0" or "=2" and
                        // leaves the form empty.
                        this.lblMensajes.Text = "No se puede editar. Registros leídos=" + dtEvaluacionEmpleado.Rows.Count.ToString();
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions from the lookups or casts become the page message instead of an error
                // page.
                this.lblMensajes.Text = ex.Message;
            }
        }
        #endregion

        #region Metodos de lógica del negocio

        public void CalculaDias()
        {

            try
            {
                // Needs a valid end date and a start strictly before it. Otherwise a message is
                // written and txtDias is left unchanged.
                if (Validar.EsFecha(this.txtFechaFin.Text))
                {
                    // An unparsable start date throws here. The catch writes it only to debug
                    // output, so no message appears and txtDias stays as it was.
                    DateTime FechaIni = DateTime.Parse(this.txtFechaIni.Text);
                    DateTime FechaFin = DateTime.Parse(this.txtFechaFin.Text);



                    if (FechaIni < FechaFin)
                    {
                        EvaluacionDesempeno EvalD = new EvaluacionDesempeno(Motor);
                        // The count comes from Fecha.DiferenciaDias and replaces whatever the user
                        // typed in txtDias.
                        int Dias = Fecha.DiferenciaDias(FechaIni, FechaFin);

                        this.txtDias.Text = Dias.ToString();
                        this.lblMensajes.Text = "";
                    }
                    else
                    {
                        this.lblMensajes.Text = "La fecha fin no puede ser menor a la inicial o igual";
                    }
                }
                else
                {
                    this.lblMensajes.Text = "La fecha fin no tiene el formato correcto";
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.ToString());
            }
        }

        public Boolean ValidaFechas()
        {
            try
            {
                // The single & evaluates all three checks. All three dates must be valid before
                // any range check runs.
                if (Validar.EsFecha(this.txtFechaFin.Text) & Validar.EsFecha(this.txtFechaIni.Text) & Validar.EsFecha(this.txtFechaCorte.Text))
                {
                    DateTime FechaCorte;
                    DateTime FechaInicio = DateTime.Parse(this.txtFechaIni.Text);
                    DateTime FechaFin = DateTime.Parse(this.txtFechaFin.Text);
                    DateTime FechaInioEvaluacion;
                    // Evaluation end taken from the stored record, used as the upper bound for
                    // both the end date and the cutoff.
                    DateTime FechaFinEvaluacion = DateTime.Parse(this.lblFechaFin.Text);

                    FechaCorte = DateTime.Parse(this.txtFechaCorte.Text);

                    FechaInioEvaluacion = new DateTime(int.Parse(FechaInicio.Year.ToString()), 2, 1);
                    DateTime FechaFinSemestral = new DateTime(int.Parse(FechaInicio.Year.ToString()), 7, 31);
                    DateTime FechaIniSemestral = new DateTime(int.Parse(FechaInicio.Year.ToString()), 8, 15);

                    // The new end must fall strictly before the stored end minus 30 days. Example:
                    // if the stored end is day 31 of a 31-day month, FechaFin must fall before day
                    // 1 of that month.
                    if (FechaFin < FechaFinEvaluacion.AddDays(-30))
                    {
                        //La fecha de corte debe estar entre la fecha de inicio ingresada y la fecha fin de la evaluacion principal.
                        if (FechaCorte >= FechaInicio && FechaCorte <= FechaFinEvaluacion)
                        {
                            int CodigoEvaluacion = Int32.Parse(this.Page.Request.Params["CodEvaluacion"]);
                            // Reread here because ClaseEv set in Page_Load does not survive the
                            // postback that runs this check.
                            this.ClaseEv = this.EvaClase.ObtieneClaseEvaluacion(CodigoEvaluacion);


                            if (this.ClaseEv == 1)
                            {
                                // The semiannual rule is chosen by the reason's displayed text,
                                // trimmed, not by its code.
                                if (this.ddlCodEvaluacionMotivo.SelectedItem.Text.Trim() == "Semestral")
                                {
                                    FechaInioEvaluacion = new DateTime(int.Parse(FechaInicio.Year.ToString()), 2, 1);
                                    FechaFinSemestral = new DateTime(int.Parse(FechaInicio.Year.ToString()), 7, 31);
                                    FechaIniSemestral = new DateTime(int.Parse(FechaInicio.Year.ToString()), 8, 15);

                                    // A semiannual reason needs the start to be the first of
                                    // February of its own year and the end to be the thirty-first
                                    // of July of that same year. Any other start or end fails with
                                    // the expected date in the message.
                                    if (FechaInicio == FechaInioEvaluacion)
                                    {
                                        if (FechaFin == FechaFinSemestral)
                                        {
                                            this.lblMensajes.Text = "";
                                            return true;
                                        }
                                        else
                                        {
                                            this.lblMensajes.Text = "La fecha fin de la primera evaluación semestral no es válida. Fecha válida" + FechaFinSemestral.ToShortDateString();
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        this.lblMensajes.Text = "No es posible asignar evaluación semestral en la fecha inicial. Fecha válida" + FechaInioEvaluacion.ToShortDateString();
                                        return false;
                                    }
                                }
                                else
                                {
                                    // Other reasons of class 1, and every other class, pass once
                                    // the end and cutoff checks hold.
                                    this.lblMensajes.Text = "";
                                    return true;
                                }
                            }
                            else
                            {
                                this.lblMensajes.Text = "";
                                return true;
                            }
                        }
                        else
                        {
                            this.lblMensajes.Text = "La fecha de corte debe estar entre la fecha de inicio y la fecha fin de la evaluación";
                            return false;
                        }
                    }
                    else
                    {
                        this.lblMensajes.Text = "La fecha fin debe ser menor a la fecha fin de la evaluación normal menos 30 dias";
                        return false;
                    }
                }
                else
                {
                    this.lblMensajes.Text = "Revise las fechas ingresadas que correspondan con el formato válido";
                    return false;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.ToString());
                // Any parse or lookup failure in the checks is reported as a date-format problem
                // and blocks the conversion.
                this.lblMensajes.Text = "Revise las fechas ingresadas que correspondan con el formato válido";
                return false;
            }
        }


        #endregion
        #endregion

    }
}
