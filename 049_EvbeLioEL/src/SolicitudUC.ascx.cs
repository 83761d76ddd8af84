/*
 * Request submission form: the user picks a request type and attaches a PDF. On accept the code
 * draws a new request number and asks SolicitudBD for the user's link number, the type's initial
 * state, that state's role and a result for that role. It then saves the upload under a configured
 * path, inserts the request through SolicitudPrc with that path, and deletes the saved copy. Motor
 * is built from the session certificate in OnInit and used by every database step. Outcomes and
 * errors are shown in lblMensaje.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Configuration;
using EVROLIN.HG.Comun;
using EvbeLio.EL.BD;
using EvbeLio.EL.Proceso;
using System.IO;

namespace EvbeLio.EL
{
    /// <summary>
    ///		Summary description for SolicitudUC.
    /// </summary>
    public class SolicitudUC : UserControl
    {
        private string sNombreArchivo, sFormato;
        protected string _sRuta;
        private string sRutaFinal;
        private int iIndiceTipoArchivo;
        private int iKbyte;
        private EVROLIN.HG.BD.Motor Motor;

        protected System.Web.UI.WebControls.Panel Panel1;

        protected System.Web.UI.WebControls.DropDownList ddlTipoSolicitud;

        protected System.Web.UI.WebControls.FileUpload solArchivo;

        protected System.Web.UI.WebControls.Button btnAceptar;

        protected System.Web.UI.WebControls.Label lblMensaje;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Cargar los tipos de Solicitudes en el combo
                EVROLIN.HG.BD.LsSel solicitudTipoBD = new SolicitudTipoLsSel(Motor);
                solicitudTipoBD.CargarDatos();
                ddlTipoSolicitud.DataSource = solicitudTipoBD.DataSource;
                ddlTipoSolicitud.DataTextField = solicitudTipoBD.DataTextField;
                ddlTipoSolicitud.DataValueField = solicitudTipoBD.DataValueField;
                ddlTipoSolicitud.DataBind();
            }

            // Page_Load runs before click handlers in the page lifecycle, so clearing here removes
            // stale text without wiping the message btnAceptar_Click sets later in the same
            // request.
            lblMensaje.Text = "";
        }

        #region Código generado por el Diseñador de Web Forms

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: Llamada requerida por el Diseñador de Web Forms ASP.NET.
            //
            InitializeComponent();
            this.Load += new System.EventHandler(this.Page_Load);
            // Motor must exist before Page_Load, which uses it to load the type list on the first
            // request.
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)this.Page.Session["Certificado"]);
        }

        /// <summary>
        ///		Método necesario para admitir el Diseñador. No se puede modificar
        ///		el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }

        #endregion

        protected void btnAceptar_Click(object sender, System.EventArgs e)
        {
            decimal CodSolicitud, NumVinculacion, CodigoUsuario;
            decimal vCodSolicitudTipo;
            decimal vCodEstado;
            object vNroOrden = DBNull.Value;
            string vRolProceso;

            CodigoUsuario = Convert.ToDecimal(Motor.Certificado.Usuario);
            // The type list is assumed to hold only numeric values. This parse is outside the try,
            // so a failure here is not turned into a message.
            vCodSolicitudTipo = decimal.Parse(ddlTipoSolicitud.SelectedItem.Value);
            try
            {
                // The new code is drawn before the file checks, so a request stopped by a missing
                // or non-PDF file still consumes a sequence value.
                CodSolicitud = Motor.SecuenciaCodigo("Solicitud_TH", "CodSolicitud");

                string resultado;
                using (SolicitudBD solicitudbd = new SolicitudBD(Motor))
                {
                    NumVinculacion = solicitudbd.ObtenerNumVinculacion(CodigoUsuario);
                    vCodEstado = solicitudbd.ObtenerEstadoInicial(vCodSolicitudTipo);
                    vRolProceso = solicitudbd.SoliciudEstadoRol(vCodEstado);
                    // Each lookup feeds the next: the user's link number, then the chosen type's
                    // initial state, then the role tied to that state, then UsuarioMenorCarga for
                    // that role with "humano". That last result is stored with the request.
                    resultado = solicitudbd.UsuarioMenorCarga(vRolProceso, "humano");
                }
                if (solArchivo.HasFile)
                {
                    string sFormato;
                    // GetExtension includes the dot, so Substring(1) drops it: "doc.pdf" gives
                    // "pdf". A name with no extension yields an empty string, so Substring(1)
                    // throws and the general catch reports it.
                    sFormato = System.IO.Path.GetExtension(solArchivo.PostedFile.FileName).Substring(1);
                    // Only the exact spellings pdf and PDF pass; a name such as x.Pdf is rejected.
                    if (sFormato == "pdf" || sFormato == "PDF")
                    {
                        string vPath;
                        AppSettingsReader vConfiguracion = new AppSettingsReader();
                        vPath = vConfiguracion.GetValue("PathArchivos", typeof(String)).ToString();
                        // The configured text is joined directly to a timestamp, an underscore and
                        // the user code, so PathArchivos must end with a separator for the file to
                        // land inside that folder.
                        string sRutaFinal = vPath + "" + DateTime.Now.ToString("yyyyMMhhmmss") + "_" + Motor.Certificado.Usuario;
                        solArchivo.SaveAs(sRutaFinal);
                        // insertamos el archivo fisico en la tabla general
                        using (SolicitudPrc solicitudprc = new SolicitudPrc(Motor))
                        {
                            solicitudprc.Insertar(CodSolicitud, decimal.Parse(ddlTipoSolicitud.SelectedItem.Value), CodigoUsuario, NumVinculacion, DateTime.Now, resultado, sRutaFinal, vCodEstado);
                        }
                        // The disk copy is removed only after Insertar returns. If Insertar
                        // throws, this line is skipped and the file stays on disk.
                        System.IO.File.Delete(sRutaFinal);
                        lblMensaje.Text = "Su solicitud fue realizada con éxito, Código Solicitud: " + CodSolicitud.ToString();
                    }
                    else
                        lblMensaje.Text = "Tipo de Archivo no Valido, Archivos permitidos : [.pdf] ";

                }
                else
                {
                    lblMensaje.Text = "Se debe seleccionar un Archivo ";
                }

            }
            catch (ApplicationException p1_AppEx)
            {
                // ApplicationException is caught first so it is reported with the "EL" and
                // "SolicitudUC" arguments; any other exception goes to the general handler below.
                lblMensaje.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, p1_AppEx, "EL", "SolicitudUC");
            }
            catch (Exception p1_Ex)
            {
                lblMensaje.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, p1_Ex, "FD", "FirmaDigitalUsuarioUC");
            }
        }
    }
}
