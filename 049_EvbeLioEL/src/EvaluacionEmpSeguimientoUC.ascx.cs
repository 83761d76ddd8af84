/*
 * Lets a user add or edit one follow-up entry (date, type and observation) on an employee's
 * evaluation. Page_Init builds the Motor and two lookup helpers from the session's Certificado,
 * and Page_Load and the handlers use them. Page_Load reads Modo, Estado and the evaluation,
 * employee and sequence keys from the request, fills the header fields on the first request, and
 * in mode U loads the existing entry through CargarDatos. btnAceptar_Click validates the form and
 * checks that the date falls inside the employee's evaluation start and end dates. It then inserts
 * (mode I) or updates (mode U) through EvaluacionEmpleadosBD and redirects through NavegarControl.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

using EvbeLio.ED.Proceso;
using EvbeLio.ED.BD;
using EvbeLio.EL.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.EL
{
    public class EvaluacionEmpSeguimientoUC : System.Web.UI.UserControl
    {
        /// <summary>
        /// Mode taken from the request: "I" inserts and "U" edits; any other value makes Aceptar
        /// show the missing-parameter message.
        /// </summary>
        private string sModo;
        /// <summary>
        /// When this is "H", Page_Load disables the accept button, so the entry can be viewed but
        /// not saved.
        /// </summary>
        private string sEstado;
        private Motor Motor;
        private BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;

        private string sCodEvaluacion;
        private string sCodEmpleado;
        private string sSecuencia;

        /// <summary>
        /// Filled only after the form checks pass in btnAceptar_Click; otherwise they keep
        /// DateTime.MinValue for this request.
        /// </summary>
        private DateTime dFechaIni;
        private DateTime dFechaFin;
        private DateTime dFechaSeguimiento;

        private ClasesGeneralesPrc _clasesGeneralesPrc;

        protected TextBox txtSecuencia;
        protected TextBox txtEvaluacion;
        protected TextBox txtCodEmpleado;
        protected TextBox txtEmpleado;
        protected TextBox txtFecha;
        protected DropDownList ddlTipo;
        protected TextBox txtObservaciones;
        protected Button btnAceptar;
        protected Label lblMensajes;

        #region Page: Load - Init

        protected void Page_Load(object sender, EventArgs e)
        {
            // Fields are not kept between requests, so every request, postbacks included, reads
            // the keys again; Modo is used as sent, while the other values go through
            // Encriptar.Desencripta.
            sModo = Page.Request.Params["Modo"];
            sEstado = Encriptar.Desencripta(Page.Request.Params["Estado"]);

            sCodEmpleado = Encriptar.Desencripta(Page.Request.Params["CodEmpleado"]);
            sCodEvaluacion = Encriptar.Desencripta(Page.Request.Params["CodEvaluacion"]);
            sSecuencia = Encriptar.Desencripta(Page.Request.Params["Secuencia"]);

            if (sEstado=="H")
                btnAceptar.Enabled = false;

            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            if (!Page.IsPostBack)
            {
                // Parsing and printing the key again gives its plain numeric form (for example
                // "0042" becomes "42"), and a non-numeric key throws here.
                txtCodEmpleado.Text = decimal.Parse(sCodEmpleado).ToString();
                txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
                txtEvaluacion.Text = _clasesGeneralesPrc.ValidarEvaluacion(sCodEvaluacion, false);

                txtSecuencia.Text = decimal.Parse(sSecuencia).ToString();

                // Editando
                if (sModo == "U")
                    CargarDatos(decimal.Parse(sCodEvaluacion), decimal.Parse(sCodEmpleado), decimal.Parse(sSecuencia), Fecha.ParseFecha(Page.Request.Params["Fecha"]), Page.Request.Params["Tipo"].ToString());
            }
        }

        /// <summary>
        /// Page_Load and both handlers depend on the Motor and helpers built here, all from the
        /// Certificado in the session.
        /// </summary>
        private void Page_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);

            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);

            _clasesGeneralesPrc = new ClasesGeneralesPrc(Motor);
        }
        #endregion

        #region CargarDatos Modificando Seguimiento
        /// <summary>
        /// Looks up the entry by all five values; the date and type come from the raw Fecha and
        /// Tipo request parameters, not through Desencripta. Errors go to UtilHG.EventoCatch
        /// instead of the message label.
        /// </summary>
        private void CargarDatos(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia, DateTime dtmFecha, string sTipo)
        {
            try
            {
                using (EvaluacionEmpleadosBD oEmpleados = new EvaluacionEmpleadosBD(Motor))
                {
                    oEmpleados.SeleccionarSeguimiento(dCodEvaluacion, dCodEmpleado, dSecuencia, dtmFecha, sTipo);
                    EvalEmpleadoSeguimientoDs.EvalEmpleadoSeguimiento_TEDDataTable dtEvalEmpleadoSeguimiento_TED = (EvalEmpleadoSeguimientoDs.EvalEmpleadoSeguimiento_TEDDataTable)oEmpleados.DataSource;

                   
                    // Exactly one row is required to edit; zero or several rows leave the form
                    // empty and show the count, for example "Registros leídos=0".
                    if (dtEvalEmpleadoSeguimiento_TED.Rows.Count==1)
                    {
                        EvalEmpleadoSeguimientoDs.EvalEmpleadoSeguimiento_TEDRow fila = (EvalEmpleadoSeguimientoDs.EvalEmpleadoSeguimiento_TEDRow)dtEvalEmpleadoSeguimiento_TED.Rows[0];

                        txtFecha.Text = fila.Fecha.ToShortDateString();
                        // Date and type are locked because they are part of the key used for the
                        // lookup, and Aceptar sends them back unchanged.
                        txtFecha.Enabled = false;

                        // If no item has the stored value, FindByValue returns null, IndexOf gives
                        // -1 and the list is left with no selection.
                        ddlTipo.SelectedIndex = ddlTipo.Items.IndexOf(ddlTipo.Items.FindByValue(fila.Tipo.ToString()));
                        ddlTipo.Enabled = false;

                        txtObservaciones.Text=fila.Observaciones.ToString();

                    }
                    else
                    {
                        lblMensajes.Text = "No se puede editar. Registros leídos=" + dtEvalEmpleadoSeguimiento_TED.Rows.Count.ToString();
                    }
                }
            }
            catch (Exception Ex)
            {
                UtilHG.EventoCatch(Ex);
            }
        }
        #endregion

        #region Boton: Aceptar
        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            // The checks run in order and only the first failure is kept, so an empty type list is
            // reported even when the date and observation are also wrong.
            string msg = "";

            // Validando 
            if (ddlTipo.Items.Count == 0)
                msg = "Debe escoger un Tipo"; 
            else if (txtFecha.Text == "" || !Validar.EsFecha(txtFecha.Text))
                msg = "La Fecha no es válida";
            else if (txtObservaciones.Text == "")
                msg = "Debe ingresar la Observación para Seguimiento.";
            else if (txtObservaciones.Text.Length > 1000)
                msg = "La descripcion excede los 1000 caracteres";

            // The evaluation's start and end dates are read only when every form check passed, and
            // the first returned row is used.
            if (msg == "")
            {
                using (EvaluacionEvidencias2BD oEvaluacionEvidencias = new EvaluacionEvidencias2BD(Motor))
                {
                    oEvaluacionEvidencias.ConsultarFechaIniFin(sCodEvaluacion, sCodEmpleado, sSecuencia);
                    DataTable dtFechaIniFin = oEvaluacionEvidencias.Datos;
                    dFechaIni = (DateTime)dtFechaIniFin.Rows[0]["FECHAINI"];
                    dFechaFin = (DateTime)dtFechaIniFin.Rows[0]["FECHAFIN"];
                    dFechaSeguimiento = Fecha.ParseFecha(txtFecha.Text);
                }
            }

            // Both limits are inclusive: a date equal to FECHAINI or FECHAFIN is accepted. If an
            // earlier check failed, all three dates are still MinValue, so neither comparison
            // holds and the earlier message is kept.
            if (dFechaSeguimiento < dFechaIni || dFechaSeguimiento > dFechaFin)
                msg = "La fecha seguimiento no se encuentra dentro de la fecha inicial y la fecha de cierre de la evaluación del empleado";

            if (msg == "")
            {
                try
                {
                    using (EvaluacionEmpleadosBD oEmpleados = new EvaluacionEmpleadosBD(Motor))
                    {
                        // Insertando.
                        if (sModo == "I")
                        {
                            // The sequence and codes come from the request fields again, and the
                            // date is parsed from the text box a second time for the insert.
                            oEmpleados.InsertarSeguimiento(decimal.Parse(sCodEvaluacion), decimal.Parse(sCodEmpleado), decimal.Parse(sSecuencia),
                                Fecha.ParseFecha(txtFecha.Text), ddlTipo.SelectedItem.Value.ToString(), txtObservaciones.Text);
                            // After a successful save, the user leaves the page; the label is set
                            // only when the mode is unknown or the save throws.
                            Response.Redirect(NavegarControl.Ejecutar(this, "Seguimiento", sModo));
                        }
                        // Editando.
                        else if (sModo == "U")
                        {
                            oEmpleados.ActualizarSeguimiento(decimal.Parse(sCodEvaluacion), decimal.Parse(sCodEmpleado), decimal.Parse(sSecuencia),
                                Fecha.ParseFecha(txtFecha.Text), ddlTipo.SelectedItem.Value.ToString(), txtObservaciones.Text);
                            Response.Redirect(NavegarControl.Ejecutar(this, "Seguimiento", sModo));
                        }
                        else
                            lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                    }
                }
                catch (Exception Ex)
                {
                    // Database or parse errors from the save are shown to the user as their plain
                    // message.
                    lblMensajes.Text = Ex.Message;
                }
            }
            else
                lblMensajes.Text = msg;
        }
        #endregion
    }
}
