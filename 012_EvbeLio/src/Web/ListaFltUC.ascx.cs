/*
 * Search screen for lists. The user filters by code, description and type, and the results load
 * into the shared FiltroEstandarUC1 grid. Each row offers a Cargar action, which opens ListaDetUC
 * for that list, and a Vaciar action, which empties it. Motor is built from the session's
 * Certificado during Init and every database call reuses it, so Init must run before any click
 * handler. Row actions read the list code from the grid cell at the reserved CODLISTA position.
 * Eliminar refuses to delete a list that still holds data, and lkbNuevo sends the user to ListaUC
 * in insert mode.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;

namespace EvbeLio.Web
{
    public class ListaFltUC : EVROLIN.HG.Web.IUserControlFiltro
    {
        protected LinkButton lkbNuevo;
        protected Button btnBuscar;
        protected TextBox txtDescripcion;
        protected DropDownList ddlTipo;
        protected Label lblMensajes;
        protected DataGrid dgListaFlt;
        protected TextBox txtCodLista;

        private Motor Motor;

        protected FiltroEstandarUC FiltroEstandarUC1;

        #region Métodos
        #region "Eventos"

        /// <summary>
        /// Carga JavaScript
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Registers the ConfirmarEliminar startup script on every request, postbacks included.
            Page.RegisterStartupScript("ConfirmarEliminar", EVROLIN.HG.Web.Scripts.ConfirmarEliminar());
        }

        private void ListaFltUC_Init(object sender, System.EventArgs e)
        {
            // Motor is created in Init, before Load and any postback click handler, all of which
            // depend on it; a missing Certificado in session reaches the Motor constructor as
            // null.
            this.Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        #region Código generado por el Diseñador de Web Forms
        protected override void OnInit(System.EventArgs e)
        {
            //
            // CODEGEN: esta llamada es requerida por el Diseñador de Web Forms.
            //
            InitializeComponent();
            // InitializeComponent runs before base.OnInit because base.OnInit raises Init;
            // attaching ListaFltUC_Init afterwards would miss that event and leave Motor null.
            base.OnInit(e);
        }

        /// <summary>
        /// Método necesario para admitir el Diseñador, no se puede modificar
        /// el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ListaFltUC_Init);

            //EventosDelControladordefiltro
            this.FiltroEstandarUC1.Filtro_BtnConsultarPersonalizado_Click += Filtro_BtnConsultarPersonalizado_Click;
            this.FiltroEstandarUC1.Filtro_BtnOpcional_Click += Filtro_BtnConsultarOpcional_Click;
            this.FiltroEstandarUC1.Filtro_RowDataBound += FiltroEstandarUC1_Filtro_RowDataBound;
        }

        #endregion

        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            string sValidar = "";

            //Validaciones
            //NumereoID
            lblMensajes.Text = "";
            // An empty code passes and reaches CargarFiltro as an empty string; only non-empty,
            // non-numeric text stops the search, e.g. "12" and "" pass while "A1" fails.
            if (txtCodLista.Text != "" && !Validar.EsNumero(txtCodLista.Text))
                sValidar = "El Código no es válido";

            if (sValidar == "")
            {
                try
                {
                    using (EVROLIN.HG.BD.ListaBD ListaBD = new EVROLIN.HG.BD.ListaBD(Motor))
                    {
                        dgListaFlt.CurrentPageIndex = 0;
                        //-- Cargar grilla
                        CargarDataGrid();
                    }
                }
                catch (System.ApplicationException ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "ListaFltUC");
                }

                catch (Exception ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "ListaFltUC");
                }
            }
            else
                lblMensajes.Text = sValidar;
        }

        /// <summary>
        /// Rebuilds the result grid: the command from CargarFiltro is handed to FiltroEstandarUC1
        /// while ListaBD is still open, then the row-action columns are adjusted.
        /// </summary>
        private void CargarDataGrid()

        {
            // -- Cargar grilla
            using (EVROLIN.HG.BD.ListaBD ListaBD = new EVROLIN.HG.BD.ListaBD(Motor))
            {
                IDbCommand Comando = ListaBD.CargarFiltro(txtCodLista.Text, txtDescripcion.Text, ddlTipo.SelectedValue);
                FiltroEstandarUC1.CargarDatosCommand(Comando);
            }

            //Excepciones del botón eliminar
            GridView grid = (GridView)FiltroEstandarUC1.FiltroRegilla;

            // FiltroRegilla is cast to GridView, so it must be one; the standard consult column is
            // hidden and the custom consult and optional columns are shown, which
            // FiltroEstandarUC1_Filtro_RowDataBound labels Cargar and Vaciar.
            grid.Columns[FiltroEstandarUC1.FiltroBtnConsultarIndex].Visible = false;
            grid.Columns[FiltroEstandarUC1.FiltroBtnConsultarPersonalizadoIndex].Visible = true;
            grid.Columns[FiltroEstandarUC1.FiltroBtnOpcionalIndex].Visible = true;

        }




        /// <summary>
        /// Stores a Navegar in new mode in session before redirecting; both point at ListaUC with
        /// Modo=I, where ListaUC fills the code from the Lista_TSS sequence.
        /// </summary>
        private void lkbNuevo_Click(object sender, System.EventArgs e)
        {
            // Cambiar session
            Session["Navegar"] = new Navegar(EVROLIN.HG.Web.enumModoNavegar.modo_Nuevo, "Default.aspx?IdControl=ListaUC&Modo=I");
            Response.Redirect("Default.aspx?IdControl=ListaUC&Modo=I");
        }

        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {

            // Header, footer and other non-data rows are skipped; each data row must contain both
            // link buttons, found by the IDs the filter control exposes.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                LinkButton linkbuttonBoton;

                linkbuttonBoton = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonConsultarPersonalizado);

                linkbuttonBoton.Text = "Cargar";

                linkbuttonBoton = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonOpcionalID);

                linkbuttonBoton.Text = "Vaciar";

            }
        }
        #endregion

        #region "Eliminar"
        private void Filtro_BtnConsultarPersonalizado_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            lblMensajes.Text = "";

            // The code is read from wherever CODLISTA sits among the grid cells, as reported by
            // the filter control, rather than from a fixed column index.
            int PosicionCodigo = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODLISTA");

            string CodLista = gridViewRow.Cells[PosicionCodigo].Text;

            try
            {

                Response.Redirect("Default.aspx?IdControl=ListaDetUC&CodLista=" + CodLista + "&IdMenu=LT&IDMM=LT&Modo=I");
            }

            catch (System.ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "ListaFltUC");
            }

            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "ListaFltUC");
            }


        }

        /// <summary>
        /// Vaciar action: the cell text is parsed as decimal, so a non-numeric code throws
        /// FormatException, which is caught and shown in lblMensajes.
        /// </summary>
        private void Filtro_BtnConsultarOpcional_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            lblMensajes.Text = "";

            int PosicionCodigo = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODLISTA");

            string CodLista = gridViewRow.Cells[PosicionCodigo].Text;

            try
            {

                using (EVROLIN.HG.BD.ListaBD ListaBD = new EVROLIN.HG.BD.ListaBD(Motor))
                {

                    ListaBD.Vaciar(decimal.Parse(CodLista));

                    // Only reached after Vaciar returns without throwing; the success text is
                    // handed to RedireccionDesdeCRUD.
                    RedireccionDesdeCRUD(null, "Los elementos se vaciaron correctamente");


                }
            }

            catch (System.ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "ListaFltUC");
            }

            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "ListaFltUC");
            }

        }
        #endregion


        /// <summary>
        /// Implementacion del metodo Configuracion
        /// que es abstracta en HG.Web.Control
        /// la implementacion es obligatorea para
        /// cada control que hereda de HG.Web.Control
        /// 
        /// </summary>
        /// 
        public override void Configuracion()
        {

            ConfigurarBotones(false, true, true);

        }

        /// <summary>
        /// Deletes a list only when TieneDatosLista reports no data; otherwise an
        /// ApplicationException asks the user to empty it first. Nothing is caught here, so that
        /// exception, and a KeyNotFoundException for a missing CODLISTA key, go to the caller.
        /// </summary>
        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)

        {
            lblMensajes.Text = "";

            string CodLista = ParametrosReservados["CODLISTA"];


            using (EVROLIN.HG.BD.ListaBD ListaBD = new EVROLIN.HG.BD.ListaBD(Motor))
            {


                if (!ListaBD.TieneDatosLista(decimal.Parse(CodLista)))
                {
                    ListaBD.Borrar(decimal.Parse(CodLista));
                   
                }
                else
                    throw new System.ApplicationException("La Lista Contiene Datos, para eliminar es necesario vaciar Lista");

            }



        }

        /// <summary>
        /// Export is delegated entirely to FiltroEstandarUC1.
        /// </summary>
        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }
        #endregion //Métodos
    }
}
