/*
 * Filters records to confirm, shows them in the grid hosted by FiltroEstandarUC1, and confirms
 * each checked row. Init builds Motor from the session certificate before Load runs. Load wires
 * client scripts on every request and fills the two drop-down lists only on the first request.
 * Buscar validates the filter fields in a fixed order and, if they pass, calls CargarDataGrid,
 * which builds a command through Proceso.Confirmar and gives it to the grid. Aceptar needs at
 * least one row and one checked box, calls Ejecutar with each checked row's NUMVINCULACION and
 * VINCULACIONDET values, then reloads the grid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;

namespace EvbeLio.PP.Web
{
    public partial class ConfirmarFltUC : IUserControlFiltro
    {
        #region Constantes

        public string sFechaFinOriginal = "";

        #endregion

        #region Miembros

        /// <summary>
        /// Created in ConfirmarUC_Init and passed to every data and process object in this control,
        /// so every handler depends on Init having run first.
        /// </summary>
        private Motor Motor;

        public string FechaIni;

        #endregion

        #region Metodos

        /// <summary>
        /// Metodo que se ejecuta al cargar la pagina / Contro
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, EventArgs e)
        {
            // Startup scripts are registered on every request, not only the first, because ASP.NET
            // does not keep them across postbacks.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarMensaje());
            // The ClientIDs of the code box and the name box are passed so the client search
            // script can write its result into those two inputs.
            btnCodEmpleado.Attributes.Add("onclick",
                                          BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID,
                                                                               txtEmpleado.ClientID));
            btnUsuario.Attributes.Add("onclick",
                                               BuscarPPJs.BuscarUsuarioIl(string.Empty, txtCodUsuario.ClientID,
                                                                          txtUsuario.ClientID));

            // Adds a client-side confirmation prompt that runs before the server Click handler for
            // Aceptar.
            btnAceptar.Attributes.Add("onclick",
                                  Scripts.ConfimarMensajeIl("¿Desea continuar con el proceso de confirmación?"));

            // The lists are bound only on the first request because view state keeps their items
            // on postback, and rebinding would reset the user's selection.
            if (!Page.IsPostBack)
            {

                // The using block disposes the loader as soon as its data has been bound to the
                // list.
                using (EsquemaLsSel lsEsquema = new EsquemaLsSel(Motor, true))
                {
                    lsEsquema.CargarDatos();
                    ddlCodEsquema.DataSource = lsEsquema.DataSource;
                    ddlCodEsquema.DataTextField = lsEsquema.DataTextField;
                    ddlCodEsquema.DataValueField = lsEsquema.DataValueField;
                    ddlCodEsquema.DataBind();
                }

                using (VinculacionNovedadLsSel lsVincNovedad = new VinculacionNovedadLsSel(Motor, true))
                {
                    lsVincNovedad.CargarDatos();
                    ddlVinculacionNovedad.DataSource = lsVincNovedad.DataSource;
                    ddlVinculacionNovedad.DataTextField = lsVincNovedad.DataTextField;
                    ddlVinculacionNovedad.DataValueField = lsVincNovedad.DataValueField;
                    ddlVinculacionNovedad.DataBind();
                }
            }

            // Clears any earlier message; postback event handlers run after Load, so they can set
            // a new one for this request.
            lblMensajes.Text = "";
        }


        /// <summary>
        /// Metodo que se ejecuta al inicializar la pagina / Control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConfirmarUC_Init(object sender, EventArgs e)
        {
            // Runs during Init, before Load and before any postback handler, so Motor is ready
            // whenever they use it.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        #region Código generado por el Diseñador de Web Forms

        /// <summary>
        /// InitializeComponent must run before base.OnInit, because base.OnInit raises Init; if the
        /// order were reversed, ConfirmarUC_Init would never be subscribed in time and Motor would
        /// stay null.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Metodo que asocia los eventos de los controles
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnBuscar.Click += new EventHandler(this.btnBuscar_Click);
            this.btnAceptar.Click += new EventHandler(this.btnAceptar_Click);
            this.Load += new EventHandler(this.Page_Load);
            this.Init += new EventHandler(this.ConfirmarUC_Init);
            this.txtCodUsuario.TextChanged += new EventHandler(this.txtCodUsuario_TextChanged);
            this.FiltroEstandarUC1.Filtro_RowDataBound += new Action<object, GridViewRowEventArgs>(this.FiltroEstandarUC1_Filtro_RowDataBound);
            this.FiltroEstandarUC1.Filtro_Chk_CheckedChanged += new Action<object, EventArgs>(this.Filtro_Chk_CheckedChanged);
            this.FiltroEstandarUC1.FiltroManual = "";
        }

        #endregion

        /// <summary>
        /// Metodo que carga el Filtro del codigo del Empleado
        /// </summary>
        public void CargarDataGrid()
        {
            // Passes the raw text of the filter boxes and the selected list values; SelectedItem
            // is null if ddlCodEsquema has no items, which would throw here. Called after a
            // successful Buscar and again after Aceptar.
            using (Proceso.Confirmar prcDatos = new Proceso.Confirmar(Motor))
            {
                IDbCommand dbCommand = prcDatos.CargarFiltro(txtCodEmpleado.Text, txtFechaInicial.Text, ddlCodEsquema.SelectedItem.Value, txtCodUsuario.Text, txtFechaIniLiq.Text, ddlVinculacionNovedad.SelectedValue);
                // The command is handed to the grid while prcDatos is still alive, inside the
                // using block.
                FiltroEstandarUC1.CargarDatosCommand(dbCommand);
            }

            // Columns are addressed by fixed position, so these indexes must match the column
            // layout the grid produces for this command.
            GridView dgd = (GridView)FiltroEstandarUC1.FiltroRegilla;

            //Ocultar las columnas de CODEMPLEADO
            dgd.Columns[0].Visible = false;

            dgd.Columns[1].Visible = false;

            // Column 8 is forced visible whatever the grid's default for it.
            dgd.Columns[8].Visible = true;            

            // Rebinding after the visibility changes makes the grid render with the new column
            // settings.
            dgd.DataBind();
        }

        /// <summary>
        /// Evento del checkBox de confirmar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Filtro_Chk_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // The state of the checkbox that raised the event is copied to the checkbox in
                // each row.
                CheckBox chk = (CheckBox)sender;

                foreach (GridViewRow grvRow in ((GridView)FiltroEstandarUC1.FiltroRegilla).Rows)
                {
                    // Obtenemos el checkBox que esta en la columnaChkConfirmar.
                    CheckBox chkBox = (CheckBox)grvRow.FindControl(FiltroEstandarUC1.FiltroChk);
                    // Only enabled row boxes are changed; FiltroEstandarUC1_Filtro_RowDataBound
                    // enables the box in every data row when it is bound.
                    if (chkBox.Enabled == true)
                        chkBox.Checked = chk.Checked;
                }
            }
            catch (ApplicationException ex)
            {
                // Both catch branches report the error the same way, through EventoCatch, into
                // lblMensajes.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "ConfirmarFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "ConfirmarFltUC");
            }
        }

        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header and footer rows are skipped because only data rows contain the FiltroChk
            // checkbox.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Obtenemos el checkBox que esta en la columnaCetificado. 
                CheckBox chkBox = (CheckBox)e.Row.FindControl(FiltroEstandarUC1.FiltroChk);
                chkBox.Enabled = true;
            }
        }

        /// <summary>
        /// Evento del botón Aceptar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            string sCodEmpleado;
            string sVinculacionDet;
            string sNumVinculacion;
            // Collects ". " plus each confirmed NUMVINCULACION; for example, rows 15 and 22 give
            // ". 15. 22". It is only tested for being non-empty to decide whether to show the
            // success notice.
            string sError = "";

            try
            {
                // An empty grid is rejected before the check test, so the user sees a clearer
                // message.
                if (((GridView)FiltroEstandarUC1.FiltroRegilla).Rows.Count == 0)
                    throw new ApplicationException("No existe ningun registro cargado  para confirmar");

                // Throws when no box is checked, so the loop below only runs when at least one row
                // is selected.
                VerificarCheckConfirmar();

                using (VinculacionDetBD bdVincDet = new VinculacionDetBD(Motor))
                {
                    using (Proceso.Confirmar prcDatos = new Proceso.Confirmar(Motor))
                    {
                        foreach (GridViewRow grvRow in ((GridView)FiltroEstandarUC1.FiltroRegilla).Rows)
                        {
                            // Obtenemos el checkBox que esta en la columnaChkConfirmar.
                            CheckBox chkConfirmar = (CheckBox)grvRow.FindControl(FiltroEstandarUC1.FiltroChk);

                            if (chkConfirmar.Checked)
                            {
                                // Reserved field positions are looked up by name rather than by
                                // fixed index, so they follow the grid's actual layout.
                                int iPosicionCodEmpleado = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODEMPLEADO");
                                int iPosicionNumVinculacion = FiltroEstandarUC1.ObtenerPosicionCamposReservados("NUMVINCULACION");
                                int iPosicionVincDet = FiltroEstandarUC1.ObtenerPosicionCamposReservados("VINCULACIONDET");

                                sCodEmpleado = grvRow.Cells[iPosicionCodEmpleado].Text;
                                sVinculacionDet = grvRow.Cells[iPosicionVincDet].Text;
                                sNumVinculacion = grvRow.Cells[iPosicionNumVinculacion].Text;

                                // decimal.Parse throws on non-numeric cell text; that stops the
                                // loop at this row, and the generic catch reports it. Rows already
                                // passed to Ejecutar are not undone here.
                                prcDatos.Ejecutar(decimal.Parse(sNumVinculacion), decimal.Parse(sVinculacionDet));

                                sError = sError + ". " + sNumVinculacion;
                            }
                        }
                    }

                    if (sError != "")
                    {
                        var mensaje = "<script> alert('Recuerde que las liquidaciones en progreso de las vinculaciones confirmadas se han marcado como reliquidables'); </Script>";

                        // Shows a browser alert through a startup script in addition to the
                        // informational message.
                        Page.RegisterStartupScript("Ventana", mensaje);
                        this.MostrarMensajes("Registro(s) confirmado(s) correctamente.", ExcepcionTipo.Informacion);
                    }

                    //Cargar el DataGrid
                    CargarDataGrid();
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "ConfirmarUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "ConfirmarUC");
            }
        }

        /// <summary>
        /// Evento del botón Buscar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBuscar_Click(object sender, EventArgs e)
        {
            // The else-if chain reports only the first failing check. The numeric test on the
            // employee code comes before ValidaEmpleado so that decimal.Parse is only reached with
            // numeric text.
            string sMensajeError = "";

            using (ClasesGeneralesBD clGenerales = new ClasesGeneralesBD(Motor))
            {
                if (txtCodEmpleado.Text != "" && !Validar.EsNumero(txtCodEmpleado.Text))
                    sMensajeError = "El Código del Empleado no es válido";
                else
                if (txtCodEmpleado.Text != "" && (clGenerales.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text)) == ""))
                    sMensajeError = "El Empleado no existe";
                else
                if (txtFechaInicial.Text != "" && !Validar.EsFecha(txtFechaInicial.Text))
                    sMensajeError = "La Fecha Inicial no es válida";
                else if(!string.IsNullOrEmpty(txtCodUsuario.Text) && string.IsNullOrEmpty(clGenerales.ValidaUsuario(txtCodUsuario.Text)))
                    sMensajeError = "El usuario no es válido";
                else if (!string.IsNullOrEmpty(txtFechaIniLiq.Text) && !Validar.EsFecha(txtFechaIniLiq.Text))
                    sMensajeError = "La fecha inicial de liquidación no es válida";
            }

            // The grid is loaded and Aceptar is shown only when every check passed; otherwise only
            // the message is shown.
            if (sMensajeError == "")
            {
                CargarDataGrid();
                btnAceptar.Visible = true;
            }
            else
                lblMensajes.Text = sMensajeError;
        }

        /// <summary>
        /// Evento del TextBox del codigo del Empleado
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            // The lookup is run only for numeric text, which keeps decimal.Parse away from other
            // input.
            string sTextoEmpleado = "";
            using (ClasesGeneralesBD clGenerales = new ClasesGeneralesBD(Motor))
            {
                if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                    sTextoEmpleado = clGenerales.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
            }
            // Clears the message and the name before working out the new result, so stale values
            // never remain.
            lblMensajes.Text = "";
            txtEmpleado.Text = "";

            string sMensaje = "";
            if (txtCodEmpleado.Text != "" && !Validar.EsNumero(txtCodEmpleado.Text))
                sMensaje = "El Código del Empleado no es válido";

            // For example, "abc" gives "El Código del Empleado no es válido" with no lookup, and
            // an unknown numeric code gives "El Empleado no existe". An empty code leaves both
            // boxes blank.
            if (sMensaje == "" && txtCodEmpleado.Text != "")
            {
                if (sTextoEmpleado == "")
                    sMensaje = "El Empleado no existe";
                else
                    txtEmpleado.Text = sTextoEmpleado;
            }

            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Metodo que verificar que al menos hayan un registro confirmado, sino saca una excepción
        /// </summary>
        private void VerificarCheckConfirmar()
        {
            // Obtenemos la fila del GridView.
            foreach (GridViewRow grvRow in ((GridView)FiltroEstandarUC1.FiltroRegilla).Rows)
            {
                // Obtenemos el checkBox que esta en la columnaChkConfirmar.
                CheckBox chkBox = (CheckBox)grvRow.FindControl(FiltroEstandarUC1.FiltroChk);

                //Verificamos que se allá check el Registro
                if (chkBox.Checked) return;
            }

            //Si llego aca es por que no hay ninguno check
            throw new ApplicationException("Debe seleccionar al menos un registro para confirmar");
        }

        /// <summary>
        ///  Metodo que carga el textbox del codigo del analista
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void txtCodUsuario_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // The name is cleared first, so an empty code leaves it blank without a lookup.
                txtUsuario.Text = string.Empty;
                if (!string.IsNullOrEmpty(txtCodUsuario.Text))
                {
                    using (ClasesGeneralesBD bdGeneral = new ClasesGeneralesBD(Motor))
                    {
                        txtUsuario.Text = bdGeneral.ValidaUsuario(txtCodUsuario.Text);
                    }

                    // An empty lookup result is raised as ApplicationException, which the first
                    // catch shows as its bare message instead of passing it through EventoCatch.
                    if (string.IsNullOrEmpty(txtUsuario.Text))
                        throw new ApplicationException("No existe el usuario " + txtCodUsuario.Text);
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = ex.Message;
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "ConfirmarUC");
            }
        }


        /// <summary>
        /// Sets the chkConfirmar box in every item of the dgConfirmar DataGrid to marcar; it works
        /// on dgConfirmar, not on the FiltroEstandarUC1 grid.
        /// </summary>
        private void MarcarDesmarcarGrid(bool marcar)
        {
            CheckBox chkConfirmar;

            foreach (DataGridItem itmDG in dgConfirmar.Items)
            {
                chkConfirmar = (CheckBox)itmDG.FindControl("chkConfirmar");
                chkConfirmar.Checked = marcar;
            }
        }

        #endregion

        #region IUserControlFiltro Miembros - NO APLICAN

        public override void Configuracion()
        {
            base.ConfigurarBotones(true, true, false);
        }

        /// <summary>
        /// No aplica - Elimina el Registro de la BD
        /// </summary>
        /// <param name="ParametrosReservados">Paramentros (Campos de la tabla a nivel de la base de datos)
        /// del registro a eliminar</param>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
        }

        /// <summary>
        /// Exporta los datos de la grilla del formulario a un archivo de Excel 
        /// </summary>
        public override void Exportar()
        {
            // Export is delegated entirely to the hosted filter grid.
            FiltroEstandarUC1.Exportar();
        }


        /// <summary>
        /// NO APLICA - Carga la informacion del formulario al objeto de base de datos
        /// </summary>
        /// <param name="ParametrosReservados">Paramentros (Campos de la tabla a nivel de la base de datos)
        /// del registro a obtener</param>
        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }

        #endregion
    }
}
