/*
 * Lets a user record or edit a piece of evidence for an employee's evaluation and link it to
 * checklist attributes. The Modo request parameter selects the mode. "I" inserts under a new
 * sequence number. "U" loads the record named by the CodEvaluacion, CodEmpleado and Secuencia
 * parameters. Entering an employee code looks up the name and rebinds the evaluation list to that
 * employee. In update mode the attribute checklist is bound and its ticks are restored from stored
 * links. Saving writes the evidence row, replaces its attribute links with the ticked items and
 * redirects, and failures appear in lblMensajes.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EvbeLio.ED.BD;
using static EvbeLio.ED.BD.CalificacionEvidenciasFltDs;
using static EvbeLio.ED.BD.EvidenciaEvaluacionDs;

namespace EvbeLio.ED.Web
{
    public class EvidenciaEvaluacionUC : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.TextBox txtSecuencia;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        protected System.Web.UI.WebControls.Button btnCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected System.Web.UI.WebControls.DropDownList ddlCodEvaluacion;
        protected System.Web.UI.WebControls.TextBox txtEvidencia;
        protected System.Web.UI.WebControls.CheckBoxList chkAtributos;
        protected System.Web.UI.WebControls.Label lblMensajes;
        /// <summary>
        /// Mode read from the request on every load, "I" to insert and "U" to update. It is not
        /// kept across postbacks, so btnAceptar_Click relies on Page_Load having set it earlier in
        /// the same request, as Load runs before postback events.
        /// </summary>
        private string sModo;
        /// <summary>
        /// Data engine built in EvidenciaEvaluacionUC_Init from the session certificate and passed
        /// to every data-access object this control creates.
        /// </summary>
        private EVROLIN.HG.BD.Motor Motor;
        /// <summary>
        /// Employee name lookup sharing Motor; an empty result is taken to mean the code matches no
        /// employee.
        /// </summary>
        private EVROLIN.HG.BD.BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;

        private void Page_Load(object sender, System.EventArgs e)
        {
            sModo = this.Page.Request.Params["Modo"];
            this.Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());

            // Wires the search button's client click to a script that receives the client IDs of
            // the code and name boxes, so the script can address those elements.
            btnCodEmpleado.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            if (!this.Page.IsPostBack)
            {
                // The first load binds the evaluations without a filter; in update mode
                // CargarDatos then rebinds the list filtered by employee.
                EvaluacionLsSel objEvaluacionLsSel = new EvaluacionLsSel(Motor, false);
                objEvaluacionLsSel.CargarDatos();
                ddlCodEvaluacion.DataSource = objEvaluacionLsSel.DataSource;
                ddlCodEvaluacion.DataTextField = objEvaluacionLsSel.DataTextField;
                ddlCodEvaluacion.DataValueField = objEvaluacionLsSel.DataValueField;
                ddlCodEvaluacion.DataBind();

                // The three keys are parsed before CargarDatos's try block, so a missing or
                // non-numeric parameter throws from Page_Load instead of showing a message.
                if (sModo == "U")
                    CargarDatos(decimal.Parse(Page.Request.Params["CodEvaluacion"]), decimal.Parse(Page.Request.Params["CodEmpleado"]), decimal.Parse(Page.Request.Params["Secuencia"]));
            }
        }

        #region Inicializacion
        override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent must run first: base.OnInit raises Init, and
			// EvidenciaEvaluacionUC_Init, which builds Motor, is only subscribed inside
			// InitializeComponent.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.EvidenciaEvaluacionUC_Init);
        }
		#endregion

        private void EvidenciaEvaluacionUC_Init(object sender, EventArgs e)
        {
            // Casting the session value throws InvalidCastException if the session holds an object
            // of another type under that key.
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado) Page.Session["Certificado"]);
            bsBuscarDescripcionEmpleado = new EVROLIN.HG.BD.BuscarDescripcionEmpleado(Motor);

        }

        /// <summary>
        /// Fills the form for update only when exactly one evidence row matches the three keys.
        /// Otherwise it reports the count, e.g. "Registros leidos=0", and leaves the form empty.
        /// Any exception is shown in lblMensajes rather than rethrown.
        /// </summary>
        private void CargarDatos(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia)
        {
            EvidenciaEvaluacionBD objEvidenciaEvaluacionBD = new EvidenciaEvaluacionBD(Motor);
            try
            {
                objEvidenciaEvaluacionBD.Seleccionar(dCodEvaluacion, dCodEmpleado, dSecuencia);
                EvidenciaEvaluacion_TEDDataTable dtbEvidenciaEvaluacion_TED = (EvidenciaEvaluacion_TEDDataTable)objEvidenciaEvaluacionBD.DataSource;
                if (dtbEvidenciaEvaluacion_TED.Rows.Count == 1)
                {
                    EvidenciaEvaluacion_TEDRow rowEvidenciaEvaluacion_TED = (EvidenciaEvaluacion_TEDRow)dtbEvidenciaEvaluacion_TED.Rows[0];
                    txtCodEmpleado.Text = dCodEmpleado.ToString();
                    // Name looked up from the code just written, so btnAceptar_Click's
                    // non-empty-name check passes for an employee that exists.
                    txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
                    // Employee and evaluation are locked because, with the sequence, they are the
                    // key Actualizar uses.
                    txtCodEmpleado.Enabled = false;
                    // Rebinding by employee must come before selecting the evaluation, since
                    // DataBind replaces the items. If the value is absent, FindByValue gives null
                    // and IndexOf gives -1.
                    CargaEvaluacionesEmpleado();
                    ddlCodEvaluacion.SelectedIndex = ddlCodEvaluacion.Items.IndexOf(ddlCodEvaluacion.Items.FindByValue(dCodEvaluacion.ToString()));
                    ddlCodEvaluacion.Enabled = false;

                    txtSecuencia.Text = dSecuencia.ToString();
                    txtEvidencia.Text = rowEvidenciaEvaluacion_TED.Evidencia.ToString();

                    // The checklist must be bound before CargarAtributosEvidenciados ticks items,
                    // because ticking matches against the bound item values.
                    CargarAtributosCalificados(dCodEvaluacion, dCodEmpleado);
                    CargarAtributosEvidenciados(dCodEvaluacion, dCodEmpleado, dSecuencia);
                }
                else
                {
                    lblMensajes.Text = "No se puede editar. Registros leidos=" + dtbEvidenciaEvaluacion_TED.Rows.Count.ToString();
                }
            }
            catch (Exception oException)
            {
                lblMensajes.Text = oException.Message;
            }
        }
        #region Funciones para el tratamiento de los eventos
        /// <summary>
        /// Validates in order and keeps only the first failing message; an empty name box means the
        /// employee lookup never succeeded. On success it saves according to sModo, rewrites the
        /// attribute links and redirects through NavegarControl.
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            EvidenciaEvaluacionBD objEvidenciaEvaluacionBD = new EvidenciaEvaluacionBD(Motor);

            string sMensajesError = "";
            if (txtCodEmpleado.Text == "" || !EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text)) sMensajesError = "El Codigo del Empleado no es válido";
            else if (txtCodEmpleado.Text != "" && txtEmpleado.Text == "") sMensajesError = "El Empleado no esta registrado";
            else if (ddlCodEvaluacion.Items.Count == 0) sMensajesError = "Debe escoger una Evaluacion";
            else if (txtEvidencia.Text == "") sMensajesError = "Debe ingresar la Descripcion para la Evidencia";

            if (sMensajesError == "")
            {
                decimal dSecuencia = 0;
                try
                {
                    if (sModo == "I")
                    {
                        // Insert draws a fresh value from the "EvidenciaEvaluacion_TED" sequence
                        // through Motor, converted via its string form to decimal.
                        dSecuencia = decimal.Parse(Motor.ValorSecuencia("EvidenciaEvaluacion_TED").ToString());
                        objEvidenciaEvaluacionBD.Insertar(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), dSecuencia, txtEvidencia.Text);
                        // Links are saved with the same three keys just inserted, so the evidence
                        // row exists before its links.
                        GuardaEvidencias(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), dSecuencia);
                        Response.Redirect(EVROLIN.HG.Web.NavegarControl.Ejecutar(this, "CalificacionEvaluacion", sModo));
                    }
                    else if (sModo == "U")
                    {
                        // Update keys on the sequence shown in txtSecuencia, which only
                        // CargarDatos fills.
                        objEvidenciaEvaluacionBD.Actualizar(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text), txtEvidencia.Text);
                        GuardaEvidencias(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text));
                        Response.Redirect(EVROLIN.HG.Web.NavegarControl.Ejecutar(this, "CalificacionEvaluacion", sModo));
                    }
                    else lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                }
                catch (Exception oException)
                {
                    lblMensajes.Text = oException.Message;
                }
            }
            else lblMensajes.Text = sMensajesError;
        }

        /// <summary>
        /// Runs on a postback when the code text changed, before button click events. The name box
        /// is cleared first, so an invalid or unknown code leaves it empty and a later
        /// btnAceptar_Click rejects the form. A found employee fills the name and rebinds the
        /// evaluation list to that employee.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            string sCodEmpleadoAux = "";
            if (txtCodEmpleado.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text)) sCodEmpleadoAux = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);

            lblMensajes.Text = "";
            txtEmpleado.Text = "";

            string sMensajesError = "";
            if (txtCodEmpleado.Text == "" || !EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text)) sMensajesError = "El Codigo del Empleado no es válido";
            if (sMensajesError == "" && txtCodEmpleado.Text != "")
            {
                if (sCodEmpleadoAux == "") sMensajesError = "El Empleado no existe";
                else
                {
                    txtEmpleado.Text = sCodEmpleadoAux;
                    CargaEvaluacionesEmpleado();
                }
            }
            lblMensajes.Text = sMensajesError;
        }

        private void CargaEvaluacionesEmpleado()
        {
            // Carga Evaluacones
            EvaluacionLsSel objEvaluacionLsSel = new EvaluacionLsSel(Motor, false);
            // The condition uses the code as an invariant-culture number, e.g. text "0042" gives
            // "CodEmpleado=42". Callers reach here only with a code checked by EsNumero or written
            // from a decimal.
            objEvaluacionLsSel.Condicion = "CodEmpleado=" + decimal.Parse(txtCodEmpleado.Text).ToString(System.Globalization.CultureInfo.InvariantCulture);
            objEvaluacionLsSel.CargarDatos();
            ddlCodEvaluacion.DataSource = objEvaluacionLsSel.DataSource;
            ddlCodEvaluacion.DataTextField = objEvaluacionLsSel.DataTextField;
            ddlCodEvaluacion.DataValueField = objEvaluacionLsSel.DataValueField;
            ddlCodEvaluacion.DataBind();
        }

        private void CargarAtributosCalificados(decimal dCodEvaluacion, decimal dCodEmpleado)
        {
            // Binds only when evaluations exist and both employee boxes are filled; otherwise the
            // checklist keeps whatever items it already had.
            if (ddlCodEvaluacion.Items.Count != 0)
                if (txtCodEmpleado.Text != "" && txtEmpleado.Text != "")
                {
                    AtributoEvidenciaLsSel objAtributoEvidenciaLsSel = new AtributoEvidenciaLsSel(Motor, false);
                    // The condition comes from the parameters, not the controls, e.g. 5 and 42
                    // give "CodEvaluacion=5 and CodEmpleado=42". The Parse and ToString round trip
                    // uses the current culture.
                    objAtributoEvidenciaLsSel.Condicion = "CodEvaluacion=" + decimal.Parse(dCodEvaluacion.ToString()).ToString() + " and CodEmpleado=" + decimal.Parse(dCodEmpleado.ToString()).ToString();
                    objAtributoEvidenciaLsSel.CargarDatos();
                    chkAtributos.DataSource = objAtributoEvidenciaLsSel.DataSource;
                    chkAtributos.DataTextField = objAtributoEvidenciaLsSel.DataTextField;
                    chkAtributos.DataValueField = objAtributoEvidenciaLsSel.DataValueField;
                    chkAtributos.DataBind();
                }
        }

        /// <summary>
        /// Reads the attribute links stored for this evidence and ticks the matching checklist item
        /// for each row; no rows leaves every item unticked.
        /// </summary>
        private void CargarAtributosEvidenciados(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia)
        {
            CalificacionEvaluacion2BD objCalificacionEvaluacion2BD = new CalificacionEvaluacion2BD(Motor);
            objCalificacionEvaluacion2BD.CargarFiltroEvidencias(dCodEvaluacion, dCodEmpleado, dSecuencia);
            FiltroEvidenciasDataTable dtbFiltroEvidencias = (FiltroEvidenciasDataTable)objCalificacionEvaluacion2BD.DataSourceFiltroEvidencias;

            if (dtbFiltroEvidencias.Rows.Count != 0)
            {
                foreach (FiltroEvidenciasRow rowFiltroEvidencias in dtbFiltroEvidencias)
                {
                    ActualizaCheckList(rowFiltroEvidencias);
                }
            }

        }

        /// <summary>
        /// Linear scan that ticks the first item whose value parses to the row's attribute code,
        /// then stops. A code with no matching item is ignored, and an item value that is not a
        /// number makes decimal.Parse throw.
        /// </summary>
        private void ActualizaCheckList(FiltroEvidenciasRow Registro)
        {
            decimal dCodAtributo = Registro.CodAtributo;
            for (int i = 0; i < chkAtributos.Items.Count; i++)
            {
                if (decimal.Parse(chkAtributos.Items[i].Value) == dCodAtributo)
                {
                    chkAtributos.Items[i].Selected = true;
                    return;
                }
            }

        }

        /// <summary>
        /// Replaces the evidence's links. All stored links for the three keys are deleted, then one
        /// is inserted per ticked item, so unticking an attribute removes its link. The sequence
        /// arrives as dCodEvidencia and goes last, after the attribute code.
        /// </summary>
        private void GuardaEvidencias(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dCodEvidencia)
        {
            // Guarda CheckList Evidencias 
            CalificacionEvaluacion2BD objCalificacionEvaluacion2BD = new CalificacionEvaluacion2BD(Motor);
            objCalificacionEvaluacion2BD.BorrarCalificacionEvidencias(dCodEvaluacion, dCodEmpleado, dCodEvidencia);
            decimal dCodAtributo;
            for (int i = 0; i < chkAtributos.Items.Count; i++)
            {
                if (chkAtributos.Items[i].Selected)
                {
                    dCodAtributo = decimal.Parse(chkAtributos.Items[i].Value);
                    objCalificacionEvaluacion2BD.InsertarCalificacionEvidencia(dCodEvaluacion, dCodEmpleado, dCodAtributo, dCodEvidencia);
                }
            }
        }

        #endregion

    }
}
