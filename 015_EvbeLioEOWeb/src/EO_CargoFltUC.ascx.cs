/*
 * Searches general positions and offers two actions on each result row. OnInit subscribes the
 * handlers, and the Init handler creates the Motor from the session certificate. Searching loads
 * FiltroEstandarUC1 from a command built from the code and description boxes. The two standard row
 * buttons are hidden and two custom ones are shown, which RowDataBound relabels "Atributos" and
 * "Cargo Empresa". "Atributos" redirects to attribute assignment with sEnvio=G. "Cargo Empresa"
 * fills dgCargoGeneral with that position's company positions, and editing one of them redirects
 * to the same page with sEnvio=P.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;

using EVROLIN.HG.BD;

using EVROLIN.HG.Proceso;

using EvbeLio.EO.Proceso;



namespace EvbeLio.EO.Web
{
    public class CargoFltUC : IUserControlFiltro
    {
        protected TextBox txtCodigo;
        protected TextBox txtDescripcion;
        protected Button btnBuscar;
        protected Label lblMensajes;
        protected DataGrid dgCargoGeneral;
        protected FiltroEstandarUC FiltroEstandarUC1;

        Motor Motor;

        private void Page_Load(object sender, EventArgs e)
        {

        }

        private void CargoFltUC_Init(object sender, EventArgs e)
        {
            this.Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
        }

        #region Construir

        protected override void OnInit(EventArgs e)
        {
            // InitializeComponent subscribes CargoFltUC_Init before base.OnInit raises Init, so
            // Motor is created on this same pass.
            this.InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            btnBuscar.Click += new System.EventHandler(btnBuscar_Click);
            dgCargoGeneral.EditCommand += new DataGridCommandEventHandler(dgCargoGeneral_EditCommand);

            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.CargoFltUC_Init);

            FiltroEstandarUC1.Filtro_BtnConsultarPersonalizado_Click += new Action<object, EventArgs, GridViewRow>(Filtro_BtnConsultarPersonalizado_Click);
            FiltroEstandarUC1.Filtro_BtnOpcional2_Click += new Action<object, EventArgs, GridViewRow>(Filtro_BtnOpcional2_Click);

            FiltroEstandarUC1.Filtro_RowDataBound += new Action<object, GridViewRowEventArgs>(FiltroEstandarUC1_Filtro_RowDataBound);
        }
        #endregion

        #region Eventos
        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The custom buttons are located by the IDs the filter control exposes; a row
                // without them would make the cast return null here.
                LinkButton btnConsultar = ((LinkButton)e.Row.FindControl(this.FiltroEstandarUC1.FiltroBotonConsultarPersonalizado));
                btnConsultar.Enabled = true;
                btnConsultar.Visible = true;
                btnConsultar.Text = "Atributos";

                LinkButton btnEliminar = ((LinkButton)e.Row.FindControl(this.FiltroEstandarUC1.FiltroBotonOpcional2ID));
                btnEliminar.Enabled = true;
                btnEliminar.Visible = true;
                btnEliminar.Text = "Cargo Empresa";
            }
        }

        protected void Filtro_BtnConsultarPersonalizado_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            // The column is found by the reserved field name CODCARGO rather than a fixed index,
            // so the column order of the filter grid does not matter.
            int i = this.FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODCARGO");
            string cod = gridViewRow.Cells[i].Text;
                
            // The current path and query are saved so the target page can navigate back to this
            // search.
            this.Session["Navegar"] = new Navegar(enumModoNavegar.Especifico, this.Request.Url.PathAndQuery);
            // The cell text is appended unchanged to the query string as CodCarga.
            this.Response.Redirect("Default.aspx?IdMenu=EOPCCA&IdControl=EO/AsignarAtributoUC&Modo=I&CodCarga=" + cod+"&sTipo=General&sEnvio=G");
        }

        protected void Filtro_BtnOpcional2_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            using (EOProceso.CargoPrc cargoPrc = new EOProceso.CargoPrc(this.Motor))
            {
                int i = this.FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODCARGO");
                string cod = gridViewRow.Cells[i].Text;
                // The grid is bound inside the using block, so the data is read before cargoPrc is
                // disposed.
                this.dgCargoGeneral.DataSource = cargoPrc.CargarCargoEmpresa(cod);
                this.dgCargoGeneral.DataBind();
                this.dgCargoGeneral.Visible = true;
            }
        }
        #endregion

        #region Funciones

        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            string msgValidacion = "";

            Validar objValidar = new Validar();

            lblMensajes.Text = msgValidacion;

            if (msgValidacion == "")
            {
                CargarFiltro();
            }
        }

        private void CargarFiltro()
        {
            try
            {
                using (EOProceso.CargoPrc objMotPrc = new EOProceso.CargoPrc(this.Motor))
                {
                    // Builds the command from the current box values and hands it to
                    // FiltroEstandarUC1 before its grid columns are adjusted.
                    IDbCommand cmdSelect = objMotPrc.CargarFiltro(txtCodigo.Text, this.txtDescripcion.Text);

                    this.FiltroEstandarUC1.CargarDatosCommand(cmdSelect);

                    GridView grvDatos = (GridView)this.FiltroEstandarUC1.FiltroRegilla;

                    // Hides the standard consult and delete columns and shows the two custom
                    // button columns labelled in RowDataBound.
                    grvDatos.Columns[FiltroEstandarUC1.FiltroBtnConsultarIndex].Visible = false;
                    grvDatos.Columns[FiltroEstandarUC1.FiltroBtnEliminarIndex].Visible = false;
                    grvDatos.Columns[FiltroEstandarUC1.FiltroBtnConsultarPersonalizadoIndex].Visible = true;
                    grvDatos.Columns[FiltroEstandarUC1.FiltroBtnOpcional2Index].Visible = true;
                }
            }
            catch (ApplicationException ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "EO", "CargoFltUC");
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "EO", "CargoFltUC");
            }
        }

        private void dgCargoGeneral_EditCommand(object source, DataGridCommandEventArgs e)
        {
            // Unlike the filter grid, the code here is read from the fixed second cell.
            string cod = e.Item.Cells[1].Text;

            this.Session["Navegar"] = new Navegar(enumModoNavegar.Especifico, this.Request.Url.PathAndQuery);
            // Same target as the "Atributos" action, differing only in sEnvio=P.
            this.Response.Redirect("Default.aspx?IdMenu=EOPCCA&IdControl=EO/AsignarAtributoUC&Modo=I&CodCarga=" + cod + "&sTipo=General&sEnvio=P");
        }

        #endregion

        #region Metodos CRUD

        public override void Configuracion()
        {
            base.ConfigurarBotones(false, true, false);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
        }

        public override void Exportar()
        {
            // Export is handled entirely by the embedded filter control.
            this.FiltroEstandarUC1.Exportar();
        }

        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }

        #endregion
    }
}
