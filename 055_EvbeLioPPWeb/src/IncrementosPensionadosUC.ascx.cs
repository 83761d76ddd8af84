/*
 * Lets a user look up pensioners by employee, cost centre, position, branch, scheme and increment
 * type as of an increment date, pick them into an assigned list, and queue a salary increment for
 * everyone assigned. The Init handler builds Motor from the session certificate before Page_Load
 * fills the scheme and branch drop-downs on the first load. The lookup text boxes check codes as
 * they change. BtnBuscarEmpleados_Click fills lstEmpleados through Mostrar_ListView, and the add
 * and remove buttons move items between the two list boxes, with Consultar_ListView blocking
 * duplicates. BtnAceptar_Click feeds each assigned code into IncrementosCargoPrc, starts
 * GuardarIncrementoPensionado on a separate thread and redirects to a process status page that
 * carries the process number.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Threading;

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
    /// State between postbacks lives in the controls themselves. Motor and dsProcesos belong to the
    /// control instance and are built again on every request.
    /// </summary>
    public class IncrementosPensionadosUC : IUserControl
    {
        #region ATRIBUTOS
        protected Label lblMensajes;
        protected Label lblTipoIncremento;
        protected DropDownList ddlMetodoRedondeo;
        protected TextBox txtFechaIncremento;
        protected Button btnEliminarTodo;
        protected Button btnEliminar;
        protected Button btnAdicionar;
        protected Button btnAdicionarTodo;
        protected Button btnCodEmpleado;
        protected TextBox txtCodCentroCosto;
        protected Button btnCodCentroCosto;
        protected TextBox txtCodEmpleado;
        protected TextBox txtEmpleado;
        protected TextBox txtCentroCosto;
        protected TextBox txtCodCargoEmpresa;
        protected Button btnCodCargoEmpresa;
        protected TextBox txtCargoEmpresa;
        protected DropDownList ddlCodSucursal;
        protected DropDownList ddlTipoIncremento;
        protected ListBox lstEmpleados;
        protected ListBox lstEmpleadosAsignados;
        protected DropDownList ddlCodEsquema;
        protected Button btnBuscarEmpleados;
        protected Button btnAceptar;
        protected TextBox txtObs;

        /// <summary>
        /// Data access and security context for this request, built from the session certificate in
        /// IncrementosEmpleadoUC_Init. Every database and permission call below needs it to be set
        /// first.
        /// </summary>
        private Motor Motor;
        /// <summary>
        /// Working dataset handed to IncrementosCargoPrc in BtnAceptar_Click. It is initialised,
        /// gets one entry per assigned pensioner, and is then used by the background save.
        /// </summary>
        private ProcesosDs dsProcesos = new ProcesosDs();
        #endregion

        #region EVENTOS PAGINA

        #region EVENTO PAGE LOAD
        void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Only postbacks carry a form token to check, so the first load has nothing to
                // validate.
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                // The message is set before rethrowing, but the rethrow ends this Load handler, so
                // none of the script or binding work below runs for a rejected request.
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            // The lookup script is registered on every request, not only the first, so the
            // client-side search buttons below keep working after postbacks.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            // Each lookup button receives the client ids of its own code box and name box, so the
            // search it opens is tied to that pair.
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl(string.Empty, txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            btnCodCargoEmpresa.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarPPJs.BuscarCargoEmpresaConPostBackIl("", txtCodCargoEmpresa.ClientID, txtCargoEmpresa.ClientID));
            btnCodCentroCosto.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarPPJs.BuscarCentroCosto_TPPIl("", this.txtCodCentroCosto.ClientID, this.txtCentroCosto.ClientID));

            // The drop-downs are bound only on the first load. On postbacks their items and the
            // user's selection come back from view state, and binding again here would reset the
            // selection.
            if (!Page.IsPostBack)
            {
                // The loader is created with Motor and true, as is the branch loader. An item
                // whose value is empty is later read by BtnBuscarEmpleados_Click as "no filter".
                EsquemaLsSel oEsquemaLsSel = new EsquemaLsSel(Motor, true);
                oEsquemaLsSel.CargarDatos();
                ddlCodEsquema.DataSource = oEsquemaLsSel.DataSource;
                ddlCodEsquema.DataTextField = oEsquemaLsSel.DataTextField;
                ddlCodEsquema.DataValueField = oEsquemaLsSel.DataValueField;
                ddlCodEsquema.DataBind();

                SucursalLsSel oSucursalLsSel = new SucursalLsSel(Motor, true);
                oSucursalLsSel.CargarDatos();
                ddlCodSucursal.DataSource = oSucursalLsSel.DataSource;
                ddlCodSucursal.DataTextField = oSucursalLsSel.DataTextField;
                ddlCodSucursal.DataValueField = oSucursalLsSel.DataValueField;
                ddlCodSucursal.DataBind();
            }
        }
        #endregion

        #region CliP COde - IncrementosEmpleadoUC - OnInit
        /// <summary>
        /// InitializeComponent must run before base.OnInit. base.OnInit raises Init, and the Init
        /// handler that creates Motor is only subscribed inside InitializeComponent.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }
        #endregion

        #region CliP COde - IncrementosEmpleadoUC - InitializeComponent
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.txtCodCentroCosto.TextChanged += new System.EventHandler(this.txtCodCentroCosto_TextChanged);
            this.txtCodCargoEmpresa.TextChanged += new System.EventHandler(this.txtCodCargo_TextChanged);
            this.btnBuscarEmpleados.Click += new System.EventHandler(this.BtnBuscarEmpleados_Click);
            this.btnAdicionarTodo.Click += new System.EventHandler(this.BtnAdicionarTodo_Click);
            this.btnAdicionar.Click += new System.EventHandler(this.BtnAdicionar_Click);
            this.btnEliminar.Click += new System.EventHandler(this.BtnEliminar_Click);
            this.btnEliminarTodo.Click += new System.EventHandler(this.BtnEliminarTodo_Click);
            this.btnAceptar.Click += new System.EventHandler(this.BtnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.IncrementosEmpleadoUC_Init);
        }
        #endregion

        #region EVENTO - INIT
        private void IncrementosEmpleadoUC_Init(object sender, EventArgs e)
        {
            // The session entry is cast to Certificado, and the resulting Motor is shared by every
            // handler in this request.
            Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
        }
        #endregion

        #region EVENTOS CONTROLES

        #region EVENTO TEXT CHANGED - CODIGO EMPLEADO
        /// <summary>
        /// Checks the typed employee code and shows the matching name. For example, "12a" is not
        /// numeric, so no lookup runs and the message is "El Código del Empleado no es válido".
        /// "15" with no match gives an empty name and "El Empleado no existe". An empty box just
        /// clears the name and the message.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            string sEmpleado = "";
            using (ClasesGeneralesBD CLaseDB = new ClasesGeneralesBD(Motor))
            {
                // The numeric check comes first so that decimal.Parse never sees text such as
                // "12a".
                if (txtCodEmpleado.Text != "" && HGCom.Validar.EsNumero(txtCodEmpleado.Text))
                    sEmpleado = CLaseDB.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
            }
            lblMensajes.Text = "";
            txtEmpleado.Text = "";
            string sMsj = "";
            if (txtCodEmpleado.Text != "" && !HGCom.Validar.EsNumero(txtCodEmpleado.Text))
                sMsj = "El Código del Empleado no es válido";
            if (sMsj == "" && txtCodEmpleado.Text != "")
            {
                if (sEmpleado == "")
                    sMsj = "El Empleado no existe";
                else
                    txtEmpleado.Text = sEmpleado;
            }
            lblMensajes.Text = sMsj;
        }
        #endregion

        #region EVENTO TEXT CHANGED - CODIGO CENTRO COSTO
        /// <summary>
        /// Same pattern for the cost centre, but the code is passed as text with no numeric check.
        /// An empty result from ValidaCentroCosto counts as "not found".
        /// </summary>
        private void txtCodCentroCosto_TextChanged(object sender, EventArgs e)
        {
            string sCentroCosto = "";
            using (ClasesGeneralesBD CLaseDB = new ClasesGeneralesBD(Motor))
            {
                if (txtCodCentroCosto.Text != "")
                    sCentroCosto = CLaseDB.ValidaCentroCosto(txtCodCentroCosto.Text);
            }
            lblMensajes.Text = "";
            txtCentroCosto.Text = "";
            string sMsj = "";
            if (txtCodCentroCosto.Text != "")
            {
                if (sCentroCosto == "")
                    sMsj = "El Centro de Costo no existe";
                else
                    txtCentroCosto.Text = sCentroCosto;
            }
            lblMensajes.Text = sMsj;
        }
        #endregion

        #region EVENTO TEXT CHANGED - CODIGO CARGO
        /// <summary>
        /// Same pattern for the position code, which ValidaCargoEmpresa receives together with a
        /// zero decimal. Unlike the two handlers above, an empty code box ends with the "no es
        /// válido" message instead of a blank one.
        /// </summary>
        private void txtCodCargo_TextChanged(object sender, EventArgs e)
        {
            string Cargo = "";
            using (ClasesGeneralesBD CLaseDB = new ClasesGeneralesBD(Motor))
            {
                if (txtCodCargoEmpresa.Text != "")
                    Cargo = CLaseDB.ValidaCargoEmpresa(txtCodCargoEmpresa.Text, (decimal)0);
            }
            lblMensajes.Text = "";
            txtCargoEmpresa.Text = "";
            string sMsj = "";
            if (txtCodCargoEmpresa.Text == "")
                sMsj = "El Código del Cargo no es válido";
            if (sMsj == "" && txtCodCargoEmpresa.Text != "")
            {
                if (Cargo == "")
                    sMsj = "El Cargo no existe";
                else
                    txtCargoEmpresa.Text = Cargo;
            }
            lblMensajes.Text = sMsj;
        }

        #endregion

        #endregion

        #region CliP COde - IncrementosEmpleadoUC - Events

        #region EVENTO - BUTTON CLICK - BUSCAR EMPLEADOS
        /// <summary>
        /// Builds the search filters and fills the result list. Each blank filter is sent as
        /// DBNull.Value, and each filled one as its raw text or selected value.
        /// </summary>
        private void BtnBuscarEmpleados_Click(object sender, EventArgs e)
        {
            object CodEmpleado      = DBNull.Value;
            object CodCentroCosto   = DBNull.Value;
            object CodCargo         = DBNull.Value;
            object CodSucursal      = DBNull.Value;
            object CodEsquema       = DBNull.Value;
            object TipoIncremento   = DBNull.Value;

            // A search with every filter blank is refused. The date does not count as a criterion.
            if (txtCodEmpleado.Text == "" && txtCodCentroCosto.Text=="" && txtCodCargoEmpresa.Text=="" && ddlCodSucursal.SelectedItem.Value=="" && ddlCodEsquema.SelectedItem.Value =="" && ddlTipoIncremento.SelectedItem.Value.Equals(""))
            {
                lblMensajes.Text = "Debe especificar un criterio para optimizar la busqueda."; 
                return; 
            }

            // The date is checked after the criteria test, so a user with no criteria sees the
            // criteria message first.
            if (txtFechaIncremento.Text == "" || !HGCom.Validar.EsFecha(txtFechaIncremento.Text))
            {
                lblMensajes.Text = "La Fecha de Incremento no es válida";
                return;
            }
            // From here on, any exception, including one from the permission check or from the
            // query, becomes the message returned by HGProc.EventoCatch.
            try
            {
                DateTime FechaIncremento;
                using(ProcesosBD oProceso = new ProcesosBD(this.Motor))
                {
                    // Verifica Permiso Ejecutar
                    Motor.Seguridad.Permiso("IncrementosSalariales", "E");
                    if (txtCodEmpleado.Text != "")      CodEmpleado         = txtCodEmpleado.Text;
                    if (txtCodCentroCosto.Text != "")   CodCentroCosto      = txtCodCentroCosto.Text;
                    if (txtCodCargoEmpresa.Text != "")  CodCargo            = txtCodCargoEmpresa.Text;
                    if (ddlCodSucursal.SelectedItem.Value != "") CodSucursal= ddlCodSucursal.SelectedItem.Value;
                    if (ddlCodEsquema.SelectedItem.Value!="")    CodEsquema = ddlCodEsquema.SelectedItem.Value;
                    if (ddlTipoIncremento.SelectedItem.Value!="" )TipoIncremento = ddlTipoIncremento.SelectedItem.Value;
                    // Parsed only after EsFecha accepted the same text above.
                    FechaIncremento = HGCom.Fecha.ParseFecha(txtFechaIncremento.Text);
                    oProceso.LeerPensionadosLista(CodEmpleado, CodCentroCosto, CodCargo, CodSucursal, CodEsquema, FechaIncremento, TipoIncremento);
                    // Replaces the contents of the result list with the rows of oProceso.dsDatos.
                    // The assigned list is left as it is.
                    Mostrar_ListView(oProceso.dsDatos); 
                }
            }
            catch (System.ApplicationException error)
            {
                lblMensajes.Text = HGProc.EventoCatch(Motor, error, "PP", "IncrementosEmpleadoUC");
            }
            catch (Exception error)
            {
                lblMensajes.Text = HGProc.EventoCatch(Motor, error, "PP", "IncrementosEmpleadoUC");
            }
        }
        #endregion

        #region EVENTO - BUTTON CLICK - ADICIONAR EMPLEADO
        private void BtnAdicionar_Click(object sender, EventArgs e)
        {
            // With nothing selected, the click does nothing.
            if (lstEmpleados.SelectedItem != null)
            {
                // A pensioner who is already assigned stays in the result list untouched, so each
                // code appears at most once on the assigned side.
                if (!(Consultar_ListView(lstEmpleados.SelectedItem)))
                {
                    lstEmpleadosAsignados.Items.Add(lstEmpleados.SelectedItem);
                    // Removed after the add, so the item moves instead of being copied.
                    lstEmpleados.Items.Remove(lstEmpleados.SelectedItem);
                }
            }
        }
        #endregion

        #region EVENTO - BUTTON CLICK - ADICIONAR TODOS LOS EMPLEADOS
        private void BtnAdicionarTodo_Click(object sender, EventArgs e)
        {
            if (lstEmpleados.Items.Count != 0)
            {
                foreach (ListItem item in lstEmpleados.Items)
                {
                    // Items already assigned are skipped. They still disappear from the result
                    // list when it is cleared below, so nothing is duplicated.
                    if (!(Consultar_ListView(item)))
                    {
                        lstEmpleadosAsignados.Items.Add(item);
                    }
                }
                // Clearing after the loop, not inside it, keeps lstEmpleados unchanged while the
                // foreach enumerates it.
                lstEmpleados.Items.Clear();
            }
        }
        #endregion

        #region EVENTO - BUTTON CLICK - ELIMINAR EMPLEADO
        /// <summary>
        /// A removed pensioner is not put back into the result list. A new search brings them back.
        /// </summary>
        private void BtnEliminar_Click(object sender, EventArgs e)
        {
            if (lstEmpleadosAsignados.SelectedItem != null)
                lstEmpleadosAsignados.Items.Remove(lstEmpleadosAsignados.SelectedItem);
        }
        #endregion

        #region EVENTO - BUTTON CLICK - ELIMINAR TODOS LOS EMPLEADOS
        private void BtnEliminarTodo_Click(object sender, EventArgs e)
        {
            lstEmpleadosAsignados.Items.Clear();
        }
        #endregion

        #region EVENTO - BUTTON CLICK - ACEPTAR
        /// <summary>
        /// Checks permission and input, adds one increment per assigned pensioner to dsProcesos,
        /// and hands the save to a background thread.
        /// </summary>
        private void BtnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                Motor.Seguridad.Permiso("IncrementosSalariales", "E");

                IncrementosCargoPrc oIncrementos = new IncrementosCargoPrc(Motor);
                string sMsj = "";
                // The assigned list is checked before the date, so only the first rule that fails
                // is reported.
                if (lstEmpleadosAsignados.Items.Count == 0)
                    sMsj = "No ha seleccionado ningun Empleado";
                else if (txtFechaIncremento.Text == "" || !HGCom.Validar.EsFecha(txtFechaIncremento.Text))
                    sMsj = "La Fecha de Incremento no es válida";
                if (sMsj == "")
                {
                    // The dataset is initialised before any pensioner is added to it.
                    oIncrementos.InicializaIncrementosPensionados(dsProcesos);

                    foreach (ListItem Item in lstEmpleadosAsignados.Items)
                    {
                        // Item.Value is the CodEmpleado bound in Mostrar_ListView, so it must
                        // parse as a decimal. The date, rounding method, increment type and
                        // observation are the same for every pensioner.
                        oIncrementos.IncrementoPensionado(dsProcesos, decimal.Parse(Item.Value), 0,
                            HGCom.Fecha.ParseFecha(txtFechaIncremento.Text), int.Parse(ddlMetodoRedondeo.SelectedItem.Value.ToString()), 
                            ddlTipoIncremento.SelectedItem.Value.ToString(),
                            txtObs.Text);
                    }

                    // Inicia Datos
                    long iProceso = oIncrementos.IniciarValoresEmpleado(dsProcesos, HGCom.Fecha.ParseFecha(txtFechaIncremento.Text));

                    // GUarda Incremento - Thread
                    Thread tIncrementos = new Thread(oIncrementos.GuardarIncrementoPensionado);
                    // The process number is taken before the thread starts, so the redirect can
                    // point at that process while GuardarIncrementoPensionado may still be running
                    // on oIncrementos and dsProcesos.
                    tIncrementos.Start();

                    // Opens the process status control with the number returned by
                    // IniciarValoresEmpleado.
                    this.RedireccionDesdeCRUD("Default.aspx?IdMenu=PR&IDMM=PR&IdControl=HG/ProcesoEstadoUC&CodProceso=" + iProceso.ToString(), null, "S", "E", null);
                }
                else
                    lblMensajes.Text = sMsj;
            }
            catch (System.ApplicationException error)
            {
                lblMensajes.Text = HGProc.EventoCatch(Motor, error, "PP", "IncrementosEmpleadoUC");
            }
            catch (Exception error)
            {
                lblMensajes.Text = HGProc.EventoCatch(Motor, error, "PP", "IncrementosEmpleadoUC");
            }
        }
        #endregion

        #endregion CliP COde - IncrementosEmpleadoUC - Events

        #endregion

        #region METODOS
        #region METODO CONFIGURACION
        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true, true);
            NoImplementaNavegacion();
        }
        #endregion

        #region METODO MOSTRAR_LIST VIEW
        /// <summary>
        /// Binds the search result. The "Empleado" column becomes the visible text, and
        /// "CodEmpleado" becomes the value used for duplicate checks and for the increment.
        /// </summary>
        public void Mostrar_ListView(DataSet Datos)
        {
            lstEmpleados.DataSource = Datos;
            lstEmpleados.DataTextField = "Empleado";
            lstEmpleados.DataValueField = "CodEmpleado";
            lstEmpleados.DataBind();
        }
        #endregion

        #region METODO CONSULTAR_LIST VIEW
        /// <summary>
        /// Returns true when an assigned item has the same Value; the text is ignored. With an
        /// empty assigned list the loop never runs and the result is false.
        /// </summary>
        public bool Consultar_ListView(ListItem item)
        {
            int iCntOld = lstEmpleadosAsignados.Items.Count;
            for (int iCont = 0; iCont < iCntOld; iCont++)
            {
                if (item.Value == lstEmpleadosAsignados.Items[iCont].Value)
                    return true;
            }
            return false;
        }
        #endregion
        #endregion METODOS

    }
}
