/*
 * Lets the user queue vinculaciones for a simulated retirement, list the queued ones, delete one
 * or restore the list. All of it goes through the Motor built from the session certificate at
 * Init. Adding runs Validaciones first. AgregarVinculaciones then reads Opcion and Lista from the
 * child selection control, fetches the matching vinculaciones for the liquidation month and
 * inserts one retirement row per vinculación with the chosen cause, dates and unlink flag. Search,
 * add, delete and restore all end in CargarDataGrid, which fills FiltroEstandarUC1 and uses
 * EliminarBandera to decide whether an empty grid counts as an error. Each handler turns thrown
 * exceptions into text in lblMensajes.
 */
#region "Referencias"
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EvbeLio.CL.BD;
using EvbeLio.PP.BD;
using EvbeLio.CL.Modelo;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Proceso;

using System.Data;
using ClasesGeneralesBD = EvbeLio.CL.BD.ClasesGeneralesBD; // CL and PP (043) both have one
using VinculacionesLsSel2 = EvbeLio.CL.BD.VinculacionesLsSel2; // CL and PP (043) both have one
#endregion

namespace EvbeLio.CL.Web
{
    /// <summary>
    /// Clase que contiene la forma para el mantenimiento de los retiros de vinculaciones de la simulación.
    /// </summary>
    public class RetiroVinculacionSimulacionFltUC : IUserControlFiltro
    {
        /// <summary>
        /// Controls from the markup, referenced by ID; any field wired in InitializeComponent must
        /// be non-null before OnInit runs, or its += line throws NullReferenceException.
        /// </summary>
        protected Button btnAgregar;
        protected Label lblMensajes;
        protected Label lblFechaRetiro;
        protected Label lblFechaRetiroLiq;
        protected TextBox txtRetiroFecha;
        protected TextBox txtRetiroFechaLiq;
        protected DropDownList ddlCodCausaRetiro;
        protected CheckBox chkDesligar;
        protected HtmlGenericControl divDesligar;
        protected DropDownList ddlEstado;
        protected Button btnBuscar;
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected Button btnRestaurar;
        protected DropDownList ddlVinculacion;
        protected TextBox txtEmpleado;
        protected Label lblFechaRetiroBuscar;
        protected Label lblFechaRetiroLiqBuscar;
        protected TextBox txtRetiroFechaBuscar;
        protected TextBox txtRetiroFechaLiqBuscar;
        protected LinkButton lkbRestaurar;
        protected FiltroEstandarUC FiltroEstandarUC1;

        /// <summary>
        /// Bandera que determina si se debe eliminar el registro.
        /// </summary>
        public bool EliminarBandera = true;

        /// <summary>
        /// Instancia que contiene la referencia a la base de datos.
        /// </summary>
        private Motor Motor;
        /// <summary>
        /// Child selection control found by ID at Init; btnAgregar_Click reads its Lista and Opcion
        /// and calls Limpiar on it after a successful insert.
        /// </summary>
        private RetiroVinculacionSimulacionSeleccionUC ucRetiroVinculacionSimulacionSeleccionUC;
        private OpcionesFiltroUC ucOpcionesFiltro;

        #region Eventos de la Forma

        /// <summary>
        /// Metodo inicial de la clase, se ejecuta cuando carga la forma por primera vez.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Runs on every request, postbacks included, so the search script is present on each
            // render; the key "Buscar" is the same one the selection control registers.
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // The lookup writes its results into the two boxes through their rendered ClientIDs,
            // so it finds them even though this control's naming container prefixes their IDs.
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            // Label text is kept in view state, so it is cleared here to stop a message from one
            // postback from showing again on the next.
            lblMensajes.Text = string.Empty;

            // Bound only on first load; view state keeps the items afterwards, and rebinding on a
            // postback would reset the posted cause selection before btnAgregar_Click reads it.
            if (!this.IsPostBack)
            {
                CausaRetiroLsSel causaRetiroLsSel = new CausaRetiroLsSel(Motor, false);
                causaRetiroLsSel.AgregarItemNinguno = true;
                causaRetiroLsSel.CargarDatos();
                ddlCodCausaRetiro.DataSource = causaRetiroLsSel.DataSource;
                ddlCodCausaRetiro.DataTextField = causaRetiroLsSel.DataTextField;
                ddlCodCausaRetiro.DataValueField = causaRetiroLsSel.DataValueField;
                ddlCodCausaRetiro.DataBind();
            }
        }

        #endregion

        #region "Eventos Implícitos"

        /// <summary>
        /// InitializeComponent must run before base.OnInit, because base.OnInit raises Init;
        /// reversed, VacacionesColectivasDetUC_Init would never run and Motor would stay null for
        /// the whole request.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Metodo para inicializar los componentes.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnAgregar.Click += new System.EventHandler(this.btnAgregar_Click);
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.btnRestaurar.Click += new System.EventHandler(this.btnRestaurar_Click);
            this.FiltroEstandarUC1.Filtro_RowDataBound += new System.Action<object, System.Web.UI.WebControls.GridViewRowEventArgs>(this.FiltroEstandarUC1_Filtro_RowDataBound);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.VacacionesColectivasDetUC_Init);
        }

        #endregion

        #region "Funcion Init"

        /// <summary>
        /// Encargado de inicializar componentes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VacacionesColectivasDetUC_Init(object sender, System.EventArgs e)
        {
            // Rebuilt on every request from the "Certificado" session entry; every database and
            // process call in this control uses this instance.
            Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
            // FindControl returns null if no child has this ID, and the cast throws
            // InvalidCastException if the child has another type; a null here surfaces later as a
            // NullReferenceException in btnAgregar_Click, reported by its general catch.
            ucRetiroVinculacionSimulacionSeleccionUC = (RetiroVinculacionSimulacionSeleccionUC)this.FindControl("RetiroVinculacionSimulacionSeleccionUC");
            ucOpcionesFiltro = (OpcionesFiltroUC)this.FindControl("OpcionesFiltroUC");
        }

        #endregion

        #region "Botones/LinkButton"

        /// <summary>
        /// Referente al evento click del boton agregar.
        /// </summary>
        private void btnAgregar_Click(object sender, System.EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                // Throws an ApplicationException on the first failed check, which skips the insert
                // and lands in the catch below.
                Validaciones();

                // Lista is empty when no item in the selection list is checked; the click then
                // does nothing and shows no message, since lblMensajes was just cleared.
                if (ucRetiroVinculacionSimulacionSeleccionUC.Lista != "")
                {
                    bool b = AgregarVinculaciones();
                    if (b)
                    {
                        MostrarMensajes("Datos insertados correctamente.", ExcepcionTipo.Correcto);
                        // Set back to true so an empty grid after the insert is reported as an
                        // error; if CargarDataGrid throws, the two clearing calls after it are
                        // skipped and the form keeps its values.
                        EliminarBandera = true;
                        CargarDataGrid();
                        ucRetiroVinculacionSimulacionSeleccionUC.Limpiar();
                        LimpiarFormulario();
                    }
                    else
                        MostrarMensajes("No hay datos para agregar o la información ya se encuentra cargada.", ExcepcionTipo.Modificado);
                }
            }
            catch (System.ApplicationException ae)
            {
                // Both catches format the message through EventoCatch with module "CL" and this
                // class name, so ApplicationException and other exceptions reach the user the same
                // way.
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ae, "CL", "RetiroVinculacionSimulacionFltUC");
            }
            catch (System.Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "RetiroVinculacionSimulacionFltUC");
            }
        }

        /// <summary>
        /// Agrega a la lista de retiro las vinculaciones de los empleados filtrados.
        /// </summary>
        private bool AgregarVinculaciones()
        {
            // The using block disposes the data object only after both the filtered query and all
            // inserts have run on it.
            using (VacacionesSimuladasBD btHE = new VacacionesSimuladasBD(Motor))
            {
                // The range queried is the first day of the liquidation date's month up to that
                // date itself, for example day 1 to day 17 when the liquidation date falls on the
                // 17th.
                DateTime dtFecha = Convert.ToDateTime(txtRetiroFechaLiq.Text);
                // Fills btHE.TablaEmpleadosFiltrados, which the next line reads, so this call must
                // come first.
                btHE.EmpleadosFiltradosVincRetiro(ucRetiroVinculacionSimulacionSeleccionUC.Opcion, ucRetiroVinculacionSimulacionSeleccionUC.Lista, new DateTime(dtFecha.Year, dtFecha.Month, 1), dtFecha);
                var Tabla = (VacacionesSimuladasDs.EmpleadosFiltradosDataTable)btHE.TablaEmpleadosFiltrados;
                // One insert per filtered row, each with the same cause, retirement date,
                // liquidation date and unlink flag taken from the form.
                for (int i = 0; i < Tabla.Rows.Count; i++)
                {
                    var Row = Tabla[i];
                    // Convert.ToDecimal on the cause is safe from empty input only because
                    // Validaciones has already rejected an empty SelectedValue.
                    btHE.InsertarListaVincRetiro(Row.NumVinculacion, Convert.ToDecimal(ddlCodCausaRetiro.SelectedValue), Convert.ToDateTime(txtRetiroFecha.Text), Convert.ToDateTime(txtRetiroFechaLiq.Text), chkDesligar.Checked);
                }
                // The result depends only on whether the filter returned rows; the inserts return
                // nothing that is checked here.
                if (Tabla.Rows.Count > 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Se ejecuta cuando cambia el textbox CodEmpleado.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                // The vinculación list is emptied first, so a failed or blank lookup leaves it
                // empty rather than showing the previous employee's entries.
                ddlVinculacion.Items.Clear();
                LimpiarGrid();
                // A blank code just leaves the list cleared, with no error.
                if (txtCodEmpleado.Text != "")
                {
                    // EsNumero runs before long.Parse; if a code passes it and still does not fit
                    // in a long, long.Parse throws and the general catch reports it.
                    if (!Validar.EsNumero(txtCodEmpleado.Text))
                        throw new System.ApplicationException("El número de " + UtilHG.LeerAppSettings("EtiquetaEmpleado", "Empleado") + " no es válido");

                    VinculacionesLsSel2 BdVinc = new VinculacionesLsSel2(Motor, false, long.Parse(txtCodEmpleado.Text));
                    BdVinc.CargarDatos();
                    ddlVinculacion.DataSource = BdVinc.DataSource;
                    ddlVinculacion.DataTextField = BdVinc.DataTextField;
                    ddlVinculacion.DataValueField = BdVinc.DataValueField;
                    ddlVinculacion.DataBind();

                    // After binding an empty list, SelectedValue is an empty string, so this
                    // catches both an unknown employee and one with no vinculaciones.
                    if (ddlVinculacion.SelectedValue == "")
                        throw new System.ApplicationException("El " + UtilHG.LeerAppSettings("EtiquetaEmpleado", "Empleado") + " no existe o no tiene Vinculaciones ingresadas");
                }
            }
            catch (System.ApplicationException ae)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ae, "CL", "RetiroVinculacionSimulacionFltUC");
            }
            catch (System.Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "RetiroVinculacionSimulacionFltUC");
            }
        }

        private void LimpiarGrid()
        {
        }
        /// <summary>
        /// Evento utilizado cuando se realiza click en el boton buscar.
        /// </summary>
        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                ValidarFormulario();
                // True so that a search returning no rows shows a message instead of a silently
                // empty grid.
                EliminarBandera = true;
                CargarDataGrid();
            }
            catch (System.ApplicationException ae)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ae, "CL", "RetiroVinculacionSimulacionFltUC");
            }
            catch (System.Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "RetiroVinculacionSimulacionFltUC");
            }
        }

        /// <summary>
        /// Realiza las validaciones antes de agregar un registro.
        /// </summary>
        private void Validaciones()
        {
            UtilHGBD utHGBD = new UtilHGBD(Motor);
            using (ClasesGeneralesBD clGen = new ClasesGeneralesBD(Motor))
            {
                // The checks run in order and stop at the first failure, so the user sees one
                // message at a time.
                if (string.IsNullOrEmpty(txtRetiroFecha.Text))
                {
                    throw new System.ApplicationException("La Fecha Retiro no es válida");
                }
                if (string.IsNullOrEmpty(txtRetiroFechaLiq.Text))
                {
                    throw new System.ApplicationException("La Fecha Retiro Liquidación no es válida");
                }
                if (txtRetiroFecha.Text != "")
                {
                    if (!Validar.EsFecha(txtRetiroFecha.Text))
                        throw new System.ApplicationException("La Fecha Retiro no es válida");
                }
                if (txtRetiroFechaLiq.Text != "")
                {
                    if (!Validar.EsFecha(txtRetiroFechaLiq.Text))
                        throw new System.ApplicationException("La Fecha Retiro Liquidación no es válida");
                }
                // An empty cause value is rejected here, before AgregarVinculaciones converts it
                // to decimal.
                if (ddlCodCausaRetiro.SelectedValue == null || ddlCodCausaRetiro.SelectedValue == "")
                    throw new System.ApplicationException("La Causa Retiro no es válida");

                if (ddlCodCausaRetiro.SelectedValue != null && !ddlCodCausaRetiro.SelectedValue.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    if (txtRetiroFecha.Text.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) || !Validar.EsFecha(txtRetiroFecha.Text))
                        throw new System.ApplicationException("La Fecha del Retiro no es válida");
                    if (txtRetiroFechaLiq.Text.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) || !Validar.EsFecha(txtRetiroFechaLiq.Text))
                        throw new System.ApplicationException("La Fecha liquidación del Retiro no es válida");                    
                }
                if (txtRetiroFecha.Text != "" && txtRetiroFechaLiq.Text != "")
                { 
                    // The liquidation date must be on or after the retirement date; equal dates
                    // pass.
                    if (Fecha.ParseFecha(txtRetiroFechaLiq.Text) < Fecha.ParseFecha(txtRetiroFecha.Text))
                        throw new System.ApplicationException("La Fecha Retiro Liquidacion no puede ser menor a la Fecha de Retiro");
                }
            }
        }

        /// <summary>
        /// Verifica el mantenimiento de los datos en el formulario.
        /// </summary>
        private void ValidarFormulario()
        {
            // Each search field is optional and is checked only when it has text.
            if (txtCodEmpleado.Text != "" && !Validar.EsNumero(txtCodEmpleado.Text))
                throw new System.ApplicationException("El codigo de " + UtilHG.LeerAppSettings("EtiquetaEmpleado", "Empleado") + " NO es valido");
            if (txtRetiroFechaLiqBuscar.Text != "" && !Validar.EsFecha(txtRetiroFechaLiqBuscar.Text))
                throw new System.ApplicationException("La fecha retiro liquidación buscar NO es valido");
            if (txtRetiroFechaBuscar.Text != "" && !Validar.EsFecha(txtRetiroFechaBuscar.Text))
                throw new System.ApplicationException("La fecha retiro buscar NO es valido");
        }

        #endregion

        #region "Grilla"
        /// <summary>
        /// Método utilizado para cargar la grilla.
        /// </summary>
        private void CargarDataGrid()
        {
            lblMensajes.Text = "";
            // Each filter starts as DBNull.Value and is replaced only when its box has text, so
            // empty boxes reach CargarFiltroVinculacionRetiroSimulacion as database nulls.
            Object FNUMVINCULACION = DBNull.Value;
            Object DFECHARETIROBUSCAR = DBNull.Value;
            Object DFECHARETIROLIQBUSCAR = DBNull.Value;

            // Validated again here because add, delete and restore reach this method without going
            // through btnBuscar_Click, and the Parse calls below assume valid text.
            ValidarFormulario();
            if (txtCodEmpleado.Text != "")
                FNUMVINCULACION = decimal.Parse(txtCodEmpleado.Text);
            if (txtRetiroFechaLiqBuscar.Text != "")
                DFECHARETIROLIQBUSCAR = DateTime.Parse(txtRetiroFechaLiqBuscar.Text);
            if (txtRetiroFechaBuscar.Text != "")
                DFECHARETIROBUSCAR = DateTime.Parse(txtRetiroFechaBuscar.Text);

            using (VacacionesColectivasPrc procesos = new VacacionesColectivasPrc(Motor))
            {
                var cmd = procesos.CargarFiltroVinculacionRetiroSimulacion(FNUMVINCULACION, DFECHARETIROBUSCAR, DFECHARETIROLIQBUSCAR);
                // The command is handed to FiltroEstandarUC1, which loads it into its own grid;
                // the disposing using block ends before that grid is bound below.
                FiltroEstandarUC1.CargarDatosCommand(cmd);
            }
            GridView dgi = (GridView)FiltroEstandarUC1.FiltroRegilla;
            // Hides the grid's first column before binding.
            dgi.Columns[0].Visible = false;
            dgi.DataBind();

            // EliminarBandera decides whether an empty result is an error: true after search, add
            // and restore, false after Eliminar, so deleting the last row leaves an empty grid
            // without a message.
            if (EliminarBandera)
            {
                if (dgi.Rows.Count == 0)
                    throw new System.ApplicationException("No se han agregado " + UtilHG.LeerAppSettings("EtiquetaEmpleado", "Empleado") + ".");
            }
        }

        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                int fieldPosition = FiltroEstandarUC1.ObtenerPosicionCamposReservados("NUMVINCULACION");
                decimal NumVinculacion = decimal.Parse(e.Row.Cells[fieldPosition].Text);
                Button btnBoton = (Button)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonEliminarID);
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
        #endregion
        private void btnRestaurar_Click(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";

                using (VacacionesColectivasPrc Procesos = new VacacionesColectivasPrc(Motor))
                {
                    // When the restore reports success, control goes to RedireccionDesdeCRUD with
                    // the success text and status "S".
                    if (Procesos.RestaurarListaVincRetiroSimulacion())
                        RedireccionDesdeCRUD(null, "Se restauraron los registros correctamente.", "S", null);
                    else
                    {
                        MostrarMensajes("No hay registros para restaurar.", ExcepcionTipo.Modificado);
                        // With nothing to restore, this exception sends the handler to the catch,
                        // so the grid is not reloaded and the catch sets the final label text.
                        throw new ApplicationException("No hay registros para restaurar.");
                    }

                    EliminarBandera = true;
                    CargarDataGrid();
                }
            }
            catch (ApplicationException ae)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ae, "CL", "RetiroVinculacionSimulacionFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "RetiroVinculacionSimulacionFltUC");
            }
        }
        public override void Configuracion()
        {
            ConfigurarBotones(false, true, false);
        }
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                lblMensajes.Text = "";

                // Both reserved keys must be present; a missing key throws KeyNotFoundException
                // and a non-numeric NUMVINCULACION throws FormatException, both reported by the
                // general catch.
                decimal NumVinculacion = decimal.Parse(ParametrosReservados["NUMVINCULACION"]);
                // Only the exact value "S" means unlink; any other value, empty included, gives
                // false.
                bool Desligar = ParametrosReservados["RETIRODESLIGAR"] == "S" ? true : false;

                using (VacacionesColectivasPrc Procesos = new VacacionesColectivasPrc(Motor))
                {
                    Procesos.BorrarListaVincRetiroSimulacion(NumVinculacion, Desligar);
                }
                // False so the reload after deleting the last row does not report the empty grid
                // as an error.
                EliminarBandera = false;
                CargarDataGrid();
            }
            catch (ApplicationException ae)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ae, "CL", "RetiroVinculacionSimulacionFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "RetiroVinculacionSimulacionFltUC");
            }
        }
        /// <summary>
        /// Limpia las propiedades que contiene la forma, despues de relalizar la insercion de un regitro.
        /// </summary>
        private void LimpiarFormulario()
        {
            // Clears only the fields used for adding; the search fields and employee code are left
            // as they were so the grid filter still applies.
            txtRetiroFecha.Text = String.Empty;
            txtRetiroFechaLiq.Text = String.Empty;
            // Index 0 selects the first cause in the bound list.
            ddlCodCausaRetiro.SelectedIndex = 0;
            chkDesligar.Checked = false;
        }

        public override void Exportar()
        {
            // Export is handled entirely by FiltroEstandarUC1 on the grid it holds.
            FiltroEstandarUC1.Exportar();
        }

        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }
    }
}
