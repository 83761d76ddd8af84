/*
 * Lets a user view and edit the improvement plan (date and actions) for one attribute of one
 * employee's evaluation. OnInit builds the Motor from the session certificate. Page_Load then
 * decrypts the evaluation, employee and sequence keys from the query string on every request, and
 * on the first request it checks the evaluation and fills the group list. Three dropdowns cascade:
 * a group fills the types, a type fills the attributes, and an attribute shows its score, plan
 * date and actions. Save and delete both call ActualizarEvaluacionAtributo; delete passes empty
 * strings for the date and actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Globalization;
using EVROLIN.HG.BD;
using EvbeLio.ED.Proceso;
using EvbeLio.ED.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.EL
{
    public partial class EvaluacionEmpleadoPlanUC : System.Web.UI.UserControl
    {
        //VARIABLES
        private Motor _motor;
        /// <summary>
        /// Built in OnInit on the same _motor and used only to resolve the employee name shown on
        /// first load.
        /// </summary>
        private ClasesGeneralesPrc _clasesGeneralesPrc;

        /// <summary>
        /// These three keys are re-read from the query string on every request, including
        /// postbacks. If decoding fails partway, fields already set keep their values and the rest
        /// stay 0.
        /// </summary>
        private Decimal _codEvaluacion;
        private Decimal _codEmpleado;
        private Decimal _secuencia;

        protected void Page_Load(object sender, EventArgs e)
        {
            //SCRIPTS
            Page.RegisterStartupScript("ConfirmarEliminar", EVROLIN.HG.Web.Scripts.ConfirmarEliminar());
            // The delete button runs a client-side confirmation before posting back.
            btnEliminar.Attributes.Add("onclick", EVROLIN.HG.Web.Scripts.ConfimarEliminarIl());

            // Parameters are read before the postback check so that every event handler also has
            // the keys.
            CargarParametros();

            // Lists are loaded only on the first request; on postbacks the dropdowns keep the
            // items bound in earlier rounds.
            if (!Page.IsPostBack)            
                CargueInicial();            
        }

        protected override void OnInit(EventArgs e)
        {
            // OnInit runs before Page_Load, so _motor is ready when CargueInicial and the handlers
            // use it.
            _motor = new Motor((Certificado)Page.Session["Certificado"]);
            _clasesGeneralesPrc = new ClasesGeneralesPrc(_motor);

            // Stores the current culture's short date pattern, such as "M/d/yyyy" under en-US, for
            // other code to read from the session.
            Session["Formato"] = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            base.OnInit(e);
        }

        private void CargarParametros()
        {
            try
            {
                // A missing parameter, a failed decryption or non-numeric text all land in the
                // catch below.
                _codEvaluacion = Convert.ToDecimal(EVROLIN.HG.Proceso.Encriptar.Desencripta(Page.Request.Params["CodEvaluacion"]));
                _codEmpleado = Convert.ToDecimal(EVROLIN.HG.Proceso.Encriptar.Desencripta(Page.Request.Params["CodEmpleado"]));
                _secuencia = Convert.ToDecimal(EVROLIN.HG.Proceso.Encriptar.Desencripta(Page.Request.Params["Secuencia"]));
            }
            catch
            {
                // Save is disabled so that no update runs with keys that were not read.
                btnGuardar.Enabled = false;
                lblMensajes.Text = "No fue posible obtener los parametros de entrada para esta ventana.";
            }
        }

        protected void btnVolver_Click(object sender, EventArgs e)
        {
            try
            {
                // Records the navigation mode and return URL in the session before leaving for the
                // filter control.
                Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.Buscar_a_Ingreso, "Default.aspx?IdControl=EvaluacionEmpleadoFltUC");
                Response.Redirect("Default.aspx?IdControl=EvaluacionEmpleadoFltUC");
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }       

        private void CargueInicial()
        {
            try
            {
                using (EvaluacionPrc evaluacionPrc = new EvaluacionPrc(_motor))
                {
                    evaluacionPrc.Seleccionar(_codEvaluacion);
                    // Only an evaluation with class 2 and type 5 proceeds. Any other combination
                    // throws, and the catch below disables save and shows the message.
                    if (evaluacionPrc.CodEvaluacionClase == 2 && evaluacionPrc.CodEvaluacionTipo == 5)
                    {
                        txtEvaluacion.Text = evaluacionPrc.Evaluacion;

                        using (EvaluacionEmpleado2Prc evaluacionEmpleadoPrc = new EvaluacionEmpleado2Prc(_motor))
                        {
                            txtCodEmpleado.Text = _codEmpleado.ToString();
                            txtEmpleado.Text = _clasesGeneralesPrc.ValidarEmpleadoXEvaluacion(_codEmpleado.ToString(), _codEvaluacion.ToString(), true);

                            // Group is the first level of the cascade. The type and attribute
                            // levels pass the selected parent's value as this last argument
                            // instead.
                            List<ElementoTextoValor> lista = evaluacionEmpleadoPrc.CargarAtributosMejoramiento(_codEvaluacion, _codEmpleado, _secuencia, AtributoNivel.Grupo, -1);
                            CargarLista(ddlGrupo, lista);

                        }
                    }
                    else throw new ApplicationException("Esta ventana solo aplica para procesos de evaluación DOCENTES ANUAL");
                }
            }
            catch (Exception ex)
            {
                btnGuardar.Enabled = false;
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(_motor, ex, "EL", "EvaluacionEmpleadoPlanUC");
            }
        }

        protected void ddlGrupo_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The lower levels and the detail fields are cleared before the early return, so
                // choosing an empty group leaves everything below blank.
                ddlTipo.Items.Clear();
                ddlAtributo.Items.Clear();
                // With ddlAtributo just emptied, this call only blanks the detail boxes and hides
                // delete.
                CargarInformacionAtributo();

                if (String.IsNullOrWhiteSpace(ddlGrupo.SelectedValue))
                    return;

                using (EvaluacionEmpleado2Prc evaluacionEmpleadoPrc = new EvaluacionEmpleado2Prc(_motor))
                {
                    // For a group value of "3", this loads the types under group 3 into ddlTipo.
                    List<ElementoTextoValor> lista = evaluacionEmpleadoPrc.CargarAtributosMejoramiento(_codEvaluacion, _codEmpleado, _secuencia, AtributoNivel.Tipo, Convert.ToDecimal(ddlGrupo.SelectedValue));
                    CargarLista(ddlTipo, lista);
                }
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(_motor, ex, "EL", "EvaluacionEmpleadoPlanUC");
            }
        }

        protected void ddlTipo_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Same pattern one level down: the attribute list and details are reset before the
                // new type is read.
                ddlAtributo.Items.Clear();
                CargarInformacionAtributo();

                if (String.IsNullOrWhiteSpace(ddlTipo.SelectedValue))
                    return;

                using (EvaluacionEmpleado2Prc evaluacionEmpleadoPrc = new EvaluacionEmpleado2Prc(_motor))
                {
                    List<ElementoTextoValor> lista = evaluacionEmpleadoPrc.CargarAtributosMejoramiento(_codEvaluacion, _codEmpleado, _secuencia, AtributoNivel.Atributo, Convert.ToDecimal(ddlTipo.SelectedValue));
                    CargarLista(ddlAtributo, lista);
                }
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(_motor, ex, "EL", "EvaluacionEmpleadoPlanUC");
            }
        }

        protected void ddlAtributo_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                CargarInformacionAtributo();
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(_motor, ex, "EL", "EvaluacionEmpleadoPlanUC");
            }
        }

        private void CargarInformacionAtributo()
        {
            btnEliminar.Visible = false;

            txtPuntajeAtributo.Text = string.Empty;
            txtFechaElaboracion.Text = string.Empty;
            txtAcciones.Text = string.Empty;
            // Fields are blanked before this check, so an empty attribute selection shows nothing
            // and keeps delete hidden.
            if (String.IsNullOrEmpty(ddlAtributo.SelectedValue)) return;

            using (EvaluacionEmpleado2Prc evaluacionEmpleadoPrc = new EvaluacionEmpleado2Prc(_motor))
            {
                // Takes the first row returned for the selected attribute. If no row comes back,
                // calAtributo is null, and the exception reaches the caller's catch.
                CalificacionAtributo calAtributo = evaluacionEmpleadoPrc.SeleccionarCalificacionAtributo(_codEvaluacion, _codEmpleado, _secuencia, -1, Convert.ToDecimal(ddlAtributo.SelectedValue)).FirstOrDefault();

                txtPuntajeAtributo.Text = calAtributo.Puntaje.ToString();
                // Delete is offered only when a plan date is stored, meaning there is a saved plan
                // to remove.
                if (calAtributo.FechaElaboracionPlan != null)
                {
                    txtFechaElaboracion.Text = ((DateTime)calAtributo.FechaElaboracionPlan).ToShortDateString();
                    btnEliminar.Visible = true;
                }
                txtAcciones.Text = calAtributo.AccionesMejoramiento;
            }
        }

        protected void btnGuardar_Click(object sender, EventArgs e)
        {
            try
            {
                using (EvaluacionEmpleado2Prc evaluacionEmpleadoPrc = new EvaluacionEmpleado2Prc(_motor))
                {
                    // The selected attribute value, date text and actions are passed as typed,
                    // with no checks here. Any exception from the update is shown through the
                    // catch.
                    evaluacionEmpleadoPrc.ActualizarEvaluacionAtributo(_codEvaluacion, _codEmpleado, _secuencia, ddlAtributo.SelectedValue, txtFechaElaboracion.Text, txtAcciones.Text);
                    lblMensajes.Text = "Datos Guardados";
                }
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(_motor, ex, "EL", "EvaluacionEmpleadoPlanUC");
            }
        }

        /// <summary>
        /// Binds the Texto property as display text and Valor as the item value for any of the
        /// three dropdowns.
        /// </summary>
        private void CargarLista(DropDownList ddl, List<ElementoTextoValor> lista)
        {
            ddl.DataSource = lista;
            ddl.DataTextField = "Texto";
            ddl.DataValueField = "Valor";
            ddl.DataBind();
        }

        protected void btnEliminar_Click(object sender, EventArgs e)
        {
            try
            {

                using (EvaluacionEmpleado2Prc evaluacionEmpleadoPrc = new EvaluacionEmpleado2Prc(_motor))
                {
                    // Delete is the same update call with empty date and action strings.
                    evaluacionEmpleadoPrc.ActualizarEvaluacionAtributo(_codEvaluacion, _codEmpleado, _secuencia, ddlAtributo.SelectedValue, string.Empty, string.Empty);
                    lblMensajes.Text = "Se elimino el registro";

                    // Each assignment needs an item with an empty value in its list. After this
                    // reset, the form is back to its state before any group was chosen.
                    ddlGrupo.SelectedValue = "";
                    ddlTipo.SelectedValue = "";
                    ddlAtributo.SelectedValue = "";
                    txtPuntajeAtributo.Text = "";
                    txtFechaElaboracion.Text = "";
                    txtAcciones.Text = "";
                    btnEliminar.Visible = false;
                }

            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(_motor, ex, "EL", "EvaluacionEmpleadoPlanUC");
            }
        }
    }
}
