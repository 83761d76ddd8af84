/*
 * Filter screen that lists dotación records by employee code and dotación element in the shared
 * filter grid, and deletes single records. Init builds the Motor from the session certificate and
 * finds the embedded FiltroEstandarUC1, which CargarDataGrid, Eliminar and Exportar all use. Load
 * wires a client-side employee search that fills both employee text boxes, and on first load it
 * fills the element list with an all-items entry. btnBuscar_Click and txtCodEmpleado_TextChanged
 * check that the employee code is numeric, which must hold before the grid is loaded or the
 * employee name is shown.
 */
using System;

using EvbeLio.PP.BD;
using System.Web.UI.WebControls;

namespace EvbeLio.PP.Web
{
    public abstract class DotacionFltUC : EVROLIN.HG.Web.IUserControlFiltro
    {
        protected TextBox txtEmpleado;
        protected Button btnCodEmpleado;
        protected Label lblMensajes;
        protected TextBox txtCodEmpleado;
        protected Button btnBuscar;
        protected Label Label1;
        private string sModo;
        protected DropDownList ddlCodElemento;
        EVROLIN.HG.BD.Motor Motor;
        /// <summary>
        /// Set in Init by finding "FiltroEstandarUC1"; it stays null until then.
        /// </summary>
        private EVROLIN.HG.Web.FiltroEstandarUC _filtroEstandarUC;

        private void Page_Load(object sender, EventArgs e)
        {
            sModo = Modo;

            Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", EVROLIN.HG.Web.Scripts.ConfirmarEliminar());
            // The search button's client click opens the employee search, which writes into both
            // text boxes by their client IDs.
            btnCodEmpleado.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarJs.BuscarEmpleado01Il("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            if (!Page.IsPostBack)
            {
                ElementoDotacionLsSel ElementoDotacionLsSel = new ElementoDotacionLsSel(Motor, false);
                ElementoDotacionLsSel.AgregarItemTodo = true;
                ElementoDotacionLsSel.CargarDatos();
                ddlCodElemento.DataSource = ElementoDotacionLsSel.DataSource;
                ddlCodElemento.DataTextField = ElementoDotacionLsSel.DataTextField;
                ddlCodElemento.DataValueField = ElementoDotacionLsSel.DataValueField;
                ddlCodElemento.DataBind();
            
            }
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();

            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            txtCodEmpleado.TextChanged += new EventHandler(txtCodEmpleado_TextChanged);
            btnBuscar.Click += new EventHandler(btnBuscar_Click);
            Load += new EventHandler(Page_Load);
            Init += new EventHandler(DotacionFltUC_Init);
        }

        private void btnBuscar_Click(object sender, EventArgs e)
        {
            using (DotacionBD DotacionBD = new DotacionBD(Motor))
            {
                string sMensaje = "";
                // An empty code is accepted and clears the shown name; a non-numeric code stops
                // the search with a message.
                if (txtCodEmpleado.Text == "") txtEmpleado.Text = "";
                else
                    if (! EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text)) sMensaje = "Codigo del Empleado no Valido";
                lblMensajes.Text = sMensaje;
                if (sMensaje == "")
                {
                    try
                    {
                        // The "Dotacion" permission check sits inside the try with the grid load,
                        // so any exception from either ends in lblMensajes.
                        Motor.Seguridad.Permiso("Dotacion", "S");
                        CargarDataGrid();
                    }
                    catch (System.ApplicationException f)
                    {
                        lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, f, "PP", "DotacionFltUC");
                    }
                    catch (System.Exception f)
                    {
                        lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, f, "PP", "DotacionFltUC");
                    }
                }
            }
        }

        private void CargarDataGrid()
        {
            using (DotacionBD DotacionBD = new DotacionBD(Motor))
            {
                // The employee text is passed as typed, possibly empty, and an empty string stands
                // for all elements.
                System.Data.IDbCommand Command = DotacionBD.CargarFiltroII(txtCodEmpleado.Text, ddlCodElemento.SelectedItem.Value == "(todo)" ? "" : ddlCodElemento.SelectedItem.Value);
                _filtroEstandarUC.CargarDatosCommand(Command);
            }
        }

        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            string sEmpleado = "";
            using (ClasesGeneralesBD ClasesGeneralesBD = new ClasesGeneralesBD(Motor))
            {
                // The name lookup runs only for a non-empty numeric code, so decimal.Parse never
                // sees other text.
                if (txtCodEmpleado.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
                    sEmpleado = ClasesGeneralesBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
            }
            lblMensajes.Text = "";
            txtEmpleado.Text = "";
            string sMensaje = "";
            // An empty code gives no message and a blank name, a non-numeric code gives the
            // invalid-code message, and a numeric code with no name found gives "El Empleado no
            // existe".
            if (txtCodEmpleado.Text != "" && !EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text)) sMensaje = "El Código del Empleado no es válido";
            if (sMensaje == "" && txtCodEmpleado.Text != "")
            {
                if (sEmpleado == "") sMensaje = "El Empleado no existe";
                else txtEmpleado.Text = sEmpleado;
            }
            lblMensajes.Text = sMensaje;
        }
        private void DotacionFltUC_Init(object sender, EventArgs e)
        {
            Motor = new EVROLIN.HG.BD.Motor(((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]));
            _filtroEstandarUC = (EVROLIN.HG.Web.FiltroEstandarUC)FindControl("FiltroEstandarUC1");
        }
        public override void Configuracion()
        {
            base.ConfigurarBotones(false, true, true);
        }
        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            using (DotacionBD DotacionBD = new DotacionBD(Motor))
            {
                string CodEmpleado = ParametrosReservados["CODEMPLEADO"];
                string CodElemento = ParametrosReservados["CODELEMENTODOTACION"];
                // Deletes only when both reserved values are non-empty, parsing each as decimal;
                // the grid is reloaded either way so it shows the current data.
                if (CodEmpleado != "" && CodElemento != "") DotacionBD.Borrar(decimal.Parse(CodEmpleado), decimal.Parse(CodElemento));
                CargarDataGrid();
            }
        }
        public override void Exportar()
        {
            _filtroEstandarUC.Exportar();
        }
    }
}
