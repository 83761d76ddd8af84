/*
 * Drives a three-step drill-down from dependencias to cargos to occurrences, ending in a jump to
 * an edit control. The search button fills the first FiltroEstandarUC with dependencias. Each
 * row's "Cargo Empresa" button reloads the second FiltroEstandarUC with the cargos of that row's
 * CODDEPENDENCIA. Each cargo row's "Ocurrencias" button fills dgOcurrencia with that cargo's
 * occurrences. Editing an occurrence redirects to AsignarAtributoOcurrenciaUC, carrying the row's
 * keys in the query string. The Motor built at Init is shared by every handler to open the process
 * objects.
 */
using System;
using System.Collections.Generic;
using System.Data;

using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.EO.BD;
using EvbeLio.EO.Proceso;
using EOProceso;
using EvbeLio.PP.BD;
using EvbeLio.AH.BD;
using EvbeLio.EO.Modelo;
using PPModelo = EvbeLio.PP.Modelo;

namespace EvbeLio.EO.Web
{
    public class AtributoOcurrenciaFltUC : IUserControlFiltro
    {
        protected System.Web.UI.WebControls.TextBox txtCodigo;
        protected System.Web.UI.WebControls.TextBox txtDescripcion;
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.DataGrid dgOcurrencia;
        protected FiltroEstandarUC FiltroEstandarUC1;
        protected FiltroEstandarUC FiltroEstandarUC2;
        /// <summary>
        /// Created once per request in the Init handler from the session "Certificado", and passed
        /// to every process object and error reporter below.
        /// </summary>
        Motor Motor;

        /// <summary>
        /// Page Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, EventArgs e)
        {
            // Page_Load runs before postback click events, so these view and filter names are set
            // before either filter control loads data in the handlers below.
            FiltroEstandarUC2.FiltroVistaManual = "CARGODEPENDENCIA_VUEO";
            FiltroEstandarUC2.FiltroManual = "CARGODEPENDENCIAFLTUC";
            FiltroEstandarUC1.FiltroVistaManual = "DEPENDENCIA_VUEO";
        }
        private void AtributoOcurrenciaFltUC_Init(object sender, EventArgs e)
        {
            // The cast runs on every request, and so does this Init handler; the Motor it builds
            // is available before Load and before any click handler.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        #region Código generado por el Diseñador de Web Forms
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: esta llamada es requerida por el Diseñador de Web Forms ASP.NET
            //
            InitializeComponent();
            // InitializeComponent attaches the Init handler before base.OnInit raises Init, so
            // Motor exists by the time Load and the button handlers run.
            base.OnInit(e);
        }

        /// <summary>
        ///Método necesario para admitir el Diseñador, no se puede modificar
        ///el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.dgOcurrencia.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgOcurrencia_EditCommand);
            this.FiltroEstandarUC1.Filtro_BtnOpcional2_Click += new System.Action<object, System.EventArgs, System.Web.UI.WebControls.GridViewRow>(this.Filtro_BtnOpcional2_Click);
            this.FiltroEstandarUC1.Filtro_RowDataBound += new System.Action<object, System.Web.UI.WebControls.GridViewRowEventArgs>(this.FiltroEstandarUC1_Filtro_RowDataBound);
            this.FiltroEstandarUC2.Filtro_BtnOpcional2_Click += new System.Action<object, System.EventArgs, System.Web.UI.WebControls.GridViewRow>(this.FiltroEstandarUC2_Filtro_BtnOpcional2_Click);
            this.FiltroEstandarUC2.Filtro_RowDataBound += new System.Action<object, System.Web.UI.WebControls.GridViewRowEventArgs>(this.FiltroEstandarUC2_Filtro_RowDataBound);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new EventHandler(this.AtributoOcurrenciaFltUC_Init);
        }
        #endregion

        #region Eventos del Formulario
        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            // Only data rows carry the optional button; header and footer rows pass through
            // untouched.
            if (e.Row.RowType == System.Web.UI.WebControls.DataControlRowType.DataRow)
            {
                System.Web.UI.WebControls.LinkButton lButton = (System.Web.UI.WebControls.LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonOpcional2ID);
                lButton.Enabled = true;
                lButton.Visible = true;
                lButton.Text = "Cargo Empresa";
            }
        }

        private void FiltroEstandarUC2_Filtro_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            // As with the first filter, the button is switched on and relabelled on every data
            // row, so each cargo row can open its occurrences.
            if (e.Row.RowType == System.Web.UI.WebControls.DataControlRowType.DataRow)
            {
                //mostrar el grupo Ocurrencia
                System.Web.UI.WebControls.LinkButton lButton = (System.Web.UI.WebControls.LinkButton)e.Row.FindControl(FiltroEstandarUC2.FiltroBotonOpcional2ID);
                lButton.Enabled = true;
                lButton.Visible = true;
                lButton.Text = "Ocurrencias";
            }
        }

        protected void Filtro_BtnOpcional2_Click(object sender, System.EventArgs e, System.Web.UI.WebControls.GridViewRow gridViewRow)
        {

            try
            {
                using (var obj = new EstructuraPrc(this.Motor))
                {

                    // The dependencia key is read by column position in the clicked first-grid
                    // row; the reserved-field lookup gives that position.
                    int indexCodDependencia = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODDEPENDENCIA");

                    string sCodDependencia = gridViewRow.Cells[indexCodDependencia].Text;

                    // The command comes back unexecuted; the second filter control runs it and
                    // binds the result.
                    IDbCommand comando = obj.CargarFiltroCargo(sCodDependencia);

                    FiltroEstandarUC2.CargarDatosCommand(comando);
                    var reg2 = (System.Web.UI.WebControls.GridView)FiltroEstandarUC2.FiltroRegilla;
                    // Only the second optional button is left visible, so the cargo grid can lead
                    // solely to the occurrence list.
                    reg2.Columns[FiltroEstandarUC2.FiltroBtnConsultarIndex].Visible = false;
                    reg2.Columns[FiltroEstandarUC2.FiltroBtnEliminarIndex].Visible = false;
                    reg2.Columns[FiltroEstandarUC2.FiltroBtnConsultarPersonalizadoIndex].Visible = false;
                    reg2.Columns[FiltroEstandarUC2.FiltroBtnOpcional2Index].Visible = true;

                }
            }
            catch (System.ApplicationException f)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, f, "EO", "AtributoOcurrenciaFltUC");
            }
            catch (System.Exception f)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, f, "EO", "AtributoOcurrenciaFltUC");
            }
        }


        protected void FiltroEstandarUC2_Filtro_BtnOpcional2_Click(object sender, System.EventArgs e, System.Web.UI.WebControls.GridViewRow gridViewRow)
        {

            using (var obj = new CargoDepOcurrenciaPrc(this.Motor))
            {
                // All three keys identify one cargo row and are read from reserved columns of the
                // second filter grid.
                int indexCodCargoEmpresa = FiltroEstandarUC2.ObtenerPosicionCamposReservados("CODCARGOEMPRESA");
                int indexCodDependencia = FiltroEstandarUC2.ObtenerPosicionCamposReservados("CODDEPENDENCIA");
                int indexConsecutivo = FiltroEstandarUC2.ObtenerPosicionCamposReservados("CONSECUTIVO");


                string sCodCargoEmpresa = gridViewRow.Cells[indexCodCargoEmpresa].Text;
                string sCodDependencia = gridViewRow.Cells[indexCodDependencia].Text;
                // The consecutivo cell text is converted to a decimal, so text that is not numeric
                // throws here.
                decimal dConsecutivo = Convert.ToDecimal(gridViewRow.Cells[indexConsecutivo].Text);

                // This loads the occurrences for that dependencia, cargo and consecutivo; the
                // result view is copied into a DataTable so columns can be added.
                obj.CargarFiltro(sCodDependencia, sCodCargoEmpresa, dConsecutivo, false);
                System.Data.DataTable dt = obj.Filtro.ToTable();
                // The three key columns are appended after the loaded columns and filled with the
                // same values on every row, so each occurrence row carries its cargo's keys.
                dt.Columns.Add("CodDependencia", typeof(string));
                dt.Columns.Add("CodCargoEmpresa", typeof(string));
                dt.Columns.Add("Consecutivo", typeof(string));
                foreach (DataRow row in dt.Rows)
                {
                    row["CodDependencia"] = sCodDependencia;
                    row["CodCargoEmpresa"] = sCodCargoEmpresa;
                    row["Consecutivo"] = dConsecutivo;
                }

                // Binding shows the grid even when the table has no rows.
                dgOcurrencia.DataSource = dt;
                dgOcurrencia.DataBind();
                this.dgOcurrencia.Visible = true;
            }
        }

        /// <summary>
        /// Busca el filtro segun los parametros ingresados
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            // The message starts empty and nothing sets it before the check, so the search always
            // runs.
            string sMensaje = "";
            lblMensajes.Text = sMensaje;
            if (sMensaje == "")
            {
                CargarFiltro();
            }
        }

        private void CargarFiltro()
        {
            try
            {
                using (var obj = new EstructuraPrc(this.Motor))
                {
                    int iCampo;
                    // When both code and description boxes are empty, the field argument is 7; if
                    // either has text it is 0.
                    if (string.IsNullOrEmpty(txtCodigo.Text) && string.IsNullOrEmpty(txtDescripcion.Text))
                        iCampo = 7;
                    else
                        iCampo = 0;


                    // "A" is passed unchanged along with the two box texts; the returned command
                    // is executed by the first filter control.
                    IDbCommand comando = obj.CargarFiltro(txtCodigo.Text, txtDescripcion.Text, iCampo, "A");
                    FiltroEstandarUC1.CargarDatosCommand(comando);
                    var reg = (System.Web.UI.WebControls.GridView)FiltroEstandarUC1.FiltroRegilla;
                    reg.Columns[FiltroEstandarUC1.FiltroBtnConsultarIndex].Visible = false;
                    reg.Columns[FiltroEstandarUC1.FiltroBtnEliminarIndex].Visible = false;
                    reg.Columns[FiltroEstandarUC1.FiltroBtnConsultarPersonalizadoIndex].Visible = false;
                    reg.Columns[FiltroEstandarUC1.FiltroBtnOpcional2Index].Visible = true;
                }
            }
            catch (System.ApplicationException f)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, f, "EO", "AtributoOcurrenciaFltUC");
            }
            catch (System.Exception f)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, f, "EO", "AtributoOcurrenciaFltUC");
            }
        }

        private void dgOcurrencia_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // The keys are read by fixed cell positions 1, 3, 4 and 5 of dgOcurrencia, so
            // reordering the grid's columns changes what is sent.
            string sCodOcurrencia = e.Item.Cells[1].Text;
            string sCodDependencia = e.Item.Cells[3].Text;
            string sCodCargoEmpresa = e.Item.Cells[4].Text;
            string sConsecutivo = e.Item.Cells[5].Text;

            // The current path and query are stored in session as a Navegar object before leaving
            // the page.
            Session["Navegar"] = new EVROLIN.HG.Web.Navegar(enumModoNavegar.Especifico, Request.Url.PathAndQuery);
            Response.Redirect("Default.aspx?IdMenu=EOPCCA&IdControl=EO/AsignarAtributoOcurrenciaUC&Modo=I" + "&CodOcurrencia=" + sCodOcurrencia + "&CodDependencia=" + sCodDependencia + "&CodCargoEmpresa=" + sCodCargoEmpresa + "&Consecutivo=" + sConsecutivo);
        }
        #endregion

        #region Evento Menús
        public override void Configuracion()
        {
            // The flags are passed through to the base class unchanged.
            ConfigurarBotones(false, true, false);
        }
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
        }
        public override void Exportar()
        {
            // Exporting covers the first (dependencia) grid only.
            FiltroEstandarUC1.Exportar();
        }
        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }

        #endregion
    }
}
