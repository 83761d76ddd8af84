/*
 * Lets a user add or edit one commitment (compromiso) of an employee's performance evaluation
 * inside an ASP.NET user control. Page_Load reads CodEvaluacion, CodEmpleado, Secuencia, Modo,
 * Estado and dCodCompromiso from the request and fills the dropdowns; in update mode it also loads
 * the stored row and its evidence and improvement-plan grids. The evaluation date in sFecha, its
 * year iAnoFecha and the cut-over date dtFechaNuevoDecreto choose which panel, boxes and score
 * rules apply. The laboral and comportamental types are told apart by the codes read from
 * configuration keys 6110 and 6111. btnAceptar_Click runs ValidaDatos, the score checks and
 * Get_Compromiso, then inserts or updates through EvalEmpleadoCompromisoBD and redirects back to
 * the employee's evaluation. Every request rebuilds Motor and rereads the evaluation date before
 * any handler runs, and panel visibility plus the "Ant" boxes carry state between postbacks.
 */
using System;
using System.Diagnostics;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using EVROLIN.HG.BD;
using EvbeLio.ED.BD;
using EVROLIN.HG.Web;
using EvbeLio.EL.BD;
using EVROLIN.HG.Comun;
using EvbeLio.ED.Web;

using EvaluacionLsSel = EvbeLio.EL.BD.EvaluacionLsSel;
namespace EvbeLio.EL
{
    public class EvaluacionEmpleadoCompromisoAdministrativo : System.Web.UI.UserControl
    {
        /// <summary>
        /// Data-access context rebuilt in every Page_Load from the Certificado held in session.
        /// Every BD helper, lookup list and LeerConfiguracion call in this control goes through it.
        /// ASP.NET runs Page_Load before control event handlers, so the handlers can rely on it
        /// being set.
        /// </summary>
        Motor Motor;

        /// <summary>
        /// Employee lookup by code, built in Page_Load on the same Motor.
        /// txtCodEmpleado_TextChanged treats an empty result from Valor as an employee that does
        /// not exist.
        /// </summary>
        private BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;

        /// <summary>
        /// Request mode. "U" loads and updates an existing commitment and "I" inserts a new one.
        /// With any other value btnAceptar_Click still validates, but neither write branch runs.
        /// </summary>
        string sModo;
        /// <summary>
        /// Evaluation status from the Estado parameter. Only "H" is acted on: it disables
        /// btnAceptar for the whole request.
        /// </summary>
        string sEstado;
        /// <summary>
        /// Commitment text last produced by Get_Compromiso. It starts null on each request and gets
        /// a value only after that method has run.
        /// </summary>
        string sCompromiso;
        /// <summary>
        /// Evaluation date, reread in every Page_Load. It is compared with dtFechaNuevoDecreto to
        /// choose between the old and the new panel.
        /// </summary>
        DateTime sFecha;
        /// <summary>
        /// Fixed cut-over date. Evaluations dated on or after it use pnlVersionNueva; earlier ones
        /// from 2011 on use pnlVersionVieja.
        /// </summary>
        DateTime dtFechaNuevoDecreto;
        /// <summary>
        /// Calendar year of sFecha, tested against 2011 and 2017 throughout. A date such as
        /// 2017-01-20 has iAnoFecha 2017 but is still before dtFechaNuevoDecreto. It therefore gets
        /// the old panel together with every rule guarded by iAnoFecha &gt;= 2017.
        /// </summary>
        int iAnoFecha;
        /// <summary>
        /// Both fields are hidden by locals of the same name in btnAceptar_Click and
        /// ActualizacionAutomatica, so inside those methods the names refer to the locals.
        /// </summary>
        decimal dCalificacionAcumulada;
        decimal dPuntajeAcumulado;

        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected TextBox txtEmpleado;
        protected TextBox txtSecuencia;
        protected DropDownList ddlCodEvaluacion;
        protected DropDownList ddlCodAtributoTipo;
        /// <summary>
        /// pnlVersionVieja and pnlVersionNueva are switched by CargaAtributos. ValidaDatos,
        /// Get_Compromiso and btnAceptar_Click read them to know which set of boxes holds the
        /// commitment. Their Visible values survive postbacks through view state.
        /// </summary>
        protected Panel pnlVersionVieja;
        protected DropDownList ddlCodAtributo;
        protected TextBox txtCompromisoEditado;
        protected TextBox txtMeta;
        protected Panel pnlVersionNueva;
        /// <summary>
        /// Inside the new panel, CargaAtributos shows this attribute-dropdown panel for the
        /// comportamental type. It shows pnlCompromisoMetaVersionNueva, with free-text commitment
        /// and meta, for the laboral type.
        /// </summary>
        protected Panel pnlCodAtributoVersionNueva;
        protected Label lblCompromisoCombo;
        protected DropDownList ddlCodAtributoVersionNueva;
        protected Panel pnlCompromisoMetaVersionNueva;
        protected Label lblCompromisoCajaTexto;
        protected TextBox txtCompromisoVersionNueva;
        protected Label lblMeta;
        protected TextBox txtMetaVersionNueva;
        protected Panel pnlDefinicionConducta;
        protected Label lblDefinicion;
        protected TextBox txtDefinicion;
        protected Label lblConducta;
        protected TextBox txtConducta;
        protected Panel pnlMotivoAjuste;
        protected DropDownList ddlMotivoAjuste;
        protected TextBox txtFechaAjuste;
        protected TextBox txtFechaMeta;
        protected Panel pnlCriterio;
        protected Label lblCriterios;
        protected TextBox txtCriterio;
        protected Panel pnlPuntaje;
        protected Label lblPuntaje;
        protected TextBox txtPuntaje;
        /// <summary>
        /// Puntaje as loaded by CargarDatos. btnAceptar_Click subtracts it from the sequence total
        /// so that the row being edited is not counted twice against the 100 cap.
        /// </summary>
        protected TextBox txtPuntajeAnt;
        protected Panel pnlCalificacionLaboral;
        protected Label lblCalificacionLaboral;
        protected TextBox txtCalificacionLaboral;
        /// <summary>
        /// Laboral calificación as loaded by CargarDatos. btnAceptar_Click subtracts it from the
        /// evaluation's calificación total for the same reason; an empty box counts as 0 there.
        /// </summary>
        protected TextBox txtCalificacionAntLaboral;
        protected Panel pnlCalificacionComportamental;
        protected Label lblCalificacionComportamental;
        /// <summary>
        /// Level list filled by CargarNivelesdeDesarrollo. Its value is copied into
        /// txtCalificacionComportamental. That box is disabled for the comportamental type, so this
        /// dropdown is how the grade is chosen.
        /// </summary>
        protected DropDownList ddlCalificacion;
        protected Label Label1;
        protected TextBox txtCalificacionComportamental;
        protected TextBox txtCalificacionAntComportamental;
        /// <summary>
        /// In insert mode, a successful save with this box checked clears fields and stays on the
        /// page instead of redirecting. Page_Load hides it in update mode.
        /// </summary>
        protected CheckBox chkContinuarInsertando;
        protected Button btnAceptar;
        protected Label lblMensajes;
        protected Panel pnlEvidencia;
        protected Label lblEvidencia;
        protected Button btnEvidencia;
        protected DataGrid dgEvaluacionEmpleadoCompromisoEvidencia;
        protected Panel pnlPlanMejoramiento;
        protected Label lblMejoramiento;
        protected Button btnMejoramiento;
        protected DataGrid dgMejoramiento;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Rebuilt on every request, postbacks included, because instance fields do not survive
            // between requests. The cast expects the session to hold a Certificado under that key.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);

            sModo = Page.Request.Params["Modo"];
            sEstado = Page.Request.Params["Estado"];

            //Se verifica si la evaluación esta en estado Abierta, sino deshabilitar el boton de guardar 
            if (sEstado == "H")
            {
                btnAceptar.Enabled = false;
            }

            // Registers the client scripts for the search popup and the delete confirmation on
            // every request. The keys "Buscar" and "ConfirmarEliminar" make each script register
            // once per page.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());

            // Wires the search button to the script returned by BuscarEDJs.BuscarEmpleado_VIPPIl,
            // which is given the client IDs of the employee code box and the name box.
            btnCodEmpleado.Attributes.Add("onclick", BuscarEDJs.BuscarEmpleado_VIPPIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));

            // Read on every request, not only the first, because CargaAtributos, the validators
            // and btnAceptar_Click all branch on sFecha and iAnoFecha. A missing or non-numeric
            // CodEvaluacion makes decimal.Parse throw here, before anything else loads.
            using (EvaluacionEmpleado2BD objEE = new EvaluacionEmpleado2BD(Motor))
            {
                sFecha = Convert.ToDateTime(objEE.ObtenerFechaEvaluacion(decimal.Parse(Page.Request.Params["CodEvaluacion"])));
            }    
            dtFechaNuevoDecreto = new DateTime(2017, 02, 01);
            iAnoFecha = sFecha.Year;

            // First load only. Later postbacks keep dropdown contents and box texts from view
            // state and posted values, and refilling them here would overwrite the user's edits.
            if (!Page.IsPostBack)
            {
                // Parsing and reprinting normalizes the code text before it is shown and passed to
                // the lookups, for example "0042" becomes "42". A non-numeric CodEmpleado throws.
                txtCodEmpleado.Text = decimal.Parse(Page.Request.Params["CodEmpleado"]) + "";

                txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
               
                // Must run before the selection below, because it rebinds ddlCodEvaluacion with
                // the evaluations of the employee in txtCodEmpleado.
                CargaEvaluacionesEmpleado();      

                // Selects the requested evaluation. When CodEvaluacion is not among this
                // employee's evaluations, FindByValue gives null and IndexOf returns -1.
                ddlCodEvaluacion.SelectedIndex = ddlCodEvaluacion.Items.IndexOf(ddlCodEvaluacion.Items.FindByValue(Page.Request.Params["CodEvaluacion"]));
                txtSecuencia.Text = decimal.Parse(Page.Request.Params["Secuencia"]) + "";

                decimal codigoLaboral;
                decimal codigoComportamental;
             
                // Before 2011 every commitment type is offered and the Criterio field is shown.
                // From 2011 on, the type list is built with filter value 3 and the criterion is
                // hidden.
                if (iAnoFecha < 2011)
                {
                    CompromisoTipoLsSel objTipoCompromiso = new CompromisoTipoLsSel(Motor, false);
                    objTipoCompromiso.CargarDatos();
                    ddlCodAtributoTipo.DataSource = objTipoCompromiso.DataSource;
                    ddlCodAtributoTipo.DataTextField = objTipoCompromiso.DataTextField;
                    ddlCodAtributoTipo.DataValueField = objTipoCompromiso.DataValueField;
                    ddlCodAtributoTipo.DataBind();

                    // CargaAtributos reads ddlCodAtributoTipo.SelectedValue, so it must follow the
                    // DataBind above. Right after binding, a DropDownList reports its first item
                    // as selected, so attributes load for the first type.
                    CargaAtributos();

                    lblCriterios.Visible = true;
                    txtCriterio.Visible = true;
                }
                else
                {
                    decimal seleccionarFiltro = 3;
                    CompromisoTipoLsSel objTipoCompromiso = new CompromisoTipoLsSel(Motor, false, seleccionarFiltro);
                    objTipoCompromiso.CargarDatos();
                    ddlCodAtributoTipo.DataSource = objTipoCompromiso.DataSource;
                    ddlCodAtributoTipo.DataTextField = objTipoCompromiso.DataTextField;
                    ddlCodAtributoTipo.DataValueField = objTipoCompromiso.DataValueField;
                    ddlCodAtributoTipo.DataBind();

                    CargaAtributos();

                    // Filled with "No Aplica" while hidden. ValidaDatos rejects an empty
                    // criterion, so this text lets validation pass, and it is the text that gets
                    // stored. In update mode CargarDatos overwrites it with the stored criterion.
                    txtCriterio.Text = "No Aplica";
                    lblCriterios.Visible = false;
                    txtCriterio.Visible = false;
                }

                // Type codes are read from configuration keys 6110 (codigoLaboral) and 6111
                // (codigoComportamental), with "0" as default. They are parsed and compared with
                // the type dropdown as text, so the configured value and the dropdown value must
                // print identically, for example 5 and "5".
                codigoLaboral = decimal.Parse(Motor.LeerConfiguracion(6110, "0"));
                codigoComportamental = decimal.Parse(Motor.LeerConfiguracion(6111, "0"));

                // Update mode loads the stored row, then its evidence grid and its
                // improvement-plan grid. CargarDataGridEvidencia takes the sequence before the
                // commitment code; CargarDataGridMejoramiento takes it after.
                if (sModo == "U")
                {
                    CargarDatos(decimal.Parse(Page.Request.Params["CodEvaluacion"]), decimal.Parse(Page.Request.Params["CodEmpleado"]), decimal.Parse(Page.Request.Params["Secuencia"]), decimal.Parse(Page.Request.Params["dCodCompromiso"]));

                    CargarDataGridEvidencia(decimal.Parse(Page.Request.Params["CodEvaluacion"]), decimal.Parse(Page.Request.Params["CodEmpleado"]), decimal.Parse(Page.Request.Params["Secuencia"]), decimal.Parse(Page.Request.Params["dCodCompromiso"]));

                    CargarDataGridMejoramiento(decimal.Parse(Page.Request.Params["CodEvaluacion"]), decimal.Parse(Page.Request.Params["CodEmpleado"]), decimal.Parse(Page.Request.Params["dCodCompromiso"]), decimal.Parse(Page.Request.Params["Secuencia"]));

                    // Evidence is keyed by dCodCompromiso, which only update requests carry in
                    // this control, so the evidence panel and grid are shown here.
                    pnlEvidencia.Visible = true;
                    dgEvaluacionEmpleadoCompromisoEvidencia.Visible = true;

                    chkContinuarInsertando.Visible = false;

                    // From 2017 on, the improvement-plan grid is shown and both the type and
                    // attribute dropdowns are locked, so an edit cannot move the commitment to
                    // another type or attribute. The adjustment-reason list is also loaded and
                    // shown.
                    if (iAnoFecha >= 2017)
                    {
                        lblMejoramiento.Visible = false;
                        pnlPlanMejoramiento.Visible = true;
                        dgMejoramiento.Visible = true;

                        ddlCodAtributoTipo.Enabled = false;
                        ddlCodAtributoVersionNueva.Enabled = false;

                        using (EvaluacionEmpleado2BD objEE = new EvaluacionEmpleado2BD(Motor))
                        {
                            ddlMotivoAjuste.DataSource = objEE.MotivosAjusteCompromiso();
                            ddlMotivoAjuste.DataBind();

                            pnlMotivoAjuste.Visible = true;

                            decimal codMotivoAjusteManual = decimal.Parse(Motor.LeerConfiguracion(6087, "0"));
                            // Right after binding, SelectedValue is the first reason. When that
                            // equals the code under key 6087 (codMotivoAjusteManual), the
                            // adjustment date is disabled. ddlMotivoAjuste_SelectedIndexChanged
                            // applies the same rule when the user picks another reason.
                            if (ddlMotivoAjuste.SelectedValue.ToString() == codMotivoAjusteManual.ToString())
                            {
                                txtFechaAjuste.Enabled = false;
                            }

                            // When the evaluation's motive code for this sequence equals the code
                            // under key 6089 (codPrimerSeguimiento), the puntaje box is disabled,
                            // so only the calificación can be changed.
                            decimal dCodEvaluacionMotivo = objEE.ObtenerCodEvaluacionMotivo(decimal.Parse(Page.Request.Params["CodEvaluacion"]), decimal.Parse(Page.Request.Params["CodEmpleado"]), decimal.Parse(Page.Request.Params["Secuencia"]));
                            decimal codPrimerSeguimiento = decimal.Parse(Motor.LeerConfiguracion(6089, "0"));
                            if (dCodEvaluacionMotivo == codPrimerSeguimiento)
                            {
                                txtPuntaje.Enabled = false;
                            }

                            // Shows a warning for an evaluation already in status "C". For the
                            // laboral type it names both puntaje and calificación, except when the
                            // puntaje box was just disabled by the codPrimerSeguimiento rule; then
                            // only the calificación is named. The comportamental type always names
                            // only the calificación. Any other type leaves the message empty.
                            string estadoEvaluacion = objEE.ValidarEstadoEvaluacion(decimal.Parse(Page.Request.Params["CodEvaluacion"]), decimal.Parse(Page.Request.Params["CodEmpleado"]), decimal.Parse(Page.Request.Params["Secuencia"]));
                            if (estadoEvaluacion == "C")
                            {
                                string mensaje = "";
                                if (ddlCodAtributoTipo.SelectedValue == codigoLaboral.ToString())
                                {
                                    if (dCodEvaluacionMotivo == codPrimerSeguimiento)
                                    {
                                        mensaje = "Recuerde que si cambia el valor de la calificación del compromiso debe volver a calificar esta evaluación y las evaluaciones posteriores esta.";
                                    }
                                    else
                                        mensaje = "Recuerde que si cambia el valor del puntaje y la calificación del compromiso debe volver a calificar esta evaluación y las evaluaciones posteriores esta.";
                                }
                                else if (ddlCodAtributoTipo.SelectedValue == codigoComportamental.ToString())
                                 {
                                        mensaje = "Recuerde que si cambia el valor de la calificación del compromiso debe volver a calificar esta evaluación y las evaluaciones posteriores esta.";                                   
                                 }

                                lblMensajes.Text = mensaje;
                               
                            }
                        }
                    }

                }

                // Sets the evidence label text by type but keeps the label hidden in both cases.
                // ddlCodAtributoTipo_SelectedIndexChanged updates the same text on later type
                // changes without touching visibility.
                if (ddlCodAtributoTipo.SelectedValue == codigoLaboral.ToString())
                {
                    lblEvidencia.Text = "Evidencias del Compromiso";
                    lblEvidencia.Visible = false;
                }
                else if (ddlCodAtributoTipo.SelectedValue == codigoComportamental.ToString())
                {
                    lblEvidencia.Text = "Evidencias de la Competencia";
                    lblEvidencia.Visible = false;
                }
               

            }

         } //Termina el pageload
        
        //Método que permite cargar los datos del compromiso en los controles a editar
        private void CargarDatos(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia, decimal dCodCompromiso)
        {                       
            // Query or parse errors are logged through UtilHG.EventoCatch and their message is
            // shown. Controls filled before the error keep their new values.
            try
            {
                EvaluacionEmpleadoCompromisoFiltroDs.filtroDataTable dt;
                EvaluacionEmpleadoCompromisoFiltroDs.filtroRow row;               
                 

                using (EvalEmpleadoCompromisoBD objEvalEmpleadoCompromisoBD = new EvalEmpleadoCompromisoBD(Motor))
                {
                    // Argument order here is commitment code before sequence, the reverse of this
                    // method's own parameter order.
                    objEvalEmpleadoCompromisoBD.SeleccionarFiltro(dCodEvaluacion,dCodEmpleado, dCodCompromiso, dSecuencia);
                    dt = (EvaluacionEmpleadoCompromisoFiltroDs.filtroDataTable)objEvalEmpleadoCompromisoBD.GetDataSourceFiltro;
                }

                // Exactly one row is expected. Zero rows or several rows both show the not-found
                // message and disable saving.
                if (dt.Rows.Count == 1)
                {
                    row = (EvaluacionEmpleadoCompromisoFiltroDs.filtroRow)dt.Rows[0];
                    txtCodEmpleado.Text = row.CODEMPLEADO.ToString();

                    // The type must be selected before CargaAtributos below, which loads the
                    // attributes and switches the panels for the selected type.
                    ddlCodAtributoTipo.SelectedIndex = ddlCodAtributoTipo.Items.IndexOf(ddlCodAtributoTipo.Items.FindByValue(row.CODCOMPROMISOTIPO.ToString()));

                    decimal codigoComportamental = decimal.Parse(Motor.LeerConfiguracion(6111, "0"));

                    // The stored calificación goes to the comportamental box and level dropdown
                    // only for the comportamental type from 2017 on; every other case uses the
                    // laboral box. The else-if tests the exact opposite of the first condition, so
                    // one of the two branches always runs.
                    if (iAnoFecha < 2017 || ddlCodAtributoTipo.SelectedValue.ToString() != codigoComportamental.ToString())
                    {
                        txtCalificacionLaboral.Text = row.CALIFICACION.ToString();
                    }
                    else if (iAnoFecha >= 2017 && ddlCodAtributoTipo.SelectedValue.ToString() == codigoComportamental.ToString())
                    {
                        txtCalificacionComportamental.Text = row.CALIFICACION.ToString();
                        ddlCalificacion.SelectedValue = row.CALIFICACION.ToString();
                        ddlCodAtributoVersionNueva.SelectedValue = row.CODATRIBUTO.ToString();
                    }

                    // Reloads attributes for the stored type. In the old panel ddlCodAtributo is
                    // then positioned on the stored attribute; this is skipped when the list is
                    // empty.
                    CargaAtributos();
                    if (ddlCodAtributo.Items.Count >=1)
                       {
                          ddlCodAtributo.SelectedIndex = ddlCodAtributo.Items.IndexOf(ddlCodAtributo.Items.FindByValue(row.CODATRIBUTO.ToString()));
                       }
                    
                    // The same stored text goes into the old-panel boxes here and into the
                    // new-panel boxes below, so whichever panel CargaAtributos made visible shows
                    // it.
                    txtCompromisoEditado.Text = row.COMPROMISO.ToString();
                    txtMeta.Text = row.META.ToString();
                    // Formatted with the current culture's short date pattern, the same culture
                    // DateTime.Parse uses when btnAceptar_Click reads the box back.
                    txtFechaMeta.Text = row.FECHAMETA.ToShortDateString();

                    // HabilitaCalificaciones runs here, and also inside CargaAtributos, after the
                    // laboral calificación was filled. For a type that is not calificable it sets
                    // txtCalificacionLaboral and txtPuntaje back to "0". The stored puntaje is
                    // assigned on the next line, after this call, so the box shows it.
                    HabilitaCalificaciones();                  

                    txtPuntaje.Text = row.PUNTAJE.ToString();

                    // Copies the displayed values into the Ant boxes, after HabilitaCalificaciones
                    // has run. Example: a sequence total puntaje of 90 that includes this row's 30
                    // becomes 60 in btnAceptar_Click, so a new puntaje of 40 reaches exactly 100
                    // and passes, while 41 fails.
                    if (iAnoFecha < 2017 || ddlCodAtributoTipo.SelectedValue.ToString() != codigoComportamental.ToString())
                    {
                        txtCalificacionAntLaboral.Text = txtCalificacionLaboral.Text;
                    }
                    else if (iAnoFecha >= 2017 && ddlCodAtributoTipo.SelectedValue.ToString() == codigoComportamental.ToString())
                    {
                        txtCalificacionAntComportamental.Text = txtCalificacionComportamental.Text;
                    }
           
                    
                    txtPuntajeAnt.Text = txtPuntaje.Text;

                    // Replaces the "No Aplica" that Page_Load put in the criterion box with the
                    // stored criterion.
                    txtCriterio.Text = row.CRITERIOS.ToString();

                    txtCompromisoVersionNueva.Text = row.COMPROMISO.ToString();
                    txtMetaVersionNueva.Text = row.META.ToString();
                 
                }
                else
                {
                    lblMensajes.Text = "No se ha encontrado información sobre el compromiso";
                    btnAceptar.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
            
        }

        //Permite validar si dentro del listado de compromisos existe unoq eu es estandar
        public string ValidaSiEsEstandar(string compromiso)
        {
            // Returns "N" when the commitment text equals the display text of the selected type,
            // and "S" otherwise. The comparison is exact and case-sensitive, so text that differs
            // only in letter case gives "S". The result is passed to Insertar and Actualizar as
            // the estandar value.
            if (this.ddlCodAtributoTipo.SelectedItem.Text == compromiso)
            {
                return "N";
            }
            else
            {
                
                return "S";
            }
        }

        public int Get_CodigoCompromiso()
        {
            int codigoCompromiso = 0;

            // Returns 0 when ddlCodAtributo has no items. Otherwise it returns the value of
            // ddlCodAtributoTipo, the type dropdown, parsed as int, so a non-integer type value
            // throws.
            if (ddlCodAtributo.Items.Count == 0)//cuando no hay comprimsdos
            {
                codigoCompromiso = 0;
            }

            else//si hay compromisos
            {
                codigoCompromiso =int.Parse(ddlCodAtributoTipo.SelectedItem.Value.ToString());
            }

            return codigoCompromiso;
        }

        //// Metodo que permite extraer la información del combo o del texto digitado.
        public string Get_Compromiso()
        {
            // New panel: the laboral type takes the free-text box and the comportamental type
            // takes the selected attribute's text. An empty source yields "" with a message. A
            // type matching neither configured code leaves sCompromiso as it was.
            if (pnlVersionNueva.Visible)
            {
                string codigoLaboral = Motor.LeerConfiguracion(6110, "0");
                string codigoComportamental = Motor.LeerConfiguracion(6111, "0");

                if (ddlCodAtributoTipo.SelectedValue.ToString() == codigoLaboral)
                {
                    if (txtCompromisoVersionNueva.Text == "")
                    {
                        sCompromiso = "";
                        lblMensajes.Text = "No se encontraron compromisos para el tipo de compromiso, ni se ha editado un compromiso en particular";
                    }
                    else if (txtCompromisoVersionNueva.Text != "")
                    {
                        sCompromiso = txtCompromisoVersionNueva.Text;
                    }
                    // Text longer than 4000 characters is cut to its first 4000 and written back
                    // to the box, the same limit ValidaDatos enforces.
                    if (sCompromiso.Length > 4000)
                    {
                        sCompromiso = sCompromiso.Substring(0, 4000);
                        txtCompromisoVersionNueva.Text = sCompromiso;
                    }
                }
                else if(ddlCodAtributoTipo.SelectedValue.ToString() == codigoComportamental)
                {
                    if (ddlCodAtributoVersionNueva.Items.Count == 0)
                    {
                        sCompromiso = "";
                        lblMensajes.Text = "No se encontraron compromisos para el tipo de compromiso, ni se ha editado un compromiso en particular";
                    }
                    else if (ddlCodAtributoVersionNueva.Items.Count != 0)
                    {
                        sCompromiso = ddlCodAtributoVersionNueva.SelectedItem.ToString();
                    }
                    if (sCompromiso.Length > 4000)
                    {
                        sCompromiso = sCompromiso.Substring(0, 4000);
                        txtCompromisoEditado.Text = sCompromiso;
                    }
                }


            }
            else
            {

                // Old panel: typed text wins over the dropdown. With no attributes and no text the
                // result is "" with a message. Typed text is used whether or not attributes exist.
                // The selected attribute's text is used only when the box is empty and the list
                // has items.
                if (ddlCodAtributo.Items.Count == 0 && txtCompromisoEditado.Text == "")
                {
                    sCompromiso = "";
                    lblMensajes.Text = "No se encontraron compromisos para el tipo de compromiso, ni se ha editado un compromiso en particular";
                }
                else if (ddlCodAtributo.Items.Count == 0 && txtCompromisoEditado.Text != "")
                {
                    sCompromiso = txtCompromisoEditado.Text;
                }
                else if (ddlCodAtributo.Items.Count != 0 && txtCompromisoEditado.Text != "")
                {
                    sCompromiso = txtCompromisoEditado.Text;
                }
                else if (ddlCodAtributo.Items.Count != 0 && txtCompromisoEditado.Text == "")
                {
                    sCompromiso = ddlCodAtributo.SelectedItem.ToString();
                }
                if (sCompromiso.Length > 4000)
                {
                    sCompromiso = sCompromiso.Substring(0, 4000);
                    txtCompromisoEditado.Text = sCompromiso;
                }
            }

            return sCompromiso;
        }

        //Método para cargar las evaluaciones que ha sido calificada el empleado
        void CargaEvaluacionesEmpleado()
        {
            EvaluacionLsSel objEvaluacion = new EvaluacionLsSel(Motor, false);

            decimal dCodEmpleado;
            // TryParse leaves 0 for an empty or non-numeric code, so the filter becomes
            // CodEmpleado=0 instead of throwing. The parsed decimal, not the raw text, is
            // formatted into the condition.
            decimal.TryParse(txtCodEmpleado.Text, out dCodEmpleado);
            objEvaluacion.Condicion = "CodEmpleado=" + dCodEmpleado;
            objEvaluacion.CargarDatos();

            ddlCodEvaluacion.DataSource = objEvaluacion.DataSource;
            ddlCodEvaluacion.DataTextField = objEvaluacion.DataTextField;
            ddlCodEvaluacion.DataValueField = objEvaluacion.DataValueField;
            ddlCodEvaluacion.DataBind();
        }

        //Note: Método para cargar los atributos de desempeño de acuerdo a un tipo de compromiso
        //      para la fecha de la evaluación

        void CargaAtributos()
        {
          
            try
            {
                // Runs first so the calificación and puntaje boxes match the selected type before
                // the panels change. CargarDatos reaches it twice, once directly and once through
                // here.
                HabilitaCalificaciones();

                string codigoLaboral = Motor.LeerConfiguracion(6110, "0");

            

                string sCodigoCargoEmpresa = "";
                string sCodigoCargo = "";

               // The cargo lookups need an employee code, an employee name and at least one loaded
               // evaluation; otherwise both cargo strings stay empty.
               if (txtCodEmpleado.Text != "" && txtEmpleado.Text != "")
                {
                    if (ddlCodEvaluacion.Items.Count != 0)
                    {
                        using (EvaluacionEmpleado2BD objEE = new EvaluacionEmpleado2BD(Motor))
                        {
                            sCodigoCargoEmpresa = objEE.LeeCodCargoEmpresa(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlCodEvaluacion.SelectedItem.Value));
                            sCodigoCargo = objEE.LeeCodCargo(sCodigoCargoEmpresa);                           
                        }                      
                    }

                } 

                // Three date bands. From 2011 and before dtFechaNuevoDecreto the old panel is
                // shown; on or after that date the new panel is shown. Before 2011 neither branch
                // matches, so the panels keep the visibility they already had. Example: 2016-05-10
                // gets the old panel and 2017-02-01 the new one.
                if (iAnoFecha >= 2011 && sFecha < dtFechaNuevoDecreto)
                {
                    pnlVersionVieja.Visible = true;
                    pnlVersionNueva.Visible = false;

                    // In the old panel only the laboral type loads attribute options; other types
                    // leave ddlCodAtributo as it was.
                    if (ddlCodAtributoTipo.SelectedValue.ToString() == codigoLaboral)
                    {
                        EvaluacionDesempeno objED = new EvaluacionDesempeno(Motor);
                        // The returned list is placed inside "CodAtributoTipo in (...)", so it
                        // must be a list the filter accepts. An empty result clears the dropdown
                        // through LimpiaCombo instead of building an empty IN list.
                        string strCodAtributos = objED.Get_AtributosCompromiso(int.Parse(ddlCodAtributoTipo.SelectedItem.Value));

                        AtributoCompromisoLsSel objArbTipos = new AtributoCompromisoLsSel(Motor, false);
                        if (strCodAtributos.Length >= 1)
                        {
                            objArbTipos.Condicion = " CodAtributoTipo in (" + strCodAtributos + ")";
                            objArbTipos.CargarDatos();
                            ddlCodAtributo.DataSource = objArbTipos.DataSource;
                            ddlCodAtributo.DataTextField = objArbTipos.DataTextField;
                            ddlCodAtributo.DataValueField = objArbTipos.DataValueField;
                            ddlCodAtributo.DataBind();
                        }
                        else
                        {
                            LimpiaCombo();
                        }

                    }
                }
                else if (sFecha >= dtFechaNuevoDecreto)
                {
                    pnlVersionNueva.Visible = true;
                    pnlVersionVieja.Visible = false;

                    string codigoComportamental = Motor.LeerConfiguracion(6111, "0");

                    // Laboral type in the new panel: free-text commitment and meta, a puntaje
                    // labelled "Peso Porcentual" and the laboral calificación box. The attribute
                    // dropdown and the definition/conduct panel are hidden.
                    if (ddlCodAtributoTipo.SelectedValue.ToString() == codigoLaboral)
                    {
                        pnlCodAtributoVersionNueva.Visible = false;
                        pnlCompromisoMetaVersionNueva.Visible = true;

                        using (EvalEmpleadoMejoramientoBD objMejoramiento = new EvalEmpleadoMejoramientoBD(Motor))
                        {
                            decimal dCodEvaluacionMotivo = objMejoramiento.Get_CodEvaluacionMotivo(decimal.Parse(Page.Request.Params["CodEvaluacion"]), decimal.Parse(Page.Request.Params["CodEmpleado"]), decimal.Parse(Page.Request.Params["Secuencia"]));
                                                      
                            // A motive code of 1 relabels the meta field. ValidaDatos builds its
                            // length message from lblMeta.Text, so the new label also shows up
                            // there.
                            if(dCodEvaluacionMotivo == 1)
                            {
                                lblMeta.Text = "Función esencial del empleo";
                            }
                        
                       }
                        pnlDefinicionConducta.Visible = false;
                        pnlPuntaje.Visible = true; 
                        lblPuntaje.Text = "Peso Porcentual";

                        pnlCalificacionComportamental.Visible = false;
                        pnlCalificacionLaboral.Visible = true;

                    }
                    else if (ddlCodAtributoTipo.SelectedValue.ToString() == codigoComportamental)
                    {
                        EvaluacionDesempeno objED = new EvaluacionDesempeno(Motor);
                        string strCodAtributos = objED.Get_AtributosCompromiso(int.Parse(ddlCodAtributoTipo.SelectedItem.Value));

                        AtributoCompromisoLsSel objArbTipos = new AtributoCompromisoLsSel(Motor, false);
                        if (strCodAtributos.Length >= 1)
                        {
                            objArbTipos.Condicion = " CodAtributoTipo in (" + strCodAtributos + ")";
                            objArbTipos.CargarDatos();

                            ddlCodAtributoVersionNueva.DataSource = objArbTipos.DataSource;
                            ddlCodAtributoVersionNueva.DataTextField = objArbTipos.DataTextField;
                            ddlCodAtributoVersionNueva.DataValueField = objArbTipos.DataValueField;
                            ddlCodAtributoVersionNueva.DataBind();
                        }

                        pnlCodAtributoVersionNueva.Visible = true;
                        pnlCompromisoMetaVersionNueva.Visible = false;


                        pnlDefinicionConducta.Visible = true;

                        pnlPuntaje.Visible = false;
                        txtCalificacionComportamental.ReadOnly = false;
                        // Parsing the selected attribute throws when the dropdown is empty,
                        // because SelectedValue is then "". The catch below shows the message, and
                        // the remaining panel changes in this branch are skipped.
                        CargarConductasyDefinicion(decimal.Parse(ddlCodAtributoVersionNueva.SelectedValue)); //estoy cargando la conducta pertenciente al compromiso seleccionado 

                        // Loads the level dropdown and copies its first value into the
                        // comportamental box. That box is then disabled, so
                        // ddlCalificacion_SelectedIndexChanged is how the value changes
                        // afterwards.
                        CargarNivelesdeDesarrollo(decimal.Parse(ddlCodEvaluacion.SelectedValue));

                        pnlCalificacionComportamental.Visible = true;
                        txtCalificacionComportamental.Enabled = false;
                        pnlCalificacionLaboral.Visible = false;



                        
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure ends loading with an "Error:" message. Panels already switched stay
                // as they are.
                lblMensajes.Text = "Error:" + ex.Message.ToString();
            }

        } // Termina cargaAtributos

        //note: Método que me valida si la calificación esta entre el rango permitido para cada compromiso - PE -
        //Tener en cuenta que los compromisos son No calificables   => esCalificable = N
        //                    los compromisos que me pueden calificar para los comportamentales => esCalificable = S y el Puntaje Peso Porcentual = 20
        public bool ValidaCalificacionLimite()
        {
            // Within this control, btnAceptar_Click calls it only for evaluations before 2011. Any
            // exception, such as a non-numeric calificación or puntaje, returns false without
            // setting lblMensajes.
            try
            {
                string calificableComprimiso = "";
                string codigoLaboral = Motor.LeerConfiguracion(6110, "0");
                string codigoComportamental = Motor.LeerConfiguracion(6111, "0");

                using (EvalEmpleadoCompromisoBD objEEP = new EvalEmpleadoCompromisoBD(Motor))
                {
                    // The type's calificable flag is accepted as "S" or "s". Any other value,
                    // including an empty one, takes the non-calificable branch at the end.
                    calificableComprimiso = objEEP.Get_EsCalificable(int.Parse(ddlCodAtributoTipo.SelectedItem.Value.ToString()));
                }

                if (calificableComprimiso == "S" || calificableComprimiso == "s") //Puede calificar ==> => S
                {

                    decimal calificacioLimiteSuperior=0; //Valor final de la NOTA que el compromiso puede obtener.
                    using (EvalEmpleadoCompromisoBD objEEP = new EvalEmpleadoCompromisoBD(Motor))
                    {
                        calificacioLimiteSuperior =decimal.Parse(objEEP.Get_CalificaionLimite(int.Parse(ddlCodAtributoTipo.SelectedValue)).ToString());
                    }

                    // A limit of 0 is treated as not configured and blocks the save with a
                    // message.
                    if (calificacioLimiteSuperior == 0)
                    {
                        lblMensajes.Text = "No se encuentra parametrizado el límite Superior de calificación para el compromiso. Imposible insertar";
                        return false;
                    }

                    decimal calificacion; //valor de la calificacion que se le dara al empleado
                    if (iAnoFecha >= 2017)
                    {
                        if (ddlCodAtributoTipo.SelectedValue.ToString() == codigoComportamental)
                        {
                            calificacion = decimal.Parse(txtCalificacionComportamental.Text);
                        }
                        else
                        {
                            calificacion = decimal.Parse(txtCalificacionLaboral.Text);
                        }
                    }
                    else
                    {
                        calificacion = decimal.Parse(txtCalificacionLaboral.Text);
                    }
                    // With a limit of 20, puntaje 15 and calificación 12 pass the checks below.
                    // Puntaje 25 fails against the limit, puntaje 0 fails as not positive, and
                    // calificación 16 with puntaje 15 fails as higher than the puntaje.
                    decimal puntajecalificar = decimal.Parse(txtPuntaje.Text);

                    //Caso en el que compromisos permite calificar su (EsCalificable = S) y su valor de peso porcentual o puntaje me dio un valor int = 20 y me colocaron una calificacion que = 12   

                    if (puntajecalificar <= calificacioLimiteSuperior) // si puntaje <= 20
                    {                     

                        if (puntajecalificar > 0) //Si puntaje es > 0
                        {
                            if (calificacion <= puntajecalificar) // no puede ser la calificación > puntaje 
                            {
                                decimal dCalificacionMaxima;
                                using(EvalEmpleadoCompromisoBD objEEB = new EvalEmpleadoCompromisoBD(Motor))
                                {
                                    // dCalificacionMaxima from GetCalificacionControlInterno
                                    // serves only as an input to GetCalificacionMaxima. The result
                                    // of that call is the ceiling the puntaje is compared with.
                                    dCalificacionMaxima = objEEB.GetCalificacionControlInterno(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text.ToString()));
                                }
                                //Se OBTIENE LA CALIFICACION ACUMULADA PARA VALIDAR QUE NO ME SUPERE EL PUNJATA T
                                decimal dCalificacionAcumulada = 0;
                                using (EvalEmpleadoCompromisoBD objEEB = new EvalEmpleadoCompromisoBD(Motor))
                                {
                                    dCalificacionAcumulada = objEEB.GetCalificacionMaxima(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text.ToString()), dCalificacionMaxima);
                                }

                                // In update mode the row's stored puntaje is added to the ceiling,
                                // since that row is being replaced. Example: a ceiling of 10 plus
                                // a stored 15 gives 25, so a new puntaje of 20 passes. The zero
                                // and non-zero branches give the same sum.
                                if (sModo == "U")
                                {
                                    decimal dCodCompromiso = decimal.Parse(Page.Request.Params["dCodCompromiso"]);
                                    decimal dPuntajeMaximo = 0;
                                    using (EvalEmpleadoCompromisoBD objEEB = new EvalEmpleadoCompromisoBD(Motor))
                                    {
                                        dPuntajeMaximo = objEEB.GetPuntajeCompromiso(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text.ToString()), dCodCompromiso);
                                    }

                                    if (dCalificacionAcumulada == 0)
                                    {
                                        dCalificacionAcumulada = dPuntajeMaximo;
                                    }
                                    else
                                    {
                                        dCalificacionAcumulada = dCalificacionAcumulada + dPuntajeMaximo;
                                    }
                                }

                                if (puntajecalificar <= dCalificacionAcumulada)
                                {
                                    return true;
                                }
                                else
                                {
                                    lblMensajes.Text = "El puntaje supera el puntaje máximo. El máximo puntaje puede pude ser menor o igual a : " + dCalificacionAcumulada.ToString();
                                    return false;
                                }
                            }
                            else
                            {
                                lblMensajes.Text = "La calificación no pude ser mayor al puntaje";
                                return false;
                            }
                        }
                        else
                        {
                            lblMensajes.Text = "El puntaje, no puede ser inferior menor o igual a 0";
                            return false;
                        }

                    }
                    else
                    {
                        lblMensajes.Text = "La calificación supera el límite de " + calificacioLimiteSuperior.ToString() + " establecido, para el compromiso";
                        return false;
                    }
                }
                else // Cuando el compromiso NO puede calificar
                {
                    // A non-calificable type passes only when both calificación and puntaje are
                    // exactly 0. The non-short-circuit & gives the same result here, because both
                    // sides are plain comparisons.
                    decimal calificacion; //valor de la calificacion que se le dara al empleado
                    if (iAnoFecha >= 2017)
                    {
                        if (ddlCodAtributoTipo.SelectedValue.ToString() == codigoComportamental)
                        {
                            calificacion = decimal.Parse(txtCalificacionComportamental.Text);
                        }
                        else
                        {
                            calificacion = decimal.Parse(txtCalificacionLaboral.Text);
                        }
                    }
                    else
                    {
                        calificacion = decimal.Parse(txtCalificacionLaboral.Text);
                    }
                    decimal puntajecalificar = decimal.Parse(txtPuntaje.Text);

                    if (calificacion == 0 & puntajecalificar == 0)
                    {
                        return true;
                    }
                    else
                    {
                        lblMensajes.Text = "Es un compromiso NO, calificable. No se permite calificación diferente a 0";
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
                return false;
            }
        }

        //note: Método que habilita el campo calificación y puntaje, si esCalificable = S, de lo contrario lo deshabilita
        public void HabilitaCalificaciones()
        {
            // Both branches leave the calificación box of the selected type editable. They differ
            // only in the puntaje: editable for a calificable type, forced to "0" and read-only
            // otherwise. Status messages appear only before 2017. Errors such as an empty type
            // list are written to the console and leave the boxes untouched.
            try
            {
                string codigoLaboral = Motor.LeerConfiguracion(6110, "0");
                string codigoComportamental = Motor.LeerConfiguracion(6111, "0");
                EvaluacionDesempeno objED = new EvaluacionDesempeno(Motor);

                using(EvalEmpleadoCompromisoBD objEEC = new EvalEmpleadoCompromisoBD(Motor))
                {                   
                   
                    string calificableComprimiso = objEEC.Get_EsCalificable(int.Parse(ddlCodAtributoTipo.SelectedItem.Value.ToString()));
                    // Accepts a lower-case "s" as calificable. btnAceptar_Click instead tests the
                    // flag against "S" and "N" exactly.
                    if (calificableComprimiso == "S" | calificableComprimiso == "s")
                    {
                        if (iAnoFecha >= 2017)
                        {
                           if(ddlCodAtributoTipo.SelectedValue.ToString() == codigoComportamental)
                           {
                                txtCalificacionComportamental.ReadOnly = false;
                           }
                            else if (ddlCodAtributoTipo.SelectedValue.ToString() == codigoLaboral)
                            {
                                txtCalificacionLaboral.ReadOnly = false;
                            }
                        }
                        else
                        {
                            txtCalificacionLaboral.ReadOnly = false; //me permite digitar en el campo calificacion
                        }
                       
                        txtPuntaje.ReadOnly = false;
                        if (iAnoFecha < 2017) lblMensajes.Text = "Calificación y Puntaje habilitados"; //me permite digitar en el campo puntaje
                    }
                    else
                    {
                        // The laboral calificación is reset to "0" unless this is the
                        // comportamental type from 2017 on; in that case the comportamental box
                        // keeps its value.
                        if (iAnoFecha < 2017 || ddlCodAtributoTipo.SelectedValue.ToString() != codigoComportamental)
                        {
                            txtCalificacionLaboral.Text = "0";
                        }
                        
                        if (iAnoFecha >= 2017)
                        {
                            if (ddlCodAtributoTipo.SelectedValue.ToString() == codigoComportamental)
                            {
                                txtCalificacionComportamental.ReadOnly = false;
                            }
                            else if (ddlCodAtributoTipo.SelectedValue.ToString() == codigoLaboral)
                            {
                                txtCalificacionLaboral.ReadOnly = false;
                            }
                        }
                        else
                        {
                            txtCalificacionLaboral.ReadOnly = false; //me permite digitar en el campo calificacion
                        }

                        txtPuntaje.Text = "0";
                        txtPuntaje.ReadOnly = true; //me deshabilita el campo puntaje
                        if (iAnoFecha < 2017) lblMensajes.Text = "Puntaje deshabilitado";
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        private void ActualizacionAutomatica()
        {
            //Note: Método para actualizar los datos (Calificación Acumulada, puntaje acumulado, cumple o no cumple, porcentaje)
            //      en la tabla de EvaluacionEmpleadoElemento, cuando se inserta o edita en la tabla de EvaluacionEmpleadoCompromiso
            decimal dPuntajeAcumulado = 0;
            decimal dCalificacionAcumulada = 0;
            // The puntaje total is taken per type (ddlCodAtributoTipo) and the calificación total
            // per attribute (ddlCodAtributo), and both are written back through
            // ActualizaValoresUnidad. All three dropdowns need a selected item, otherwise
            // SelectedItem is null and the call throws.
            using (EvaluacionEmpleadoElementoBD objEEEB = new EvaluacionEmpleadoElementoBD(Motor))
            {
                dPuntajeAcumulado = objEEEB.PuntajeAcumulado(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text), decimal.Parse(ddlCodAtributoTipo.SelectedItem.Value));
                dCalificacionAcumulada = objEEEB.CalificacionAcumulada(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text), decimal.Parse(ddlCodAtributo.SelectedItem.Value));

                objEEEB.ActualizaValoresUnidad(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text), decimal.Parse(ddlCodAtributo.SelectedItem.Value), decimal.Parse(ddlCodAtributoTipo.SelectedItem.Value), dPuntajeAcumulado, dCalificacionAcumulada);
            }

        }

        //Metodo para validad los datos
        public bool ValidaDatos()
        {
            // Checks run in a fixed order and stop at the first failure, whose message goes to
            // lblMensajes. With neither panel visible, or a new-panel type matching neither
            // configured code, it returns false with no message. Any exception also returns false
            // without a message.
            try
            {
                string codigoLaboral = Motor.LeerConfiguracion(6110, "0");
                string codigoComportamental = Motor.LeerConfiguracion(6111, "0");

                // Old panel order: employee code, a type list, commitment text (at most 4000),
                // meta (at most 1000), a valid meta date, criterion (at most 500), then a numeric
                // calificación and a numeric puntaje.
                if (pnlVersionVieja.Visible)
                {
                    if (txtCodEmpleado.Text != "")
                    {
                        if (ddlCodAtributoTipo.Items.Count != 0)
                        {
                            if (txtCompromisoEditado.Text != "")
                            {
                                if (txtCompromisoEditado.Text.Length <= 4000)
                                {
                                    if (txtMeta.Text != "")
                                    {
                                        if (txtMeta.Text.Length <= 1000)
                                        {
                                            if (Validar.EsFecha(txtFechaMeta.Text))
                                            {
                                                if (txtCriterio.Text != "")
                                                {
                                                    if (txtCriterio.Text.Length <= 500)
                                                    {
                                                        // The calificación is read from the comportamental
                                                        // box only for the comportamental type from 2017 on,
                                                        // the same choice btnAceptar_Click makes before its
                                                        // own checks.
                                                        string sCalificacion;
                                                        if (iAnoFecha >= 2017)
                                                        {
                                                            if (ddlCodAtributoTipo.SelectedValue.ToString() == codigoComportamental)
                                                            {
                                                                sCalificacion = txtCalificacionComportamental.Text;
                                                            }
                                                            else
                                                            {
                                                                sCalificacion = txtCalificacionLaboral.Text;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            sCalificacion = txtCalificacionLaboral.Text;
                                                        }

                                                        if (Validar.EsNumero(sCalificacion))
                                                        {
                                                            if (Validar.EsNumero(txtPuntaje.Text))
                                                            {
                                                                return true;
                                                            }
                                                            else
                                                            {
                                                                lblMensajes.Text = "El puntaje no es válido";
                                                                return false;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            lblMensajes.Text = "La calificación no es válida";
                                                            return false;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        lblMensajes.Text = "La longitud del criterio es mayor a 500 caracteres";
                                                        return false;
                                                    }
                                                }
                                                else
                                                {
                                                    lblMensajes.Text = "El campo Criterio es requerido";
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                lblMensajes.Text = "La fecha establecida para la Meta no es válida";
                                                return false;
                                            }

                                        }
                                        else
                                        {
                                            lblMensajes.Text = "La Longitud de la " + lblMeta.Text + " excede los 1000 caracteres";
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        lblMensajes.Text = "El campo Meta es requerido";
                                        return false;
                                    }
                                }
                                else
                                {
                                    lblMensajes.Text = "La Longitud del compromiso excede los 4000 caracteres";
                                    return false;
                                }

                            }
                            else
                            {
                                lblMensajes.Text = "El campo Compromiso es requerido";
                                return false;
                            }

                        }
                        else
                        {
                            lblMensajes.Text = "Debe seleccionar un tipo de compromiso";
                            return false;
                        }
                    }
                    else
                    {
                        lblMensajes.Text = "Código de empleado no válido";
                        return false;
                    }
                }
                else if (pnlVersionNueva.Visible)
                {
                    if (txtCodEmpleado.Text != "")
                    {
                        if (ddlCodAtributoTipo.Items.Count != 0)
                        {
                            // New panel, laboral type: the same chain as the old panel, run on the
                            // new-panel commitment and meta boxes.
                            if (ddlCodAtributoTipo.SelectedValue.ToString() == codigoLaboral)
                            {
                                if (txtCompromisoVersionNueva.Text != "")
                                {
                                    if (txtCompromisoVersionNueva.Text.Length <= 4000)
                                    {
                                        if (txtMetaVersionNueva.Text != "")
                                        {
                                            if (txtMetaVersionNueva.Text.Length <= 1000)
                                            {
                                                if (Validar.EsFecha(txtFechaMeta.Text))
                                                {
                                                    if (txtCriterio.Text != "")
                                                    {
                                                        if (txtCriterio.Text.Length <= 500)
                                                        {
                                                            string sCalificacion;
                                                            if (iAnoFecha >= 2017)
                                                            {
                                                                if (ddlCodAtributoTipo.SelectedValue.ToString() == codigoComportamental)
                                                                {
                                                                    sCalificacion = txtCalificacionComportamental.Text;
                                                                }
                                                                else
                                                                {
                                                                    sCalificacion = txtCalificacionLaboral.Text;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                sCalificacion = txtCalificacionLaboral.Text;
                                                            }

                                                            if (Validar.EsNumero(sCalificacion))
                                                            {
                                                                if (Validar.EsNumero(txtPuntaje.Text))
                                                                {
                                                                    return true;
                                                                }
                                                                else
                                                                {
                                                                    lblMensajes.Text = "El puntaje no es válido";
                                                                    return false;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                lblMensajes.Text = "La calificación no es válida";
                                                                return false;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            lblMensajes.Text = "La longitud del criterio es mayor a 500 caracteres";
                                                            return false;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        lblMensajes.Text = "El campo Criterio es requerido";
                                                        return false;
                                                    }
                                                }
                                                else
                                                {
                                                    lblMensajes.Text = "La fecha establecida para la Meta no es válida";
                                                    return false;
                                                }

                                            }
                                            else
                                            {
                                                lblMensajes.Text = "La Longitud de la " + lblMeta.Text + " excede los 1000 caracteres";
                                                return false;
                                            }
                                        }
                                        else
                                        {
                                            lblMensajes.Text = "El campo Meta es requerido";
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        lblMensajes.Text = "La Longitud del compromiso excede los 4000 caracteres";
                                        return false;
                                    }

                                }
                                else
                                {
                                    lblMensajes.Text = "El campo Compromiso es requerido";
                                    return false;
                                }
                            }
                            else if (ddlCodAtributoTipo.SelectedValue.ToString() ==codigoComportamental) //si ES CF
                            {
                                // Comportamental type: definition and conduct are required instead
                                // of commitment and meta, and the criterion may reach 1000
                                // characters instead of 500. From 2011 on the criterion is hidden
                                // and holds "No Aplica" or the stored text, so its checks pass
                                // unless that text is empty or too long.
                                if (txtDefinicion.Text != "")
                                {
                                    if (txtConducta.Text != "")
                                    {
                                                    if (Validar.EsFecha(txtFechaMeta.Text))
                                                    {
                                                        if (txtCriterio.Text != "")
                                                        {
                                                            if (txtCriterio.Text.Length <= 1000)
                                                            {
                                                                string sCalificacion;
                                                                if (iAnoFecha >= 2017)
                                                                {
                                                                    if (ddlCodAtributoTipo.SelectedValue.ToString() == codigoComportamental)
                                                                    {
                                                                        sCalificacion = txtCalificacionComportamental.Text;
                                                                    }
                                                                    else
                                                                    {
                                                                        sCalificacion = txtCalificacionLaboral.Text;
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    sCalificacion = txtCalificacionLaboral.Text;
                                                                }

                                                                if (Validar.EsNumero(sCalificacion))
                                                                {
                                                                    if (Validar.EsNumero(txtPuntaje.Text))
                                                                    {
                                                                        return true;
                                                                    }
                                                                    else
                                                                    {
                                                                        lblMensajes.Text = "El puntaje no es válido";
                                                                        return false;
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    lblMensajes.Text = "La calificación no es válida";
                                                                    return false;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                lblMensajes.Text = "La longitud del criterio es mayor a 1000 caracteres";
                                                                return false;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            lblMensajes.Text = "El campo Criterio es requerido";
                                                            return false;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        lblMensajes.Text = "La fecha establecida para la Meta no es válida";
                                                        return false;
                                                    }

                                    }
                                    else
                                    {
                                        lblMensajes.Text = "El campo Conducta es requerido";
                                        return false;
                                    }
                                }
                                else
                                {
                                    lblMensajes.Text = "El campo Definición es requerido";
                                    return false;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            lblMensajes.Text = "Debe seleccionar un tipo de compromiso";
                            return false;
                        }
                    }
                    else
                    {
                        lblMensajes.Text = "Código de empleado no válido";
                        return false;
                    }
                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }

        //Seleccionar | deseleccionar el empleado se carga la evaluaciones y los atributos
        protected void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {

            string sEmpleado = "";
            // The lookup runs only for a non-empty numeric code. Message and name are cleared
            // first. Then the handler shows an invalid-code message or a missing-employee message,
            // or fills the name and reloads the evaluation list; only the evaluation list is
            // reloaded here.
            if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                sEmpleado = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);

            lblMensajes.Text = "";
            txtEmpleado.Text = "";

            String sMsg = "";
            if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text))
                sMsg = "El Código del Empleado no es válido";
            if (sMsg == "" && txtCodEmpleado.Text != "")
            {
                if (sEmpleado == "")
                    sMsg = "El Empleado no existe";
                else
                {
                    txtEmpleado.Text = sEmpleado;

                    CargaEvaluacionesEmpleado();
                   
                }
             
            }
            lblMensajes.Text = sMsg;
        }// Termina el metodo que me busca el empleado 

        //Siempre que cambie el tipo de atributo, se cargaran los atributos 
        protected void ddlCodAtributoTipo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both configured codes are parsed as decimals, so a non-numeric configuration value
            // throws in this handler. The label text changes, but its visibility stays as
            // Page_Load set it; CargaAtributos then switches panels and reloads attributes for the
            // new type.
            decimal codigoComportamental = decimal.Parse(Motor.LeerConfiguracion(6111, "0"));
            decimal codigoLaboral = decimal.Parse(Motor.LeerConfiguracion(6110, "0"));
            
           

            if (ddlCodAtributoTipo.SelectedValue == codigoComportamental.ToString())
            {
                lblEvidencia.Text = "Evidencias de la Competencia";
            }
            else if(ddlCodAtributoTipo.SelectedValue == codigoLaboral.ToString())
            {
                lblEvidencia.Text = "Evidencias del Compromiso";
            }
            
            CargaAtributos();
        }

        //Cargar Definiciones y conductas de los compromisos nuevos
        private void CargarConductasyDefinicion(decimal dCodAtributo)
        {
            try
            {
                using (EvalEmpleadoCompromisoBD objEEC = new EvalEmpleadoCompromisoBD(Motor))
                {

                    // Only the first row is used. With no rows, both boxes keep their previous
                    // text, which may belong to the attribute selected before.
                    System.Data.DataTable dt = objEEC.ObtenerConductayDefinicion(dCodAtributo);

                    if (dt.Rows.Count != 0)
                    {
                        txtDefinicion.Text = dt.Rows[0]["DEFINICION"].ToString();
                        txtConducta.Text = dt.Rows[0]["CONDUCTA"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }

        //Metodo para cargar los niveles de desarrollo
        private void CargarNivelesdeDesarrollo(decimal dCodEvaluacion)
        {
            try
            {
                using (EvaluacionBD objE = new EvaluacionBD(Motor))
                {
                    // The level list depends on the evaluation's class and type and on the
                    // employee's motive code for this sequence. txtCodEmpleado and txtSecuencia
                    // must hold numbers, or the parse throws into the catch below.
                    decimal dClaseEvaluacion = objE.ObtieneClaseEvaluacion(dCodEvaluacion);
                    decimal dTipoEvaluacion = objE.ObtieneTipoEvaluacion(dCodEvaluacion);

                    using (EvaluacionEmpleado2BD objEE = new EvaluacionEmpleado2BD(Motor))
                    {
                        decimal dCodMotivo = objEE.ObtenerCodEvaluacionMotivo(dCodEvaluacion, decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text));
                        NivelesDesarrolloLsSel oNDLS = new NivelesDesarrolloLsSel(Motor, dClaseEvaluacion, dTipoEvaluacion, dCodMotivo, false);
                        oNDLS.CargarDatos();
                        ddlCalificacion.DataSource = oNDLS.DataSource;
                        ddlCalificacion.DataTextField = oNDLS.DataTextField;
                        ddlCalificacion.DataValueField = oNDLS.DataValueField;
                        ddlCalificacion.DataBind();
                        // Copies the first level after binding; an empty list gives "".
                        txtCalificacionComportamental.Text = ddlCalificacion.SelectedValue;
                    }

                }

            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }

        //Evento click para ir a la pantalla de evidencias 
        protected void btnEvidencia_Click(object sender, EventArgs e)
        {
            // Stores a Navegar in update mode for the evidence control. It then redirects with
            // s-prefixed parameter names (sCodEvaluacion, sCodEmpleado, sSecuencia,
            // sCodigoCompromiso) and sModo=I. All four request parameters must be present, or
            // ToString on the missing one throws.
            Session["Navegar"] = new Navegar(enumModoNavegar.Actualizar);
            Response.Redirect("Default.aspx?IdControl=EvaluacionEmpleadoEvidenciaUC" +
                       "&sCodEvaluacion=" + Page.Request.Params["CodEvaluacion"].ToString() +
                       "&sCodEmpleado=" + Page.Request.Params["CodEmpleado"].ToString() +
                       "&sSecuencia=" + Page.Request.Params["Secuencia"].ToString() +
                       "&sCodigoCompromiso=" + Page.Request.Params["dCodCompromiso"].ToString() +
                       "&sModo=I");
        }

        //Evento para borrar las evidencias
        protected void dgEvaluacionEmpleadoCompromisoEvidencia_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            // Keys are read by column position, cells 2 to 6. The grid must keep the evaluation,
            // employee, sequence, commitment and evidence codes in that order.
            string dCodEvaluacion = e.Item.Cells[2].Text;
            string dCodEmpleado = e.Item.Cells[3].Text;
            string dSecuencia = e.Item.Cells[4].Text;
            string dCodigoCompromiso = e.Item.Cells[5].Text;
            string dCodigoEvidencia = e.Item.Cells[6].Text;
            try
            {
                using (EvalEmpleadoEvidencia objEvalEmpleadoEvidencia = new EvalEmpleadoEvidencia(Motor))
                {
                    int cantidadBorrado = objEvalEmpleadoEvidencia.Borrar(decimal.Parse(dCodEvaluacion), decimal.Parse(dCodEmpleado), decimal.Parse(dSecuencia),
                                                                          decimal.Parse(dCodigoCompromiso), decimal.Parse(dCodigoEvidencia));
                    // Borrar reports the number of affected rows, and exactly 1 counts as success.
                    // The grid is reloaded with the same keys either way.
                    if (cantidadBorrado == 1)
                    {
                        lblMensajes.Text = "Se ha borrado con éxito la evidencia" + dCodigoEvidencia;
                    }
                    else
                    {
                        lblMensajes.Text = "NO se ha borrado la evidencia" + dCodigoEvidencia;
                    }

                    CargarDataGridEvidencia(decimal.Parse(dCodEvaluacion), decimal.Parse(dCodEmpleado), decimal.Parse(dSecuencia), decimal.Parse(dCodigoCompromiso));

                }

            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }

        }

        //Evento ejecutar la edición de la evidenica
        protected void dgEvaluacionEmpleadoCompromisoEvidencia_EditCommand(object source, DataGridCommandEventArgs e)
        {
            string dCodEvaluacion = e.Item.Cells[2].Text;
            string dCodEmpleado = e.Item.Cells[3].Text;
            string dSecuencia = e.Item.Cells[4].Text;
            string dCodigoCompromiso = e.Item.Cells[5].Text;
            string dCodigoEvidencia = e.Item.Cells[6].Text;

            // Unlike the add button, editing stores the current PathAndQuery in Navegar as the
            // return address and redirects with sModo=U plus the evidence code.
            Session["Navegar"] = new Navegar(enumModoNavegar.Editar, Request.Url.PathAndQuery);
            Response.Redirect("Default.aspx?IdControl=EvaluacionEmpleadoEvidenciaUC" +
                       "&sCodEvaluacion=" + dCodEvaluacion +
                       "&sCodEmpleado=" + dCodEmpleado +
                       "&sSecuencia=" + dSecuencia +
                       "&sCodigoCompromiso=" + dCodigoCompromiso +
                       "&sModo=U&sCodigoEvidencia=" + dCodigoEvidencia);

        }

        //Evento adicionar la confirmación de eliminar la evidencia
        protected void dgEvaluacionEmpleadoCompromisoEvidencia_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Only data rows carry the delete button, so header, footer and other row types are
            // skipped. Cell 2 must hold a LinkButton with ID cmdEliminar, or the next lines throw.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                LinkButton cmdEliminar = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminar");
                cmdEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
                cmdEliminar.Enabled = true;
            }
        }

        //ACCIONES

        //Evento click para aceptar todas las validaciones para los atributos de desempeño
        protected void btnAceptar_Click(object sender, EventArgs e)
        {

            // The local ValidaCalificacionLimite hides the method of the same name, which is why
            // the call below goes through this. Both flags must end true for anything to be
            // written.
            bool ValidaCalificacionLimite = false;
            bool bEvaluar = false;
            decimal dCalificacionAcumulada=0;
            decimal dPuntajeAcumulado=0;

            // Taken from the request rather than from txtSecuencia. It feeds the commitment counts
            // in the new-panel insert.
            decimal dSecuencia = decimal.Parse(Page.Request.Params["Secuencia"]);

            // Adjustment date passed to Actualizar. The new-panel update replaces it; the update
            // for evaluations dated before dtFechaNuevoDecreto with a 2017 year passes it as
            // DBNull.
            object dFechaAjuste = DBNull.Value;

            try
            {
                string codigoLaboral = Motor.LeerConfiguracion(6110, "0");
                string codigoComportamental = Motor.LeerConfiguracion(6111, "0");

                // Same box choice as ValidaDatos: the comportamental box only for the
                // comportamental type from 2017 on.
                string sCalificacion;
                if (iAnoFecha >= 2017)
                {
                    if (ddlCodAtributoTipo.SelectedValue.ToString() == codigoComportamental)
                    {
                        sCalificacion = txtCalificacionComportamental.Text;
                    }
                    else
                    {
                        sCalificacion = txtCalificacionLaboral.Text;
                    }
                }
                else
                {
                    sCalificacion = txtCalificacionLaboral.Text;
                }


                // When ValidaDatos fails, its message stays and nothing else runs.
                if (ValidaDatos())
                {
                    // Before 2011 the score checks live in ValidaCalificacionLimite; from 2011 on
                    // they are inline below.
                    if (iAnoFecha < 2011)
                    {
                        ValidaCalificacionLimite = this.ValidaCalificacionLimite();
                        bEvaluar = true;
                    }
                    else
                    {
                        try
                        {
                            // From 2011 on, puntaje and calificación must be whole numbers. "12.5"
                            // fails int.Parse, and the outer catch shows the replacement
                            // exception's message.
                            int.Parse(txtPuntaje.Text);
                            int.Parse(sCalificacion);
                        }
                        catch (Exception)
                        {
                            throw new Exception("Los campos puntaje y calificación deben ser enteros");
                        }
                        
                        using (EvalEmpleadoCompromisoBD objEEC = new EvalEmpleadoCompromisoBD(Motor))
                        {
                            decimal dCalificacionAnt;
                            decimal.TryParse(txtCalificacionAntLaboral.Text, out dCalificacionAnt);
                            // The totals exclude this row's previous values held in the Ant boxes;
                            // an empty Ant calificación counts as 0, while the Ant puntaje must
                            // parse. The calificación total is requested per evaluation and
                            // employee, and the puntaje total also per sequence.
                            dCalificacionAcumulada = objEEC.Get_MaximaCalificacionSecuencia(decimal.Parse(Page.Request.Params["CodEvaluacion"]), decimal.Parse(Page.Request.Params["CodEmpleado"])) - dCalificacionAnt;
                            dPuntajeAcumulado = objEEC.Get_MaximaPuntajeSecuencia(decimal.Parse(Page.Request.Params["CodEvaluacion"]), decimal.Parse(Page.Request.Params["CodEmpleado"]), decimal.Parse(Page.Request.Params["Secuencia"])) - decimal.Parse(txtPuntajeAnt.Text);
                        }

                        string esCalificableCompromiso = "";
                        using (EvalEmpleadoCompromisoBD objEEP = new EvalEmpleadoCompromisoBD(Motor))
                        {
                            esCalificableCompromiso = objEEP.Get_EsCalificable(int.Parse(ddlCodAtributoTipo.SelectedItem.Value.ToString()));
                        }

                        // The puntaje must be above 0 and at most 100, unless the type's flag is
                        // exactly "N". Example: puntaje 0 passes for "N" but is rejected for "S".
                        if ((decimal.Parse(txtPuntaje.Text) > 0 && decimal.Parse(txtPuntaje.Text) <= 100) || esCalificableCompromiso == "N")
                        {
                            ValidaCalificacionLimite = true;
                            bEvaluar = true;
                        }
                        else
                        {
                            lblMensajes.Text = "El Puntaje no es válido. Verifique";
                            bEvaluar = false;
                        }

                        // For a type flagged exactly "S", the calificación must lie between 0 and
                        // 100.
                        if (sCalificacion != "" && ((decimal.Parse(sCalificacion) < 0 || decimal.Parse(sCalificacion) > 100) && esCalificableCompromiso == "S")) 
                        {
                            lblMensajes.Text = "La Calificación no es válida. Verifique";
                            bEvaluar = false;
                        }



                        // Before 2017 two more rules apply: the calificación may not exceed the
                        // puntaje, and the calificación plus the other rows' total may not exceed
                        // 100. Every failing check overwrites lblMensajes, so the message shown is
                        // the last failure found.
                        if (iAnoFecha < 2017)
                        {
                            if (decimal.Parse(sCalificacion) > decimal.Parse(txtPuntaje.Text))
                            {
                                lblMensajes.Text = "La Calificación no puede ser superior al puntaje";
                                bEvaluar = false;
                            }

                            if (decimal.Parse(sCalificacion) + dCalificacionAcumulada > 100)
                            {
                                ValidaCalificacionLimite = false;
                                lblMensajes.Text = "La Suma de todas las Calificaciones de la Evaluación es superior a 100. Verifique";
                                bEvaluar = false;
                            }
                        }

                        // Example: other rows total 70 and the new puntaje is 35, giving 105, so
                        // the save is rejected. A puntaje of 30 gives exactly 100 and passes.
                        if (decimal.Parse(txtPuntaje.Text) + dPuntajeAcumulado > 100)
                        {
                            ValidaCalificacionLimite = false;
                            lblMensajes.Text = "La Suma de todos los Puntajes de la Evaluación es superior a 100. Verifique";
                            bEvaluar = false;
                        }
                    }


                    if (ValidaCalificacionLimite && bEvaluar == true)
                    {
                        bool validarFechaEvaluacion = false;

                        using (EvaluacionBD objEvaluacionBD = new EvaluacionBD(Motor))
                        {
                            // The meta date, passed as typed, must fall between the evaluation's
                            // initial and final dates, otherwise the message at the end is shown.
                            validarFechaEvaluacion = objEvaluacionBD.ValidaFechaBetweenEvaluacion(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value.ToString()), txtFechaMeta.Text);
                        }

                        if(validarFechaEvaluacion)////veridicacion si la fecha de la meta se encuentra dentro de la evaluación
                        { 
                            // Set false only by a failed evidence check; both the insert and the
                            // update require it to stay true.
                            bool bInsertar = true;

                            using (EvalEmpleadoCompromisoBD objEvalEmpleadoCompromiso = new EvalEmpleadoCompromisoBD(Motor))
                            {
                                int iRows = -1;
                                decimal dCodigoCompromiso;
                                string sCompromiso;
                                string sEstandar;
                                decimal dCodigoAtributoTipo;

                                if (sModo == "I")
                                {
                                    // The new row's commitment code comes from the data layer for
                                    // this evaluation and employee. The evidence lookup below uses
                                    // the same code.
                                    dCodigoCompromiso = (decimal)objEvalEmpleadoCompromiso.Get_CodigoCompromiso(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value.ToString()), decimal.Parse(txtCodEmpleado.Text.ToString()));
                                    sCompromiso = Get_Compromiso();

                                    // An empty text means Get_Compromiso has already set a
                                    // message, so nothing is inserted.
                                    if (sCompromiso != "")
                                    {
                                        sEstandar = ValidaSiEsEstandar(sCompromiso);
                                        // Get_CodigoCompromiso yields the type code, or 0 when
                                        // there are no attributes. The insert calls below read the
                                        // type from the dropdown directly.
                                        dCodigoAtributoTipo = decimal.Parse(Get_CodigoCompromiso().ToString());


                                        // A calificación above 0 requires at least one evidence
                                        // for the commitment code; a calificación of 0 needs none.
                                        if (decimal.Parse(sCalificacion) > 0)//Validacion de Evidencia 
                                        {
                                            using (EvalEmpleadoEvidencia objEEE = new EvalEmpleadoEvidencia(Motor))
                                            {
                                                int check = 0;

                                                check = objEEE.GetNumeroEvidencias(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value.ToString()), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text), dCodigoCompromiso);
                                                if (check > 0)
                                                {
                                                    bInsertar = true;
                                                }
                                                else
                                                {
                                                    lblMensajes.Text = "No se han encontrado evidencias para el compromiso";
                                                    bInsertar = false;
                                                }
                                            }

                                            // From 2011 through 2016, the calificación plus what
                                            // this commitment has already accumulated may not
                                            // exceed the puntaje. The exception text reaches
                                            // lblMensajes through the outer catch.
                                            if (iAnoFecha >= 2011 && iAnoFecha < 2017)
                                            {
                                                using (EvalEmpleadoCompromisoBD objEEC = new EvalEmpleadoCompromisoBD(Motor))
                                                {
                                                    dCalificacionAcumulada = objEEC.ObtenerCalificacionAcumulada(decimal.Parse(ddlCodEvaluacion.SelectedValue), decimal.Parse(txtCodEmpleado.Text), dCodigoCompromiso, decimal.Parse(txtSecuencia.Text));
                                                    if (dCalificacionAcumulada + decimal.Parse(sCalificacion) > decimal.Parse(txtPuntaje.Text)) throw new ApplicationException("La calificación supera el valor del puntaje asignado");
                                                }
                                            }
                                        }


                                        if (bInsertar)
                                        {
                                            if (pnlVersionVieja.Visible)
                                            {
                                                // Old-panel insert: the attribute comes from
                                                // ddlCodAtributo, the meta from txtMeta, and the
                                                // observation is a fixed text.
                                                iRows = objEvalEmpleadoCompromiso.Insertar(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value.ToString()),
                                                    decimal.Parse(txtCodEmpleado.Text.ToString()), decimal.Parse(txtSecuencia.Text.ToString()),
                                                    dCodigoCompromiso,
                                                    decimal.Parse(ddlCodAtributoTipo.SelectedItem.Value.ToString()),
                                                    decimal.Parse(ddlCodAtributo.SelectedValue),
                                                    sCompromiso,
                                                    sEstandar,
                                                    txtMeta.Text,
                                                    DateTime.Parse(txtFechaMeta.Text.ToString()),
                                                    txtCriterio.Text,
                                                    decimal.Parse(txtPuntaje.Text.ToString()),
                                                    decimal.Parse(sCalificacion),
                                                    "observaciones");

                                            }
                                            else if (pnlVersionNueva.Visible)
                                            {
                                                using (EvaluacionEmpleado2BD objEE = new EvaluacionEmpleado2BD(Motor))
                                                {

                                                    // Limits are read from configuration keys 6083, 6084
                                                    // and 6085, defaulting to 0. A count is never below
                                                    // 0, so a limit left at 0 makes its check below fire
                                                    // on every insert of that type.
                                                    decimal N_comp_min_desmpeno_lab = decimal.Parse(Motor.LeerConfiguracion(6083, "0"));
                                                    decimal N_comp_max_desmpeno_lab = decimal.Parse(Motor.LeerConfiguracion(6084, "0"));
                                                    decimal N_comp_desempeno_comp = decimal.Parse(Motor.LeerConfiguracion(6085, "0"));

                                                    // Counts are taken before this insert, so they do
                                                    // not include the row about to be written.
                                                    decimal nroComprimisosLab = objEE.NumeroComprimisos(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value.ToString()), decimal.Parse(txtCodEmpleado.Text), 1, dSecuencia); //El 1 significa cuantos compromisos son Laborales
                                                    decimal nroComprimisosComportamental = objEE.NumeroComprimisos(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value.ToString()), decimal.Parse(txtCodEmpleado.Text), 2, dSecuencia); //El 2 significa cuantos compromisos son Comportamentales/
                                                    
                                                    if (ddlCodAtributoTipo.SelectedValue.ToString() == codigoLaboral)
                                                        
                                                    { 


                                                        using (EvaluacionBD objEval = new EvaluacionBD(Motor))
                                                        {

                                                            // For evaluation type 3 and class 1, laboral
                                                            // commitments stop at the minimum value: with 3
                                                            // configured and 3 existing, the fourth is refused.
                                                            // For any type other than 3 the maximum applies:
                                                            // with 5 configured and 5 existing, the sixth is
                                                            // refused.
                                                            if (nroComprimisosLab >= N_comp_min_desmpeno_lab)
                                                            {
                                                                decimal clase = objEval.ObtieneClaseEvaluacion(decimal.Parse(ddlCodEvaluacion.SelectedValue));
                                                                decimal tipo = objEval.ObtieneTipoEvaluacion(decimal.Parse(ddlCodEvaluacion.SelectedValue));

                                                                if(tipo == 3 && clase == 1)
                                                                { throw new ApplicationException("Los compromisos laborales de la evaluación deben ser " + N_comp_min_desmpeno_lab.ToString()); }
                                                            }

                                                            if (nroComprimisosLab >= N_comp_max_desmpeno_lab)
                                                            {
                                                                decimal clase = objEval.ObtieneClaseEvaluacion(decimal.Parse(ddlCodEvaluacion.SelectedValue));
                                                                decimal tipo = objEval.ObtieneTipoEvaluacion(decimal.Parse(ddlCodEvaluacion.SelectedValue));

                                                                if (tipo != 3)
                                                                    throw new ApplicationException("Los compromisos laborales de la evaluación deben ser mínimo " + N_comp_min_desmpeno_lab.ToString() + " y máximo " + N_comp_max_desmpeno_lab.ToString());



                                                            }
                                                        }
                                                        }
                                            else if(ddlCodAtributoTipo.SelectedValue.ToString() == codigoComportamental)
                                                    {
                                                        // Comportamental commitments are refused once the
                                                        // configured count is reached. They are also refused
                                                        // when ExisteCompromisoComportamental returns
                                                        // non-zero for the selected attribute; its result
                                                        // reuses the dCalificacionAcumulada variable.
                                                        if (nroComprimisosComportamental >= N_comp_desempeno_comp)
                                                            throw new ApplicationException("Los compromisos comportamentales de la evaluación deben ser " + N_comp_desempeno_comp.ToString());

                                                        dCalificacionAcumulada = objEvalEmpleadoCompromiso.ExisteCompromisoComportamental(decimal.Parse(ddlCodEvaluacion.SelectedValue.ToString()), decimal.Parse(txtCodEmpleado.Text), dSecuencia, decimal.Parse(ddlCodAtributoVersionNueva.SelectedValue.ToString()), 2);
                                                        if (dCalificacionAcumulada != 0)
                                                            throw new ApplicationException("Ya existe el compromiso para el empleado");                                                 
                                                    }

                                                    // Maps the form onto the shared Insertar columns.
                                                    // Laboral stores the free-text commitment, attribute
                                                    // -1 and the meta text. Comportamental stores the
                                                    // attribute's text and code and puts the definition
                                                    // where the meta goes.
                                                    string sDescripcion = ddlCodAtributoTipo.SelectedValue.ToString() == codigoLaboral ? txtCompromisoVersionNueva.Text : sCompromiso;
                                                    decimal dordenador = ddlCodAtributoTipo.SelectedValue.ToString() == codigoLaboral ? -1 : decimal.Parse(ddlCodAtributoVersionNueva.SelectedValue);
                                                    string sdefinicion = ddlCodAtributoTipo.SelectedValue.ToString() == codigoComportamental ? txtDefinicion.Text : txtMetaVersionNueva.Text;

                                                    iRows = objEvalEmpleadoCompromiso.Insertar(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value.ToString()),
                                                    decimal.Parse(txtCodEmpleado.Text.ToString()), decimal.Parse(txtSecuencia.Text.ToString()),
                                                    dCodigoCompromiso,
                                                    decimal.Parse(ddlCodAtributoTipo.SelectedItem.Value.ToString()),
                                                    dordenador,
                                                    sDescripcion,
                                                    sEstandar,
                                                    sdefinicion,
                                                    DateTime.Parse(txtFechaMeta.Text.ToString()),
                                                    txtCriterio.Text,
                                                    decimal.Parse(txtPuntaje.Text.ToString()),
                                                    decimal.Parse(sCalificacion),
                                                    "observaciones");
                                                }
                                            }

                                            // Exactly one inserted row counts as success; any
                                            // other count shows the not-inserted message.
                                            if (iRows == 1)
                                            {
                                                if (chkContinuarInsertando.Checked)
                                                {
                                                    //Note: Se limpiarán los campos para agregar otro registro
                                                    if (ddlCodAtributoTipo.SelectedValue.ToString() == codigoLaboral)
                                                    {
                                                        if (pnlVersionVieja.Visible)
                                                        {
                                                            txtCompromisoEditado.Text = "";
                                                            txtMeta.Text = "";
                                                        }
                                                        else
                                                        {
                                                            txtCompromisoVersionNueva.Text = "";
                                                            txtMetaVersionNueva.Text = "";
                                                            txtDefinicion.Text = "";
                                                            txtConducta.Text = "";
                                                        }
                                                        txtPuntaje.Text = "0";
                                                        txtPuntajeAnt.Text = "0";
                                                        txtCalificacionLaboral.Text = "0";
                                                        txtCalificacionAntComportamental.Text = "0";
                                                    }

                                                    txtFechaMeta.Text = "";

                                                    chkContinuarInsertando.Checked = false;
                                                    lblMensajes.Text = "Se ha insertado Correctamente el compromiso";
                                                }
                                                else
                                                {
                                                    // Without continue-inserting, the return address to
                                                    // the employee's evaluation in update mode is stored
                                                    // in session, and the browser goes to the URL that
                                                    // NavegarControl.Ejecutar builds.
                                                    Session["Navegar"] = new Navegar(enumModoNavegar.Editar, "Default.aspx?IdControl=EvaluacionPorEmpleadoUC&Modo=U&CodEvaluacion=" + ddlCodEvaluacion.SelectedItem.Value.ToString() + "&CodEmpleado=" + txtCodEmpleado.Text.ToString() + "&Secuencia=" + txtSecuencia.Text.ToString());
                                                    Page.Response.Redirect(NavegarControl.Ejecutar(this, "Compromiso", sModo));
                                                }
                                            }
                                            else
                                            {
                                                lblMensajes.Text = "No se ha insertado el compromiso";
                                            }
                                        }
                                    }

                                }

                                // Update path. dCodigoCompromiso and sCompromiso are assigned
                                // further down, once bInsertar is known.
                                if (sModo == "U")
                                {

                                    ////*********************PUEDO CAMBIAR EL PUNTAJE O LA CALIFICACIÓN
                                    decimal dNroEvaluadoresEval = 0;
                                    using (EvaluacionEmpleado2BD objEE = new EvaluacionEmpleado2BD(Motor))
                                    {
                                        dNroEvaluadoresEval = objEE.NumeroEvaluadoresEvaluacion(decimal.Parse(Page.Request.Params["CodEvaluacion"]), decimal.Parse(Page.Request.Params["CodEmpleado"]));

                                        string estadoEvaluacion = objEE.ValidarEstadoEvaluacion(decimal.Parse(Page.Request.Params["CodEvaluacion"]), decimal.Parse(Page.Request.Params["CodEmpleado"]), decimal.Parse(Page.Request.Params["Secuencia"]));
                                        // For an evaluation already in status "C", the current
                                        // puntaje and calificación are compared as text with the
                                        // stored values. Any change is refused when more than one
                                        // evaluator exists. Otherwise calificación data is
                                        // cleared, for later evaluations too when
                                        // TieneEvalCalificadasPosteriores reports any, else for
                                        // this evaluation only.
                                        if (estadoEvaluacion == "C")
                                        {
                                            using (EvalEmpleadoCompromisoBD objEEC = new EvalEmpleadoCompromisoBD(Motor))
                                            {
                                                decimal dPuntajeCompromiso = objEEC.GetPuntajeCompromiso(decimal.Parse(Page.Request.Params["CodEvaluacion"]), decimal.Parse(Page.Request.Params["CodEmpleado"]), decimal.Parse(Page.Request.Params["Secuencia"]), decimal.Parse(Page.Request.Params["dCodCompromiso"]));
                                                decimal dCalificacionCompromiso = objEEC.GetCalificacionCompromiso(decimal.Parse(Page.Request.Params["CodEvaluacion"]), decimal.Parse(Page.Request.Params["CodEmpleado"]), decimal.Parse(Page.Request.Params["Secuencia"]), decimal.Parse(Page.Request.Params["dCodCompromiso"]));

                                                decimal codigoLod = decimal.Parse(Motor.LeerConfiguracion(6110, "0"));
                                                decimal codigoLoc = decimal.Parse(Motor.LeerConfiguracion(6111, "0"));

                                                string sCalificacionLoc = "";
                                                string sMensaje = "";
                                                // For a type matching neither configured code,
                                                // sCalificacionLoc and sMensaje stay empty.
                                                if (ddlCodAtributoTipo.SelectedValue == codigoLod.ToString())
                                                {
                                                    sCalificacionLoc = txtCalificacionLaboral.Text;
                                                    sMensaje = "El valor del puntaje y la calificación del compromiso no se pueden editar ya que existen varios evaluadores para la evaluación";
                                                }
                                                else if (ddlCodAtributoTipo.SelectedValue == codigoLoc.ToString())
                                                {
                                                    sCalificacionLoc = txtCalificacionComportamental.Text;
                                                    sMensaje = "El valor de la calificación del compromiso no se pueden editar ya que existen varios evaluadores para la evaluación";
                                                }

                                                if (txtPuntaje.Text != dPuntajeCompromiso.ToString() || sCalificacionLoc != dCalificacionCompromiso.ToString())
                                                {
                                                    if (dNroEvaluadoresEval > 1)
                                                    {
                                                        throw new ApplicationException(sMensaje);
                                                    }
                                                    bool bsiguienteModificado = objEE.TieneEvalCalificadasPosteriores(decimal.Parse(Page.Request.Params["CodEvaluacion"]), decimal.Parse(Page.Request.Params["CodEmpleado"]), decimal.Parse(Page.Request.Params["Secuencia"]));

                                                    if (bsiguienteModificado)
                                                    {
                                                        objEE.LimpiarDatosCalificacionPosteriores(decimal.Parse(Page.Request.Params["CodEvaluacion"]), decimal.Parse(Page.Request.Params["CodEmpleado"]), decimal.Parse(Page.Request.Params["Secuencia"]));
                                                    }
                                                    else
                                                    {
                                                        objEE.LimpiarDatosDeCalificacion(decimal.Parse(Page.Request.Params["CodEvaluacion"]), decimal.Parse(Page.Request.Params["CodEmpleado"]), decimal.Parse(Page.Request.Params["Secuencia"]));
                                                    }
                                                    
                                                }
                                            }

                                        }
                                    }

                                        // Same evidence rule as the insert, keyed by the
                                        // dCodCompromiso request parameter.
                                        if (decimal.Parse(sCalificacion) > 0)//evidencia
                                        {
                                            using (EvalEmpleadoEvidencia objEEE = new EvalEmpleadoEvidencia(Motor))
                                            {
                                                int check = 0;
                                                check = objEEE.GetNumeroEvidencias(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value.ToString()),
                                                                                        decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text),
                                                                                        decimal.Parse(Page.Request.Params["dCodCompromiso"]));

                                                if (check > 0)
                                                {
                                                    bInsertar = true;
                                                }
                                                else
                                                {
                                                    lblMensajes.Text = "No se han encontrado evidencias para el compromiso";
                                                    bInsertar = false;
                                                }
                                            }
                                        }

                                    decimal codigoMaj = decimal.Parse(Motor.LeerConfiguracion(6087, "0"));
                                    // From 2017 on, an adjustment date is required unless the
                                    // chosen reason is the code under key 6087.
                                    // ddlMotivoAjuste_SelectedIndexChanged disables the date box
                                    // in that same case.
                                    if (iAnoFecha >= 2017 && ddlMotivoAjuste.SelectedValue.ToString() != codigoMaj.ToString())
                                    {
                                        if (txtFechaAjuste.Text == "")
                                            throw new ApplicationException("La fecha de ajuste no es válida");
                                    }

                                    if (bInsertar)
                                    {
                                        //Note: Actualización de los compromisos
                                        dCodigoCompromiso = decimal.Parse(Page.Request.Params["dCodCompromiso"]);
                                        sCompromiso = Get_Compromiso();

                                        // Old panel from 2011 on: checks the calificación against
                                        // the puntaje, updates without adjustment fields, then
                                        // redirects back.
                                        if (iAnoFecha >= 2011 && sFecha < dtFechaNuevoDecreto)
                                        {
                                            using (EvalEmpleadoCompromisoBD objEEC = new EvalEmpleadoCompromisoBD(Motor))
                                            {
                                                dCalificacionAcumulada = objEEC.ObtenerCalificacionAcumulada(decimal.Parse(ddlCodEvaluacion.SelectedValue), decimal.Parse(txtCodEmpleado.Text), dCodigoCompromiso, decimal.Parse(txtSecuencia.Text));
                                                if (dCalificacionAcumulada + decimal.Parse(sCalificacion) > decimal.Parse(txtPuntaje.Text)) throw new ApplicationException("La calificación supera el valor del puntaje asignado");

                                                sEstandar = ValidaSiEsEstandar(sCompromiso);
                                                iRows = objEvalEmpleadoCompromiso.Actualizar(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value.ToString()),
                                                    decimal.Parse(txtCodEmpleado.Text.ToString()), decimal.Parse(txtSecuencia.Text.ToString()),
                                                    dCodigoCompromiso,
                                                    decimal.Parse(ddlCodAtributoTipo.SelectedItem.Value.ToString()),
                                                    decimal.Parse(ddlCodAtributo.SelectedItem.Value.ToString()),
                                                    sCompromiso,
                                                    sEstandar, txtMeta.Text,
                                                    DateTime.Parse(txtFechaMeta.Text.ToString()),
                                                    txtCriterio.Text,
                                                    decimal.Parse(txtPuntaje.Text.ToString()),
                                                    decimal.Parse(sCalificacion));

                                                Session["Navegar"] = new Navegar(enumModoNavegar.Editar, "Default.aspx?IdControl=EvaluacionPorEmpleadoUC&Modo=U&CodEvaluacion=" + ddlCodEvaluacion.SelectedItem.Value.ToString() + "&CodEmpleado=" + txtCodEmpleado.Text.ToString() + "&Secuencia=" + txtSecuencia.Text.ToString());
                                                Page.Response.Redirect(NavegarControl.Ejecutar(this, "Compromiso", sModo));
                                            }

                                        }
                                        // New-panel update uses the same field mapping as the
                                        // new-panel insert, plus the adjustment reason and date.
                                        if (sFecha >= dtFechaNuevoDecreto)
                                        {
                                            using (EvalEmpleadoCompromisoBD objEEC = new EvalEmpleadoCompromisoBD(Motor))
                                            {

                                                if (iAnoFecha < 2017)
                                                {
                                                    dCalificacionAcumulada = objEEC.ObtenerCalificacionAcumulada(decimal.Parse(ddlCodEvaluacion.SelectedValue), decimal.Parse(txtCodEmpleado.Text), dCodigoCompromiso, decimal.Parse(txtSecuencia.Text));
                                                    if (dCalificacionAcumulada + decimal.Parse(sCalificacion) > decimal.Parse(txtPuntaje.Text)) throw new ApplicationException("La calificación supera el valor del puntaje asignado");
                                                }
                                                


                                                sEstandar = ValidaSiEsEstandar(sCompromiso);
                                                string sDescripcion = ddlCodAtributoTipo.SelectedValue.ToString() == codigoLaboral ? txtCompromisoVersionNueva.Text : sCompromiso;
                                                decimal dordenador = ddlCodAtributoTipo.SelectedValue.ToString() == codigoLaboral ? -1 : decimal.Parse(ddlCodAtributoVersionNueva.SelectedValue);
                                                string sdefinicion = ddlCodAtributoTipo.SelectedValue.ToString() == codigoComportamental ? txtDefinicion.Text : txtMetaVersionNueva.Text;
                                                // dFechaAjuste holds the raw text and becomes a
                                                // parsed date only when the box is non-empty, so an
                                                // empty box passes "" rather than DBNull.
                                                dFechaAjuste = txtFechaAjuste.Text;
                                                if (txtFechaAjuste.Text != "")
                                                    dFechaAjuste = Fecha.ParseFecha(txtFechaAjuste.Text);
                                                iRows = objEvalEmpleadoCompromiso.Actualizar(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value.ToString()),
                                                    decimal.Parse(txtCodEmpleado.Text.ToString()), decimal.Parse(txtSecuencia.Text.ToString()),
                                                    dCodigoCompromiso,
                                                    decimal.Parse(ddlCodAtributoTipo.SelectedItem.Value.ToString()),
                                                    dordenador,
                                                    sDescripcion,
                                                    sEstandar, sdefinicion,
                                                    DateTime.Parse(txtFechaMeta.Text.ToString()),
                                                    txtCriterio.Text,
                                                    decimal.Parse(txtPuntaje.Text.ToString()),
                                                    decimal.Parse(sCalificacion),
                                                    decimal.Parse(ddlMotivoAjuste.SelectedValue),
                                                    dFechaAjuste);

                                                // After a successful update with a non-zero
                                                // calificación, an evaluation not yet in status "C"
                                                // is set to "P".
                                                if (iRows == 1) 
                                                {
                                                    if(decimal.Parse(sCalificacion) != 0)
                                                    {
                                                        using(EvaluacionEmpleado2BD objEE = new EvaluacionEmpleado2BD(Motor))
                                                        {
                                                            string estadoEEval = objEE.ValidarEstadoEvaluacion(decimal.Parse(Page.Request.Params["CodEvaluacion"]), decimal.Parse(Page.Request.Params["CodEmpleado"]), decimal.Parse(Page.Request.Params["Secuencia"]));
                                                            //Cambio de la lógica 27 de enero, ya se quita la siguiente evaluación después de un ajuste manual. Solo se valida si la evaluación esta calificada o no.
                                                            if(estadoEEval != "C")
                                                                objEE.ActualizarEstado(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value.ToString()), decimal.Parse(txtCodEmpleado.Text.ToString()), decimal.Parse(txtSecuencia.Text), "P");
                                                        }
                                                    }
                                                   
                                                }
                                                // Redirects back whether or not iRows was 1.
                                                Session["Navegar"] = new Navegar(enumModoNavegar.Editar, "Default.aspx?IdControl=EvaluacionPorEmpleadoUC&Modo=U&CodEvaluacion=" + ddlCodEvaluacion.SelectedItem.Value.ToString() + "&CodEmpleado=" + txtCodEmpleado.Text.ToString() + "&Secuencia=" + txtSecuencia.Text.ToString());
                                                Page.Response.Redirect(NavegarControl.Ejecutar(this, "Compromiso", sModo));

                                            }

                                        }
                                        else
                                        {
                                            // Runs for evaluations dated before
                                            // dtFechaNuevoDecreto. From 2017 on, the call also
                                            // passes the adjustment reason and dFechaAjuste, which
                                            // is still DBNull here.
                                            sEstandar = ValidaSiEsEstandar(sCompromiso);
                                            dCodigoAtributoTipo = decimal.Parse(Get_CodigoCompromiso().ToString());

                                        if (iAnoFecha >= 2017)
                                        {
                                            iRows = objEvalEmpleadoCompromiso.Actualizar(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value.ToString()),
                                                    decimal.Parse(txtCodEmpleado.Text.ToString()), decimal.Parse(txtSecuencia.Text.ToString()),
                                                    dCodigoCompromiso,
                                                    decimal.Parse(ddlCodAtributoTipo.SelectedItem.Value.ToString()),
                                                    decimal.Parse(ddlCodAtributo.SelectedItem.Value.ToString()),
                                                    sCompromiso,
                                                    sEstandar, txtMeta.Text,
                                                    DateTime.Parse(txtFechaMeta.Text.ToString()),
                                                    txtCriterio.Text,
                                                    decimal.Parse(txtPuntaje.Text.ToString()),
                                                    decimal.Parse(sCalificacion),
                                                    decimal.Parse(ddlMotivoAjuste.SelectedValue),
                                                    dFechaAjuste);
                                        }
                                        else
                                        {
                                            iRows = objEvalEmpleadoCompromiso.Actualizar(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value.ToString()),
                                                    decimal.Parse(txtCodEmpleado.Text.ToString()), decimal.Parse(txtSecuencia.Text.ToString()),
                                                    dCodigoCompromiso,
                                                    decimal.Parse(ddlCodAtributoTipo.SelectedItem.Value.ToString()),
                                                    decimal.Parse(ddlCodAtributo.SelectedItem.Value.ToString()),
                                                    sCompromiso,
                                                    sEstandar, txtMeta.Text,
                                                    DateTime.Parse(txtFechaMeta.Text.ToString()),
                                                    txtCriterio.Text,
                                                    decimal.Parse(txtPuntaje.Text.ToString()),
                                                    decimal.Parse(sCalificacion));
                                        }


                                            if (iRows == 1)
                                            {
                                                lblMensajes.Text = "Se ha Actualizado Correctamente el compromiso";

                                                Session["Navegar"] = new Navegar(enumModoNavegar.Editar, "Default.aspx?IdControl=EvaluacionPorEmpleadoUC&Modo=U&CodEvaluacion=" + ddlCodEvaluacion.SelectedItem.Value.ToString() + "&CodEmpleado=" + txtCodEmpleado.Text.ToString() + "&Secuencia=" + txtSecuencia.Text.ToString());
                                                Page.Response.Redirect(NavegarControl.Ejecutar(this, "Compromiso", sModo));
                                            }
                                            else
                                            {
                                                lblMensajes.Text = "No se ha Actualizado el compromiso";
                                            }
                                        }
                                    }

                                }
                            }
                        }
                        else
                        {
                            lblMensajes.Text = "La fecha de la meta no se encuentra dentro de la fecha Inicial y Final de la evaluación.";
                        }
                       
                    } //else no muestra nada
                }//else no muestra nada
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }

        }

        //Ajuste de cargar las conductas y las definiciones cuando se cambia el dropdown del compromiso del combo de Nuevas Definiciones
        protected void ddlCodAtributoVersionNueva_SelectedIndexChanged(object sender, EventArgs e)
        {

            // Reloads definition and conduct for the chosen attribute. An empty SelectedValue
            // makes decimal.Parse throw before CargarConductasyDefinicion and its catch are
            // reached.
            CargarConductasyDefinicion(decimal.Parse(ddlCodAtributoVersionNueva.SelectedValue));// carga las conductas y di Definiciones cuando se cambia el dropdownlist
        }

        //Evento click para ir a la pantalla del plan de mejoramiento
        protected void btnMejoramiento_Click(object sender, EventArgs e)
        {
            // Redirects to the improvement-plan control with the same parameter names this control
            // reads (CodEvaluacion, CodEmpleado, Secuencia, dCodCompromiso) and Modo=I. All four
            // must be present in the request.
            Session["Navegar"] = new Navegar(enumModoNavegar.Actualizar);

            Response.Redirect("Default.aspx?IdControl=EvaluacionEmpleadoMejoramientoUC" +
                       "&CodEvaluacion=" + Page.Request.Params["CodEvaluacion"].ToString() +
                       "&CodEmpleado=" + Page.Request.Params["CodEmpleado"].ToString() +
                       "&Secuencia=" + Page.Request.Params["Secuencia"].ToString() +
                       "&dCodCompromiso=" + Page.Request.Params["dCodCompromiso"].ToString() +
                       "&Modo=I");
        }

        //Metodo que limpia el combo de atributos
        public void LimpiaCombo()
        {

            // Removes items from the last index down to 0, so each RemoveAt(i) leaves the indices
            // still to visit unchanged. The dropdown ends empty.
            int iCantidad = ddlCodAtributo.Items.Count;
            try
            {
                if (iCantidad != 0)
                {
                    for (int i = (iCantidad - 1); i >= 0; i--)
                    {
                        ddlCodAtributo.Items.RemoveAt(i);
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        // El método de Eliminar una meta o función esencial (Plan de Mejoramiento)
        protected void dgMejoramiento_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            // Keys are read by column position: cells 2, 3, 4, 10 and 11. The grid layout must
            // keep those columns in place.
            string dCodEvaluacion = e.Item.Cells[2].Text;
            string dCodEmpleado = e.Item.Cells[3].Text;
            string dCodCompromiso = e.Item.Cells[4].Text;
            string dSecuencia = e.Item.Cells[10].Text;
            string dCodPlanMejoramiento = e.Item.Cells[11].Text;

            try
            {
                using (EvalEmpleadoMejoramientoBD objEvalEmpleadoMejoramiento = new EvalEmpleadoMejoramientoBD(Motor))
                {
                    // Borrar's result is not checked. The success message appears whenever no
                    // exception occurs, and the grid reloads with the same keys.
                    objEvalEmpleadoMejoramiento.Borrar(decimal.Parse(dCodEvaluacion), decimal.Parse(dCodEmpleado), decimal.Parse(dCodCompromiso), decimal.Parse(dSecuencia), decimal.Parse(dCodPlanMejoramiento));
                }
                lblMensajes.Text = "Se ha borrado con éxito el Plan de Mejoramiento";
                CargarDataGridMejoramiento(decimal.Parse(dCodEvaluacion), decimal.Parse(dCodEmpleado), decimal.Parse(dCodCompromiso), decimal.Parse(dSecuencia));

            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }

        //Note: Metodoo de edición cuando quiero modificar una meta o función esencial (Plan de Mejoramiento)
        protected void dgMejoramiento_EditCommand(object source, DataGridCommandEventArgs e)
        {
            string dCodEvaluacion = e.Item.Cells[2].Text;
            string dCodEmpleado = e.Item.Cells[3].Text;
            string dCodCompromiso = e.Item.Cells[4].Text;
            string dSecuencia = e.Item.Cells[10].Text;
            string dCodPlanMejoramiento = e.Item.Cells[11].Text;

            // Stores the current PathAndQuery in Navegar as the return address, then opens the
            // improvement-plan control in Modo=U with the plan code.
            Session["Navegar"] = new Navegar(enumModoNavegar.Editar, Request.Url.PathAndQuery);
            Response.Redirect("Default.aspx?IdControl=EvaluacionEmpleadoMejoramientoUC" +
                       "&CodEvaluacion=" + dCodEvaluacion +
                       "&CodEmpleado=" + dCodEmpleado +
                       "&dCodCompromiso=" + dCodCompromiso +
                       "&Secuencia=" + dSecuencia +
                       "&CodPlanMejoramiento=" + dCodPlanMejoramiento +
                       "&Modo=U");
        }

        //NOTE:Metodo que me comparte un evento de elmininar con una ventana de confirmación de eliminación
        protected void dgMejoramiento_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Same rule as the evidence grid: only data rows carry the button, and cell 2 must
            // hold a LinkButton with ID cmdEliminar.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                LinkButton cmdEliminar = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminar");
                cmdEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
                cmdEliminar.Enabled = true;
            }
        }

        //Metodo para actualizar la calificación.
        protected void ddlCalificacion_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // An empty value is ignored, so the box keeps its last grade.
                if(ddlCalificacion.SelectedValue != "")
                txtCalificacionComportamental.Text = ddlCalificacion.SelectedValue;
            }
            catch(Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }


        //note: Metodo para activar o Desactivar fecha ajuste
        protected void ddlMotivoAjuste_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Enables the adjustment date for every reason except the one under key 6087, the same
            // rule Page_Load applies after binding.
            decimal codigoMaj = decimal.Parse(Motor.LeerConfiguracion(6087, "0"));
            if (ddlMotivoAjuste.SelectedValue.ToString() == codigoMaj.ToString())
            {
                txtFechaAjuste.Enabled = false;
            }
            else
            {
                txtFechaAjuste.Enabled = true;
            }
        }

        //Metodo para cargar las evidencias del compromiso.
        public void CargarDataGridEvidencia(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia, decimal dCodigoCompromiso)
        {
            try
            {
                using (EvalEmpleadoEvidencia objEE = new EvalEmpleadoEvidencia(Motor))
                {
                    // Select fills the helper's data table, and the grid binds to its DefaultView.
                    // Failures are written to the console and leave the grid as last bound.
                    objEE.Seleccionar(dCodEvaluacion, dCodEmpleado, dSecuencia, dCodigoCompromiso);

                    dgEvaluacionEmpleadoCompromisoEvidencia.DataSource = objEE.GetDataSource.DefaultView;
                    dgEvaluacionEmpleadoCompromisoEvidencia.DataBind();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        //Metodo para cargar las mejoras o funcione esenciales
        public void CargarDataGridMejoramiento(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dCodCompromiso, decimal dSecuencia)
        {
            try
            {
                using (EvalEmpleadoMejoramientoBD objEEMBD = new EvalEmpleadoMejoramientoBD(Motor))
                {
                    // Failures are written to the console and leave the grid as last bound.
                    dgMejoramiento.DataSource = objEEMBD.Seleccionar(dCodEvaluacion, dCodEmpleado, dCodCompromiso, dSecuencia);
                    dgMejoramiento.DataBind();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }

        }

    }//Fin Clase
}//fin namespace
