/*
 * Form for inserting (Modo I) or editing (Modo U) one evidence record on an employee's evaluation.
 * OnInit wires the Init and Load handlers. Init builds the Motor from the session's Certificado.
 * Page_Load reads the keys, locks the key fields, loads the existing record in mode U on the first
 * request, and shows the employee and evaluation names. btnAceptar_Click validates the form and
 * checks the inclusion date against the evaluation's start and end dates. It then inserts with a
 * code from Motor.ValorSecuencia or updates, and returns to the evidence list unless the user
 * chose to keep inserting.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System.Globalization;
using EvbeLio.EL.BD;
using EVROLIN.HG.Proceso;


namespace EvbeLio.EL
{
    public class EvaluacionEvidencias2UC : System.Web.UI.UserControl
    {
        /// <summary>
        /// "I" inserts and "U" edits; any other mode skips all key loading, and Aceptar then
        /// reports the missing-parameter message.
        /// </summary>
        private string sModo;
        private string sCodEvaluacion;
        private string sCodEmpleado;
        private string sCodEvidencia;
        private string sEvaluacion;
        private string sEmpleado;
        private string sSecuencia;
        private string sCodEvidenciaTipo;
        private DateTime dFechaIni;
        private DateTime dFechaFin;
        private DateTime dFechaEvidencia;
        /// <summary>
        /// Both hidden fields copy request values into the page: the mode, and in mode U the
        /// evidence code.
        /// </summary>
        protected HiddenField hdCodSecuenciaEvaluacion;
        protected HiddenField hdModoForm;
        private Motor Motor;
        /// <summary>
        /// Set only in insert mode, from the sequence named EvalEvidenciaEmpleado_TED, just before
        /// the row is saved.
        /// </summary>
        private decimal dCodEvidencia;

        protected TextBox txtCodigo;
        protected TextBox txtEvaluacion;
        protected TextBox txtCodEmpleado;
        protected TextBox txtEmpleado;
        protected DropDownList ddlCodEvidenciaTipo;
        protected TextBox txtEvidencia;
        protected TextBox TxtDescripcion;
        protected TextBox txtFechaInclusion;
        protected CheckBox chkContinuarInsertando;
        protected Button btnAceptar;
        protected Label lblmensaje;

        /// <summary>
        /// Runs on every request; the keys are read again because the fields do not keep values
        /// between postbacks.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            sModo = Page.Request.Params["Modo"];
            hdModoForm.Value = sModo;
            if (sModo == "U" || sModo == "I")
            {
                sCodEvaluacion = Encriptar.Desencripta(Page.Request["CodEvaluacion"]);
                sCodEmpleado = Encriptar.Desencripta(Page.Request["CodEmpleado"]);
                sSecuencia = Encriptar.Desencripta(Page.Request["Secuencia"]);
                chkContinuarInsertando.Visible = false;
                txtCodEmpleado.Text = sCodEmpleado;
                if (sModo == "U")
                {
                    // In edit mode the code and type identify the record, so they are locked.
                    txtCodigo.Enabled = false;
                    ddlCodEvidenciaTipo.Enabled = false;
                    sCodEvidencia = Encriptar.Desencripta(Page.Request["CodEvidencia"]);
                    sCodEvidenciaTipo = Encriptar.Desencripta(Page.Request["CodEvidenciaTipo"]);
                    // This is set before cargarTipoEvidencias binds the list on the first request;
                    // the list keeps the value and applies it once the items are bound.
                    ddlCodEvidenciaTipo.SelectedValue = sCodEvidenciaTipo;
                    hdCodSecuenciaEvaluacion.Value = sCodEvidencia;
                    // The record is read only on the first request, so on a postback the user's
                    // edits in the boxes are not replaced by the stored values.
                    if (!Page.IsPostBack)
                    using (EvaluacionEvidencias2BD oEvidencias = new EvaluacionEvidencias2BD(Motor))
                    {
                        oEvidencias.Seleccionar(sCodEvaluacion, sCodEmpleado, sCodEvidencia, sCodEvidenciaTipo);
                        DataTable dt = oEvidencias.Datos;
                        txtCodigo.Text = Convert.ToString(dt.Rows[0]["CODEVIDENCIA"]);
                        txtEvidencia.Text = Convert.ToString(dt.Rows[0]["EVIDENCIA"]);
                        TxtDescripcion.Text = Convert.ToString(dt.Rows[0]["DESCRIPCION"]);
                        DateTime dt2 = Convert.ToDateTime(dt.Rows[0]["FECHAINCLUSION"]);
                        txtFechaInclusion.Text = dt2.ToShortDateString();
                    }
                }
                if (sModo == "I")
                {
                    // The code box stays locked in insert mode as well, because the code comes
                    // from the sequence when the record is saved.
                    txtCodigo.Enabled = false;
                    chkContinuarInsertando.Visible = true;
                }
                using (EvaluacionEmpleadosBD oEmpleados = new EvaluacionEmpleadosBD(Motor))
                {
                    // This lookup filters only by evaluation and employee, not by sequence, and
                    // reads the names from the first returned row.
                    oEmpleados.CargarDatosEmpleadoEvaluacion("NOMBREEVALUADO,EVALUACION", "CODEVALUACION=" + decimal.Parse(sCodEvaluacion) + " and CODEMPLEADO=" + decimal.Parse(sCodEmpleado), "1");
                    DataTable dt = oEmpleados.Datos;
                    txtEmpleado.Text = Convert.ToString(dt.Rows[0]["NOMBREEVALUADO"]);
                    txtEvaluacion.Text = Convert.ToString(dt.Rows[0]["EVALUACION"]);

                    
                }
            }
            // The type list is bound only on the first request and is kept on postbacks;
            // insert-continue binds it again.
            if (!Page.IsPostBack)
            {
                cargarTipoEvidencias();
            }
        }

        #region Web Form Designer generated code

        /// <summary>
        /// InitializeComponent must run before base.OnInit because base.OnInit raises Init, and the
        /// Init handler that creates Motor is attached there.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.EvaluacionEvidencias2UC_Init);

        }
        #endregion

        /// <summary>
        /// Loads the evidence types through EvidenciaTipoSel and binds them with the text and value
        /// fields it reports.
        /// </summary>
        private void cargarTipoEvidencias()
        {
            EvbeLio.EL.BD.EvidenciaTipoSel Seleccionar = new EvbeLio.EL.BD.EvidenciaTipoSel(Motor, false);
            Seleccionar.CargarDatos();
            ddlCodEvidenciaTipo.DataSource = Seleccionar.DataSource;
            ddlCodEvidenciaTipo.DataTextField = Seleccionar.DataTextField;
            ddlCodEvidenciaTipo.DataValueField = Seleccionar.DataValueField;
            ddlCodEvidenciaTipo.DataBind();
        }

        /// <summary>
        /// Also stores the current culture's short date pattern in the session under "Formato".
        /// </summary>
        private void EvaluacionEvidencias2UC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            Session["Formato"]= CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            
        }
        
        /// <summary>
        /// The checks run in order and only the first failure is kept; a description of 2001
        /// characters fails, while 2000 is accepted.
        /// </summary>
        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            string msg = "";

            EvaluacionEvidencias2BD oEvidencias = new EvaluacionEvidencias2BD(Motor);
            // Validando 
            if (txtEvidencia.Text == "")
                msg = "Debe Ingresar la Evidencia";
            else if (ddlCodEvidenciaTipo.Items.Count == 0)
                msg = "Debe escoger un Tipo de Evidencia";
            else if (txtFechaInclusion.Text == "" || !Validar.EsFecha(txtFechaInclusion.Text))
                msg = "La Fecha No es Válida";
            else if (TxtDescripcion.Text.Length > 2000)
                msg = "La descripcion excede los 2000 caracteres";

            // The start and end dates are read only when all checks passed. The range check uses
            // Convert.ToDateTime on the typed date, while the save parses it with
            // Fecha.ParseFecha.
            if (msg == "")
            {
                oEvidencias.ConsultarFechaIniFin(sCodEvaluacion, sCodEmpleado, sSecuencia);
                DataTable dtFechaIniFin = oEvidencias.Datos;
                dFechaIni = Convert.ToDateTime(dtFechaIniFin.Rows[0]["FECHAINI"]);
                dFechaFin = Convert.ToDateTime(dtFechaIniFin.Rows[0]["FECHAFIN"]);
                dFechaEvidencia= Convert.ToDateTime(txtFechaInclusion.Text);
            }

            // The limits are inclusive. After a failed check, all three dates are still MinValue,
            // so neither comparison holds and the earlier message is kept.
            if (dFechaEvidencia < dFechaIni || dFechaEvidencia > dFechaFin)
                msg = "La fecha inclusión no se encuentra dentro de la fecha inicial y la fecha de cierre de la evaluación del empleado";

            if (msg == "")
            {
                try
                {
                    // Insertando.
                    if (sModo == "I")
                    {
                        // A new evidence code is drawn from the sequence on each insert, even when
                        // the user stays on the form to add more.
                        dCodEvidencia = decimal.Parse(Motor.ValorSecuencia("EvalEvidenciaEmpleado_TED").ToString());
                        oEvidencias.Insertar(decimal.Parse(sCodEvaluacion), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(sSecuencia),
                            dCodEvidencia, txtEvidencia.Text, decimal.Parse(ddlCodEvidenciaTipo.SelectedItem.Value), TxtDescripcion.Text, Fecha.ParseFecha(txtFechaInclusion.Text));
                        // Keep-inserting clears the entry fields, binds the types again and
                        // unchecks the box, so the next save needs the box checked again to stay
                        // here.
                        if (chkContinuarInsertando.Checked)
                        {
                            txtEvidencia.Text = "";
                            TxtDescripcion.Text = "";
                            txtFechaInclusion.Text = "";
                            cargarTipoEvidencias();
                            lblmensaje.Text = "";
                            chkContinuarInsertando.Checked = false;
                        }
                        else if (!(chkContinuarInsertando.Checked))
                        {
                            // The current address is stored as the Navegar target before
                            // redirecting to the evidence list with the keys encrypted again.
                            Session["Navegar"] = new Navegar(enumModoNavegar.Visualizar, Request.Url.PathAndQuery);
                            Response.Redirect("Default.aspx?IdControl=EvaluacionEvidenciasFltUC" + "&CodEvaluacion=" + Encriptar.Encripta(sCodEvaluacion) + "&CodEmpleado=" + Encriptar.Encripta(sCodEmpleado) + "&Secuencia=" + Encriptar.Encripta(sSecuencia));
                        }
                    }
                    // Editando.
                    else if (sModo == "U")
                    {
                        // The update is keyed by evaluation, employee and evidence code; the
                        // locked type is not sent.
                        oEvidencias.Actualizar(decimal.Parse(sCodEvaluacion), decimal.Parse(sCodEmpleado), decimal.Parse(sCodEvidencia), txtEvidencia.Text,
                            TxtDescripcion.Text, Fecha.ParseFecha(txtFechaInclusion.Text));
                        Session["Navegar"] = new Navegar(enumModoNavegar.Visualizar, Request.Url.PathAndQuery);
                        Response.Redirect("Default.aspx?IdControl=EvaluacionEvidenciasFltUC" + "&CodEvaluacion=" + Encriptar.Encripta(sCodEvaluacion) + "&CodEmpleado=" + Encriptar.Encripta(sCodEmpleado) + "&Secuencia=" + Encriptar.Encripta(sSecuencia));
                    }
                    else
                        lblmensaje.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                }
                catch (Exception Ex)
                {
                    // Errors from the sequence, parsing or the database are shown as their plain
                    // message, and the form keeps its values.
                    lblmensaje.Text = Ex.Message;
                }
            }
            else
                lblmensaje.Text = msg;

        }
    }
}
