/*
 * Hooks BeginRequest and checks each query-string value against a regular expression read from the
 * VALIDAXSS app setting. On the first match it writes a script that shows a message and sends the
 * browser to Default.aspx, then completes the request. After the check it raises MiEvento for any
 * subscribers. ASP.NET has to call Init for the handler to be attached.
 */
using System;
using System.Web;
using System.Text.RegularExpressions;
using EVROLIN.HG.Comun;


namespace EVROLIN.HG.BD
{
    /// <summary>
    /// Módulo HTTP que valida XSS en los parámetros de la petición
    /// </summary>
    public class HttpModulo : IHttpModule
    {
        #region Evento
        public delegate void ControladorEvento(object o, EventArgs e);
        /// <summary>
        /// Backing delegate for MiEvento; it stays null until a handler subscribes.
        /// </summary>
        private ControladorEvento _ManejadorEvento = null;

        public event ControladorEvento MiEvento
        {
            add
            {
                // The custom accessors combine handlers into the private delegate that
                // EmpiezaPeticion invokes.
                _ManejadorEvento += value;
            }
            remove
            {
                _ManejadorEvento -= value;
            }
        }
        #endregion

        #region Metodos
        public void Init(HttpApplication httpApp)
        {
            // Runs the check at the start of every request this application handles.
            httpApp.BeginRequest += new EventHandler(EmpiezaPeticion);
        }

        public void Dispose()
        {
        }

        public void EmpiezaPeticion(Object o, EventArgs e)
        {
            #region Validación XSS
            //Verifica la url de llamado del servicio 
            HttpApplication app = o as HttpApplication;

            String ValidaXSS = HG.Comun.UtilHG.LeerAppSettings("VALIDAXSS", "");
            String MensajeErrorXSS = "Pagina No Encontrada: Es posible que la dirección no se haya escrito correctamente.";
            // The pattern is built on every request, so a change to the setting takes effect
            // without restarting the module.
            Regex xss = new Regex(ValidaXSS);
            //Verifica si viene atributos en la url, para verificar el Xss
            if (HttpContext.Current.Request.QueryString.Count > 0)
            {
                String idControl = "";

                try
                {
                    // When IdControl is absent the indexer yields null and ToString throws; the
                    // empty catch swallows that and idControl stays "".
                    idControl = HttpContext.Current.Request.QueryString["IdControl"].ToString();
                }
                catch { }

                // Walks the values by index, so duplicate keys are each checked.
                for (int i = 0; i < HttpContext.Current.Request.QueryString.Count; i++)
                {
                    //Detecta XSS en atributos 
                    if (xss.IsMatch(HttpContext.Current.Request.QueryString[i].ToString()) == true)
                    {
                        HttpContext.Current.Response.Write("<script>alert(\"" + MensajeErrorXSS + "\");</script>");
                        HttpContext.Current.Response.Write("<script>window.location = \"Default.aspx\";</script>");
                        // CompleteRequest skips the later pipeline stages, but this method still
                        // goes on to raise MiEvento.
                        HttpContext.Current.ApplicationInstance.CompleteRequest();
                        // Stops at the first match, so the script is written only once.
                        break;
                    }

                }
            }
            #endregion

            // Raised with this module as sender and null arguments, even when the request was
            // completed above.
            if (_ManejadorEvento != null) _ManejadorEvento(this, null);
        }
        #endregion
    }
}
