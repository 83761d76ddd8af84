/*
 * Lets the logged-in evaluator pick an evaluation, see its dates and stage messages, optionally
 * narrow the search to one employee, and page through the employees found, then redirects to an
 * evidence, evaluation or development-plan screen for a chosen row. Page_Init builds the shared
 * Motor from the session certificate before Page_Load uses it. On the first load the evaluator
 * code is filled from the session user before anything else, because both the evaluation query and
 * the employee search button read it from txtCodEmpleadoEvaluador.Text. Changing the evaluation
 * rebuilds the search button script and reloads the dates. The grid query depends on the selected
 * evaluation's class and type.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.ED.BD;
using EvbeLio.ED.Proceso;
using EvbeLio.EL.BD;
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using EVROLIN.HG.Proceso;

namespace EvbeLio.EL
{
    public class EvaluacionEmpleadoFltUC : System.Web.UI.UserControl
    {
        /// <summary>
        /// Created in Page_Init from the session certificate; every data object in this control is
        /// built on it.
        /// </summary>
        Motor Motor;
        protected TextBox txtMensajeConcertacion;
        protected TextBox txtMensajeSeguimiento1;
        protected TextBox txtMensajeSeguimiento2;
        protected TextBox txtMensajeCalificacion;
        protected DropDownList ddlCodEvaluacion;
        protected TextBox txtCodEmpleadoEvaluador;
        protected TextBox txtEmpleadoEvaluador;
        protected TextBox txtFechaIni;
        protected TextBox txtFechaFin;
        protected TextBox txtFechaCierre;
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected TextBox txtEmpleado;
        protected Button btnBuscar;
        protected Label lblMensajes;
        protected DataGrid dgEvaluacionEmpleadoFlt;

        protected void Page_Load(object sender, EventArgs e)
        {
            lblMensajes.Text = "";
            // Registers the shared search script under the key "Buscar" on each request, since the
            // popup buttons set up in fltBotonEmpleado call into it.
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // Both evaluator fields come from the session user, so they are locked against
            // editing.
            txtEmpleadoEvaluador.ReadOnly = true;
            txtCodEmpleadoEvaluador.ReadOnly = true;

            // Setting 6550 defaults to "N"; only an exact "S" makes grid column 5 visible later in
            // cargarEmpleados. It is read on every request because the auto-property keeps no
            // value between requests.
            HabilitaCampoDependencia = Motor.LeerConfiguracion(6550, "N").Equals("S");
            if (!this.Page.IsPostBack)
            {
                // Must run first: CargarEvalacuaciones and fltBotonEmpleado both build filters
                // from txtCodEmpleadoEvaluador.Text, which this call fills.
                CargarEvaluador();
                CargarEvalacuaciones();
                // Runs after the list is bound, so it works on the first evaluation the list
                // selects by default.
                fltBotonEmpleado();
            }
        }
        private void Page_Init(object sender, EventArgs e)
        {
            // Page_Init runs before Page_Load, so Motor is ready for the setting read and the list
            // loads there.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }
        private void CargarEvalacuaciones()
        {
            LsSel pObjeto = new LsSel(Motor, "Evaluacion_TED e", "e.codevaluacion", "e.evaluacion", false);
            // Keeps evaluations with estado 'A' whose esversionanterior flag equals setting 1106
            // (default "N"), and that have at least one EvaluacionEmpleado2_TED row for this
            // evaluator with estado other than 'A'. The evaluator code is pasted in as the raw
            // text of txtCodEmpleadoEvaluador.
            pObjeto.Condicion = "e.estado = 'A' AND e.esversionanterior = '" + Motor.LeerConfiguracion(1106, "N") + "' "
                             + "AND EXISTS ( SELECT 1 FROM EvaluacionEmpleado2_TED ee "
                                          + " WHERE ee.codevaluacion = e.codevaluacion " + " AND ee.codempleadoevaluador = " + txtCodEmpleadoEvaluador.Text + "  AND ee.estado <> 'A' )";

            // Orders by the first selected column.
            pObjeto.ColsOrden = "1";
            pObjeto.CargarDatos();
            // The LsSel data source exposes its code and text columns as Codigo and Descripcion.
            ddlCodEvaluacion.DataTextField = "Descripcion";
            ddlCodEvaluacion.DataValueField = "Codigo";
            ddlCodEvaluacion.DataSource = pObjeto.DataSource;
            ddlCodEvaluacion.DataBind();
        }

        /// <summary>
        /// PROPIEDAD qUE DEVUELVE EL EMPLEADO LOGUEADO.
        /// </summary>
        private string sCodEmpledoResponsable
        {
            get
            {
                // The session stores the user code as a string; when it is missing the property
                // returns an empty string instead of null.
                object oCodEmpleado = Session["Usuario"];
                if (oCodEmpleado == null)
                    return string.Empty;
                return (string)oCodEmpleado;
            }
        }

        private void CargarEvaluador()
        {
            string dCodEmpledoResponsable = sCodEmpledoResponsable;
            txtCodEmpleadoEvaluador.Text = dCodEmpledoResponsable;
            string Empleado;
            BuscarDescripcionEmpleado pValor = new BuscarDescripcionEmpleado(Motor);
            // The code is converted to decimal for the name lookup; an empty session user makes
            // Convert.ToDecimal throw FormatException, which nothing here catches.
            Empleado = pValor.Empleado(Convert.ToDecimal(dCodEmpledoResponsable));
            txtEmpleadoEvaluador.Text = Empleado;
        }
        protected void ddlCodEvaluacion_SelectedIndexChanged(object sender, EventArgs e)
        {
            fltBotonEmpleado();
        }
        /// <summary>
        /// Filtra el boton del empleadosevaluador
        /// </summary>
        private void fltBotonEmpleado()
        {
            // The popup filter is limited to the selected evaluation and this evaluator, and the
            // popup writes the chosen code and name into txtCodEmpleado and txtEmpleado by their
            // client IDs.
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEvaluacionEmpleadosModeloconPostBack("codevaluacion = " + ddlCodEvaluacion.SelectedValue
                                          + " AND codempleadoevaluador = " + txtCodEmpleadoEvaluador.Text, txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            // Dates and messages are loaded only for a numeric selection; with an empty list the
            // date and message fields keep whatever they held before.
            if (Validar.EsNumero(ddlCodEvaluacion.SelectedValue))
                CargarInformacionEvaluacion(Convert.ToDecimal(ddlCodEvaluacion.SelectedValue));
        }
        protected void btnBuscar_Click1(object sender, EventArgs e)
        {
            // The grid is reloaded only when the employee code is empty or resolves to a name;
            // otherwise validadEmpleado has already put a message in lblMensajes.
            if (validadEmpleado())
                cargarEmpleados();
        }
        protected void dgEvaluacionEmpleadoFlt_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            if (this.Page.IsPostBack)
            {
                // The new page index is set before reloading, so cargarEmpleados saves it and
                // restores it after the rebind.
                dgEvaluacionEmpleadoFlt.CurrentPageIndex = e.NewPageIndex;
                cargarEmpleados();
            }
        }
        private void cargarEmpleados()
        {
            try
            {
                using (EvaluacionPrc vObjeto = new EvaluacionPrc(Motor))
                {
                    int CurrentPageIndex = 0;

                    // Loads the evaluation only to read its class and type, which decide both the
                    // query and the visibility of column 2.
                    vObjeto.Seleccionar(Convert.ToDecimal(ddlCodEvaluacion.SelectedValue));
                    using (EvaluacionEmpleadosBD vObjetoEvaluacionEmpleadosBD = new EvaluacionEmpleadosBD(Motor))
                    {
                        // Keeps the requested page so it can be restored once the new data is
                        // bound.
                        CurrentPageIndex = dgEvaluacionEmpleadoFlt.CurrentPageIndex;
                        // Class 2 with type 5 uses CargarFiltro; every other combination uses
                        // Seleccionar, with the same four arguments.
                        if ((vObjeto.CodEvaluacionClase == 2) && (vObjeto.CodEvaluacionTipo == 5))
                        {
                            vObjetoEvaluacionEmpleadosBD.CargarFiltro(ddlCodEvaluacion.SelectedValue, txtCodEmpleadoEvaluador.Text, txtCodEmpleado.Text, Motor.LeerConfiguracion(1106, "N"));
                        }
                        else
                        {
                            vObjetoEvaluacionEmpleadosBD.Seleccionar(ddlCodEvaluacion.SelectedValue, txtCodEmpleadoEvaluador.Text, txtCodEmpleado.Text, Motor.LeerConfiguracion(1106, "N"));
                        }
                        dgEvaluacionEmpleadoFlt.DataSource = vObjetoEvaluacionEmpleadosBD.Datos;


                        // Binding at page 0 first gives a PageCount that matches the new data. For
                        // example, with page 3 saved and only 2 pages of results, the grid stays
                        // on page 0; with page 1 saved it is restored and bound a second time.
                        dgEvaluacionEmpleadoFlt.CurrentPageIndex = 0;
                        dgEvaluacionEmpleadoFlt.DataBind();
                        if (CurrentPageIndex < dgEvaluacionEmpleadoFlt.PageCount)
                        {
                            dgEvaluacionEmpleadoFlt.CurrentPageIndex = CurrentPageIndex;
                            dgEvaluacionEmpleadoFlt.DataBind();
                        }
                    }
                    // Column 5 visibility follows setting 6550 as read in Page_Load.
                    dgEvaluacionEmpleadoFlt.Columns[5].Visible = HabilitaCampoDependencia;
                    if ((vObjeto.CodEvaluacionClase == 2) && (vObjeto.CodEvaluacionTipo == 5))
                    {
                        // Column 2 is shown only for evaluations of class 2 and type 5.
                        dgEvaluacionEmpleadoFlt.Columns[2].Visible = true;
                        
                    }
                    else
                    {
                        dgEvaluacionEmpleadoFlt.Columns[2].Visible = false;
                    }

                }
            }
            catch (Exception vEx)
            {
                // Any failure, including a non-numeric evaluation value, only shows its message;
                // the grid keeps what it last held.
                lblMensajes.Text = vEx.Message;
            }
        }
        protected void dgEvaluacionEmpleadoFlt_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            // Paging commands are handled by dgEvaluacionEmpleadoFlt_PageIndexChanged, so only the
            // row buttons are handled here.
            if (e.CommandName != "Page")
            {
                string sCodEmpleado;
                string sCodRecomendado;
                string sCodEvaluacion;

                // asigno variables 
                sCodEmpleado = e.Item.Cells[3].Text;
                // Cell 3 holds the employee code and cell 8 the value sent on as Secuencia, so
                // reordering the grid columns changes what the target screens receive.
                sCodRecomendado = e.Item.Cells[8].Text;
                sCodEvaluacion = ddlCodEvaluacion.SelectedItem.Value;

                // permite ir a otra pagina mantiendo los datos de navegacion (Navegar).
                if (e.CommandName == "Evidencia")
                {
                    // Stores the current path and query in the session under "Navegar" before
                    // leaving, so the target screen has the return location.
                    Session["Navegar"] = new Navegar(enumModoNavegar.Post, Request.Url.PathAndQuery);
                    // Each value is passed through Encriptar.Encripta. Response.Redirect with one
                    // argument ends the response, so the later command checks are not reached.
                    Response.Redirect("Default.aspx?IdControl=EvaluacionEvidenciasFltUC&CodEvaluacion=" + Encriptar.Encripta(sCodEvaluacion) + "&CodEmpleado=" + Encriptar.Encripta(sCodEmpleado) + "&Secuencia=" + Encriptar.Encripta(sCodRecomendado));
                }
                if (e.CommandName == "Evaluar")
                {
                    Session["Navegar"] = new Navegar(enumModoNavegar.Post, Request.Url.PathAndQuery);
                    Response.Redirect("Default.aspx?IdControl=EvaluacionEmpleadoUC&CodEvaluacion=" + Encriptar.Encripta(sCodEvaluacion) + "&CodEmpleado=" + Encriptar.Encripta(sCodEmpleado) + "&Secuencia=" + Encriptar.Encripta(sCodRecomendado));
                }

                // permite el ingreso al plan de recomendacion.
                if (e.CommandName == "PlanDesarrollo")
                {
                    Session["Navegar"] = new Navegar(enumModoNavegar.Post, Request.Url.PathAndQuery);
                    Response.Redirect("Default.aspx?IdControl=EvaluacionEmpleadoPlanUC&CodEvaluacion=" + Encriptar.Encripta(sCodEvaluacion) + "&CodEmpleado=" + Encriptar.Encripta(sCodEmpleado) + "&Secuencia=" + Encriptar.Encripta(sCodRecomendado));                    
                }
            }
        }
        /// <summary>
        /// Recomputed in every Page_Load from setting 6550.
        /// </summary>
        bool HabilitaCampoDependencia
        {
            get;
            set;
        }
        protected void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            // The result is ignored here; the call either fills the employee name or leaves an
            // error message in lblMensajes.
            validadEmpleado();
        }
        /// <summary>
        /// toma el codigo del empleado buscado por el TextBox del formulario para general su respectiva descripcion.
        /// </summary>
        private bool validadEmpleado()
        {
            string sEmpleado;
            bool bEsValido = true;

            // An empty code clears the name and counts as valid, so cargarEmpleados then passes an
            // empty employee code.
            if (txtCodEmpleado.Text == "")
                txtEmpleado.Text = "";
            else
            {
                try
                {
                    using (EvaluacionEmpleadosBD vObjeto = new EvaluacionEmpleadosBD(Motor))
                    {
                        // ValidaEmpleado returns the employee name, and an empty string means the
                        // code was not found.
                        sEmpleado = vObjeto.ValidaEmpleado(txtCodEmpleado.Text);
                        if (sEmpleado == "")
                        {
                            lblMensajes.Text = "Codigo Empleado no Valido";
                            bEsValido = false;
                        }
                        else
                        {
                            txtEmpleado.Text = sEmpleado;
                            bEsValido = true;
                        }
                    }
                }
                catch (Exception vEx)
                {
                    // Only this exact Oracle invalid-number text, trailing newline included, gets
                    // the invalid-code message; every other error shows "Error en Datos".
                    if (vEx.Message == "ORA-01722: número no válido\n")
                        lblMensajes.Text = "Codigo Empleado no Valido";
                    else
                        lblMensajes.Text = "Error en Datos";
                    bEsValido = false;
                }
            }
            return bEsValido;
        }
        private void CargarInformacionEvaluacion(decimal codEvaluacion)
        {
            try
            {
                // Fields are cleared first, so a failure partway through leaves them blank instead
                // of showing the previous evaluation's values.
                txtFechaIni.Text = "";
                txtFechaFin.Text = "";
                txtFechaCierre.Text = "";

                txtMensajeConcertacion.Text = "";
                txtMensajeSeguimiento1.Text = "";
                txtMensajeSeguimiento2.Text = "";
                txtMensajeCalificacion.Text = "";

                using (EvaluacionPrc vObjeto = new EvaluacionPrc(Motor))
                {
                    vObjeto.Seleccionar(codEvaluacion);
                    txtFechaIni.Text = vObjeto.FechaIni.ToShortDateString();
                    txtFechaFin.Text = vObjeto.FechaFin.ToShortDateString();
                    txtFechaCierre.Text = vObjeto.FechaCierre.ToShortDateString();
                    // Keys are matched exactly; unknown keys are ignored, and a message whose key
                    // is absent stays blank.
                    Dictionary<string, string> valoresEvaluacion = vObjeto.MensajesFechasEvaluacion(codEvaluacion);
                    foreach (KeyValuePair<string, string> entry in valoresEvaluacion)
                    {
                        switch (entry.Key)
                        {
                            case "FECHACONCERTACION":
                                txtMensajeConcertacion.Text = entry.Value;
                                break;
                            case "FECHASEGUIMIENTO1":
                                txtMensajeSeguimiento1.Text = entry.Value;
                                break;
                            case "FECHASEGUIMIENTO2":
                                txtMensajeSeguimiento2.Text = entry.Value;
                                break;
                            case "FECHACALIFICACION":
                                txtMensajeCalificacion.Text = entry.Value;
                                break;
                        }
                    }
                }
            }
            catch (Exception vEx)
            {
                lblMensajes.Text = vEx.Message;
            }
        }
    }
}
