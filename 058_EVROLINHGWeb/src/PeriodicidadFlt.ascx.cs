/*
 * Search screen for periodicity records, built on IUserControlFiltro. Buscar passes the command
 * that PeriodicidadPrc.CargarFiltro builds for the typed key to the shared FiltroEstandarUC grid.
 * Nuevo redirects to the edit control in insert mode. Configuracion enables Exportar and Nuevo but
 * not Eliminar. Eliminar deletes by the LLAVE entry of the reserved parameters, and errors appear
 * in lblMensajes through UtilHGPrc.EventoCatch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EVROLIN.HG.Web
{
    public class PeriodicidadFltUC : IUserControlFiltro
    {
        protected FiltroEstandarUC FiltroEstandarUC1;
        Motor Motor;
        protected System.Web.UI.WebControls.TextBox txtLlave;
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.LinkButton lkbNuevo;
        protected System.Web.UI.WebControls.Label lblMensajes;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The delete-confirmation script is registered on every load, and the message label is
            // cleared so a previous error is not shown again.
            this.Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());

            lblMensajes.Text = "";
        }

        private void PeriodicidadFltUC_Init(object sender, EventArgs e)
        {
            // Motor is built from the session Certificado and is shared by search and delete.
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);

        }
        #region Web Form Designer generated code
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(Page_Load);
            this.Init += new System.EventHandler(PeriodicidadFltUC_Init);
            this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
        }
        #endregion

        protected void btnBuscar_Click(object sender, EventArgs e)
        {
            CargarDataGrid(txtLlave.Text);
        }

        public void CargarDataGrid(string LLave)
        {
            try
            {
                // The using block disposes PeriodicidadPrc once the grid has received the command.
                using (PeriodicidadPrc prcPeriodo = new PeriodicidadPrc(Motor))
                {
                    System.Data.IDbCommand cmdDatos = prcPeriodo.CargarFiltro(LLave);
                    FiltroEstandarUC1.CargarDatosCommand(cmdDatos);
                }
            }
            catch (System.ApplicationException err)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, err, "AH", "PeriodicidadFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "AH", "PeriodicidadFltUC");
            }
        }

        private void lkbNuevo_Click(object sender, EventArgs e)
        {
            // Session Navegar gets an Especifico Navegar holding the edit control URL without
            // Modo, while the redirect itself adds Modo=I.
            Session["Navegar"] = new Navegar(enumModoNavegar.Especifico,
                                             "Default.aspx?IdMenu=AH&IdControl=HG/PeriodicidadUC"
                                            );
            Response.Redirect("Default.aspx?IdMenu=AH&IdControl=HG/PeriodicidadUC&Modo=I");
        }

        public override void Configuracion()
        {
            // Arguments are Eliminar=false, Exportar=true, Nuevo=true.
            ConfigurarBotones(false, true, true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                // A missing LLAVE entry throws KeyNotFoundException, which the general catch turns
                // into a message.
                string Llave = ParametrosReservados["LLAVE"];

                using (EVROLIN.HG.BD.PeriodicidadBD bdPeriodo = new EVROLIN.HG.BD.PeriodicidadBD(Motor))
                {
                    bdPeriodo.BorrarPeriodicidad(Llave);
                }
            }
            catch (System.ApplicationException err)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, err, "AH", "PeriodicidadFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "AH", "PeriodicidadFltUC");
            }
        }

        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }

        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
            // Descargar is not supported by this screen and always throws.
            throw new NotSupportedException();
        }
    }
}
