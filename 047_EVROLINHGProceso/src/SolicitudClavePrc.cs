/*
 * Manages password-recovery requests stored through SolicitudClaveBD. Most methods pass straight
 * through to it. SolicitarCambioContrasena builds a recovery link that carries a fresh random
 * token and stores a request that stays active for a configured number of days.
 */
using System;
using System.Configuration;
using System.Web;
using EVROLIN.HG.BD;
using static EVROLIN.HG.BD.SolicitudRecuperarClaveDs;

namespace EVROLIN.HG.Proceso
{
    public class SolicitudClavePrc : BasePrc
    {
        public SolicitudClaveBD bdSolicitud;

        public SolicitudClavePrc(Motor Motor) : base(Motor)
        {
            bdSolicitud = new SolicitudClaveBD(Motor);
        }

        /// <summary>
        /// The order matters: Seleccionar loads the row into the BD object, and DataSourceSolicitud
        /// then returns that loaded row.
        /// </summary>
        public SOLICITUDRECUPERARCLAVE_THRow SeleccionarToken(string Token)
        {
            bdSolicitud.Seleccionar(Token);
            SOLICITUDRECUPERARCLAVE_THRow Solicitud_m = bdSolicitud.DataSourceSolicitud;
            return Solicitud_m;
        }

        public void Insertar(string CodToken, decimal CodEmpleado, DateTime FechaIni, DateTime FechaFin, string Activo, string TipoProceso)
        {
            bdSolicitud.Insertar(CodToken, CodEmpleado, FechaIni, FechaFin, Activo, TipoProceso);
        }

        public void ActualizarEmpleado(decimal CodEmpleado, string Clave)
        {
            bdSolicitud.ActualizarContrasenaEmpleado(CodEmpleado, Clave);
        }

        public void ActualizarEstadoSolicitud(decimal Secuencia, string CodToken, string Activo)
        {
            bdSolicitud.ActualizarEstadoSolicitud(Secuencia, CodToken, Activo);
        }

        public string SolicitarCambioContrasena(decimal CodEmpleado, string Ent, string TipoProceso)
        {
            string UrlBase = "", url;
            // The "N" format gives 32 hex digits with no hyphens, so the token can sit in the
            // query string as is.
            string Token = Guid.NewGuid().ToString("N");

            string WebBase = string.Empty;
            Uri baseUri = null;

            if (ConfigurationManager.AppSettings["UrlBaseHumanoEL"] != null && !string.IsNullOrWhiteSpace(ConfigurationManager.AppSettings["UrlBaseHumanoEL"].ToString()))
            {
                WebBase = ConfigurationManager.AppSettings["UrlBaseHumanoEL"].ToString();
                // Only one trailing slash is removed, so that the "/RecordarClave.aspx" appended
                // later does not double it.
                if (WebBase.EndsWith("/"))
                    WebBase = WebBase.Remove(WebBase.Length - 1);

                baseUri = new Uri(WebBase);
            }
            else
            {
                // Without UrlBaseHumanoEL, the link is rebuilt from the current request, and only
                // for local requests; any other request throws. The host root is joined with
                // ApplicationPath.
                if (!HttpContext.Current.Request.IsLocal)
                    throw new ConfigurationErrorsException("Debe configurar UrlBaseHumanoEL para generar el enlace de recuperación de clave.");

                var pathWeb = HttpContext.Current.Request.Url.PathAndQuery;
                var rootWeb = HttpContext.Current.Request.Url.AbsoluteUri.Replace(pathWeb, "/");
                var app = new Uri(rootWeb);
                var basePath = HttpContext.Current.Request.ApplicationPath;
                baseUri = new Uri(app, basePath);
            }

            UrlBase = baseUri + "/RecordarClave.aspx?Ent=" + Ent + "&Id=" + Token;
            url = UrlBase;
            using (SolicitudClavePrc SolicitudPrc = new SolicitudClavePrc(Motor))
            {
                // Configuration entry 6073 gives the lifetime in days and defaults to "0", which
                // makes the request expire at the moment it is created.
                double DiasSolicitud = double.Parse(Motor.LeerConfiguracion(6073, "0"));
                DateTime FechaFin = DateTime.Now.AddDays(DiasSolicitud);
                SolicitudPrc.Insertar(Token, CodEmpleado, DateTime.Now, FechaFin, "S", TipoProceso);
            }

            return url;
        }
    }
}
