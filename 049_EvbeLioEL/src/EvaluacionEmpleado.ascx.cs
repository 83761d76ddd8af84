/*
 * Drives a Web Forms user control for grading one employee's evaluation, identified by the
 * encrypted CodEmpleado, CodEvaluacion and Secuencia request parameters. Page_Init builds the
 * database Motor from the session certificate. The first load then reads the evaluation, chooses
 * between annual-teacher mode and regular mode, fills the header fields, and cascades the group,
 * type and attribute lists down to the grading panels for the selected attribute. The mode choice
 * is kept in the hidden txtEsDocenteAnual box ("1" or "0") and in which grading panel is visible,
 * and most loaders branch on it. Regular mode grades compliance rows or a free-text observation
 * and saves through btnGuardar, while annual mode stores percentages, scores, contribution and
 * criteria through EvaluacionEmpleado2Prc and reloads the computed totals after each change.
 */
using EvbeLio.ED.Proceso;
using EvbeLio.ED.Web;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.EL.BD;
using EVROLIN.HG.Web;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace EvbeLio.EL
{
    public partial class EvaluacionEmpleado : System.Web.UI.UserControl
    {        
        /// <summary>
        /// Helper created in Page_Init on the same Motor; it supplies the contribution lists and
        /// the valuation descriptions in annual-teacher mode.
        /// </summary>
        private ED.Proceso.ClasesGeneralesPrc _clasesGeneralesPrc;
        /// <summary>
        /// Database engine for the current request, created in Page_Init from the session
        /// certificate; every loader and handler passes it to the data classes, so none of them may
        /// run before Page_Init.
        /// </summary>
        private EVROLIN.HG.BD.Motor Motor;
        /// <summary>
        /// The initial values of these three keys are replaced in every Page_Load by the decrypted
        /// request parameters; all queries and saves use them as strings or after
        /// Convert.ToDecimal.
        /// </summary>
        private string sCodEvaluacion = "600";
        private string sCodEmpleado = "12345678";
        private string sSecuencia = "1";
        /// <summary>
        /// Read from configuration on every request before the postback check, so the first-load
        /// dependency lookup and the panel visibility both see the same value.
        /// </summary>
        private bool HabilitaCampoDependencia { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {            
            try
            {
                // The keys are decrypted again on every request, postbacks included, because the
                // fields of the control start from their initial values each time.
                sCodEmpleado = Encriptar.Desencripta(Page.Request.Params["CodEmpleado"]);
                sCodEvaluacion = Encriptar.Desencripta(Page.Request.Params["CodEvaluacion"]);
                sSecuencia = Encriptar.Desencripta(Page.Request.Params["Secuencia"]);
                // The search and confirmation scripts are registered on every request, not only on
                // the first load.
                Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
                Page.RegisterStartupScript("ConfirmarEliminar", EVROLIN.HG.Web.Scripts.ConfirmarEliminar());
                Page.RegisterStartupScript("ConfirmarMensaje", EVROLIN.HG.Web.Scripts.ConfirmarMensaje());
                // Clearing the label first means only messages produced by the current request are
                // shown.
                lblMensajes.Text = "";
                
                // Only the value "S" enables the dependency field; any other value, including the
                // default "N", disables it.
                HabilitaCampoDependencia = Motor.LeerConfiguracion(6550, "N").Equals("S");
                
                if (!Page.IsPostBack)
                {
                    // The grading range is read once, with defaults 1 and 10, and kept in view
                    // state for txtNota_TextChanged and Ponderadocion; a non-numeric configuration
                    // value makes Convert.ToInt32 throw and ends in the general catch below.
                    ViewState["ValorMinimo"] = Convert.ToInt32(Motor.LeerConfiguracion(1114, "1"));                    
                    ViewState["ValorMaximo"] = Convert.ToInt32(Motor.LeerConfiguracion(1115, "10"));

                    // Carga controles docente anual
                    CargarControlesDocenteAnual();

                    // cargarControles must run after CargarControlesDocenteAnual has set
                    // txtEsDocenteAnual and the panels, and before cargarGrupos, because the
                    // regular-mode list queries read the ViewState["CodModelo"] that
                    // cargarControles stores.
                    cargarControles();
                    cargarEvidencias();
                    cargarGrupos();
                    HabilitarDependencia();
                    // Shows the range as text, for example "1 - 10" with the default
                    // configuration.
                    lblRangoCalificacion.Text = ViewState["ValorMinimo"] + " - " + ViewState["ValorMaximo"];                    
                }

            }
            catch (ApplicationException exc)
            {
                // Business stops such as a closed process or an annulled evaluation arrive here as
                // ApplicationException from CargarControlesDocenteAnual; the message is shown and
                // the remaining first-load steps are skipped.
                lblMensajes.Text = exc.Message;
            }
            catch (Exception exc)
            {
                // Any other exception leaves the control and goes to the page's own error
                // handling.
                throw exc;
            }
        }

        protected void btnVolver_Click(object sender, EventArgs e)
        {
            try
            {
                // The navigation object is stored in session before redirecting back to the filter
                // control.
                Session["Navegar"] = new Navegar(enumModoNavegar.SoloMenuOpcion,"Default.aspx?IdControl=EvaluacionEmpleadoFltUC");
                Response.Redirect("Default.aspx?IdControl=EvaluacionEmpleadoFltUC");
            }
            catch (Exception ex)
            {
                // The exception is logged and its text is also shown in the message label.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
            
            
        }    

        private void Page_Init(object sender, EventArgs e)
        {
            // Session["Certificado"] must already hold an EVROLIN.HG.BD.Certificado when this
            // control initializes, since every database call goes through this Motor.
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
            _clasesGeneralesPrc = new ClasesGeneralesPrc(Motor);
            // Stores the current culture's short date pattern in session on every initialization.
            Session["Formato"] = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
        }

        /// <summary>
        /// Fills the group list and starts the cascade: cargarTipos loads types for the selected
        /// group, then cargarAtributos loads attributes, then SeleccionaAtributo refreshes the
        /// panels for the selected attribute.
        /// </summary>
        private void cargarGrupos()
        {
            try
            {
                //Docentes anuales
                if (txtEsDocenteAnual.Text == "1")
                {
                    // Annual-teacher mode loads the groups from the employee's own evaluation
                    // through CargarAtributos at AtributoNivel.Grupo with -1M as the last
                    // argument; the type and attribute levels pass the selected group or type code
                    // there instead.
                    using (EvaluacionEmpleado2Prc prc = new EvaluacionEmpleado2Prc(Motor))
                    {
                        List<ElementoTextoValor> grupos = prc.CargarAtributos(Convert.ToDecimal(sCodEvaluacion), Convert.ToDecimal(sCodEmpleado), Convert.ToDecimal(sSecuencia), AtributoNivel.Grupo, -1M);
                        CargarLista(ddlGrupo, grupos);
                        cargarTipos();
                    }
                }
                else
                {
                    // Regular mode queries the model with level "G" and both parent codes "0";
                    // ViewState["CodModelo"] must already be set by cargarControles, otherwise
                    // ToString fails and the catch below reports it.
                    using (EvaluacionEmpleadosBD dt = new EvaluacionEmpleadosBD(Motor))
                    {
                        dt.Consultarddl(ViewState["CodModelo"].ToString(), "G", "0", "0");
                        this.ddlGrupo.DataSource = dt.Datos;
                        this.ddlGrupo.DataValueField = "Codigo";
                        this.ddlGrupo.DataTextField = "Descripcion";
                        this.ddlGrupo.DataBind();

                        cargarTipos();
                    }
                }
            }
            catch (Exception ex)
            {
                // UtilHGPrc.EventoCatch logs the error and returns the text that becomes the
                // message.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EL", "EvaluacionEmpleadoUC");
            }
        }

        /// <summary>
        /// Shows the dependency panel only when the configuration flag read in Page_Load is on.
        /// </summary>
        private void HabilitarDependencia()
        {            
            try
            {                
                pnlDependencia.Visible = HabilitaCampoDependencia;                
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EL", "EvaluacionEmpleadoUC");
            }
        }

        /// <summary>
        /// Reloads the type list for the selected group and cascades to cargarAtributos; it is
        /// called from cargarGrupos and when the group selection changes.
        /// </summary>
        private void cargarTipos()
        {            
            try
            {                
                if (txtEsDocenteAnual.Text == "1")
                {
                    using (EvaluacionEmpleado2Prc prc = new EvaluacionEmpleado2Prc(Motor))
                    {
                        // The selected group code goes through Convert.ToDecimal, so an empty
                        // group list makes this throw and the catch below reports it.
                        List<ElementoTextoValor> grupos = prc.CargarAtributos(Convert.ToDecimal(sCodEvaluacion), Convert.ToDecimal(sCodEmpleado), Convert.ToDecimal(sSecuencia), AtributoNivel.Tipo, Convert.ToDecimal(ddlGrupo.SelectedValue));
                        CargarLista(ddlTipo, grupos);
                        cargarAtributos();
                    }
                }
                else
                {
                    using (EvaluacionEmpleadosBD dt = new EvaluacionEmpleadosBD(Motor))
                    {
                        // Level "T" filters by the selected group, with the attribute argument
                        // fixed at "0".
                        dt.Consultarddl(ViewState["CodModelo"].ToString(), "T", ddlGrupo.SelectedValue, "0");
                        this.ddlTipo.DataSource = dt.Datos;
                        this.ddlTipo.DataValueField = "Codigo";
                        this.ddlTipo.DataTextField = "Descripcion";
                        this.ddlTipo.DataBind();

                        cargarAtributos();
                    }
                }                
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EL", "EvaluacionEmpleadoUC");
            }            
        }

        /// <summary>
        /// Reloads the attribute list for the selected type and then refreshes everything tied to
        /// the selected attribute through SeleccionaAtributo.
        /// </summary>
        private void cargarAtributos()
        {
            try
            {
                if (txtEsDocenteAnual.Text == "1")
                {
                    using (EvaluacionEmpleado2Prc prc = new EvaluacionEmpleado2Prc(Motor))
                    {
                        List<ElementoTextoValor> grupos = prc.CargarAtributos(Convert.ToDecimal(sCodEvaluacion), Convert.ToDecimal(sCodEmpleado), Convert.ToDecimal(sSecuencia), AtributoNivel.Atributo, Convert.ToDecimal(ddlTipo.SelectedValue));
                        CargarLista(ddlAtributo, grupos);
                        SeleccionaAtributo();
                    }
                }
                else
                {
                    using (EvaluacionEmpleadosBD dt = new EvaluacionEmpleadosBD(Motor))
                    {
                        // Level "A" filters by both the selected group and the selected type.
                        dt.Consultarddl(ViewState["CodModelo"].ToString(), "A", ddlGrupo.SelectedValue, ddlTipo.SelectedValue);
                        // The same table is bound to the list and kept in view state, where
                        // ValidaAtributoCuantificable reads column 0 as the attribute code and
                        // column 2 as its flag.
                        this.ddlAtributo.DataSource = dt.Datos;
                        this.ddlAtributo.DataValueField = "Codigo";
                        this.ddlAtributo.DataTextField = "Descripcion";

                        //Crea objeto con los atributos del modelo
                        this.ViewState["dtAtributos"] = dt.Datos;
                        // Binding happens before SeleccionaAtributo so that its reads of
                        // ddlAtributo.SelectedValue see the new list.
                        this.ddlAtributo.DataBind();
                        SeleccionaAtributo();

                    }
                }
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EL", "EvaluacionEmpleadoUC");
            }            
        }

        /// <summary>
        /// Fills the list of evidences that can be linked to attributes; it does not depend on the
        /// selected attribute and is loaded only on the first load.
        /// </summary>
        private void cargarEvidencias()
        {
            using (EvaluacionEmpleadosBD dt = new EvaluacionEmpleadosBD(Motor))
            {
                dt.ConsultaEvidencias(sCodEvaluacion, sCodEmpleado, sSecuencia);
                this.ddlEvidencia.DataSource = dt.Datos;
                this.ddlEvidencia.DataValueField = "Codigo";
                this.ddlEvidencia.DataTextField = "Descripcion";
                this.ddlEvidencia.DataBind();

            }
        }

        /// <summary>
        /// Binds the grid of evidences already linked to the selected attribute; it runs on each
        /// attribute refresh and after each add or delete.
        /// </summary>
        private void cargarEvidenciasAtributo()
        {
            using (EvaluacionEmpleadosBD dt = new EvaluacionEmpleadosBD(Motor))
            {
                dt.ConsultaEvidenciasAtributos(sCodEvaluacion, sCodEmpleado, sSecuencia, ddlAtributo.SelectedValue);
                this.dgEvidencias.DataSource = dt.Datos;
                this.dgEvidencias.DataBind();

            }
        }

        /// <summary>
        /// Parses with the current culture and writes back with the invariant culture so the value
        /// can go into an SQL filter with a dot as decimal separator; for example "12,5" under a
        /// comma-decimal culture becomes "12.5", and "600" stays "600". Non-numeric input throws
        /// FormatException.
        /// </summary>
        private static string ValorNumerico(string valor)
        {
            return Convert.ToDecimal(valor).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Loads the header row of the employee's evaluation, fills the read-only fields, stores
        /// the model and job data in view state for the list loaders and grading, loads the
        /// follow-up grid and, when enabled, the dependency text.
        /// </summary>
        private void cargarControles()
        {                   
            try
            {
                using (EvaluacionEmpleadosBD prd = new EvaluacionEmpleadosBD(Motor))
                {                    
                    
                        string campos = "evaluacion,codevaluacionclase,evaluacionclase,codevaluaciontipo,codmodelo,modelo,evaluaciontipo,codempleado,nombreevaluado,cargoempresa,CODCARGOEMPRESAEVAL,NIVELCARGOEMPRESA,dependencia,coddependencia";
                        // The percentage expression returns 0 when nothing is evaluated and
                        // otherwise evaluated*100/model rounded to two places; for example 3 of 8
                        // attributes gives 37.5.
                        campos += ",case when atributosevaluados = 0 then 0 else round(atributosevaluados*100/atributosmodelo,2) end  PorcentajeEvaluado,atributosmodelo,atributosevaluados,ATRIBUTOSMODELOCALIFICACION ";

                        // The codes pass through ValorNumerico so the filter text uses invariant
                        // decimal formatting.
                        string filtro = " CODEVALUACION = " + ValorNumerico(sCodEvaluacion) + " and CODEMPLEADO = " + ValorNumerico(sCodEmpleado) + " and secuencia = " + ValorNumerico(sSecuencia) + " ";

                        string nivelOrden = "1";

                        prd.CargarDatosEmpleadoEvaluacion(campos,filtro,nivelOrden);

                        DataTable dt = prd.Datos;

                        // Only the first row is read; an empty result makes Rows[0] throw, which
                        // the catch below logs without setting a message.
                        this.txtEvaluacion.Text = dt.Rows[0]["evaluacion"].ToString();

                        this.txtEvaluacion.Enabled = true;

                        this.txtEvaluacionClase.Text = dt.Rows[0]["evaluacionclase"].ToString();

                        this.txtEvaluacionTipo.Text = dt.Rows[0]["evaluaciontipo"].ToString();

                        this.txtModelo.Text = dt.Rows[0]["modelo"].ToString();

                        this.txtCodEmpleado.Text = dt.Rows[0]["codempleado"].ToString();

                        this.txtEmpleado.Text = dt.Rows[0]["nombreevaluado"].ToString();

                        this.txtCargoEmpresa.Text = dt.Rows[0]["cargoempresa"].ToString();

                        this.txtPorcentaje.Text = dt.Rows[0]["PorcentajeEvaluado"].ToString();         
                        
                        // These view-state entries serve later requests: CodModelo for the
                        // regular-mode lists and saves, the job code and level for
                        // cargarCumplimientos, and ATRIBUTOSMODELOCALIFICACION for the weighting
                        // in Ponderadocion.
                        this.ViewState["CodModelo"] = dt.Rows[0]["codmodelo"].ToString();

                        this.ViewState["NivelCargoEmpresa"] = dt.Rows[0]["NIVELCARGOEMPRESA"].ToString();

                        this.ViewState["CODCARGOEMPRESA"] = dt.Rows[0]["CODCARGOEMPRESAEVAL"].ToString();

                        this.ViewState["atributosmodelo"] = dt.Rows[0]["atributosmodelo"].ToString();

                        this.ViewState["atributosevaluados"] = dt.Rows[0]["atributosevaluados"].ToString();

                        // The evaluation box ends up disabled; the earlier Enabled = true is
                        // overridden here.
                        this.txtEvaluacion.Enabled = false;

                        this.ViewState["ATRIBUTOSMODELOCALIFICACION"] = dt.Rows[0]["ATRIBUTOSMODELOCALIFICACION"].ToString();

                        // Cargar diligenciamiento
                        CargarDataGridSeguimiento();
                        
                        #region "NO BORRAR : Dependencia"

                        // The dependency text is fetched only when the configuration flag read in
                        // Page_Load is on.
                        if (HabilitaCampoDependencia)
                        {
                            using (var prc = new ED.Proceso.EvaluacionEmpleado2Prc(Motor))
                            {
                                txtDependencia.Text = prc.DependenciaEmpleadoEvaluacion(Convert.ToDecimal(sCodEvaluacion), Convert.ToDecimal(sCodEmpleado), Convert.ToDecimal(sSecuencia));
                            }
                        }

                        #endregion "NO BORRAR : Dependencia"
                    
                }

            }
            catch (Exception ex)
            {
                // Failures are only logged here; the message label is left unchanged.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex); ;
            }            
        }

        /// <summary>
        /// Re-reads only the evaluated percentage after a save so the header reflects the new count
        /// of evaluated attributes; it uses the same expression and filter as cargarControles.
        /// </summary>
        private void PorcentajeEvaluado()
        {
            try
            {
                using (EvaluacionEmpleadosBD prd = new EvaluacionEmpleadosBD(Motor))
                {

                    string campos = "case when atributosevaluados = 0 then 0 else round(atributosevaluados*100/atributosmodelo,2) end  PorcentajeEvaluado";

                    string filtro = " CODEVALUACION = " + ValorNumerico(sCodEvaluacion) + " and CODEMPLEADO = " + ValorNumerico(sCodEmpleado) + " and secuencia = " + ValorNumerico(sSecuencia) + " ";

                    string nivelOrden = "1";

                    prd.CargarDatosEmpleadoEvaluacion(campos, filtro, nivelOrden);

                    DataTable dt = prd.Datos;                    

                    this.txtPorcentaje.Text = dt.Rows[0]["PorcentajeEvaluado"].ToString();

                }

            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
            }
        }

        /// <summary>
        /// A new group reloads the types, the attributes and the attribute-dependent panels.
        /// </summary>
        protected void ddlGrupo_SelectedIndexChanged(object sender, EventArgs e)
        {            
            cargarTipos();
        }

        /// <summary>
        /// An attribute change refreshes only the panels for that attribute; the lists stay as they
        /// are.
        /// </summary>
        protected void ddlAtributo_SelectedIndexChanged(object sender, EventArgs e)
        {
            SeleccionaAtributo();
        }

        /// <summary>
        /// Binds the compliance rows for the selected attribute, filtered by the job code and level
        /// saved in view state. It then recomputes the weighting from the scores that
        /// dgDesempeños_ItemDataBound placed in each row.
        /// </summary>
        private void cargarCumplimientos()
        {
            try
            {
                using (EvaluacionEmpleadosBD dt = new EvaluacionEmpleadosBD(Motor))
                {
                    dt.ConsultaCumplimientos(sCodEvaluacion, sCodEmpleado, sSecuencia, ViewState["CODCARGOEMPRESA"].ToString(), ViewState["NivelCargoEmpresa"].ToString(), ddlAtributo.SelectedValue);
                    this.dgDesempeños.DataSource = dt.Datos;
                    this.dgDesempeños.DataBind();                    
                    Ponderadocion();
                }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
            }
        }

        private void cargarObservacion()
        {
            try
            {
                using (EvaluacionEmpleadosBD dt = new EvaluacionEmpleadosBD(Motor))
                {
                    // The data layer returns "0" when the attribute has no observation, and that
                    // case clears the box.
                    string observacion = dt.ObtenerObservacionAtributo(sCodEmpleado, sCodEvaluacion, ddlAtributo.SelectedValue, sSecuencia);
                    if (observacion != "0")
                        this.txtObs.Text = observacion;
                    else
                        this.txtObs.Text = "";
                }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
            }
        }

        /// <summary>
        /// Links the evidence chosen in ddlEvidencia to the selected attribute, then rebinds the
        /// grid so it shows the new link.
        /// </summary>
        protected void btnAgregar_Click(object sender, EventArgs e)
        {
            using (EvaluacionEmpleadosBD prd = new EvaluacionEmpleadosBD(Motor))
            {
                prd.InsertarEvidenciaAtributo(sCodEvaluacion, sCodEmpleado, sSecuencia, this.ddlAtributo.SelectedValue, this.ddlEvidencia.SelectedValue);
                cargarEvidenciasAtributo();
            }
        }

        protected void dgEvidencias_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            // Only the "Eliminar" command acts, and the evidence code is taken from the first cell
            // of the clicked row.
            if (e.CommandName.ToString() == "Eliminar")
            {
                DataGrid LoDataGrid = (DataGrid)source;

                using (EvaluacionEmpleadosBD prd = new EvaluacionEmpleadosBD(Motor))
                {
                    prd.EliminarEvidenciaAtributo(sCodEvaluacion, sCodEmpleado, sSecuencia, this.ddlAtributo.SelectedValue, LoDataGrid.Items[e.Item.ItemIndex].Cells[0].Text);
                    cargarEvidenciasAtributo();
                }
            }
        }

        /// <summary>
        /// A new type reloads the attributes and the attribute-dependent panels.
        /// </summary>
        protected void ddlTipo_SelectedIndexChanged(object sender, EventArgs e)
        {
            cargarAtributos();
        }

        /// <summary>
        /// Looks up the selected attribute in the table saved by cargarAtributos and switches the
        /// view. Flag "N" shows the score column and the weighting and range panels and returns
        /// true; any other flag shows the observation panel instead and returns false. A missing
        /// table returns false, and no matching row returns true with the panels unchanged. The
        /// observation box is cleared first so cargarObservacion can refill it.
        /// </summary>
        private bool ValidaAtributoCuantificable()
        {
            DataTable dt;
            bool res = true;
            dt = (DataTable)ViewState["dtAtributos"];
            txtObs.Text = "";

            try
            {

                if (dt != null)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (dr[0].ToString() == ddlAtributo.SelectedValue)
                            if (dr[2].ToString() == "N")
                            {
                                pnlObservaciones.Visible = false;
                                this.dgDesempeños.Columns[3].Visible = true;
                                this.pnlPonderacion.Visible = true;
                                res = true;
                                pnlRango.Visible = true;
                            }
                            else
                            {
                                this.pnlObservaciones.Visible = true;
                                this.dgDesempeños.Columns[3].Visible = false;
                                this.pnlPonderacion.Visible = false;
                                pnlRango.Visible = false;
                                res = false;
                            }
                    }
                }
                else
                    res = false;
            }
            catch (Exception ex)
            {
                // Errors are logged, and the result reached so far is returned.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
            }

            return res;
        }

        /// <summary>
        /// Runs when a score box in dgDesempeños changes. The weighting is reset to "0" first, so a
        /// rejected score leaves btnGuardar refusing the graded save until a valid score is
        /// entered.
        /// </summary>
        protected void txtNota_TextChanged(object sender, EventArgs e)
        {
            txtPonderacion.Text = "0";

            TextBox txt = (TextBox)sender;
            // The text box sits inside a table cell of the grid row, so two Parent steps reach the
            // DataGridItem.
            DataGridItem item = (DataGridItem)txt.Parent.Parent;

            string codCumplimiento = item.Cells[0].Text;

            // Non-integers such as "7.5" or an empty box fail here, and integers outside the
            // view-state range fail below; both cases set the message and put focus back on the
            // box.
            if (!EsNumeroEntero(txt.Text))
            {
                lblMensajes.Text = "Rango en Calificación Incorrecta";
                Page.SetFocus(txt);
            }
                
            else
            {
                // With the default range, any score from 1 through 10 passes, while 0 or 11 is
                // rejected.
                if (Convert.ToInt32(txt.Text) >= Convert.ToInt32(ViewState["ValorMinimo"]) && Convert.ToInt32(txt.Text) <= Convert.ToInt32(ViewState["ValorMaximo"]))
                {
                    Ponderadocion();                    
                }
                else
                {
                    lblMensajes.Text = "Rango en Calificación Incorrecta";
                    Page.SetFocus(txt);            
                }
            }
        }

        /// <summary>
        /// Averages the scores of all rows in dgDesempeños and scales the average to this
        /// attribute's share. For example, scores 8, 9 and 10 give 27 / 3 = 9; with
        /// ATRIBUTOSMODELOCALIFICACION 5 this becomes 9 × (100 / 5) = 180, and with ValorMaximo 10
        /// the result is 18, shown as "18".
        /// </summary>
        private void Ponderadocion()
        {
            txtPonderacion.Text = "0";
            decimal totalItems, suma; suma = 0;
            bool esNumero = true;

            totalItems = Decimal.Parse(dgDesempeños.Items.Count.ToString());
            decimal nota = 0;

            for (int i = 0; i < totalItems; i++)
            {
                // Decimal.Parse throws on an empty or non-numeric box, which ends the calculation
                // at that point.
                nota = Decimal.Parse(((TextBox)dgDesempeños.Items[i].FindControl("txtNota")).Text);

                // The accepted range here is the literal 1 to 10; the first score outside it stops
                // the loop and leaves the weighting at "0".
                if (nota >= 1 && nota <= 10 && esNumero)
                {
                    suma = suma + nota;
                    esNumero = true;
                }
                else
                {
                    esNumero = false;
                    break;
                }
            }

            if (esNumero)
            {
                decimal porcentaje = 0;
                // With no rows, totalItems is 0 and this division throws DivideByZeroException.
                porcentaje = suma / totalItems;
                porcentaje = porcentaje * (100 / Convert.ToDecimal(ViewState["ATRIBUTOSMODELOCALIFICACION"]));
                porcentaje = porcentaje / Convert.ToDecimal(ViewState["ValorMaximo"]);

                // At most two decimals are kept; for example 18.333… is shown as "18.33".
                txtPonderacion.Text = string.Format("{0:0.##}", porcentaje);
            }
        }

        /// <summary>
        /// Reports whether int.Parse accepts the text, and any exception, including one caused by
        /// null or overflow, yields false; for example "12" gives true, while "12.0" or "" gives
        /// false.
        /// </summary>
        public static bool EsNumeroEntero(string Valor)
        {
            bool bNumeroEntero = false;
            try
            {
                int Numero = int.Parse(Valor);
                bNumeroEntero = true;
            }
            catch
            {


            }
            return bNumeroEntero;
        }

        /// <summary>
        /// Saves the selected attribute in regular mode. Each validation writes to the message
        /// label, and only an empty label lets the save run. The checks cover an observation over
        /// 2000 characters, an empty visible observation, and a closing date already past.
        /// </summary>
        protected void btnGuardar_Click(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                lblMensajes.ForeColor = System.Drawing.Color.Black;

                if (txtObs.Text.Length > 2000)
                    lblMensajes.Text = "La descripcion excede los 2000 caracteres";
                // The empty-text check applies only while the observation box is visible.
                if (txtObs.Visible == true && txtObs.Text == "")
                    lblMensajes.Text = "La descripcion Esta Vacia";

                // Validaciones
                DateTime fechaCierre;
                using (var ePrc = new ED.Proceso.EvaluacionPrc(Motor))
                {
                    ePrc.Seleccionar(Convert.ToDecimal(sCodEvaluacion));
                    fechaCierre = ePrc.FechaCierre.Date;
                }

                // The dates are compared without their time part, so saving is still possible on
                // the closing day itself.
                if (DateTime.Now.Date > fechaCierre)
                {
                    lblMensajes.Text = "No es posible guardar cambios; la fecha de cierre es menor a la fecha actual.";
                    lblMensajes.ForeColor = System.Drawing.Color.Red;
                }

                if (string.IsNullOrWhiteSpace(lblMensajes.Text))
                {
                    // A visible observation panel marks a non-quantifiable attribute, so only the
                    // observation text is stored, with a score of 0.
                    if (this.pnlObservaciones.Visible == true)
                    {

                        using (EvaluacionEmpleadosBD prd = new EvaluacionEmpleadosBD(Motor))
                        {
                            prd.ActualizarCalificacionAtriubuto(ViewState["CodModelo"].ToString(), sCodEvaluacion, sCodEmpleado, sSecuencia,
                            ddlAtributo.SelectedValue, ddlTipo.SelectedValue, "0", 0, txtObs.Text, DateTime.Now);

                        }

                        PorcentajeEvaluado();
                        lblMensajes.Text = "Datos Guardados";
                    }
                    else
                    {
                        // A weighting of "0" means Ponderadocion did not accept all scores, so
                        // nothing is written.
                        if (txtPonderacion.Text != "0")
                        {
                            using (EvaluacionEmpleadosBD prd = new EvaluacionEmpleadosBD(Motor))
                            {
                                prd.ActualizarCalificacionAtriubuto(ViewState["CodModelo"].ToString(), sCodEvaluacion, sCodEmpleado, sSecuencia,
                                    ddlAtributo.SelectedValue, ddlTipo.SelectedValue, "0", Decimal.Parse(txtPonderacion.Text), "", DateTime.Now);


                                // For each grid row, the compliance code from its first cell and
                                // the value of its score box are saved; i runs from 1, so rows are
                                // read at i - 1.
                                for (int i = 1, j = dgDesempeños.Items.Count; i <= j; i++)
                                {
                                    prd.ActualizarCalificacionCumplimiento(sCodEmpleado, sCodEvaluacion, ddlAtributo.SelectedValue, sSecuencia, dgDesempeños.Items[i - 1].Cells[0].Text,
                                        ((TextBox)this.dgDesempeños.Items[i - 1].FindControl("txtNota")).Text);
                                }

                            }

                            // Refreshes the header percentage after the save.
                            PorcentajeEvaluado();
                            lblMensajes.Text = "Datos Guardados";
                        }
                        else
                        {
                            if (lblMensajes.Text == "")
                                lblMensajes.Text = "Valor inválido, la calificación del desempeño debe estar entre 1 y 10.";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged, shown in the label and colored red.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
                lblMensajes.ForeColor = System.Drawing.Color.Red;
            }    
        }

        /// <summary>
        /// Copies the stored score from the third cell into the editable txtNota box of each data
        /// row; header and footer rows have no such box and are skipped.
        /// </summary>
        protected void dgDesempeños_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if ((e.Item.ItemType == ListItemType.Item) || (e.Item.ItemType == ListItemType.AlternatingItem))                
            {
                TextBox txtNota = (TextBox)e.Item.FindControl("txtNota");
                txtNota.Text = e.Item.Cells[2].Text;
            }
        }

        /// <summary>
        /// Binds the follow-up records of this evaluation; the keys go through Decimal.Parse, so
        /// they must be numeric.
        /// </summary>
        private void CargarDataGridSeguimiento()
        {
            using (EvaluacionEmpleadosBD oObj = new EvaluacionEmpleadosBD(Motor))
            {
                oObj.CargarFiltro(Decimal.Parse(sCodEvaluacion), Decimal.Parse(sCodEmpleado), Decimal.Parse(sSecuencia));
                this.dgEvalEmpleadoSeguimientoFlt.DataSource = oObj.DataSourceFiltro;
                this.dgEvalEmpleadoSeguimientoFlt.DataBind();
            }
        }

        protected void dgEvalEmpleadoSeguimientoFlt_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            // These locals shadow the fields of the same name, so the deletion uses the keys of
            // the clicked row, read from cells 2 to 6.
            string sCodEvaluacion = e.Item.Cells[2].Text;
            string sCodEmpleado = e.Item.Cells[3].Text;
            string sSecuencia = e.Item.Cells[4].Text;
            string sFecha = e.Item.Cells[5].Text;
            string sTipo = e.Item.Cells[6].Text;

            try
            {
                using (EvaluacionEmpleadosBD oObj = new EvaluacionEmpleadosBD(Motor))
                {
                    // Fecha.ParseFecha turns the cell's date text back into a date for the delete,
                    // and the grid is rebound afterwards.
                    oObj.BorrarSeguimiento(Decimal.Parse(sCodEvaluacion), Decimal.Parse(sCodEmpleado), Decimal.Parse(sSecuencia), Fecha.ParseFecha(sFecha.ToString()), sTipo.ToString());
                }
                CargarDataGridSeguimiento();
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }

        }

        protected void dgEvalEmpleadoSeguimientoFlt_EditCommand(object source, DataGridCommandEventArgs e)
        {
            string sCodEvaluacion = e.Item.Cells[2].Text;
            string sCodEmpleado = e.Item.Cells[3].Text;
            string sSecuencia = e.Item.Cells[4].Text;
            string sFecha = e.Item.Cells[5].Text;
            string sTipo = e.Item.Cells[6].Text;
            // Stores the current path and query in session as the navigation target before
            // redirecting.
            Session["Navegar"] = new Navegar(enumModoNavegar.SoloMenuOpcion, Request.Url.PathAndQuery);
            // The codes and the state "A" are encrypted, while the date and type go into the query
            // exactly as shown in the grid; this redirect uses Modo=U, whereas
            // btnNuevoSeguimiento_Click uses Modo=I.
            Response.Redirect("Default.aspx?IdControl=EvaluacionEmpSeguimientoUC&Modo=U&CodEvaluacion=" + Encriptar.Encripta(sCodEvaluacion) + "&CodEmpleado=" + Encriptar.Encripta(sCodEmpleado) + "&Secuencia=" + Encriptar.Encripta(sSecuencia) + "&Fecha=" + sFecha + "&Tipo=" + sTipo + "&Estado=" + Encriptar.Encripta("A"));
        }

        protected void dgEvalEmpleadoSeguimientoFlt_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if ((e.Item.ItemType == ListItemType.Item) || (e.Item.ItemType == ListItemType.AlternatingItem))
            {
                // Attaches the delete confirmation script to the delete link of each data row; the
                // link ends up enabled.
                LinkButton cmdEliminar = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminarSeguimiento");
                cmdEliminar.Enabled = false;
                cmdEliminar.Attributes.Add("onclick", EVROLIN.HG.Web.Scripts.ConfimarEliminarIl());
                cmdEliminar.Enabled = true;
            }
        }

        protected void btnNuevoSeguimiento_Click(object sender, EventArgs e)
        {
            Session["Navegar"] = new Navegar(enumModoNavegar.SoloMenuOpcion, Request.Url.PathAndQuery);
            Response.Redirect("Default.aspx?IdControl=EvaluacionEmpSeguimientoUC&Modo=I&CodEvaluacion=" + Encriptar.Encripta(sCodEvaluacion) + "&CodEmpleado=" + Encriptar.Encripta(sCodEmpleado) + "&Secuencia=" + Encriptar.Encripta(sSecuencia));
        }

        #region "Docente anual"

        // Carga controles docente anual
        private void CargarControlesDocenteAnual()
        {
            // Sets the mode for the whole control: only evaluation class 2 with type 5 enters
            // annual-teacher mode, and every other combination uses the regular panels. The period
            // dates are filled in both modes.
            decimal codEvaluacion = Convert.ToDecimal(sCodEvaluacion);

            using (var ePrc = new ED.Proceso.EvaluacionPrc(Motor))
            {
                ePrc.Seleccionar(codEvaluacion);
                if (ePrc.CodEvaluacionClase == 2 && ePrc.CodEvaluacionTipo == 5) // Código Clase : 2-Ascenso | Código Tipo : 5- Docente Anual
                {
                    // Here the full closing timestamp is compared with the current time, and the
                    // grading button is disabled before the ApplicationException ends the first
                    // load in Page_Load.
                    if (ePrc.FechaCierre < DateTime.Now)
                    {
                        btnGuardarAnual.Enabled = false;
                        throw new ApplicationException(string.Format("No se puede calificar. El proceso se cerro el {0}", ePrc.FechaCierre.ToShortDateString()));
                    }

                    // Every list loader and SeleccionaAtributo later tests txtEsDocenteAnual =
                    // "1"; it is set only after the closing-date check has passed.
                    txtEsDocenteAnual.Text = "1";
                    decimal codEmpleado = Convert.ToDecimal(sCodEmpleado);
                    decimal secuencia = Convert.ToDecimal(sSecuencia);
                    // The configured code is placed in txtCodAtributoTipoComportamentales, with
                    // "1" as default.
                    txtCodAtributoTipoComportamentales.Text = Motor.LeerConfiguracion(6188, "1");
                    using (var eePrc = new EvaluacionEmpleado2Prc(Motor))
                    {
                        eePrc.Seleccionar(codEvaluacion, codEmpleado, secuencia);
                        // An evaluation in state "A" cannot be graded, and this exception stops
                        // loading in the same way as the closed-process case.
                        if (eePrc.Estado == "A")
                        {
                            btnGuardarAnual.Enabled = false;
                            throw new ApplicationException("No se puede calificar. La evaluación de este empleado fue anulada");
                        }

                        // Loads the model attributes for this annual evaluation before the
                        // progress, days, evaluators and pending attributes are shown.
                        eePrc.CargarAtributosModeloDocentesAnual(codEvaluacion, codEmpleado, secuencia);
                        pnlPorcentajeAnterior.Visible = false;
                        CargarProgressBar(codEvaluacion, codEmpleado, secuencia);
                        pnlPorcentaje.Visible = true;
                        txtDiasEvaluados.Text = eePrc.DiasEvaluacionEmpleado(codEmpleado, ePrc.FechaIni, ePrc.FechaFin).ToString();
                        // The notification date box is filled only when a date is stored.
                        if (eePrc.FechaNotiResultados.HasValue)
                            txtFechaNotificacion.Text = eePrc.FechaNotiResultados.Value.ToShortDateString();
                        pnlDiasEvaluados.Visible = true;
                        txtEvaluadores.Text = eePrc.ObtenerHistorialEvaluadores(codEvaluacion, codEmpleado, secuencia, ePrc.FechaIni);
                        txtPendientes.Text = eePrc.ObtenerAtributosPendientes(codEvaluacion, codEmpleado, secuencia);
                        pnlEvaluadores.Visible = true;
                        pnlPendientes.Visible = true;
                        pnlCriterios.Visible = true;

                        // SeleccionaAtributo reads the visibility of these two panels to choose
                        // its branch.
                        pnlCalificacionPeriodoPrueba.Visible = false;
                        pnlCalificacionAnual.Visible = true;
                    }
                }
                else
                {
                    txtEsDocenteAnual.Text = "0";
                    pnlPorcentaje.Visible = false;
                    pnlDiasEvaluados.Visible = false;
                    pnlEvaluadores.Visible = false;
                    pnlPendientes.Visible = false;
                    pnlContribucion.Visible = false;
                    pnlCriterios.Visible = false;
                    pnlCalificacionPeriodoPrueba.Visible = true;
                    pnlCalificacionAnual.Visible = false;
                }

                // The dates are set in both modes but are not reached when an exception was thrown
                // above.
                txtFechaIni.Text = ePrc.FechaIni.ToShortDateString();
                txtFechaFin.Text = ePrc.FechaFin.ToShortDateString();
                txtFechaCierre.Text = ePrc.FechaCierre.ToShortDateString();
            }
        }

        /// <summary>
        /// Fills the advanced and agreed percentages; it is called again after each change that can
        /// affect them.
        /// </summary>
        private void CargarProgressBar(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            using (var eePrc = new EvaluacionEmpleado2Prc(Motor))
            {
                txtPorcentajeNumero.Text = eePrc.PorcentajeAvanzado(codEvaluacion, codEmpleado, secuencia).ToString();
                txtPorcentajeConcertado.Text = eePrc.PorcentajeConcertado(codEvaluacion, codEmpleado, secuencia).ToString();
            }
        }

        /// <summary>
        /// Clears the contribution text and reloads the contribution choices for the attribute
        /// through UtilUC.CargarLista.
        /// </summary>
        private void CargarListaContribucion(decimal codAtributo)
        {
            txtContribucion.Text = string.Empty;
            var ls = _clasesGeneralesPrc.CargarListaContribucion(codAtributo, false, true, false);
            UtilUC.CargarLista(ddlContribucion, ls);
        }

        protected void ddlContribucion_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Shows the description of the chosen contribution; an empty selection leaves the box
            // empty.
            try
            {
                txtContribucion.Text = string.Empty;
                if (!string.IsNullOrWhiteSpace(ddlContribucion.SelectedValue))
                    txtContribucion.Text = _clasesGeneralesPrc
                        .ValidarContribucionDescripcion(ddlContribucion.SelectedValue, true);                
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EL", "EvaluacionEmpleadoUC");
            }
        }

        /// <summary>
        /// Refreshes everything tied to the selected attribute. It always rebinds the linked
        /// evidences first. In regular mode it then loads the compliance rows and, for
        /// non-quantifiable attributes, the observation. In annual-teacher mode it loads the stored
        /// grading, contribution, criteria, associated behaviours and totals instead.
        /// </summary>
        private void SeleccionaAtributo()
        {
            cargarEvidenciasAtributo();
            if (this.pnlCalificacionPeriodoPrueba.Visible == true)
            {
                cargarCumplimientos();
                // cargarCumplimientos runs first, so the grid is bound before
                // ValidaAtributoCuantificable toggles its score column.
                if (ValidaAtributoCuantificable() == false)
                    cargarObservacion();
            }
            else
            {
                if (txtEsDocenteAnual.Text == "1")
                {
                    // Old contribution, criteria and behaviour data are cleared before the new
                    // attribute is read.
                    txtContribucion.Text = string.Empty;
                    txtCriterios.Text = string.Empty;
                    dgConductasAsociadas.DataSource = null;
                    using (var eePrc = new EvaluacionEmpleado2Prc(Motor))
                    {
                        // When Validar.EsNumero rejects the selection, attribute code 0 is used.
                        var codAtributo = Validar.EsNumero(ddlAtributo.SelectedValue) ? Convert.ToDecimal(ddlAtributo.SelectedValue) : 0;
                        var ca = eePrc.SeleccionarCalificacionAtributo(Convert.ToDecimal(sCodEvaluacion), Convert.ToDecimal(sCodEmpleado),
                            Convert.ToDecimal(sSecuencia), -1M, codAtributo).FirstOrDefault();
                        // ca is used directly, so the lookup must return an item for the
                        // attribute.
                        pnlContribucion.Visible = ca.AplicaContribucion;
                        if (ca.AplicaContribucion)
                        {
                            CargarListaContribucion(codAtributo);
                            txtContribucion.Text = ca.Contribucion;
                        }
                        txtCriterios.Text = ca.Criterios;
                        
                        txtObservaciones.Text = ca.Observaciones;

                        // Seleccionar loads the employee evaluation so CodCargoEmpresaEval is
                        // available for the behaviour query.
                        eePrc.Seleccionar(Convert.ToDecimal(sCodEvaluacion), Convert.ToDecimal(sCodEmpleado), Convert.ToDecimal(sSecuencia));
                        dgConductasAsociadas.DataSource = eePrc
                            .CargarConductasAsociadas(ca.CodAtributo, eePrc.CodCargoEmpresaEval);
                        dgConductasAsociadas.DataBind();

                        // The totals load last and also reset the score boxes for the new
                        // attribute.
                        CargarCalificacionDocentesAnual();
                    }
                }
            }
        }

        /// <summary>
        /// Stores the grading of the selected attribute, then refreshes the pending attributes,
        /// progress and totals from the stored data.
        /// </summary>
        protected void btnGuardarAnual_Click(object sender, EventArgs e)
        {
            try
            {
                decimal codEvaluacion = Convert.ToDecimal(sCodEvaluacion);
                decimal codEmpleado = Convert.ToDecimal(sCodEmpleado);
                decimal secuencia = Convert.ToDecimal(sSecuencia);
                using (var eePrc = new EvaluacionEmpleado2Prc(Motor))
                {
                    // A comma in the score is turned into a dot before it is sent, so "4,5"
                    // becomes "4.5"; the percentage is sent as typed.
                    eePrc.ActualizarCalificacionDocentesAnual(codEvaluacion, codEmpleado, secuencia, ddlAtributo.SelectedValue,
                        ddlTipo.SelectedValue, ddlGrupo.SelectedValue, txtPorcentajeAtributoTipo.Text, 
                        (txtPuntajeAtributo.Text.Contains(",") ? txtPuntajeAtributo.Text.Replace(",",".") : txtPuntajeAtributo.Text),
                        txtContribucion.Text, txtCriterios.Text, txtObservaciones.Text);
                    txtPendientes.Text = eePrc.ObtenerAtributosPendientes(codEvaluacion, codEmpleado, secuencia);
                    CargarProgressBar(codEvaluacion, codEmpleado, secuencia);
                    CargarCalificacionDocentesAnual();
                    lblMensajes.Text = "Datos Guardados";
                }                
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EL", "EvaluacionEmpleadoUC");
            }
        }

        /// <summary>
        /// The type percentage is saved as soon as it changes; the progress and totals are then
        /// reloaded, which replaces the boxes with the stored values.
        /// </summary>
        protected void txtPorcentajeAtributoTipo_TextChanged(object sender, EventArgs e)
        {
            try
            {
                decimal codEvaluacion = Convert.ToDecimal(sCodEvaluacion);
                decimal codEmpleado = Convert.ToDecimal(sCodEmpleado);
                decimal secuencia = Convert.ToDecimal(sSecuencia);
                using (var eePrc = new EvaluacionEmpleado2Prc(Motor))
                {
                    eePrc.ActualizarPorcentajeAtributoTipo(codEvaluacion, codEmpleado, secuencia, ddlAtributo.SelectedValue, 
                        ddlTipo.SelectedValue, ddlGrupo.SelectedValue, txtPorcentajeAtributoTipo.Text);
                    CargarProgressBar(codEvaluacion, codEmpleado, secuencia);
                }
                CargarCalificacionDocentesAnual();
                lblMensajes.Text = "Datos Guardados";
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EL", "EvaluacionEmpleadoUC");
            }
        }

        /// <summary>
        /// Recomputes and shows the totals when the score changes, and reports any calculation
        /// error in the label.
        /// </summary>
        protected void txtPuntajeAtributo_TextChanged(object sender, EventArgs e)
        {
            try
            {
                CalcularCalificacionDocentesAnual();
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EL", "EvaluacionEmpleadoUC");
            }
        }

        /// <summary>
        /// Asks EvaluacionEmpleado2Prc for recomputed percentages, averages, weightings and final
        /// grades from the typed percentage and score, and writes them back into the boxes.
        /// </summary>
        private void CalcularCalificacionDocentesAnual()
        {            
            // Returns without change when Validar.EsNumero rejects either box or when the
            // percentage is 0.
            if (!Validar.EsNumero(txtPorcentajeAtributoTipo.Text) || !Validar.EsNumero(txtPuntajeAtributo.Text)) return;
            if (Convert.ToDecimal(txtPorcentajeAtributoTipo.Text) == 0) return;
            try
            {
                decimal codEvaluacion = Convert.ToDecimal(sCodEvaluacion);
                decimal codEmpleado = Convert.ToDecimal(sCodEmpleado);
                decimal secuencia = Convert.ToDecimal(sSecuencia);
                using (var eePrc = new EvaluacionEmpleado2Prc(Motor))
                {
                    // Calcular
                    var r = eePrc.CalcularCalificacionDocentesAnual(codEvaluacion, codEmpleado, secuencia, ddlAtributo.SelectedValue, 
                        ddlTipo.SelectedValue,ddlGrupo.SelectedValue, txtPorcentajeAtributoTipo.Text, txtPuntajeAtributo.Text);

                    // Mostrar                    
                    txtPorcentajeAtributoTipo.Text = r.PorcentajeAtributoTipo.ToString();
                    txtPuntajeAtributo.Text = r.PuntajeAtributo.ToString();
                    txtPromedioAtributoTipo.Text = r.PromedioAtributoTipo.ToString();
                    txtPonderacionAtributoTipo.Text = r.PonderacionAtributoTipo.ToString();
                    txtCalificacionFuncionales.Text = r.CalificacionFuncionales.ToString();
                    txtCalificacionComportamentales.Text = r.CalificacionComportamentales.ToString();
                    txtCalificacionFinal.Text = r.CalificacionFinal.ToString();
                    // The valuation text is looked up only for a non-zero valuation code;
                    // otherwise the box keeps its previous text.
                    if (r.CodValoracion != 0)
                    {
                        txtValoracion.Text = _clasesGeneralesPrc.ValidarEvaluacionValoracion(r.CodValoracion.ToString(), true);
                    }
                }
            }
            catch
            {
                // On failure the derived boxes are cleared so no stale totals remain, and the
                // exception is rethrown to the calling handler.
                txtPromedioAtributoTipo.Text = string.Empty;
                txtPonderacionAtributoTipo.Text = string.Empty;
                txtCalificacionFuncionales.Text = string.Empty;
                txtCalificacionComportamentales.Text = string.Empty;
                txtCalificacionFinal.Text = string.Empty;
                txtValoracion.Text = string.Empty;
                throw;
            }
        }

        /// <summary>
        /// Reloads the stored grading for the selected group, type and attribute, together with the
        /// group totals and the final totals.
        /// </summary>
        private void CargarCalificacionDocentesAnual()
        {
            // All boxes are emptied first, so an incomplete selection leaves them blank after the
            // early return below.
            txtPorcentajeAtributoTipo.Text = String.Empty;
            txtPuntajeAtributo.Text = String.Empty;
            txtPromedioAtributoTipo.Text = String.Empty;
            txtPonderacionAtributoTipo.Text = String.Empty;
            txtCalificacionFuncionales.Text = string.Empty;
            txtCalificacionComportamentales.Text = string.Empty;
            txtCalificacionFinal.Text = string.Empty;
            txtValoracion.Text = string.Empty;
            
            if (!Validar.EsNumero(ddlAtributo.SelectedValue) || !Validar.EsNumero(ddlTipo.SelectedValue) || !Validar.EsNumero(ddlGrupo.SelectedValue))
                return;

            decimal codEvaluacion = Convert.ToDecimal(sCodEvaluacion);
            decimal codEmpleado = Convert.ToDecimal(sCodEmpleado);
            decimal secuencia = Convert.ToDecimal(sSecuencia);
            using (var eePrc = new EvaluacionEmpleado2Prc(Motor))
            {
                // Two configured group codes choose which groups fill the two group-grade boxes;
                // with the default "0" and no group 0, both boxes show "0".
                decimal codAtributoGrupoFuncionales = Convert.ToDecimal(Motor.LeerConfiguracion(6185, "0"));
                decimal codAtributoGrupoComportamentales = Convert.ToDecimal(Motor.LeerConfiguracion(6186, "0"));
                var lsCalAtrGrupo = eePrc.SeleccionarCalificacionAtributoGrupo(codEvaluacion, codEmpleado, secuencia);
                // Walks from group to type to attribute in the stored grading; each FirstOrDefault
                // result is used directly, so the selected codes must exist in the stored data.
                var aPrc = lsCalAtrGrupo
                    .Where(x => x.CodAtributoGrupo == Convert.ToDecimal(ddlGrupo.SelectedValue)).FirstOrDefault();
                var aPrc2 = aPrc.CalificacionAtributoTipoLista
                    .Where(x => x.CodAtributoTipo == Convert.ToDecimal(ddlTipo.SelectedValue)).FirstOrDefault();
                var aPrc3 = aPrc2.CalificacionAtributoLista
                    .Where(x => x.CodAtributo == Convert.ToDecimal(ddlAtributo.SelectedValue)).FirstOrDefault();

                var ceFinal = eePrc.SeleccionarCalificacionFinal(codEvaluacion, codEmpleado, secuencia);

                txtPorcentajeAtributoTipo.Text = aPrc2.Porcentaje.ToString();
                txtPuntajeAtributo.Text = aPrc3.Puntaje.ToString();
                txtPromedioAtributoTipo.Text = aPrc2.Promedio.ToString();
                txtPonderacionAtributoTipo.Text = aPrc2.Ponderacion.ToString();

                txtCalificacionFuncionales.Text = "0";
                var caFun = lsCalAtrGrupo.Where(x => x.CodAtributoGrupo == codAtributoGrupoFuncionales).FirstOrDefault();
                if (caFun != null)
                    txtCalificacionFuncionales.Text = caFun.Calificacion.ToString();
                txtCalificacionComportamentales.Text = "0";
                var caComp = lsCalAtrGrupo.Where(x => x.CodAtributoGrupo == codAtributoGrupoComportamentales).FirstOrDefault();
                if (caComp != null)
                    txtCalificacionComportamentales.Text = caComp.Calificacion.ToString();
                // The final grade is always shown, while its valuation text is added only when
                // ceFinal.Existe is true.
                txtCalificacionFinal.Text = ceFinal.Calificacion.ToString();
                if (ceFinal.Existe)
                {
                    txtValoracion.Text = _clasesGeneralesPrc.ValidarEvaluacionValoracion(ceFinal.CodEvaluacionValoracion.ToString(), true);
                }
                // AplicaCalificacion drives the check box (inverted) and shows or enables the
                // score controls and the save button.
                chkNoAplicaCalificacion.Checked = !aPrc3.AplicaCalificacion;
                pnlControlesCalificacion.Visible = aPrc3.AplicaCalificacion;
                txtPorcentajeAtributoTipo.Enabled = aPrc3.AplicaCalificacion;
                txtPuntajeAtributo.Enabled = aPrc3.AplicaCalificacion;
                btnGuardarAnual.Enabled = aPrc3.AplicaCalificacion;
            }
        }

        /// <summary>
        /// Binds an ElementoTextoValor list, with Texto as the displayed text and Valor as the item
        /// value.
        /// </summary>
        private void CargarLista(DropDownList ddl, List<ElementoTextoValor> lista)
        {
            ddl.DataSource = lista;
            ddl.DataTextField = "Texto";
            ddl.DataValueField = "Valor";
            ddl.DataBind();
        }

        /// <summary>
        /// Stores whether the selected attribute is graded, then refreshes the progress, pending
        /// attributes and totals.
        /// </summary>
        protected void chkNoAplicaCalificacion_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                decimal codEvaluacion = Convert.ToDecimal(sCodEvaluacion);
                decimal codEmpleado = Convert.ToDecimal(sCodEmpleado);
                decimal secuencia = Convert.ToDecimal(sSecuencia);
                using (var eePrc = new EvaluacionEmpleado2Prc(Motor))
                {
                    if (chkNoAplicaCalificacion.Checked)
                        eePrc.AplicaCalificacionDocentesAnual(codEvaluacion, codEmpleado, secuencia, ddlAtributo.SelectedValue, 
                        ddlTipo.SelectedValue, ddlGrupo.SelectedValue, false);
                    else
                        eePrc.AplicaCalificacionDocentesAnual(codEvaluacion, codEmpleado, secuencia, ddlAtributo.SelectedValue, 
                        ddlTipo.SelectedValue, ddlGrupo.SelectedValue, true);
                    txtPorcentajeNumero.Text = eePrc.PorcentajeAvanzado(codEvaluacion, codEmpleado, secuencia).ToString();
                    txtPendientes.Text = eePrc.ObtenerAtributosPendientes(codEvaluacion, codEmpleado, secuencia);
                    CargarCalificacionDocentesAnual();
                    pnlControlesCalificacion.Visible = !chkNoAplicaCalificacion.Checked;
                }
            }
            catch (Exception ex)
            {
                // On failure the check box is flipped back to its previous state, so it stays in
                // line with the stored value.
                chkNoAplicaCalificacion.Checked = !chkNoAplicaCalificacion.Checked;
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EL", "EvaluacionEmpleadoUC");
            }
        }

        /// <summary>
        /// Saves the notification date text as typed whenever the box changes.
        /// </summary>
        protected void txtFechaNotificacion_TextChanged(object sender, EventArgs e)
        {
            try
            {
                decimal codEvaluacion = Convert.ToDecimal(sCodEvaluacion);
                decimal codEmpleado = Convert.ToDecimal(sCodEmpleado);
                decimal secuencia = Convert.ToDecimal(sSecuencia);
                using (var eePrc = new EvaluacionEmpleado2Prc(Motor))
                {
                    eePrc.ActualizarFechaNotificacionResultados(codEvaluacion, codEmpleado, secuencia, txtFechaNotificacion.Text);
                }
                lblMensajes.Text = "Datos Guardados";
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EL", "EvaluacionEmpleadoUC");
            }
        }

        #endregion "Docente anual"
    }
}
