/*
 * Application settings object with nested mail and captcha sections. All members are plain
 * settable properties with only the language defaults, so unset values are null, zero or false.
 */
namespace FendaNo.Comun
{
    public class Settings_M
    {
        public string RepoDocumentos { get; set; }
        public string RepoDocumentosRuta { get; set; }
        public string PathDocumentos { get; set; }
        /// <summary>
        /// BDComun casts this integer to EnumProveedorBD; a value matching neither handled provider
        /// makes every BDComun method throw.
        /// </summary>
        public int ProveedorBD { get; set; }
        public int ModoConexion { get; set; }
        public string FMCodConexion { get; set; }
        /// <summary>
        /// Typed as a string, not a bool.
        /// </summary>
        public string UsaBDFOMAG { get; set; }        
        public string ModoConexionApi { get; set; }
        public ClienteHttpConfig ClienteHttpConfig { get; set; }
        public string NASServidor { get; set; }
        public string NASUsuario { get; set; }
        public string NASClave { get; set; }
        public string Esquema { get; set; }

        public string UrlBaseHumanoEL { get; set; }
        public string APIUrl { get; set; }
        public MailSettings MailSettings { get; set; }
        public CaptchaSettings CaptchaSettings { get; set; }

    }

    public class MailSettings
    {
        public string Mail { get; set; }
        public string DisplayName { get; set; }
        public string Password { get; set; }
        public string Host { get; set; }
        public int Port { get; set; }
        public bool EsOAuth { get; set; }
        public string OAuthClientId { get; set; }
        public string OAuthClientSecret { get; set; }
        public string OAuthTenantId { get; set; }
        public bool ValidarCertificado { get; set; }
        /// <summary>
        /// An integer rather than an enum, so its meaning rests with the code that reads it.
        /// </summary>
        public int TlsMode { get; set; }

    }

    public class CaptchaSettings
    {
        public string SiteKey { get; set; }
        public string SecretKey { get; set; }
    }
}
