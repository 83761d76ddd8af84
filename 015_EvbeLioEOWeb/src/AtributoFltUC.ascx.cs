/*
 * A search filter for attribute records. Clicking search builds a database command from the code
 * and description text boxes through the process layer. It hands that command to the embedded
 * standard filter control, then shows the grid's view and delete columns. Init creates Motor from
 * the session certificate, and every handler here relies on it. Delete removes a record by its
 * code and reloads the results. Errors are written to the message label.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
//Proyecto de Funcionalidades Estandar

namespace EvbeLio.EO.Web
{
    public class AtributoFltUC : IUserControlFiltro
    {
        protected Label lblMensajes;
        protected Button btnBuscar;
        protected TextBox txtDescripcion;
        protected LinkButton lkbNuevo;
        protected TextBox txtCodigo;
        protected FiltroEstandarUC FiltroEstandarUC1;
        private Motor Motor;

        private void Page_Load(object sender, System.EventArgs e)
        {
            Page.RegisterStartupScript("ConfirmarEliminar", EVROLIN.HG.Web.Scripts.ConfirmarEliminar());
        }

        //Constructor de la Página
        private void AtributoFltUC_Init(object sender, System.EventArgs e)
        {
            // This runs in Init, so Motor exists before Load and postback click handlers run.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        //Espacio para eventos
        protected override void OnInit(EventArgs e)
        {
            // The handlers are wired before base.OnInit, because that call raises Init and would
            // otherwise miss AtributoFltUC_Init.
            InitializeComponent();
            base.OnInit(e);
        }

        //Eventos de la página
        private void InitializeComponent()
        {
            btnBuscar.Click += new EventHandler(btnBuscar_Click);
            this.Load += new EventHandler(Page_Load);
            this.Init += new EventHandler(AtributoFltUC_Init);
        }

        //Eventos de los Controles
        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            CargarFiltro();
        }

        private void CargarFiltro()
        {
            try
            {
                using (EOProceso.AtributoPrc AtributoPrc = new EOProceso.AtributoPrc(Motor))
                {
                    IDbCommand Comando = AtributoPrc.CargarFiltro(txtCodigo.Text, txtDescripcion.Text);

                    FiltroEstandarUC1.CargarDatosCommand(Comando);

                    // The cast goes through object to reach the grid as a GridView. Its columns
                    // are addressed by indexes that the filter control exposes.
                    GridView Gridview1 = (GridView)(object)FiltroEstandarUC1.FiltroRegilla;
                    Gridview1.Columns[FiltroEstandarUC1.FiltroBtnConsultarIndex].Visible = true;
                    Gridview1.Columns[FiltroEstandarUC1.FiltroBtnEliminarIndex].Visible = true;
                }
            }
            catch (ApplicationException exp)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exp, "EO", "AtributoFltUC");
            }
            catch (Exception exp)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exp, "EO", "AtributoFltUC");
            }
        }

        public override void Configuracion()
        {
            base.ConfigurarBotones(true, true, true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                // Se Borra o Desactiva el registro en la capa Proceso
                using (EOProceso.AtributoPrc AtributoPr = new EOProceso.AtributoPrc(Motor))
                {
                    // The CODATRIBUTO entry must exist and parse as a decimal. A missing key or
                    // bad number is not an ApplicationException, so the general catch handles it.
                    AtributoPr.Borrar(decimal.Parse(ParametrosReservados["CODATRIBUTO"]));

                    //Se refrezca el filtro
                    CargarFiltro();
                }
            }
            catch (ApplicationException exp)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exp, "EO", "AtributoFltUC");
                // Only application errors clear ValidarEliminar; the general catch leaves it
                // unchanged.
                this.FiltroEstandarUC1.ValidarEliminar = false;
            }
            catch (Exception exp)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exp, "EO", "AtributoFltUC");
            }
        }

        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }
    }
}
