using System;
using System.Collections.Generic;
using EvbeLio.PP.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using System.Web.UI;

namespace EvbeLio.PP.Web
{

    ///<summary>
    ///Clase que representa un controlador de filtro sencillo
    ///</summary>
    public class FondoXEmpleadoFltUC : IUserControlFiltro
    {
        //Código del menú que esta llamando al filtro
        private string sIdMenu;
        private EVROLIN.HG.BD.Motor Motor;
        #region Declaración de Variables
        protected System.Web.UI.WebControls.Button btnCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        protected System.Web.UI.WebControls.DropDownList ddlCodFondoTipo;
        protected System.Web.UI.WebControls.TextBox txtCodFondo;
        protected System.Web.UI.WebControls.Button btnCodFondo;
        protected System.Web.UI.WebControls.TextBox txtFondo;
        protected System.Web.UI.WebControls.TextBox txtFechaAfiliacion;
        protected System.Web.UI.WebControls.DropDownList ddlNovedadTipo;
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        //Control sobre el que se hace la validación de existencia del tercero
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado; 
        protected FiltroEstandarUC FiltroEstandarUC1;
        #endregion
        #region Eventos
        /// <summary>
        /// Método llamado cuando la página es cargada
        /// </summary>
        private void Page_Load(System.Object sender, System.EventArgs e)
        {
            sIdMenu = Page.Request.Params["IdMenu"];
            // Registering by key means each script is emitted only once per page, even though this
            // runs on every load.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            //****Scripts para Botones Buscar
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleado01Il("", this.txtCodEmpleado.ClientID, this.txtEmpleado.ClientID));
            // The fund type list is bound only on the first request, and view state restores it on
            // postbacks. The lines below expect the list to hold at least one item, where an empty
            // value means no type is selected.
            if (!Page.IsPostBack)
            {
                FondoTipoLsSel oFondoTipo = new FondoTipoLsSel(Motor, true);
                oFondoTipo.CargarDatos();
                ddlCodFondoTipo.DataSource = oFondoTipo.DataSource;
                ddlCodFondoTipo.DataTextField = oFondoTipo.DataTextField;
                ddlCodFondoTipo.DataValueField = oFondoTipo.DataValueField;
                ddlCodFondoTipo.DataBind();
            }
            // This is rebuilt on every load, so the fund lookup filters by whatever type is
            // currently selected.
            if (ddlCodFondoTipo.SelectedItem.Value != "")
                btnCodFondo.Attributes.Add("onclick", BuscarJs.BuscarIl("PPFondoxEmpleado", "", "", "AND CodFondoTipo=" + ddlCodFondoTipo.SelectedItem.Value + ")", txtCodFondo.ClientID, txtFondo.ClientID));
            else
                btnCodFondo.Attributes.Add("onclick", BuscarJs.BuscarIl("PPFondoxEmpleado2", "", "", "", txtCodFondo.ClientID, txtFondo.ClientID));
            // Messages are cleared here because event handlers run after Load and set their own
            // text.
            lblMensajes.Text = "";
        }
        /// <summary>
        /// Método llamado cuando la página es inicializada
        /// </summary>
        private void FondoXEmpleadoFltUC_Init(object sender, System.EventArgs e)
        {
            // Motor is built once per request from the session certificate during Init. Page_Load,
            // the change handlers, the search, and Eliminar all use it, and all of them run after
            // Init.
            this.Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }
        #region Código generado por el Diseñador de Web Forms

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: esta llamada es requerida por el Diseñador de Web Forms ASP.NET.
            //
            InitializeComponent();
            // InitializeComponent runs before base.OnInit so that the Init handler is attached
            // before the Init event fires. Without it, Motor would never be created.
            base.OnInit(e);
        }

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.ddlCodFondoTipo.SelectedIndexChanged += new System.EventHandler(this.ddlCodFondoTipo_SelectedIndexChanged);
            this.txtCodFondo.TextChanged += new System.EventHandler(this.txtCodFondo_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.FondoXEmpleadoFltUC_Init);
        }
        #endregion
        /// <summary>
        /// Método que valida la información del tercero cuando se carga un nuevo valor
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            string sError = "";
            string sDatos = "";
            using (ClasesGeneralesBD Util = new ClasesGeneralesBD(Motor))
            {
                //Se busca que exista el tercero
                if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                    sDatos = Util.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
            }
            lblMensajes.Text = "";
            txtEmpleado.Text = "";
            // Se carga el nombre o se informa el error
            sError = "";
            // The format check comes first, so non-numeric text reports "not valid" rather than
            // "does not exist".
            if (txtCodEmpleado.Text != "" && !Validar.EsNumero(txtCodEmpleado.Text))
                sError = "El Código del Empleado no es válido";
            if (sError == "" && txtCodEmpleado.Text != "")
            {
                // An empty result from ValidaEmpleado means the employee was not found.
                if (sDatos == "")
                    sError = "El Empleado no existe";
                else
                    txtEmpleado.Text = sDatos;
            }
            lblMensajes.Text = sError;
        }
        /// <summary>
        /// Método que valida la información del fondo cuando se carga un nuevo valor
        /// </summary>
        private void txtCodFondo_TextChanged(object sender, System.EventArgs e)
        {
            string sDatos = "";
            lblMensajes.Text = "";
            
            using (ClasesGeneralesBD Util = new ClasesGeneralesBD(Motor))
            {
                //Se busca que exista el fondo
                if (txtCodFondo.Text != "" && Validar.EsNumero(txtCodFondo.Text))
                {
                    // When no fund type is selected, -1 is passed in place of a type.
                    if (ddlCodFondoTipo.SelectedItem.Value == "")
                        sDatos = Util.ValidaFondo(decimal.Parse(txtCodFondo.Text), -1);
                    else
                        sDatos = Util.ValidaFondo(decimal.Parse(txtCodFondo.Text), decimal.Parse(ddlCodFondoTipo.SelectedItem.Value));
                }
                    
            }
            
            lblMensajes.Text = "";
            txtFondo.Text = "";
            // Se carga el nombre o se informa el error
            string sError = "";
            if (txtCodFondo.Text != "" && !Validar.EsNumero(txtCodFondo.Text))
                sError = "El Código del Fondo no es válido";
            if (sError == "" && txtCodFondo.Text != "")
            {
                // An empty result from ValidaFondo means the fund was not found for the given
                // type.
                if (sDatos == "")
                    sError = "El Fondo no existe";
                else
                    txtFondo.Text = sDatos;
            }
            lblMensajes.Text = sError;
        }
        /// <summary>
        /// Método que realiza la búsqueda de los parámetros definidos por el usuario
        /// </summary>
        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            string sError = "";
            using (ClasesGeneralesBD Util = new ClasesGeneralesBD(Motor))
            {
                sError = "";
                // The first failing check wins. Format checks come before existence checks, so
                // decimal.Parse below is only reached for text that passed Validar.EsNumero.
                if (txtCodEmpleado.Text != "" && !Validar.EsNumero(txtCodEmpleado.Text))
                    sError = "El Código del Empleado no es válido";
                else if (txtCodFondo.Text != "" && !Validar.EsNumero(txtCodFondo.Text))
                    sError = "El Código del Fondo no es válido";
                else if (txtFechaAfiliacion.Text != "" && !Validar.EsFecha(txtFechaAfiliacion.Text))
                    sError = "La Fecha de Afiliación no es válida";
                else if (txtCodEmpleado.Text != "" && Util.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text)) == "")
                    sError = "El Empleado no existe";
                else if (txtCodFondo.Text != "" && (ddlCodFondoTipo.SelectedItem.Value == "") && (Util.ValidaFondo(decimal.Parse(txtCodFondo.Text), -1) == ""))
                    sError = "El Fondo no existe";
                else if (txtCodFondo.Text != "" && (ddlCodFondoTipo.SelectedItem.Value != "") && (Util.ValidaFondo(decimal.Parse(txtCodFondo.Text), decimal.Parse(ddlCodFondoTipo.SelectedItem.Value)) == ""))
                    sError = "El Fondo no existe";
            }
            if (sError == "")
            {
                try
                {                    
                    CargarDataGrid();
                }
                catch (ApplicationException Ex)
                {
                    lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, Ex, "PP", "FondoXEmpleadoFltUC");
                }
                catch (System.Exception Ex)
                {
                    lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, Ex, "PP", "FondoXEmpleadoFltUC");
                }
            }
            else
                lblMensajes.Text = sError;
        }
        /// <summary>
        /// Método que se encarga de cargar el control ExploradorUC de acuerdo con el
        /// filtro de la página.
        /// </summary>
        public void CargarDataGrid()
        {
            using (FondoXEmpleadoBD Datos = new FondoXEmpleadoBD(Motor))
            {
                // The command is handed to FiltroEstandarUC1 inside the using block, so it is
                // consumed before Datos is disposed.
                System.Data.IDbCommand DbCommand = Datos.CargarFiltro(txtCodEmpleado.Text, 
                                                ddlCodFondoTipo.SelectedItem.Value, txtCodFondo.Text,
                                                txtFechaAfiliacion.Text,
                                                ddlNovedadTipo.SelectedItem.Value);
                FiltroEstandarUC1.CargarDatosCommand(DbCommand);
            }
        }
        private void ddlCodFondoTipo_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The chosen fund may not belong to the new type, so both the code and the name are
            // cleared.
            this.txtCodFondo.Text = "";
            this.txtFondo.Text = "";
            // Change events fire after Page_Load, so this onclick replaces the one set in
            // Page_Load for this response. The lookup then reflects the newly selected fund type.
            if (ddlCodFondoTipo.SelectedItem.Value != "")
                this.btnCodFondo.Attributes.Add("onclick", BuscarPPJs.BuscarFondosTerceros_TClIl(" CodFondoTipo=" + ddlCodFondoTipo.SelectedItem.Value + " and Tipo='F'", this.txtCodFondo.ClientID, this.txtFondo.ClientID));
            else
                this.btnCodFondo.Attributes.Add("onclick", BuscarPPJs.BuscarFondosTerceros_TClIl(" Tipo='F'", this.txtCodFondo.ClientID, this.txtFondo.ClientID));
        }

        #endregion

        #region Implementacion de Miembros


        /// <summary>
        /// Método encargado de configurar el estado de los botones de la barra de navegación
        /// </summary>
        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);
        }
        /// <summary>
        /// Método para eliminar un registro especifico
        /// </summary>
        /// <param name="ParametrosReservados">Un diccionario que contiene los parámetros definidos en el Navegador y sus valores</param>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                //Se recuperan los datos
                string sCodEmpleado;
                string sCodFondoTipo;
                string sCodFondo;
                string sFechaAfiliacion;

                // A missing key throws KeyNotFoundException. It is reported through the generic
                // catch rather than escaping.
                sCodEmpleado = ParametrosReservados["CODEMPLEADO"];
                sCodFondoTipo = ParametrosReservados["CODFONDOTIPO"];
                sCodFondo= ParametrosReservados["CODFONDO"];
                sFechaAfiliacion = ParametrosReservados["FECHAAFILIACION"];

                //Se llama al proceso correspondiente.
                using (EvbeLio.PP.Proceso.FondoXEmpleadoPrc Proc = new EvbeLio.PP.Proceso.FondoXEmpleadoPrc(Motor))
                {
                    // The arguments go in the order employee, fund, fund type, date, which differs
                    // from the order the keys are read above.
                    Proc.Borrar(Decimal.Parse(sCodEmpleado),Decimal.Parse(sCodFondo),
                                Decimal.Parse(sCodFondoTipo), Fecha.ParseFecha(sFechaAfiliacion.Substring(0, 10)));
                }
            }
            catch (ApplicationException Ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, Ex, "PP", "FondoXEmpleadoFltUC"); ;
            }
            catch (System.Exception Ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, Ex, "PP", "FondoXEmpleadoFltUC"); ;
            }
        }

        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }

        #endregion

        /// <summary>
        /// Método no requerido para este control
        /// </summary>
        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }
    }
}
