/*
 * Lets the current user work through the solicitudes assigned to them. On the first request the
 * grid is filled from GestionarSolicitudBD.CargarGestionar for the certificate's user. Each bound
 * row gets its own list of next states from NuevoEstadoLsSel, keyed by the CodSolicitud in cell 2.
 * A row command streams the stored file back as PDF. The accept button walks the rows; for each
 * checked one it logs the transition, updates the state and observations and may reassign the
 * request, then redirects. Motor is built from the session certificate in Init and used by every
 * handler.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.NTS.BD;

namespace EVROLIN.HG.Web
{
    public class GestionarSolicitudUC : IUserControl
    {
        BD.Motor Motor;

        protected DataGrid dgPasos;
        protected System.Web.UI.WebControls.Button btnAceptar;

        protected System.Web.UI.WebControls.Label lblMensaje;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (IsPostBack)
            {
                // On postbacks the antiforgery token is checked first; a failed check throws
                // before the grid or any click handler is touched.
                System.Web.Helpers.AntiForgery.Validate();
            }

            // Put user code to initialize the page here
            if (!this.Page.IsPostBack)
            {
                // Bound only once; on postbacks dgPasos is rebuilt from view state, which keeps
                // each row's chosen state, observations and checkbox for btnAceptar_Click.
                CargarDataGrid();
            }
        }

        private void GestionarSolicitudUC_Init(object sender, EventArgs e)
        {
            Motor = new BD.Motor((Certificado)this.Page.Session["Certificado"]);
        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: esta llamada es requerida por el Diseñador de Web Forms ASP.NET.
            //
            InitializeComponent();
            // Handlers are attached before base.OnInit raises Init, which lets
            // GestionarSolicitudUC_Init create Motor before Page_Load uses it.
            base.OnInit(e);
        }

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.GestionarSolicitudUC_Init);
            this.dgPasos.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgPasos_VerCommand);
        }

        /// <summary>
        /// Both catch blocks pass the exception to UtilHGPrc.EventoCatch and show the text it
        /// returns, so a load failure leaves the grid empty with a message instead of an error
        /// page.
        /// </summary>
        private void CargarDataGrid()
        {
            try
            {
                using (BD.GestionarSolicitudBD GestionarSolicitudBD = new BD.GestionarSolicitudBD(Motor))
                {
                    GestionarSolicitudBD.CargarGestionar(Motor.Certificado.Usuario );
                    dgPasos.DataSource = GestionarSolicitudBD.DataSourceGestionar.DefaultView;
                    dgPasos.DataBind();
                }
            }
            catch (ApplicationException ex)
            {
                this.lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "GestionarSolicitudUC");
            }
            catch (Exception ex)
            {
                this.lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "GestionarSolicitudUC");
            }

        }

        public void VerArchivo(decimal CodSolicitud)
        {
            using (BD.GestionarSolicitudBD GestionarSolicitudBD = new BD.GestionarSolicitudBD(Motor))
            {
                DescargarArchivoSolicitud(GestionarSolicitudBD, CodSolicitud);

            }

        }

        private void dgPasos_Command(object sender, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            string sCodSolicitud = e.Item.Cells[2].Text ;
            string CodSolicitudEstado = e.Item.Cells[0].Text;
            switch (((LinkButton)e.CommandSource).CommandName)
            {
                case "Ver":
                    VerArchivo(decimal.Parse(sCodSolicitud)); 
                    break;
            }
        }

        /// <summary>
        /// Wired to ItemCommand, so a command from any button in a row streams that row's file.
        /// Cell 2 must hold the numeric CodSolicitud; text that doesn't parse raises
        /// FormatException, which is caught and reported below.
        /// </summary>
        private void dgPasos_VerCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            string sCodSolicitud = e.Item.Cells[2].Text;
            this.lblMensaje.Text = "";

            try
            {
                VerArchivo(decimal.Parse(sCodSolicitud));

            }
            catch (ApplicationException ex)
            {
                this.lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "GestionarSolicitudUC");
            }
            catch (Exception ex)
            {
                this.lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "GestionarSolicitudUC");
            }
        }
        

        /// <summary>
        /// Replaces the page response with the file. The response is cleared, the script timeout is
        /// raised to 3600 seconds, and buffering is turned off so the bytes LeerArchivo writes to
        /// OutputStream go out as they arrive, labelled with the PDF content type.
        /// </summary>
        public void DescargarArchivoSolicitud(BD.GestionarSolicitudBD bdGestionarSolicitud, decimal CodSolicitud)
        {
            string cabecera = "attachment; ";

            //hay comandos como AddHeader (último método) que no funciona si antes no has ejecutado algún comando de borrado 
            Response.Clear();
            Server.ScriptTimeout = 3600;
            Response.BufferOutput = false;
            Response.ContentType = UtilHGWeb.ContentTypeSegunFormato("PDF");
            bdGestionarSolicitud.LeerArchivo(Response.OutputStream,CodSolicitud);
            Response.OutputStream.Flush();
            Response.Flush();
            // Ends the request after the flush, so no page markup is appended to the file.
            Response.End();
        }
        
        protected void dgPasos_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Header, footer and separator rows have no ddlNuevoEstado, so only data rows are
            // filled.
            if (e.Item.ItemType == ListItemType.Item
                || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                LinkButton cmdVer;
                DropDownList ddlNuevoEstado;
                TextBox txtObservaciones;
                cmdVer = (LinkButton)e.Item.Cells[3].FindControl("cmdVer"); 
                ddlNuevoEstado = (DropDownList)e.Item.Cells[11].FindControl("ddlNuevoEstado");
                txtObservaciones = (TextBox)e.Item.Cells[12].FindControl("txtObservaciones");

                // Each row's list depends on its own CodSolicitud: a row with 42 in cell 2 gets
                // the states NuevoEstadoLsSel loads for 42.
                NuevoEstadoLsSel sel = new NuevoEstadoLsSel(Motor, decimal.Parse(e.Item.Cells[2].Text ));

                sel.CargarDatos();
                ddlNuevoEstado.DataSource = sel.DataSource;
                ddlNuevoEstado.DataTextField = sel.DataTextField;
                ddlNuevoEstado.DataValueField = sel.DataValueField;
                ddlNuevoEstado.DataBind();
            }
        }

        protected void dgPasos_SelectedIndexChanged(object sender, System.EventArgs e)
        {

        }

        protected void btnAceptar_Click(object sender, System.EventArgs e)
        {
            try
            {
                decimal CodSolicitud, CodSolicitudEstadoOrigen, CodSolicitudEstado, SolicitudBitacora;
                string UsuarioDerivar, RolSiguienteEstado;
                System.Web.UI.WebControls.TextBox txtObservaciones;
                System.Web.UI.WebControls.DropDownList ddlNuevoEstado;
                System.Web.UI.WebControls.CheckBox chkProcesar;
                object oObservacion =  DBNull.Value;

                lblMensaje.Text = ""; 
  
                string Referencia, TieneRolSiguienteEstado;
                foreach (DataGridItem dgi in dgPasos.Items)
                {
                    CodSolicitud = decimal.Parse(dgi.Cells[2].Text);
                    ddlNuevoEstado = (DropDownList)dgi.FindControl("ddlNuevoEstado");
                    CodSolicitudEstado = decimal.Parse(ddlNuevoEstado.SelectedItem.Value);
                    txtObservaciones = (System.Web.UI.WebControls.TextBox)dgi.FindControl("txtObservaciones");
                    // Reset for every row so one row's observation is never carried into the next
                    // row's update.
                    oObservacion = DBNull.Value;
                    if (txtObservaciones.Text != "") { oObservacion = txtObservaciones.Text; }
                    chkProcesar = (System.Web.UI.WebControls.CheckBox)dgi.FindControl("chkProcesar");
                    // Unchecked rows are skipped entirely, even when a new state was picked for
                    // them.
                    if (chkProcesar.Checked)
                    {
                        //Busco el estadoSolicitudOrigen actual
                        CodSolicitudEstadoOrigen = (decimal)Motor.LeerEscalar("Select sef.codsolicitudEstadoorigen from Solicitud_th S, SolicitudEstado_TH SE, solicitudestadoflujo_th SEF " +
                                                        " where (S.CodSolicitudTipo = se.codsolicitudTipo  or se.codsolicitudTipo is null) and SE.CodSolicitudEstado = sef.codsolicitudEstadodestino " +
                                                        " and s.codsolicitudestado = sef.codsolicitudEstadoorigen " +
                                                        " and CodSolicitud = " + decimal.Parse(dgi.Cells[2].Text).ToString());

                        GestionarSolicitudPrc prc = new GestionarSolicitudPrc(Motor);
                        try
                        {
                            //Busco el proximo numero de SolicitudBitacora
                            SolicitudBitacora = Motor.SecuenciaCodigo("SolicitudBitacora_TH", "CodSolicitud", "SecuenciaSolicitudBitacora", CodSolicitud);
                            // The log row gets the raw text box value, while the state update
                            // below gets DBNull.Value when the observation is empty.
                            prc.InsertarSolicitudBitacora(CodSolicitud, SolicitudBitacora, System.DateTime.Now, CodSolicitudEstadoOrigen, CodSolicitudEstado, Motor.Certificado.Usuario, txtObservaciones.Text);
                            
                            prc.ActualizarEstadoObservaciones(CodSolicitud, CodSolicitudEstado,oObservacion);

                            RolSiguienteEstado = prc.RolSiguienteEstado(CodSolicitud, CodSolicitudEstado);
                            TieneRolSiguienteEstado = prc.TieneRolSiguienteEstado(Motor.Certificado.Usuario, RolSiguienteEstado);
                            // An empty result from TieneRolSiguienteEstado sends the request to
                            // the user UsuarioMenorCarga picks for the next state's role; any
                            // other result leaves the assignee unchanged.
                            if (TieneRolSiguienteEstado == "")
                            {
                                UsuarioDerivar = prc.UsuarioMenorCarga(RolSiguienteEstado);
                                prc.ActualizarUsuario(CodSolicitud, UsuarioDerivar);
                            }
                        }
                        finally
                        {
                            // Disposed in finally, so an exception in any step still releases prc
                            // before the outer catch reports it.
                            if (prc != null) prc.Dispose();
                        }
                    }
                }
                // Reached only when every checked row went through; an exception stops the loop at
                // that row and shows the message instead.
                RedireccionDesdeCRUD();
            }
            catch (ApplicationException ex)
            {
                this.lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "GestionarSolicitudUC");
            }
            catch (Exception ex)
            {
                this.lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "GestionarSolicitudUC");
            }
        }

        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true, true);
        }
    }
}
