/*
 * Search filter for employee language records. On first load it fills the language and skill
 * dropdowns, and on every request it registers the search and delete-confirmation scripts and
 * wires the employee lookup button. Motor is built from the session certificate in the Init
 * handler, and every later database call uses it, so Init must run before Load and the click
 * handlers. A search validates the employee code and then hands the command from
 * IdiomaEmpleadoBD.CargarFiltro to FiltroEstandarUC1, which also exports the results.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;

namespace EvbeLio.PP.Web
{
    public abstract class IdiomaEmpleadoFltUC : IUserControlFiltro 
    {
        protected TextBox txtEmpleado;
        protected DropDownList ddlCodIdioma;
        protected DropDownList ddlCodIdiomaDestreza;
        protected Button btnBuscar;
        protected TextBox txtCodEmpleado;
        protected LinkButton lkbNuevo;
        protected Label lblMensajes;
        protected Button btnCodEmpleado;
        private String sModo;
        private Motor Motor;
        protected FiltroEstandarUC FiltroEstandarUC1;

        #region "Eventos"
        
        private void Page_Load(object sender, EventArgs e)
        {
            sModo = Modo;

            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());

            // The client-side employee search fills both the code box and the name box, which it
            // finds by their ClientID values.
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleado01Il("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));

            // Binding only on the first request keeps the user's dropdown choices across
            // postbacks, because click handlers run after Load and would otherwise read
            // SelectedValue from freshly rebound lists.
            if (!Page.IsPostBack)
            {
                IdiomaLsSel Idioma = new IdiomaLsSel(Motor, false);
                Idioma.AgregarItemTodo = true;
                Idioma.CargarDatos();
                ddlCodIdioma.DataSource = Idioma.DataSource;
                ddlCodIdioma.DataTextField = Idioma.DataTextField;
                ddlCodIdioma.DataValueField = Idioma.DataValueField;
                ddlCodIdioma.DataBind();

                IdiomaDestrezaLsSel IdiomaDestreza = new IdiomaDestrezaLsSel(Motor, false);
                IdiomaDestreza.AgregarItemTodo = true;
                IdiomaDestreza.CargarDatos();
                ddlCodIdiomaDestreza.DataSource = IdiomaDestreza.DataSource;
                ddlCodIdiomaDestreza.DataTextField = IdiomaDestreza.DataTextField;
                ddlCodIdiomaDestreza.DataValueField = IdiomaDestreza.DataValueField;
                ddlCodIdiomaDestreza.DataBind();
            }
        }
        
        #region "Web Form Designer generated code"
        /// <summary>
        /// InitializeComponent attaches the Init handler before base.OnInit raises Init, so
        /// IdiomaEmpleadoFltUC_Init runs and Motor exists before Page_Load.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }
        
        /// <summary>
        ///        Required method for Designer support - do not modify
        ///        the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnBuscar.Click += new EventHandler(this.btnBuscar_Click);
            this.Load += new EventHandler(this.Page_Load);
            this.Init += new EventHandler(this.IdiomaEmpleadoFltUC_Init);
        }

        #endregion
        #endregion
        #region "Eventos del Formulario"

        private void IdiomaEmpleadoFltUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }
        
        private void CargarDataGrid()
        {
            // The IdiomaEmpleadoBD is disposed as soon as CargarDatosCommand returns, so the
            // command is used only inside that call.
            using (IdiomaEmpleadoBD IdiomaEmpleado = new IdiomaEmpleadoBD(Motor))
            {
                IDbCommand DbCommand = IdiomaEmpleado.CargarFiltro
                    (txtCodEmpleado.Text, ddlCodIdioma.SelectedValue, ddlCodIdiomaDestreza.SelectedValue);
                FiltroEstandarUC1.CargarDatosCommand(DbCommand);
            }
        }

        #endregion

        /// <summary>
        /// Válida que el Código del Empleado Ingresado Exista 
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            // A lookup is made only for non-empty numeric text. Empty text clears the name and the
            // message and reports no error, while '12a' gives the invalid-code message. A numeric
            // code for which ValidaEmpleado returns an empty string gives 'El Empleado no existe',
            // and otherwise the returned name fills txtEmpleado.
            String vEmpleado = "";

            using (ClasesGeneralesBD ClasesGeneralesBD = new ClasesGeneralesBD(Motor))
            {
                if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                    vEmpleado = ClasesGeneralesBD.ValidaEmpleado(Decimal.Parse(txtCodEmpleado.Text));
            }
            lblMensajes.Text = "";
            txtEmpleado.Text = "";
            String vMsgError = "";
            if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text) == false)
                vMsgError = "El Código del Empleado no es válido";
            if (vMsgError == "" && txtCodEmpleado.Text != "")
            {
                if (vEmpleado == "")
                    vMsgError = "El Empleado no existe";
                else
                    txtEmpleado.Text = vEmpleado;
            }
            lblMensajes.Text = vMsgError;
        }

        #region "Controles"

        
        private void btnBuscar_Click(object sender, EventArgs e)
        {
            // The code must pass Validar.EsNumero, and a non-empty code must give a non-null
            // ValidarEmpleado result, before any search runs. Whether an empty code reaches the
            // search depends on how EsNumero treats empty text.
            String vMsgError = "";
            using (IdiomaEmpleadoBD id = new IdiomaEmpleadoBD(Motor))
            {
                if (Validar.EsNumero(txtCodEmpleado.Text) == false)
                    vMsgError = "El codigo empleado no es válido";
                else if (txtCodEmpleado.Text != "" && id.ValidarEmpleado(Decimal.Parse(txtCodEmpleado.Text)) == null)
                    vMsgError = "El Empleado no esta registado";

                // The label always takes the validation result, so a successful search clears an
                // earlier message.
                lblMensajes.Text = vMsgError;
                if (vMsgError == "")
                {
                    try
                    {
                        // Errors from building or loading the command are shown through
                        // UtilHGPrc.EventoCatch and do not propagate to the page.
                        CargarDataGrid();
                    }
                    catch (ApplicationException ex)
                    {
                        lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "IdiomaEmpleadoFltUC.");
                    }
                    catch (Exception ex)
                    {
                        lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "IdiomaEmpleadoFltUC.");
                    }
                }
            }
        }
        
        #endregion
        #region "Abstract"

        /// <summary>
        /// Configuración necesaria en el filtro.
        /// A esta hora solo se configura los botones Nuevo, Eliminar y Exportar
        /// </summary>
        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);
        }

        public override void Eliminar(Dictionary<String, String> ParametrosReservados)
        {
            // All three keys must be present, because the indexer throws KeyNotFoundException
            // here, before the try, and that error reaches the caller rather than lblMensajes.
            String sCodEmpleado = ParametrosReservados["CODEMPLEADO"];
            String sCodIdioma = ParametrosReservados["CODIDIOMA"];
            String sCodIdiomaDestreza = ParametrosReservados["CODIDIOMADESTREZA"];

            try
            {
                using (IdiomaEmpleadoBD id = new IdiomaEmpleadoBD(Motor))
                {
                    // If any key is empty, nothing is deleted and no message is shown. A
                    // non-numeric key makes Decimal.Parse throw, and the catches below report that
                    // in lblMensajes.
                    if (sCodEmpleado != "" && sCodIdioma != "" && sCodIdiomaDestreza != "") //verificación robustez en el envio de parámetros
                        id.Borrar(Decimal.Parse(sCodEmpleado), Decimal.Parse(sCodIdioma), Decimal.Parse(sCodIdiomaDestreza));
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "IdiomaEmpleadoFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "IdiomaEmpleadoFltUC");
            }
        }

        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }

        public override void Descargar(Dictionary<String, String> ParametrosReservados)
        {
        }
        #endregion
    }
}
