/*
 * Adds, edits and deletes the evidence records tied to one employee commitment within an
 * evaluation, with the keys for that commitment passed in the query string. Each request rebuilds
 * the database engine and the code-to-description lookup helpers in Page_Load, so the later event
 * handlers in the same postback can use them. On first load the keys are parsed, the descriptions
 * are filled in and, in "U" mode, the chosen evidence and the grid of sibling evidences are
 * loaded. btnAceptar_Click runs ValidaDatos and then inserts or updates. The grid's edit command
 * reopens this same control in "U" mode, and its delete command removes a row and rebinds.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

// Referenciando
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EVROLIN.HG.Comun;
using EvbeLio.ED.BD;
using EvbeLio.ED.Web;

namespace EvbeLio.EL
{
    public partial class EvaluacionEmpleadoEvidenciaUC : System.Web.UI.UserControl
    {
        /// <summary>
        /// Keys of the commitment and evidence. A fresh control instance is created for each
        /// request, so these hold values only in the request that assigns them, which is why the
        /// handlers parse the query string again.
        /// </summary>
        decimal dCodEvaluacion, dCodEmpleado, dSecuencia, dCodigoCompromiso,dCodigoEvidencia;

        /// <summary>
        /// Mode read from the query string: "I" inserts and "U" updates an existing evidence.
        /// </summary>
        String sModo;

        string mensaje;

        /// <summary>
        /// Built from the certificate stored in session and passed to every lookup helper and
        /// data-access object in this control.
        /// </summary>
        Motor Motor;
        /// <summary>
        /// Each helper's Valor takes a code as text and returns its description. The handlers treat
        /// an empty result as "code not found".
        /// </summary>
        BuscarDescripcion bsBuscarDescripcion;
        BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
        BuscarDescripcionEvaluacion bsBuscarDescripcionEvaluacion;
        BuscarDescripcionEvaluacionEviAporta bsDescripcionEvaluacionEviAporta;
        BuscarDescripcionEvaluacionEviTipo bsDescripcionEvaluacionEviTipo;

        /// <summary>
        /// Year of the evaluation date. It is set only inside the first-load branch of Page_Load,
        /// and ValidaDatos checks it against 2017.
        /// </summary>
        int iAnoFecha;

        /// <summary>
        /// Runs on every request. The engine and helpers are created before the postback check
        /// because the TextChanged and click handlers depend on them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
            bsBuscarDescripcion = new BuscarDescripcion(Motor);
            bsDescripcionEvaluacionEviAporta = new BuscarDescripcionEvaluacionEviAporta(Motor);
            bsDescripcionEvaluacionEviTipo = new BuscarDescripcionEvaluacionEviTipo(Motor);
            bsBuscarDescripcionEvaluacion = new BuscarDescripcionEvaluacion(Motor);

            // Client scripts for the lookup buttons. Each onclick opens a search that writes the
            // chosen code and description into the pair of text boxes whose ClientIDs are passed.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            this.btnCodEmpleado.Attributes.Add("onclick", BuscarEDJs.BuscarEmpleado_VIPPIl("", this.txtCodEmpleado.ClientID, this.txtEmpleado.ClientID));
            this.btnCodEvaluacion.Attributes.Add("onclick", BuscarEDJs.BuscarEvaluacionIl("", this.txtCodEvaluacion.ClientID, this.txtEvaluacion.ClientID));
            this.btnAporta.Attributes.Add("onclick", BuscarEDJs.BuscarEvaluacionEvidenciaAporta("", this.txtCodAporta.ClientID, this.txtAporta.ClientID));
            this.btnCodTipo.Attributes.Add("onclick", BuscarEDJs.BuscarEvaluacionEvidenciaTipo("", this.txtCodTipo.ClientID, this.txtTipo.ClientID));

            // Registers the confirmation scripts that the grid's delete link and the messages rely
            // on.
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            Page.RegisterStartupScript("ConfimarMensaje", Scripts.ConfirmarMensaje());

            // Query-string parsing and the initial fill happen only on the first load. Postbacks
            // keep the text box values through view state.
            if (!Page.IsPostBack)
            {
                try
                {
                    // A missing key makes ToString throw, and a non-numeric one makes
                    // decimal.Parse throw. Both fall to the catch below, which shows the parameter
                    // error.
                    dCodEvaluacion = decimal.Parse(Page.Request.QueryString["sCodEvaluacion"].ToString());
                    dCodEmpleado = decimal.Parse(Page.Request.QueryString["sCodEmpleado"].ToString());
                    dSecuencia = decimal.Parse(Page.Request.QueryString["sSecuencia"].ToString());
                    dCodigoCompromiso = decimal.Parse(Page.Request.QueryString["sCodigoCompromiso"].ToString());
                    sModo = Page.Request.QueryString["sModo"].ToString();

                    txtCodEvaluacion.Text = dCodEvaluacion.ToString();
                    txtCodEmpleado.Text = dCodEmpleado.ToString();

                    // The codes just written into the text boxes are turned into descriptions so
                    // the read-only fields are filled on arrival.
                    txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
                    txtEvaluacion.Text = bsBuscarDescripcionEvaluacion.Valor(txtCodEvaluacion.Text);

                    // "Continue inserting" is shown by default and hidden again below in update
                    // mode, where it has no use.
                    chkContinuarInsertando.Visible = true;

                    //Hace visible el panel de Lugar de Evidencia y Observaciones sólo si la evaluación sucedió en o 2017 o después del mismo
                    using (EvaluacionEmpleado2BD evaluacionEmpleado2BD = new EvaluacionEmpleado2BD(Motor))
                    {
                        // The evaluation's date decides whether the extra panel is shown. An
                        // evaluation dated in 2016 leaves pnlLugarEvidenciaObservaciones hidden,
                        // and one dated in 2017 shows it.
                        var fecha = Convert.ToDateTime(evaluacionEmpleado2BD.ObtenerFechaEvaluacion(dCodEvaluacion));
                        iAnoFecha = fecha.Year;

                        if (iAnoFecha >= 2017)
                        {
                            pnlLugarEvidenciaObservaciones.Visible = true;
                        }
                    }//Fin using

                    // In update mode the evidence code is also required. The form and the grid are
                    // filled from the database, and the grid is bound only on this path.
                    if (Page.Request.QueryString["sModo"].ToString() == "U")
                    {
                        dCodigoEvidencia = decimal.Parse(Page.Request.QueryString["sCodigoEvidencia"].ToString());
                        CargarDatos(dCodEvaluacion, dCodEmpleado, dSecuencia, dCodigoCompromiso, dCodigoEvidencia);
                        CargarDataGrid(dCodEvaluacion, dCodEmpleado, dSecuencia, dCodigoCompromiso);
                        chkContinuarInsertando.Visible = false;
                    }
                }
                catch (Exception ex)
                {
                    // Any parsing or lookup failure is logged, and the user sees a generic
                    // parameter message.
                    System.Diagnostics.Debug.WriteLine(ex.ToString());
                    UtilHG.EventoCatch(ex);
                    lblMensajes.Text = "Error con los parametros de Entrada";
                }
            }
        }


        /// <summary>
        /// Clears the message and the description, then checks the code. Empty or non-numeric text
        /// gives "not valid". A numeric code with no description gives "does not exist". Otherwise
        /// the description is shown. For example, "abc" is reported as invalid and an unknown "999"
        /// as nonexistent.
        /// </summary>
        protected void txtCodEvaluacion_TextChanged(object sender, EventArgs e)
        {
            String sTextoEvaluacion = "", sMensaje = "";

            lblMensajes.Text = ""; txtEvaluacion.Text = "";
            if (txtCodEvaluacion.Text != "" && Validar.EsNumero(txtCodEvaluacion.Text))
            {
                sTextoEvaluacion = bsBuscarDescripcionEvaluacion.Valor(txtCodEvaluacion.Text);
            }
            else 
            {
                sMensaje = "El Codigo de la Evaluación no es válido";
            }
            if (sMensaje == "" && txtCodEvaluacion.Text != "")
            {
                if (sTextoEvaluacion == "") sMensaje = "La Evaluación no existe";
                else txtEvaluacion.Text = sTextoEvaluacion;
            }
            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Same outcome as the evaluation handler, except that the lookup runs before the fields
        /// are cleared and validity is tested a second time to choose the message.
        /// </summary>
        protected void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            String sTextoEmpleado = "" ,sMensaje = "";
            if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                sTextoEmpleado = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);

            lblMensajes.Text = ""; txtEmpleado.Text = "";
            if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text)) sMensaje = "El Codigo del Empleado no es válido";
            if (sMensaje == "" && txtCodEmpleado.Text != "")
            {
                if (sTextoEmpleado == "") sMensaje = "El Empleado no existe";
                else txtEmpleado.Text = sTextoEmpleado;
            }
            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Returns to the commitment control in "U" mode. The target expects differently named
        /// parameters (CodEvaluacion, CodEmpleado, Secuencia, dCodCompromiso) than the s-prefixed
        /// ones this control reads.
        /// </summary>
        protected void btnVolver_Click(object sender, EventArgs e)
        {
            decimal dCodEvaluacion = decimal.Parse(Page.Request.QueryString["sCodEvaluacion"].ToString());
            decimal dCodEmpleado = decimal.Parse(Page.Request.QueryString["sCodEmpleado"].ToString());
            decimal dSecuencia = decimal.Parse(Page.Request.QueryString["sSecuencia"].ToString());
            decimal dCodigoCompromiso = decimal.Parse(Page.Request.QueryString["sCodigoCompromiso"].ToString());
            Response.Redirect("Default.aspx?IdControl=EvaluacionEmpleadoCompromisoAdministrativoUC"
                 + "&Modo=U"
                 + "&CodEvaluacion=" + dCodEvaluacion
                 + "&CodEmpleado=" + dCodEmpleado
                 + "&Secuencia=" + dSecuencia
                 + "&dCodCompromiso=" + dCodigoCompromiso);
        }

        /// <summary>
        /// Reports an invalid date only when text is present. A valid date leaves lblMensajes as it
        /// was.
        /// </summary>
        protected void txtFechaInclusion_TextChanged(object sender, EventArgs e)
        {
            if (txtFechaInclusion.Text != "")
            {
                bool Fecha = ValidaFechaInclusion();
                if (!Fecha)
                {
                    lblMensajes.Text = "Fecha de Inclusion Invalida";
                }
            }
        }

        /// <summary>
        /// Looks up the "Aporta" code the same way. A description is needed here because
        /// ValidaDatos rejects an empty txtAporta.
        /// </summary>
        protected void txtCodAporta_TextChanged(object sender, EventArgs e)
        {
            String sTextoEmpleado = "", sMensaje = "";
            lblMensajes.Text = ""; txtAporta.Text = "";
            if (txtCodAporta.Text != "" && Validar.EsNumero(txtCodAporta.Text))
            {
                sTextoEmpleado = bsDescripcionEvaluacionEviAporta.Valor(txtCodAporta.Text);
            }
            else
            {
                sMensaje = "El Codigo del Empleado no es válido";
                txtAporta.Text = "";
            }
            if (sMensaje == "" && txtCodAporta.Text != "")
            {
                if (sTextoEmpleado == "") sMensaje = "El Empleado no existe";
                else txtAporta.Text = sTextoEmpleado;
            }
            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Tipo is optional. Empty or non-numeric text only clears the description and sets no
        /// message, and a numeric code with no description reports "El Tipo no existe".
        /// </summary>
        protected void txtCodTipo_TextChanged(object sender, EventArgs e)
        {
            String sTextoTipo = "", sMensaje = "";
            lblMensajes.Text = ""; txtTipo.Text = "";

            if (txtCodTipo.Text != "" && Validar.EsNumero(txtCodTipo.Text))
            {
                sTextoTipo = bsDescripcionEvaluacionEviTipo.Valor(txtCodTipo.Text);
            }
            else
            {
                txtTipo.Text = "";
            }

            if (sMensaje == "" && txtCodTipo.Text != "")
            {
                if (sTextoTipo == "") sMensaje = "El Tipo no existe";
                else txtTipo.Text = sTextoTipo;
            }

            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Saves only after ValidaDatos succeeds, which ensures the dates and the Aporta code
        /// parse. Nothing is written when validation fails.
        /// </summary>
        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            if (ValidaDatos())
            {
                decimal dCodEvidencia;
                int iInsertado;
                // An empty Tipo is sent as DBNull so the column is stored as null rather than
                // failing to parse.
                object pdCodTipo = DBNull.Value;
                try
                {
                    if (txtCodTipo.Text != "") pdCodTipo = decimal.Parse(txtCodTipo.Text);
                    if (Page.Request.QueryString["sModo"].ToString() == "I")
                    {

                        // The keys are re-read because the fields set in Page_Load do not survive
                        // into this postback.
                        dCodEvaluacion = decimal.Parse(Page.Request.QueryString["sCodEvaluacion"].ToString());
                        dCodEmpleado = decimal.Parse(Page.Request.QueryString["sCodEmpleado"].ToString());
                        dSecuencia = decimal.Parse(Page.Request.QueryString["sSecuencia"].ToString());
                        dCodigoCompromiso = decimal.Parse(Page.Request.QueryString["sCodigoCompromiso"].ToString());

                        using (EvalEmpleadoEvidencia bd = new EvalEmpleadoEvidencia(Motor))
                        {
                            // The next evidence code for this commitment is fetched from the data
                            // layer before the insert. The returned value goes through ToString
                            // and decimal.Parse, so it must be numeric text.
                            dCodEvidencia = decimal.Parse(bd.Get_CodigoEvidencia(dCodEvaluacion, dCodEmpleado, dSecuencia, dCodigoCompromiso).ToString());
                        }

                        using (EvalEmpleadoEvidencia bd = new EvalEmpleadoEvidencia(Motor))
                        {
                            // Evaluation and employee come from the text boxes, while sequence and
                            // commitment come from the query string.
                            iInsertado = bd.Insertar(decimal.Parse(txtCodEvaluacion.Text),
                                decimal.Parse(txtCodEmpleado.Text),
                                decimal.Parse(Page.Request.QueryString["sSecuencia"].ToString()),
                                decimal.Parse(Page.Request.QueryString["sCodigoCompromiso"].ToString()),
                                dCodEvidencia,
                                txtLugarEvidencia.Text,
                                txtEvidencia.Text,
                                txtObservaciones.Text,
                                DateTime.Parse(txtFechaInclusion.Text),
                                decimal.Parse(txtCodAporta.Text),
                                pdCodTipo);
                        }

                        // A result of 1 is taken as one row written.
                        if (iInsertado == 1)
                        {
                            Mensaje("Se ha insertado Correctamente la evidencia");
                            // With "continue inserting" checked, the entry fields are cleared and
                            // the box unchecked so the next evidence can be typed without leaving
                            // the page.
                            if (chkContinuarInsertando.Checked)
                            {
                                txtLugarEvidencia.Text = "";
                                txtEvidencia.Text = "";
                                txtObservaciones.Text = "";
                                txtFechaInclusion.Text = "";
                                txtCodAporta.Text = "";
                                txtAporta.Text = "";
                                txtCodTipo.Text = "";
                                txtTipo.Text = "";

                                chkContinuarInsertando.Checked = false;
                            }
                            else if (!(chkContinuarInsertando.Checked))
                            {
                                // Stores the commitment control's URL as the navigation target,
                                // then redirects to whatever NavegarControl.Ejecutar returns for
                                // this control and mode.
                                Session["Navegar"] = new Navegar(enumModoNavegar.Pagina, "Default.aspx?" +
                                  "IdControl=EvaluacionEmpleadoCompromisoAdministrativoUC&Modo=U" +
                                 "&CodEvaluacion=" + dCodEvaluacion.ToString() + "&CodEmpleado=" + dCodEmpleado.ToString() + "&Secuencia=" + dSecuencia.ToString() + "&dCodCompromiso=" + dCodigoCompromiso.ToString());

                                Response.Redirect(NavegarControl.Ejecutar(this, "Evidencia", Page.Request.QueryString["sModo"].ToString()));
                            }

                        }
                        else
                        {
                            Mensaje("No ha insertado Correctamente la evidencia");
                        }
                    }
                    else if (Page.Request.QueryString["sModo"].ToString() == "U")
                    {
                        dCodEvaluacion = decimal.Parse(Page.Request.QueryString["sCodEvaluacion"].ToString());
                        dCodEmpleado = decimal.Parse(Page.Request.QueryString["sCodEmpleado"].ToString());
                        dSecuencia = decimal.Parse(Page.Request.QueryString["sSecuencia"].ToString());
                        dCodigoCompromiso = decimal.Parse(Page.Request.QueryString["sCodigoCompromiso"].ToString());
                        dCodEvidencia = decimal.Parse(Page.Request.QueryString["sCodigoEvidencia"].ToString());

                        // Update keeps the keys from the query string, including the evidence
                        // code, and overwrites only the editable fields.
                        using (EvalEmpleadoEvidencia bd = new EvalEmpleadoEvidencia(Motor))
                        {
                            iInsertado = bd.Actualizar(dCodEvaluacion, dCodEmpleado, dSecuencia,
                            dCodigoCompromiso, dCodEvidencia, txtLugarEvidencia.Text, txtEvidencia.Text, 
                            txtObservaciones.Text, DateTime.Parse(txtFechaInclusion.Text), decimal.Parse(txtCodAporta.Text), pdCodTipo);
                        }
                        if (iInsertado == 1)
                        {
                            Mensaje("Se ha Actuailizado Correctamente la evidencia");
                            Session["Navegar"] = new Navegar(enumModoNavegar.Pagina, "Default.aspx?" +
                                   "IdControl=EvaluacionEmpleadoCompromisoAdministrativoUC&Modo=U" +
                                   "&CodEvaluacion=" + dCodEvaluacion.ToString() + "&CodEmpleado=" + dCodEmpleado.ToString() + "&Secuencia=" + dSecuencia.ToString() + "&dCodCompromiso=" + dCodigoCompromiso.ToString());

                            Response.Redirect(NavegarControl.Ejecutar(this, "Evidencia", Page.Request.QueryString["sModo"].ToString()));
                        }
                        else
                        {
                            Mensaje("No ha Actuailizado Correctamente la evidencia");
                        }
                        // Response.Redirect ends the request after a successful update, so this
                        // rebind runs only when Actualizar did not return 1.
                        CargarDataGrid(dCodEvaluacion, dCodEmpleado, dSecuencia, dCodigoCompromiso);
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine(ex.ToString());
                    UtilHG.EventoCatch(ex);
                }
            }
        }

        /// <summary>
        /// The keys come from cells 2 to 6 of the clicked row, so the grid's column order must keep
        /// them there. Non-numeric cell text makes decimal.Parse throw, and the exception message
        /// is shown.
        /// </summary>
        protected void dgEvaluacionEmpleadoCompromisoEvidencia_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            string sCodEvaluacion = e.Item.Cells[2].Text;
            string sCodEmpleado = e.Item.Cells[3].Text;
            string sSecuencia = e.Item.Cells[4].Text;
            string sCodigoCompromiso = e.Item.Cells[5].Text;
            string sCodigoEvidencia = e.Item.Cells[6].Text;
            try
            {

                using (EvalEmpleadoEvidencia bd = new EvalEmpleadoEvidencia(Motor))
                {
                    int iBorrado = bd.Borrar(decimal.Parse(sCodEvaluacion), decimal.Parse(sCodEmpleado), decimal.Parse(sSecuencia),
                        decimal.Parse(sCodigoCompromiso), decimal.Parse(sCodigoEvidencia));

                    if (iBorrado == 1)
                    {
                        // The evidence code is appended directly after the text with no separator.
                        Mensaje("Se ha borrado con exito la evidencia" + sCodigoEvidencia);
                    }
                    else
                    {
                        Mensaje("NO se ha borrado la evidencia" + sCodigoEvidencia);
                    }

                    // Rebinds using the deleted row's own keys, so the grid shows the remaining
                    // evidences of that commitment.
                    CargarDataGrid(decimal.Parse(sCodEvaluacion), decimal.Parse(sCodEmpleado), decimal.Parse(sSecuencia), decimal.Parse(sCodigoCompromiso));
                }
            }
            catch (Exception exc)
            {
                System.Diagnostics.Debug.WriteLine(exc.ToString());
                UtilHG.EventoCatch(exc);
                lblMensajes.Text = exc.Message;
            }
        }

        /// <summary>
        /// Saves the current URL as the navigation target, then reopens this control in "U" mode
        /// with the row's keys as the s-prefixed parameters that Page_Load expects.
        /// </summary>
        protected void dgEvaluacionEmpleadoCompromisoEvidencia_EditCommand(object source, DataGridCommandEventArgs e)
        {
            string sCodEvaluacion = e.Item.Cells[2].Text;
            string sCodEmpleado = e.Item.Cells[3].Text;
            string sSecuencia = e.Item.Cells[4].Text;
            string sCodigoCompromiso = e.Item.Cells[5].Text;
            string sCodigoEvidencia = e.Item.Cells[6].Text;

            Session["Navegar"] = new Navegar(enumModoNavegar.Pagina, Request.Url.PathAndQuery);

            Response.Redirect("Default.aspx?IdControl=EvaluacionEmpleadoEvidenciaUC&sCodEvaluacion="
                              + sCodEvaluacion + "&sCodEmpleado=" + sCodEmpleado +
                              "&sSecuencia=" + sSecuencia + "&sCodigoCompromiso=" + sCodigoCompromiso
                              + "&sModo=" + "U" + "&sCodigoEvidencia=" + sCodigoEvidencia);
        }

        /// <summary>
        /// Header and footer rows are skipped. For data rows, the cmdEliminar link in cell 2 gets
        /// the delete confirmation script and is enabled.
        /// </summary>
        protected void dgEvaluacionEmpleadoCompromisoEvidencia_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                LinkButton btnEliminar = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminar");
                btnEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
                btnEliminar.Enabled = true;
            }
        }

        /// <summary>
        /// Requires exactly one matching row. Zero rows, or more than one, only shows "no data
        /// found" and leaves the form as it was.
        /// </summary>
        public void CargarDatos(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia, decimal dCodigoCompromiso, decimal dCodigoEvidencia)
        {
            DataTable dtEvaluacionEmpleadoCompromisoEvidencia = new DataTable();
            try
            {
                using (EvalEmpleadoEvidencia bd = new EvalEmpleadoEvidencia(Motor))
                {
                    dtEvaluacionEmpleadoCompromisoEvidencia = bd.SeleccionarFiltroEL(dCodEvaluacion, dCodEmpleado, dSecuencia, dCodigoCompromiso, dCodigoEvidencia);
                    if (dtEvaluacionEmpleadoCompromisoEvidencia.Rows.Count == 1)
                    {
                        DataRow receptor = dtEvaluacionEmpleadoCompromisoEvidencia.Rows[0];
                        txtCodEvaluacion.Text = receptor["CODEVALUACION"].ToString();
                        txtCodEmpleado.Text = receptor["CODEMPLEADO"].ToString();
                        txtLugarEvidencia.Text = receptor["LUGAREVIDENCIA"].ToString();
                        txtEvidencia.Text = receptor["EVIDENCIA"].ToString();
                        txtObservaciones.Text = receptor["OBSERVACIONES"].ToString();
                        // The stored value is parsed and shown as a short date in the server's
                        // current culture, the same text that ValidaFechaInclusion and
                        // DateTime.Parse read back.
                        DateTime Fecha = DateTime.Parse(receptor["FECHAINCLUSION"].ToString());
                        txtFechaInclusion.Text = Fecha.ToShortDateString();
                        txtCodAporta.Text = receptor["CODEVIDENCIAAPORTA"].ToString();
                        txtCodTipo.Text = receptor["CODEVIDENCIATIPO"].ToString();
                        txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
                        txtEvaluacion.Text = bsBuscarDescripcionEvaluacion.Valor(txtCodEvaluacion.Text);
                        // The descriptions are rebuilt from the loaded codes. An empty Tipo code
                        // is also looked up.
                        txtAporta.Text = bsDescripcionEvaluacionEviAporta.Valor(txtCodAporta.Text);
                        txtTipo.Text = bsDescripcionEvaluacionEviTipo.Valor(txtCodTipo.Text);
                    }
                    else
                    {
                        Mensaje("No se encontraron datos de la evidencia");
                    }
                }
            }
            catch (System.ApplicationException exA)
            {
                System.Diagnostics.Debug.WriteLine(exA.ToString());
                UtilHG.EventoCatch(exA);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.ToString());
                UtilHG.EventoCatch(ex);
            }
        }

        /// <summary>
        /// Seleccionar fills the data object's internal table, which is then bound through
        /// GetDataSource.DefaultView. Errors are logged and leave the grid as it was.
        /// </summary>
        public void CargarDataGrid(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia, decimal dCodigoCompromiso)
        {
            try
            {
                using (EvalEmpleadoEvidencia bd = new EvalEmpleadoEvidencia(Motor))
                {
                    bd.Seleccionar(dCodEvaluacion, dCodEmpleado, dSecuencia, dCodigoCompromiso);
                    dgEvaluacionEmpleadoCompromisoEvidencia.DataSource = bd.GetDataSource.DefaultView;
                    dgEvaluacionEmpleadoCompromisoEvidencia.DataBind();
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.ToString());
                UtilHG.EventoCatch(ex);
            }
        }

        public bool ValidaFechaInclusion()
        {
            // The non-short-circuit & means EsFecha is also called on empty text, and the result
            // is false whenever the text is empty.
            if (txtFechaInclusion.Text != "" & Validar.EsFecha(txtFechaInclusion.Text)) { return true; }
            else { return false; }
        }

        /// <summary>
        /// Checks run in a fixed order. The first failure puts its message in lblMensajes and
        /// returns false, and only when all checks pass is the message cleared and true returned.
        /// </summary>
        public bool ValidaDatos()
        {
            //Hace validaciones si el panel de Lugar de Evidencia y Observaciones está visible
            if (iAnoFecha >= 2017)
            {
                // Lugar is required when iAnoFecha is 2017 or later. Observaciones may be empty,
                // but if filled it must be shorter than 1000 characters, so 999 passes and 1000 is
                // rejected.
                if (txtLugarEvidencia.Text != "")
                {

                    if (txtObservaciones.Text != "")
                    {
                        if (txtObservaciones.Text.Length >= 1000)
                        {
                            Mensaje("El texto ingresado en el campo Observaciones es mayor a 1000 caracteres");
                            return false;
                        }
                    }
                }
                else
                {
                    Mensaje("El lugar de la evidencia es requerido.");
                    return false;
                }
            }//Fin if iAnoFecha

            // Whitespace-only text such as "   " is rejected here even though it passes the != ""
            // test above.
            if (!string.IsNullOrWhiteSpace(txtLugarEvidencia.Text))
            {
                if (txtCodEmpleado.Text != "" & Validar.EsNumero(txtCodEmpleado.Text))
                {
                
                    if (txtCodEvaluacion.Text != "" & Validar.EsNumero(txtCodEvaluacion.Text))
                    {

                        if (txtEvidencia.Text != "")
                        {
                            // Evidencia may be 1 to 500 characters long.
                            if (txtEvidencia.Text.Length <= 500)
                            {
                                if (ValidaFechaInclusion())
                                {
                                    // Besides a numeric code, the description must be filled, so a
                                    // code the lookup could not find fails here.
                                    if (txtCodAporta.Text != "" & Validar.EsNumero(txtCodAporta.Text) & txtAporta.Text != "")
                                    {
                                        //Valida que la fecha de la inclusión de una evidencia esté comprendida dentro del periodo de evaluación
                                        bool fecha = false;
                                        // Whether the inclusion date lies within the evaluation's
                                        // period is decided by EvaluacionBD, which receives the
                                        // date as the raw text.
                                        using (EvaluacionBD evaluacion = new EvaluacionBD(Motor))
                                        {
                                            fecha = evaluacion.ValidaFechaBetweenEvaluacion(decimal.Parse(txtCodEvaluacion.Text), txtFechaInclusion.Text);
                                        }

                                        if (fecha == true)
                                        {
                                            // Clears any message left by an earlier failed
                                            // attempt.
                                            Mensaje("");
                                            return true;
                                        }
                                        else
                                        {
                                            Mensaje("La fecha de inclusión de la evidencia no se encuentra dentro de la fecha inicial y final de la evaluación.");
                                            return false;
                                        }

                                    }
                                    else
                                    {
                                        Mensaje("Verifique el código y descripción del campo Aporta");
                                        return false;
                                    }
                                }
                                else
                                {
                                    Mensaje("Verifique la fecha de inclusión");
                                    return false;
                                }
                            }
                            else
                            {
                                Mensaje("El texto ingresado en el campo Evidencia es mayor a 250 caracteres");
                                return false;
                            }
                        }
                        else
                        {
                            Mensaje("El campo Evidencia es requerido");
                            return false;
                        }
                    }
                    else
                    {
                        Mensaje("Código de evaluación inválido");
                        return false;
                    }
                }
                else
                {
                    Mensaje("Codigo de empleado inválido");
                    return false;
                }
            }
            else
            {
                Mensaje("El Lugar de Evidencia es obligatorio");
                return false;
            }
        }

        /// <summary>
        /// Single place where most user messages are written to lblMensajes.
        /// </summary>
        public void Mensaje(string mensaje)
        {
            lblMensajes.Text = mensaje;
        }
    }
}
