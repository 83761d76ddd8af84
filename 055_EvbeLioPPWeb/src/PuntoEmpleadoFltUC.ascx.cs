/*
 * A filter user control for point assignments per employee: the user enters an employee code,
 * category, subcategory and assignment date, the inputs are checked, and the matching rows are
 * loaded into FiltroEstandarUC1 through a command built by PuntoEmpleadoPrc. Init builds the
 * shared Motor from the session certificate, and every data access in the later handlers uses it.
 * The category list drives the contents of the subcategory list, both on the first load and on
 * each change. Eliminar deletes one assignment identified by the reserved parameters of the
 * selected row.
 */
using System;
using System.Data.OleDb;
using System.Data.SqlClient;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;

namespace EvbeLio.PP.Web
{
    public abstract class PuntoEmpleadoFltUC : IUserControlFiltro
    {
        private string sModo;
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected System.Web.UI.WebControls.Button btnCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        protected System.Web.UI.WebControls.DropDownList ddlCodCategoriaPunto;
        protected System.Web.UI.WebControls.DropDownList ddlCodSubCategoriaPunto;
        protected System.Web.UI.WebControls.TextBox txtFechaAsignacion;
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        /// <summary>
        /// Null until PuntoEmpleadoFltUC_Init runs, so no handler that reads data may run before
        /// Init.
        /// </summary>
        private Motor Motor;
        protected FiltroEstandarUC FiltroEstandarUC1;

        #region Eventos de la Pantalla

        /// <summary>
        /// Scripts and the search button are set up on every request, but the lists are bound only
        /// on the first request; after that their items come back from view state.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            sModo = Modo;

            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());

            // The employee search script receives the client IDs of the code and name boxes.
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleado01Il("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));

            if (!Page.IsPostBack)
            {
                CategoriaPuntoLsSel Ls = new CategoriaPuntoLsSel(Motor, true);
                Ls.CargarDatos();

                ddlCodCategoriaPunto.DataSource = Ls.DataSource;
                ddlCodCategoriaPunto.DataTextField = Ls.DataTextField;
                ddlCodCategoriaPunto.DataValueField = Ls.DataValueField;
                ddlCodCategoriaPunto.DataBind();

                // After binding, the first category item is selected. If its value is numeric,
                // only active subcategories of that category are listed; for value "3" the
                // condition becomes " Activo ='S' and CodCategoriaPunto=3". Otherwise every active
                // subcategory is listed.
                if (ddlCodCategoriaPunto.SelectedValue.ToString() != "" &&
                    Validar.EsNumero(ddlCodCategoriaPunto.SelectedValue))
                {
                    SubCategoriaPuntoLsSel Ls2 = new SubCategoriaPuntoLsSel(Motor, true);
                    Ls2.Condicion = " Activo ='S' and CodCategoriaPunto=" +
                                    ddlCodCategoriaPunto.SelectedItem.Value;
                    Ls2.CargarDatos();

                    ddlCodSubCategoriaPunto.DataSource = Ls2.DataSource;
                    ddlCodSubCategoriaPunto.DataTextField = Ls2.DataTextField;
                    ddlCodSubCategoriaPunto.DataValueField = Ls2.DataValueField;
                    ddlCodSubCategoriaPunto.DataBind();
                }
                else
                {
                    SubCategoriaPuntoLsSel Ls2 = new SubCategoriaPuntoLsSel(Motor, true);
                    Ls2.Condicion = " Activo ='S'";
                    Ls2.CargarDatos();

                    ddlCodSubCategoriaPunto.DataSource = Ls2.DataSource;
                    ddlCodSubCategoriaPunto.DataTextField = Ls2.DataTextField;
                    ddlCodSubCategoriaPunto.DataValueField = Ls2.DataValueField;
                    ddlCodSubCategoriaPunto.DataBind();
                }
            }
        }

        /// <summary>
        /// InitializeComponent must come before base.OnInit, because base.OnInit raises Init, and
        /// the handler that creates Motor has to be attached by then.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: Esta llamada es requerida por el Diseñador de Web Forms ASP.NET
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary> 
        /// Método necesario para admitir el Diseñador. No se puede modificar  
        /// el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            txtCodEmpleado.TextChanged += new System.EventHandler(txtCodEmpleado_TextChanged);
            ddlCodCategoriaPunto.SelectedIndexChanged +=
                new System.EventHandler(ddlCodCategoriaPunto_SelectedIndexChanged);
            btnBuscar.Click += new System.EventHandler(btnBuscar_Click);
            Load += new System.EventHandler(Page_Load);
            Init += new System.EventHandler(PuntoEmpleadoFltUC_Init);
        }

        /// <summary>
        /// The four current filter values become a command, and FiltroEstandarUC1 runs it and shows
        /// the result. If the subcategory list is empty, SelectedItem is null and the exception
        /// reaches the catch in btnBuscar_Click.
        /// </summary>
        private void CargarDataGrid()
        {
            using (PuntoEmpleadoPrc Prc = new PuntoEmpleadoPrc(Motor))
            {
                var dbCommand =
                    Prc.CargarFiltro(txtCodEmpleado.Text, ddlCodCategoriaPunto.SelectedValue,
                        ddlCodSubCategoriaPunto.SelectedItem.Value, txtFechaAsignacion.Text);
                FiltroEstandarUC1.CargarDatosCommand(dbCommand);
            }
        }

        #endregion

        private void PuntoEmpleadoFltUC_Init(object sender, System.EventArgs e)
        {
            Motor = new Motor((Certificado) Page.Session["Certificado"]);
        }

        /// <summary>
        /// The name is looked up only for non-empty numeric codes, and the messages are then
        /// rebuilt from scratch. An empty code clears the name and shows no error. "12a" gives "El
        /// Código del Empleado no es válido", and a numeric code with no match gives "El Empleado
        /// no existe".
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            var Empleado = "";

            // This local Motor hides the field, so the field is passed explicitly through
            // this.Motor.
            using (var Motor = new ClasesGeneralesBD(this.Motor))
                if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                    Empleado = Motor.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));

            lblMensajes.Text = "";
            txtEmpleado.Text = "";
            var Error = "";

            if (txtCodEmpleado.Text != "")
                if (!Validar.EsNumero(txtCodEmpleado.Text))
                    Error = "El Código del Empleado no es válido";

            if (Error == "")
                if (txtCodEmpleado.Text != "")
                {
                    if (Empleado == "")
                        Error = "El Empleado no existe";
                    else
                        txtEmpleado.Text = Empleado;
                }

            lblMensajes.Text = Error;
        }

        /// <summary>
        /// Uses the same filtering rule as the first load, so the subcategory list always follows
        /// the current category.
        /// </summary>
        private void ddlCodCategoriaPunto_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (ddlCodCategoriaPunto.SelectedValue.ToString() != "" &&
                Validar.EsNumero(ddlCodCategoriaPunto.SelectedValue))
            {
                SubCategoriaPuntoLsSel Ls2 = new SubCategoriaPuntoLsSel(Motor, true);
                Ls2.Condicion = " Activo ='S' and CodCategoriaPunto=" +
                                ddlCodCategoriaPunto.SelectedItem.Value;
                Ls2.CargarDatos();

                ddlCodSubCategoriaPunto.DataSource = Ls2.DataSource;
                ddlCodSubCategoriaPunto.DataTextField = Ls2.DataTextField;
                ddlCodSubCategoriaPunto.DataValueField = Ls2.DataValueField;
                ddlCodSubCategoriaPunto.DataBind();
            }
            else
            {
                SubCategoriaPuntoLsSel Ls2 = new SubCategoriaPuntoLsSel(Motor, true);
                Ls2.Condicion = " Activo ='S'";
                Ls2.CargarDatos();

                ddlCodSubCategoriaPunto.DataSource = Ls2.DataSource;
                ddlCodSubCategoriaPunto.DataTextField = Ls2.DataTextField;
                ddlCodSubCategoriaPunto.DataValueField = Ls2.DataValueField;
                ddlCodSubCategoriaPunto.DataBind();
            }
        }

        /// <summary>
        /// The checks run in order and only the first failure is reported. The existence lookup is
        /// reached only after the code has passed the numeric check, so decimal.Parse always gets
        /// numeric text. An empty code or date skips its check entirely.
        /// </summary>
        protected void btnBuscar_Click(object sender, System.EventArgs e)
        {
            var Error = "";

            using (var Motor = new ClasesGeneralesBD(this.Motor))
            {
                if (txtCodEmpleado.Text != "" && !Validar.EsNumero(txtCodEmpleado.Text))
                    Error = "El Código del Empleado no es válido";
                else if (txtFechaAsignacion.Text != "" && !Validar.EsFecha(txtFechaAsignacion.Text))
                    Error = "La Fecha de Asignacion no es válida";
                else if (txtCodEmpleado.Text != "" && Motor.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text)) == "")
                    Error = "El Empleado no existe";
            }

            // Any exception thrown while building or loading the result is shown in lblMensajes
            // instead of being raised.
            if (Error == "")
                try
                {
                    using (new PuntoEmpleadoBD(Motor))
                    {
                        CargarDataGrid();
                    }
                }
                catch (Exception Ex)
                {
                    lblMensajes.Text = Ex.Message;
                }
            else
                lblMensajes.Text = Error;
        }

        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);
        }

        /// <summary>
        /// The dictionary indexer throws if a key is missing, and this happens before the try, so
        /// that error is not caught here.
        /// </summary>
        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {

            var CodEmpleado           = ParametrosReservados["CODEMPLEADO"];
            var CodSubCategoriaPunto  = ParametrosReservados["CODSUBCATEGORIAPUNTO"];
            var FechaAsignacion       = ParametrosReservados["FECHAASIGNACION"];

            try
            {
                using (var Hab = new PuntoEmpleadoBD(Motor))
                {
                    // The delete runs only when all three values are non-empty. Only the first ten
                    // characters of the date are parsed, which is the date part when a time
                    // follows it. A shorter string makes Substring throw, and the catch below
                    // handles it.
                    if (CodEmpleado != "" && CodSubCategoriaPunto != "" && FechaAsignacion != "")
                        Hab.Borrar(decimal.Parse(CodEmpleado), decimal.Parse(CodSubCategoriaPunto), Fecha.ParseFecha(FechaAsignacion.Substring(0, 10)));
                }
            }
            catch (Exception Ex)
            {
                // The exception is passed to UtilHG.EventoCatch before its message is shown to the
                // user.
                UtilHG.EventoCatch(Ex);

                lblMensajes.Text = Ex.Message;
            }
        }

        public override void Exportar()
        {
            // Export is delegated to the grid control that holds the loaded result.
            FiltroEstandarUC1.Exportar();
        }
    }
}
