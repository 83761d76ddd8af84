/*
 * Filters concept-to-account links and lets the user delete them from the shared standard filter
 * grid. The search button builds a command from the typed concept code and hands it to
 * FiltroEstandarUC1 for display. Each data row's custom button is relabelled "Eliminar". Its click
 * finds the row's key cells by reserved-field name, deletes that link and reloads the grid. Motor
 * is created in OnInit from the session certificate and backs every database call, so it exists
 * before Load and any click handler. Eliminar offers the same delete to callers that already hold
 * the key values by name.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.BD;
using EvbeLio.CL.BD;
using EVROLIN.HG.Web;
using EVROLIN.HG.Comun;

namespace EvbeLio.CL.Web
{
    using HG = EVROLIN.HG; // HG.BD/HG.Web mean EVROLIN.HG: EvbeLio.HG (020, 045) would hide it here
    public partial class CuentaConceptoFltUC : EVROLIN.HG.Web.IUserControlFiltro
    {

        /// <summary>
        /// Database engine built from the session's "Certificado"; each CuentasBD below is opened
        /// over it for one operation and disposed right after.
        /// </summary>
        private Motor Motor;
        protected HG.Web.FiltroEstandarUC FiltroEstandarUC1;
        protected System.Web.UI.WebControls.TextBox txtCodConcepto;
        protected System.Web.UI.WebControls.Button btnCodConcepto;
        protected System.Web.UI.WebControls.TextBox txtConcepto;
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.Label lblMensajes;


        protected void Page_Load(object sender, EventArgs e)
        {
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // ClientID is only known at runtime, so the search script is built here. It opens a
            // lookup over CONCEPTO_TCL and writes the chosen code and name back into the two text
            // boxes.
            btnCodConcepto.Attributes.Add("onclick", BuscarJs.BuscarConPostBackIl("CONCEPTO_TCL", "CODCONCEPTO", "CONCEPTO", "", txtCodConcepto.ClientID, txtConcepto.ClientID));

            if (!Page.IsPostBack)
            {
            }
        }

        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
            // Created during OnInit so that the Load handler and the click handlers wired in
            // InitializeComponent can use it later in the request.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            // Re-resolves the embedded standard filter by its id and stores the found instance in
            // the designer field.
            FiltroEstandarUC1 = (FiltroEstandarUC)FindControl("FiltroEstandarUC1");
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);            
            this.Load += new System.EventHandler(this.Page_Load);
            FiltroEstandarUC1.Filtro_BtnConsultarPersonalizado_Click += Filtro_BtnConsultarPersonalizado_Click;
            FiltroEstandarUC1.Filtro_RowDataBound += FiltroEstandarUC1_Filtro_RowDataBound;
        }

        /// <summary>
        /// Runs when a row's custom button is clicked; gridViewRow is the clicked row, and its
        /// cells supply the five parts of the link's key.
        /// </summary>
        private void Filtro_BtnConsultarPersonalizado_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            lblMensajes.Text = "";
            String CODCONCEPTO;
            String CODCUENTA;
            String CUENTATIPO;
            String SECUENCIA;
            String CODTERCERO;

            // Positions are looked up by reserved-field name, so the cell reads below do not
            // depend on a fixed column order in the grid.
            int pos_CODCONCEPTO = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODCONCEPTO");
            int pos_CODCUENTA = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODCUENTA");
            int pos_CUENTATIPO = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CUENTATIPO");
            int pos_SECUENCIA = FiltroEstandarUC1.ObtenerPosicionCamposReservados("SECUENCIA");
            int pos_CODTERCERO = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODTERCERO");

            CODCONCEPTO = gridViewRow.Cells[pos_CODCONCEPTO].Text;
            CODCUENTA = gridViewRow.Cells[pos_CODCUENTA].Text;
            CUENTATIPO = gridViewRow.Cells[pos_CUENTATIPO].Text;
            SECUENCIA = gridViewRow.Cells[pos_SECUENCIA].Text;
            // GridView renders an empty cell as "&nbsp;", so a link without a third party would
            // otherwise be sent as that literal text.
            CODTERCERO = gridViewRow.Cells[pos_CODTERCERO].Text.Equals("&nbsp;") ? String.Empty : gridViewRow.Cells[pos_CODTERCERO].Text;
            // Text made only of "&nbsp;" sequences becomes null, so the delete receives null for
            // "no third party". For example, "&nbsp;&nbsp;" gives null and "T01" is kept.
            CODTERCERO = !String.IsNullOrEmpty(System.Text.RegularExpressions.Regex.Replace(CODTERCERO, "&nbsp;", String.Empty)) ? CODTERCERO : null;



            using (CuentasBD Cuentas = new CuentasBD(Motor))
            {
                // Deletes the single link named by all five key parts.
                Cuentas.BorrarCuentasContables(CODCONCEPTO, CODCUENTA, CUENTATIPO, SECUENCIA, CODTERCERO);
                // Reached only if the delete returned normally; an exception from
                // BorrarCuentasContables leaves this handler before the redirect call.
                RedireccionDesdeCRUD(null, null, "S", null);
            }
            // Rebuilds the grid with the current concept filter so that the removed row no longer
            // shows.
            CargarDataGrid();
        }

        void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows carry no custom button, so only data rows are
            // relabelled.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                LinkButton btnConsultarPersonalizado;
                // The cast requires the filter's custom button in each data row to be a
                // LinkButton.
                btnConsultarPersonalizado = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonConsultarPersonalizado);
                btnConsultarPersonalizado.Text = "Eliminar";
            }
        }

        #endregion

        /// <summary>
        /// Loads the filter grid from the concept code box and sets which action columns are shown.
        /// </summary>
        private void CargarDataGrid()
        {
            try
            {

                using (CuentasBD Cuentas = new CuentasBD(Motor))
                {
                    // The concept code is passed as typed, including an empty string;
                    // CargarFiltroCuentaConcepto decides what an empty code returns.
                    IDbCommand cmd = Cuentas.CargarFiltroCuentaConcepto(txtCodConcepto.Text);
                    FiltroEstandarUC1.CargarDatosCommand(cmd);
                }
                GridView Grilla = (GridView)FiltroEstandarUC1.FiltroRegilla;
                // Shows the standard view column and the custom column and hides the standard
                // delete column, so deletion goes only through the custom handler above.
                Grilla.Columns[FiltroEstandarUC1.FiltroBtnConsultarIndex].Visible = true;
                Grilla.Columns[FiltroEstandarUC1.FiltroBtnEliminarIndex].Visible = false;
                Grilla.Columns[FiltroEstandarUC1.FiltroBtnConsultarPersonalizadoIndex].Visible = true;
            }
            catch (Exception ex)
            {
                // Any load failure is shown as its raw message instead of being rethrown.
                lblMensajes.Text = ex.Message;
            }
        }


        /// <summary>
        /// Fills txtConcepto with the name from ValidaConcepto, or shows "El Concepto No Existe"
        /// when that returns an empty string. An empty code skips the lookup and clears both the
        /// name and the message.
        /// </summary>
        protected void txtCodConcepto_TextChanged(object sender, EventArgs e)
        {
            String Mensaje = "";
            string cadena = "";

            using (CuentasBD Validar = new CuentasBD(Motor))
            {
            if (txtCodConcepto.Text != "")
                cadena = Validar.ValidaConcepto(txtCodConcepto.Text);
            }

            lblMensajes.Text = "";
            txtConcepto.Text = "";
            Mensaje = "";

            if (Mensaje == "" && txtCodConcepto.Text != "")
            {
                if (cadena == "")
                    Mensaje = "El Concepto No Existe";
                else txtConcepto.Text = cadena;
            }

            lblMensajes.Text = Mensaje;
        }



        protected void btnBuscar_Click(object sender, EventArgs e)
        {
            CargarDataGrid();
        }

        public override void Configuracion()
        {
            // Button set for this filter; the meaning of each flag is defined by the base class.
            base.ConfigurarBotones(false, true, true);
        }

        /// <summary>
        /// Deletes by named reserved parameters, each of which must be present in the dictionary,
        /// then reloads the grid.
        /// </summary>
        public override void Eliminar(Dictionary<string, String> ParametrosReservados)
        {
            lblMensajes.Text = "";
            String CODCONCEPTO = ParametrosReservados["CODCONCEPTO"];
            String CODCUENTACONTABLE = ParametrosReservados["CODCUENTACONTABLE"];
            String CUENTATIPO = ParametrosReservados["CUENTATIPO"];
            String SECUENCIA = ParametrosReservados["SECUENCIA"];
            String CODTERCERO = ParametrosReservados["CODTERCERO"];
            using (CuentasBD Cuentas = new CuentasBD(Motor))
            {
                Cuentas.BorrarCuentasContables(CODCONCEPTO, CODCUENTACONTABLE, CUENTATIPO, SECUENCIA, CODTERCERO);
            }
            CargarDataGrid();
        }

        /// <summary>
        /// Export is delegated wholly to the embedded standard filter.
        /// </summary>
        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }
    }
}
