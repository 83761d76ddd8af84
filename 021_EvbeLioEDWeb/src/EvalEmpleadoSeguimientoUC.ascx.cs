/*
 * Edits one follow-up entry of the EvalEmpleadoSeguimiento table, keyed by evaluation, employee,
 * sequence, date and type, with free-text observations. The Init handler builds a Motor from the
 * session certificate and an employee lookup. Page_Load runs after Init and uses both to fill the
 * keys from the query string, and in mode "U" it loads the stored row. btnAceptar_Click requires
 * every field, checks the date with ValidarFecha, then inserts or updates and redirects back to
 * the evaluation filter control.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.Web;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.ED.Modelo;
using EvbeLio.ED.BD;

namespace EvbeLio.ED.Web
{
    /// <summary>
    /// Like the resource control, this relies on the base class for RedireccionDesdeCRUD and the
    /// Configuracion and Eliminar overrides. It has only one lookup pair, employee code and name.
    /// </summary>
    public class EvalEmpleadoSeguimientoUC : EVROLIN.HG.Web.IUserControl 
    {
        protected TextBox txtFecha;
        protected Button btnAceptar;
        protected TextBox txtEmpleado;
        protected Button btnCodEmpleado;
        protected TextBox txtCodEmpleado;
        protected TextBox txtObservaciones;
        protected DropDownList ddlTipo;
        protected Label lblMensajes;
        protected DropDownList ddlCodEvaluacion;
        protected TextBox txtSecuencia;
        /// <summary>
        /// Re-read from the query string on every request. "I" inserts, "U" loads and updates, and
        /// anything else only shows a message on save.
        /// </summary>
        private string sModo;
        private string sEstado;
        /// <summary>
        /// Passed back, URL-encoded, as EVALUACIONMOTIVO in the redirect after a save.
        /// </summary>
        private string sTipoE;
        /// <summary>
        /// Built in the Init handler; the BD object and the employee lookup both use it.
        /// </summary>
        private Motor Motor;
        private BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
        private void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                // An invalid anti-forgery token on a postback sets the message and rethrows, which
                // stops the load.
                if (IsPostBack)
                    System.Web.Helpers.AntiForgery.Validate();
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }
            sModo = Page.Request.Params["Modo"];
            sEstado = Page.Request.Params["Estado"];
            sTipoE = Page.Request.Params["EVALUACIONMOTIVO"];
            if (sEstado == "H")
                btnAceptar.Enabled = false;
            // The script must be registered for the employee lookup button's onclick to work.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodEmpleado.Attributes.Add("onclick", BuscarEDJs.BuscarEmpleado_VIPPIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));

            // First request only. The keys come from the query string, and a missing or
            // non-numeric CodEmpleado or Secuencia throws when parsed.
            if (!Page.IsPostBack)
            {
                txtCodEmpleado.Text = decimal.Parse(Page.Request.Params["CodEmpleado"]).ToString();
                txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
                
                // Needs txtCodEmpleado already set, because the evaluation list is filtered by it.
                CargaEvaluacionesEmpleado();
               
                // An evaluation that is not in the list gives index -1, which leaves nothing
                // selected.
                ddlCodEvaluacion.SelectedIndex = ddlCodEvaluacion.Items.IndexOf(ddlCodEvaluacion.Items.FindByValue(Page.Request.Params["CodEvaluacion"]));
                txtSecuencia.Text = decimal.Parse(Page.Request.Params["Secuencia"]).ToString();

                if (sModo == "U")
                {
                    // The record key here also includes the date, which is parsed from the Fecha
                    // parameter with Fecha.ParseFecha.
                    CargarDatos(decimal.Parse(Page.Request.Params["CodEvaluacion"]), decimal.Parse(Page.Request.Params["CodEmpleado"]), decimal.Parse(Page.Request.Params["Secuencia"]), Fecha.ParseFecha(Page.Request.Params["Fecha"]), Page.Request.Params["Tipo"].ToString());
                }
            }
        }

        /// <summary>
        /// Wires the Init handler before base.OnInit raises Init, so Motor is ready for Page_Load.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: Esta llamada es requerida por el Diseñador de Windows Forms ASP.NET.
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.EvalEmpleadoSeguimientoUC_Init);
        }

        /// <summary>
        /// Loads the row for the five keys. Only an exact match of one row fills the form;
        /// otherwise, or on an exception, only the message is set.
        /// </summary>
        private void CargarDatos(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia, DateTime dtmFecha, string sTipo)
        {
            try
            {
                using (EvalEmpleadoSeguimientoBD oEvalEmpleadoSeguimientoBD = new EvalEmpleadoSeguimientoBD(Motor))
                {
                    oEvalEmpleadoSeguimientoBD.Seleccionar(dCodEvaluacion, dCodEmpleado, dSecuencia, dtmFecha, sTipo);
                    EvalEmpleadoSeguimientoDs.EvalEmpleadoSeguimiento_TEDDataTable Datos = (EvalEmpleadoSeguimientoDs.EvalEmpleadoSeguimiento_TEDDataTable)oEvalEmpleadoSeguimientoBD.DataSource;
                    if (Datos.Rows.Count == 1)
                    {
                        EvalEmpleadoSeguimientoDs.EvalEmpleadoSeguimiento_TEDRow Fila = (EvalEmpleadoSeguimientoDs.EvalEmpleadoSeguimiento_TEDRow)Datos.Rows[0];

                        txtCodEmpleado.Text = dCodEmpleado.ToString();
                        txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
                        txtCodEmpleado.Enabled = false;

                        // Rebinding replaces the items, so this has to come before the evaluation
                        // is selected.
                        CargaEvaluacionesEmpleado();
                        
                        txtSecuencia.Text = dSecuencia.ToString();
                        ddlCodEvaluacion.SelectedIndex = ddlCodEvaluacion.Items.IndexOf(ddlCodEvaluacion.Items.FindByValue(dCodEvaluacion.ToString()));
                        ddlCodEvaluacion.Enabled = false;

                        // The date is part of the key, so it is shown and then disabled together
                        // with the other keys.
                        txtFecha.Text = Fila.Fecha.ToShortDateString();
                        txtFecha.Enabled = false;

                        ddlTipo.SelectedIndex = ddlTipo.Items.IndexOf(ddlTipo.Items.FindByValue(Fila.Tipo.ToString()));
                        ddlTipo.Enabled = false;

                        txtObservaciones.Text = Fila.Observaciones.ToString();
                    }
                    else
                    {
                        lblMensajes.Text = "No se puede editar. Registros leidos=" + Datos.Rows.Count.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Runs before Page_Load. Everything that reads the database depends on these two objects.
        /// </summary>
        private void EvalEmpleadoSeguimientoUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
        }

        /// <summary>
        /// All fields are required and checked in order, with only the first failure shown. For
        /// example, a valid employee with an empty txtFecha gives "La Fecha no es válida" and is
        /// not checked any further.
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            string sResultado = "";

            if (ddlCodEvaluacion.Items.Count == 0)
                sResultado = "Debe escoger una Evaluacion";
            else if ((txtCodEmpleado.Text == "") || (!Validar.EsNumero(txtCodEmpleado.Text)))
                sResultado = "El Codigo del Empleado no es válido";
            else if ((txtCodEmpleado.Text != "") && (txtEmpleado.Text == ""))
                sResultado = "El Empleado no esta registrado";
            else if (ddlTipo.Items.Count == 0)
                sResultado = "Debe escoger un Tipo";
            else if ((txtFecha.Text == "") || (!Validar.EsFecha(txtFecha.Text)))
                sResultado = "La Fecha no es válida";
            else if (txtObservaciones.Text == "") 
                sResultado = "Debe ingresar la Observacion para Seguimiento.";
            if (sResultado == "")
            {
                try
                {
                    using (EvalEmpleadoSeguimientoBD oEvalEmpleadoSeguimientoBD = new EvalEmpleadoSeguimientoBD(Motor))
                    {
                        
                        // The follow-up date must pass ValidarFecha for this evaluation and
                        // employee; otherwise the thrown ApplicationException is shown below and
                        // nothing is saved.
                        if (oEvalEmpleadoSeguimientoBD.ValidarFecha(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), Fecha.ParseFecha(txtFecha.Text)))
                        {
                            if (sModo == "I")
                            {
                                // Saves the same fields in both modes; only the BD method differs.
                                oEvalEmpleadoSeguimientoBD.Insertar(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text), Fecha.ParseFecha(txtFecha.Text), ddlTipo.SelectedItem.Value.ToString(), txtObservaciones.Text);
                                // Redirects to the filter control with the saved keys and the
                                // URL-encoded sTipoE. The date and type are not part of the
                                // redirect.
                                RedireccionDesdeCRUD("Default.aspx?IdMenu=EDV1&IdControl=ED/EvaluacionEmpleadoAdministrativoFltUC&Modo=U&CodEvaluacion=" + (decimal.Parse(ddlCodEvaluacion.SelectedItem.Value)).ToString() + "&CodEmpleado=" + decimal.Parse(txtCodEmpleado.Text).ToString() + "&EVALUACIONMOTIVO=" + System.Web.HttpUtility.UrlEncode(sTipoE) + "&Secuencia=" + decimal.Parse(txtSecuencia.Text).ToString(), null, "S", sModo);
                            }
                            else if (sModo == "U")
                            {
                                oEvalEmpleadoSeguimientoBD.Actualizar(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text), Fecha.ParseFecha(txtFecha.Text), ddlTipo.SelectedItem.Value.ToString(), txtObservaciones.Text);
                                RedireccionDesdeCRUD("Default.aspx?IdMenu=EDV1&IdControl=ED/EvaluacionEmpleadoAdministrativoFltUC&Modo=U&CodEvaluacion=" + (decimal.Parse(ddlCodEvaluacion.SelectedItem.Value)).ToString() + "&CodEmpleado=" + decimal.Parse(txtCodEmpleado.Text).ToString() + "&EVALUACIONMOTIVO=" + System.Web.HttpUtility.UrlEncode(sTipoE) + "&Secuencia=" + decimal.Parse(txtSecuencia.Text).ToString(), null, "S", sModo);
                            }
                            else lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                        }
                        else
                            throw new ApplicationException("La fecha no se encuentra entre el rango de la evaluacion");
                    }
                }
                catch (Exception ex)
                {
                    // Parse, database and date-range errors are all shown here, and no redirect
                    // happens.
                    lblMensajes.Text = ex.Message;
                }
            }
            else lblMensajes.Text = sResultado;
        }

        /// <summary>
        /// Runs on the postback after the employee code changes. The name is cleared first, so an
        /// invalid or unknown code leaves it empty and the save rejects it.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            string sResultado = "";

            if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text)) sResultado = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
            lblMensajes.Text = "";
            txtEmpleado.Text = "";

            string sError = "";
            if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text)) sError = "El Codigo del Empleado no es válido";
            if (sError == "" && txtCodEmpleado.Text != "")
            {
                if (sResultado == "")
                    sError = "El Empleado no existe";
                else
                {
                    txtEmpleado.Text = sResultado;
                    // Only a found employee refreshes the evaluation list; a failed lookup leaves
                    // the previous list in place.
                    CargaEvaluacionesEmpleado();
                }
            }
            lblMensajes.Text = sError;
        }

        /// <summary>
        /// Builds the condition from txtCodEmpleado. A non-numeric value gives 0, and the invariant
        /// culture keeps "." as the decimal separator.
        /// </summary>
        private void CargaEvaluacionesEmpleado()
        {
            EvaluacionLsSel oEvaluacionLsSel = new EvaluacionLsSel(Motor, false);
            decimal dCodEmpleado;
            decimal.TryParse(txtCodEmpleado.Text, out dCodEmpleado);
            oEvaluacionLsSel.Condicion = "CodEmpleado=" + dCodEmpleado.ToString(CultureInfo.InvariantCulture);
            oEvaluacionLsSel.CargarDatos();
            ddlCodEvaluacion.DataSource = oEvaluacionLsSel.DataSource;
            ddlCodEvaluacion.DataTextField = oEvaluacionLsSel.DataTextField;
            ddlCodEvaluacion.DataValueField = oEvaluacionLsSel.DataValueField;
            ddlCodEvaluacion.DataBind();            
        }

        public override void Configuracion()
        {
            base.ConfigurarNavegacion(true, true, null, true, null);
            base.ConfigurarBotones(false, true, false, true);
        }

        /// <summary>
        /// No deletion from this control; calling it throws NotSupportedException.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            throw new NotSupportedException();
        }
    }
}
