/*
 * Lists formulario records through a shared filter grid and starts creating or deleting them. Init
 * builds Motor from the session certificate before any handler runs. The search button passes the
 * text box value to FormularioPrc.CargarFiltro and hands the resulting command to
 * FiltroEstandarUC1, which also handles export. The new-record link redirects to the editor
 * control in insert mode, and Eliminar deletes by the key the hosting page supplies.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EVROLIN.HG.Web
{
    public class FormularioFltUC : IUserControlFiltro
    {
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.LinkButton lkbNuevo;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox txtTareaParam;
        BD.Motor Motor;
        protected FiltroEstandarUC FiltroEstandarUC1;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Registered on every load, first request and postbacks alike, so the delete
            // confirmation script is present on each rendered page.
            this.Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            if (!this.Page.IsPostBack)
            {
            }
        }
        
        #region Código generado por el Diseñador de Web Forms
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: esta llamada es requerida por el Diseñador de Web Forms ASP.NET.
            //
            InitializeComponent();
            // InitializeComponent runs before base.OnInit, so FormularioFltUC_Init is already
            // attached when base.OnInit raises Init; reversing the two calls would leave Motor
            // unset.
            base.OnInit(e);
        }
        
        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {    
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.FormularioFltUC_Init);
        }
        #endregion

        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            CargarDataGrid();
        }

        private void CargarDataGrid()
        {
            try
            {
                // The command is handed to the grid while Formulario is still open; failures while
                // building or loading it end up as text in lblMensajes instead of propagating.
                using (FormularioPrc Formulario = new FormularioPrc(Motor))
				{
					IDbCommand cmd = Formulario.CargarFiltro(txtTareaParam.Text);
                    FiltroEstandarUC1.CargarDatosCommand(cmd);
                }
            }
            catch (System.Exception error)
            {
                lblMensajes.Text = error.Message;
            }
        }

        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);
        }

        private void lkbNuevo_Click(object sender, System.EventArgs e)
        {
            System.Web.HttpContext.Current.Response.Redirect("Default.aspx?IdMenu=AHFM&IdControl=HG/FormularioUC&Modo=I");
        }

        private void dgTareaParamFlt_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            string sCodTareaParam = e.Item.Cells[2].Text;
            try
            {
                using (FormularioBD Fromulario = new FormularioBD(Motor))
                {
                    Fromulario.Borrar(sCodTareaParam.ToString());
                    this.CargarDataGrid();
                }
            }
            catch (System.Exception error)
            {
                lblMensajes.Text = error.Message;
            }
        }

        private void FormularioFltUC_Init(object sender, System.EventArgs e)
        {
            Motor = new BD.Motor((Certificado)this.Page.Session["Certificado"]);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // The lookup sits outside the try, so a dictionary without CODFORMULARIO throws
            // KeyNotFoundException to the caller instead of showing in lblMensajes.
            string sCodTareaParam = ParametrosReservados["CODFORMULARIO"];
            try
            {
                using (FormularioBD Formulario = new FormularioBD(Motor))
                {
                    // Only the record is deleted; the grid is not reloaded here.
                    Formulario.Borrar(sCodTareaParam.ToString());
                }
            }
            catch (System.Exception error)
            {
                lblMensajes.Text = error.Message;
            }
        }

        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }
    }
}
