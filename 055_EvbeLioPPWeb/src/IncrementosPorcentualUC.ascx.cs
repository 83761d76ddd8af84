/*
 * Lets a user search positions by code, description, type and official position, gather them into
 * an assigned list, compute a percentage increment for each, review and edit the proposed values
 * in a grid, and then apply them in the background. Motor is built from the session certificate in
 * the Init handler before Page_Load fills the type drop-down. btnCalcular_Click fills dsProcesos
 * through IncrementosCargoPrc.CalcularIncremento, and CargaGrid shows its DatosGrid table.
 * btnAplicar_Click then reads the values back from the grid cells, not from the earlier dataset,
 * rebuilds dsProcesos, starts AplicarIncrementoPorcentual on a separate thread and redirects to
 * the process status page.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Threading;
using System.IO.Ports;

using HGCom = EVROLIN.HG.Comun;
using HGProc = EVROLIN.HG.Proceso.UtilHGPrc;
using System.Data.SqlClient;
using System.Collections.Generic;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;


namespace EvbeLio.PP.Web
{
    /// <summary>
    /// Uses the same list-moving pattern as the pensioner increment control, but keyed by position
    /// and with a calculate step before the apply step.
    /// </summary>
    public class IncrementosPorcentualUC : IUserControl
    {
        #region ATRIBUTOS
        protected Label lblMensajes;
        protected DropDownList ddlTipo;
        protected Button btnEliminar;
        protected Button btnAdicionar;
        protected TextBox txtCodigo;
        protected TextBox txtDescripcion;
        protected Button btnAdicionarTodo;
        protected Button btnEliminarTodo;
        protected DropDownList ddlMetodoRedondeo;
        protected TextBox txtPorcentaje;
        protected Button btnCalcular;
        protected DataGrid dgResultados;
        protected Button btnAplicar;
        protected TextBox txtFechaIncremento;
        protected Button btnBuscarCargos;
        protected ListBox lstCargos;
        protected ListBox lstCargosAsignados;
        protected TextBox txtCargoOficial;

        /// <summary>
        /// Built from the session certificate in IncrementosPorcentualUC_Init. Every permission
        /// check and database call below needs it.
        /// </summary>
        private Motor Motor;
        /// <summary>
        /// Filled by btnCalcular_Click for the grid, and filled again from the grid rows by
        /// btnAplicar_Click before the background apply.
        /// </summary>
        private ProcesosDs dsProcesos = new ProcesosDs();
        #endregion

        #region EVENTOS PAGINA

        #region EVENTO PAGE LOAD
        void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                // The message is set before rethrowing, but the rethrow ends this Load handler for
                // a rejected request.
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }


            // The type list is bound only on the first load. Postbacks keep its items and
            // selection through view state.
            if (!Page.IsPostBack)
            {
                CargoTipoLsSel oCargoTipoLsSel = new CargoTipoLsSel(Motor, true);
                oCargoTipoLsSel.CargarDatos();
                ddlTipo.DataSource = oCargoTipoLsSel.DataSource;
                ddlTipo.DataTextField = oCargoTipoLsSel.DataTextField;
                ddlTipo.DataValueField = oCargoTipoLsSel.DataValueField;
                ddlTipo.DataBind();
            }
            // Cleared on every load. Load runs before postback click handlers, so a message set by
            // a handler shows only in the response that handler produced.
            lblMensajes.Text = "";
        }
        #endregion

        #region CliP COde - IncrementosPorcentualUC - OnInit
        protected override void OnInit(EventArgs e)
        {
            // InitializeComponent must run before base.OnInit, because the Init handler that
            // creates Motor is subscribed there and base.OnInit raises Init.
            InitializeComponent();
            base.OnInit(e);
        }
        #endregion

        #region CliP COde - IncrementosPorcentualUC - InitializeComponent
        private void InitializeComponent()
        {
            this.btnBuscarCargos.Click += new System.EventHandler(this.btnBuscarCargos_Click);
            this.btnAdicionarTodo.Click += new System.EventHandler(this.btnAdicionarTodo_Click);
            this.btnAdicionar.Click += new System.EventHandler(this.btnAdicionar_Click);
            this.btnEliminar.Click += new System.EventHandler(this.btnEliminar_Click);
            this.btnEliminarTodo.Click += new System.EventHandler(this.btnEliminarTodo_Click);
            this.btnCalcular.Click += new System.EventHandler(this.btnCalcular_Click);
            this.btnAplicar.Click += new System.EventHandler(this.btnAplicar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.IncrementosPorcentualUC_Init);
        }
        #endregion

        #endregion

        #region METODOS
        #region METODO MOSTRAR_LIST VIEW
        /// <summary>
        /// The "Cargo" column becomes the visible text and "CodCargo" the value. btnCalcular_Click
        /// splits that value on commas, so it is expected to hold at least two comma-separated
        /// parts.
        /// </summary>
        public void Mostrar_ListView(DataSet Datos)
        {
            lstCargos.DataSource = Datos;
            lstCargos.DataTextField = "Cargo";
            lstCargos.DataValueField = "CodCargo";
            lstCargos.DataBind();
        }
        #endregion

        #region METODO CONSULTAR_LIST VIEW
        /// <summary>
        /// Returns true when an assigned position has the same Value. An empty assigned list gives
        /// false.
        /// </summary>
        public bool Consultar_ListView(ListItem item)
        {
            int iCntOld = lstCargosAsignados.Items.Count;
            for (int iCont = 0; iCont < iCntOld; iCont++)
            {
                if (item.Value == lstCargosAsignados.Items[iCont].Value)
                    return true;
            }
            return false;
        }
        #endregion
        #endregion

        #region CliP COde - IncrementosPorcentualUC - Events

        #region EVENTO - INIT
        void IncrementosPorcentualUC_Init(object sender, EventArgs e)
        {
            // The session certificate is cast and wrapped in the Motor shared by all handlers of
            // this request.
            Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
        }
        #endregion

        #region EVENTO - BUTTON CLICK - BUSCAR CARGOS
        /// <summary>
        /// Unlike the pensioner search, no rule requires a filter, so an all-blank search sends
        /// four DBNull values to LeerCargosLista.
        /// </summary>
        private void btnBuscarCargos_Click(object sender, EventArgs e)
        {
            object CodCargo = DBNull.Value;
            object Cargo = DBNull.Value;
            object TipoCargo = DBNull.Value;
            object CargoOficial = DBNull.Value;
            try
            {
                // Verifica Permiso Ejecutar
                Motor.Seguridad.Permiso("IncrementosSalariales", "E");

                using(ProcesosBD oProceso = new ProcesosBD(Motor))
                {
                    if (txtCodigo.Text != "") CodCargo = txtCodigo.Text;
                    if (txtDescripcion.Text != "") Cargo = txtDescripcion.Text;
                    // A type item with an empty value means no type filter.
                    if (ddlTipo.SelectedItem.Value != "") TipoCargo = ddlTipo.SelectedItem.Value;
                    if (txtCargoOficial.Text != "") CargoOficial = txtCargoOficial.Text;
                    oProceso.LeerCargosLista(CodCargo, Cargo, TipoCargo, CargoOficial);

                    Mostrar_ListView(oProceso.dsDatos);
                }
            }
            catch (System.ApplicationException error)
            {
                lblMensajes.Text = HGProc.EventoCatch(Motor, error, "PP", "IncrementosPorcentualUC");
            }
            catch (Exception error)
            {
                lblMensajes.Text = HGProc.EventoCatch(Motor, error, "PP", "IncrementosPorcentualUC");
            }
        }
        #endregion

        #region EVENTO - BUTTON CLICK - ADICIONAR CARGO
        private void btnAdicionar_Click(object sender, EventArgs e)
        {
            if (lstCargos.SelectedItem != null)
            {
                // A position already assigned stays in the search list, which keeps the assigned
                // list free of duplicates.
                if (!(Consultar_ListView(lstCargos.SelectedItem)))
                {
                    lstCargosAsignados.Items.Add(lstCargos.SelectedItem);
                    // Removed after the add, so the item moves instead of being copied.
                    lstCargos.Items.Remove(lstCargos.SelectedItem);
                }
            }
        }
        #endregion

        #region EVENTO - BUTTON CLICK - ADICIONAR TODOS LOS CARGOS
        private void btnAdicionarTodo_Click(object sender, EventArgs e)
        {
            if (lstCargos.Items.Count != 0)
            {
                foreach (ListItem item in lstCargos.Items)
                {
                    // Already-assigned positions are skipped but still disappear when the search
                    // list is cleared below, outside the foreach.
                    if (!(Consultar_ListView(item)))
                    {
                        lstCargosAsignados.Items.Add(item);
                    }
                }
                lstCargos.Items.Clear();
            }
        }
        #endregion

        #region EVENTO - BUTTON CLICK - ELIMINAR CARGO
        private void btnEliminar_Click(object sender, EventArgs e)
        {
            if (lstCargosAsignados.SelectedItem != null)
                lstCargosAsignados.Items.Remove(lstCargosAsignados.SelectedItem);
        }
        #endregion

        #region EVENTO - BUTTON CLICK - ELIMINAR TODOS LOS CARGOS
        private void btnEliminarTodo_Click(object sender, EventArgs e)
        {
            lstCargosAsignados.Items.Clear();
        }
        #endregion

        #region EVENTO - BUTTON CLICK - CALCULAR

        /// <summary>
        /// Validates the assigned list, date and percentage in that order, reports only the first
        /// failure, and otherwise computes every increment and shows the grid.
        /// </summary>
        private void btnCalcular_Click(object sender, EventArgs e)
        {
            try
            {
                // Verifica Permiso Ejecutar
                Motor.Seguridad.Permiso("IncrementosSalariales", "E");

                IncrementosCargoPrc oIncrementos = new IncrementosCargoPrc(Motor);
                string sMsj = "";
                if (lstCargosAsignados.Items.Count == 0)
                    sMsj = "No ha seleccionado ningun cargo";
                else if (txtFechaIncremento.Text == "" || !HGCom.Validar.EsFecha(txtFechaIncremento.Text))
                    sMsj = "La Fecha de Incremento no es válida";
                else if (txtPorcentaje.Text == "" || !HGCom.Validar.EsNumero(txtPorcentaje.Text))
                    sMsj = "El Porcentaje a aplicar no es válido";
                else if (decimal.Parse(txtPorcentaje.Text) < 0 || decimal.Parse(txtPorcentaje.Text) > 100)
                    sMsj = "El Porcentaje a aplicar no es válido";
                if (sMsj == "")
                {
                    // Called before the loop, so every CalcularIncremento call adds to an
                    // initialised dataset.
                    oIncrementos.InicializaIncrementos(dsProcesos);

                    string[] ssep = new string[1]; ssep[0] = ",";
                    string[] sValues;
                    foreach (ListItem Item in lstCargosAsignados.Items)
                    {
                        // For example, the value "A,B" splits into "A" and "B", which are passed
                        // as the first two arguments, followed by the item text. A value with no
                        // comma makes sValues[1] throw, and the catch below turns that into a
                        // message.
                        sValues = (Item.Value).Split(ssep, StringSplitOptions.None);
                        oIncrementos.CalcularIncremento(dsProcesos, sValues[0], sValues[1], Item.Text,
                            HGCom.Fecha.ParseFecha(txtFechaIncremento.Text), decimal.Parse(txtPorcentaje.Text), 
                            int.Parse(ddlMetodoRedondeo.SelectedItem.Value.ToString()));
                    }
                    // Reached only when every assigned position was calculated. An exception
                    // midway skips the grid.
                    CargaGrid();
                }
                else
                    lblMensajes.Text = sMsj;
            }
            catch (System.ApplicationException error)
            {
                lblMensajes.Text = HGProc.EventoCatch(Motor, error, "PP", "IncrementosPorcentualUC");
            }
            catch (Exception error)
            {
                lblMensajes.Text = HGProc.EventoCatch(Motor, error, "PP", "IncrementosPorcentualUC");
            }
        }
        #endregion

        #region METODO - CARGAR GRID
        /// <summary>
        /// Binds the DatosGrid table that CalcularIncremento filled, and only then makes btnAplicar
        /// visible.
        /// </summary>
        private void CargaGrid()
        {
            dgResultados.DataSource = dsProcesos.Tables["DatosGrid"];
            dgResultados.DataBind();
            btnAplicar.Visible = true;
        }
        #endregion

        #region EVENTO - ITEM DATA BOUND - DG RESULTADOS

        #region CliP COde - IncrementosPorcentualUC - Events - Item Data Bound - dgResultados
        /// <summary>
        /// Applies only to data rows; header and footer rows are skipped. The delete link gets a
        /// confirmation script and is disabled, and the new-value box starts with the text of cell
        /// 6.
        /// </summary>
        private void dgResultados_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item ||
                e.Item.ItemType == ListItemType.AlternatingItem)
            {
                LinkButton lnbEliminar = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminar");
                lnbEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
                lnbEliminar.Enabled = false;

                TextBox txtNuevo = ((TextBox)e.Item.Cells[7].FindControl("txtNuevoValor"));
                txtNuevo.Text = e.Item.Cells[6].Text;
            }
        }
        #endregion

        #endregion

        #region EVENTO - BUTTON CLICK - APLICAR
        /// <summary>
        /// Rebuilds the increments from what the grid shows, including the user's edits in the
        /// txtNuevoValor boxes, instead of reusing the earlier calculation.
        /// </summary>
        private void btnAplicar_Click(object sender, EventArgs e)
        {
            IncrementosCargoPrc oIncrementos = new IncrementosCargoPrc(Motor);

            // With an empty grid nothing happens: no dataset, no thread, no redirect.
            if (dgResultados.Items.Count > 0)
            {
                oIncrementos.InicializaIncrementos(dsProcesos);
                string sCodCentroCosto, sCodCargo;
                decimal nPorcentaje, nValorActual;
                decimal nValorNuevo;
                DateTime dFecha;
                TextBox txt;
                foreach (DataGridItem dgi in dgResultados.Items)
                {
                    sCodCentroCosto = dgi.Cells[2].Text;
                    sCodCargo = dgi.Cells[3].Text;
                    nValorActual = decimal.Parse(dgi.Cells[5].Text);
                    txt = (TextBox)dgi.Cells[6].FindControl("txtNuevoValor");
                    // An empty box counts as a new value of 0. Text that does not parse stops the
                    // whole apply before any process is started, even if earlier rows were already
                    // added to dsProcesos.
                    if (txt.Text == "") nValorNuevo = 0;
                    else if (!decimal.TryParse(txt.Text, out nValorNuevo))
                    {
                        lblMensajes.Text = "El nuevo valor no es válido";
                        return;
                    }
                    // DateTime.Parse uses the current culture, so the date text in the grid must
                    // be in a format that culture accepts.
                    dFecha = DateTime.Parse(dgi.Cells[8].Text);

                    // Adds one increment per grid row, using the cost centre and position codes
                    // from cells 2 and 3 and the current value from cell 5.
                    oIncrementos.AgregarIncrementoDs(dsProcesos, sCodCentroCosto, sCodCargo, dFecha, nValorActual, nValorNuevo);
                }

                // Inicia Datos
                long iProceso = oIncrementos.IniciarValoresIncrementoPorcentual(dsProcesos, HGCom.Fecha.ParseFecha(txtFechaIncremento.Text));

                // GUarda Incremento - Thread
                Thread tIncrementos = new Thread(oIncrementos.AplicarIncrementoPorcentual);
                // The process number is taken before the thread starts, so the redirect can point
                // the status page at it while AplicarIncrementoPorcentual runs.
                tIncrementos.Start();

                // Opens the process status control with the number returned by
                // IniciarValoresIncrementoPorcentual.
                this.RedireccionDesdeCRUD("Default.aspx?IdMenu=PR&IDMM=PR&IdControl=HG/ProcesoEstadoUC&CodProceso=" + iProceso.ToString(), null, "S", "E", null);
            }
        }
        #endregion

        #region EVENTO - DG RESULTADOS - SELECTED INDEX CHANGED
        private void dgResultados_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
        #endregion

        #endregion

        #region METODO CONFIGURACION
        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true, true);
            NoImplementaNavegacion();
        }
        #endregion
    }
}
