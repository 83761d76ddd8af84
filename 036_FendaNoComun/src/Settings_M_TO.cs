/*
 * Flat settings holder in which every member is a string, including the ones that look numeric or
 * boolean.
 */
namespace FendaNo.Comun
{
    public class Settings_M_TO
    {
        public string UrlEndpointBasePrestacion { get; set; }
        /// <summary>
        /// IntentosMaximos and TiempoEsperaPolly must be converted to integers before they can feed
        /// PollyConfig.ObtenerPoliticaReintentos, which takes ints.
        /// </summary>
        public string IntentosMaximos { get; set; }
        public string TiempoEsperaPolly { get; set; }
        public string UriPrestacionLogin { get; set; }
        public string UsaBDFOMAG { get; set; }        
        public string UriAccionEsquemaPensionados { get; set; }
        public string CorreoSmtpServer { get; set; }
        public string CorreoSendUserName { get; set; }
        public string CorreoSendPassword { get; set; }
        public string CorreoFrom { get; set; }
        public string CorreoCCO { get; set; }
        public string CorreoFromRealName { get; set; }        
        /// <summary>
        /// The port, like CorreoSSL, arrives as text and needs conversion before it can be used as
        /// a number or a flag.
        /// </summary>
        public string CorreoSmtpServerPort { get; set; }
        public string MetodoEnvio { get; set; }
        public string CorreoSSL { get; set; }
        public string SecurityProtocol { get; set; }
        public string UriTieneVinculacionInactiva { get; set; }
        public string NASUsuario { get; set; }
        public string NASClave { get; set; }
        public string NASServidor { get; set; }
        public string CodConexion { get; set; }
        public string UriUltimaAfiliacion { get; set; }
        public string RadicadoPorOficio { get; set; }


    }
}
