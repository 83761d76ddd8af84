/*
 * Edits one record of the EvalEmpleadoRecurso table, keyed by evaluation, employee, sequence and
 * type, through a form of radication, result and administrative-act fields. The Init handler
 * builds a Motor from the session certificate, along with two lookup helpers. Page_Load runs after
 * Init and depends on them: on the first request it binds the lists, fills the keys from the query
 * string and, in mode "U", loads the stored row. The TextChanged handlers turn typed codes into
 * names. btnAceptar_Click validates the form, checks the radication date with ValidarFecha, then
 * inserts or updates and redirects back to the evaluation filter control.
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
using EvbeLio.ED.Proceso;
using EvbeLio.ED.Modelo;
using EvbeLio.ED.BD;

namespace EvbeLio.ED.Web
{
    /// <summary>
    /// The base class supplies RedireccionDesdeCRUD, which is used after a save, and requires the
    /// Configuracion and Eliminar overrides at the end of the class.
    /// </summary>
    public class EvalEmpleadoRecursoUC : EVROLIN.HG.Web.IUserControl 
    {
        /// <summary>
        /// Controls declared in the markup. Each txtCod… box is paired with a name box
        /// (txtEmpleado, txtCiudadRadicacion, txtCiudadResultado) that its lookup fills; an empty
        /// name box is how the save check detects an unknown code.
        /// </summary>
        protected DropDownList ddlTipo;
        protected DropDownList ddlCodCiudadRadicacion;
        protected TextBox txtFechaRadicacion;
        protected TextBox txtNumeroRadicacion;
        protected DropDownList ddlResultado;
        protected DropDownList ddlCodActoAdministrativo;
        protected TextBox txtFechaActoAdministrativo;
        protected TextBox txtNumeroActoAdministrativo;
        protected Button btnAceptar;
        protected TextBox txtEmpleado;
        protected Button btnCodEmpleado;
        protected TextBox txtCodEmpleado;
        protected DropDownList ddlCodEvaluacion;
        protected TextBox txtSecuencia;
        protected TextBox txtCiudadRadicacion;
        protected Button btnCodCiudadRadicacion;
        protected TextBox txtCodCiudadRadicacion;
        protected TextBox txtCiudadResultado;
        protected Button btnCodCiudadResultado;
        protected TextBox txtCodCiudadResultado;
        protected TextBox txtDecision;
        protected Label lblMensajes;
        /// <summary>
        /// Re-read from the Modo query parameter on every request. "I" makes the save insert; "U"
        /// makes the first load fill the form and the save update; any other value only shows a
        /// message on save.
        /// </summary>
        private string sModo;
        /// <summary>
        /// When the Estado parameter is "H", the save button is disabled on every load.
        /// </summary>
        private string sEstado;
        /// <summary>
        /// Not used here except to be passed back, URL-encoded, as EVALUACIONMOTIVO in the redirect
        /// after a save.
        /// </summary>
        private string sTipoE;
        /// <summary>
        /// Created in the Init handler from the session's Certificado. Every database and lookup
        /// object in this control is built on it.
        /// </summary>
        private Motor Motor;
        private BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
        /// <summary>
        /// A general lookup that is reconfigured for Ciudad_TH before each Valor call, because its
        /// table settings are set through Configurar.
        /// </summary>
        private BuscarDescripcion bsBuscarDescripcion;
        private void Page_Load(object sender, System.EventArgs e)
        {
            // On a postback with an invalid anti-forgery token, the message is set and the
            // exception is rethrown, so nothing below runs for that request.
            try
            {
                if (IsPostBack)
                    System.Web.Helpers.AntiForgery.Validate();
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }
            // These fields are not kept between requests, so they are read from the query string
            // on postbacks too.
            sModo = Page.Request.Params["Modo"];
            sEstado = Page.Request.Params["Estado"];
            sTipoE = Page.Request.Params["EVALUACIONMOTIVO"];
            if (sEstado == "H")
                btnAceptar.Enabled = false;
            // Registers the client script that the onclick lookups below call. Those lookups write
            // the chosen code and name straight into the boxes identified by their ClientID.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodEmpleado.Attributes.Add("onclick", BuscarEDJs.BuscarEmpleado_VIPPIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            btnCodCiudadRadicacion.Attributes.Add("onclick", BuscarJs.BuscarCiudadIl("", txtCodCiudadRadicacion.ClientID, txtCiudadRadicacion.ClientID));
            btnCodCiudadResultado.Attributes.Add("onclick", BuscarJs.BuscarCiudadIl("", txtCodCiudadResultado.ClientID, txtCiudadResultado.ClientID));
            // Runs on the first request only; on postbacks the lists and boxes keep their values
            // through view state.
            if (!Page.IsPostBack)
            {
                ActoAdministrativoLsSel LsCodActoAdministrativo = new ActoAdministrativoLsSel(Motor, false);
                // The list is built with AgregarItemNinguno set. On save, an item whose value is
                // empty is sent to the database as DBNull.
                LsCodActoAdministrativo.AgregarItemNinguno = true;
                LsCodActoAdministrativo.CargarDatos();
                ddlCodActoAdministrativo.DataSource = LsCodActoAdministrativo.DataSource;
                ddlCodActoAdministrativo.DataTextField = LsCodActoAdministrativo.DataTextField;
                ddlCodActoAdministrativo.DataValueField = LsCodActoAdministrativo.DataValueField;
                ddlCodActoAdministrativo.DataBind();

                // Parsing normalises the code, for example "0012" becomes "12". A missing or
                // non-numeric CodEmpleado parameter throws here.
                txtCodEmpleado.Text = decimal.Parse(Page.Request.Params["CodEmpleado"]).ToString();
                txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);

                // Must come after txtCodEmpleado is filled, because CargaEvaluacionesEmpleado
                // filters the evaluations by that box.
                CargaEvaluacionesEmpleado();
                    
                // If CodEvaluacion is not in the list, FindByValue returns null, IndexOf gives -1,
                // and the selection is cleared.
                ddlCodEvaluacion.SelectedIndex = ddlCodEvaluacion.Items.IndexOf(ddlCodEvaluacion.Items.FindByValue(Page.Request.Params["CodEvaluacion"]));
                txtSecuencia.Text = decimal.Parse(Page.Request.Params["Secuencia"]).ToString();

                // In update mode the stored row is loaded with the same keys. A missing Tipo
                // parameter throws on ToString.
                if (sModo == "U")
                {
                    CargarDatos(decimal.Parse(Page.Request.Params["CodEvaluacion"]), decimal.Parse(Page.Request.Params["CodEmpleado"]), decimal.Parse(Page.Request.Params["Secuencia"]), Page.Request.Params["Tipo"].ToString());
                }
            }
        }

        /// <summary>
        /// InitializeComponent wires the Init handler before base.OnInit raises Init. That order is
        /// what lets Motor exist before Page_Load.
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
            this.txtCodCiudadRadicacion.TextChanged += new System.EventHandler(this.txtCodCiudadRadicacion_TextChanged);
            this.txtCodCiudadResultado.TextChanged += new System.EventHandler(this.txtCodCiudadResultado_TextChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.EvalEmpleadoRecursoUC_Init);
        }

        /// <summary>
        /// Reads the row for the four keys. The form is filled and the key fields locked only when
        /// exactly one row comes back; otherwise, or on any exception, only lblMensajes is set.
        /// </summary>
        private void CargarDatos(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia, string sTipo)
        {
            try
            {
                using (EvalEmpleadoRecursoBD oEvalEmpleadoRecursoBD = new EvalEmpleadoRecursoBD(Motor))
                {
                    oEvalEmpleadoRecursoBD.Seleccionar(dCodEvaluacion, dCodEmpleado, dSecuencia, sTipo);
                    // Seleccionar leaves its result in DataSource, which is cast to the typed
                    // table.
                    EvalEmpleadoRecursoDs.EvalEmpleadoRecurso_TEDDataTable Datos = (EvalEmpleadoRecursoDs.EvalEmpleadoRecurso_TEDDataTable)oEvalEmpleadoRecursoBD.DataSource;
                    if (Datos.Rows.Count == 1)
                    {
                        EvalEmpleadoRecursoDs.EvalEmpleadoRecurso_TEDRow Fila = (EvalEmpleadoRecursoDs.EvalEmpleadoRecurso_TEDRow)Datos.Rows[0];

                        txtCodEmpleado.Text = dCodEmpleado.ToString();
                        txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
                        txtCodEmpleado.Enabled = false;

                        // Rebinding replaces the list items, so the evaluation has to be selected
                        // after this call, not before.
                        CargaEvaluacionesEmpleado();
                                                
                        txtSecuencia.Text = dSecuencia.ToString();
                        ddlCodEvaluacion.SelectedIndex = ddlCodEvaluacion.Items.IndexOf(ddlCodEvaluacion.Items.FindByValue(dCodEvaluacion.ToString()));
                        ddlCodEvaluacion.Enabled = false;

                        ddlTipo.SelectedIndex = ddlTipo.Items.IndexOf(ddlTipo.Items.FindByValue(sTipo.ToString()));
                        ddlTipo.Enabled = false;

                        txtNumeroRadicacion.Text = Fila.NumeroRadicacion.ToString();
                        txtCodCiudadRadicacion.Text = Fila.CodCiudadRadicacion.ToString();
                        // Configurar is called again before each Valor, because the same helper
                        // object serves both city boxes.
                        bsBuscarDescripcion.Configurar("Ciudad_TH", "CodCiudad", "Ciudad", "");
                        txtCiudadRadicacion.Text = bsBuscarDescripcion.Valor(txtCodCiudadRadicacion.Text);
                        // Dates are shown in the current culture's short date pattern. The same
                        // box is later checked with Validar.EsFecha and parsed with
                        // Fecha.ParseFecha.
                        txtFechaRadicacion.Text = Fila.FechaRadicacion.ToShortDateString();
                        ddlResultado.SelectedIndex = ddlResultado.Items.IndexOf(ddlResultado.Items.FindByValue(Fila.Resultado.ToString()));

                        // Optional columns are tested with Is…Null first, because reading a null
                        // column through a typed-dataset property throws. When a column is null
                        // its control keeps its earlier value.
                        if (!Fila.IsCodCiudadResultadoNull())
                        {
                            txtCodCiudadResultado.Text = Fila.CodCiudadResultado.ToString();
                            bsBuscarDescripcion.Configurar("Ciudad_TH", "CodCiudad", "Ciudad", "");
                            txtCiudadResultado.Text = bsBuscarDescripcion.Valor(txtCodCiudadResultado.Text);
                        }

                        if (!Fila.IsCodActoAdministrativoNull())
                            ddlCodActoAdministrativo.SelectedIndex = ddlCodActoAdministrativo.Items.IndexOf(ddlCodActoAdministrativo.Items.FindByValue(Fila.CodActoAdministrativo.ToString()));
                        if (!Fila.IsFechaActoAdministrativoNull())
                            txtFechaActoAdministrativo.Text = Fila.FechaActoAdministrativo.ToShortDateString();
                        if (!Fila.IsNumeroActoAdministrativoNull())
                            txtNumeroActoAdministrativo.Text = Fila.NumeroActoAdministrativo.ToString();
                        txtDecision.Text = Fila.Decision.ToString();
                    }
                    else
                    {
                        lblMensajes.Text = "No se puede editar. Registros leídos=" + Datos.Rows.Count.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Runs before Page_Load and before any event handler. If it has not run, Motor and both
        /// lookups are null.
        /// </summary>
        private void EvalEmpleadoRecursoUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
            bsBuscarDescripcion = new BuscarDescripcion(Motor);
        }

        /// <summary>
        /// Checks the form in a fixed order and reports only the first failure. If every check
        /// passes, it builds the optional values, validates the date against the evaluation, then
        /// inserts or updates depending on sModo.
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            string sResultado = "";
            // Optional values start as DBNull.Value and are replaced only when the form supplies
            // them, so an empty field is stored as null.
            object oCodCiudadResultado = DBNull.Value;
            object oCodActoAdministrativo = DBNull.Value;
            object dFechaActoAdministrativo = DBNull.Value;
            object oNumeroActoAdministrativo = DBNull.Value;

            // Checks run in order, and a code counts as registered only when its lookup filled the
            // name box. For example, a numeric employee code with an empty txtEmpleado fails with
            // "El Empleado no esta registrado".
            if (ddlCodEvaluacion.Items.Count == 0)
                sResultado = "Debe escoger una Evaluación";
            else if ((txtCodEmpleado.Text == "") || (!Validar.EsNumero(txtCodEmpleado.Text)))
                sResultado = "El Código del Empleado no es válido";
            else if ((txtCodEmpleado.Text != "") && (txtEmpleado.Text == ""))
                sResultado = "El Empleado no esta registrado";
            else if (ddlTipo.Items.Count == 0)
                sResultado = "Debe escoger un Tipo";
            else if (txtNumeroRadicacion.Text == "")
                sResultado = "Debe ingresar el Número de Radicación.";
            else if ((txtCodCiudadRadicacion.Text == "") || (!Validar.EsNumero(txtCodCiudadRadicacion.Text)))
                sResultado = "El Código de la Ciudad de Radicación no es válido";
            else if ((txtCodCiudadRadicacion.Text != "") && (txtCiudadRadicacion.Text == ""))
                sResultado = "La Ciudad de Radicacion no esta registrada";
            else if ((txtFechaRadicacion.Text == "") || (!Validar.EsFecha(txtFechaRadicacion.Text)))
                sResultado = "La Fecha de Radicación no es válida";
            else if ((txtCodCiudadResultado.Text != "") && (txtCiudadResultado.Text == ""))
                sResultado = "La Ciudad de Resultado no esta registrada";
            else if ((txtFechaActoAdministrativo.Text != "") && (!Validar.EsFecha(txtFechaActoAdministrativo.Text)))
                sResultado = "La Fecha de Acto no es válida";
            if (sResultado == "")
            {
                try
                {
                    using (EvalEmpleadoRecursoBD oEvalEmpleadoRecursoBD = new EvalEmpleadoRecursoBD(Motor))
                    {
                        // The result city is sent only when its name was also found; a code
                        // without a name stays DBNull.
                        if (txtCodCiudadResultado.Text != "" && txtCiudadResultado.Text != "") oCodCiudadResultado = decimal.Parse(txtCodCiudadResultado.Text);
                        if (ddlCodActoAdministrativo.SelectedItem.Value != "") oCodActoAdministrativo = decimal.Parse(ddlCodActoAdministrativo.SelectedItem.Value);
                        if (txtFechaActoAdministrativo.Text != "" && Validar.EsFecha(txtFechaActoAdministrativo.Text)) dFechaActoAdministrativo = Fecha.ParseFecha(txtFechaActoAdministrativo.Text);
                        if (txtNumeroActoAdministrativo.Text != "") oNumeroActoAdministrativo = txtNumeroActoAdministrativo.Text;

                        // If the radication date is rejected for this evaluation and employee, an
                        // ApplicationException is thrown and shown by the catch below, so nothing
                        // is saved.
                        if (oEvalEmpleadoRecursoBD.ValidarFecha(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), Fecha.ParseFecha(txtFechaRadicacion.Text)))
                        {
                            if (sModo == "I")
                            {
                                // Decision is sent with a space appended, so an empty box is
                                // stored as " ".
                                oEvalEmpleadoRecursoBD.Insertar(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text), ddlTipo.SelectedItem.Value.ToString(), decimal.Parse(txtCodCiudadRadicacion.Text), Fecha.ParseFecha(txtFechaRadicacion.Text), txtNumeroRadicacion.Text, ddlResultado.SelectedItem.Value.ToString(), oCodCiudadResultado, oCodActoAdministrativo, dFechaActoAdministrativo, oNumeroActoAdministrativo, txtDecision.Text + " ");
                                // Redirects back to the filter control with the saved keys. The
                                // decimals are re-parsed so the values appear in normalised form,
                                // and sTipoE is URL-encoded.
                                RedireccionDesdeCRUD("Default.aspx?IdMenu=EDV1&IdControl=ED/EvaluacionEmpleadoAdministrativoFltUC&Modo=U&CodEvaluacion=" + (decimal.Parse(ddlCodEvaluacion.SelectedItem.Value)).ToString() + "&CodEmpleado=" + decimal.Parse(txtCodEmpleado.Text).ToString() + "&Secuencia=" + decimal.Parse(txtSecuencia.Text).ToString() + "&EVALUACIONMOTIVO=" + System.Web.HttpUtility.UrlEncode(sTipoE), null, "S", sModo);
                            }
                            else if (sModo == "U")
                            {
                                oEvalEmpleadoRecursoBD.Actualizar(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text), ddlTipo.SelectedItem.Value.ToString(), decimal.Parse(txtCodCiudadRadicacion.Text), Fecha.ParseFecha(txtFechaRadicacion.Text), txtNumeroRadicacion.Text, ddlResultado.SelectedItem.Value.ToString(), oCodCiudadResultado, oCodActoAdministrativo, dFechaActoAdministrativo, oNumeroActoAdministrativo, txtDecision.Text + " ");
                                RedireccionDesdeCRUD("Default.aspx?IdMenu=EDV1&IdControl=ED/EvaluacionEmpleadoAdministrativoFltUC&Modo=U&CodEvaluacion=" + (decimal.Parse(ddlCodEvaluacion.SelectedItem.Value)).ToString() + "&CodEmpleado=" + decimal.Parse(txtCodEmpleado.Text).ToString() + "&Secuencia=" + decimal.Parse(txtSecuencia.Text).ToString() + "&EVALUACIONMOTIVO=" + System.Web.HttpUtility.UrlEncode(sTipoE), null, "S", sModo);
                            }
                            else lblMensajes.Text = "Falta parámetro Modo. Consulte con su proveedor del programa";
                        }
                        else
                            throw new ApplicationException("La fecha no se encuentra entre el rango de la evaluación");
                    }
                }
                catch (Exception ex)
                {
                    // Any parse, database or date-range error ends up here. The message is shown
                    // and no redirect happens.
                    lblMensajes.Text = ex.Message;
                }
            }
            else lblMensajes.Text = sResultado;
        }

        /// <summary>
        /// Fills the evaluation list for the employee in txtCodEmpleado. If TryParse fails, the
        /// value is 0 and the condition becomes "CodEmpleado=0". The invariant culture keeps "." as
        /// the decimal separator, so "12" gives "CodEmpleado=12".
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

        /// <summary>
        /// Runs on the postback after the code box changes. The name is cleared before the result
        /// is decided, so any failure leaves it empty and the save then rejects the city.
        /// </summary>
        private void txtCodCiudadRadicacion_TextChanged(object sender, EventArgs e)
        {
            string sResultado = "";
            string sDescripcion = "";

            if (txtCodCiudadRadicacion.Text != "" && Validar.EsNumero(txtCodCiudadRadicacion.Text))
            {
                bsBuscarDescripcion.Configurar("Ciudad_TH", "CodCiudad", "Ciudad", "");
                sDescripcion = bsBuscarDescripcion.Valor(txtCodCiudadRadicacion.Text);
            }
            lblMensajes.Text = "";
            txtCiudadRadicacion.Text = "";
            // An empty or non-numeric code gives the "invalid code" message; a numeric code that
            // is not found gives "La Ciudad no existe".
            if (txtCodCiudadRadicacion.Text == "" || !Validar.EsNumero(txtCodCiudadRadicacion.Text)) sResultado = "El Código de la Ciudad no es válido";
            if (sResultado == "" && txtCodCiudadRadicacion.Text != "")
            {
                if (sDescripcion == "")
                    sResultado = "La Ciudad no existe";
                else
                    txtCiudadRadicacion.Text = sDescripcion;
            }
            lblMensajes.Text = sResultado;
        }

        /// <summary>
        /// Same flow for the result city. Clearing the code shows the invalid-code message and
        /// empties the name, while the save still accepts an empty result city.
        /// </summary>
        private void txtCodCiudadResultado_TextChanged(object sender, EventArgs e)
        {
            string sResultado = "";
            string sDescripcion = "";

            if (txtCodCiudadResultado.Text != "" && Validar.EsNumero(txtCodCiudadResultado.Text))
            {
                bsBuscarDescripcion.Configurar("Ciudad_TH", "CodCiudad", "Ciudad", "");
                sDescripcion = bsBuscarDescripcion.Valor(txtCodCiudadResultado.Text);
            }
            lblMensajes.Text = "";
            txtCiudadResultado.Text = "";
            if (txtCodCiudadResultado.Text == "" || !Validar.EsNumero(txtCodCiudadResultado.Text)) sResultado = "El Código de la Ciudad no es válido";
            if (sResultado == "" && txtCodCiudadResultado.Text != "")
            {
                if (sDescripcion == "")
                    sResultado = "La Ciudad no existe";
                else
                    txtCiudadResultado.Text = sDescripcion;
            }
            lblMensajes.Text = sResultado;
        }

        /// <summary>
        /// On a valid employee code, fills the name and reloads that employee's evaluations. On
        /// failure, the name stays empty and the evaluation list is left as it was.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            string sResultado = "";

            // sResultado holds the employee name found, and sError holds the message shown.
            if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text)) sResultado = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
            lblMensajes.Text = "";
            txtEmpleado.Text = "";

            string sError = "";
            if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text)) sError = "El Código del Empleado no es válido";
            if (sError == "" && txtCodEmpleado.Text != "")
            {
                if (sResultado == "")
                    sError = "El Empleado no existe";
                else
                {
                    txtEmpleado.Text = sResultado;
                    CargaEvaluacionesEmpleado();
                }
            }
            lblMensajes.Text = sError;
        }


        /// <summary>
        /// The flags go to the base navigation and button setup and are interpreted there.
        /// </summary>
        public override void Configuracion()
        {
            base.ConfigurarNavegacion(true, true, null, true, null);
            base.ConfigurarBotones(false, true, false, true);
        }

        /// <summary>
        /// Deleting is not offered from this control; the call throws NotSupportedException.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            throw new NotSupportedException();
        }


    }
}
