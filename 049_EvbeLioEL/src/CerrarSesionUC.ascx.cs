/*
 * Ends the user's session. Init runs whenever the control is loaded, so loading it alone logs the
 * user out. Init writes an audit entry with the session user serialized as JSON, abandons the
 * session, signs out of forms authentication and redirects. When the ActivoLDAP setting is "S",
 * the redirect goes to the session's ReferenciaLDAP address; otherwise it goes to Ingresar.aspx
 * with the entity code. The button handler repeats the sign-out and redirect without the audit
 * entry.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EVROLIN.HG;
using EVROLIN.HG.BD;



namespace EvbeLio.EL
{
    public abstract partial class CerrarSesionUC : System.Web.UI.UserControl
    {
        Motor Motor;
        string sEnt;
        System.Configuration.AppSettingsReader configurationAppSettings;

        private void Page_Load(object sender, EventArgs e)
        {
        }

        private void CerrarSesionUC_Init(object sender, EventArgs e)
        {
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Session["Certificado"]);
            // Kept in a field because btnCerrar_Click builds its redirect from it too.
            sEnt = Motor.Certificado.Entidad.ToString();
            string sReferencia = "";
            string sDatosAuditoria = Motor.Auditoria.SerializarObjetoJson(new { Usuario = Session["Usuario"] });
            Motor.Auditoria.Pista("EL", "CerrarSesion", "S", sDatosAuditoria);

            // Session.Abandon takes effect at the end of the request, so the ReferenciaLDAP
            // session value can still be read below.
            Session.Abandon();
            FormsAuthentication.SignOut();
            configurationAppSettings = new System.Configuration.AppSettingsReader();

            bool activoLdap = false;
            // AppSettingsReader.GetValue throws when the key is missing; the empty catch then
            // leaves LDAP off. Only the exact value "S" turns it on.
            try
            {
                activoLdap = configurationAppSettings.GetValue("ActivoLDAP", typeof(String)).ToString() == "S";
            }
            catch { }

            if (activoLdap)
            {
                sReferencia = Page.Session["ReferenciaLDAP"].ToString();
                Response.Redirect(sReferencia, true);
            }
            else
                Response.Redirect("Ingresar.aspx?Ent=" + sEnt);

        }

        #region Web Form Designer generated code
        /// <summary>
        /// Init handlers are attached before base.OnInit raises Init, so the logout in
        /// CerrarSesionUC_Init runs.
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
            this.btnCerrar.Click += new System.EventHandler(this.btnCerrar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.CerrarSesionUC_Init);
            
        }
        #endregion

        private void btnCerrar_Click(object sender, EventArgs e)
        {
            string sReferencia = "";
            Session.Abandon();
            FormsAuthentication.SignOut();

            configurationAppSettings = new System.Configuration.AppSettingsReader();

            bool activoLdap = false;
            try
            {
                activoLdap = configurationAppSettings.GetValue("ActivoLDAP", typeof(String)).ToString() == "S";
            }
            catch { }

            if (activoLdap)
            {
                sReferencia = Page.Session["ReferenciaLDAP"].ToString();
                Response.Redirect(sReferencia, true);
            }
            else
                Response.Redirect("Ingresar.aspx?Ent=" + sEnt);
        }

        /// <summary>
        /// The class is abstract, so only a derived type can call this constructor.
        /// </summary>
        protected CerrarSesionUC()
        {
        }
    }

}
