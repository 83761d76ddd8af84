/*
 * Adds and edits one appeal record for an employee's evaluation, keyed by evaluation, employee,
 * sequence and type. On every request, Page_Load builds the shared Motor, reads the mode and state
 * from the query string, and gets the evaluation year. It also wires the lookup pop-ups. On the
 * first load it fills the lists and, in update mode, calls CargarDatos to show the stored row.
 * btnAceptar_Click validates the form, checks that the filing date lies inside the evaluation's
 * period, and then inserts or updates. The TextChanged handlers resolve typed codes into
 * descriptions, and these descriptions are what the save validation later relies on.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.BD;
using EvbeLio.ED.BD;
using EvbeLio.Rpt.Proceso;
using EVROLIN.HG.Web;
using EVROLIN.HG.Comun;

namespace EvbeLio.EL
{
    public partial class EvaluacionEmpleadoRecursoUC : System.Web.UI.UserControl
    {
        #region Variables

        /// <summary>
        /// Both come from the query string on each load. sModo "I" inserts, "U" loads and updates,
        /// and any other value reaches the save step only to show a message. sEstado "H" disables
        /// the accept button.
        /// </summary>
        private string sModo, sEstado;
        /// <summary>
        /// Built again on every load from the session certificate. Every BD and lookup object in
        /// this control shares this instance.
        /// </summary>
        private Motor Motor;
        private BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
        private BuscarDescripcion bsBuscarDescripcion;
        /// <summary>
        /// Year of the evaluation's date, set on every load. Years of 2017 and later show and save
        /// the decision date and motivation, and earlier years skip them.
        /// </summary>
        private int iAnoEvaluacion;

        #endregion

        #region Eventos

        /// <summary>
        /// Runs on every request, including postbacks, so the fields above are ready before any
        /// click or TextChanged handler runs.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
            bsBuscarDescripcion = new BuscarDescripcion(Motor);

            sModo = Page.Request.Params["Modo"];
            sEstado = Page.Request.Params["Estado"];
            // Only the accept button is disabled, so the form still loads and displays data.
            if (sEstado == "H")
                btnAceptar.Enabled = false;

            using (EvaluacionEmpleado2BD bd = new EvaluacionEmpleado2BD(Motor))
            {
                // decimal.Parse throws if CodEvaluacion is missing or not numeric, so this page
                // needs that parameter in both modes.
                DateTime dFechaEvaluacion = Convert.ToDateTime(bd.ObtenerFechaEvaluacion(decimal.Parse(Page.Request.Params["CodEvaluacion"].ToString())));
                iAnoEvaluacion = dFechaEvaluacion.Year;
                // For example, a year of 2016 leaves the panel as the markup sets it, and 2017 or
                // later makes it visible.
                if (!(iAnoEvaluacion < 2017))
                {
                    pnlFechaDecisionMotivacion.Visible = true;
                }
            }

            // The script is registered under the key "Buscar" before the onclick handlers below,
            // which call it on the client.
            Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());

            // Each pop-up gets the client IDs of a code box and its description box, so a pick on
            // the client fills both.
            btnCodEmpleado.Attributes.Add("onclick", EvbeLio.ED.Web.BuscarEDJs.BuscarEmpleado_VIPPIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            btnCodCiudadRadicacion.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarJs.BuscarCiudadIl("", txtCodCiudadRadicacion.ClientID, txtCiudadRadicacion.ClientID));
            btnCodCiudadResultado.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarJs.BuscarCiudadIl("", txtCodCiudadResultado.ClientID, txtCiudadResultado.ClientID));

            // Postbacks keep the lists and texts through view state, so rebinding here would wipe
            // the user's edits.
            if (!Page.IsPostBack)
            {
                ActoAdministrativoLsSel lsActoAdministrativoLs = new ActoAdministrativoLsSel(Motor, false);
                lsActoAdministrativoLs.AgregarItemNinguno = true;
                lsActoAdministrativoLs.CargarDatos();
                ddlCodActoAdministrativo.DataSource = lsActoAdministrativoLs.DataSource;
                ddlCodActoAdministrativo.DataTextField = lsActoAdministrativoLs.DataTextField;
                ddlCodActoAdministrativo.DataValueField = lsActoAdministrativoLs.DataValueField;
                ddlCodActoAdministrativo.DataBind();

                // The decimal round-trip normalises the code, so "007" becomes "7". Non-numeric
                // input throws.
                txtCodEmpleado.Text = decimal.Parse(Page.Request.Params["CodEmpleado"]) + "";
                txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);

                // Must follow the line above because the evaluation query filters on
                // txtCodEmpleado.Text.
                CargaEvaluacionesEmpleado();
                // If the requested value is not in the list, IndexOf gets a null item and returns
                // -1.
                ddlCodEvaluacion.SelectedIndex = ddlCodEvaluacion.Items.IndexOf(ddlCodEvaluacion.Items.FindByValue(Page.Request.Params["CodEvaluacion"]));

                txtSecuencia.Text = decimal.Parse(Page.Request.Params["Secuencia"]) + "";

                chkContinuarInsertando.Visible = true;
                // In update mode the stored row overwrites these defaults. The continue-inserting
                // option makes sense only for inserts, so it is hidden.
                if (sModo == "U")
                {
                    CargarDatos(
                        decimal.Parse(Page.Request.Params["CodEvaluacion"]),
                        decimal.Parse(Page.Request.Params["CodEmpleado"]),
                        decimal.Parse(Page.Request.Params["Secuencia"]),
                        Page.Request.Params["Tipo"].ToString());
                    chkContinuarInsertando.Visible = false;
                }
            }
        }

        #endregion

        #region Metodos

        /// <summary>
        /// Reads the appeal by its four key values and copies it into the controls. It locks the
        /// employee, evaluation and type, so an update cannot change the key. Any row count other
        /// than one leaves the form as Page_Load filled it and shows the count. An exception only
        /// sets its message.
        /// </summary>
        private void CargarDatos(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia, String sTipo)
        {
            try
            {
                using (EvalEmpleadoRecursoBD bd = new EvalEmpleadoRecursoBD(Motor))
                {
                    bd.Seleccionar(dCodEvaluacion, dCodEmpleado, dSecuencia, sTipo);
                    EvalEmpleadoRecursoDs.EvalEmpleadoRecurso_TEDDataTable dtbEvalEmpleadoRecurso = (EvalEmpleadoRecursoDs.EvalEmpleadoRecurso_TEDDataTable)bd.DataSource;
                    // For example, no match shows "Registros leidos=0" and nothing is locked.
                    if (dtbEvalEmpleadoRecurso.Rows.Count == 1)
                    {
                        EvalEmpleadoRecursoDs.EvalEmpleadoRecurso_TEDRow dr = (EvalEmpleadoRecursoDs.EvalEmpleadoRecurso_TEDRow)dtbEvalEmpleadoRecurso.Rows[0];
                        txtCodEmpleado.Text = dCodEmpleado + "";
                        txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
                        txtCodEmpleado.Enabled = false;

                        // Rebinding clears the selection, so the evaluation is selected again only
                        // after this call.
                        CargaEvaluacionesEmpleado();
                        txtSecuencia.Text = dSecuencia + "";
                        ddlCodEvaluacion.SelectedIndex = ddlCodEvaluacion.Items.IndexOf(ddlCodEvaluacion.Items.FindByValue(dCodEvaluacion.ToString()));
                        ddlCodEvaluacion.Enabled = false;

                        ddlTipo.SelectedIndex = ddlTipo.Items.IndexOf(ddlTipo.Items.FindByValue(sTipo.ToString()));
                        ddlTipo.Enabled = false;

                        txtNumeroRadicacion.Text = dr.NumeroRadicacion.ToString();

                        txtCodCiudadRadicacion.Text = dr.CodCiudadRadicacion.ToString();
                        // The shared lookup is pointed at the city table before each Valor call,
                        // as the TextChanged handlers also do.
                        bsBuscarDescripcion.Configurar("Ciudad_TH", "CodCiudad", "Ciudad", "");
                        txtCiudadRadicacion.Text = bsBuscarDescripcion.Valor(txtCodCiudadRadicacion.Text);

                        txtFechaRadicacion.Text = dr.FechaRadicacion.ToShortDateString();

                        ddlResultado.SelectedIndex = ddlResultado.Items.IndexOf(ddlResultado.Items.FindByValue(dr.Resultado.ToString()));

                        // Typed DataSet accessors throw on a DBNull column, so each nullable
                        // column is tested before it is read.
                        if (!dr.IsCodCiudadResultadoNull())
                        {
                            txtCodCiudadResultado.Text = dr.CodCiudadResultado.ToString();
                            bsBuscarDescripcion.Configurar("Ciudad_TH", "CodCiudad", "Ciudad", "");
                            txtCiudadResultado.Text = bsBuscarDescripcion.Valor(txtCodCiudadResultado.Text);
                        }

                        if (!dr.IsCodActoAdministrativoNull())
                            ddlCodActoAdministrativo.SelectedIndex = ddlCodActoAdministrativo.Items.IndexOf(ddlCodActoAdministrativo.Items.FindByValue(dr.CodActoAdministrativo.ToString()));
                        if (!dr.IsFechaActoAdministrativoNull())
                            txtFechaActoAdministrativo.Text = dr.FechaActoAdministrativo.ToShortDateString();
                        if (!dr.IsNumeroActoAdministrativoNull())
                            txtNumeroActoAdministrativo.Text = dr.NumeroActoAdministrativo.ToString();

                        txtDecision.Text = dr.Decision.ToString();

                        // Same year rule as the panel, so hidden fields are not filled for earlier
                        // evaluations.
                        if (!(iAnoEvaluacion < 2017))
                        {
                            if (!dr.IsFECHADECISIONNull())
                                txtFechaDecision.Text = dr.FECHADECISION.ToShortDateString();
                            if (!dr.IsMOTIVACIONNull())
                                txtMotivacion.Text = dr.MOTIVACION;
                        }
                    }
                    else
                    {
                        lblMensajes.Text = "No se puede editar. Registros leidos=" + dtbEvalEmpleadoRecurso.Rows.Count.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }

        #endregion

        #region Eventos Controles

        /// <summary>
        /// Builds a single error message, saves only if it stays empty, and then either redirects
        /// or, when continuing to insert, clears the form.
        /// </summary>
        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            #region Validación

            string sMensaje = "";
            // validación para FECHADECISION y MOTIVACION
            object oFECHADECISION = DBNull.Value, oMOTIVACION = DBNull.Value;

            // In this else-if chain only the first failing rule sets the message. The numeric
            // check on the filing number comes last, so an empty number gives the "Debe ingresar"
            // message first.
            if (ddlCodEvaluacion.Items.Count == 0)
                sMensaje = "Debe escoger una Evaluacion";
            else if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text))
                sMensaje = "El Codigo del Empleado no es válido";
            else if (txtCodEmpleado.Text != "" && txtEmpleado.Text == "")
                sMensaje = "El Empleado no esta registrado";
            else if (ddlTipo.Items.Count == 0)
                sMensaje = "Debe escoger un Tipo";
            else if (txtNumeroRadicacion.Text == "")
                sMensaje = "Debe ingresar el Numero de Radicacion.";
            else if (txtCodCiudadRadicacion.Text == "" || !Validar.EsNumero(txtCodCiudadRadicacion.Text))
                sMensaje = "El Codigo de la Ciudad de Radicacion no es válido";
            else if (txtCodCiudadRadicacion.Text != "" && txtCiudadRadicacion.Text == "")
                sMensaje = "La Ciudad de Radicacion no esta registrada";
            else if (txtFechaRadicacion.Text == "" || !Validar.EsFecha(txtFechaRadicacion.Text))
                sMensaje = "La Fecha de Radicacion no es válida";
            else if (txtCodCiudadResultado.Text != "" && txtCiudadResultado.Text == "")
                sMensaje = "La Ciudad de Resultado no esta registrada";
            else if (txtFechaActoAdministrativo.Text != "" && !Validar.EsFecha(txtFechaActoAdministrativo.Text))
                sMensaje = "La Fecha de Acto no es válida";
            else if (txtDecision.Text == "")
                sMensaje = "Debe ingresar la Decision";
            else if (!string.IsNullOrWhiteSpace(txtNumeroRadicacion.Text) && !Validar.EsNumero(txtNumeroRadicacion.Text))
                sMensaje = "El Número Radicación no es válido";

            // valido la fecha de decisión
            if (!(iAnoEvaluacion < 2017))
            {
                // This check runs after the chain and can replace its message. An invalid employee
                // plus a bad decision date shows only the date error.
                if (txtFechaDecision.Text != "")
                {
                    if (!Validar.EsFecha(txtFechaDecision.Text))
                    {
                        sMensaje = "La Fecha de decision no es válida";
                    }
                    else
                    {
                        // oFECHADECISION stays DBNull when the box is empty or the year is before
                        // 2017, and it is then saved as NULL.
                        oFECHADECISION = Fecha.ParseFecha(txtFechaDecision.Text);
                    }
                }
            }
            #endregion

            #region Validar fechas de la evaluación con fecha radicación del recurso

            // This check runs even when an earlier rule failed, and it overwrites sMensaje when
            // the date is out of range. An exception here only writes lblMensajes and leaves
            // sMensaje unchanged.
            try
            {
                using (EvaluacionEmpleado2BD bsEval = new EvaluacionEmpleado2BD(Motor))
                {
                    // The period is read using the query-string keys, not the evaluation chosen in
                    // the drop-down.
                    bsEval.Seleccionar(Convert.ToDecimal(Page.Request.Params["CodEvaluacion"]), Convert.ToDecimal(Page.Request.Params["CodEmpleado"]), Convert.ToDecimal(Page.Request.Params["Secuencia"]));
                    EvaluacionEmpleado2Ds.EvaluacionEmpleado2_TEDDataTable dtBsEval = (EvaluacionEmpleado2Ds.EvaluacionEmpleado2_TEDDataTable)bsEval.DataSource;
                    // If no single evaluation row is found, the range check is skipped.
                    if (dtBsEval.Rows.Count == 1)
                    {
                        EvaluacionEmpleado2Ds.EvaluacionEmpleado2_TEDRow dr = (EvaluacionEmpleado2Ds.EvaluacionEmpleado2_TEDRow)dtBsEval.Rows[0];
                        string FechaIni = dr.FechaIni.ToShortDateString();
                        string FechaFin = dr.FechaFin.ToShortDateString();
                        string FechaRadicacion = txtFechaRadicacion.Text;
                        // Both ends are inclusive, so a filing date equal to FechaFin passes. The
                        // periods go through ToShortDateString, so their time of day is dropped
                        // before the comparison.
                        if (!(Fecha.ParseFecha(FechaRadicacion) >= Fecha.ParseFecha(FechaIni) && Fecha.ParseFecha(FechaRadicacion) <= Fecha.ParseFecha(FechaFin)))
                            sMensaje = "La fecha radicación debe estar dentro de las fechas inicial y final de la evaluación.";
                    }
                }
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }

            #endregion

            // Nothing is written unless every check above left sMensaje empty.
            if (sMensaje == "")
            {
                try
                {
                    using (EvalEmpleadoRecursoBD bd = new EvalEmpleadoRecursoBD(Motor))
                    {
                        // Optional values start as DBNull, so any box left blank is stored as
                        // NULL.
                        object oCodCiudadResultado = DBNull.Value;
                        object oCodActoAdministrativo = DBNull.Value;
                        object oFechaActoAdministrativo = DBNull.Value;
                        object oNumeroActoAdministrativo = DBNull.Value;

                        // The result city is sent only when its code resolved to a description,
                        // which the TextChanged handler or CargarDatos fills.
                        if (txtCodCiudadResultado.Text != "" && txtCiudadResultado.Text != "")
                            oCodCiudadResultado = decimal.Parse(txtCodCiudadResultado.Text);

                        // An empty value in the list is stored as NULL. Any other value must parse
                        // as a decimal.
                        if (ddlCodActoAdministrativo.SelectedItem.Value != "")
                            oCodActoAdministrativo = decimal.Parse(ddlCodActoAdministrativo.SelectedItem.Value);

                        // EsFecha is tested again here, although the validation above already
                        // rejected a non-empty invalid date.
                        if (txtFechaActoAdministrativo.Text != "" && Validar.EsFecha(txtFechaActoAdministrativo.Text))
                            oFechaActoAdministrativo = Fecha.ParseFecha(txtFechaActoAdministrativo.Text);

                        // The act number is passed as text, not parsed.
                        if (txtNumeroActoAdministrativo.Text != "")
                            oNumeroActoAdministrativo = txtNumeroActoAdministrativo.Text;

                        // Two overloads are used: the longer one adds the decision date and the
                        // motivation, for 2017 and later. The motivation text goes as typed, even
                        // if empty, not as DBNull.
                        if (sModo == "I")
                        {
                            if (!(iAnoEvaluacion < 2017))
                                bd.Insertar
                            (
                                decimal.Parse(ddlCodEvaluacion.SelectedItem.Value),
                                decimal.Parse(txtCodEmpleado.Text),
                                decimal.Parse(txtSecuencia.Text),

                                ddlTipo.SelectedItem.Value.ToString(),
                                decimal.Parse(txtCodCiudadRadicacion.Text),
                                Fecha.ParseFecha(txtFechaRadicacion.Text),
                                txtNumeroRadicacion.Text,
                                ddlResultado.SelectedItem.Value.ToString(),
                                oCodCiudadResultado,
                                oCodActoAdministrativo,
                                oFechaActoAdministrativo,
                                oNumeroActoAdministrativo,
                                txtDecision.Text,
                                oFECHADECISION,
                                txtMotivacion.Text
                            );
                            else
                                bd.Insertar
                            (
                                decimal.Parse(ddlCodEvaluacion.SelectedItem.Value),
                                decimal.Parse(txtCodEmpleado.Text),
                                decimal.Parse(txtSecuencia.Text),

                                ddlTipo.SelectedItem.Value.ToString(),
                                decimal.Parse(txtCodCiudadRadicacion.Text),
                                Fecha.ParseFecha(txtFechaRadicacion.Text),
                                txtNumeroRadicacion.Text,
                                ddlResultado.SelectedItem.Value.ToString(),
                                oCodCiudadResultado,
                                oCodActoAdministrativo,
                                oFechaActoAdministrativo,
                                oNumeroActoAdministrativo,
                                txtDecision.Text
                            );

                            // When continuing, only the non-key fields are cleared. Employee,
                            // evaluation, type and sequence stay. The box is unchecked, so the
                            // next save navigates away unless it is checked again.
                            if (chkContinuarInsertando.Checked)
                            {
                                txtNumeroRadicacion.Text = "";
                                txtCodCiudadRadicacion.Text = "";
                                txtCiudadRadicacion.Text = "";
                                txtFechaRadicacion.Text = "";
                                txtCodCiudadResultado.Text = "";
                                txtCiudadResultado.Text = "";
                                txtFechaActoAdministrativo.Text = "";
                                txtNumeroActoAdministrativo.Text = "";
                                txtDecision.Text = "";
                                chkContinuarInsertando.Checked = false;
                                txtFechaDecision.Text = "";
                                txtMotivacion.Text = "";
                                lblMensajes.Text = "Datos guardados";
                            }
                            else if (!chkContinuarInsertando.Checked)
                            {
                                // Stores the return target, the evaluation-per-employee control in
                                // update mode for the same keys, before NavegarControl.Ejecutar
                                // builds the redirect address.
                                Session["Navegar"] = new Navegar(enumModoNavegar.Navegar, "Default.aspx?IdControl=EvaluacionPorEmpleadoUC&Modo=U&CodEvaluacion="+ddlCodEvaluacion.SelectedItem.Value.ToString()+"&CodEmpleado="+txtCodEmpleado.Text.ToString()+"&Secuencia="+txtSecuencia.Text.ToString());
                                Page.Response.Redirect(NavegarControl.Ejecutar(this, "Recursos interpuestos", sModo));
                            }
                        }
                        else if (sModo == "U")
                        {
                            // Same split by year as for insert, with the same argument order.
                            if (!(iAnoEvaluacion < 2017))
                                bd.Actualizar
                            (
                                decimal.Parse(ddlCodEvaluacion.SelectedItem.Value),
                                decimal.Parse(txtCodEmpleado.Text),
                                decimal.Parse(txtSecuencia.Text),

                                ddlTipo.SelectedItem.Value.ToString(),
                                decimal.Parse(txtCodCiudadRadicacion.Text),
                                Fecha.ParseFecha(txtFechaRadicacion.Text),
                                txtNumeroRadicacion.Text,
                                ddlResultado.SelectedItem.Value.ToString(),
                                oCodCiudadResultado,
                                oCodActoAdministrativo,
                                oFechaActoAdministrativo,
                                oNumeroActoAdministrativo,
                                txtDecision.Text,
                                oFECHADECISION,
                                txtMotivacion.Text
                            );
                            else
                                bd.Actualizar
                            (
                                decimal.Parse(ddlCodEvaluacion.SelectedItem.Value),
                                decimal.Parse(txtCodEmpleado.Text),
                                decimal.Parse(txtSecuencia.Text),

                                ddlTipo.SelectedItem.Value.ToString(),
                                decimal.Parse(txtCodCiudadRadicacion.Text),
                                Fecha.ParseFecha(txtFechaRadicacion.Text),
                                txtNumeroRadicacion.Text,
                                ddlResultado.SelectedItem.Value.ToString(),
                                oCodCiudadResultado,
                                oCodActoAdministrativo,
                                oFechaActoAdministrativo,
                                oNumeroActoAdministrativo,
                                txtDecision.Text
                            );

                            // After an update the page always returns to the evaluation screen,
                            // with no option to stay on the form.
                            Session["Navegar"] = new Navegar(enumModoNavegar.Navegar, "Default.aspx?IdControl=EvaluacionPorEmpleadoUC&Modo=U&CodEvaluacion="+ddlCodEvaluacion.SelectedItem.Value.ToString()+"&CodEmpleado="+txtCodEmpleado.Text.ToString()+"&Secuencia="+txtSecuencia.Text.ToString());
                            Response.Redirect(NavegarControl.Ejecutar(this, "Recursos interpuestos", sModo));
                        }
                        else
                            lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                    }
                }
                catch (Exception ex)
                {
                    lblMensajes.Text = ex.Message;
                }
            }
            else
            {
                // A validation failure shows its message and keeps every entered value.
                lblMensajes.Text = sMensaje;
            }
        }

        /// <summary>
        /// Rebinds the evaluation list to the rows whose CodEmpleado equals the text in
        /// txtCodEmpleado. The condition is built by concatenating that text, and every caller has
        /// already parsed or checked the text as a number. The old selection is lost.
        /// </summary>
        private void CargaEvaluacionesEmpleado()
        {
            EvaluacionLsSel lsEvaluacion = new EvaluacionLsSel(Motor, false);

            lsEvaluacion.Condicion = "CodEmpleado=" + txtCodEmpleado.Text;
            lsEvaluacion.CargarDatos();

            ddlCodEvaluacion.DataSource = lsEvaluacion.DataSource;
            ddlCodEvaluacion.DataTextField = lsEvaluacion.DataTextField;
            ddlCodEvaluacion.DataValueField = lsEvaluacion.DataValueField;
            ddlCodEvaluacion.DataBind();
        }

        /// <summary>
        /// Runs on postback when the code changes. It clears the description first, so a failed
        /// lookup leaves it empty and the save rule "no esta registrado" then applies. For example,
        /// "abc" gives the invalid-code message, an unknown "123" gives "no existe", and a known
        /// code fills the name and reloads the evaluations.
        /// </summary>
        protected void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            string sEmpleado = "";
            if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                sEmpleado = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);

            lblMensajes.Text = "";
            txtEmpleado.Text = "";

            string sMensaje = "";

            if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text))
                sMensaje = "El Codigo del Empleado no es válido";

            // After the check above, a non-empty code is always numeric here.
            if (sMensaje == "" && txtCodEmpleado.Text != "")
            {
                if (sEmpleado == "")
                    sMensaje = "El Empleado no existe";
                else
                {
                    txtEmpleado.Text = sEmpleado;
                    CargaEvaluacionesEmpleado();
                }
            }

            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Same pattern for the filing city. The lookup is set to the city table on each call
        /// because the Motor-backed lookup object is shared.
        /// </summary>
        protected void txtCodCiudadRadicacion_TextChanged(object sender, EventArgs e)
        {
            string sMensaje = "";
            string sCiudadRadicacion = "";

            if (txtCodCiudadRadicacion.Text != "" && Validar.EsNumero(txtCodCiudadRadicacion.Text))
            {
                bsBuscarDescripcion.Configurar("Ciudad_TH", "CodCiudad", "Ciudad", "");
                sCiudadRadicacion = bsBuscarDescripcion.Valor(txtCodCiudadRadicacion.Text);
            }

            lblMensajes.Text = "";
            txtCiudadRadicacion.Text = "";

            // An empty code is reported as invalid, matching the required-city rule in
            // btnAceptar_Click.
            if (txtCodCiudadRadicacion.Text == "" || !Validar.EsNumero(txtCodCiudadRadicacion.Text))
                sMensaje = "El Codigo de la Ciudad no es válido";

            if (sMensaje == "" && txtCodCiudadRadicacion.Text != "")
            {
                if (sCiudadRadicacion == "")
                    sMensaje = "La Ciudad no existe";
                else
                    txtCiudadRadicacion.Text = sCiudadRadicacion;
            }

            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Same pattern for the result city. Clearing the code here shows the invalid-code message,
        /// although the save step accepts an empty result city.
        /// </summary>
        protected void txtCodCiudadResultado_TextChanged(object sender, EventArgs e)
        {
            string sMensaje = "";
            string sCiudadResultado = "";

            if (txtCodCiudadResultado.Text != "" && Validar.EsNumero(txtCodCiudadResultado.Text))
            {
                bsBuscarDescripcion.Configurar("Ciudad_TH", "CodCiudad", "Ciudad", "");
                sCiudadResultado = bsBuscarDescripcion.Valor(txtCodCiudadResultado.Text);
            }

            lblMensajes.Text = "";
            txtCiudadResultado.Text = "";

            // The description was already cleared above, so an invalid or empty code leaves
            // txtCiudadResultado blank and the code is not sent on save.
            if (txtCodCiudadResultado.Text == "" || !Validar.EsNumero(txtCodCiudadResultado.Text))
                sMensaje = "El Codigo de la Ciudad no es válido";

            if (sMensaje == "" && txtCodCiudadResultado.Text != "")
            {
                if (sCiudadResultado == "")
                    sMensaje = "La Ciudad no existe";
                else
                    txtCiudadResultado.Text = sCiudadResultado;
            }

            lblMensajes.Text = sMensaje;
        }

        #endregion
    }
}
