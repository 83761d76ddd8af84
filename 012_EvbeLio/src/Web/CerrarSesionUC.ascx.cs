/*
 * Logout control. Clicking the button records an audit entry holding the session user, then ends
 * the session, removes the forms-authentication ticket and sends the browser to Ingresar.aspx. No
 * Init handler creates Motor here, so it is built from the session certificate inside the click
 * handler.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace EvbeLio.Web
{
    public abstract class CerrarSesionUC : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.Button btnCerrar;
        private System.Configuration.AppSettingsReader configurationAppSettings;
        private EVROLIN.HG.BD.Motor Motor;

        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCerrar.Click += new System.EventHandler(this.btnCerrar_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }

        private void btnCerrar_Click(object sender, System.EventArgs e)
        {
            //Pista Auditoria
            if (Motor == null) Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Session["Certificado"]);

            // The audit data is read from Session["Usuario"] before Session.Abandon runs.
            String dataAuditoria = Motor.Auditoria.SerializarObjetoJson(new { Usuario = Session["Usuario"] });
            Motor.Auditoria.Pista("HG", "CerrarSesion", "S", dataAuditoria);


            // Abandon, SignOut and Redirect follow the audit entry; Response.Redirect ends the
            // request.
            Session.Abandon();
            FormsAuthentication.SignOut();
            Response.Redirect("Ingresar.aspx");
        }
    }
}
