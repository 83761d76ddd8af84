/*
 * Code-behind for a user control that edits one element (an indicator or a contribution) of an
 * employee's evaluation under a chosen attribute. Init builds a shared Motor from the session
 * certificate, and every data-access object in the control is created from it. Page_Load reads the
 * evaluation, employee, sequence, attribute and mode from the query string, fills the lists and,
 * in update mode, loads the stored row. The accept handler validates the input, checks the score
 * against a limit, then inserts or updates the row. After that it recomputes the attribute totals,
 * the weighted grade and the evaluation results, and redirects back to the attribute screen.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

using EvbeLio.ED.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.ED.Proceso;

namespace EvbeLio.ED.Web
{
    public class EvaluacionEmpleadoElementoUC : System.Web.UI.UserControl
    {
        #region Atributos

        /// <summary>
        /// Editable fields of the element row; CargarDatos fills them in update mode and
        /// btnAceptar_Click reads them back.
        /// </summary>
        protected TextBox txtCodElemento;
        protected TextBox txtFechaLimite;
        protected TextBox txtCriterios;
        protected TextBox txtEvidencias;
        protected TextBox txtPuntaje;
        protected TextBox txtCalificacion;
        protected Button btnAceptar;

        protected TextBox txtEmpleado;
        protected Button btnCodEmpleado;
        protected TextBox txtCodEmpleado;

        protected DropDownList ddlCodEvaluacion;

        protected TextBox txtElemento;
        protected DropDownList ddlCodAtributo;

        protected TextBox txtObservaciones;

        protected Label lblMensajes;
        /// <summary>
        /// Screen mode from the "Modo" query parameter: "I" inserts a new element, "U" updates the
        /// one named by "Consecutivo"; any other value stops the save with a message.
        /// </summary>
        string sModo;
        /// <summary>
        /// Status from the "Estado" query parameter; the value "H" disables the accept button, so
        /// that record is read-only.
        /// </summary>
        string sEstado;

        /// <summary>
        /// Holds the score as it was read from the database, so the limit check can take the old
        /// value out of the stored total before adding the new one.
        /// </summary>
        protected TextBox txtPuntajeAnterior;
        /// <summary>
        /// Data engine shared by every data-access object in the control; it is built in
        /// EvaluacionEmpleadoElementoUC_Init and must exist before Page_Load runs.
        /// </summary>
        private Motor Motor;
        /// <summary>
        /// Employee evaluation sequence taken from the query string; together with evaluation,
        /// employee and attribute it forms the key of the element.
        /// </summary>
        protected TextBox txtSecuencia;
        protected Label lblElemento;

        #endregion
        /// <summary>
        /// Looks up an employee's name from the code; an empty result means the employee was not
        /// found.
        /// </summary>
        private BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;


        /// <summary>
        /// Runs on every request: it applies the read-only state and wires the client-side employee
        /// search. The lists and fields are filled only on the first request, so a postback keeps
        /// what the user typed.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            EvaluacionEmpleadoElementoBD oEv = new EvaluacionEmpleadoElementoBD(Motor);
            
            // Both values are read again on each request because fields are not kept between
            // postbacks, and the accept handler depends on sModo.
            sModo = Page.Request.Params["Modo"];
            sEstado = Page.Request.Params["Estado"];
            if (sEstado == "H")
                btnAceptar.Enabled = false;


            // Registers the client search script that the onclick handler below calls.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            // The search popup returns the chosen employee code and name into these two text boxes
            // through their client IDs.
            btnCodEmpleado.Attributes.Add("onclick", BuscarEDJs.BuscarEmpleado_VIPPIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            if (!this.Page.IsPostBack)
            {
                
                // Sets the element caption ("Indicador" or "Contribucion") from the evaluation
                // type before anything else uses lblElemento.
                CargarLabelsDinamicos(decimal.Parse(Page.Request.Params["CodEvaluacion"].ToString()));

                // Parsing and then printing the value again puts the code in decimal form, and a
                // code that is not a number throws here.
                txtCodEmpleado.Text = decimal.Parse(Page.Request.Params["CodEmpleado"]).ToString();
                txtEmpleado.Text=bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);

                // The evaluation list is filtered by txtCodEmpleado, so the code must be set
                // first, and the list must be bound before the selection on the next line can find
                // the requested evaluation.
                CargaEvaluacionesEmpleado();
                // FindByValue returns null when the value is not in the list; IndexOf then gives
                // -1, and no item is selected explicitly.
                ddlCodEvaluacion.SelectedIndex = ddlCodEvaluacion.Items.IndexOf(ddlCodEvaluacion.Items.FindByValue(Page.Request.Params["CodEvaluacion"]));
                txtSecuencia.Text = decimal.Parse(Page.Request.Params["Secuencia"]).ToString(); 

                // Fills the attribute list with only the attributes whose type matches the
                // "AtributoTipo" query parameter.
                AtributoLsSel oAt = new AtributoLsSel(Motor, false);
                oAt.Condicion = "CodAtributoTipo=" + decimal.Parse(Page.Request.Params["AtributoTipo"]).ToString();
                oAt.CargarDatos();
                ddlCodAtributo.DataSource = oAt.DataSource;
                ddlCodAtributo.DataTextField = oAt.DataTextField;
                ddlCodAtributo.DataValueField = oAt.DataValueField;
                ddlCodAtributo.DataBind();

                ddlCodAtributo.SelectedIndex = ddlCodAtributo.Items.IndexOf(ddlCodAtributo.Items.FindByValue(Page.Request.Params["CodAtributo"]));
                // In update mode the stored row is loaded with the key made of the selected
                // evaluation, employee, sequence, selected attribute and the "Consecutivo"
                // parameter, which is the element number.
                if (sModo == "U")
                    CargarDatos(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text), decimal.Parse(ddlCodAtributo.SelectedItem.Value), decimal.Parse(Page.Request.Params["Consecutivo"]));


            }        
        }

        #region WebForm

        /// <summary>
        /// InitializeComponent runs before base.OnInit because base.OnInit raises the Init event;
        /// wiring the handlers first makes EvaluacionEmpleadoElementoUC_Init run and create Motor
        /// before Load.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

       

        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.EvaluacionEmpleadoElementoUC_Init);

        }

        #endregion

        #region AccesoDatos

        /// <summary>
        /// Reads one element by its five-part key and copies it into the form. Exactly one row
        /// fills the fields; zero or several rows leave them empty and report the count. Any
        /// exception is shown in lblMensajes instead of being raised.
        /// </summary>
        private void CargarDatos(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia, decimal dCodAtributo, decimal dCodElemento)
        {
            try
            {
                using (EvaluacionEmpleadoElementoBD rs = new EvaluacionEmpleadoElementoBD(this.Motor))
                {
                    rs.Seleccionar(dCodEvaluacion, dCodEmpleado,dSecuencia, dCodAtributo, dCodElemento);

                    EvaluacionEmpleadoElementoDs.EvaluacionEmpleadoElemento_TEDDataTable Dt = (EvaluacionEmpleadoElementoDs.EvaluacionEmpleadoElemento_TEDDataTable)rs.DataSource;

                    if (Dt.Rows.Count == 1)
                    {
                        EvaluacionEmpleadoElementoDs.EvaluacionEmpleadoElemento_TEDRow registro = (EvaluacionEmpleadoElementoDs.EvaluacionEmpleadoElemento_TEDRow)Dt.Rows[0];
                        txtCodElemento.Text = registro.CodElemento.ToString();
                        txtElemento.Text = registro.Elemento.ToString();
                        txtFechaLimite.Text = registro.FechaLimite.ToShortDateString();
                        txtCriterios.Text = registro.Criterios.ToString();
                        txtEvidencias.Text = registro.Evidencias.ToString();
                        txtPuntaje.Text = registro.Puntaje.ToString();
                        // Keeps the stored score so that a later save can replace it in the
                        // running total instead of counting it twice.
                        txtPuntajeAnterior.Text = registro.Puntaje.ToString();
                        txtCalificacion.Text = registro.Calificacion.ToString();
                        // Observaciones can be null in the row, so its property is read only after
                        // the null check.
                        if (!registro.IsObservacionesNull())
                            txtObservaciones.Text = registro.Observaciones ?? "";
                    }
                    else
                    {
                        lblMensajes.Text = "No se puede editar. Registros leidos=" + Dt.Rows.Count;
                    }
                }
            }
            catch (Exception s)
            {
                lblMensajes.Text = s.Message;
            }
        }

        #endregion


        /// <summary>
        /// Creates the shared Motor from the "Certificado" object in the session, then the employee
        /// lookup that depends on it.
        /// </summary>
        private void EvaluacionEmpleadoElementoUC_Init(object sender, System.EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);

        }


        /// <summary>
        /// Picks the element caption from the evaluation type: type 3 shows "Indicador" and every
        /// other type shows "Contribucion". If the lookup fails, the caption stays as it was and
        /// the message is shown.
        /// </summary>
        private void CargarLabelsDinamicos(decimal CodEvaluacion)
        {
            decimal vEvaluacionTipo = 0;
            try
            {
                using (EvaluacionBD oEv = new EvaluacionBD(Motor))
                {
                    vEvaluacionTipo = oEv.ObtieneTipoEvaluacion(CodEvaluacion);

                    if (vEvaluacionTipo == 3)
                    {
                        lblElemento.Text = "Indicador";
                    }
                    else
                    {
                        lblElemento.Text = "Contribucion";
                    }
                }
            }
            catch (Exception s)
            {
                lblMensajes.Text = s.Message;
            }
        }

        /// <summary>
        /// Validates the form, then saves the element and recomputes the figures that depend on it.
        /// Because each check assigns sError, a later failing check replaces an earlier message, so
        /// only the last one is shown. Database checks run only while sError is still empty.
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            string sError = "";
            string sObservaciones = " ";
            string sCriterios = " ";
            string sEvidencias = " ";
            string sDescripcion = " ";
            string sMensaje = "";
            decimal Consecutivo = 0;
            decimal puntaje_limite = 0;
            decimal puntaje = 0;
            decimal puntaje_anterior = 0;
            decimal calificacion = 0;
            decimal puntaje_total = 0;
            decimal puntaje_total_elemento = 0;
            decimal PuntajeRestante = 0;
            decimal CodAtributoTipo = 0;
            decimal CodAtributoGrupo = 0;

            decimal puntaje_total_grupo = 0;

            // The first independent check: it tests the employee code, then the decimal separator
            // of the score.
            if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text))
                sError = "El Codigo del Empleado no es válido";
            else
                if (!Validar.SeperadorDecimalValido(txtPuntaje.Text))
                sError = "Separador Decimal del puntaje no es válido";

            if (txtCalificacion.Text != "")
                if (!Validar.SeperadorDecimalValido(txtCalificacion.Text))
                    sError = "Separador Decimal del Calificacion no es válido";

            // A code with no name means the lookup found no employee; the chain after it covers
            // lists, date and score.
            if (txtCodEmpleado.Text != "" && txtEmpleado.Text == "")
                sError = "El Empleado no esta registrado";
            else
                if (ddlCodEvaluacion.Items.Count == 0)
                sError = "Debe escoger una Evaluacion";
            else
                    if (ddlCodAtributo.Items.Count == 0)
                sError = "Debe escoger un Atributo";
            else
                        if (txtFechaLimite.Text == "" || !Validar.EsFecha(txtFechaLimite.Text))
                sError = "La Fecha Limite no es válida";
            else
                            if (txtPuntaje.Text == "" || !Validar.EsNumero(txtPuntaje.Text))
                sError = "Debe ingresar el Puntaje correspondiente al Elemento";
            else
                                if (decimal.Parse(txtPuntaje.Text) < 0)
                sError = "El Puntaje debe ser mayor a Cero(0)";
            
            // This check runs last, so a missing element description hides any other message; the
            // field name comes from the dynamic caption.
            if (txtElemento.Text == "")
                sError = "El campo " + lblElemento.Text +" es requerido";
            

            // Not wrapped in using; the finally block at the end disposes it after every path
            // through the save.
            EvaluacionEmpleadoElementoBD oEvEmElBD = new EvaluacionEmpleadoElementoBD(Motor);



            try
            {
                using (EvaluacionBD oEv = new EvaluacionBD(Motor))
                {
                    // The limit date must fall within the dates of the selected evaluation.
                    if(sError == "" && !oEv.ValidaFechaBetweenEvaluacion(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value),txtFechaLimite.Text))
                        sError = "La fecha limite debe estar entre las fechas de la Evaluacion";


                    if (sError == "")
                    {
                        decimal vEvaluacionTipo = oEv.ObtieneTipoEvaluacion(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value));

                        // Evaluation type 3 limits the score per attribute type, with the total
                        // taken over the whole type; other types limit it per attribute group,
                        // found from the selected attribute.
                        if (vEvaluacionTipo == 3)
                        {
                            puntaje = decimal.Parse(txtPuntaje.Text);
                            puntaje_anterior = decimal.Parse(txtPuntajeAnterior.Text);
                            CodAtributoTipo = decimal.Parse(Page.Request.Params["AtributoTipo"]);
                            puntaje_limite = oEvEmElBD.PuntajeLimite(CodAtributoTipo);
                            puntaje_total = oEvEmElBD.PuntajeTotalXAtributoTipo(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text),decimal.Parse(txtSecuencia.Text), CodAtributoTipo);

                            // A grade that is empty or not a number stays at 0, and 0 skips the
                            // grade range check below.
                            if (txtCalificacion.Text != "" && Validar.EsNumero(txtCalificacion.Text))
                                calificacion = decimal.Parse(txtCalificacion.Text);

                            if (puntaje != 0)
                            {
                                if (puntaje < 0 || puntaje > 100)
                                    sError = "El Valor del Puntaje debe estar entre 1 y 100";

                                // The new total is the stored total minus this element's old score
                                // plus the new score. Example: limit 40, total 30 with an old
                                // score of 10: a new score of 15 gives 40-(30-10+15)=5 and passes;
                                // 25 gives -5 and fails, and the message shows the 20 still
                                // available.
                                if (puntaje_limite - (puntaje_total - puntaje_anterior + puntaje) < 0)
                                    sError = "El Valor del Puntaje excede el tope de (" + (puntaje_limite - (puntaje_total - puntaje_anterior)).ToString() + ") Permitido para la Competencia.";

                            }
                            else
                                sError = "El puntaje debe ser Mayor a Cero";

                        }
                        else
                        {
                            puntaje = decimal.Parse(txtPuntaje.Text);
                            puntaje_anterior = decimal.Parse(txtPuntajeAnterior.Text);
                            CodAtributoGrupo = oEvEmElBD.GetCodigoAtributoGrupo(decimal.Parse(ddlCodAtributo.SelectedItem.Value.ToString()));
                            puntaje_limite = oEvEmElBD.PuntajeLimiteGrupo(CodAtributoGrupo);
                            puntaje_total_grupo = oEvEmElBD.PuntajeTotalXAtributoGrupo(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text), CodAtributoGrupo);

                            if (txtCalificacion.Text != "" && Validar.EsNumero(txtCalificacion.Text))
                                calificacion = decimal.Parse(txtCalificacion.Text);

                            if (puntaje != 0)
                            {
                                if (puntaje < 0 || puntaje > 100)
                                    sError = "El Valor del Puntaje debe estar entre 1 y 100";

                                // Same replace-the-old-score rule as the branch above, but the
                                // total and the limit come from the attribute group.
                                if (puntaje_limite - (puntaje_total_grupo - puntaje_anterior + puntaje) < 0)
                                    sError = "El Valor del Puntaje excede el tope de (" + (puntaje_limite - (puntaje_total_grupo - puntaje_anterior)).ToString() + ") Permitido para la Competencia.";
                            }
                            else
                                sError = "El puntaje debe ser Mayor a Cero";
                        }

                        if (calificacion != 0)
                        {
                            if (calificacion < 0 || calificacion > 100)
                                sError = "El Valor de la Calificacion debe estar entre 1 y 100";
                        }
                    }

                }

                // Uses the start date of this employee evaluation to count earlier evaluations of
                // the employee that still have no grade; any such evaluation blocks the save.
                if (sError == "")
                using (EvaluacionEmpleado2BD oev = new EvaluacionEmpleado2BD(Motor))
                {
                    string Fecha = oev.GetFechaIni(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text));
                 
                    if (oEvEmElBD.CalificacionesAnteriores(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), Fecha) > 0)
                    {
                        sError = "Existen evaluaciones anteriores sin calificacion";  
                    }
                    
                }


                //ACTUALIZACION
                if (sError == "")
                {
                    try
                    {
                        // Empty text fields are stored as a single space instead of an empty
                        // string.
                        if (txtObservaciones.Text != "")
                            sObservaciones = txtObservaciones.Text;

                        if (txtCriterios.Text != "")
                            sCriterios = txtCriterios.Text;

                        if (txtEvidencias.Text != "")
                            sEvidencias = txtEvidencias.Text;

                        if (txtElemento.Text != "")
                            sDescripcion = txtElemento.Text;

                        // In insert mode the element number is the next free one for the
                        // evaluation, employee, sequence and attribute.
                        if (sModo == "I")
                        {
                            Consecutivo = oEvEmElBD.SiguienteElemento(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text), decimal.Parse(ddlCodAtributo.SelectedItem.Value));

                            // The insert runs only when ExisteElemento returns 0 for this
                            // evaluation, employee and attribute; otherwise nothing is written,
                            // and the code sets up the same return navigation with no percentage
                            // message.
                            if (oEvEmElBD.ExisteElemento(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlCodAtributo.SelectedItem.Value)) == 0)
                            {


                                oEvEmElBD.Insertar(Consecutivo,
                                                    sDescripcion,
                                                    decimal.Parse(ddlCodEvaluacion.SelectedItem.Value),     //CodEvaluacion
                                                    decimal.Parse(txtCodEmpleado.Text),                     //CodEmpleado
                                                    decimal.Parse(txtSecuencia.Text),                       //Secuencia
                                                    decimal.Parse(ddlCodAtributo.SelectedItem.Value),       //CodAtributo
                                                    " ",                                                    //CodEmpleadoResponsable - No se usa
                                                    Fecha.ParseFecha(txtFechaLimite.Text),                 //FechaLimite
                                                    sCriterios,                                             //Criterios
                                                    sEvidencias,                                            //Evidencias
                                                    puntaje,                                                //Puntaje
                                                    calificacion,                                           //Calificacion
                                                    sObservaciones,                                         //Observaciones
                                                    puntaje_total_elemento);                                 //Puntaje Total

                                // Runs after the insert so the accumulated score and grade for the
                                // attribute include the new row.
                                ActualizacionAutomatica();

                                PuntajeRestante = oEvEmElBD.PuntajeTotal(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text));

                                // What remains to reach 100% of the agreed score. Example: a total
                                // of 70 gives 30 and the message "Falta Concertar un 30%"; a total
                                // of exactly 100 gives the "alcanzado el 100%" message; a total
                                // over 100 adds no message.
                                PuntajeRestante = 100 - PuntajeRestante;
                                if (PuntajeRestante > 0)
                                    sMensaje = ". Falta Concertar un " + PuntajeRestante.ToString() + "% para alcanzar el 100%";
                                if (PuntajeRestante == 0)
                                    sMensaje = ". Con esta ultima Concertacion se ha alcanzado el 100%";

                                //ACTUALIZA CALIFICACION PONDERADA EN FUNCION DEL GRUPO
                                ActualizacionCalificacionPonderacion();

                                using (EvaluarPrc oEvPrc = new EvaluarPrc(Motor))
                                {
                                    // Recomputes the evaluation results for this employee
                                    // evaluation after all element figures are saved.
                                    oEvPrc.CalcularResultadosEvaluacion2(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text));
                                }

                                // Stores the return target, the attribute screen in update mode
                                // with the same query values, so that the navigation page can send
                                // the user back there.
                                Session["Navegar"] = new Navegar(enumModoNavegar.Regresar, "Default.aspx?IdMenu=EDEVAT&IdControl=ED/EvaluacionEmpleadoAtributoUC&Modo=U&CodEvaluacion=" + Page.Request.Params["CodEvaluacion"] + "&CodEmpleado=" + Page.Request.Params["CodEmpleado"] + "&Secuencia=" + Page.Request.Params["Secuencia"] + "&CodAtributo=" + Page.Request.Params["CodAtributo"] + "&Estado=" + Page.Request.Params["Estado"]);
                                // Response.Redirect with one argument ends the response, so
                                // nothing after this line runs.
                                Response.Redirect(NavegarControl.Ejecutar(this, "Elemento de Evaluacion" + sMensaje, sModo));
                            }
                            else
                            {
                                Session["Navegar"] = new Navegar(enumModoNavegar.Regresar, "Default.aspx?IdMenu=EDEVAT&IdControl=ED/EvaluacionEmpleadoAtributoUC&Modo=U&CodEvaluacion=" + Page.Request.Params["CodEvaluacion"] + "&CodEmpleado=" + Page.Request.Params["CodEmpleado"] + "&Secuencia=" + Page.Request.Params["Secuencia"] + "&CodAtributo=" + Page.Request.Params["CodAtributo"] + "&Estado=" + Page.Request.Params["Estado"]);
                                Response.Redirect(NavegarControl.Ejecutar(this, "Elemento de Evaluacion" + sMensaje, sModo));
                            }
                        }
                        else if (sModo == "U")
                        {
                            // Update mode keeps the element number loaded by CargarDatos; the rest
                            // of the key comes from the lists and fields.
                            Consecutivo = decimal.Parse(txtCodElemento.Text);

                            oEvEmElBD.Actualizar(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value),
                                                                        decimal.Parse(txtCodEmpleado.Text),
                                                                        decimal.Parse(txtSecuencia.Text),
                                                                        decimal.Parse(ddlCodAtributo.SelectedItem.Value),
                                                                        Consecutivo,
                                                                        sDescripcion,
                                                                        " ",
                                                                        Fecha.ParseFecha(txtFechaLimite.Text),
                                                                        sCriterios,
                                                                        sEvidencias,
                                                                        puntaje,
                                                                        calificacion,
                                                                        sObservaciones,
                                                                        puntaje_total_elemento);

                            // Same recalculation order as in insert mode: attribute sums,
                            // remaining percentage, weighted grade, evaluation results, then
                            // redirect.
                            ActualizacionAutomatica();

                            PuntajeRestante = oEvEmElBD.PuntajeTotal(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text));

                            PuntajeRestante = 100 - PuntajeRestante;
                            if (PuntajeRestante > 0)
                                sMensaje = ". Falta Concertar un " + PuntajeRestante.ToString() + "% para alcanzar el 100%";

                            if (PuntajeRestante == 0)
                                sMensaje = ". Con esta ultima Concertacion se ha alcanzado el 100%";

                            //ACTUALIZA CALIFICACION PONDERADA EN FUNCION DEL GRUPO
                            ActualizacionCalificacionPonderacion();

                            using (EvaluarPrc oEvPrc = new EvaluarPrc(Motor))
                            {
                                oEvPrc.CalcularResultadosEvaluacion2(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text));
                            }

                            Session["Navegar"] = new Navegar(enumModoNavegar.Regresar, "Default.aspx?IdMenu=EDEVAT&IdControl=ED/EvaluacionEmpleadoAtributoUC&Modo=U&CodEvaluacion=" + Page.Request.Params["CodEvaluacion"] + "&CodEmpleado=" + Page.Request.Params["CodEmpleado"] + "&Secuencia=" + Page.Request.Params["Secuencia"] + "&CodAtributo=" + Page.Request.Params["CodAtributo"] + "&Estado=" + Page.Request.Params["Estado"]);
                            Response.Redirect(NavegarControl.Ejecutar(this, "Elemento de Evaluacion" + sMensaje, sModo));
                        }
                        else
                            lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                    }
                    catch (Exception s)
                    {
                        // Errors during the save or the recalculation are shown on the control
                        // instead of being raised.
                        lblMensajes.Text = s.Message;
                    }
                }
                else
                    lblMensajes.Text = sError;

            }
            finally
            {
                // Disposes the data object whether validation failed, the save worked or an
                // exception escaped.
                if (oEvEmElBD != null)
                    oEvEmElBD.Dispose();
            }

        }

        /// <summary>
        /// Recomputes the accumulated score and grade of all elements under the selected attribute
        /// and writes them, with the attribute type from the query string, through
        /// ActualizaValoresUnidad. It depends on the lists and text boxes still holding the saved
        /// key.
        /// </summary>
        private void ActualizacionAutomatica()
        {
            decimal vPuntaje = 0;
            decimal vCalificacion = 0;

            using (EvaluacionEmpleadoElementoBD oEvelBD = new EvaluacionEmpleadoElementoBD(Motor))
            {
                vPuntaje = oEvelBD.PuntajeAcumulado(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text), decimal.Parse(ddlCodAtributo.SelectedItem.Value));
                vCalificacion = oEvelBD.CalificacionAcumulada(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text), decimal.Parse(ddlCodAtributo.SelectedItem.Value));
                oEvelBD.ActualizaValoresUnidad(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text), decimal.Parse(ddlCodAtributo.SelectedItem.Value), decimal.Parse(Page.Request.Params["AtributoTipo"]), vPuntaje, vCalificacion);
            }
        }
        /// <summary>
        /// Runs when the employee code changes on postback. It clears the name and message, then
        /// shows the name and reloads that employee's evaluations if the code is numeric and found.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            string cod = "";
            // The lookup runs only for a numeric code; otherwise cod stays empty.
            if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                cod = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);

            lblMensajes.Text = "";
            txtEmpleado.Text = "";
            string sError = "";

            if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text))
                sError = "El Codigo del Empleado no es válido";

            // Empty or non-numeric codes already set an error, so only a valid code reaches the
            // "not found" test.
            if (sError == "" && txtCodEmpleado.Text != "")
            {
                if (cod == "")
                    sError = "El Empleado no existe";
                else
                {
                    txtEmpleado.Text = cod;
                    // Rebinding replaces the evaluation list with the new employee's evaluations,
                    // so any earlier selection is lost.
                    CargaEvaluacionesEmpleado();
                }
            }
            lblMensajes.Text = sError;
        }

        /// <summary>
        /// Fills the evaluation list with the evaluations of the employee in txtCodEmpleado; the
        /// filter is built from that text box, so callers set it first.
        /// </summary>
        private void CargaEvaluacionesEmpleado()
        {
            EvaluacionLsSel oAt = new EvaluacionLsSel(Motor, false);
            oAt.Condicion = "CodEmpleado=" + txtCodEmpleado.Text;
            oAt.CargarDatos();
            ddlCodEvaluacion.DataSource = oAt.DataSource;
            ddlCodEvaluacion.DataTextField = oAt.DataTextField;
            ddlCodEvaluacion.DataValueField = oAt.DataValueField;
            ddlCodEvaluacion.DataBind();
        }

        /// <summary>
        /// Computes the weighted grade for the attribute type and stores it. It takes the average
        /// grade over the evaluated competencies, scales the agreed score total by it, and divides
        /// by the number of competencies. Example: 4 competencies, grade sum 320 gives an average
        /// of 80; a score total of 100 gives 100*80/100/4 = 20.
        /// </summary>
        private void ActualizacionCalificacionPonderacion()
        {
            decimal Suma = 0;
            decimal SumaPuntajeTotalXAtributoTipo = 0;

            decimal CompetenciasEvalPromedio = 0;
            decimal NroComptEval = 0;

            decimal SumaCalificacionXAtributoTipo = 0;

            //ACTUALIZA CALIFICACION PONDERADA
            using (EvaluacionEmpleadoElementoBD oEvelBD = new EvaluacionEmpleadoElementoBD(Motor))
            {
                //1.- OBTIENE EL NRO DE COMPETENCIAS EVALUADAS 
                NroComptEval = oEvelBD.CompetenciasEvaluadasXAtributoTipo(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text), decimal.Parse(Page.Request.Params["AtributoTipo"]));
                //2.- OBTIENE LA CALIFICACION MULTIPLICADA X TAMAÑO DE GRUPO

                SumaCalificacionXAtributoTipo = oEvelBD.CalificacionTotalXAtributoTipo(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text), decimal.Parse(Page.Request.Params["AtributoTipo"]));
                // Average grade per evaluated competency of this attribute type.
                CompetenciasEvalPromedio = SumaCalificacionXAtributoTipo / NroComptEval;

                //3.- OBTIENE LA SUMA DEL PONDERADO X TAMAÑO DE GRUPO (GRUPO \ COMPETENCIAS ) 
                SumaPuntajeTotalXAtributoTipo = oEvelBD.PuntajeTotalXAtributoTipo(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text), decimal.Parse(Page.Request.Params["AtributoTipo"]));

                //4.- CALCULAMOS EL REAJUSTE POR COMPETENCIAS NO CUBIERTAS

                Suma = SumaPuntajeTotalXAtributoTipo * CompetenciasEvalPromedio / 100 / NroComptEval;

                // Writes the result for this evaluation, employee, sequence and attribute type.
                oEvelBD.ActualizaCalificacionPonderada(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text), decimal.Parse(Page.Request.Params["AtributoTipo"]), Suma);
            }
        }
    }
}
