/*
 * Shows one employee's depuration record within a process and a dependency, builds one child
 * control for each column to validate, and saves the review. On the first request, CargueInicial
 * reads the process, dependency and employee codes from the request. It fills the descriptions and
 * lists, loads the process, dependency and employee records, adds the column controls to
 * pnlColumnas and stores the column list in ViewState. On each postback, InicializarColumnas
 * rebuilds those controls from the stored list, so the dynamically loaded controls exist again
 * before btnAceptar_Click runs. The save writes the final state and the entity observation, then
 * redirects to the inconsistency filter with the process type.
 */
namespace EvbeLio.PP.Web
{
    using System;
    using System.Collections.Generic;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    using EVROLIN.HG.BD;
    using EVROLIN.HG.Comun;
    using EVROLIN.HG.Web;
    using EvbeLio.PP.DepuracionControles;
    using EvbeLio.PP.Proceso;

    public partial class DepuracionPlantaInconsistenciasPorEmpleado2UC : IUserControl
    {
        /// <summary>
        /// Created in OnInit from the session certificate and passed to every process object built
        /// here.
        /// </summary>
        private Motor _motor;
        /// <summary>
        /// Working list that gets new columns appended and is then written back through
        /// DepuracionColumnas.
        /// </summary>
        private List<DepuracionColumna> _temp = new List<DepuracionColumna>();

        /// <summary>
        /// Column definitions kept across postbacks in ViewState. When nothing is stored yet, the
        /// getter returns a new empty list on each call, so only the setter makes additions
        /// persist.
        /// </summary>
        public List<DepuracionColumna> DepuracionColumnas
        {
            get
            {
                if (this.ViewState["DepuracionColumnasValidar"] != null)
                    return (List<DepuracionColumna>)this.ViewState["DepuracionColumnasValidar"];
                else
                    return new List<DepuracionColumna>();
            }
            set
            {
                this.ViewState["DepuracionColumnasValidar"] = value;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Validación de tokens antiforgery para el postback
            try
            {
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            // Label text is kept in ViewState, so it is cleared on every load to keep an earlier
            // message from showing again.
            lblMensajes.Text = string.Empty;

            // The first request builds everything from the database; postbacks only recreate the
            // column controls.
            if (!Page.IsPostBack)
                this.CargueInicial();
            else
                this.InicializarColumnas();
        }

        protected override void OnInit(EventArgs e)
        {
            // Built before base.OnInit, so it is ready for everything that runs later in the
            // request.
            _motor = new Motor((Certificado)Page.Session["Certificado"]);
            base.OnInit(e);
        }

        private void CargueInicial()
        {
            try
            {
                // Request.Params looks in the query string, the form, cookies and server
                // variables, so any of them can supply these codes.
                txtCodProceso.Text = Page.Request.Params["CodProceso"];
                txtCodDependencia.Text = Page.Request.Params["CodDependencia"];
                txtCodEmpleado.Text = Page.Request.Params["CodEmpleado"];

                using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(_motor))
                {
                    txtProceso.Text = clasesGeneralesPrc.ValidarDepuracionProceso(txtCodProceso.Text);
                    txtDependencia.Text = clasesGeneralesPrc.ValidarDependencia(txtCodDependencia.Text);
                    txtEmpleado.Text = clasesGeneralesPrc.ValidarEmpleado(txtCodEmpleado.Text, true);

                    // The numeric argument picks which list is loaded: 4 fills ddlEstadoDepuracion
                    // and 2 fills ddlEstadoFinal.
                    LsSel listaSel = clasesGeneralesPrc.CargarListaDepuracionEstadoEmpleado(4, false, true, false);
                    UtilUC.CargarLista(ddlEstadoDepuracion, listaSel);

                    listaSel = clasesGeneralesPrc.CargarListaDepuracionEstadoEmpleado(2, false, true, false);
                    UtilUC.CargarLista(ddlEstadoFinal, listaSel);

                    // Stays hidden unless CargarColumnas finds a reported value in its first
                    // column.
                    Depuracion.Visible = false;

                    using (DepuracionPlantaProcesoPrc depuracionPlantaProcesoPrc = new DepuracionPlantaProcesoPrc(_motor))
                    {
                        depuracionPlantaProcesoPrc.SeleccionarSimple(txtCodProceso.Text);

                        using (DepuracionDependenciaPrc depuracionDependenciaPrc = new DepuracionDependenciaPrc(_motor, false, -1))
                        {
                            // The responsible employee code is looked up first because
                            // SeleccionarSimple needs it to select the dependency.
                            decimal codEmpleadoResponsable = depuracionDependenciaPrc.ObtenerCodEmpleadoResponsable(txtCodProceso.Text, txtCodDependencia.Text);
                            depuracionDependenciaPrc.SeleccionarSimple(txtCodProceso.Text, txtCodDependencia.Text, codEmpleadoResponsable);

                            using (DepuracionEmpleadoPrc depuracionEmpleadoPrc = new DepuracionEmpleadoPrc(_motor, false, -1))
                            {
                                depuracionEmpleadoPrc.Seleccionar(txtCodProceso.Text, txtCodDependencia.Text, Convert.ToDecimal(txtCodEmpleado.Text));

                                // Origin state 2 hides the save button and throws. The catch below
                                // shows the message, and no columns are loaded.
                                if (depuracionEmpleadoPrc.CodDepuracionEstadoOri == 2)
                                {
                                    this.btnAceptar.Visible = false;
                                    throw new ApplicationException("No se pueden validar por esta ventana registros que se marcaron como NUEVOS");
                                }

                                CargarDatos(depuracionEmpleadoPrc, clasesGeneralesPrc);

                                // Dependency state 4 or 6, or process state 5, disables the
                                // controls and hides btnAceptar. This runs after CargarDatos, so
                                // the values are loaded before the controls are locked.
                                if (depuracionDependenciaPrc.CodDepuracionEstado == 4
                                    || depuracionDependenciaPrc.CodDepuracionEstado == 6
                                    || depuracionPlantaProcesoPrc.CodDepuracionEstado == 5)
                                {
                                    UtilUC.HabilitarDeshabilitarControles(this.Controls, false);
                                    this.btnAceptar.Visible = false;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the loading chain is logged and its message shown, leaving the
                // form partly filled.
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        private void CargarDatos(DepuracionEmpleadoPrc depuracionEmpleadoPrc, ClasesGeneralesPrc clasesGeneralesPrc)
        {
            // Origin state 3 loads the columns without reported values and shows the motive panel.
            // Any other state loads the existing columns with their reported values.
            if (depuracionEmpleadoPrc.CodDepuracionEstadoOri == 3)
            {
                CargarColumnasInexistente();

                pnlInfoInexistente.Visible = true;

                LsSel listaSel = clasesGeneralesPrc.CargarListaDepuracionEstadoMotivo(false, false, false);
                UtilUC.CargarLista(ddlMotivo, listaSel);
                this.ddlMotivo.SelectedValue = depuracionEmpleadoPrc.CodDepuracionEstadoMotivo.ToString();

                int estadoMotivoOpciones = depuracionEmpleadoPrc.ObtenerEstadoMotivoOpciones(depuracionEmpleadoPrc.CodDepuracionEstadoMotivo);
                // The option value is treated as bit flags: 5 (binary 101) shows the "otros"
                // panel, while 4 (binary 100) does not.
                if ((estadoMotivoOpciones & 1) == 1)
                {
                    txtOtros.Text = UtilUC.StringAText(depuracionEmpleadoPrc.MotivoOtros);
                    pnlOtros.Visible = true;
                }
            }
            else
            {
                pnlInfoInexistente.Visible = false;
                CargarColumnas();
            }

            // If the lists already have items and a code is missing from them, the SelectedValue
            // setter throws ArgumentOutOfRangeException. CargueInicial's catch then reports it.
            ddlEstadoDepuracion.SelectedValue = depuracionEmpleadoPrc.CodDepuracionEstadoEmp.ToString();
            ddlEstadoFinal.SelectedValue = depuracionEmpleadoPrc.CodEstadoEmpFinal.ToString();
            txtObservacionRector.Text = UtilUC.StringAText(depuracionEmpleadoPrc.ObservacionRector);
            txtObservacionEntidad.Text = UtilUC.StringAText(depuracionEmpleadoPrc.ObservacionInconsistencias);
        }

        private void CargarColumnasInexistente()
        {
            using (DepuracionEmpleadoPrc depuracionEmpleadoPrc = new DepuracionEmpleadoPrc(_motor, false, -1))
            {
                // Columns are looked up by process, dependency and employee, and are built with no
                // reported value.
                List<DepuracionColumna> lista = depuracionEmpleadoPrc.ObtenerColumnasValidar(txtCodProceso.Text, txtCodDependencia.Text, Convert.ToDecimal(txtCodEmpleado.Text));
                // Appending to the ViewState list and then assigning it back stores the columns,
                // whether or not a list was stored before.
                _temp = this.DepuracionColumnas;
                foreach (var elemento in lista)
                {
                    this.CargarControl(elemento, false, string.Empty);
                    _temp.Add(elemento);
                }

                DepuracionColumnas = _temp;
            }
        }

        private void CargarColumnas()
        {
            using (DepuracionEmpleadoPrc depuracionEmpleadoPrc = new DepuracionEmpleadoPrc(_motor, false, -1))
            {
                // This variant is looked up by process and employee only, and each control
                // receives its column's reported value.
                List<DepuracionColumna> lista = depuracionEmpleadoPrc.ObtenerColumnasValidarExistente(txtCodProceso.Text, Convert.ToDecimal(txtCodEmpleado.Text));
                _temp = this.DepuracionColumnas;

                foreach (var elemento in lista)
                {
                    this.CargarControl(elemento, true, elemento.ValorReportado);
                    _temp.Add(elemento);
                }

                DepuracionColumnas = _temp;

                // The first column's reported value is used as a dependency code. For example, a
                // reported "120" fills txtCodDependenciaReportado and looks up that dependency's
                // description.
                if (lista.Count > 0)
                {
                    if (lista[0].ValorReportado != null)
                    {
                        Depuracion.Visible = true;
                        txtCodDependenciaReportado.Text = lista[0].ValorReportado;

                        using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(_motor))
                        {
                            txtDependenciaReportada.Text = clasesGeneralesPrc.ValidarDependencia(txtCodDependenciaReportado.Text);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The controls go in at index 0, 1, 2 and so on, so the rebuilt ones keep their list order
        /// ahead of any children the panel already holds. The index only advances when a control
        /// was added, so a column whose control type matches no case leaves no gap.
        /// </summary>
        private void InicializarColumnas()
        {
            try
            {
                int index = 0;
                foreach (var columna in this.DepuracionColumnas)
                {
                    int totalControles = pnlColumnas.Controls.Count;
                    this.CargarControl(columna, true, columna.ValorReportado, index);
                    if (pnlColumnas.Controls.Count > totalControles)
                        index++;
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Loads the user control that matches the column's control type. Its ID is
        /// CodDepuracionColumna, so rebuilt controls get the same ID on every postback and their
        /// state can be matched again. Required columns get the "FormaEtiqueta" style and the rest
        /// get "FormaEtiquetaOpcional". An index of -1 appends; any other index inserts at that
        /// position. A type with no case adds nothing.
        /// </summary>
        private void CargarControl(DepuracionColumna depuracionColumna, bool cargarValorReportado, string valorReportado, int index = -1)
        {
            switch (depuracionColumna.ColumnaControl.Control)
            {
                case EnumDepuracionColumnaControl.Texto:
                    var textoUC = (TextoUC)this.LoadControl("~/PP/DepuracionControles/TextoUC.ascx");
                    textoUC.Configurar(depuracionColumna.MostrarActual);
                    textoUC.ID = depuracionColumna.CodDepuracionColumna.ToString();
                    textoUC.Label = depuracionColumna.Etiqueta;
                    textoUC.LabelCssClass = depuracionColumna.EsObligatoria ? "FormaEtiqueta" : "FormaEtiquetaOpcional";
                    textoUC.TextActual = depuracionColumna.ValorActual;
                    if (cargarValorReportado)
                        textoUC.TextReportado = valorReportado;

                    if (index == -1)
                        pnlColumnas.Controls.Add(textoUC);
                    else
                        pnlColumnas.Controls.AddAt(index, textoUC);
                    break;

                case EnumDepuracionColumnaControl.Fecha:
                    var fechaUC = (FechaUC)this.LoadControl("~/PP/DepuracionControles/FechaUC.ascx");
                    fechaUC.Configurar(depuracionColumna.MostrarActual);
                    fechaUC.ID = depuracionColumna.CodDepuracionColumna.ToString();
                    fechaUC.Label = depuracionColumna.Etiqueta;
                    fechaUC.LabelCssClass = depuracionColumna.EsObligatoria ? "FormaEtiqueta" : "FormaEtiquetaOpcional";
                    fechaUC.TextActual = depuracionColumna.ValorActual;
                    if (cargarValorReportado)
                        fechaUC.TextReportado = valorReportado;

                    if (index == -1)
                        pnlColumnas.Controls.Add(fechaUC);
                    else
                        pnlColumnas.Controls.AddAt(index, fechaUC);
                    break;

                // Lists also receive the table and the ID and description columns from
                // ColumnaControl.
                case EnumDepuracionColumnaControl.Lista:
                    var listaUC = (ListaUC)this.LoadControl("~/PP/DepuracionControles/ListaUC.ascx");
                    listaUC.Configurar(depuracionColumna.MostrarActual);
                    listaUC.ID = depuracionColumna.CodDepuracionColumna.ToString();
                    listaUC.Label = depuracionColumna.Etiqueta;
                    listaUC.LabelCssClass = depuracionColumna.EsObligatoria ? "FormaEtiqueta" : "FormaEtiquetaOpcional";
                    listaUC.Tabla = depuracionColumna.ColumnaControl.Tabla;
                    listaUC.ColumnaID = depuracionColumna.ColumnaControl.ColumnaID;
                    listaUC.ColumnaDescripcion = depuracionColumna.ColumnaControl.ColumnaDescripcion;
                    listaUC.ValueActual = depuracionColumna.ValorActual;
                    if (cargarValorReportado)
                        listaUC.ValueReportado = valorReportado;

                    if (index == -1)
                        pnlColumnas.Controls.Add(listaUC);
                    else
                        pnlColumnas.Controls.AddAt(index, listaUC);
                    break;

                // The button control receives the table and column settings before Configurar
                // runs, while the other cases call Configurar first.
                case EnumDepuracionColumnaControl.Boton:
                    var botonUC = (BotonUC)this.LoadControl("~/PP/DepuracionControles/BotonUC.ascx");
                    botonUC.Tabla = depuracionColumna.ColumnaControl.Tabla;
                    botonUC.ColumnaID = depuracionColumna.ColumnaControl.ColumnaID;
                    botonUC.ColumnaDescripcion = depuracionColumna.ColumnaControl.ColumnaDescripcion;
                    botonUC.Configurar(depuracionColumna.MostrarActual);
                    botonUC.ID = depuracionColumna.CodDepuracionColumna.ToString();
                    botonUC.Label = depuracionColumna.Etiqueta;
                    botonUC.LabelCssClass = depuracionColumna.EsObligatoria ? "FormaEtiqueta" : "FormaEtiquetaOpcional";
                    botonUC.TextActual = depuracionColumna.ValorActual;
                    if (cargarValorReportado)
                        botonUC.TextReportado = valorReportado;

                    if (index == -1)
                        pnlColumnas.Controls.Add(botonUC);
                    else
                        pnlColumnas.Controls.AddAt(index, botonUC);
                    break;
            }
        }

        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                decimal codTipoProceso;

                using (DepuracionEmpleadoPrc depuracionEmpleadoPrc = new DepuracionEmpleadoPrc(_motor, false, -1))
                {
                    // Saves the selected final state and the entity observation for this process,
                    // dependency and employee.
                    depuracionEmpleadoPrc.ActualizarRevision(txtCodProceso.Text, txtCodDependencia.Text, txtCodEmpleado.Text, ddlEstadoFinal.SelectedValue, txtObservacionEntidad.Text);
                }

                using (DepuracionPlantaProcesoPrc depuracionPlantaPrc = new DepuracionPlantaProcesoPrc(_motor, false, -1))
                {
                    // The process is read again only to get its type for the redirect.
                    depuracionPlantaPrc.SeleccionarSimple(txtCodProceso.Text);
                    codTipoProceso = depuracionPlantaPrc.CodTipoProceso;
                }

                // For example, type 7 and process "15" give "&CodTipoProceso=7&CodProceso=15".
                string parametros = "&CodTipoProceso=" + codTipoProceso + "&CodProceso=" + txtCodProceso.Text;
                this.RedireccionDesdeCRUD("Default.aspx?IdMenu=PPDE&IdControl=PP/DepuracionPlantaRevisarInconsistenciasFltUC" + parametros, null, "S", "U", null);
            }
            catch (Exception ex)
            {
                // A failure here shows its message and keeps the user on the form without
                // redirecting.
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        public override void Configuracion()
        {
            this.ConfigurarBotones(false, true, true, true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
        }
    }
}
