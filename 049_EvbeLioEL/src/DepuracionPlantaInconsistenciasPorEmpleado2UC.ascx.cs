/*
 * Renders an editing form for one employee in a depuration or validation process. Each configured
 * column becomes a dynamically loaded user control that shows the current value next to a reported
 * value. On the first request CargueInicial reads the process, dependency, employee, process type
 * and step from the request, then takes the depuration path (type "D") or the validation path.
 * Each path fetches column definitions and passes them to CargarColumnas or
 * CargarColumnasActualizar, which store them in view state through DepuracionColumnas. On every
 * postback InicializarColumnas rebuilds the same controls from that list, and btnAceptar_Click
 * reads the reported values back by control ID, saves them through DepuracionEmpleadoPrc and
 * redirects.
 */
using EVROLIN.HG.BD;
using EvbeLio.EL.DepuracionControles;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.Web;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using UtilUC = EvbeLio.PE.Web.UtilUC;
namespace EvbeLio.EL
{
    public class DepuracionPlantaInconsistenciasPorEmpleado2UC : UserControl
    {
        /// <summary>
        /// Built in OnInit from the session certificate, so it exists before Page_Load and before
        /// every handler that queries or saves data.
        /// </summary>
        Motor _motor;
        /// <summary>
        /// User id from the certificate, converted to decimal and passed to the process objects as
        /// the acting user.
        /// </summary>
        decimal _usuario;

        /// <summary>
        /// Controls declared in the .ascx markup. The text boxes for codes, process type and step
        /// hold the request parameters, and postbacks read them from there instead of from the
        /// request.
        /// </summary>
        protected Label lblTitulo;
        protected TextBox txtCodProceso;
        protected TextBox txtProceso;
        protected TextBox txtCodDependencia;
        protected Button btnDependencia;
        protected TextBox txtDependencia;
        protected TextBox txtCodEmpleado;
        protected TextBox txtEmpleado;
        protected Panel pnlColumnas;
        protected Panel pnlEstado;
        protected DropDownList ddlEstadoDepuracion;
        protected Panel pnlObservacionesRector;
        protected TextBox txtObservacionRector;
        protected Panel pnlObservacionesEntidad;
        protected TextBox txtObservacionEntidad;
        protected Button btnAceptar;
        protected TextBox txtTipoProceso;
        protected TextBox txtCodPasoValidacion;
        protected Label lblMensajes;

        /// <summary>
        /// Column definitions kept in view state so postbacks can recreate the dynamic controls.
        /// When nothing is stored, the getter returns a new empty list that is not saved, so
        /// callers that add items must assign the list back through the setter.
        /// </summary>
        public List<DepuracionColumna> DepuracionColumnas
        {
            get
            {
                if (ViewState["DepuracionColumnasValidar"] != null)
                    return (List<DepuracionColumna>)ViewState["DepuracionColumnasValidar"];
                else
                    return new List<DepuracionColumna>();
            }
            set { ViewState["DepuracionColumnasValidar"] = value; }
        }

        /// <summary>
        /// Clears the message label on every request so only errors from this request are shown.
        /// The first request builds the form from the database. A postback only recreates the
        /// dynamic column controls, which the click handler then looks up by ID.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            lblMensajes.Text = string.Empty;

            if (!Page.IsPostBack)
                CargueInicial();
            else
                InicializarColumnas();
        }

        /// <summary>
        /// Runs before Page_Load, so _motor and _usuario are ready for the loading methods. A
        /// non-numeric user id makes Convert.ToDecimal throw here, outside the try blocks used
        /// later.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            _motor = new Motor((Certificado)Page.Session["Certificado"]);
            _usuario = Convert.ToDecimal(_motor.Certificado.Usuario);

            base.OnInit(e);
        }

        /// <summary>
        /// Copies the request parameters into text boxes and fills the descriptive text boxes from
        /// the lookups. Any exception is logged and its message shown in lblMensajes, including the
        /// ApplicationException raised by either loading path.
        /// </summary>
        private void CargueInicial()
        {
            try
            {
                txtCodProceso.Text = Page.Request.Params["CodProceso"];
                txtCodDependencia.Text = Page.Request.Params["CodDependencia"];
                txtCodEmpleado.Text = Page.Request.Params["CodEmpleado"];

                txtTipoProceso.Text = Page.Request.Params["TipoProceso"];
                txtCodPasoValidacion.Text = Page.Request.Params["CodPasoValidacion"];
                using (ClasesGeneralesPrc oClasesGeneralesPrc = new ClasesGeneralesPrc(_motor))
                {
                    txtProceso.Text = oClasesGeneralesPrc.ValidarDepuracionProceso(txtCodProceso.Text);
                    txtDependencia.Text = oClasesGeneralesPrc.ValidarDependencia(txtCodDependencia.Text);
                    txtEmpleado.Text = oClasesGeneralesPrc.ValidarEmpleado(txtCodEmpleado.Text, true);

                    // Fills the state drop-down. The depuration path preselects it, and
                    // btnAceptar_Click submits its value when the type is "D".
                    var resultado = oClasesGeneralesPrc.CargarListaDepuracionEstadoEmpleado(1, false, true, false);
                    UtilUC.CargarLista(ddlEstadoDepuracion, resultado);
                }

                // Any process type other than "D", including an empty one, takes the validation
                // path.
                if (txtTipoProceso.Text == "D")
                    CargueInicialDepuracion();
                else
                    CargueInicialValidacion();
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Depuration path. It shows the rector observations and loads the dependency record, whose
        /// state decides whether the form is closed. It also loads the employee record, whose
        /// states decide between fresh and previously reported columns.
        /// </summary>
        private void CargueInicialDepuracion()
        {
            lblTitulo.Text = "Proceso Depuracion - Validar Empleado";

            pnlObservacionesRector.Visible = true;
            pnlObservacionesEntidad.Visible = false;

            using (DepuracionDependenciaPrc oDepuracionDependenciaPrc = new DepuracionDependenciaPrc(_motor, true, _usuario))
            {
                oDepuracionDependenciaPrc.SeleccionarSimple(txtCodProceso.Text, txtCodDependencia.Text, _usuario);

                using (DepuracionEmpleadoPrc oDepuracionEmpleadoPrc = new DepuracionEmpleadoPrc(_motor, true, _usuario))
                {
                    //Se leen la informacion del empleado en la tabla Dep
                    oDepuracionEmpleadoPrc.SeleccionarSimple(txtCodProceso.Text, txtCodDependencia.Text, Convert.ToDecimal(txtCodEmpleado.Text));

                    // An employee whose original state is 2 or 3 is rejected. The accept button is
                    // hidden and the exception stops loading, so no columns are rendered.
                    if (oDepuracionEmpleadoPrc.CodDepuracionEstadoOri == 2 || oDepuracionEmpleadoPrc.CodDepuracionEstadoOri == 3)
                    {
                        btnAceptar.Visible = false;
                        throw new ApplicationException("No se pueden validar por esta ventana registros que se marcaron como NUEVOS o INEXISTENTES");
                    }

                    // Previously reported columns are tried first. An empty result means nothing
                    // has been saved for this employee, and in that case the columns are loaded
                    // with the current value as the starting reported value.
                    List<DepuracionColumna> depuracionColumnas = oDepuracionEmpleadoPrc.ObtenerColumnasValidarExistente(txtCodProceso.Text, Convert.ToDecimal(txtCodEmpleado.Text));

                    if (depuracionColumnas.Count == 0) //para todos los empleados, inclueye los creados en Dep o Emp
                    {
                        depuracionColumnas = oDepuracionEmpleadoPrc.ObtenerColumnasValidar(txtCodProceso.Text, txtCodDependencia.Text, Convert.ToDecimal(txtCodEmpleado.Text));
                        CargarColumnas(depuracionColumnas);
                    }
                    else //empleados ya validados o parcialmente validados, consulta en tabla Dep
                    {
                        CargarColumnasActualizar(depuracionColumnas);
                        // Restores the saved state selection and rector observation along with the
                        // reported values.
                        ddlEstadoDepuracion.SelectedValue = oDepuracionEmpleadoPrc.CodDepuracionEstadoEmp.ToString();
                        txtObservacionRector.Text = UtilUC.StringAText(oDepuracionEmpleadoPrc.ObservacionRector);

                        // Only final state 6 shows the entity observations panel, which is filled
                        // from the stored inconsistencies observation.
                        if (oDepuracionEmpleadoPrc.CodEstadoEmpFinal == 6)
                        {
                            pnlObservacionesEntidad.Visible = true;
                            txtObservacionEntidad.Text = UtilUC.StringAText(oDepuracionEmpleadoPrc.ObservacionInconsistencias);
                        }
                    }

                    //Si esta cerrado no permite editar
                    if (oDepuracionDependenciaPrc.CodDepuracionEstado == 3 || oDepuracionDependenciaPrc.CodDepuracionEstado == 4 ||
                        oDepuracionDependenciaPrc.CodDepuracionEstado == 5)
                    {
                        // Dependency states 3, 4 or 5 make the whole form read only. Hiding
                        // btnAceptar is also what tells InicializarColumnas to disable the rebuilt
                        // controls on later postbacks.
                        EvbeLio.EO.Web.UtilUC.HabilitarDeshabilitarControles(Controls, false);
                        btnAceptar.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Validation path. It requires a numeric step and supports only steps 2 and 4. It hides
        /// the state and observation panels and limits the columns to the objects that belong to
        /// the step.
        /// </summary>
        private void CargueInicialValidacion()
        {
            if (!EVROLIN.HG.Comun.Validar.EsNumero(txtCodPasoValidacion.Text))
                throw new ApplicationException("Para el tipo de proceso validación se requiere el parametro paso");

            // The step is converted to decimal and then cast to int, so any decimal part is
            // dropped (4.5 becomes 4). Any result other than 2 or 4 stops loading with an
            // exception.
            if ((int)Convert.ToDecimal(txtCodPasoValidacion.Text) == 2)
                lblTitulo.Text = "Validar Información Empleado";
            else if ((int)Convert.ToDecimal(txtCodPasoValidacion.Text) == 4)
                lblTitulo.Text = "Validar Información Laboral Actual";
            else
                throw new ApplicationException("Paso de validación no soportado a través de este formulario");

            pnlObservacionesRector.Visible = false;
            pnlObservacionesEntidad.Visible = false;
            pnlEstado.Visible = false;

            using (DepuracionEmpleadoPrc oDepuracionEmpleadoPrc = new DepuracionEmpleadoPrc(_motor, true, _usuario))
            {
                //Se leen la informacion del empleado en la tabla Dep
                oDepuracionEmpleadoPrc.SeleccionarSimple(txtCodProceso.Text, txtCodDependencia.Text, Convert.ToDecimal(txtCodEmpleado.Text));

                // Step 2 selects personal data columns. Step 4 selects current job information
                // plus quality and function elements. Other steps never reach this point because
                // of the check above.
                EnumDepuracionColumnaObjeto[] DepuracionColumnaObjeto = null;

                if ((int)Convert.ToDecimal(txtCodPasoValidacion.Text) == 2)
                    DepuracionColumnaObjeto = new EnumDepuracionColumnaObjeto[] { EnumDepuracionColumnaObjeto.DatosPersonalesEmpleado };
                else if ((int)Convert.ToDecimal(txtCodPasoValidacion.Text) == 4)
                    DepuracionColumnaObjeto = new EnumDepuracionColumnaObjeto[] { EnumDepuracionColumnaObjeto.InfoLaboralDependencia, EnumDepuracionColumnaObjeto.ElementosCalidadYFuncionEmpleado };

                List<DepuracionColumna> depuracionColumnas = oDepuracionEmpleadoPrc.ObtenerColumnasValidarExistente(txtCodProceso.Text, 
                    Convert.ToDecimal(txtCodEmpleado.Text), DepuracionColumnaObjeto);

                if (depuracionColumnas.Count == 0) //para todos los empleados, inclueye los creados en Dep o Emp
                {
                    depuracionColumnas = oDepuracionEmpleadoPrc.ObtenerColumnasValidar(txtCodProceso.Text, txtCodDependencia.Text, Convert.ToDecimal(txtCodEmpleado.Text), DepuracionColumnaObjeto);
                    CargarColumnas(depuracionColumnas);
                }
                else //empleados ya validados o parcialmente validados, consulta en tabla Dep
                {
                    // Only the reported values and rector observation are restored; the state list
                    // stays hidden on this path.
                    CargarColumnasActualizar(depuracionColumnas);
                    txtObservacionRector.Text = UtilUC.StringAText(oDepuracionEmpleadoPrc.ObservacionRector);
                }

                //Si esta cerrado no permite editar
                if (oDepuracionEmpleadoPrc.CodDepuracionEstadoEmp != 1)
                {
                    // Only an employee in state 1 stays editable. Any other state disables every
                    // control and hides the accept button.
                    EvbeLio.EO.Web.UtilUC.HabilitarDeshabilitarControles(Controls, false);
                    btnAceptar.Visible = false;
                }
            }
        }

        /// <summary>
        /// First-load variant that starts each control's reported value at the column's current
        /// value and appends each column to the view-state list. Starting from an empty list, the
        /// stored list ends up matching the controls added to pnlColumnas one to one and in the
        /// same order.
        /// </summary>
        private void CargarColumnas(List<DepuracionColumna> depuracionColumnas)
        {
            _temp = DepuracionColumnas;
            foreach (DepuracionColumna columna in depuracionColumnas)
            {
                CargarControl(columna, true, columna.ValorActual);
                _temp.Add(columna);
            }
            DepuracionColumnas = _temp;
        }

        /// <summary>
        /// Same as CargarColumnas, but each control is prefilled with the previously saved reported
        /// value.
        /// </summary>
        private void CargarColumnasActualizar(List<DepuracionColumna> depuracionColumnas)
        {
            _temp = DepuracionColumnas;
            foreach (DepuracionColumna columna in depuracionColumnas)
            {
                CargarControl(columna, true, columna.ValorReportado);
                _temp.Add(columna);
            }
            DepuracionColumnas = _temp;
        }

        /// <summary>
        /// Postback rebuild that recreates one control per stored column, with the same IDs. Each
        /// control is inserted at its list position so the panel order matches the first load; with
        /// three stored columns the inserts go to positions 0, 1 and 2. cargarValorReportado is
        /// false, so no reported value is written into the controls here.
        /// </summary>
        private void InicializarColumnas()
        {
            try
            {
                int index = 0;
                foreach (DepuracionColumna columna in DepuracionColumnas)
                {
                    CargarControl(columna, false, string.Empty, index);
                    index++;
                }

                // btnAceptar.Visible persists across the postback, so a form made read only on the
                // first load is disabled again once its controls are rebuilt.
                if(!btnAceptar.Visible)
                    EvbeLio.EO.Web.UtilUC.HabilitarDeshabilitarControles(Controls, false);
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Loads the user control that matches the column's control kind and configures it. The
        /// control's ID is the column code, which btnAceptar_Click passes to FindControl. The label
        /// style is FormaEtiqueta for mandatory columns and FormaEtiquetaOpcional otherwise. An
        /// index of -1 appends to pnlColumnas, and any other value inserts at that position. A
        /// control kind the switch does not handle adds nothing.
        /// </summary>
        private void CargarControl(DepuracionColumna depuracionColumna, bool cargarValorReportado, string valorReportado, int index = -1)
        {
            switch (depuracionColumna.ColumnaControl.Control)
            {
                case EnumDepuracionColumnaControl.Texto:
                    TextoUC oTextoUC1 = (TextoUC)LoadControl("~/DepuracionControles/TextoUC.ascx");
                    oTextoUC1.Configurar(depuracionColumna.MostrarActual);
                    oTextoUC1.ID = depuracionColumna.CodDepuracionColumna.ToString();
                    oTextoUC1.Label = depuracionColumna.Etiqueta;
                    oTextoUC1.LabelCssClass = depuracionColumna.EsObligatoria ? "FormaEtiqueta" : "FormaEtiquetaOpcional";
                    oTextoUC1.TextActual = depuracionColumna.ValorActual;
                    // Skipped on postbacks, so a rebuilt control is not given a stored value.
                    if (cargarValorReportado)
                        oTextoUC1.TextReportado = valorReportado;                    

                    if (index == -1)
                        pnlColumnas.Controls.Add(oTextoUC1);
                    else
                        pnlColumnas.Controls.AddAt(index, oTextoUC1);
                    break;

                case EnumDepuracionColumnaControl.Fecha:
                    FechaUC oFechaUC1 = (FechaUC)LoadControl("~/DepuracionControles/FechaUC.ascx");
                    oFechaUC1.Configurar(depuracionColumna.MostrarActual);
                    oFechaUC1.ID = depuracionColumna.CodDepuracionColumna.ToString();
                    oFechaUC1.Label = depuracionColumna.Etiqueta;
                    oFechaUC1.LabelCssClass = depuracionColumna.EsObligatoria ? "FormaEtiqueta" : "FormaEtiquetaOpcional";
                    oFechaUC1.TextActual = depuracionColumna.ValorActual;
                    if (cargarValorReportado)
                        oFechaUC1.TextReportado = valorReportado;

                    if (index == -1)
                        pnlColumnas.Controls.Add(oFechaUC1);
                    else
                        pnlColumnas.Controls.AddAt(index, oFechaUC1);
                    break;

                case EnumDepuracionColumnaControl.Lista:
                    ListaUC oListaUC1 = (ListaUC)LoadControl("~/DepuracionControles/ListaUC.ascx");
                    oListaUC1.Configurar(depuracionColumna.MostrarActual);
                    oListaUC1.ID = depuracionColumna.CodDepuracionColumna.ToString();
                    oListaUC1.Label = depuracionColumna.Etiqueta;
                    oListaUC1.LabelCssClass = depuracionColumna.EsObligatoria ? "FormaEtiqueta" : "FormaEtiquetaOpcional";
                    // List controls take their source table, value column and text column from the
                    // column definition.
                    oListaUC1.Tabla = depuracionColumna.ColumnaControl.Tabla;
                    oListaUC1.ColumnaID = depuracionColumna.ColumnaControl.ColumnaID;
                    oListaUC1.ColumnaDescripcion = depuracionColumna.ColumnaControl.ColumnaDescripcion;
                    oListaUC1.ValueActual = depuracionColumna.ValorActual;
                    if (cargarValorReportado)
                        oListaUC1.ValueReportado = valorReportado;

                    if (index == -1)
                        pnlColumnas.Controls.Add(oListaUC1);
                    else
                        pnlColumnas.Controls.AddAt(index, oListaUC1);
                    break;

                case EnumDepuracionColumnaControl.Boton:
                    BotonUC oBotonUC1 = (BotonUC)LoadControl("~/DepuracionControles/BotonUC.ascx");
                    oBotonUC1.Tabla = depuracionColumna.ColumnaControl.Tabla;
                    oBotonUC1.ColumnaID = depuracionColumna.ColumnaControl.ColumnaID;
                    oBotonUC1.ColumnaDescripcion = depuracionColumna.ColumnaControl.ColumnaDescripcion;
                    oBotonUC1.Configurar(depuracionColumna.MostrarActual);
                    oBotonUC1.ID = depuracionColumna.CodDepuracionColumna.ToString();
                    oBotonUC1.Label = depuracionColumna.Etiqueta;
                    oBotonUC1.LabelCssClass = depuracionColumna.EsObligatoria ? "FormaEtiqueta" : "FormaEtiquetaOpcional";
                    // For the dependency column, the lookup is pointed at a fixed view with
                    // DEPENDENCIAEXT as the description column, which replaces the values set just
                    // above.
                    if (depuracionColumna.ColumnaControl.ColumnaID == "CODDEPENDENCIA")
                    {
                        oBotonUC1.Tabla = "Dependencia_VIEO";
                        oBotonUC1.ColumnaID = depuracionColumna.ColumnaControl.ColumnaID;
                        oBotonUC1.ColumnaDescripcion = "DEPENDENCIAEXT";

                        ///Inicio configuracion de permisos mediante Rol
                        if (_motor.LeerConfiguracion(6553, "N").Equals("S"))
                        {
                            using (DepuracionPlantaBD oDepuracionPlantaBD = new DepuracionPlantaBD(_motor))
                            {
                               string codDependenciaUsuario = oDepuracionPlantaBD.ObtenerCodDependenciaUsuario(decimal.Parse(_motor.Certificado.Usuario));
                                // Restricts the lookup to dependency codes that begin with the
                                // user's own code, with single quotes doubled. For example, a user
                                // code of "0102" gives " CODDEPENDENCIA LIKE '0102%'".
                                oBotonUC1.Condicion = " CODDEPENDENCIA LIKE '" + codDependenciaUsuario.ToString().Replace("'", "''") + "%'"; 
                            }
                        }
                        /// Fin configuracion de permisos mediante Rol
                    }
                    oBotonUC1.TextActual = depuracionColumna.ValorActual;
                    if (cargarValorReportado)
                        oBotonUC1.TextReportado = valorReportado;

                    if (index == -1)
                        pnlColumnas.Controls.Add(oBotonUC1);
                    else
                        pnlColumnas.Controls.AddAt(index, oBotonUC1);
                    break;

                case EnumDepuracionColumnaControl.Check:
                    CheckUC oCheckUC1 = (CheckUC)LoadControl("~/DepuracionControles/CheckUC.ascx");
                    oCheckUC1.Configurar(depuracionColumna.MostrarActual);
                    oCheckUC1.ID = depuracionColumna.CodDepuracionColumna.ToString();
                    oCheckUC1.Label = depuracionColumna.Etiqueta;
                    oCheckUC1.LabelCssClass = depuracionColumna.EsObligatoria ? "FormaEtiqueta" : "FormaEtiquetaOpcional";
                    oCheckUC1.CheckActual = depuracionColumna.ValorActual;
                    if (cargarValorReportado)
                        oCheckUC1.CheckReportado = valorReportado;

                    if (index == -1)
                        pnlColumnas.Controls.Add(oCheckUC1);
                    else
                        pnlColumnas.Controls.AddAt(index, oCheckUC1);
                    break;
            }
        }

        /// <summary>
        /// Copies each rebuilt control's reported value back into the stored column list, saves the
        /// list and redirects. A column whose control is not found keeps its previous
        /// ValorReportado.
        /// </summary>
        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                _temp = DepuracionColumnas;

                // _temp is the list instance returned by DepuracionColumnas, so the changes below
                // go straight into the list passed to InsertarValidacion.
                foreach (DepuracionColumna columna in _temp)
                {
                    Control control = pnlColumnas.FindControl(columna.CodDepuracionColumna.ToString());
                    if (control != null)
                    {
                        // Dispatch uses the runtime type name ASP.NET gives a control compiled
                        // from an .ascx file, so renaming or moving a control file changes that
                        // name and the control is skipped. Text, date, button and check values are
                        // trimmed, but list values are not. Date and button controls also supply
                        // Resultado.
                        switch (control.GetType().Name)
                        {
                            case "depuracioncontroles_textouc_ascx":
                                columna.ValorReportado = ((TextoUC)control).TextReportado.Trim();
                                break;

                            case "depuracioncontroles_fechauc_ascx":
                                columna.ValorReportado = ((FechaUC)control).TextReportado.Trim();
                                columna.Resultado = ((FechaUC)control).Resultado;
                                break;

                            case "depuracioncontroles_listauc_ascx":
                                columna.ValorReportado = ((ListaUC)control).ValueReportado;
                                break;

                            case "depuracioncontroles_botonuc_ascx":
                                columna.ValorReportado = ((BotonUC)control).TextReportado.Trim();
                                columna.Resultado = ((BotonUC)control).Resultado;
                                break;

                            case "depuracioncontroles_checkuc_ascx":
                                columna.ValorReportado = ((CheckUC)control).CheckReportado.Trim();
                                break;
                        }
                    }
                }

                // Depuration saves the chosen state and the rector observation. The return screen
                // depends on setting 6553, checked the same way as in CargarControl.
                if (txtTipoProceso.Text == "D")
                {
                    using (DepuracionEmpleadoPrc oDepuracionEmpleadoPrc = new DepuracionEmpleadoPrc(_motor, true, _usuario))
                    {
                        oDepuracionEmpleadoPrc.InsertarValidacion(txtCodProceso.Text, txtCodDependencia.Text, txtCodEmpleado.Text, _temp, ddlEstadoDepuracion.SelectedValue, txtObservacionRector.Text);
                    }
                    if (_motor.LeerConfiguracion(6553, "N").Equals("S"))
                    {
                        // The navigation entry and the redirect use the same URL, including the
                        // process code, so both must be changed together.
                        Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.Standalone, "Default.aspx?IdControl=DepuracionPlantaEmpleados2FltUC&Proceso=D&CodProceso=" + txtCodProceso.Text);
                        Response.Redirect("Default.aspx?IdControl=DepuracionPlantaEmpleados2FltUC&Proceso=D&CodProceso=" + txtCodProceso.Text);
                    }
                    else
                    {
                        // Without the role filter, the return goes to the inconsistency screen for
                        // this process and dependency.
                        Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.Standalone, string.Format("Default.aspx?IdControl=DepuracionPlantaRegistrarInconsistenciasFlUC&Proceso=D&CodProceso={0}&CodDependencia={1}", txtCodProceso.Text, txtCodDependencia.Text));
                        Response.Redirect(string.Format("Default.aspx?IdControl=DepuracionPlantaRegistrarInconsistenciasFlUC&Proceso=D&CodProceso={0}&CodDependencia={1}", txtCodProceso.Text, txtCodDependencia.Text));
                    }
                }
                else
                {
                    using (DepuracionEmpleadoPrc oDepuracionEmpleadoPrc = new DepuracionEmpleadoPrc(_motor, true, _usuario))
                    {
                        // Validation always saves state "1" (decimal.One as text) together with
                        // the step, then returns to the validation screen.
                        oDepuracionEmpleadoPrc.InsertarValidacion(txtCodProceso.Text, txtCodDependencia.Text, txtCodEmpleado.Text, _temp, decimal.One.ToString(), txtObservacionRector.Text, txtCodPasoValidacion.Text);
                    }
                    Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.Standalone, "Default.aspx?IdControl=ValidacionInformacion2UC");
                    Response.Redirect("Default.aspx?IdControl=ValidacionInformacion2UC");
                }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Working list used by the loading methods and the click handler. Each of them reassigns
        /// it from DepuracionColumnas before use, and a new instance is created per request, so it
        /// carries no data between requests.
        /// </summary>
        List<DepuracionColumna> _temp = new List<DepuracionColumna>();
    }
}
