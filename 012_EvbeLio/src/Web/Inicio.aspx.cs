using EVROLIN.HG.Web;
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace EvbeLio.Web
{
    /// <summary>
    /// Home page control. It opts out of navigation, and the note area is shown or hidden per
    /// request from configuration.
    /// </summary>
    public class Inicio : EVROLIN.HG.Web.IUserControl
    {
        protected Panel HG_Nota_Contenedor;

        private EVROLIN.HG.BD.Motor Motor;

        protected EVROLIN.HG.Web.NotaCrearUC NotaCrearUC;

        /// <summary>
        /// Implementacion del metodo Configuracion
        /// que es abstracta heredada de HG.Web.Control
        /// la implementacion es obligatorea para
        /// cada control que hereda de HG.Web.Control
        /// 
        /// </summary>
        /// 
        public override void Configuracion()
        {
            NoImplementaNavegacion();
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            this.Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
            // The note area stays visible unless configuration entry 6237 reads exactly "N".
            if (Motor.LeerConfiguracion(6237,"N").Equals("N"))
                 HG_Nota_Contenedor.Visible = false;
        }  

    }
}
