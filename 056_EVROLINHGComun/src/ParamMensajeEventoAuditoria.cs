/*
 * Holds an audit event's message and data and builds dotted event type names.
 */
namespace EVROLIN.HG.Comun
{
    using System.Configuration;

    public class ParamMensajeEventoAuditoria
    {
        private string appIdConfig;

        public string Mensaje { get; set; }

        public string Data { get; set; }

        /// <summary>
        /// Reads AppID from appSettings on every call and joins it with the four arguments by dots,
        /// e.g. "APP.C.M.A.X".
        /// </summary>
        public string MensajeTipoEstandar(string CodConexion, string CodModulo, string ModuloAuditoria, string Accion)
        {
            AppSettingsReader rdr = new AppSettingsReader();
            appIdConfig = rdr.GetValue("AppID", typeof(string)).ToString();

            return appIdConfig + "." + CodConexion + "." + CodModulo + "." + ModuloAuditoria + "." + Accion;
        }
    }
}
