/*
 * Lets the user pick a year and month and start the compensatory process for that period.
 * Configuration entry 150 decides whether the process runs at once on a background thread or is
 * queued as a process-state record. Init builds the Motor from the session certificate before Load
 * fills the year list and before the Aceptar click runs, so every handler can use it. In queued
 * mode the page redirects to the process-state list. In direct mode it stays on the page, and only
 * errors raised on the request thread reach lblMensajes.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using System.Web.Security;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Proceso;
using System.Threading;

using System.Web.UI;
using System.Web.Mvc;
using System.Web.Helpers;

namespace EvbeLio.CL.Web
{
    public partial class CompensatorioProcesoUC : EVROLIN.HG.Web.IUserControl
    {
        private Motor Motor;

        private void Page_Load(object sender, EventArgs e)
        {
            // On postbacks the anti-forgery token is checked first. A failure sets the message and
            // rethrows, so the request still ends in error.
            try { if (IsPostBack) AntiForgery.Validate(); }
            catch (HttpAntiForgeryException ex) { lblMensajes.Text = "La sesión expiró o la solicitud no es válida."; throw; }
            if (!IsPostBack)
            {
                ddlAnio.Items.Clear();
                // Fills five years, newest first: for a current year Y the items are Y, Y-1, Y-2,
                // Y-3, Y-4. This runs only on first load, so view state keeps the user's choice
                // across postbacks.
                for (int i = DateTime.Now.Year; i >= DateTime.Now.Year - 4; i--)
                {
                    ListItem li = new ListItem(i.ToString(), i.ToString());
                    ddlAnio.Items.Add(li);
                }
            }
        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }
        private void InitializeComponent()
        {
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.CompensatorioProcesoUC_Init);

        }
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            lblMensajes.Text = "";
            try
            {
                // The period is the selected year value followed directly by the selected month
                // value, with no separator.
                string sPeriodo = ddlAnio.SelectedValue + ddlMes.SelectedValue;

                // A missing setting falls back to "N", which selects direct mode. Only "S" sends
                // the request to the queue.
                bool ejecutarDirecto = Motor.LeerConfiguracion(150, "N") != "S";

                if (ejecutarDirecto)
                {
                    // Modo DIRECTO: ejecutar en un hilo aparte
                    CompensatorioProcesoPrc compensatorioPrc = new CompensatorioProcesoPrc(Motor);
                    // Inicializar runs on the request thread before the worker starts. Ejecutar
                    // then runs on its own thread, so exceptions it throws never reach the catch
                    // blocks of this handler.
                    long lResultado = compensatorioPrc.Inicializar(sPeriodo);
                    Thread t1 = new Thread(new ThreadStart(compensatorioPrc.Ejecutar));
                    t1.Start();
                }
                else
                {
                    // Modo COLA: registrar en ProcesoEstado
                    ParamCompensatorioProceso paramProceso = new ParamCompensatorioProceso(sPeriodo);
                    string sParametros = EVROLIN.HG.Comun.Xml.Serializar(paramProceso);

                    ProcesoEstadoBD procesoEstadoBD = new ProcesoEstadoBD(Motor);
                    try
                    {
                        string sDescripcion = string.Format("Proceso de Compensatorios. Periodo = {0}", sPeriodo);
                        procesoEstadoBD.Insertar(sDescripcion, "GCO", sParametros);
                    }
                    finally
                    {
                        procesoEstadoBD?.Dispose();
                    }

                    RedireccionDesdeCRUD("Default.aspx?IdControl=HG/ProcesoEstadoUC&IDMM=PR&Modo=I", null, "S", "E", null);
                }
            }
            catch (ExcepcionHg.CampoLLave queEx)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, queEx, Motor.sProyecto, this.GetType().Name);
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, Motor.sProyecto, this.GetType().Name);
            }
        }
        private void CompensatorioProcesoUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Session["Certificado"]);
        }

        public override void Configuracion()
        {
            ConfigurarBotones(false,true,true,true);
        }

        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
        }

    }
}
