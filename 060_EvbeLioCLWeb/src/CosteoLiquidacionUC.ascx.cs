/*
 * Lets a user pick a costing process and, optionally, a set of cargo/grado codes, then start its
 * liquidation, list its messages or delete it. The Motor built from the session certificate during
 * Init is the database handle every handler shares. Codes typed into txtCodCargo are looked up and
 * added as checked items to chklstSeleccion. ListaSeleccion turns the checked items into a quoted,
 * comma-separated list that liquidation and the message grid pass on. Liquidation either starts on
 * a background thread or is stored as a serialized process-state record, depending on a
 * configuration value, and handler errors are routed through UtilHGPrc.EventoCatch into
 * lblMensajes.
 */
using System;
using System.Web;
using System.Web.Helpers;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;

namespace EvbeLio.CL.Web
{
    using HG = EVROLIN.HG; // HG.BD/HG.Web mean EVROLIN.HG: EvbeLio.HG (020, 045) would hide it here
    public class CosteoLiquidacionUC : IUserControl
    {
        /// <summary>
        /// Created in Init from the session certificate, before Load and any event handler run, so
        /// every handler can use it.
        /// </summary>
        HG.BD.Motor Motor;
        protected DropDownList ddlCodCosteoProceso;
        protected CheckBoxList chklstSeleccion;
        protected DropDownList ddlOpcion;
        protected Button btnCodCargo;
        protected TextBox txtCodCargo;
        protected GridView dgMensajes;
        protected Button btnMensajes;
        protected Button btnEliminar;
        protected Button btnLiquidar;
        protected TextBox txtDescripcion;
        protected DataGrid dtgMensajes;
        protected Label lblMensajes;

        private void Page_Load(object sender, EventArgs e)
        {

            try
            {
                // Only postbacks carry a form token to check; a failed check shows the message and
                // rethrows, so nothing else in Load runs for that request.
                if (IsPostBack)
                {
                    AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            // Startup scripts are registered on every request, postbacks included, because a
            // registration lasts only for the response being built.
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            // The client IDs let the lookup script write the chosen code and its description back
            // into these two text boxes.
            btnCodCargo.Attributes.Add("onclick", BuscarCLJs.BuscarCargoGradoIl("", txtCodCargo.ClientID, txtDescripcion.ClientID));
            btnEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());

            // Filled only on the first request; on postbacks the items come back from view state,
            // and rebinding here would reset the user's choice.
            if (!Page.IsPostBack)
            {
                CosteoProcesoLsSel LsSel = new CosteoProcesoLsSel(Motor, false);
                LsSel.CargarDatos();
                ddlCodCosteoProceso.DataSource = LsSel.DataSource;
                ddlCodCosteoProceso.DataTextField = LsSel.DataTextField;
                ddlCodCosteoProceso.DataValueField = LsSel.DataValueField;
                ddlCodCosteoProceso.DataBind();
                // With no costing process there is nothing to liquidate, list or delete, so all
                // four action controls are disabled.
                if(ddlCodCosteoProceso.Items.Count < 1)
                {
                    btnMensajes.Enabled = false;
                    btnEliminar.Enabled = false;
                    btnLiquidar.Enabled = false;
                    ddlOpcion.Enabled = false;
                }
            }
        }

        private void CosteoLiquidacionUC_Init(object sender, EventArgs e)
        {
            // The cast expects the session to hold a Certificado under "Certificado".
            Motor = new HG.BD.Motor((HG.BD.Certificado)Page.Session["Certificado"]);
        }

        protected override void OnInit(EventArgs e)
        {
            // Handlers are attached before base.OnInit raises Init, which is what lets
            // CosteoLiquidacionUC_Init run at all.
            InitializeComponent();
            base.OnInit(e);
        }
        private void InitializeComponent()
        {
            this.ddlOpcion.SelectedIndexChanged += new EventHandler(ddlOpcion_SelectedIndexChanged);
            this.txtCodCargo.TextChanged += new EventHandler(txtCodCargo_TextChanged);
            this.btnMensajes.Click += new EventHandler(btnMensajes_Click);
            this.btnEliminar.Click += new EventHandler(btnEliminar_Click);
            this.btnLiquidar.Click += new EventHandler(btnLiquidar_Click);
            this.Load += new EventHandler(Page_Load);
            this.Init += new EventHandler(CosteoLiquidacionUC_Init);
        }
        private void ddlOpcion_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(ddlOpcion.SelectedValue == "Cargo")
            {
                txtCodCargo.Enabled = true;
                btnCodCargo.Enabled = true;
            }
            else if(ddlOpcion.SelectedValue == "Todos")
            {
                txtCodCargo.Text = "";
                txtCodCargo.Enabled = false;
                btnCodCargo.Enabled = false;
                chklstSeleccion.Items.Clear();
            }
        }
        private void txtCodCargo_TextChanged(object sender, EventArgs e)
        {
            try
            {
                using (CosteoLiquidacionBD DAT = new CosteoLiquidacionBD(Motor))
                {

                    // A non-empty description means the code exists; an empty one is treated as
                    // not found.
                    txtDescripcion.Text = DAT.ValidaCargoGrado(txtCodCargo.Text);
                }
                if (txtDescripcion.Text != "")
                {
                    // Item text is code plus description and the value is the bare code, e.g. code
                    // 12 with description X gives text "12 X" and value "12"; nothing stops the
                    // same code being added twice.
                    ListItem li = new ListItem(txtCodCargo.Text + " " + txtDescripcion.Text, txtCodCargo.Text);
                    li.Selected = true;
                    chklstSeleccion.Items.Add(li);
                    // Only the code box is cleared, ready for the next code; the description stays
                    // shown.
                    txtCodCargo.Text = ""; ;
                }
                else { lblMensajes.Text = "El CargoGrado no existe"; }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CosteoLiquidacionUC"); ;
            }
            catch (Exception ex)
            {
                lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CosteoLiquidacionUC");
            }
        }
        /// <summary>
        /// Wraps each checked value in single quotes, doubling any quote inside it, and joins them
        /// with commas; values A and O'B give 'A','O''B'. The trailing comma is cut, and with
        /// nothing checked the result is "".
        /// </summary>
        private string ListaSeleccion()
        {
            string sLista = "";
            foreach (ListItem li in chklstSeleccion.Items)
                if (li.Selected)
                    sLista = sLista + "'" + li.Value.Replace("'", "''") + "',";
            if (sLista.Length > 0)
                sLista = sLista.Substring(0, sLista.Length - 1);
            return sLista;
        }
        public void Seleccionar(bool Valor)
        {
            foreach (ListItem li in chklstSeleccion.Items)
                li.Selected = Valor;
        }

        private void btnLiquidar_Click(object sender, EventArgs e)
        {
            bool bEsProduccion;
            string sDetalle ="";
            // The selection is read once and reused for both the description text and the process
            // call.
            sDetalle = ListaSeleccion();
            try
            {
                // An empty selected value means the process list was empty.
                if (ddlCodCosteoProceso.SelectedValue == "")
                {
                    throw new ApplicationException("No existe Costeo Proceso para Liquidacion");
                }

                // Permission is checked before any data is read or written.
                Motor.Seguridad.Permiso("CosteoLiquidacion", "E");

                string xEvento;
                string sDescripcion;
                long iEjecucion;

                using (CosteoLiquidacionBD DAT = new CosteoLiquidacionBD(Motor))
                {
                    // An empty code passes; a non-empty one must resolve to a description or
                    // liquidation stops.
                    txtDescripcion.Text = DAT.ValidaCargoGrado(txtCodCargo.Text);
                    if (txtCodCargo.Text != "" && DAT.ValidaCargoGrado(txtCodCargo.Text) == "")
                    {
                        throw new ApplicationException("El Cargo Grado no existe");
                    }
                }

                // Commas in the detail become spaces, so 'A','B' reads 'A' 'B'; this text is only
                // stored in the queued branch.
                sDescripcion = string.Format("Costeo Liquidacion={0} {1}={2}", ddlCodCosteoProceso.SelectedValue, ddlOpcion.SelectedValue, sDetalle.Replace(",", " "));
                // Any value other than "S" for setting 118 takes the thread branch.
                bEsProduccion = (Motor.LeerConfiguracion(118, "N") != "S");
                if (bEsProduccion)
                {
                    EvaluadorProPrc Proceso = new EvaluadorProPrc(Motor, null, null);
                    // IniciarCosteoProceso runs synchronously first; LiquidarCosteo then runs on a
                    // separate thread, so the request returns without waiting for it.
                    iEjecucion = Proceso.IniciarCosteoProceso(ddlCodCosteoProceso.SelectedValue, ddlOpcion.SelectedValue, sDetalle);
                    System.Threading.Thread Subproceso = new System.Threading.Thread(new System.Threading.ThreadStart(Proceso.LiquidarCosteo));
                    Subproceso.Start();
                }
                else
                {
                    ParamCosteoProceso Param = new ParamCosteoProceso(ddlCodCosteoProceso.SelectedValue, ddlOpcion.SelectedValue, sDetalle);
                    // The same three parameters are serialized to XML and saved with the
                    // description under module "CL" instead of being run here.
                    xEvento = HG.Comun.Xml.Serializar(Param);
                    using (var oDat = new HG.BD.ProcesoEstadoBD(Motor))
                    {
                        oDat.Insertar(sDescripcion, "CL", xEvento);
                    }
                }
                // Checks are cleared and the success message is kept in the session for the page
                // shown after the redirect.
                Seleccionar(false);
                Session["Mensaje"] = new Mensaje("CosteoLiquidacion", "E");
                RedireccionDesdeCRUD();
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CosteoLiquidacionUC"); ;
            }
            catch (Exception ex)
            {
                lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CosteoLiquidacionUC");
            }
        }
        private void btnMensajes_Click(object sender, EventArgs e)
        {

            try
            {
                Motor.Seguridad.Permiso("CosteoLiquidacion", "E");

                // Resetting to the first page keeps a new result from opening on a page index that
                // no longer exists.
                dgMensajes.PageIndex = 0;
                CargarDataGrid();
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CosteoLiquidacionUC"); ;
            }
            catch (Exception ex)
            {
                lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CosteoLiquidacionUC");
            }
        }
        public void CargarDataGrid()
        {
            string xLista = "";
            string xCodCosteoProceso = "";

            xCodCosteoProceso = ddlCodCosteoProceso.SelectedValue;
            xLista = ListaSeleccion();

            using (CosteoLiquidacionBD DAT = new CosteoLiquidacionBD(Motor))
            {
                DAT.CargarMensaje(ddlOpcion.SelectedValue, xLista);

                dgMensajes.DataSource = DAT.DataSourceCosteoMensajes.DefaultView;
                dgMensajes.DataBind();
            }
        }

        private void btnEliminar_Click(object sender, EventArgs e)
        {
            try
            {
                string xLista = "";
                xLista = ListaSeleccion();

                using (CosteoLiquidacionBD DAT = new CosteoLiquidacionBD(Motor))
                {
                    // The process is deleted first; if that throws, BorrarCosteoMensaje is not
                    // called and the list keeps its items.
                    DAT.Borrar(ddlCodCosteoProceso.SelectedValue);
                    DAT.BorrarCosteoMensaje();
                    chklstSeleccion.Items.Clear();
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CosteoLiquidacionUC"); ;
            }
            catch (Exception ex)
            {
                lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CosteoLiquidacionUC");
            }
        }
        public override void Configuracion()
        {
            NoImplementaNavegacion();
            ConfigurarNavegacion(true, false, null, true);
        }
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        { }
    }
}
