/*
 * Sends e-mail over SMTP with MailKit, choosing its settings once at construction. The constructor
 * reads the first SMTP configuration row from the database context. With no row it falls back to
 * application settings, with a non-OAuth row it uses that row's credentials, and with an OAuth row
 * it takes client-credential data. Each send builds a MimeMessage from the request, opens and
 * authenticates a new SmtpClient from those settings, sends, and disconnects. SendEmailAsync and
 * SendEmail differ only in the send call.
 */
using Microsoft.AspNetCore.Http;
using MimeKit;
using MailKit.Net.Smtp;
using MailKit;
using MailKit.Security;
using FendaNo.Modelo.Email;
using FendaNo.Comun;
using FendaNo.BD;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.Proceso.Email
{
    public class MailService : IMailService
    {
        /// <summary>
        /// Set once by ConfigurarServicio in the constructor. Later methods rely on it being
        /// non-null, hence the null-forgiving operators.
        /// </summary>
        private MailSettings? _mailSettings;

        public MailService(Motor motor)
        {
            ConfigurarServicio(motor);
        }

        private void ConfigurarServicio(Motor motor)
        {
            // Only the first row counts. When the table is empty, configuracion is null and
            // esOAuth is false, so the fallback to application settings runs.
            var configuracion = motor.AHContexto.ConfiguracionSMTP_MH.FirstOrDefault();

            // Only the exact value "S" selects OAuth; null, "N", a lowercase "s" or any other
            // value goes to the traditional branch.
            bool esOAuth = configuracion?.ESOAUTH == "S";

            if (!esOAuth)
            {
                if (configuracion == null)
                {
                    // With no database row, settings come from application configuration, with
                    // certificate validation on and StartTls.
                    _mailSettings = new MailSettings
                    {
                        Mail = motor.Settings.MailSettings.Mail,
                        DisplayName = motor.Settings.MailSettings.DisplayName,
                        Password = motor.Settings.MailSettings.Password,
                        Host = motor.Settings.MailSettings.Host,
                        Port = motor.Settings.MailSettings.Port,
                        EsOAuth = false,
                        ValidarCertificado = true,
                        TlsMode = (int)MailKit.Security.SecureSocketOptions.StartTls // Usa el valor directamente
                    };
                }
                else
                {
                    
                    // TLSMODE is converted to int and must match a SecureSocketOptions member. A
                    // value such as 99 throws here instead of failing later at Connect.
                    if (!Enum.IsDefined(typeof(MailKit.Security.SecureSocketOptions), Convert.ToInt32(configuracion.TLSMODE)))
                    {
                        throw new ApplicationException($"El valor de TlsMode '{configuracion.TLSMODE}' no es válido.");
                    }

                    // Validar valores requeridos para autenticación tradicional
                    if (string.IsNullOrWhiteSpace(configuracion.SMTPDISPLAYNAME) ||
                        string.IsNullOrWhiteSpace(configuracion.SMTPPASSWORD) ||
                        configuracion.SMTPPORT == null)
                    {
                        throw new ApplicationException("Faltan configuraciones para autenticación tradicional.");
                    }

                    // Certificate validation follows the row's VALIDARCERTIFICADO flag and is on
                    // only for "S". TlsMode is kept as an int and cast back to SecureSocketOptions
                    // when connecting.
                    _mailSettings = new MailSettings
                    {
                        Mail = configuracion.SMTPMAIL,
                        DisplayName = configuracion.SMTPDISPLAYNAME,
                        Password = configuracion.SMTPPASSWORD,
                        Host = configuracion.SMTPHOST,
                        Port = Convert.ToInt32(configuracion.SMTPPORT!.Value),
                        EsOAuth = false,
                        ValidarCertificado = configuracion.VALIDARCERTIFICADO == "S",
                        TlsMode = Convert.ToInt32(configuracion.TLSMODE) // Usa el valor directamente
                    };
                }
            }
            else
            {
                if (configuracion == null)
                {
                    throw new ApplicationException("No se encontraron las configuraciones para envío de correos con OAuth.");
                }

                // Same TlsMode check as the traditional branch, so an invalid value fails at
                // construction.
                if (!Enum.IsDefined(typeof(MailKit.Security.SecureSocketOptions), Convert.ToInt32(configuracion.TLSMODE)))
                {
                    throw new ApplicationException($"El valor de TlsMode '{configuracion.TLSMODE}' no es válido.");
                }

                // Validar valores requeridos para OAuth
                if (string.IsNullOrWhiteSpace(configuracion.OAUTHCLIENTID) ||
                    string.IsNullOrWhiteSpace(configuracion.OAUTHCLIENTSECRET) ||
                    string.IsNullOrWhiteSpace(configuracion.OAUTHTENANTID))
                {
                    throw new ApplicationException("Faltan configuraciones para autenticación con OAuth.");
                }

                // No host, port or password is stored here. ConfigurarSmtp connects to the Office
                // 365 endpoint and authenticates with a token obtained from these client values.
                _mailSettings = new MailSettings
                {
                    Mail = configuracion.SMTPMAIL,
                    EsOAuth = true,
                    OAuthClientId = configuracion.OAUTHCLIENTID,
                    OAuthClientSecret = configuracion.OAUTHCLIENTSECRET,
                    OAuthTenantId = configuracion.OAUTHTENANTID,
                    ValidarCertificado = configuracion.VALIDARCERTIFICADO == "S",
                    TlsMode = Convert.ToInt32(configuracion.TLSMODE) // Usa el valor directamente
                };
            }
        }

        /// <summary>
        /// Sender and From both use the configured mailbox. To takes the single address in ToEmail,
        /// and MailboxAddress.Parse throws on a malformed address.
        /// </summary>
        private void ConfigurarMimeMessage(MimeMessage email, MailRequest mailRequest)
        {
            email.Sender = MailboxAddress.Parse(_mailSettings!.Mail);
            email.From.Add(new MailboxAddress(_mailSettings.DisplayName, _mailSettings.Mail));
            email.To.Add(MailboxAddress.Parse(mailRequest.ToEmail));
            email.Subject = mailRequest.Subject;

            var builder = new BodyBuilder();

            if (mailRequest.Attachments != null)
            {
                foreach (var file in mailRequest.Attachments)
                {
                    // Zero-length attachments are skipped. Each of the rest is copied fully into
                    // memory and attached under its own file name and content type.
                    if (file.Length > 0)
                    {
                        byte[] fileBytes;
                        using (var ms = new MemoryStream())
                        {
                            file.CopyTo(ms);
                            fileBytes = ms.ToArray();
                        }
                        builder.Attachments.Add(file.FileName, fileBytes, ContentType.Parse(file.ContentType));
                    }
                }
            }

            // The body is always sent as HTML. ToMessageBody produces a multipart body when
            // attachments were added.
            builder.HtmlBody = mailRequest.Body;
            email.Body = builder.ToMessageBody();
        }

        /// <summary>
        /// Leaves the client connected and authenticated, ready to send. Exceptions from Connect or
        /// Authenticate reach the caller before any message goes out.
        /// </summary>
        private void ConfigurarSmtp(SmtpClient smtp)
        {
            if (!_mailSettings!.ValidarCertificado && !_mailSettings.EsOAuth)
            {
                // Omitir la validación del certificado SSL solo para este cliente y un servidor SMTP propio
                smtp.ServerCertificateValidationCallback =
                    (sender, certificate, chain, sslPolicyErrors) => true;
            }
            if (System.Net.ServicePointManager.SecurityProtocol != System.Net.SecurityProtocolType.SystemDefault)
            {
                // Establecer TLS 1.2
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            }

            // A new token is fetched for every connection, and the call blocks until
            // ObtenerTokenOAuth completes. The configured TlsMode is still applied to the fixed
            // Office 365 host and port 587.
            if (_mailSettings!.EsOAuth)
            {
                // Obtener el token OAuth de forma asincrónica
                var oauthToken = ObtenerTokenOAuth().GetAwaiter().GetResult();

                smtp.Connect("smtp.office365.com", 587, (MailKit.Security.SecureSocketOptions)_mailSettings.TlsMode);

                // XOAUTH2 authentication pairs the configured mailbox with the access token.
                var oauth2 = new MailKit.Security.SaslMechanismOAuth2(_mailSettings.Mail, oauthToken);
                smtp.Authenticate(oauth2);
            }
            else
            {
                // Plain login on the configured host and port, using the mailbox address as the
                // user name.
                smtp.Connect(_mailSettings.Host, _mailSettings.Port, (MailKit.Security.SecureSocketOptions)_mailSettings.TlsMode);
                smtp.Authenticate(_mailSettings.Mail, _mailSettings.Password);
            }
        }

        /// <summary>
        /// Uses the OAuth 2.0 client-credentials grant against the tenant's Microsoft identity
        /// token endpoint and requests the Outlook default scope.
        /// </summary>
        private async Task<string> ObtenerTokenOAuth()
        {
            // Endpoint de autenticación de Office 365
            var tokenEndpoint = $"https://login.microsoftonline.com/{_mailSettings!.OAuthTenantId}/oauth2/v2.0/token";

            using var httpClient = new HttpClient();

            var parametros = new Dictionary<string, string>
            {
                { "client_id", _mailSettings.OAuthClientId },
                { "client_secret", _mailSettings.OAuthClientSecret },
                { "scope", "https://outlook.office365.com/.default" },
                { "grant_type", "client_credentials" }
            };

            var respuesta = await httpClient.PostAsync(tokenEndpoint, new FormUrlEncodedContent(parametros));
            // The body is read before the status check so that the server's error text can go into
            // the exception.
            var contenido = await respuesta.Content.ReadAsStringAsync();

            if (!respuesta.IsSuccessStatusCode)
            {
                throw new ApplicationException("Error al obtener token OAuth: " + contenido);
            }

            using var doc = System.Text.Json.JsonDocument.Parse(contenido);

            // Throws if the JSON has no access_token property. Invalid JSON already made Parse
            // throw, and a JSON null token throws on the return below.
            if (!doc.RootElement.TryGetProperty("access_token", out var tokenElement))
            {
                throw new ApplicationException("La respuesta OAuth no contiene 'access_token'. Respuesta: " + contenido);
            }

            return tokenElement.GetString()
                ?? throw new ApplicationException("El token OAuth recibido es nulo.");
        }

        public async Task SendEmailAsync(MailRequest mailRequest)
        {
            // The message and client are disposed when the method ends, even if sending throws.
            using var email = new MimeMessage();
            using var smtp = new SmtpClient();

            ConfigurarMimeMessage(email, mailRequest);
            ConfigurarSmtp(smtp);

            await smtp.SendAsync(email);
            // Disconnect(true) sends QUIT first, and it runs only after a successful send.
            // Otherwise disposal closes the client.
            smtp.Disconnect(true);
        }

        /// <summary>
        /// Synchronous twin of SendEmailAsync, with the same order: build the message, then connect
        /// and authenticate, then send.
        /// </summary>
        public void SendEmail(MailRequest mailRequest)
        {
            using var email = new MimeMessage();
            using var smtp = new SmtpClient();

            ConfigurarMimeMessage(email, mailRequest);
            ConfigurarSmtp(smtp);

            smtp.Send(email);
            smtp.Disconnect(true);
        }
    }
}
