/*
 * Web user control that converts an existing employee evaluation record into a new one with its
 * own end date, motive, cut-off date and number of days. On the first request it reads the
 * evaluation, employee and sequence keys from the query, fills the evaluation and motive
 * drop-downs, and loads the existing record into labels and text boxes. The shared Motor is
 * created in Init from the session certificate, so every data helper used by Load and the event
 * handlers depends on Init having run first. Changing the end date recomputes the days. Accept
 * runs the field checks, then ValidaFechas, then EvaluarPrc.ConvertirEvaluacion, and redirects on
 * success. Every failure is reported through lblMensajes.
 */
using System;
using System.Web.Helpers;
using System.Web.Mvc;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using System.Diagnostics;
using EvbeLio.ED.BD;
using HG = EVROLIN.HG.BD;
using HC = EVROLIN.HG.Comun;
using HW = EVROLIN.HG.Web;
using HP = EVROLIN.HG.Proceso;
using EvbeLio.ED.Proceso;

namespace EvbeLio.ED.Web
{
    public partial class ConvertirEvaluacionUC : HW.IUserControl
    {
        #region Atributos

        /// <summary>
        /// Database engine built in ConvertirEvaluacionUC_Init from the session certificate; every
        /// helper below receives this same instance, so it must exist before Page_Load runs.
        /// </summary>
        EVROLIN.HG.BD.Motor Motor;
        /// <summary>
        /// Rebuilt on every Page_Load from Motor; it supplies evaluation type, motive lists and
        /// motive descriptions.
        /// </summary>
        private EvaluacionDesempeno EvalucionDs;
        /// <summary>
        /// Rebuilt on every Page_Load; ValidaFechas also uses it to re-read the evaluation class on
        /// postback.
        /// </summary>
        private EvaluacionBD EvaClase;
        /// <summary>
        /// Value of the "Modo" request parameter, read on every request and passed on to
        /// RedireccionDesdeCRUD after a successful conversion.
        /// </summary>
        private String sModo;
        /// <summary>
        /// Maps an employee code to its description; an empty result is treated as "employee not
        /// found" by txtCodEmpleado_TextChanged.
        /// </summary>
        private EVROLIN.HG.BD.BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
        /// <summary>
        /// Keys of the record being converted, parsed from CodEvaluacion, CodEmpleado and Secuencia
        /// only on the first request and read by CargarDatos.
        /// </summary>
        private Decimal dCodEvaluacion, dCodEmpleado, dCodigo;
        /// <summary>
        /// Evaluation class; the value 1 switches on the motive filtering in Page_Load and the
        /// semestral date rule in ValidaFechas.
        /// </summary>
        private decimal ClaseEv;
        #endregion

        #region Eventos

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Validar token
            try
            {
                // The token is checked on every postback. On failure the message is set and the
                // exception is rethrown, so the request still fails.
                if (IsPostBack)
                    AntiForgery.Validate();
            }
            catch (HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            // Read on every request, including postbacks, so the redirect after Accept always has
            // the current mode.
            sModo = Page.Request.Params["Modo"];

            EvalucionDs = new EvaluacionDesempeno(Motor);
            EvaClase = new EvaluacionBD(Motor);
            // Registers the search script that the employee button's onclick handler calls; the
            // handler fills txtCodEmpleado and txtEmpleado and then posts back.
            Page.RegisterStartupScript("Buscar", HW.BuscarJs.Buscar());
            btnCodEmpleado.Attributes.Add("onclick", HW.BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            if (!Page.IsPostBack)
            {
                // The evaluation list must be bound before validaEstado, because validaEstado
                // reads ddlCodEvaluacion.SelectedItem and would fail on an empty list.
                EvaluacionesLsSel lsEvaluacion = new EvaluacionesLsSel(Motor, false);
                lsEvaluacion.CargarDatos();
                ddlCodEvaluacion.DataSource = lsEvaluacion.DataSource;
                ddlCodEvaluacion.DataTextField = lsEvaluacion.DataTextField;
                ddlCodEvaluacion.DataValueField = lsEvaluacion.DataValueField;
                ddlCodEvaluacion.DataBind();

                validaEstado();

                // int.Parse throws if CodEvaluacion is missing or not numeric, and nothing in this
                // method catches it.
                int iCodEvaluacion = int.Parse(Page.Request.Params["CodEvaluacion"]);
                ClaseEv = EvaClase.ObtieneClaseEvaluacion(iCodEvaluacion);
                String iTipoEvaluacion = EvalucionDs.Get_TipoEvaluacionTED(iCodEvaluacion);
                // The motive filter stays empty unless the evaluation class is 1. It is passed as
                // the third argument to EvaluacionMotivoTipoLsSel below.
                string sNotIn = "";
                if (ClaseEv == 1)
                {
                    // Number of semestral evaluations already recorded for this evaluation and
                    // employee.
                    int NumeroEvalSemestral = EvalucionDs.GetNumeroEvaluacionesSemestrales(iCodEvaluacion, decimal.Parse(Page.Request.Params["CodEmpleado"]));

                    // With no semestral evaluations and type "5", the semestral motive query is
                    // used; any other combination uses the partial/annual/semestral query. The
                    // single & evaluates both sides but gives the same result as &&.
                    if (NumeroEvalSemestral == 0 & iTipoEvaluacion == "5")
                    {
                        sNotIn = EvalucionDs.Get_MotivoEvaluacionSemestral(int.Parse(iTipoEvaluacion), "P", ClaseEv.ToString());
                    }
                    else
                    {
                        sNotIn = EvalucionDs.Get_MotivosEvaluParcialAnualSemestral(int.Parse(iTipoEvaluacion), "P", ClaseEv.ToString());
                    }
                    // Type "3" overrides whichever filter was chosen above and uses the general
                    // motive query instead.
                    if (iTipoEvaluacion == "3")
                    {
                        sNotIn = "";
                        sNotIn = EvalucionDs.Get_MotivosEvaluacion(int.Parse(iTipoEvaluacion), "P", ClaseEv.ToString());
                    }
                }


                DateTime FechaEvaluacion;
                // The using block disposes the helper as soon as the evaluation date has been
                // read.
                using (EvaluacionEmpleado2BD Evalucionempleado = new EvaluacionEmpleado2BD(Motor))
                {
                    FechaEvaluacion = Convert.ToDateTime(Evalucionempleado.ObtenerFechaEvaluacion(iCodEvaluacion));
                }

                int AnioEval = FechaEvaluacion.Year;
                // Must be bound before CargarDatos, which selects the stored motive in this list
                // by value.
                var lsEvaluacionMotivo = new EvaluacionMotivoTipoLsSel(Motor, false, sNotIn, "");
                lsEvaluacionMotivo.CargarDatos();
                ddlCodEvaluacionMotivo.DataSource = lsEvaluacionMotivo.DataSource;
                ddlCodEvaluacionMotivo.DataTextField = lsEvaluacionMotivo.DataTextField;
                ddlCodEvaluacionMotivo.DataValueField = lsEvaluacionMotivo.DataValueField;
                ddlCodEvaluacionMotivo.DataBind();

                // CodEvaluacion is parsed a second time, as decimal, to serve as the record key.
                dCodEvaluacion = Decimal.Parse(Page.Request.Params["CodEvaluacion"]);
                dCodEmpleado = Decimal.Parse(Page.Request.Params["CodEmpleado"]);
                dCodigo = Decimal.Parse(Page.Request.Params["Secuencia"]);
                // Runs last, so both drop-downs are already filled when the stored values are
                // selected in them.
                CargarDatos();
            }
        }

        /// <summary>
        /// InitializeComponent attaches the Init handler before base.OnInit raises Init, so
        /// ConvertirEvaluacionUC_Init still runs and creates Motor before Load.
        /// </summary>
        protected override void OnInit(System.EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.txtFechaCorte.TextChanged += new System.EventHandler(this.txtFechaCorte_TextChanged);
            this.txtFechaFin.TextChanged += new System.EventHandler(this.txtFechaFin_TextChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ConvertirEvaluacionUC_Init);
        }
        #endregion

        #region Metodos

        /// <summary>
        /// Reads the record by evaluation, employee and sequence, and copies its values into the
        /// form only when exactly one row comes back. For example, zero rows produce "No se puede
        /// editar. Registros leídos=0". Any exception is shown as its message.
        /// </summary>
        private void CargarDatos()
        {
            try
            {
                using (EvaluacionEmpleado2BD evaluacionempleado2 = new EvaluacionEmpleado2BD(Motor))
                {
                    evaluacionempleado2.Seleccionar(this.dCodEvaluacion, this.dCodEmpleado, this.dCodigo);
                    EvaluacionEmpleado2Ds.EvaluacionEmpleado2_TEDDataTable temporalTable = (EvaluacionEmpleado2Ds.EvaluacionEmpleado2_TEDDataTable)evaluacionempleado2.DataSource;

                    if (temporalTable.Rows.Count == 1)
                    {
                        EvaluacionEmpleado2Ds.EvaluacionEmpleado2_TEDRow temporalRow = (EvaluacionEmpleado2Ds.EvaluacionEmpleado2_TEDRow)temporalTable.Rows[0];

                        // If the value is not in the list, FindByValue returns null, IndexOf
                        // returns -1, and the selection is cleared.
                        ddlCodEvaluacion.SelectedIndex = ddlCodEvaluacion.Items.IndexOf(ddlCodEvaluacion.Items.FindByValue(dCodEvaluacion.ToString()));
                        ddlCodEvaluacion.Enabled = false;
                        // Rechecks the state of the evaluation that is now selected; this also
                        // clears lblMensajes.
                        validaEstado();
                        lblFechaCorte.Text = temporalRow.FechaCorte.ToShortDateString();
                        txtCodEmpleado.Text = (dCodEmpleado).ToString();
                        txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
                        txtCodEmpleado.Enabled = false;
                        txtSecuencia.Text = dCodigo.ToString();
                        // Selects the stored motive the same way as the evaluation above: -1 when
                        // the value is absent.
                        ddlCodEvaluacionMotivo.SelectedIndex = ddlCodEvaluacionMotivo.Items.IndexOf(ddlCodEvaluacionMotivo.Items.FindByValue(temporalRow.CodEvaluacionMotivo.ToString()));
                        lblMotivo.Text = EvalucionDs.Get_MotivoEvaluacion(int.Parse(temporalRow.CodEvaluacionMotivo.ToString()));
                        lblDias.Text = temporalRow.Dias.ToString();
                        lblFechaIni.Text = temporalRow.FechaIni.ToShortDateString();
                        // The stored start date also seeds txtFechaIni, which CalculaDias, Accept
                        // and ValidaFechas parse as the start of the converted range.
                        txtFechaIni.Text = temporalRow.FechaIni.ToShortDateString();
                        // lblFechaFin keeps the original end date; ValidaFechas reads it as the
                        // evaluation's end limit.
                        lblFechaFin.Text = temporalRow.FechaFin.ToShortDateString();
                        // The cut-off date defaults to the original end date and is locked against
                        // editing.
                        txtFechaCorte.Text = lblFechaFin.Text;
                        txtFechaCorte.ReadOnly = true;

                    }
                    else
                    {
                        lblMensajes.Text = "No se puede editar. Registros leídos=" + temporalTable.Rows.Count.ToString();
                    }
                }

            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Re-enables Accept and clears messages before each check, so a message set before a call
        /// to this method is lost. State "H" disables Accept and shows the closed-evaluation
        /// message.
        /// </summary>
        private void validaEstado()
        {
            btnAceptar.Enabled = true;
            this.lblMensajes.Text = "";
            using (EvaluacionBD Evaluacion = new EvaluacionBD(this.Motor))
            {
                //estado de Evaluación
                this.txtEstadoEval.Text = Evaluacion.ObtieneEstadoEvaluacion(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value));
            }

            if (txtEstadoEval.Text == "H")
            {
                lblMensajes.Text = "La Evaluación seleccionada ya esta cerrada y no puede ser modificada.";
                btnAceptar.Enabled = false;
            }

        }

        /// <summary>
        /// Runs during Init, before Page_Load. The cast throws if the session holds something other
        /// than a Certificado.
        /// </summary>
        private void ConvertirEvaluacionUC_Init(object sender, EventArgs e)
        {
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)this.Page.Session["Certificado"]);
            bsBuscarDescripcionEmpleado = new EVROLIN.HG.BD.BuscarDescripcionEmpleado(Motor);
        }

        /// <summary>
        /// Checks the cut-off date only when it parses and an evaluation is listed. A result of 0
        /// from VerificaFechaEvaluacion sets the out-of-range message; any other value leaves
        /// lblMensajes as it was.
        /// </summary>
        private void txtFechaCorte_TextChanged(object sender, System.EventArgs e)
        {
            if (HC.Validar.EsFecha(txtFechaCorte.Text))
            {
                if (ddlCodEvaluacion.Items.Count != 0)
                {
                    decimal iondicador = decimal.Zero;
                    using (EvaluacionBD Evaluacion = new EvaluacionBD(this.Motor))
                    {
                        iondicador = Evaluacion.VerificaFechaEvaluacion(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), this.txtFechaCorte.Text);
                    }
                    if (iondicador == 0)
                        this.lblMensajes.Text = "La fecha de Corte esta fuera del Rango de la Evaluación.";
                }
            }
        }

        /// <summary>
        /// The description is looked up only for a non-empty numeric code. For example, "abc" gives
        /// "El Código del Empleado no es válido", and a numeric code with no match gives "El
        /// Empleado no existe".
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            string Descrip = this.txtCodEmpleado.Text != "" && HC.Validar.EsNumero(this.txtCodEmpleado.Text) ? this.bsBuscarDescripcionEmpleado.Valor(this.txtCodEmpleado.Text) : "";
            lblMensajes.Text = "";
            txtEmpleado.Text = "";
            string ControlError = "";
            if (this.txtCodEmpleado.Text == "" || !HC.Validar.EsNumero(this.txtCodEmpleado.Text))
                ControlError = "El Código del Empleado no es válido";
            if (ControlError == "" && this.txtCodEmpleado.Text != "")
            {
                if (Descrip == "")
                    ControlError = "El Empleado no existe";
                else this.txtEmpleado.Text = Descrip;
            }
            this.lblMensajes.Text = ControlError;
        }

        /// <summary>
        /// Recomputes the days first, so txtDias matches the current dates. The first failing check
        /// in the chain supplies the message. For example, txtDias 40 against lblDias 30 gives "El
        /// Número de Días no puede ser superior a 30".
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            string ControlError = "";
            CalculaDias();
            if (ddlCodEvaluacion.Items.Count == 0)
                ControlError = "Debe escoger una Evaluación";
            else if (txtCodEmpleado.Text == "" || !HC.Validar.EsNumero(txtCodEmpleado.Text))
                ControlError = "El Código del Empleado no es válido";
            else if (txtCodEmpleado.Text != "" && txtEmpleado.Text == "")
                ControlError = "El Empleado no esta registrado";
            else if (!HC.Validar.EsFecha(txtFechaCorte.Text))
                ControlError = "La Fecha de Corte no es válida";
            else if (ddlCodEvaluacionMotivo.Items.Count == 0)
                ControlError = "Debe escoger un Motivo de Evaluación";
            else if (!HC.Validar.EsNumero(txtDias.Text))
                ControlError = "El Número de Días evaluados es Requerido";
            else if (decimal.Parse(txtDias.Text) > decimal.Parse(lblDias.Text))
                ControlError = "El Número de Días no puede ser superior a " + this.lblDias.Text;
            else if (txtFechaIni.Text == "" || !HC.Validar.EsFecha(txtFechaIni.Text))
                ControlError = "La Fecha Inicial no es válida";
            else if (txtFechaFin.Text == "" || !HC.Validar.EsFecha(txtFechaFin.Text))
                ControlError = "La Fecha Final no es válida";
            else if (HC.Fecha.ParseFecha(txtFechaFin.Text) <= HC.Fecha.ParseFecha(txtFechaIni.Text))
                ControlError = "La Fecha Final no es válida";
            // With no field error, ValidaFechas still has to pass; it writes its own message when
            // it returns false.
            if (ControlError == "")
            {
                #region Se crea Evaluacion EmpleadO Nueva

                if (ValidaFechas())
                {
                    try
                    {
                        // The converted record gets the selected evaluation, the employee, the
                        // sequence, the cut-off date, the motive, the new end date and the day
                        // count. The using block disposes the process object.
                        using (EvaluarPrc evaluarprc = new EvaluarPrc(Motor))
                        {
                            evaluarprc.ConvertirEvaluacion(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text),
                                decimal.Parse(txtSecuencia.Text), HC.Fecha.ParseFecha(txtFechaCorte.Text), decimal.Parse(ddlCodEvaluacionMotivo.SelectedItem.Value),
                                HC.Fecha.ParseFecha(txtFechaFin.Text), decimal.Parse(txtDias.Text));
                            // Reached only if ConvertirEvaluacion returns without throwing; an
                            // exception is shown in lblMensajes instead.
                            RedireccionDesdeCRUD("Default.aspx?IdMenu=EDV1&IdControl=ED/EvaluacionEmpleadoAdministrativoFltUC&IDMM=EDV1&Modo=I", null, "S", this.sModo, null);
                        }
                    }
                    catch (Exception ex)
                    {
                        lblMensajes.Text = ex.Message;
                    }
                }

                #endregion
            }
            else lblMensajes.Text = ControlError;
        }

        /// <summary>
        /// Keeps txtDias in step with the end date on each change.
        /// </summary>
        private void txtFechaFin_TextChanged(object sender, System.EventArgs e)
        {
            CalculaDias();
        }

        /// <summary>
        /// Writes the day difference between the start and end dates into txtDias when the end date
        /// is valid and later than the start. Otherwise it sets an error message. A parse failure
        /// is only written to debug output, and txtDias keeps its old value.
        /// </summary>
        public void CalculaDias()
        {
            try
            {

                if (HC.Validar.EsFecha(txtFechaFin.Text))
                {

                    DateTime fechaInicio = DateTime.Parse(txtFechaIni.Text);
                    DateTime fechaFin = DateTime.Parse(txtFechaFin.Text);

                    if (fechaInicio < fechaFin)
                    {
                        EvaluacionDesempeno _evaldesem = new EvaluacionDesempeno(this.Motor);
                        int diferencia = HC.Fecha.DiferenciaDias(fechaInicio, fechaFin);
                        txtDias.Text = diferencia.ToString();
                        lblMensajes.Text = "";
                    }
                    else
                    {
                        lblMensajes.Text = "La fecha fin no puede ser menor a la inicial o igual";
                    }
                }
                else
                {
                    lblMensajes.Text = "La fecha fin no tiene el formato correcto";
                }

            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.ToString());
            }

        }
        /// <summary>
        /// Función que valida las fechas de la evaluación convertida: la fecha fin debe ser menor a la de la evaluación menos 30 días,
        /// la fecha de corte debe estar dentro del rango y la evaluación semestral debe ir del 1 de febrero al 31 de julio
        /// </summary>
        /// <returns></returns>
        public Boolean ValidaFechas()
        {
            try
            {
                // The single & evaluates all three checks; all three dates must be valid to
                // continue.
                if (HC.Validar.EsFecha(txtFechaFin.Text) &
                    HC.Validar.EsFecha(txtFechaIni.Text) &
                    HC.Validar.EsFecha(txtFechaCorte.Text))
                {
                    DateTime FechaCorte;                    
                    DateTime fechaInicio = DateTime.Parse(txtFechaIni.Text);
                    DateTime fechaFin = DateTime.Parse(txtFechaFin.Text);
                    DateTime INI, Fin;
                    DateTime FIEval = DateTime.Parse(lblFechaFin.Text);
                    // The new end date must be earlier than the original end minus 30 days. For an
                    // original end of 31 Dec, that means 30 Nov or earlier. The cut-off date must
                    // then lie between the new start and the original end, both ends included.
                    FechaCorte = DateTime.Parse(txtFechaCorte.Text);
                    //evaluación ano mitad 1 Febrero 1 y Julio 31
                    INI = new DateTime(int.Parse(fechaInicio.Year.ToString()), 2, 1);
                    Fin = new DateTime(int.Parse(fechaInicio.Year.ToString()), 7, 31);
                    //evaluación año 2 desde Agosto 15
                    DateTime INI2 = new DateTime(int.Parse(fechaInicio.Year.ToString()), 8, 15);
                    // Valida que se ingrese una fecha que sea menor a la parcial de 30 días de la evaluación
                    if (fechaFin < FIEval.AddDays(-30))
                    {
                        //valida que la fecha de corte pertenezca al rango de la encuesta
                        if (FechaCorte >= fechaInicio & FechaCorte <= FIEval)
                        {
                            // Re-reads the class from the request, because ClaseEv set on the
                            // first request is not kept across postbacks.
                            int iCodEvaluacion = int.Parse(Page.Request.Params["CodEvaluacion"]);
                            ClaseEv = EvaClase.ObtieneClaseEvaluacion(iCodEvaluacion);
                            if (ClaseEv == 1)
                            {
                                // Only the motive whose visible text is exactly "Semestral" after
                                // trimming gets the fixed-date rule.
                                if (ddlCodEvaluacionMotivo.SelectedItem.Text.Trim() == "Semestral")
                                {
                                    INI = new DateTime(int.Parse(fechaInicio.Year.ToString()), 2, 1);
                                    Fin = new DateTime(int.Parse(fechaInicio.Year.ToString()), 7, 31);
                                    INI2 = new DateTime(int.Parse(fechaInicio.Year.ToString()), 8, 15);
                                    // The start must be 1 Feb of its own year, and the end 31 Jul
                                    // of that same year. For example, 01/02/Y to 31/07/Y passes,
                                    // while a start of 15/02/Y fails with a message naming 1 Feb.
                                    if (fechaInicio == INI)
                                    {
                                        if (fechaFin == Fin)
                                        {
                                            lblMensajes.Text = "";
                                            return true;
                                        }
                                        else
                                        {
                                            this.lblMensajes.Text = "La fecha fin de la primera evaluación semestral no es válida. Fecha valida" + Fin.ToShortDateString();
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        this.lblMensajes.Text = "No es posible asignar evaluación semestral en la fecha inicial. Fecha válida" +
                                                              INI.ToShortDateString();
                                        return false;
                                    }
                                }
                                else
                                {
                                    // Any other motive in class 1 passes once the end-limit and
                                    // cut-off checks above have held.
                                    lblMensajes.Text = "";
                                    return true;
                                }
                            }
                            else
                            {
                                // Any class other than 1 needs only the end-limit and cut-off
                                // checks.
                                lblMensajes.Text = "";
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
                        this.lblMensajes.Text = "La fecha fin debe ser menor a la fecha fin de la evaluación normal menos 30 días";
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
                // Any parse or lookup failure makes the validation fail with the date-format
                // message, so Accept does not convert.
                System.Diagnostics.Debug.WriteLine(ex.ToString());
                lblMensajes.Text = "Revise las fechas ingresadas que correspondan con el formato válido";
                return false;
            }

        }

        #endregion

        #region Implementacion de la clase abstracta.

        /// <summary>
        /// Base-class hook; the flags passed set up this control's navigation and buttons.
        /// </summary>
        public override void Configuracion()
        {
            ConfigurarNavegacion(true, true, null, true, null);
            ConfigurarBotones(false, true, false, true);
        }
        #endregion

        /// <summary>
        /// This control does not support deleting; every call throws NotSupportedException.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            throw new NotSupportedException();
        }
    }
}
