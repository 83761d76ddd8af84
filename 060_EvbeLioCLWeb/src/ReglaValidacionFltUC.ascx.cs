/*
 * Filter screen for validation rules. btnBuscar_Click builds a filter command from the code and
 * name text boxes and hands it to FiltroEstandarUC1 to display, lkbNuevo opens the edit control in
 * insert mode, and Eliminar deletes the rule whose key arrives in the reserved parameters. Motor
 * is created from the session certificate on Init and used by every database call. Failures become
 * messages on lblMensajes.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.CL.Proceso;

namespace EvbeLio.CL.Web
{
    public class ReglaValidacionFltUC : IUserControlFiltro
    {
        protected LinkButton lkbNuevo;
        protected TextBox txtCodConcepto;
        protected TextBox txtCodReglaValidacion;
        protected TextBox txtReglaValidacion;
        protected Label lblMensajes;
        private Motor Motor;
        protected Button btnBuscar;
        protected FiltroEstandarUC FiltroEstandarUC1;

        void Page_Load(object sender, EventArgs e)
        {
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            // The label is cleared on every request, so a message from a failed search or delete
            // shows only on the response that produced it.
            lblMensajes.Text = "";
        }

        /// <summary>
        /// OnInit registers this handler before base.OnInit raises Init, so Motor exists before
        /// Page_Load and the click handlers run.
        /// </summary>
        private void ReglaValidacionFltUC_Init(object sender, EventArgs e)
        {
            // Crear la instancia del motor
            Motor = new Motor((Certificado)Session["Certificado"]);
        }

        #region Web Form Designer generated code
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: Esta llamada es requerida por el Diseñador Web Forms ASP.NET.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///		Método necesario para admitir el Diseñador. No se puede modificar
        ///		el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ReglaValidacionFltUC_Init);
        }
        #endregion

        private void lkbNuevo_Click(object sender, EventArgs e)
        {
            // The session entry must be stored before Response.Redirect, because the redirect ends
            // the response.
            Session["Navegar"] = new Navegar(enumModoNavegar.MaestroAModo, "Default.aspx?IdMenu=CLCNRV&IdControl=CL/ReglaValidacionUC&Modo=I");
            Response.Redirect("Default.aspx?IdMenu=CLCNRV&IdControl=CL/ReglaValidacionUC&Modo=I");
        }

        private void btnBuscar_Click(object sender, EventArgs e)
        {
            try
            {
                CargarDataGrid();
            }
            catch (ApplicationException aex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, aex, "CL", "ReglaValidacionFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ReglaValidacionFltUC");
            }
        }

        public void CargarDataGrid()
        {
            using (ReglaValidacionPrc bd = new ReglaValidacionPrc(Motor))
            {
                // The search is filtered only by the rule code and name text.
                System.Data.IDbCommand cmmComando = bd.CargarFiltro(txtCodReglaValidacion.Text, txtReglaValidacion.Text);
                FiltroEstandarUC1.CargarDatosCommand(cmmComando);
            }
        }

        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // The key is read outside the try, so a dictionary without CODREGLAVALIDACION throws
            // KeyNotFoundException to the caller instead of showing a message.
            string sCodReglaValidacion = ParametrosReservados["CODREGLAVALIDACION"];

            try
            {
                using (ReglaValidacionPrc bd = new ReglaValidacionPrc(Motor))
                {
                    bd.Borrar(sCodReglaValidacion);
                }
            }
            catch (ApplicationException aex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, aex, "CL", "ReglaValidacionFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ReglaValidacionFltUC");
            }
        }

        public override void Exportar()
        {
            // Export is delegated to the grid control that holds the results of the last search.
            FiltroEstandarUC1.Exportar();
        }

        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }
    }
}
