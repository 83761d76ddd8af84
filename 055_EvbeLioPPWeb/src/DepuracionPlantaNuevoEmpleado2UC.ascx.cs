/*
 * Shows the data reported for one employee of a process and dependency, and saves the final state
 * and entity observation chosen for that employee. On the first request, CargueInicial reads the
 * three codes from the query string and checks them. It rejects employees whose original state
 * code is not 2, fills the form through CargarDatos, and locks it when the dependency or process
 * state forbids changes. Each reported column becomes a user control built by CargarControl. The
 * column definitions are kept in ViewState, so InicializarColumnas can rebuild the same controls
 * on every postback. btnAceptar_Click saves the review and redirects back to the dependency's
 * list.
 */
using EVROLIN.HG.BD;
using System;
using System.Collections.Generic;
using EVROLIN.HG.Web;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EvbeLio.EO.Proceso;
using EvbeLio.FM.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.PP.DepuracionControles;
using ClosedXML.Excel;
using EVROLIN.HG.Comun;
using System.Web.UI.WebControls;
using ClasesGeneralesPrc = EvbeLio.PP.Proceso.ClasesGeneralesPrc;

namespace EvbeLio.PP.Web
{
    /// <summary>
    /// Carga los datos de un nuevo empleado para hacerles seguimiento
    /// </summary>
    public class DepuracionPlantaNuevoEmpleado2UC : IUserControl
    {
        /// <summary>
        /// Built in OnInit from the session certificate and shared by every processing object this
        /// control creates during the request.
        /// </summary>
        private Motor _motor;

        protected TextBox txtCodProceso;
        protected TextBox txtProceso;
        protected TextBox txtCodDependencia;
        protected TextBox txtDependencia;
        protected TextBox txtCodEmpleado;
        protected TextBox txtEmpleado;
        protected Panel pnlColumnas;
        protected DropDownList ddlEstadoFinal;
        protected TextBox txtObservacionEntidad;
        protected TextBox txtObservacionRector;
        protected Button btnAceptar;
        protected Label lblMensajes;

        /// <summary>
        /// Column definitions persisted in ViewState between requests; InicializarColumnas relies
        /// on this list to recreate the dynamic controls. When nothing is stored, the getter hands
        /// back a new unsaved list, so additions only persist if the list is assigned back through
        /// the setter.
        /// </summary>
        public List<DepuracionColumna> DepuracionColumnas
        {
            get
            {
                if (ViewState["DepuracionColumnas"] != null)
                    return (List<DepuracionColumna>)ViewState["DepuracionColumnas"];
                else
                    return new List<DepuracionColumna>();
            }
            set
            {
                ViewState["DepuracionColumnas"] = value;
            }
        }

        /// <summary>
        /// Working list filled by CargarColumnas before being written back to DepuracionColumnas.
        /// </summary>
        List<DepuracionColumna> _temp = new List<DepuracionColumna>();

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // The token is validated on every postback.
                if (IsPostBack)
                {
                    // On failure, the message is set and the exception is rethrown, so the rest of
                    // Page_Load does not run for that request.
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                // Manejar el tiempo de espera y proveer un mensaje amigable.
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }
            // Cleared only after the token check has passed, so earlier messages do not carry over
            // into a valid postback.
            lblMensajes.Text = string.Empty;

            // Dynamically added controls are not kept by the page between requests, so on every
            // postback they must be rebuilt with the same IDs for their posted values and view
            // state to be restored.
            if (!Page.IsPostBack)
                CargueInicial();
            else
                InicializarColumnas();
        }

        protected override void OnInit(EventArgs e)
        {

            // Created before base.OnInit, so _motor already exists when Page_Load and the event
            // handlers run.
            _motor = new Motor((Certificado)Page.Session["Certificado"]);
            base.OnInit(e);
        }

        private void CargueInicial()
        {
            try
            {
                //Informacion inicial
                txtCodProceso.Text = Page.Request.Params["CodProceso"];
                // The codes are kept in text boxes, so postbacks and btnAceptar_Click read them
                // from the form rather than from the query string.
                txtCodDependencia.Text = Page.Request.Params["CodDependencia"];
                txtCodEmpleado.Text = Page.Request.Params["CodEmpleado"];

                // Each Validar call returns the description that is shown next to its code.
                using (ClasesGeneralesPrc temp = new ClasesGeneralesPrc(_motor))
                {
                    //Se evalua que exista el proceso
                    txtProceso.Text = temp.ValidarDepuracionProceso(txtCodProceso.Text);

                    //Se evalua que exista la dependencia
                    txtDependencia.Text = temp.ValidarDependencia(txtCodDependencia.Text);

                    //Se evalua que exista el empleado
                    txtEmpleado.Text = temp.ValidarEmpleado(txtCodEmpleado.Text, false);

                    //cargar lista de estado final para el empleado
                    LsSel ls = temp.CargarListaDepuracionEstadoEmpleado(8, false, true, false);
                    UtilUC.CargarLista(ddlEstadoFinal, ls);
                }

                using (DepuracionPlantaProcesoPrc procesoPrc = new DepuracionPlantaProcesoPrc(_motor))
                {
                    //estado del proceso
                    procesoPrc.SeleccionarSimple(txtCodProceso.Text);

                    // The responsible employee's code is fetched first because the dependency
                    // state lookup below needs it as a key.
                    using (DepuracionDependenciaPrc depenPrc = new DepuracionDependenciaPrc(_motor, false, decimal.MinusOne))
                    {
                        decimal codEmpleadoResponsable = depenPrc.ObtenerCodEmpleadoResponsable(txtCodProceso.Text, txtCodDependencia.Text);

                        //estado de la dependencia
                        depenPrc.SeleccionarSimple(txtCodProceso.Text, txtCodDependencia.Text, codEmpleadoResponsable);

                        using (DepuracionEmpleadoPrc empPrc = new DepuracionEmpleadoPrc(_motor, false, decimal.MinusOne))
                        {
                            //estado del empleado
                            empPrc.SeleccionarSimple(txtCodProceso.Text, txtCodDependencia.Text, Convert.ToDecimal(txtCodEmpleado.Text));

                            // Any original state code other than 2 hides the accept button and
                            // aborts the load, and the catch shows the exception message.
                            if (empPrc.CodDepuracionEstadoOri != 2)
                            {
                                btnAceptar.Visible = false;
                                throw new ApplicationException("Por esta ventana solo se validan los NUEVOS");
                            }

                            //cargar datos
                            CargarDatos();
                            //"Solo se puede modificar si no ha sido procesada (NUEVO Y EN PROCESO)"
                            if (depenPrc.CodDepuracionEstado == 4 || depenPrc.CodDepuracionEstado == 6 || procesoPrc.CodDepuracionEstado == 5)
                            {
                                // Runs after CargarDatos, so the column controls added to
                                // pnlColumnas already exist when the form is disabled.
                                UtilUC.HabilitarDeshabilitarControles(Controls, false);
                                btnAceptar.Visible = false;
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(exp);
                lblMensajes.Text = exp.Message;
            }
        }

        private void CargarDatos()
        {
            using (DepuracionEmpleadoPrc temp = new DepuracionEmpleadoPrc(_motor, false, decimal.MinusOne))
            {
                // Uses the full Seleccionar, unlike the SeleccionarSimple state checks in
                // CargueInicial, because the final state and observations shown below come from
                // this object.
                temp.Seleccionar(txtCodProceso.Text, txtCodDependencia.Text, Convert.ToDecimal(txtCodEmpleado.Text));

                //Cargar los campos reportados por la entidad
                CargarColumnas(temp);

                // The stored final state is selected among the items loaded into ddlEstadoFinal by
                // CargueInicial.
                ddlEstadoFinal.SelectedValue = temp.CodEstadoEmpFinal.ToString();
                txtObservacionRector.Text = UtilUC.StringAText(temp.ObservacionRector);
                txtObservacionEntidad.Text = UtilUC.StringAText(temp.ObservacionInconsistencias);
            }
        }

        private void CargarColumnas(DepuracionEmpleadoPrc depuracionEmpleadoPrc)
        {
            // Only called on the first load, so on that request the columns are appended to the
            // panel in the order this list returns.
            List<DepuracionColumna> ls = depuracionEmpleadoPrc.ObtenerColumnasNuevoExistente(txtCodProceso.Text, Convert.ToDecimal(txtCodEmpleado.Text));
            _temp = DepuracionColumnas;
            int n = 0;
            foreach (DepuracionColumna column in ls)
            {
                n++;
                CargarControl(column, n);
                _temp.Add(column);
            }
            // Writing the list back stores it in ViewState; without this, the columns would not be
            // rebuilt on the next postback.
            DepuracionColumnas = _temp;
        }

        private void InicializarColumnas()
        {
            try
            {
                int n = 0;
                int index = 0;
                foreach (DepuracionColumna column in DepuracionColumnas)
                {
                    index++;
                    // n starts at 0, so the nth shown column is inserted at panel position n, ahead
                    // of any controls already in the panel. The first load appends them instead.
                    int totalControles = pnlColumnas.Controls.Count;
                    CargarControl(column, index, n);
                    // n advances only when a control was actually added. For example, TEXTO, an
                    // unhandled type, then FECHA yields TEXTO at position 0 and FECHA at position
                    // 1.
                    if (pnlColumnas.Controls.Count > totalControles)
                        n++;
                }
            }
            catch (Exception exp)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(exp);
                lblMensajes.Text = exp.Message;
            }
        }

        /// <summary>
        /// With the default index of -1 the control is appended; otherwise it is inserted at that
        /// panel position. In every branch, the ID comes from CodDepuracionColumna, which keeps it
        /// stable across postbacks.
        /// </summary>
        private void CargarControl(DepuracionColumna depuracionColumna, int controlNumero, int index = -1)
        {
            switch (depuracionColumna.ColumnaControl.Control)
            {
                case EnumDepuracionColumnaControl.TEXTO:
                    TextoUC texto = (TextoUC)LoadControl("~/PP/DepuracionControles/TextoUC.ascx");
                    texto.Configurar(depuracionColumna.MostrarActual);
                    texto.ID = depuracionColumna.CodDepuracionColumna.ToString();
                    texto.Label = depuracionColumna.Etiqueta;
                    // Mandatory columns get the FormaEtiqueta class and optional ones get
                    // FormaEtiquetaOpcional.
                    texto.LabelCssClass = (depuracionColumna.EsObligatoria ? "FormaEtiqueta" : "FormaEtiquetaOpcional");
                    texto.TextReportado = depuracionColumna.ValorReportado;

                    if (index == -1)
                        pnlColumnas.Controls.Add(texto);
                    else
                        pnlColumnas.Controls.AddAt(index, texto);
                    break;
                case EnumDepuracionColumnaControl.FECHA:
                    FechaUC fecha = (FechaUC)LoadControl("~/PP/DepuracionControles/FechaUC.ascx");
                    fecha.Configurar(depuracionColumna.MostrarActual);
                    fecha.ID = depuracionColumna.CodDepuracionColumna.ToString();
                    fecha.Label = depuracionColumna.Etiqueta;
                    fecha.LabelCssClass = (depuracionColumna.EsObligatoria ? "FormaEtiqueta" : "FormaEtiquetaOpcional");
                    fecha.TextReportado = depuracionColumna.ValorReportado;

                    if (index == -1)
                        pnlColumnas.Controls.Add(fecha);
                    else
                        pnlColumnas.Controls.AddAt(index, fecha);
                    break;
                case EnumDepuracionColumnaControl.LISTA:
                    ListaUC lista = (ListaUC)LoadControl("~/PP/DepuracionControles/ListaUC.ascx");
                    lista.Configurar(depuracionColumna.MostrarActual);
                    lista.ID = depuracionColumna.CodDepuracionColumna.ToString();
                    lista.Label = depuracionColumna.Etiqueta;
                    lista.LabelCssClass = (depuracionColumna.EsObligatoria ? "FormaEtiqueta" : "FormaEtiquetaOpcional");
                    // A list control also needs the table and the id and description columns that
                    // supply its items.
                    lista.Tabla = depuracionColumna.ColumnaControl.Tabla;
                    lista.ColumnaID = depuracionColumna.ColumnaControl.ColumnaID;
                    lista.ColumnaDescripcion = depuracionColumna.ColumnaControl.ColumnaDescripcion;
                    lista.ValueReportado = depuracionColumna.ValorReportado;

                    if (index == -1)
                        pnlColumnas.Controls.Add(lista);
                    else
                        pnlColumnas.Controls.AddAt(index, lista);
                    break;
                case EnumDepuracionColumnaControl.BOTON:
                    BotonUC boton = (BotonUC)LoadControl("~/PP/DepuracionControles/BotonUC.ascx");
                    // Unlike the other branches, the table and column settings are assigned before
                    // Configurar here.
                    boton.Tabla = depuracionColumna.ColumnaControl.Tabla;
                    boton.ColumnaID = depuracionColumna.ColumnaControl.ColumnaID;
                    boton.ColumnaDescripcion = depuracionColumna.ColumnaControl.ColumnaDescripcion;
                    boton.Configurar(depuracionColumna.MostrarActual);
                    boton.ID = depuracionColumna.CodDepuracionColumna.ToString();
                    boton.Label = depuracionColumna.Etiqueta;
                    boton.LabelCssClass = (depuracionColumna.EsObligatoria ? "FormaEtiqueta" : "FormaEtiquetaOpcional");
                    boton.TextReportado = depuracionColumna.ValorReportado;

                    if (index == -1)
                        pnlColumnas.Controls.Add(boton);
                    else
                        pnlColumnas.Controls.AddAt(index, boton);
                    break;
                // A control type not listed above adds nothing, so the column stays invisible and
                // the panel count does not change.
                default:
                    break;
            }
        }

        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                //actualizar la revision del empleado con el estado final y las observaciones
                using (DepuracionEmpleadoPrc temp = new DepuracionEmpleadoPrc(_motor, false, decimal.MinusOne))
                {
                    // Only the selected final state and the entity observation are sent, together
                    // with the three codes held in the form.
                    temp.ActualizarRevision(txtCodProceso.Text, txtCodDependencia.Text, txtCodEmpleado.Text, ddlEstadoFinal.SelectedValue, txtObservacionEntidad.Text);
                }

                //ir a la ventana con todos los empleados de la dependencia
                decimal codTipoProceso;
                // The process type is read after the update so that it can be added to the return
                // URL.
                using (DepuracionPlantaProcesoPrc procesoProc = new DepuracionPlantaProcesoPrc(_motor, false, decimal.MinusOne))
                {
                    procesoProc.SeleccionarSimple(txtCodProceso.Text);
                    codTipoProceso = procesoProc.CodTipoProceso;
                }
                string param = "&CodTipoProceso=" + codTipoProceso.ToString() + "&CodProceso=" + txtCodProceso.Text + "&CodDependencia=" + txtCodDependencia.Text;
                // Runs only when the update and the process lookup both succeeded; an exception in
                // either one leaves the user on this page with the error message.
                RedireccionDesdeCRUD("Default.aspx?IdMenu=PPDE" + "&IdControl=" + "PP/DepuracionPlantaRevisarInconsistenciasFltUC" + param, null, "S", "U", null);
            }
            catch (Exception exp)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(exp);
                lblMensajes.Text = exp.Message;
            }
        }

        #region Metodos abstractos
        public override void Configuracion()
        {
            // Sets up the shared toolbar buttons for this screen through the base class.
            ConfigurarBotones(false, true, true, true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // This screen offers no delete, so the abstract delete operation always throws.
            throw new NotSupportedException();
        }
        #endregion Metodos abstractos

    }
}
