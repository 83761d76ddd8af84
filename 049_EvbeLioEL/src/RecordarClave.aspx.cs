using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.EL.BD;
using System.Net.Mail;
using EVROLIN.HG.Proceso;

namespace EvbeLio.EL
{
    public partial class RecordarClave : System.Web.UI.Page
    {
        private string sEnt;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // When Ent is absent, sEnt keeps its previous value, which is null on a new request.
            if (Page.Request.Params["Ent"] != null)
                sEnt = Page.Request.Params["Ent"];
        }

        private void Ingresar_Init(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// InitializeComponent must run before base.OnInit raises Init, or Ingresar_Init and
        /// Page_Load would never be attached.
        /// </summary>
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
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.Ingresar_Init);
        }
    }
}
