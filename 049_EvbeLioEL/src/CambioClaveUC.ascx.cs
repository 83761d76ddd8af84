/*
 * Changes the password of the signed-in user. Init sends a request with no session certificate to
 * Ingresar.aspx after signing out. Otherwise it builds a Motor and reads the employee code from
 * Session["Usuario"]. On Aceptar, external users, flagged by Session["EsUsuarioExterno"], are
 * identified by document type and number; others are identified by employee code. Both paths check
 * the current password, then check the new password against its confirmation, then store the new
 * password. An empty string from a check means it passed; any other text is shown as the message.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EvbeLio.EL.BD;

namespace EvbeLio.EL
{
    public partial class CambioClaveUC : System.Web.UI.UserControl
    {
        #region Propiedades

        CambioClaveBD CambioClave;
        EVROLIN.HG.BD.Motor Motor;
        string sCodEmpleado;
        #endregion

        private void Page_Load(object sender, EventArgs e)
        {
        }

        private void CambioClaveUC_Init(object sender, EventArgs e)
        {
            // Response.Redirect ends the request, so the read of Session["Usuario"] below runs
            // only when a certificate exists.
            if (Session["Certificado"] == null)
            {
                FormsAuthentication.SignOut();
                Response.Redirect("Ingresar.aspx");
            }
            else
                Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Session["Certificado"]);

            sCodEmpleado = Session["Usuario"].ToString();

        }

        /// <summary>
        /// InitializeComponent must run before base.OnInit, because it attaches CambioClaveUC_Init
        /// to the Init event that base.OnInit raises.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            // 
            // CambioClaveUC
            // 
            this.Init += new System.EventHandler(this.CambioClaveUC_Init);
        }

        private void btnAceptar_Click(object sender, EventArgs e)
        {
            CambioClave = new CambioClaveBD(Motor);

            // Session["EsUsuarioExterno"] must hold a bool, because the unboxing cast does not
            // accept null.
            if ((bool)Session["EsUsuarioExterno"])
                CambiarContraExt();
            else
            {
                // se valida que la Clave actual coincida con la base de datos
                string sValidaActual = CambioClave.ValidaClaveActual(sCodEmpleado, Motor.Seguridad.Encriptar(txtClaveActual.Text));

                if (sValidaActual == "")
                {
                    // se valida que se cumplan las condicione de una nueva calve
                    string sValidacion = CambioClave.ValidaClaveNueva(txtClaveNueva.Text, txtConfirmarClave.Text);

                    if (sValidacion == "")
                    {
                        // ENCRIPTADO DE CADENAS PARA ACCESO
                        lblMensaje.Text = sValidacion;
                        // The new password is encrypted the same way as the current one sent to
                        // ValidaClaveActual.
                        sValidacion = CambioClave.AsignarNuevaClave(sCodEmpleado, Motor.Seguridad.Encriptar(txtClaveNueva.Text));
                        lblMensaje.Text = sValidacion;

                        // Success is recognized only by this exact returned text. Any other
                        // message leaves the boxes filled.
                        if (sValidacion == "la clave ha sido cambiada con exito")
                        {
                            txtClaveActual.Text = "";
                            txtClaveNueva.Text = "";
                            txtConfirmarClave.Text = "";
                        }
                    }
                    else
                        lblMensaje.Text = sValidacion;

                }
                else
                    lblMensaje.Text = sValidaActual;


            }
        }

        private void CambiarContraExt()
        {
            // External users are keyed by document type and number taken from the UsuarioExterno
            // session object, not by employee code.
            EvbeLio.HG.Modelo.UsuarioExterno_MH sUsuario = (EvbeLio.HG.Modelo.UsuarioExterno_MH)Session["UsuarioExterno"];
            string sValidaActual = CambioClave.ValidaClaveActualExt(sUsuario.CODTIPODOCUMENTO, sUsuario.NUMERODOCUMENTO, Motor.Seguridad.Encriptar(txtClaveActual.Text));
            if (sValidaActual == "")
            {
                // se valida que se cumplan las condicione de una nueva calve
                string sValidacion = CambioClave.ValidaClaveNueva(txtClaveNueva.Text, txtConfirmarClave.Text);

                if (sValidacion == "")
                {
                    // ENCRIPTADO DE CADENAS PARA ACCESO
                    lblMensaje.Text = sValidacion;
                    sValidacion = CambioClave.AsignarNuevaClaveExt(sUsuario.CODTIPODOCUMENTO, sUsuario.NUMERODOCUMENTO, Motor.Seguridad.Encriptar(txtClaveNueva.Text));
                    lblMensaje.Text = sValidacion;

                    if (sValidacion == "la clave ha sido cambiada con exito")
                    {
                        txtClaveActual.Text = "";
                        txtClaveNueva.Text = "";
                        txtConfirmarClave.Text = "";
                    }
                }
                else
                    lblMensaje.Text = sValidacion;

            }
            else
                lblMensaje.Text = sValidaActual;
        }
    }
}
