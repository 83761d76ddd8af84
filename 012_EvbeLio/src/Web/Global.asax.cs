/*
 * Sets up the ASP.NET MVC application and handles its lifecycle events. At startup it registers
 * areas, routes, global filters and the MotorVistasPersonalizado view engine, then logs the start.
 * On every request it builds a copy of the thread's culture, applies date, time and decimal
 * formats from appSettings, and installs the copy on the current thread. Unhandled errors are
 * logged and then cleared. The oLog logger is shared by the start, error and end handlers.
 */
using log4net;
using System;
using System.Globalization;
using System.Threading;
using System.Configuration;
using System.Web.Optimization;
using System.Web.Mvc;
using System.Web.Routing;
using Humano;


using System.Web;

namespace EvbeLio.Web
{

    public class Global : System.Web.HttpApplication
    {

        /// <summary>
        /// Set when the instance is built, so the error and end handlers have a logger even on
        /// instances that never run Application_Start.
        /// </summary>
        private ILog oLog = LogManager.GetLogger("EvbeLio");


        public Global()
        {
            InitializeComponent();
        }

        protected void Application_Start(object sender, EventArgs e)
        {
            System.Web.Mvc.AreaRegistration.RegisterAllAreas();

            RouteConfig.RegisterRoutes(RouteTable.Routes);
            FilterConfig.RegisterGlobalFilters(System.Web.Mvc.GlobalFilters.Filters);
            
            // Registrar el Motor Personalizado
            ViewEngines.Engines.Add(new MotorVistasPersonalizado());


            // Log debug
            this.oLog = LogManager.GetLogger("EvbeLio");
            oLog.Info("Inicio aplicacion");


        }

        protected void Session_Start(Object sender, EventArgs e)
        {
        }

        protected void Application_BeginRequest(Object sender, EventArgs e)
        {
            // The culture is cloned because the current culture can be read-only, and changing a
            // read-only culture throws.
            CultureInfo ci = (CultureInfo)Thread.CurrentThread.CurrentCulture.Clone();
            // Formato fecha
            if (ConfigurationManager.AppSettings["FormatoFechaCorto"] != null && !string.IsNullOrWhiteSpace(ConfigurationManager.AppSettings["FormatoFechaCorto"].ToString()))
            {
                ci.DateTimeFormat.ShortDatePattern = ConfigurationManager.AppSettings["FormatoFechaCorto"].ToString();
            }
            // Formato hora
            if (ConfigurationManager.AppSettings["FormatoHoraCorto"] != null && !string.IsNullOrWhiteSpace(ConfigurationManager.AppSettings["FormatoHoraCorto"].ToString()))
            {
                ci.DateTimeFormat.ShortTimePattern = ConfigurationManager.AppSettings["FormatoHoraCorto"].ToString();
            }
            // Separador Fecha
            if (ConfigurationManager.AppSettings["FormatoFechaSeparador"] != null && !string.IsNullOrWhiteSpace(ConfigurationManager.AppSettings["FormatoFechaSeparador"].ToString()))
            {
                ci.DateTimeFormat.DateSeparator = ConfigurationManager.AppSettings["FormatoFechaSeparador"].ToString();
            }
            // Separador Decimal
            if (ConfigurationManager.AppSettings["FormatoDecimalSeparador"] != null && !string.IsNullOrWhiteSpace(ConfigurationManager.AppSettings["FormatoDecimalSeparador"].ToString()))
            {
                // Currency and number separators get the same value, so plain numbers and money
                // format and parse alike on this thread.
                ci.NumberFormat.CurrencyDecimalSeparator = ConfigurationManager.AppSettings["FormatoDecimalSeparador"].ToString();
                ci.NumberFormat.NumberDecimalSeparator = ConfigurationManager.AppSettings["FormatoDecimalSeparador"].ToString();
            }

            // Only this request's thread is changed; CurrentUICulture stays as it was.
            Thread.CurrentThread.CurrentCulture = ci;

        }

        protected void Application_EndRequest(Object sender, EventArgs e)
        {

        }

        protected void Application_AuthenticateRequest(Object sender, EventArgs e)
        {

        }

        protected void Application_Error(Object sender, EventArgs e)
        {
            // GetBaseException gives the innermost exception, so the log shows the root cause
            // rather than a wrapper.
            Exception oException = Server.GetLastError().GetBaseException();
            string info = "Error procesado en evento Application_Error";
            info += "\nError en: " + Request.Url.ToString();
            info += "\nMensaje Error:" + oException?.Message.ToString();
            info += "\nStack Trace:" + oException?.StackTrace.ToString();

            if (this.oLog != null)
            {
                this.oLog.Error(info);
            }
            // Clearing the error stops ASP.NET from running its default unhandled-error handling
            // after the error is logged.
            Server.ClearError();
        }

        protected void Session_End(Object sender, EventArgs e)
        {

        }

        protected void Application_End(object sender, EventArgs e)
        {
            this.oLog.Info("Fin aplicacion");
        }

        private void InitializeComponent()
        {
        }
    }
}
