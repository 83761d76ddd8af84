/*
 * Search filter for requests. On the first load it fills the request-type list. On search it turns
 * the code box and the selected type into numbers and binds the matching rows to the grid. The
 * Motor built from the session certificate during Init is used both by the list load and by every
 * search, so it must exist before Load runs.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.Comun;
using EvbeLio.EL.BD;

namespace EvbeLio.EL
{
    /// <summary>
    ///		Summary description for SolicitudFltUC.
    /// </summary>
    public class SolicitudFltUC : UserControl
    {
        private EVROLIN.HG.BD.Motor Motor;

        protected System.Web.UI.WebControls.TextBox txtCodSolicitud;

        protected System.Web.UI.WebControls.DropDownList ddlSolicitudTipo;

        protected System.Web.UI.WebControls.Button btnBuscar;

        protected System.Web.UI.WebControls.Label lblMensaje;

        protected System.Web.UI.WebControls.DataGrid dtgSolicitudes;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // The type list is bound only on the first request; on postbacks view state keeps its
            // items and the user's selection.
            if (!Page.IsPostBack)
            {
                // Cargar los tipos de Solicitudes en el combo
                EVROLIN.HG.BD.LsSel solicitudTipoBD = new SolicitudTipoFltLsSel(Motor, true);
                solicitudTipoBD.CargarDatos();
                ddlSolicitudTipo.DataSource = solicitudTipoBD.DataSource;
                ddlSolicitudTipo.DataTextField = solicitudTipoBD.DataTextField;
                ddlSolicitudTipo.DataValueField = solicitudTipoBD.DataValueField;
                ddlSolicitudTipo.DataBind();
            }
        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: Llamada requerida por el Diseñador de Web Forms ASP.NET.
            //
            InitializeComponent();
            // InitializeComponent runs before base.OnInit because base.OnInit raises the Init
            // event. Subscribing first makes SolicitudFltUC_Init create Motor before Page_Load
            // needs it.
            base.OnInit(e);
        }

        private void SolicitudFltUC_Init(object sender, System.EventArgs e)
        {
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        ///		Método necesario para admitir el Diseñador. No se puede modificar
        ///		el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.SolicitudFltUC_Init);
        }

        protected void btnBuscar_Click(object sender, System.EventArgs e)
        {
            decimal CodSolicitud;
            // 0 stands for a blank field. Non-numeric text shows a message and stops the search.
            CodSolicitud = 0;
            decimal CodSolicitudTipo;
            CodSolicitudTipo = 0;
            // Clearing the message first keeps an earlier error from staying on screen after a
            // valid search.
            lblMensaje.Text = "";
            if (txtCodSolicitud.Text != "")
            {
                if (!decimal.TryParse(txtCodSolicitud.Text, out CodSolicitud))
                {
                    lblMensaje.Text = "El código de solicitud debe ser numérico.";
                    return;
                }
            }

            // An item with an empty value leaves the type at 0, the same as a blank code. Any
            // other value is taken as numeric and parsed without a check.
            if (ddlSolicitudTipo.SelectedItem.Value != "")
                CodSolicitudTipo = decimal.Parse(ddlSolicitudTipo.SelectedItem.Value);
            
            CargarDataGrid(CodSolicitud, CodSolicitudTipo);
        }

        private void CargarDataGrid(decimal CodSolicitud, decimal CodSolicitudTipo)
        {
            using (SolicitudBD solicitudbd = new SolicitudBD(Motor))
            {
                // The user argument needs Motor.Certificado.Usuario to be a numeric string, or
                // decimal.Parse throws here. Binding happens inside the using block so the data is
                // read before solicitudbd is disposed.
                solicitudbd.CargarDatos(CodSolicitud, CodSolicitudTipo, decimal.Parse(Motor.Certificado.Usuario));
                dtgSolicitudes.DataSource = solicitudbd.DataSourceGestionar.DefaultView;
                dtgSolicitudes.DataBind();
            }
        }
    }
}
