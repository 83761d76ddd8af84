/*
 * Filters embargoes by vinculación, dates, court, third party and increment type in a shared
 * standard filter grid, and applies increment types to the checked embargoes. InitializeComponent
 * wires all events in OnInit, and the Init handler builds the Motor from the session certificate
 * that every lookup and process object uses. Searching validates inputs and rebinds through
 * CargarDataGrid. While binding, each row decides whether its checkbox and the apply button are
 * enabled. Applying sends the checked rows' reserved columns in one table to the increment process
 * for the shown month, then rebinds. Code boxes post back to fill in the matching name, and each
 * row's edit link opens the embargo editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using System.Data;

namespace EvbeLio.CL.Web
{
    public class AplicarEmbargoFltUC : IUserControlFiltro
    {
        /// <summary>
        /// Built once per request in EmbargoFltUC_Init and shared by every database and process
        /// call in this control.
        /// </summary>
        Motor Motor;
        protected FiltroEstandarUC FiltroEstandarUC1;
        protected HiddenField hdCodEmpleado;
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected DropDownList ddlVinculacion;
        protected TextBox txtCodTerceroJuzgado;
        protected Button btnCodTerceroJuzgado;
        protected TextBox txtTerceroJuzgado;
        protected TextBox txtCodTercero;
        protected Button btnCodTercero;
        protected TextBox txtTercero;
        protected TextBox txtCodIncrementoTipo;
        protected Button btnIncrementoTipo;
        protected TextBox txtIncrementoTipo;
        protected TextBox txtFechaInicial;
        protected TextBox txtFechaFinal;
        protected Button btnAplicarIncremento;
        protected Button btnBuscar;
        protected Label lblMensajes;

        #region EVENTOS
        private void Page_Load(object sender, EventArgs e)
        {
            // Registers the shared search script and makes each lookup button open its search,
            // passing the client IDs of the text boxes that receive the chosen code and name.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, hdCodEmpleado.ClientID));
            btnCodTerceroJuzgado.Attributes.Add("onclick", BuscarCLJs.BuscarJuzgadosIl("", txtCodTerceroJuzgado.ClientID, txtTerceroJuzgado.ClientID));
            btnCodTercero.Attributes.Add("onclick", BuscarCLJs.BuscarTercerosIl("", txtCodTercero.ClientID, txtTercero.ClientID));
            btnIncrementoTipo.Attributes.Add("onclick", BuscarCLJs.BuscarIncrementoTipoConPostBackIl(string.Empty, txtCodIncrementoTipo.ClientID, txtIncrementoTipo.ClientID));
            if (!Page.IsPostBack)
            {
                // On first load the range defaults to the whole current month, e.g. the 1st to the
                // 30th in a 30-day month. The text follows the server culture's short date format,
                // and btnBuscar requires both dates to fall in one month.
                txtFechaInicial.Text = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).ToShortDateString();
                txtFechaFinal.Text = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month)).ToShortDateString();
            }
        }
        /// <summary>
        /// InitializeComponent must run before base.OnInit, because base.OnInit raises Init and
        /// EmbargoFltUC_Init has to be attached by then. Otherwise Motor would not exist before
        /// Load and the control event handlers.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Besides wiring control and filter events, it names the filter definition and the source
        /// view that the standard filter control works with.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.txtCodTerceroJuzgado.TextChanged += new System.EventHandler(this.txtCodTerceroJuzgado_TextChanged);
            this.txtCodIncrementoTipo.TextChanged += new System.EventHandler(this.txtCodIncremento_TextChanged);
            this.txtCodTercero.TextChanged += new System.EventHandler(this.txtCodTercero_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.btnAplicarIncremento.Click += new System.EventHandler(this.btnAplicarIncremento_Click);
            this.Load += new EventHandler(this.Page_Load);
            this.Init += new EventHandler(this.EmbargoFltUC_Init);
            this.FiltroEstandarUC1.Filtro_Chk_CheckedChanged += Filtro_Chk_CheckedChanged;
            this.FiltroEstandarUC1.Filtro_BtnConsultarPersonalizado_Click += Filtro_BtnConsultarPersonalizado_Click;
            this.FiltroEstandarUC1.Filtro_RowDataBound += FiltroEstandarUC1_Filtro_RowDataBound;
            this.FiltroEstandarUC1.FiltroManual = "EMBARGOINFLTUC";
            this.FiltroEstandarUC1.FiltroVistaManual = "INCREMENTOAPLICAR_VUCL I";
        }
        #endregion

        /// <summary>
        /// Builds the filter command from the current field values through the embargo increment
        /// process and hands it to the standard filter. The process is disposed once the command
        /// has been passed on. Column visibility is then forced on the underlying GridView before
        /// DataBind, and binding raises FiltroEstandarUC1_Filtro_RowDataBound for every row.
        /// </summary>
        public void CargarDataGrid()
        {
            using (EmbargoIncrementoAplicarPrc prc = new EmbargoIncrementoAplicarPrc(Motor))
            {
                IDbCommand cmd = prc.CargarFiltro(ddlVinculacion.SelectedValue, string.Empty, txtFechaInicial.Text,
                     txtFechaFinal.Text, txtCodTerceroJuzgado.Text, txtCodTercero.Text, txtCodIncrementoTipo.Text);
                this.FiltroEstandarUC1.CargarDatosCommand(cmd);
            }
            System.Web.UI.WebControls.GridView gvEmbargos = (System.Web.UI.WebControls.GridView)this.FiltroEstandarUC1.FiltroRegilla;
            // Columns are addressed by fixed index, so the grid's column layout must keep these
            // slots.
            gvEmbargos.Columns[0].Visible = false;
            gvEmbargos.Columns[1].Visible = false;
            gvEmbargos.Columns[2].Visible = true;
            gvEmbargos.Columns[8].Visible = true;
            gvEmbargos.DataBind();
        }

        /// <summary>
        /// Sets a message only for a blank date; if both are blank, the final-date message replaces
        /// the initial-date one. btnBuscar loads the grid only while the label stays empty.
        /// </summary>
        public void ValidarCondicionFiltro()
        {
            if (string.IsNullOrWhiteSpace(txtFechaInicial.Text)) lblMensajes.Text = "Debe ingresar una Fecha Inicial válida";
            if (string.IsNullOrWhiteSpace(txtFechaFinal.Text)) lblMensajes.Text = "Debe ingresar una Fecha Final válida";
        }

        #region Eventos_Controles

        #region Botones
        /// <summary>
        /// Clears the message, then stops at the first failing check. The court and third-party
        /// codes may be blank but otherwise must be numeric, both dates must parse, and they must
        /// share year and month. For example, 1 March with 31 March passes, while 31 March with 1
        /// April is rejected. Only when all checks pass is the grid reloaded, and errors from
        /// loading become label text through EventoCatch.
        /// </summary>
        private void btnBuscar_Click(object sender, EventArgs e)
        {
            lblMensajes.Text = "";
            if (txtCodTerceroJuzgado.Text != "" && !Validar.EsNumero(txtCodTerceroJuzgado.Text))
                lblMensajes.Text = "El Juzgado no es válido";
            else if (txtCodTercero.Text != "" && !Validar.EsNumero(txtCodTercero.Text))
                lblMensajes.Text = "El Tercero no es válido";
            else if (!Validar.EsFecha(txtFechaInicial.Text))
                lblMensajes.Text = "La Fecha Inicial no es válida";
            else if (!Validar.EsFecha(txtFechaFinal.Text))
                lblMensajes.Text = "La Fecha Final no es válida";
            else if ((Fecha.ParseFecha(txtFechaInicial.Text).Year != Fecha.ParseFecha(txtFechaFinal.Text).Year) || (!(Fecha.ParseFecha(txtFechaInicial.Text).Month == Fecha.ParseFecha(txtFechaFinal.Text).Month)))
                lblMensajes.Text = "Las fechas Inicial y Final deben estar dentro del mismo año y mes";
            else
            {
                try
                {
                    using (EmbargoBD bd = new EmbargoBD(Motor))
                    {
                        ValidarCondicionFiltro();
                        if (lblMensajes.Text == "") CargarDataGrid();
                    }
                }
                catch (ApplicationException aex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, aex, "CL", "EmbargoFltUC");
                }
                catch (Exception ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "EmbargoFltUC");
                }
            }

        }

        /// <summary>
        /// Gathers every checked row whose increment type, embargo and vinculación cells all parse
        /// as decimals into one EMBARGOINCREMENTO table; rows failing any parse are skipped without
        /// a message. If nothing is collected it throws, so the user is told nothing was selected.
        /// The process receives the table and both dates, and its boolean result picks the success
        /// or warning message.
        /// </summary>
        private void btnAplicarIncremento_Click(object sender, EventArgs e)
        {
            int incrementosAAplicar = 0;
            IncrementoPrc prc = new IncrementoPrc(Motor);
            IncrementoTipoPrc prcIncrementoTipo = new IncrementoTipoPrc(Motor);
            IncrementoDs.EMBARGOINCREMENTO_TCLDataTable dt = new IncrementoDs.EMBARGOINCREMENTO_TCLDataTable();

            // Cell positions of the reserved fields are looked up by name from the standard filter
            // rather than by fixed index, so they follow its column layout.
            int codIndex = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODINCREMENTOTIPO");
            int codEmbargoIndex = FiltroEstandarUC1.ObtenerPosicionCamposReservados("NUMEMBARGO");
            int codVinculacion = FiltroEstandarUC1.ObtenerPosicionCamposReservados("NUMVINCULACION");

            try
            {
                //Si el registro esta seleccionado intenta convertir los valores
                foreach (GridViewRow grow in ((GridView)this.FiltroEstandarUC1.FiltroRegilla).Rows)
                {
                    CheckBox chk = (CheckBox)grow.FindControl(this.FiltroEstandarUC1.FiltroChk);
                    if (chk != null && chk.Checked)
                    {
                        decimal codigo, embargo, numVin;
                        if (Decimal.TryParse(grow.Cells[codIndex].Text, out codigo) && decimal.TryParse(grow.Cells[codEmbargoIndex].Text, out embargo) && decimal.TryParse(grow.Cells[codVinculacion].Text, out numVin))
                        {
                            IncrementoDs.INCREMENTOTIPO_TCLRow incTipoRow = prcIncrementoTipo.CrearModelo();
                            incTipoRow.CODINCREMENTOTIPO = codigo;
                            // Each new row links the embargo and vinculación to an increment type
                            // row that holds only the code; the remaining fields are passed as
                            // constants.
                            dt.AddEMBARGOINCREMENTO_TCLRow(numVin, embargo, incTipoRow, DateTime.MinValue, -1, DateTime.MinValue, DateTime.MinValue);
                            incrementosAAplicar += 1;
                        }

                    }
                }

                if (incrementosAAplicar > 0)
                {
                    using (EmbargoIncrementoPrc bd = new EmbargoIncrementoPrc(Motor))
                    {
                        // The dates are parsed here with DateTime.Parse in the current culture; an
                        // unparsable date throws and is reported by the catches below.
                        if (bd.AplicarIncrementos(dt, DateTime.Parse(txtFechaInicial.Text), DateTime.Parse(txtFechaFinal.Text)))
                            MostrarMensajes("Incrementos aplicados correctamente.", ExcepcionTipo.Correcto);
                        else MostrarMensajes("No se aplicó el incremento por favor verifique.", ExcepcionTipo.Advertencia);
                        CargarDataGrid();
                    }
                }
                else throw new ApplicationException("No hay incrementos seleccionados para aplicar");

            }
            catch (ApplicationException aex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, aex, "CL", "EmbargoFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "EmbargoFltUC");
            }
            // Reloads the grid after every attempt, including failed ones, so the grid shows
            // current data even after an error.
            CargarDataGrid();
        }
        #endregion

        #region TextChanged
        /// <summary>
        /// Creates the Motor from the certificate stored in session; the cast yields null if no
        /// certificate is stored.
        /// </summary>
        void EmbargoFltUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// Opens the embargo editor for the row whose edit link was clicked. The vinculación and
        /// embargo numbers are read from the reserved cells, the user's permission for that
        /// vinculación is checked, and the embargo is selected before redirecting.
        /// Session["Navegar"] records this filter as the return target. A non-numeric cell makes
        /// decimal.Parse throw, which the catches turn into message text.
        /// </summary>
        void Filtro_BtnConsultarPersonalizado_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            try
            {

                string numVinculacion;
                string numEmbargo;
                int codigoNumVinculacion = FiltroEstandarUC1.ObtenerPosicionCamposReservados("NUMVINCULACION");
                int codigoNumEmbargo = FiltroEstandarUC1.ObtenerPosicionCamposReservados("NUMEMBARGO");

                numVinculacion = gridViewRow.Cells[codigoNumVinculacion].Text;
                numEmbargo = gridViewRow.Cells[codigoNumEmbargo].Text;


                using (EmbargoBD bd = new EmbargoBD(Motor))
                {
                    Motor.Seguridad.PermisoEmpleado((decimal.Parse(numVinculacion)));
                    bd.Seleccionar(decimal.Parse(numVinculacion), decimal.Parse(numEmbargo));
                    Session["Navegar"] = new Navegar(enumModoNavegar.ActFiltro, "Default.aspx?IdMenu=CLNVEM&IdControl=CL/EmbargoFltUC");
                    Response.Redirect(String.Concat(@"Default.aspx?IdMenu=CLNVEM&IdControl=CL/EmbargoUC&Modo=U&NumVinculacion=", numVinculacion, "&NumEmbargo=", numEmbargo));
                }
            }
            catch (ApplicationException aex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, aex, "CL", "EmbargoFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "EmbargoFltUC");
            }
        }

        /// <summary>
        /// Looks up the court by code and fills in its name. A blank or non-numeric code is
        /// reported as invalid, and an empty name from ValidaTercero is reported as not existing.
        /// The label always ends with the resulting message, which is empty on success.
        /// </summary>
        private void txtCodTerceroJuzgado_TextChanged(object sender, EventArgs e)
        {
            string mensaje = "";
            string TerceroJuzgado = "";
            using (ClasesGeneralesBD bd = new ClasesGeneralesBD(Motor))
            {
                if (txtCodTerceroJuzgado.Text != "" && Validar.EsNumero(txtCodTerceroJuzgado.Text))
                {
                    TerceroJuzgado = bd.ValidaTercero(decimal.Parse(txtCodTerceroJuzgado.Text));
                    lblMensajes.Text = "";
                    txtTerceroJuzgado.Text = "";
                }
                else mensaje = "El Código del Tercero no es válido";
                if (mensaje == "" && txtCodTerceroJuzgado.Text != "")
                {
                    if (TerceroJuzgado == "")
                        mensaje = "El Tercero no existe";
                    else
                        txtTerceroJuzgado.Text = TerceroJuzgado;
                }
            }

            lblMensajes.Text = mensaje;

        }

        /// <summary>
        /// A numeric code is looked up through the increment type process. A null result is
        /// reported as not existing; otherwise the type's name is shown. A blank or non-numeric
        /// code gets the invalid message.
        /// </summary>
        private void txtCodIncremento_TextChanged(object sender, EventArgs e)
        {
            string mensaje = "";
            using (IncrementoTipoPrc prc = new IncrementoTipoPrc(Motor))
            {
                IncrementoDs.INCREMENTOTIPO_TCLRow incremento = prc.CrearModelo();

                if (txtCodIncrementoTipo.Text != "" && Validar.EsNumero(txtCodIncrementoTipo.Text))
                {
                    incremento.CODINCREMENTOTIPO = decimal.Parse(txtCodIncrementoTipo.Text);
                    incremento = prc.Seleccionar(incremento);

                    lblMensajes.Text = "";
                }
                else mensaje = "El Incremento no es válido";

                if (incremento == null)
                    mensaje = "El Incremento no existe";
                else
                    txtIncrementoTipo.Text = incremento.INCREMENTOTIPO;
            }
            lblMensajes.Text = mensaje;
        }

        /// <summary>
        /// Unlike the court lookup, a blank code is accepted: the name and message are cleared and
        /// no error is shown. A non-numeric code is invalid, and an empty result from ValidaTercero
        /// means the third party does not exist.
        /// </summary>
        private void txtCodTercero_TextChanged(object sender, EventArgs e)
        {
            string mensaje = "";
            string tercero = "";
            using (ClasesGeneralesBD bd = new ClasesGeneralesBD(Motor))
            {
                if (txtCodTercero.Text != "" && Validar.EsNumero(txtCodTercero.Text))
                    tercero = bd.ValidaTercero(decimal.Parse(txtCodTercero.Text));
            }

            lblMensajes.Text = "";
            txtTercero.Text = "";
            if (txtCodTercero.Text != "" && !Validar.EsNumero(txtCodTercero.Text))
                mensaje = "El Código del Tercero no es válido";

            if (mensaje == "" && txtCodTercero.Text != "")
            {
                if (tercero == "")
                    mensaje = "El Tercero no existe";
                else
                    txtTercero.Text = tercero;
            }

            lblMensajes.Text = mensaje;
        }

        /// <summary>
        /// A non-empty result from ValidaEmpleado is taken to mean the employee exists, and that
        /// employee's vinculaciones are loaded into ddlVinculacion; every other case empties the
        /// list. Only the error text in Empleado reaches the label, not the validation result
        /// itself. hdCodEmpleado is cleared here and not set again.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            String mensaje = "";
            lblMensajes.Text = "";
            hdCodEmpleado.Value = "";
            string Empleado = "";

            using (ClasesGeneralesBD bd = new ClasesGeneralesBD(Motor))
            {
                if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                {
                    mensaje = bd.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
                    if (mensaje != "")
                    {
                        //Cargr Listado de de vinculaciones.
                        VinculacionesLsSel2 ls = new VinculacionesLsSel2(Motor, false, long.Parse(txtCodEmpleado.Text));
                        ls.CargarDatos();
                        ddlVinculacion.DataSource = ls.DataSource;
                        ddlVinculacion.DataTextField = ls.DataTextField;
                        ddlVinculacion.DataValueField = ls.DataValueField;
                        ddlVinculacion.DataBind();
                    }
                    else
                    {
                        Empleado = "El Empleado no existe";
                        ddlVinculacion.Items.Clear();
                    }
                }
                else
                {
                    Empleado = "El Código del Empleado no es válido";
                    ddlVinculacion.Items.Clear();
                }

                lblMensajes.Text = Empleado;
            }
        }

        /// <summary>
        /// Keeps the header checkbox and every data row checkbox in step with the stored select-all
        /// value across rebinds. Each data row always shows its edit link as "Editar". A row's
        /// checkbox, together with the apply button, is enabled only when the row's increment type
        /// cell parses as a decimal; a row with an empty increment type cell is not enabled here.
        /// </summary>
        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.Header)
            {
                // The header checkbox is taken as the second control in the check column's cell,
                // so that template layout must be kept.
                System.Web.UI.WebControls.CheckBox chk = (System.Web.UI.WebControls.CheckBox)e.Row.Cells[this.FiltroEstandarUC1.FiltroChkIndex].Controls[1];
                chk.Checked = this.FiltroEstandarUC1.FiltroChkTodosValor;
            }

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                //Siempre mostrar link para Editar
                LinkButton linkeditar = (LinkButton)e.Row.FindControl(this.FiltroEstandarUC1.FiltroBotonConsultarPersonalizado);
                linkeditar.Enabled = true;
                linkeditar.Visible = true;
                linkeditar.Text = "Editar";

                CheckBox chk = (CheckBox)e.Row.FindControl(this.FiltroEstandarUC1.FiltroChk);
                int codIndex = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODINCREMENTOTIPO");
                decimal codigo;
                chk.Checked = this.FiltroEstandarUC1.FiltroChkTodosValor;
                if (Decimal.TryParse(e.Row.Cells[codIndex].Text, out codigo))
                {
                    chk.Enabled = true;
                    btnAplicarIncremento.Enabled = true;
                }
            }
        }

        /// <summary>
        /// The checkbox that raised the event sets the state of every enabled row checkbox, while
        /// disabled rows keep theirs. The value is also stored in FiltroChkTodosValor so the next
        /// bind repeats it.
        /// </summary>
        private void Filtro_Chk_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                System.Web.UI.WebControls.CheckBox chksel = (System.Web.UI.WebControls.CheckBox)sender;
                foreach (GridViewRow grow in ((GridView)FiltroEstandarUC1.FiltroRegilla).Rows)
                {
                    CheckBox chk = (CheckBox)grow.FindControl(this.FiltroEstandarUC1.FiltroChk);
                    if (chk.Enabled) chk.Checked = chksel.Checked;
                    FiltroEstandarUC1.FiltroChkTodosValor = chksel.Checked;
                }
            }
            catch (ApplicationException aex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, aex, "FD", "FirmaDigitalGestionarUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "FD", "FirmaDigitalGestionarUC");
            }
        }
        #endregion
        #endregion

        #region IUserControlFiltro Miembros

        /// <summary>
        /// Configures the host's buttons with these flags and declares that this screen has no
        /// record navigation.
        /// </summary>
        public override void Configuracion()
        {
            this.ConfigurarBotones(false, true, true);
            this.NoImplementaNavegacion();
        }

        /// <summary>
        /// Both Eliminar and Descargar are empty overrides, so these actions do nothing on this
        /// filter.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
        }

        /// <summary>
        /// Export is delegated to the standard filter, which holds the loaded grid data.
        /// </summary>
        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }

        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }
        #endregion
    }
}
