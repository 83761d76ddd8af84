using System;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.TR.BD;
using EvbeLio.TR.Proceso;

namespace EvbeLio.EL
{
    /// <summary>
    /// Permite alimentar los campos del encabezado de un tramite
    /// </summary>
    public class TramiteUC : System.Web.UI.UserControl
    {
        Motor Motor;
        protected DropDownList ddlCodtramiteTipo;
        protected Panel pnlTramiteUserControl;

        #region Eventos
        protected override void OnInit(System.EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent has to run first. base.OnInit raises Init, so TramiteUC_Init
            // only runs if it is already attached, and Page_Load needs Motor to exist.
            base.OnInit(e);
        }
        private void InitializeComponent()
        {
            this.ddlCodtramiteTipo.SelectedIndexChanged += new System.EventHandler(this.ddlddlCodtramiteTipo_SelectedIndexChanged);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(TramiteUC_Init);
        }

        void TramiteUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }

        private void Page_Load(System.Object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                CargarTramites();
            }
            else if (ViewState["IDControl"] != null)
            {
                CargarUserControl((string)ViewState["IDControl"]);
            }
        }

        /// <summary>
        /// Carga del user control del encabezado cuando se seleccione un elemento del control ddlddlCodtramiteTipo
        /// </summary>
        /// <param name="IDControl">nombre del user control a cargar</param>
        public void CargarUserControl(string IDControl)
        {
            // The name is turned into a control file next to this one, so "SolicitudViaticoFltUC"
            // loads "SolicitudViaticoFltUC.ascx".
            System.Web.UI.Control control = LoadControl(IDControl + ".ascx");
            control.ID = IDControl;
            pnlTramiteUserControl.Controls.Add(control);
            ViewState["IDControl"] = IDControl;
        }

        /// <summary>
        /// Evento que se realiza cuando se cambia el elemento de la lista (DropDownList)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ddlddlCodtramiteTipo_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            string nombreIDControl = "";
            //Se carga el user control que quiere cargar
            pnlTramiteUserControl.Controls.Clear();
            ViewState.Remove("IDControl");
            // Value 1 loads SolicitudViaticoFltUC. Value 0 shows an alert and returns, which
            // leaves the panel empty after the Clear above.
            switch (Convert.ToInt32(ddlCodtramiteTipo.SelectedItem.Value))
            {
                case 1:
                    nombreIDControl = "SolicitudViaticoFltUC"; break;
                case 0:
                    //Si no muestra un msn
                    string csname = "Ventana";
                    string cstext = "<script> alert('Debe seleccionar una opcion de tramite.'); </Script>";
                    Page.RegisterStartupScript(csname, cstext);
                    return;
            }
            CargarUserControl(nombreIDControl);
        } 
        #endregion

        private void CargarTramites()
        {
            using (TramitePrc prc = new TramitePrc(Motor, true))
            {
                TramiteTipoLsSel lsTiposTramite = prc.TramiteTipo(Motor);
                lsTiposTramite.CargarDatos();
                this.ddlCodtramiteTipo.DataSource = lsTiposTramite.DataSource;
                this.ddlCodtramiteTipo.DataTextField = lsTiposTramite.DataTextField;
                this.ddlCodtramiteTipo.DataValueField = lsTiposTramite.DataValueField;
                this.ddlCodtramiteTipo.DataBind();
                // Setting SelectedValue to "0" after DataBind requires the loaded list to contain
                // an item with value "0"; otherwise the assignment throws.
                this.ddlCodtramiteTipo.SelectedValue = "0";
            }
        }
    }
}
