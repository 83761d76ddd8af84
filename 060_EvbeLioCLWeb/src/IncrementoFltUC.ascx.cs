/*
 * Filters incremento records and shows them through the embedded FiltroEstandarUC. The Init
 * handler creates Motor and finds the FiltroEstandarUC before Page_Load, which fills the
 * incremento-type dropdown on the first request only. btnBuscar_Click checks the code and calls
 * CargarDataGrid. That method builds a filter row from the textbox and dropdowns and passes the
 * resulting command to the standard filter control. Typing a code looks up its description.
 * Eliminar deletes by CODINCREMENTO and reloads the grid. Exportar hands off to the same filter
 * control.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls.WebParts;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.CL.Proceso;
using EvbeLio.CL.BD;


namespace EvbeLio.CL.Web
{
    public class IncrementoFltUC : IUserControlFiltro
    {
        Motor Motor;
        private FiltroEstandarUC _filtroEstandarUC;
        /// <summary>
        /// Set in Page_Load from the "Modo" request parameter, defaulting to "I" when it is missing
        /// or blank.
        /// </summary>
        string sModo = string.Empty;

        protected System.Web.UI.WebControls.TextBox txtCodIncremento;
        protected System.Web.UI.WebControls.Button btnIncremento;
        protected System.Web.UI.WebControls.TextBox txtIncremento;
        protected System.Web.UI.WebControls.DropDownList ddlCodIncrementoTipo;
        protected System.Web.UI.WebControls.DropDownList ddlEstado;
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.UserControl FiltroEstandarUC1;

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: Esta llamada es requerida por el Diseñador de Web Forms ASP.NET.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.Params["Modo"] != null && !String.IsNullOrWhiteSpace(Request.Params["Modo"]))
                sModo = Request.Params["Modo"].ToString();
            else
                sModo = "I";

            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            // The button's client onclick runs the script from BuscarCLJs, which receives the
            // client ids of the code and description textboxes.
            btnIncremento.Attributes.Add("onclick", BuscarCLJs.BuscarIncrementoSinPostBackIl(string.Empty, txtCodIncremento.ClientID, txtIncremento.ClientID));

            if (!Page.IsPostBack)
            {
                using (IncrementoTipoPrc oDatos = new IncrementoTipoPrc(Motor))
                {
                    IncrementoDs.INCREMENTOTIPO_TCLRow oFiltro = oDatos.CrearModelo();
                    ddlCodIncrementoTipo.DataSource = oDatos.Filtrar(oFiltro);
                    ddlCodIncrementoTipo.DataBind();
                    // The placeholder at index 0 has the value "Seleccionar...", which fails
                    // decimal.TryParse in CargarDataGrid, so no type filter is applied.
                    ddlCodIncrementoTipo.Items.Insert(0, "Seleccionar...");
                }
            }
        }


        /// <summary>
        ///        Método necesario para admitir el Diseñador. No se puede modificar
        ///        el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodIncremento.TextChanged += new EventHandler(this.txtCodIncremento_TextChanged);
            this.btnBuscar.Click += new EventHandler(this.btnBuscar_Click);
            this.Init += new System.EventHandler(this.IncrementoFltUC_Init);
        }

        private void IncrementoFltUC_Init(object sender, System.EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            // Found by ID and cast to FiltroEstandarUC; CargarDataGrid and Exportar depend on this
            // reference.
            _filtroEstandarUC = (EVROLIN.HG.Web.FiltroEstandarUC)this.FindControl("FiltroEstandarUC1");
        }

        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            // A blank or numeric code runs the search, and any error from it is shown; any other
            // text gets "Código no valido".
            if (Validar.EsNumero(txtCodIncremento.Text) || String.IsNullOrWhiteSpace(txtCodIncremento.Text))
            {
                try
                {
                    CargarDataGrid();
                    lblMensajes.Text = " ";
                }
                catch (Exception ex)
                {
                    lblMensajes.Text = ex.Message;
                }
            }
            else if (!Validar.EsNumero(txtCodIncremento.Text))
                lblMensajes.Text = "Código no valido";


        }
        /// <summary>
        /// A field is set on the filter row only when its input parses or is non-blank. For
        /// example, code "12", the type placeholder and a blank state set only CODINCREMENTO = 12.
        /// </summary>
        public void CargarDataGrid()
        {
            using (IncrementoPrc oDatos = new IncrementoPrc(Motor))
            {
                decimal iNumero;
                iNumero = 0;

                IncrementoDs.INCREMENTO_TCLRow oFiltro = oDatos.CrearModelo();
                if (decimal.TryParse(txtCodIncremento.Text, out iNumero))
                    oFiltro.CODINCREMENTO = iNumero;

                if (!String.IsNullOrWhiteSpace(ddlCodIncrementoTipo.SelectedValue) && decimal.TryParse(ddlCodIncrementoTipo.SelectedValue, out iNumero))
                    oFiltro.CODINCREMENTOTIPO = iNumero;

                if (!String.IsNullOrWhiteSpace(ddlEstado.SelectedValue))
                    oFiltro.ESTADO = ddlEstado.SelectedValue;

                var command = oDatos.Filtrar(oFiltro);
                _filtroEstandarUC.CargarDatosCommand(command);
            }
        }

        private void txtCodIncremento_TextChanged(object sender, EventArgs e)
        {
            string mensaje = "";
            using (IncrementoPrc oDatos = new IncrementoPrc(Motor))
            {
                IncrementoDs.INCREMENTO_TCLRow oFiltro = oDatos.CrearModelo();

                if (txtCodIncremento.Text != "" && Validar.EsNumero(txtCodIncremento.Text))
                {
                    // Decimal.Parse runs only after the numeric check, and Seleccionar replaces
                    // the filter row with the stored record.
                    oFiltro.CODINCREMENTO = Decimal.Parse(txtCodIncremento.Text);
                    oFiltro = oDatos.Seleccionar(oFiltro);
                    lblMensajes.Text = "";
                }
                else
                    mensaje = "El Incremento no es válido";

                // A null from Seleccionar is reported as not existing, replacing any earlier
                // message.
                if (oFiltro == null)
                    mensaje = "El Incremento no existe";
                else
                {
                    txtIncremento.Text = oFiltro.INCREMENTO;
                }
            }

            // This last assignment overwrites lblMensajes, so a successful lookup leaves it empty.
            lblMensajes.Text = mensaje;
        }
        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            string sCodigo = string.Empty;

            // The dictionary must hold CODINCREMENTO with a numeric value; otherwise the indexer
            // or Decimal.Parse throws. The grid is reloaded only when Eliminar returns true.
            sCodigo = ParametrosReservados["CODINCREMENTO"];

            using (IncrementoPrc oDatos = new IncrementoPrc(Motor))
            {
                IncrementoDs.INCREMENTO_TCLRow fila = oDatos.CrearModelo();
                fila.CODINCREMENTO = Decimal.Parse(sCodigo);

                if (oDatos.Eliminar(fila))
                    CargarDataGrid();
            }
        }
        public override void Exportar()
        {
            _filtroEstandarUC.Exportar();
        }
        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }
    }
}
