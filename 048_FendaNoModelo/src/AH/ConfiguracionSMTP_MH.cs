/*
 * Holds mail server settings: host, optional port, sender account and display name, plus an S/N
 * switch for OAuth with its client and tenant fields, and TLS options.
 */
namespace FendaNo.Modelo.AH
{
    public class ConfiguracionSMTP_MH
    {
        public string SMTPHOST { get; set; }
        /// <summary>
        /// Nullable, so a row may carry no port at all.
        /// </summary>
        public decimal? SMTPPORT { get; set; }
        public string SMTPMAIL { get; set; }
        public string SMTPPASSWORD { get; set; }
        public string SMTPDISPLAYNAME { get; set; }
        /// <summary>
        /// OAuth habilitado: S/N
        /// </summary>
        public string ESOAUTH { get; set; }
        public string OAUTHCLIENTID { get; set; }
        public string OAUTHCLIENTSECRET { get; set; }
        public string OAUTHTENANTID { get; set; }
        /// <summary>
        /// Validar certificado TLS: S/N
        /// </summary>
        public string VALIDARCERTIFICADO { get; set; }
        public decimal TLSMODE { get; set; }
    }
}
