/*
 * Web user control that reassigns the evaluator of an evaluation in bulk, limited to one
 * dependency, with a chosen employee, change reason and date. OnInit builds a Motor from the
 * session certificate before any handler runs, and every process call shares it. Page_Load checks
 * the anti-forgery token on postbacks and fills the dropdowns on the first request. The text and
 * dropdown handlers fill descriptions and set up the dependency lookup. The accept button
 * validates the form, then either starts the update on a new thread or records a process-state row
 * with XML parameters, and redirects to the process status screen.
 */
using System;
using System.Threading;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.ED.Modelo;
using EvbeLio.ED.Proceso;

namespace EvbeLio.ED.Web
{

    public class EvaluacionCambioMasivoEvaluadorUC : IUserControl
    {
        private Motor _motor;
        private ClasesGeneralesPrc _clasesGeneralesPrc;

        protected System.Web.UI.WebControls.DropDownList ddlEvaluacion;
        protected System.Web.UI.WebControls.TextBox txtCodDependencia;
        protected System.Web.UI.WebControls.Button btnDependencia;
        protected System.Web.UI.WebControls.TextBox txtDependencia;
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected System.Web.UI.WebControls.Button btnEmpleado;
        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        protected System.Web.UI.WebControls.DropDownList ddlMotivoCambio;
        protected System.Web.UI.WebControls.TextBox txtFechaCambio;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;


        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (IsPostBack)
                {
                    // Only postbacks carry a posted token, so the first GET is not checked.
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                // The message is set, but rethrowing stops the request instead of continuing with
                // an invalid post.
                throw;
            }

            // Cleared on every load so that only errors from the current request are shown.
            lblMensajes.Text = string.Empty;
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfimarMensaje", Scripts.ConfirmarMensaje());

            // The lists are loaded once; on later postbacks the controls keep their items through
            // view state.
            if (!Page.IsPostBack)
                CargueInicial();
        }

        protected override void OnInit(EventArgs e)
        {
            // OnInit runs before Page_Load and the event handlers, so _motor and
            // _clasesGeneralesPrc already exist when any of them use it.
            _motor = new Motor((Certificado) Page.Session["Certificado"]);
            _clasesGeneralesPrc = new ClasesGeneralesPrc(_motor);

            base.OnInit(e);
        }

        private void CargueInicial()
        {
            try
            {
                // The client-side confirm appears before the postback, because the update cannot
                // be undone.
                btnAceptar.Attributes.Add("onclick",
                    Scripts.ConfimarMensajeIl("¿Desea continuar con el proceso de actualización del evaluador?, recuerde que el proceso no es reversible"));

                btnEmpleado.Attributes.Add("onclick",
                    BuscarJs.BuscarEmpleado_VIPPIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));

                //carga lista de evaluaciones
                LsSel lsSelEval = _clasesGeneralesPrc.CargarListaEvaluacionDocentesAnual(false, true, false);
                UtilUC.CargarLista(ddlEvaluacion, lsSelEval);

                //carga lista de motivos de cambio
                LsSel lsSelMotivoCambio = _clasesGeneralesPrc.CargarListaMotivoCambio(false, true, false);
                UtilUC.CargarLista(ddlMotivoCambio, lsSelMotivoCambio);

            }
            catch (Exception anEx)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(_motor, anEx, "EL", "EvaluacionCambioMasivoEvaluadorUC");
            }
        }

        protected void ddlEvaluacion_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // With no evaluation chosen, the dependency fields are emptied and the lookup
                // onclick is removed, so a dependency cannot be searched without an evaluation.
                if (string.IsNullOrWhiteSpace(ddlEvaluacion.SelectedValue))
                {
                    txtCodDependencia.Text = string.Empty;
                    txtDependencia.Text = string.Empty;
                    btnDependencia.Attributes.Remove("onclick");
                    return;
                }

                ConfigurarBotonDependencia();
            }
            catch (Exception anEx)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(_motor, anEx, "EL", "EvaluacionCambioMasivoEvaluadorUC");
            }
        }

        protected void txtCodDependencia_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Cleared first, so an empty code or a failed validation leaves no stale
                // description.
                txtDependencia.Text = string.Empty;

                if (string.IsNullOrWhiteSpace(txtCodDependencia.Text)) return;

                // The returned text becomes the dependency description, checked against the
                // selected evaluation.
                txtDependencia.Text = _clasesGeneralesPrc.ValidarDependenciaXEvaluacion(txtCodDependencia.Text, ddlEvaluacion.SelectedValue, true);
            }
            catch (Exception anEx)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(_motor, anEx, "EL", "EvaluacionCambioMasivoEvaluadorUC");
            }
        }

        protected void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                txtEmpleado.Text = string.Empty;

                if (string.IsNullOrWhiteSpace(txtCodEmpleado.Text)) return;

                txtEmpleado.Text = _clasesGeneralesPrc.ValidarEmpleado(txtCodEmpleado.Text, true);
            }
            catch (Exception anEx)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(_motor, anEx, "EL", "EvaluacionCambioMasivoEvaluadorUC");
            }
        }

        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                ValidarFormulario();

                // Setting 6190 defaults to "N" when it is not read. Only "S" chooses the queued
                // path. For example, a missing setting gives "N", which is not "S", so the thread
                // path runs.
                var ejecutarTareaEnBackground = _motor.LeerConfiguracion(6190, "N") != "S";
                if (ejecutarTareaEnBackground)
                {
                    var evaluacionEmpleado2Prc = new EvaluacionEmpleado2Prc(_motor);
                    // The thread delegate takes no arguments, so the parameters must be stored on
                    // the object before the thread starts.
                    evaluacionEmpleado2Prc.InicializarActualizacionEvaluador(Convert.ToDecimal(ddlEvaluacion.SelectedValue),
                        txtCodDependencia.Text, Convert.ToDecimal(txtCodEmpleado.Text), Convert.ToDecimal(ddlMotivoCambio.SelectedValue),
                        Fecha.ParseFecha(txtFechaCambio.Text));
                    // The thread is started and not joined, so the redirect below does not wait
                    // for it.
                    var tarea = new Thread((ThreadStart)evaluacionEmpleado2Prc.EjecutarActualizacionEvaluador);
                    tarea.Start();
                }
                else
                {
                    // Status description, for example evaluation 12 gives "Procesando
                    // actualización de evaluador de la evaluación 12".
                    var codEstado = $"Procesando actualización de evaluador de la evaluación {ddlEvaluacion.SelectedValue}";

                    var paramActualizacionMasiva = new ParamActualizacionEvaluador(Convert.ToDecimal(ddlEvaluacion.SelectedValue),
                        txtCodDependencia.Text, Convert.ToDecimal(txtCodEmpleado.Text), Convert.ToDecimal(ddlMotivoCambio.SelectedValue),
                        Fecha.ParseFecha(txtFechaCambio.Text));
                    // The same five values as the thread path, serialized to XML and stored with
                    // the process-state record under code "EDACE".
                    var param = Xml.Serializar(paramActualizacionMasiva);

                    using (var procesoEstadoBd = new ProcesoEstadoBD(_motor))
                    {
                        procesoEstadoBd.Insertar(codEstado, "EDACE", param);
                    }
                }

                // Both paths end here, on the process status screen.
                Response.Redirect("Default.aspx?IdMenu=PR&IdControl=HG/ProcesoEstadoUC");
            }
            catch (Exception anEx)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(_motor, anEx, "EL", "EvaluacionCambioMasivoEvaluadorUC");
            }
        }

        /// <summary>
        /// The onclick script includes the current evaluation value, so it must be rebuilt whenever
        /// the evaluation changes.
        /// </summary>
        private void ConfigurarBotonDependencia()
        {
            btnDependencia.Attributes.Add("onclick",
                BuscarEDJs.BuscarDependenciaXEvaluacionConPostBackIl(ddlEvaluacion.SelectedValue, txtCodDependencia.ClientID,
                    txtDependencia.ClientID));
        }

        /// <summary>
        /// Throws ApplicationException with a user message. btnAceptar_Click catches it and shows
        /// it in lblMensajes. The evaluation is checked first because dependency validation uses
        /// it.
        /// </summary>
        private void ValidarFormulario()
        {
            if (string.IsNullOrWhiteSpace(ddlEvaluacion.SelectedValue)) throw new ApplicationException("Debe seleccionar una evaluación");

            // The returned descriptions are discarded; these calls are made only as checks.
            _clasesGeneralesPrc.ValidarDependenciaXEvaluacion(txtCodDependencia.Text, ddlEvaluacion.SelectedValue, true);

            _clasesGeneralesPrc.ValidarEmpleado(txtCodEmpleado.Text, true);

            if (string.IsNullOrWhiteSpace(ddlMotivoCambio.SelectedValue))
                throw new ApplicationException("Debe seleccionar un motivo de cambio");

            // The date is checked here before btnAceptar_Click passes the text to
            // Fecha.ParseFecha.
            if (!Validar.EsFecha(txtFechaCambio.Text)) throw new ApplicationException("La fecha de cambio no es válida");

        }

        /// <summary>
        /// This control declares that it has no navigation.
        /// </summary>
        public override void Configuracion()
        {
            NoImplementaNavegacion();
        }

        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            // Deletion does not apply to this screen, so any call fails.
            throw new NotSupportedException();
        }
    }
}
