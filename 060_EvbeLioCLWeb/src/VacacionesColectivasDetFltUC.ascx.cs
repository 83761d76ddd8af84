/*
 * Shows and edits the list of vinculaciones attached to one collective vacation process, and
 * starts processing that list. Each request re-reads the process code, Caso and Estado from the
 * query string in Page_Load. The Init handler has already built the Motor from the session
 * certificate that every data call uses. Rows are added from the selection control, listed and
 * filtered through FiltroEstandarUC1, deleted one by one, or restored. Aceptar either runs the
 * process on a background thread or queues it as an XML-parameter record, then redirects to the
 * process-status page. When Caso is "simulada", the simulated tables and view are used instead.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using System.Collections.Generic;
using Xml = EVROLIN.HG.Comun.Xml; // not System.Web.UI.WebControls.Xml

namespace EvbeLio.CL.Web
{
    /// <summary>
    /// Vacaciones Colectivas FLT
    /// </summary>
    public class VacacionesColectivasDetFltUC : IUserControlFiltro
    {
        protected Button btnAceptar, btnAgregar;
        protected Label lblMensajes;
        protected TextBox txtCodVacacionesColectivas, txtVacacionesColectivas;

        /// <summary>
        /// Process code parsed from the CodVacacionesColectivas request parameter on every load;
        /// every load, insert, delete and process call is keyed by it.
        /// </summary>
        private decimal dCodVacacionesColectivas;
        private Motor Motor;
        /// <summary>
        /// Process state from the request. "H" locks the page (buttons and per-row delete), "I" and
        /// "P" choose the restore path.
        /// </summary>
        private string sEstado;
        /// <summary>
        /// Passed to every process call, and when it equals "simulada" it switches both the grid
        /// view name and the table classes used by AgregarVinculaciones.
        /// </summary>
        private string scaso;
        private VacacionesColectivasSeleccionUC ucVacacionesColectivasSeleccion; 

        private EVROLIN.HG.Web.OpcionesFiltroUC ucOpcionesFiltro;  

        protected DropDownList ddlEstado;
        protected Button btnBuscar;
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected Button btnRestaurar;
        protected DropDownList ddlVinculacion;
        protected TextBox txtEmpleado;
        protected LinkButton lkbRestaurar;
        protected FiltroEstandarUC FiltroEstandarUC1;

        /// <summary>
        /// Runs on every request, postback or not, so the three parameters are always current
        /// before any click handler uses them.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            //se recibe como parámetro el código de la vacación colectiva,
            //este es usado en todos los eventos de este ascx
            dCodVacacionesColectivas = decimal.Parse(Page.Request.Params["CodVacacionesColectivas"].ToString());
            scaso = Page.Request.Params["Caso"];
            sEstado = Page.Request.Params["Estado"];

            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // Wires the employee lookup button on the client side, passing the client IDs of the
            // code and name boxes so the lookup can fill both.
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));

            // Set here as well as in CargarDataGrid, so the simulated view is already selected
            // before the filter control binds on this request.
            if (scaso == "simulada")
                FiltroEstandarUC1.FiltroVistaManual = "VACACIONESSIMULADASDET_VUCL";

            lblMensajes.Text = string.Empty;
            if (!IsPostBack)
            {
                // Case-insensitive check: "h" or "H" disables restore, accept and add on the first
                // render.
                if (string.Compare(sEstado, "H", true) == 0)
                {
                    btnRestaurar.Enabled = false;
                    btnAceptar.Enabled = false;
                    btnAgregar.Enabled = false;
                }

                // Throws when the process name comes back empty; this call is outside any try
                // block.
                CargarDatos();
            }
        }

        /// <summary>
        /// InitializeComponent must run before base.OnInit, because base.OnInit raises Init and the
        /// Init handler that creates Motor is only attached inside InitializeComponent.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.btnAgregar.Click += new System.EventHandler(this.btnAgregar_Click);
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.btnRestaurar.Click += new System.EventHandler(this.btnRestaurar_Click);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.FiltroEstandarUC1.Filtro_RowDataBound += new System.Action<object, System.Web.UI.WebControls.GridViewRowEventArgs>(this.FiltroEstandarUC1_Filtro_RowDataBound);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.VacacionesColectivasDetUC_Init);
        }

        /// <summary>
        /// Validates, refreshes the grid with EliminarBandera set, then starts processing; any
        /// failure lands in lblMensajes and the redirect is skipped.
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                long lCodInfProceso;
                bool sSwEnviarColaPlanillasAprobar;
                string sMotivo, sXmlParametros;
                object oCodigo = DBNull.Value;
                object oEstado = DBNull.Value;

                ValidarFormulario();

                if (txtCodEmpleado.Text != "") oCodigo = decimal.Parse(txtCodEmpleado.Text);
                if (ddlEstado.SelectedValue != "(todos)") oEstado = ddlEstado.SelectedValue;

                EliminarBandera = true;
                // With EliminarBandera true, an empty grid throws here, so processing never starts
                // for a process with no rows.
                CargarDataGrid();

                // Configuration 1056 defaults to "N". Any value other than "S" (for example the
                // default "N") runs the process immediately on a thread; "S" queues it instead.
                sSwEnviarColaPlanillasAprobar = Motor.LeerConfiguracion(1056, "N") != "S";

                if (sSwEnviarColaPlanillasAprobar)
                {
                    VacacionesColectivasPrc oVacacionesColectivasPrc;
                    System.Threading.Thread t;

                    // Not wrapped in using like the other process objects, because the started
                    // thread keeps calling Ejecutar on it after this handler returns.
                    oVacacionesColectivasPrc = new VacacionesColectivasPrc(Motor);
                    lCodInfProceso = oVacacionesColectivasPrc.Inicializar(dCodVacacionesColectivas, oCodigo, oEstado, scaso);
                    t = new System.Threading.Thread(new System.Threading.ThreadStart(oVacacionesColectivasPrc.Ejecutar));
                    t.Start();
                }
                else
                {
                    if (ddlEstado.SelectedValue != "(todos)")
                    {
                        // Here an empty employee code becomes the string "0" rather than DBNull,
                        // so the serialized parameters always carry a value.
                        if (txtCodEmpleado.Text != "") oCodigo = decimal.Parse(txtCodEmpleado.Text);
                        else oCodigo = "0";

                        ParamVacacionesColectivas oParamVacacionesColectivas = new ParamVacacionesColectivas(dCodVacacionesColectivas, oCodigo, oEstado, scaso);
                        sXmlParametros = Xml.Serializar(oParamVacacionesColectivas);

                        using (ProcesoEstadoBD oProcesoEstadoBD = new ProcesoEstadoBD(Motor))
                        {
                            sMotivo = string.Format("Vacaciones Colectivas, Proceso = {0}", dCodVacacionesColectivas);
                            // Stores a readable reason with the process code, the type "VC" and
                            // the XML parameters as one pending-process record.
                            oProcesoEstadoBD.Insertar(sMotivo, "VC", sXmlParametros);
                        }
                    }
                    else
                    {
                        throw new System.ApplicationException("Es necesario seleccionar el estado.");
                    }

                    //La navegación se hace desde ProcesoEstadoUC, debido a que no se puede navegar hacia una interfaz de navegación []RedireccionNavegacion]
                }

                // Both paths end on the process-status page, reached only when nothing above
                // threw.
                RedireccionDesdeCRUD("Default.aspx?IdControl=HG/ProcesoEstadoUC&IDMM=PR&Modo=I", null, "S", "I");
            }
            catch (System.ApplicationException o)
            {
                // Both catch blocks route the exception through UtilHGPrc.EventoCatch and show the
                // returned text, so no error leaves the control.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, o, "CL", "VacacionesColectivasDetUC");
            }
            catch (Exception o)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, o, "CL", "VacacionesColectivasDetUC");
            }
        }

        /// <summary>
        /// Runs from base.OnInit, before Page_Load, which is why Motor and the two child controls
        /// are ready for every later handler.
        /// </summary>
        private void VacacionesColectivasDetUC_Init(object sender, System.EventArgs e)
        {
            //Se crea el objeto Motor
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            ucVacacionesColectivasSeleccion = (VacacionesColectivasSeleccionUC)FindControl("VacacionesColectivasSeleccionUC");

            ucOpcionesFiltro = (OpcionesFiltroUC)this.FindControl("OpcionesFiltroUC");
        }

        /// <summary>
        /// Shows the code and looks up the process name; an empty name is treated as a process that
        /// does not exist.
        /// </summary>
        private void CargarDatos()
        {
            txtCodVacacionesColectivas.Text = dCodVacacionesColectivas.ToString();

            using (VacacionesColectivasPrc oVacacionesColectivasPrc = new VacacionesColectivasPrc(Motor))
            {
                txtVacacionesColectivas.Text = oVacacionesColectivasPrc.VacacionesColectivas(dCodVacacionesColectivas, scaso);
            }

            if (txtVacacionesColectivas.Text == "") throw new System.ApplicationException("El proceso de vacaciones colectivas no existe");
        }

        /// <summary>
        /// Adds the employees matched by the selection control, then refreshes the grid and clears
        /// the selection.
        /// </summary>
        private void btnAgregar_Click(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";

                // Proceeds when the selection list is non-empty, or the option is "CentroCostoP"
                // or "Dependencia"; otherwise the click does nothing and shows no message.
                // Example: Lista "" with Opcion "Dependencia" proceeds, Lista "" with any other
                // option is ignored.
                if (!(ucVacacionesColectivasSeleccion.Lista == "" && !ucVacacionesColectivasSeleccion.Opcion.Equals("CentroCostoP")) ||
                ucVacacionesColectivasSeleccion.Opcion.Equals("Dependencia"))
                {
                    bool bRegistrosAgregados = AgregarVinculaciones();

                    if (bRegistrosAgregados)
                    {
                        MostrarMensajes("Datos insertados correctamente.", ExcepcionTipo.Informacion);
                        EliminarBandera = true;
                        // EliminarBandera is true here, but at least one row was just inserted, so
                        // the empty-grid check does not fire on this path.
                        CargarDataGrid();
                        ucVacacionesColectivasSeleccion.Limpiar();
                    }
                    else MostrarMensajes("No hay datos para agregar o la información ya se encuentra cargada.", ExcepcionTipo.Advertencia);
                }
            }
            catch (System.ApplicationException o)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, o, "CL", "VacacionesColectivasDetUC");
            }
            catch (Exception o)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, o, "CL", "VacacionesColectivasDetUC");
            }
        }

        /// <summary>
        /// Runs the filtered-employee query for the current option and list, then inserts each
        /// returned NumVinculacion into the process; the result is true when the query returned at
        /// least one row. The two branches differ only in the simulated versus real table classes.
        /// </summary>
        private bool AgregarVinculaciones()
        {
            if (scaso == "simulada")
            {
                using (VacacionesSimuladasBD oVacaciones = new VacacionesSimuladasBD(Motor))
                {
                    oVacaciones.EmpleadosFiltrados(dCodVacacionesColectivas,
                       ucVacacionesColectivasSeleccion.Opcion, ucVacacionesColectivasSeleccion.Lista);

                    VacacionesSimuladasDs.EmpleadosFiltradosDataTable oTablaTemporal;
                    oTablaTemporal = (VacacionesSimuladasDs.EmpleadosFiltradosDataTable)oVacaciones.TablaEmpleadosFiltrados;

                    for (int iRegistro = 0; iRegistro < oTablaTemporal.Rows.Count; iRegistro++)
                    {
                        VacacionesSimuladasDs.EmpleadosFiltradosRow oFilaTemporal;
                        oFilaTemporal = (VacacionesSimuladasDs.EmpleadosFiltradosRow)oTablaTemporal.Rows[iRegistro];

                        oVacaciones.InsertarLista(dCodVacacionesColectivas, oFilaTemporal.NumVinculacion);
                    }

                    //Validación para indicar si se insertó o no, información
                    if (oTablaTemporal.Rows.Count > 0) return true;
                    return false;
                }
            }
            else
            {
                using (VacacionesColectivasBD oVacaciones = new VacacionesColectivasBD(Motor))
                {
                    oVacaciones.EmpleadosFiltrados(dCodVacacionesColectivas,
                       ucVacacionesColectivasSeleccion.Opcion, ucVacacionesColectivasSeleccion.Lista);

                    VacacionesColectivasDs.EmpleadosFiltradosDataTable oTablaTemporal;
                    oTablaTemporal = (VacacionesColectivasDs.EmpleadosFiltradosDataTable)oVacaciones.TablaEmpleadosFiltrados;

                    for (int iRegistro = 0; iRegistro < oTablaTemporal.Rows.Count; iRegistro++)
                    {
                        VacacionesColectivasDs.EmpleadosFiltradosRow oFilaTemporal;
                        oFilaTemporal = (VacacionesColectivasDs.EmpleadosFiltradosRow)oTablaTemporal.Rows[iRegistro];

                        oVacaciones.InsertarLista(dCodVacacionesColectivas, oFilaTemporal.NumVinculacion);
                    }

                    //Validación para indicar si se insertó o no, información
                    if (oTablaTemporal.Rows.Count > 0) return true;
                    return false;
                }
            }
        }

        /// <summary>
        /// Reloads the vinculaciones dropdown whenever the employee code changes; an empty code
        /// just leaves it cleared.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                ddlVinculacion.Items.Clear();
                LimpiarGrid();

                if (txtCodEmpleado.Text != "")
                {
                    if (!Validar.EsNumero(txtCodEmpleado.Text)) throw new System.ApplicationException("El número de " + UtilHG.LeerAppSettings("EtiquetaEmpleado", "Empleado") + " no es válido");

                    VinculacionesLsSel2 oVinculacionesLsSel2;
                    // The code is parsed as a long here, after the numeric check above, while the
                    // grid filter parses it as a decimal.
                    oVinculacionesLsSel2 = new VinculacionesLsSel2(Motor, false, long.Parse(txtCodEmpleado.Text));
                    oVinculacionesLsSel2.CargarDatos();

                    ddlVinculacion.DataSource = oVinculacionesLsSel2.DataSource;
                    ddlVinculacion.DataTextField = oVinculacionesLsSel2.DataTextField;
                    ddlVinculacion.DataValueField = oVinculacionesLsSel2.DataValueField;
                    ddlVinculacion.DataBind();

                    // No selected value after binding means the lookup returned no items, which is
                    // reported as a missing employee or one without vinculaciones.
                    if (ddlVinculacion.SelectedValue == "") throw new System.ApplicationException("El " + UtilHG.LeerAppSettings("EtiquetaEmpleado", "Empleado") + " no existe o no tiene Vinculaciones ingresadas");
                }
            }
            catch (System.ApplicationException o)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, o, "CL", "VacacionesColectivasDetUC");
            }
            catch (Exception o)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, o, "CL", "VacacionesColectivasDetUC");
            }
        }

        private void LimpiarGrid()
        {
        }

        /// <summary>
        /// Search re-runs the grid load with the empty-grid check on, so a filter that matches
        /// nothing shows an error message.
        /// </summary>
        private void btnBuscar_Click(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                ValidarFormulario();
                EliminarBandera = true;
                CargarDataGrid();
            }
            catch (System.ApplicationException o)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, o, "CL", "VacacionesColectivasDetUC");
            }
            catch (Exception o)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, o, "CL", "VacacionesColectivasDetUC");
            }
        }

        /// <summary>
        /// Only rejects a non-empty, non-numeric employee code; an empty code is allowed and means
        /// no employee filter.
        /// </summary>
        private void ValidarFormulario()
        {
            if (txtCodEmpleado.Text != "" && !Validar.EsNumero(txtCodEmpleado.Text))
                throw new System.ApplicationException("El codigo de " + UtilHG.LeerAppSettings("EtiquetaEmpleado", "Empleado") + " NO es valido");
        }

        /// <summary>
        /// Builds the same code and state filters as Aceptar, gets a command from
        /// CargarFiltroDetalle, and hands it to the filter control for display.
        /// </summary>
        private void CargarDataGrid()
        {
            lblMensajes.Text = "";

            object oCodigo, oEstado;
            oCodigo = DBNull.Value;
            oEstado = DBNull.Value;

            ValidarFormulario();

            if (txtCodEmpleado.Text != "") oCodigo = decimal.Parse(txtCodEmpleado.Text);
            if (ddlEstado.SelectedValue != "(todos)") oEstado = ddlEstado.SelectedValue;

            using (VacacionesColectivasPrc oVacacionesColectivasPrc = new VacacionesColectivasPrc(Motor))
            {
                var cmdTmp =
                oVacacionesColectivasPrc.CargarFiltroDetalle(dCodVacacionesColectivas, oCodigo, oEstado, scaso);

                if (scaso == "simulada")
                    FiltroEstandarUC1.FiltroVistaManual = "VACACIONESSIMULADASDET_VUCL";

                FiltroEstandarUC1.CargarDatosCommand(cmdTmp);
            }

            GridView dgTemporal = (GridView)FiltroEstandarUC1.FiltroRegilla;
            // Hides the first grid column before binding.
            dgTemporal.Columns[0].Visible = false;
            dgTemporal.DataBind();

            //Validación para la lectura de múltiples registros y lanzar un error cuando no existen registros
            if (EliminarBandera)
            {
                // Raises an error on an empty grid only while EliminarBandera is true; Eliminar
                // clears the flag so removing the last row is not reported as a failure.
                if (dgTemporal.Rows.Count == 0)
                    throw new System.ApplicationException("No se han agregado " + UtilHG.LeerAppSettings("EtiquetaEmpleado", "Empleado") + ".");
            }
        }

        /// <summary>
        /// For each data row, disables its delete button when the page state is "H" or the row
        /// already has tomadas or an error message. This mirrors the rule Eliminar enforces on the
        /// server.
        /// </summary>
        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Button btnEliminarDetalle;
                decimal iNumeroVinculacion;
                object sTomadas, sMensajeError;

                // The vinculacion number is read by the position of the reserved NUMVINCULACION
                // field, since the visible columns come from the filter view.
                int iPosicion = FiltroEstandarUC1.ObtenerPosicionCamposReservados("NUMVINCULACION");

                //Según lo visto en el DataGrid_ItemDataBound del Filtro original, se codifica de esta manera
                iNumeroVinculacion = decimal.Parse(e.Row.Cells[iPosicion].Text);

                btnEliminarDetalle = (Button)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonEliminarID);

                using (VacacionesColectivasPrc oVacacionesColectivasPrc = new VacacionesColectivasPrc(Motor))
                {
                    sTomadas = oVacacionesColectivasPrc.ProcesoTomadas(dCodVacacionesColectivas, iNumeroVinculacion, scaso);
                    sMensajeError = oVacacionesColectivasPrc.MensajeError(dCodVacacionesColectivas, iNumeroVinculacion, scaso);

                    if (sEstado == "H") btnEliminarDetalle.Enabled = false;
                    else if (!(sTomadas == DBNull.Value && sMensajeError == DBNull.Value)) btnEliminarDetalle.Enabled = false;
                }
            }
        }

        private void dgVacacionesColectivasDetFlt_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            if (this.Page.IsPostBack)
            {
                EliminarBandera = true;
                CargarDataGrid();
            }
        }

        /// <summary>
        /// In state "I", restores the list and redirects, or warns and throws when nothing could be
        /// restored. In state "P", only validates started employees. Other states do nothing.
        /// </summary>
        private void btnRestaurar_Click(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";

                using (VacacionesColectivasPrc oVacacionesColectivasPrc = new VacacionesColectivasPrc(Motor))
                {
                    if (string.Compare(sEstado, "I", true) == 0)
                    {
                        if (oVacacionesColectivasPrc.RestaurarLista(dCodVacacionesColectivas, scaso))
                            RedireccionDesdeCRUD(null, "Se restauraron los registros correctamente.", "S", null);
                        else
                        {
                            MostrarMensajes("No hay registros para restaurar.", ExcepcionTipo.Advertencia);
                            // Throwing sends control to the catch below, so the grid refresh after
                            // this block is skipped when nothing was restored.
                            throw new System.ApplicationException("No hay registros para restaurar.");
                        }
                        
                        EliminarBandera = true;
                        CargarDataGrid();
                    }
                    else if (string.Compare(sEstado, "P", true) == 0)
                    {
                        if (oVacacionesColectivasPrc.ValidarEmpleadosIniciados(dCodVacacionesColectivas, scaso))
                            RedireccionDesdeCRUD(null, "Se restauraron los registros correctamente.", "S", null);
                        else
                            MostrarMensajes("No es posible restaurar ningún registro ya que se encuentran P (Procesados).", ExcepcionTipo.Advertencia);
                    }
                }
            }
            catch (System.ApplicationException o)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, o, "CL", "VacacionesColectivasDetUC");
            }
            catch (Exception o)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, o, "CL", "VacacionesColectivasDetUC");
            }
        }

        public override void Configuracion()
        {
            //Configuración de botones: activados o no activados.
            ConfigurarBotones(false, true, false);
        }

        /// <summary>
        /// Deletes one vinculacion from the process, identified by the reserved NUMVINCULACION
        /// parameter of the clicked row.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                lblMensajes.Text = "";

                //Se borra sólo cuando no ha sido procesado ni tiene mensaje de error
                decimal iNumeroVinculacion = decimal.Parse(ParametrosReservados["NUMVINCULACION"]);

                object sTomadas, sMensajeError;
                using (VacacionesColectivasPrc oVacacionesColectivasPrc = new VacacionesColectivasPrc(Motor))
                {
                    sTomadas = oVacacionesColectivasPrc.ProcesoTomadas(dCodVacacionesColectivas, iNumeroVinculacion, scaso);
                    sMensajeError = oVacacionesColectivasPrc.MensajeError(dCodVacacionesColectivas, iNumeroVinculacion, scaso);

                    // Only rows with neither tomadas nor an error message may be removed; the same
                    // values drive the button state in the row binding handler.
                    if (sTomadas == DBNull.Value && sMensajeError == DBNull.Value)
                        oVacacionesColectivasPrc.BorrarLista(dCodVacacionesColectivas, iNumeroVinculacion, scaso);
                    else
                        throw new System.ApplicationException("Solo se pueden eliminar registros iniciales (que no han sido ya procesados)");
                }

                // Cleared so that deleting the last row shows an empty grid instead of the "no
                // employees" error.
                EliminarBandera = false;
                CargarDataGrid();
            }
            catch (System.ApplicationException o)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, o, "CL", "VacacionesColectivasDetUC");
            }
            catch (Exception o)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, o, "CL", "VacacionesColectivasDetUC");
            }
        }

        public override void Exportar()
        {
            // Export is delegated entirely to the filter control, which holds the current grid
            // data.
            FiltroEstandarUC1.Exportar();
        }

        /// <summary>
        /// Starts as true for every new control instance, so on each request the empty-grid check
        /// is on until Eliminar turns it off before its refresh.
        /// </summary>
        public bool EliminarBandera = true;
    }   
}
