/*
 * Shows an employee the steps of a started validation process as a row of links, and acts on the
 * selected step with one button. On the first load it reads the process and dependency codes and
 * the employee's steps from the process classes. It then builds one link per step and stores the
 * step list and the current step in ViewState. On postbacks the links are rebuilt from ViewState
 * so their click events still fire. The button either advances from the start step, redirects to
 * the page for a data step, or reports the validation and returns to Default.aspx.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Web.UI;
using System.Web.UI.WebControls;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.Web;
using EvbeLio.EL.DepuracionControles;

using UtilUC = EvbeLio.EO.Web.UtilUC;
namespace EvbeLio.EL
{
    /// <summary>
    /// Both properties store their values in ViewState, so PasoValidacion must be serializable; on
    /// postbacks they are the only source of the steps.
    /// </summary>
    public class ValidacionInformacion2UC : System.Web.UI.UserControl
    {
        /// <summary>
        /// Created in OnInit for each request from the session certificate, and passed to every
        /// process object this control opens.
        /// </summary>
        private Motor _motor;
        private decimal _usuario;
        #region Propiedades
        public List<PasoValidacion> PasosValidacion
        {
            get
            {
                if (ViewState["PasosValidacion"] != null)
                    return (List<PasoValidacion>)ViewState["PasosValidacion"];
                else
                    return null;
            }
            set
            {
                ViewState["PasosValidacion"] = value;
            }
        }
        public PasoValidacion PasoSeleccionado
        {
            get
            {
                if (ViewState["PasoSeleccionado"] != null)
                    return (PasoValidacion)ViewState["PasoSeleccionado"];
                else
                    return null;
            }
            set
            {
                ViewState["PasoSeleccionado"] = value;
            }
        }
        #endregion
        #region Controles del Cliente
        protected Panel pnlLinks;
        protected Label lblTexto;
        protected Panel pnlConfirmar;
        protected TextBox txtObservaciones;
        protected CheckBox chkConfirmar;
        protected Panel pnlEstado;
        protected Label lblEstado;
        protected Button btnValidar;
        protected TextBox txtCodProceso;
        protected TextBox txtCodDependencia;
        protected Label lblMensajes;
        #endregion
        #region Eventos
        /// <summary>
        /// The message label is cleared on every request, so an error shows only on the response of
        /// the request that caused it.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            lblMensajes.Text = string.Empty;
            if (!Page.IsPostBack)
                CargueInicial(); 
            else
                InicializarPasos();
        }
        /// <summary>
        /// This runs before Page_Load, so _motor and _usuario are ready for CargueInicial and the
        /// click handlers. If the session holds no user, Convert.ToDecimal of null yields 0.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            _motor = new Motor((Certificado)Page.Session["Certificado"]);
            _usuario = Convert.ToDecimal(Page.Session["Usuario"]);
            base.OnInit(e);
        }
        #endregion

        #region Cargues Iniciales
        /// <summary>
        /// A dictionary with no entries means the user has no started validation process; the
        /// thrown message is caught below and shown in lblMensajes.
        /// </summary>
        private void CargueInicial()
        {
            try
            {
                using (DepuracionPlantaProcesoPrc depuracionPlantaProcesoPrc = new DepuracionPlantaProcesoPrc(_motor, true, _usuario))
                {
                    Dictionary<string, string> datosValidacion = depuracionPlantaProcesoPrc.ObtenerProcesoValidacionIniciado(_usuario);
                    if (datosValidacion.Count == 0)
                        throw new ApplicationException("No se encuentra un proceso de validación iniciado");
                    // The codes are kept in text boxes so they survive postbacks and can be put
                    // into the redirect query strings in btnValidar_Click.
                    txtCodProceso.Text = datosValidacion["CodDepuracionProceso"];
                    txtCodDependencia.Text = datosValidacion["CodDependencia"];
                    using (DepuracionEmpleadoPrc ursEmpleadoPrc = new DepuracionEmpleadoPrc(_motor, true, _usuario))
                    {
                        ursEmpleadoPrc.SeleccionarSimple(txtCodProceso.Text, txtCodDependencia.Text, _usuario);
                        List<PasoValidacion> pasos = ursEmpleadoPrc.ObtenerEmpleadoPasosValidacion(txtCodProceso.Text, _usuario);
                        foreach (PasoValidacion pasoValidacion in pasos)
                        {
                            CargarControl(pasoValidacion);
                            // Each step is gathered in _temp and the list is stored in ViewState
                            // once, after every link has been added.
                            _temp.Add(pasoValidacion);
                        }
                        PasosValidacion = _temp;
                        // The first step by Orden that is not yet executed is selected, or else
                        // the first step by Orden. Example: Orden 1 executed, 2 and 3 pending
                        // selects step 2; if all are executed, step 1 is selected.
                        PasoSeleccionado = pasos.OrderBy(x => x.Orden).FirstOrDefault(x => !x.Ejecutado) ?? pasos.OrderBy(x => x.Orden).FirstOrDefault();
                        LinkSeleccionado(PasoSeleccionado);
                        // Any employee state other than 1 makes the page read-only: every control
                        // is disabled and the button is hidden.
                        if (ursEmpleadoPrc.CodDepuracionEstadoEmp != 1)
                        {
                            UtilUC.HabilitarDeshabilitarControles(Controls, false);
                            btnValidar.Visible = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// A new list is created on each request; only CargueInicial fills it.
        /// </summary>
        private List<PasoValidacion> _temp = new List<PasoValidacion>();
        /// <summary>
        /// Dynamic links must be created again on every postback with the same IDs, or their click
        /// events would not be raised. The selected link's style is then set again from ViewState.
        /// </summary>
        private void InicializarPasos()
        {
            try
            {
                int index = 0;
                // If the first load failed before PasosValidacion was stored, this loop throws,
                // and the catch below shows the message.
                foreach (PasoValidacion pasoValidacion in PasosValidacion)
                {
                    CargarControl(pasoValidacion, index);
                    index++;
                }
                LinkSeleccionado(PasoSeleccionado);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// With index -1 the link is appended; otherwise it is inserted at that position so the
        /// rebuilt links keep their order in the panel.
        /// </summary>
        private void CargarControl(PasoValidacion pasoValidacion, int index = -1)
        {
            LinkButtonUC link = (LinkButtonUC)LoadControl("~/DepuracionControles/LinkButtonUC.ascx");
            // The step code becomes the control ID, which LinkSeleccionado and LinkButtonUC_Click
            // use to map a link back to its step. Example: code 3 gives ID "3".
            link.ID = pasoValidacion.CodPasoValidacion.ToString();
            link.Text = pasoValidacion.PasoValidacionDescripcion;
            if (index == -1)
                pnlLinks.Controls.Add(link); 
            else
                pnlLinks.Controls.AddAt(index ,link);
            link.UC_lkb_Click += LinkButtonUC_Click;
        }

        /// <summary>
        /// Only the link of the given step is marked active here; callers reset the other links
        /// first.
        /// </summary>
        private void LinkSeleccionado(PasoValidacion pasoValidacion)
        {
            Control control = pnlLinks.FindControl(pasoValidacion.CodPasoValidacion.ToString());
            if (control != null)
                ((LinkButtonUC)control).CssClass = "btn btn-link pasos-btn-activo";            
            lblTexto.Text = pasoValidacion.Texto;
            // The start step hides both panels and labels the button "Comenzar". The final step
            // shows the confirmation panel. Every other step shows whether it is executed or
            // pending.
            if (pasoValidacion.CodPasoValidacion == (decimal)EnumPasoValidacion.Inicio)
            {
                pnlConfirmar.Visible = false;
                pnlEstado.Visible = false;
                btnValidar.Text = "Comenzar";
            }
            else if (pasoValidacion.CodPasoValidacion == (decimal)EnumPasoValidacion.InformacionFinal)
            {
                pnlConfirmar.Visible = true;
                pnlEstado.Visible = false;
                btnValidar.Text = "Validar";
            }
            else 
            {
                pnlConfirmar.Visible = false;
                // The confirmation box is cleared whenever a middle step is shown, so it must be
                // checked again on the final step.
                chkConfirmar.Checked = false;
                pnlEstado.Visible = true;
                lblEstado.Text = pasoValidacion.Ejecutado ? "Ejecutado" : "Pendiente";
                lblEstado.CssClass = pasoValidacion.Ejecutado ? "pasos-estado-ejecutado" : "pasos-estado-pendiente";
                btnValidar.Text = "Validar";
            }
        }
        #endregion
        #region Eventos Controles
        private void LinkButtonUC_Click(object sender, EventArgs e)
        {
            try
            {
                // Only the controls whose runtime type name matches the loaded link control are
                // reset to the plain style; other children of the panel are left alone.
                foreach (Control control in pnlLinks.Controls)
                {
                    if (control.GetType().Name == "depuracioncontroles_linkbuttonuc_ascx")
                        ((LinkButtonUC)control).CssClass = "btn btn-link pasos-btn";
                }
                // The link's ID is turned back into a decimal to find its step among the stored
                // steps.
                PasoSeleccionado = PasosValidacion.FirstOrDefault(x => x.CodPasoValidacion == Convert.ToDecimal(((LinkButtonUC)sender).ID));
                LinkSeleccionado(PasoSeleccionado);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void btnValidar_Click(object sender, EventArgs e)
        {
            try
            {
                // The step code is cast to EnumPasoValidacion, so each code has to match a value
                // of that enum for a case to run.
                switch ((EnumPasoValidacion)PasoSeleccionado.CodPasoValidacion)
                {
                    case EnumPasoValidacion.Inicio:
                        foreach (Control control in pnlLinks.Controls)
                        {
                            if (control.GetType().Name == "depuracioncontroles_linkbuttonuc_ascx")
                                ((LinkButtonUC)control).CssClass = "btn btn-link pasos-btn";
                        }
                        // The step with the next higher Orden becomes selected. Example: the start
                        // step at Orden 1 moves to the step at Orden 2.
                        PasoSeleccionado = PasosValidacion.OrderBy(x=>x.Orden).FirstOrDefault(x => x.Orden > PasoSeleccionado.Orden);
                        LinkSeleccionado(PasoSeleccionado);
                        break;
                    case EnumPasoValidacion.InformacionPersonal:
                    case EnumPasoValidacion.InformacionPrestaciones:
                        // Cambio de pagina a DepuracionPlantaInconsistenciasPorEmpleado
                        string parametros = string.Format("&CodProceso={0}&CodDependencia={1}&CodEmpleado={2}&TipoProceso=V&CodPasoValidacion={3}", txtCodProceso.Text, txtCodDependencia.Text, _usuario, PasoSeleccionado.CodPasoValidacion);
                        // Session["Navegar"] is set before the redirect because Response.Redirect
                        // ends processing of the current request.
                        Session["Navegar"] = new Navegar(enumModoNavegar.Redireccionar, "Default.aspx?IdControl=DepuracionPlantaInconsistenciasPorEmpleado2UC" + parametros);
                        Response.Redirect("Default.aspx?IdControl=DepuracionPlantaInconsistenciasPorEmpleado2UC" + parametros);
                        break;
                    case EnumPasoValidacion.InformacionFamiliar:
                        // Cambio de pagina a ValidacionInformacionFamiliarUC
                        parametros = string.Format("&CodProceso={0}&CodDependencia={1}", txtCodProceso.Text, txtCodDependencia.Text);
                        Session["Navegar"] = new Navegar(enumModoNavegar.Redireccionar, "Default.aspx?IdControl=ValidacionInformacionFamiliarUC" + parametros);
                        Response.Redirect("Default.aspx?IdControl=ValidacionInformacionFamiliarUC" + parametros);
                        break;
                    case EnumPasoValidacion.InformacionLaboral:
                        // Cambio de pagina a ValidacionInformacionLaboralUC
                        parametros = string.Format("&CodProceso={0}&CodDependencia={1}", txtCodProceso.Text, txtCodDependencia.Text);
                        Session["Navegar"] = new Navegar(enumModoNavegar.Redireccionar, "Default.aspx?IdControl=ValidacionInformacionLaboralUC" + parametros);
                        Response.Redirect("Default.aspx?IdControl=ValidacionInformacionLaboralUC" + parametros);
                        break;
                    case EnumPasoValidacion.InformacionFinal:
                        // Llamar a proceso reportar
                        ReportarValidacion();
                        break;
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        /// <summary>
        /// The process and dependency codes are read again from the process class instead of from
        /// the text boxes, and the report is rejected when no process is started.
        /// </summary>
        private void ReportarValidacion()
        {
            string codProceso;
            string codDependencia;
            using (DepuracionPlantaProcesoPrc depuracionPlantaProcesoPrc = new DepuracionPlantaProcesoPrc(_motor, true, _usuario))
            {
                Dictionary<string, string> datosValidacion = depuracionPlantaProcesoPrc.ObtenerProcesoValidacionIniciado(_usuario);
                if (datosValidacion.Count == 0)
                    throw new ApplicationException("No se encuentra un proceso de validación iniciado");
                codProceso = datosValidacion["CodDepuracionProceso"];
                codDependencia = datosValidacion["CodDependencia"];
            }
            using (DepuracionEmpleadoPrc depuracionEmpleadoPrc = new DepuracionEmpleadoPrc(_motor, true, _usuario))
            {
                // The observations text and the confirmation check box are passed unchanged, so
                // whether the box must be checked is decided by ReportarEmpleado.
                depuracionEmpleadoPrc.ReportarEmpleado(codProceso, codDependencia, _usuario, txtObservaciones.Text, chkConfirmar.Checked);
                Session["Navegar"] = new Navegar(enumModoNavegar.Redireccionar, "Default.aspx");
                Response.Redirect("Default.aspx");
            }
        }
        #endregion
    }
}
