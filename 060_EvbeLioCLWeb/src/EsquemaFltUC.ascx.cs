using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EVROLIN.HG.BD;

namespace EvbeLio.CL.Web
{
    /// <summary>
    /// Clase para manejar el UserControl Esquema Filtro
    /// </summary> 
    public partial class EsquemaFltUC : EVROLIN.HG.Web.IUserControlFiltro
    {
        Motor Motor;
        /// <summary>
        /// Evento Page_Load del control EsquemaFltUC
        /// </summary> 
        protected void Page_Load(object sender, EventArgs e)
        {
            Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", EVROLIN.HG.Web.Scripts.ConfirmarEliminar());

            // Click handlers run after Load, so this clears the label first. Only messages from
            // the current postback are then shown.
            lblMensajes.Text = "";
        }

        protected override void OnInit(EventArgs e)
        {
            // InitializeComponent runs before base.OnInit because base.OnInit raises Init.
            // Attaching EsquemaFltUC_Init any later would mean it never runs for this request, and
            // Motor would stay null.
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Metodo que asocia el evento Load del control EsquemaFltUC
        /// </summary> 
        private void InitializeComponent()
        {
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);

            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.EsquemaFltUC_Init);
        }

        private void EsquemaFltUC_Init(object sender, EventArgs e)
        {
            // Built once per request from the certificate stored in session. It must exist before
            // Load and the click handlers, which all use it.
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// Evento click del boton Nuevo
        /// </summary>
        private void lkbNuevo_Click(object sender, EventArgs e)
        {
            Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.Nuevo, "Default.aspx?IdMenu=CLFMES&IdControl=CL/EsquemaUC&Modo=I");
            Response.Redirect("Default.aspx?IdMenu=CLFMES&IdControl=CL/EsquemaUC&Modo=I");
        }

        /// <summary>
        /// Metodo utilizado para cargar las filas del DataGrid
        /// </summary>
        public void CargarDataGrid()
        {

            EvbeLio.CL.Proceso.EsquemaPrc prcEsquema;

            prcEsquema = new EvbeLio.CL.Proceso.EsquemaPrc(Motor);

            using (prcEsquema)
            {
                IDbCommand ldcmLstEsquema;

                ldcmLstEsquema = prcEsquema.CargarFiltro(txtCodEsquema.Text, txtEsquema.Text, (ddlTipoEsquema.SelectedItem.Value));
                FiltroEstandarUC1.CargarDatosCommand(ldcmLstEsquema);
            }
        }

        /// <summary>
        /// Evento click del boton Buscar code behind
        /// </summary>
        private void btnBuscar_Click(object sender, System.EventArgs e)
        {

            string sMensaje = "";


            // An empty code is accepted as "no filter". Only a non-empty value that is not numeric
            // is rejected.
            if ((txtCodEsquema.Text != "") && !EVROLIN.HG.Comun.Validar.EsNumero(txtCodEsquema.Text))
                sMensaje = "El Código no es válido";


            if (sMensaje == "")
            {
                try
                {

                    using (EvbeLio.CL.BD.EsquemaBD loEsquemaBD = new EvbeLio.CL.BD.EsquemaBD(Motor))
                    {
                        loEsquemaBD.Seleccionar(0);
                        CargarDataGrid();
                    }

                }
                catch (ApplicationException ex)
                {
                    lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "EsquemaFltUC");
                }
                catch (Exception ex)
                {
                    lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "EsquemaFltUC");
                }
            }
            else
            {
                lblMensajes.Text = sMensaje;
            }


        }

        /// <summary>
        /// Implementación del metodo abstracto Configuracion de la clase EstructuraBase
        /// </summary>
        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);
        }

        /// <summary>
        /// Implementación del metodo abstracto Eliminar de la clase EstructuraBase
        /// </summary>
        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {

            // This is read before the try block. A missing CODESQUEMA key throws
            // KeyNotFoundException to the caller instead of showing in lblMensajes.
            string sCodEsquema = ParametrosReservados["CODESQUEMA"];
            try
            {



                using (EvbeLio.CL.BD.EsquemaBD loEsquemaBD = new EvbeLio.CL.BD.EsquemaBD(Motor))
                {
                    // A non-numeric code fails in decimal.Parse inside the try, so its message
                    // appears in lblMensajes.
                    loEsquemaBD.Borrar(decimal.Parse(sCodEsquema));
                }

            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "EsquemaFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "EsquemaFltUC");
            }

        }

        /// <summary>
        /// Implementación del metodo abstracto Exportar de la clase EstructuraBase
        /// </summary>
        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }

        /// <summary>
        /// Downloading is not offered from this filter.
        /// </summary>
        public override void Descargar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            throw new NotSupportedException();
        }



    }
}
