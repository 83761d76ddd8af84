#region Using
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
#endregion
namespace EvbeLio.EL
{
    /// <summary>
    /// Configures Web API, MVC areas, filters, routes and bundles at start, and adjusts the date
    /// culture on every request.
    /// </summary>
    public class Global : System.Web.HttpApplication
    {

        public Global()
        {
            InitializeComponent();
        }

        protected void Application_Start(object sender, EventArgs e)
        {
            // Register WebApi Configs
            System.Web.Http.GlobalConfiguration.Configure(WebApiConfig.Register);
            // Web API is configured before the MVC routes, so its routes sit earlier in the route
            // table and are matched first.
            System.Web.Mvc.AreaRegistration.RegisterAllAreas();
            FilterConfig.RegisterGlobalFilters(System.Web.Mvc.GlobalFilters.Filters);
            RouteConfig.RegisterRoutes(System.Web.Routing.RouteTable.Routes);
            BundleConfig.RegisterBundles(System.Web.Optimization.BundleTable.Bundles);
        }

        protected void Session_Start(object sender, EventArgs e)
        {
            // Every new session starts marked as not logged in.
            Session["LoggedIn"] = "No";
        }

        protected void Application_BeginRequest(object sender, EventArgs e)
        {
            //@26_21/05/2019_se adiciona con este codigo el formato fecha corto para que todos los componentes visuales queden sin efecto
            // en la forma en que como se presente la fecha, esto en tanto y en cuanto no se suministre el código del idioma. Identificador: 25
            System.Globalization.CultureInfo cultureInfo = (System.Globalization.CultureInfo)System.Threading.Thread.
                CurrentThread.CurrentCulture.Clone();
            // The culture is cloned because the thread culture can be read-only, and
            // DateTimeFormat cannot be changed on a read-only instance. It is set on each request
            // because requests run on pooled threads. A missing or blank FormatoFechaCorto keeps
            // the current pattern. The pattern drives ToShortDateString and DateTime.Parse,
            // including the date boxes in EvaluacionUC.
            if (System.Configuration.ConfigurationManager.AppSettings["FormatoFechaCorto"] != null &&
                !string.IsNullOrWhiteSpace(System.Configuration.ConfigurationManager.AppSettings["FormatoFechaCorto"].ToString()))
            {
                cultureInfo.DateTimeFormat.ShortDatePattern = System.Configuration.ConfigurationManager.
                    AppSettings["FormatoFechaCorto"].ToString();
            }
            System.Threading.Thread.CurrentThread.CurrentCulture = cultureInfo;
        }

        protected void Application_EndRequest(object sender, EventArgs e)
        {

        }

        protected void Application_AuthenticateRequest(object sender, EventArgs e)
        {

        }

        protected void Application_Error(object sender, EventArgs e)
        {

        }
        protected void Session_End(object sender, EventArgs e)
        {

        }

        protected void Application_End(object sender, EventArgs e)
        {

        }

        #region Código generado por el Diseñador de componentes

        //NOTA: el Diseñador de componentes necesita el siguiente procedimiento
        //Puede modificarse utilizando el Diseñador de componentes.

        //No se puede modificar utilizando el editor de código.
        //Descriptor y cargador de atributos de anotación generados
        private void InitializeComponent()
        {
        }
        #endregion
    }
}
