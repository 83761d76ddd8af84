/*
 * Shows a grid of process states for the session user and reloads itself every 90 seconds. Init
 * builds the Motor from the session certificate before Load uses it to fetch the rows, which can
 * be filtered by a numeric CodProceso parameter. Row binding decides which send and download
 * buttons each row shows. The send button queues a process for resend, the download button streams
 * the process's result file, and the delete button removes states and then reloads the list.
 */
using System;

using System.Web;
using System.Web.UI.WebControls;
using System.IO;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EVROLIN.HG.Web
{
    /// <summary>
    /// Clase que soporta la funcionalidad del control ProcesoEstadoUC.ascx
    /// </summary>
    public class ProcesoEstadoUC : IUserControl
    {
        
        protected System.Web.UI.WebControls.GridView dtgDatos;

        protected Button btnVerTodos;
        private Motor Motor;

        protected Button btnBorrarTerminados;

        EVROLIN.HG.Proceso.ProcesoEstadoSelPrc prcProcesoEstadoSel;
        private EVROLIN.HG.Proceso.ProcesoEstadoPrc prcProcesoEstado;
       
        /// <summary>
        /// Inicia las variables de configuración.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Only postbacks carry a posted anti-forgery token, so the first GET is not checked.
            if (IsPostBack)
            {
                System.Web.Helpers.AntiForgery.Validate();
            }
            Response.AppendHeader("Refresh", "90");
            prcProcesoEstadoSel = new EVROLIN.HG.Proceso.ProcesoEstadoSelPrc(this.Motor);
            string codProceso = this.Page.Request.Params["CodProceso"];
            // A missing or non-numeric CodProceso is passed to Cargar as an empty string.
            if (!Validar.EsNumero(codProceso))
                codProceso = "";
            prcProcesoEstadoSel.Cargar(codProceso, Motor.Certificado.Usuario);
            dtgDatos.DataSource = prcProcesoEstadoSel.DataSource;
            dtgDatos.DataBind();
            // The button handlers run after Load, so this object must already exist when they use
            // it.
            this.prcProcesoEstado = new EVROLIN.HG.Proceso.ProcesoEstadoPrc(this.Motor);
        }

        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: Esta llamada es requerida por el Diseñador de Web Forms ASP.NET.
            InitializeComponent();
            // InitializeComponent has to run first, because base.OnInit raises the Init event that
            // the handler it attaches is waiting for.
            base.OnInit(e);
            
        }

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar 
        /// el contenido de este método con el editor de código 
        /// </summary>
        private void InitializeComponent()
        {
            this.btnVerTodos.Click += new System.EventHandler(this.btnVerTodos_Click);
            this.btnBorrarTerminados.Click += new EventHandler(this.btnBorrarTerminados_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ProcesoEstadoUC_Init);
        }

        private void ProcesoEstadoUC_Init(object sender, System.EventArgs e)
        {
            Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
        }

        private void btnVerTodos_Click(object sender, System.EventArgs e)
        {
            // The redirect keeps only IdMenu and drops CodProceso, so the list reloads without the
            // filter.
            this.Response.Redirect("Default.aspx?IdMenu=" + this.Page.Request.Params["IdMenu"] + "&IdControl=HG/ProcesoEstadoUC");
        }

        private void btnBorrarTerminados_Click(object sender, EventArgs e)
        {
            string codProcesoBorrar = this.Motor.LeerConfiguracion(1931, "TE");
            prcProcesoEstadoSel.EliminarEstado(Motor.Certificado.Usuario, codProcesoBorrar);
            // The redirect makes the grid reload and show the state after the delete.
            this.Response.Redirect("Default.aspx?IdMenu=" + this.Page.Request.Params["IdMenu"] + "&IdControl=HG/ProcesoEstadoUC");
        }

        /// <summary>
        /// Carga y configura los Controles a cargar la primera vez
        /// </summary>
        public override void Configuracion()
        {

            NoImplementaNavegacion();
        }

        protected void dtgDatos_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            bool boolBotonEnviar=false;
            Button btnEnviar = (Button)e.Row.Cells[0].FindControl("btnEnviar");
            Button btnDescargar = (Button)e.Row.Cells[1].FindControl("btnDescargar");
            // Rows whose first cell has no btnEnviar are left unchanged.
            if (btnEnviar == null)
                return;
            // The send button shows only when cell 6 reads MSGET in any letter case. If cell 7
            // also reads T, the cell is disabled. For example, "msget" and "t" give a visible
            // button in a disabled cell.
            if (e.Row.Cells[6].Text.ToUpper() == "MSGET")
                boolBotonEnviar=true;
            if (boolBotonEnviar && e.Row.Cells[7].Text.ToUpper() == "T" )
            {
                e.Row.Cells[0].Enabled = false;
            }
            btnEnviar.Visible = boolBotonEnviar;
            if (btnDescargar != null)
            {
                bool boolBotonDesc=false;
                // This check is case-sensitive, unlike the send check: "nov" would hide the
                // download button.
                if (e.Row.Cells[6].Text=="NOV" && e.Row.Cells[7].Text=="T")
                {
                    boolBotonDesc = true;
                }
                btnDescargar.Visible = boolBotonDesc;
            }

        }

        protected void btnEnviar_Click(object sender, EventArgs e)
        {

            // The button's parent is its cell and the cell's parent is the row. Cell 2 holds the
            // process code, and Convert.ToInt64 throws if that text is not numeric.
            string codProceso=((GridViewRow)((Button)sender).Parent.Parent).Cells[2].Text;
            long numProceso = Convert.ToInt64(codProceso);
            this.prcProcesoEstado.EstadoSetReenvio(numProceso, "I", "Reenvio manual en proceso...", 0);

            // Besides the reset made by EstadoSetReenvio, the process row in ejecutarproceso_tih
            // is set to state M.
            Motor.LeerEscalar("UPDATE ejecutarproceso_tih SET estadoproceso = 'M' WHERE codproceso = " + numProceso.ToString(), "ND");
        }

        protected void btnDescargar_Click(object sender, EventArgs e)
        {
            GridViewRow gridSeleccionado = (GridViewRow)((Button)sender).NamingContainer;
            long codProceso = Convert.ToInt64(gridSeleccionado.Cells[2].Text);

            ProcesoEstadoBD oProcesoEstadoBD = new ProcesoEstadoBD(Motor);
            string strArchivoResultado=  oProcesoEstadoBD.ObtenerArchivoResultado(codProceso);
            // If there is no file name or no file on disk, the handler returns and sends nothing.
            if (String.IsNullOrEmpty(strArchivoResultado))
                return;
            string strPathArchivos=UtilHGWeb.LeerConfiguracion("PathArchivos");
            string strRutaArchivo = Path.Combine(strPathArchivos, strArchivoResultado);
            if (!File.Exists(strRutaArchivo))
                return;

            // Clear drops the buffered page output so that only the file is sent, and End stops
            // the rest of the page from rendering.
            Response.Clear();
            Response.ContentType = "text/plain";
            Response.AppendHeader("Content-Disposition", "attachment; filename=" + Path.GetFileName(strRutaArchivo));
            Response.WriteFile(strRutaArchivo);
            Response.End();
        }
    }
}
