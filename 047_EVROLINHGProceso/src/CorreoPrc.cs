/*
 * Manages a database queue of outgoing email: pending requests and direct calls become queued
 * rows, and each row is sent and then deleted once the send succeeds. Configurar must run before
 * any send, because it fills the shared connection fields. It reads them from a single
 * CONFIGURACIONSMTP_TH row when the main configuration flag says to use that table, and from
 * application settings otherwise. Enviar picks a sender from MetodoEnvio: method 1 uses
 * System.Web.Mail and method 2 uses System.Net.Mail. Both switch to a Microsoft Graph sendMail
 * call with an app-only token when OAUTH is "S". For each row, the send, the queue deletion and
 * the commit run inside one Motor transaction, followed by an audit entry.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Text;

using System.IO;
using EVROLIN.HG.Comun;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security;
using System.Net.Mail;
using System.Net;
using System.Web.Security;
using System.Security.Policy;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using Newtonsoft.Json;

namespace EVROLIN.HG.Proceso
{
    /// <summary>
    /// Derives from BasePrc, which supplies the Motor used here for transactions, configuration
    /// reads, the global sequence and auditing.
    /// </summary>
    public class CorreoPrc : BasePrc
    {
        /// <summary>
        /// Shared data-access object. Each Cargar call on it reloads its dsCorreo tables, so a
        /// reload replaces the rows that any other method is reading from the same object.
        /// </summary>
        private EVROLIN.HG.BD.CorreoBD bdCorreo;
        /// <summary>
        /// Holds the message of the last send failure caught by EnviarCorreo2 or
        /// EnviarCorreoConAdjunto, which record the error here instead of throwing.
        /// EnviarCorreoElUsuarioExt checks it after sending so that a swallowed failure becomes an
        /// exception.
        /// </summary>
        public String MensajeError { get; set; }
        /// <summary>
        /// Configurar writes the connection and sender fields below and the send methods read them.
        /// An initial value remains only where Configurar does not reach that field or where its
        /// read fails and the exception is just logged.
        /// </summary>
        private String sSmtpServer = "";
        private String sSendUserName = "";
        private String sSendPassword = "";
        private String sFrom = "";
        private String sFromRealName = "";
        private String sCCO = "";
        /// <summary>
        /// Stored as text and parsed with int.Parse when an SmtpClient is built. A non-numeric port
        /// therefore fails at send time, inside the per-row try.
        /// </summary>
        private String sPortSmtp = "25";
        /// <summary>
        /// Selects the sender in Enviar. "1" runs Enviar1 and "2" runs the System.Net.Mail path.
        /// Any other number throws ArgumentOutOfRangeException, and non-numeric text throws
        /// FormatException from int.Parse. Both errors occur after Configurar but before any queued
        /// mail is loaded.
        /// </summary>
        private String sMetodoEnvio = "2";
        /// <summary>
        /// Every send path overwrites this from Motor configuration, with "S" as the default,
        /// before reading it. The initial value is therefore never the one that decides
        /// authentication.
        /// </summary>
        private String sRequiereAutentificacion = "S";
        /// <summary>
        /// An empty value or "1" turns on SSL, a one-minute timeout, network delivery and explicit
        /// credentials on the SmtpClient. Any other value leaves the client's defaults. Enviar1
        /// does not read it.
        /// </summary>
        private String sCorreoSSL = "";
        /// <summary>
        /// "S" forces TLS 1.2 process-wide before an SMTP send. Other values leave
        /// ServicePointManager as it was.
        /// </summary>
        private String sSecurityProtocol = "";

        /// <summary>
        /// "S" routes every send through Microsoft Graph instead of SMTP. Only the table branch of
        /// Configurar assigns it.
        /// </summary>
        private string sOAuth = "";
        /// <summary>
        /// The app's client ID, client secret and tenant, passed to GetAccessToken. Configurar
        /// reads them only when OAUTH is "S".
        /// </summary>
        private string sClientID = "";
        private string sClientSecret = "";
        private string sTenantID = "";

        /// <summary>
        /// Passes the Motor to BasePrc and binds the shared bdCorreo to the same Motor. Queue reads
        /// and deletes therefore go through the object whose transactions the send methods open.
        /// </summary>
        public CorreoPrc(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            bdCorreo = new EVROLIN.HG.BD.CorreoBD(MotorBD);
        }
        /// <summary>
        /// Sends every queued mail with System.Web.Mail, one row at a time, reusing a single
        /// MailMessage whose fields are reassigned for each row. For each row it opens a
        /// transaction, sends, deletes the queue row, commits only if the delete affected exactly
        /// one row, and writes an audit entry. Any failure rolls back and is rethrown, which ends
        /// the loop. Earlier rows stay sent and removed, while the failing row and all later rows
        /// stay queued.
        /// </summary>
        private void Enviar1()
        {
            // Loads all pending rows into the Correo table of bdCorreo.dsCorreo, which the loop
            // below walks.
            bdCorreo.CargarCorreo();
            System.Web.Mail.MailMessage mensaje;
            EVROLIN.HG.BD.CorreoDs.CorreoDataTable dt = (EVROLIN.HG.BD.CorreoDs.CorreoDataTable)bdCorreo.dsCorreo.Tables["Correo"];

            // SmtpMail.SmtpServer is static, so this server applies to every System.Web.Mail send
            // in the process, including every row of this loop.
            System.Web.Mail.SmtpMail.SmtpServer = sSmtpServer;
            mensaje = new System.Web.Mail.MailMessage();
            foreach (EVROLIN.HG.BD.CorreoDs.CorreoRow oFila in dt)
            {
                // The sender is the bare configured address; this path does not use sFromRealName.
                mensaje.From = sFrom;
                mensaje.To = oFila.Para;
                // A blind copy is set only when a CCO address is configured. The Graph branch
                // below does not forward it.
                if (sCCO != "")
                    mensaje.Bcc = sCCO;
                mensaje.Subject = oFila.Asunto;
                // Formato "H" gives an HTML body. Any other value, including an empty one, gives
                // plain text.
                if (oFila.Formato == "H")
                    mensaje.BodyFormat = System.Web.Mail.MailFormat.Html;
                else
                    mensaje.BodyFormat = System.Web.Mail.MailFormat.Text;
                mensaje.Body = oFila.Cuerpo;

                // Read inside the loop, so each row uses the value currently in Motor
                // configuration, with "S" as the default. The console line that follows traces the
                // chosen mode once per row.
                sRequiereAutentificacion = Motor.LeerConfiguracion((int)EVROLIN.HG.Comun.Configuracion.CorreoSmtpRequiereAutentificacion, "S");
                Console.WriteLine("Envio Requiere Autentificacion: " + sRequiereAutentificacion);
                try
                {

                    // The transaction opens before the send. A send failure then rolls back with
                    // the queue row still present, and the delete below is committed only after a
                    // successful send.
                    Motor.BeginTransaction();

                    // With OAUTH "S", the SMTP host, port and credentials are ignored, and the
                    // mail goes out from the sFrom mailbox, which is named in the request path.
                    if (sOAuth == "S")
                    {
                        // GRAPH API
                        // MICROSOFT GRAPH HTTP REQUEST
                        System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                        // A new client with a fresh bearer header is built for each row, so
                        // GetAccessToken runs once per message.
                        HttpClient httpClient = new HttpClient();

                        // Api token de OAUTH
                        string sToken = GetAccessToken(sClientID, sClientSecret, sTenantID);

                        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", sToken);
                        // Asks for JSON responses. StringContent below labels the request body
                        // itself as JSON.
                        httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

                        // Anonymous object that Json.NET serializes into the sendMail body shape:
                        // message.subject, message.body with contentType "HTML" or "Text", and
                        // toRecipients holding one emailAddress. The lowercase property names
                        // become the JSON keys exactly as written.
                        var email = new
                        {
                            message = new
                            {
                                subject = mensaje.Subject,
                                body = new
                                {
                                    contentType = mensaje.BodyFormat == System.Web.Mail.MailFormat.Html ? "HTML" : "Text",
                                    content = mensaje.Body
                                },
                                toRecipients = new[]
                                {
                                    new
                                    {
                                        // Para is sent as a single address string, so each queue
                                        // row has exactly one recipient here.
                                        emailAddress = new
                                        {
                                            address = oFila.Para
                                        }
                                    }
                                }
                            }
                        };

                        // Default Json.NET settings keep the declared property names unchanged in
                        // the output.
                        string requestBody = JsonConvert.SerializeObject(email);
                        var content = new StringContent(requestBody, System.Text.Encoding.UTF8, "application/json");

                        // Realiza la solicitud POST a Graph API
                        HttpResponseMessage result = httpClient.PostAsync("https://graph.microsoft.com/v1.0/users/" + sFrom + "/sendMail", content).GetAwaiter().GetResult();

                        // A non-success status becomes an exception that carries only the reason
                        // phrase. Control then goes to the rollback and rethrow below, and the row
                        // stays queued.
                        if (!result.IsSuccessStatusCode)
                        {
                            throw new System.Exception("Error al enviar correo: " + result.ReasonPhrase);
                        }
                    }
                    else
                    {
                        // These CDO fields tell System.Web.Mail to use basic SMTP authentication
                        // with the configured user name and password.
                        if (sRequiereAutentificacion == "S")
                        {
                            mensaje.Fields["schemas.microsoft.com/cdo/configuration/smtpauthenticate"] = "1";
                            mensaje.Fields["schemas.microsoft.com/cdo/configuration/sendusername"] = sSendUserName;
                            mensaje.Fields["schemas.microsoft.com/cdo/configuration/sendpassword"] = sSendPassword;
                        }
                        // Sends through the static server assigned before the loop.
                        System.Web.Mail.SmtpMail.Send(mensaje);
                    }

                    // The commit happens only when BorrarCorreo returns 1 for this code.
                    if (bdCorreo.BorrarCorreo(oFila.CodCorreo) == 1)
                    {
                        Motor.CommitTransaction();
                    }
                    // The audit entry uses action "D" with the queue code and is written after the
                    // send and delete steps.
                    Motor.Auditoria.Pista("HG", "Correo", "D", "CodCorreo=" + oFila.CodCorreo);
                }
                catch
                {
                    // Rolls back so the row stays queued, then rethrows the original exception to
                    // the caller, which stops the remaining rows.
                    Motor.RollbackTransaction();
                    throw;
                }
            }
        }
        /// <summary>
        /// Method 2 batch: lists all queued codes and sends each one through EnviarCorreo2.
        /// EnviarCorreo2 catches its own failures, so one bad row does not stop the rest.
        /// </summary>
        private void Enviar2()
        {
            // A separate CorreoBD, disposed at the end, holds the list being iterated.
            // EnviarCorreo2 reloads the shared bdCorreo, so iterating that object's table instead
            // would have its rows replaced in the middle of the loop.
            using (var correoBD = new EVROLIN.HG.BD.CorreoBD(Motor))
            {
                correoBD.CargarCorreo();
                EVROLIN.HG.BD.CorreoDs.CorreoDataTable dt = (EVROLIN.HG.BD.CorreoDs.CorreoDataTable)correoBD.dsCorreo.Tables["Correo"];

                foreach (EVROLIN.HG.BD.CorreoDs.CorreoRow oFila in dt)
                {
                    EnviarCorreo2(oFila.CodCorreo);
                }
            }
        }
        /// <summary>
        /// Sends the queued mail for one code through System.Net.Mail or Graph. CargarCorreo2 loads
        /// that code's rows into the shared bdCorreo, and each row gets its own MailMessage and
        /// transaction. A failure is rolled back, reported through UtilHGPrc.EventoCatch and stored
        /// in MensajeError instead of being thrown. Callers learn of it only by checking that
        /// property.
        /// </summary>
        private void EnviarCorreo2(decimal dCodCorreo)
        {
            bdCorreo.CargarCorreo2(dCodCorreo);
            EVROLIN.HG.BD.CorreoDs.CorreoDataTable dt = (EVROLIN.HG.BD.CorreoDs.CorreoDataTable)bdCorreo.dsCorreo.Tables["Correo"];

            // Columns are read by name from each DataRow: PARA, ASUNTO, FORMATO, CUERPO and
            // CODCORREO.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // The message is disposed at the end of each row, after its send.
                using (MailMessage mensaje = new MailMessage())
                {
                    // MailAddress throws FormatException for a malformed address. This line runs
                    // before the try, so that exception leaves the method instead of being
                    // recorded in MensajeError.
                    mensaje.To.Add(new MailAddress(dt.Rows[i]["PARA"].ToString()));
                    // The display name comes from sFromRealName and is used only by SMTP; the
                    // Graph request carries no sender name.
                    mensaje.From = new MailAddress(sFrom, sFromRealName);
                    mensaje.Subject = dt.Rows[i]["ASUNTO"].ToString();
                    // Only "H" marks the body as HTML; every other value is plain text.
                    mensaje.IsBodyHtml = dt.Rows[i]["FORMATO"].ToString() == "H";
                    mensaje.Body = dt.Rows[i]["CUERPO"].ToString();

                    // The row's own code is parsed from text, so the delete and the audit entry
                    // below target exactly this row.
                    decimal iCodCorreo = decimal.Parse(dt.Rows[i]["CODCORREO"].ToString());

                    try
                    {

                        // The transaction covers the send and the queue delete. The
                        // TransaccionActiva checks below commit or roll back only while a
                        // transaction is still open.
                        Motor.BeginTransaction();

                        // Same Graph request as in Enviar1, with the content type taken from
                        // IsBodyHtml and the recipient taken from the PARA column.
                        if (sOAuth == "S")
                        {
                            // GRAPH API
                            // MICROSOFT GRAPH HTTP REQUEST
                            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                            HttpClient httpClient = new HttpClient();

                            // Api token de OAUTH
                            string sToken = GetAccessToken(sClientID, sClientSecret, sTenantID);

                            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", sToken);
                            httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

                            var email = new
                            {
                                message = new
                                {
                                    subject = mensaje.Subject,
                                    body = new
                                    {
                                        contentType = mensaje.IsBodyHtml ? "HTML" : "Text",
                                        content = mensaje.Body
                                    },
                                    toRecipients = new[]
                                    {
                                        new
                                        {
                                            emailAddress = new
                                            {
                                                address = dt.Rows[i]["PARA"].ToString()
                                            }
                                        }
                                    }
                                }
                            };

                            string requestBody = JsonConvert.SerializeObject(email);
                            var content = new StringContent(requestBody, System.Text.Encoding.UTF8, "application/json");

                            // Realiza la solicitud POST a Graph API
                            HttpResponseMessage result = httpClient.PostAsync("https://graph.microsoft.com/v1.0/users/" + sFrom + "/sendMail", content).GetAwaiter().GetResult();

                            // Throwing here sends control to the catch, which rolls back, leaves
                            // the row queued and records the reason phrase.
                            if (!result.IsSuccessStatusCode)
                            {
                                throw new System.Exception("Error al enviar correo: " + result.ReasonPhrase);
                            }
                        }
                        else
                        {
                            // A new SmtpClient is built for each row and disposed after its send,
                            // using the configured host and the port parsed from sPortSmtp.
                            using (System.Net.Mail.SmtpClient smtpServer = new System.Net.Mail.SmtpClient(sSmtpServer, int.Parse(sPortSmtp)))
                            {
                                if (sSecurityProtocol.Equals("S"))
                                {
                                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                                }
                                // An empty sCorreoSSL counts as SSL on. Turning SSL off needs some
                                // other value, for example "0".
                                if (string.IsNullOrWhiteSpace(sCorreoSSL) || sCorreoSSL.Equals("1"))
                                {
                                    smtpServer.EnableSsl = true;
                                    // Timeout is in milliseconds: 60 * 1000 = 60000, which is one
                                    // minute. Outside this branch the client keeps its default
                                    // timeout.
                                    smtpServer.Timeout = 60 * 1000;
                                    smtpServer.DeliveryMethod = SmtpDeliveryMethod.Network;
                                    // Must stay before the Credentials assignment below. Setting
                                    // UseDefaultCredentials replaces the client's credentials, so
                                    // setting it afterwards would drop the configured user.
                                    smtpServer.UseDefaultCredentials = false;
                                }

                                // Read again for each row, with "S" as the default. With "S" the
                                // configured user name and password are attached; otherwise this
                                // code assigns no credentials.
                                sRequiereAutentificacion = Motor.LeerConfiguracion((int)EVROLIN.HG.Comun.Configuracion.CorreoSmtpRequiereAutentificacion, "S");

                                if (sRequiereAutentificacion == "S")
                                    smtpServer.Credentials = new System.Net.NetworkCredential(sSendUserName, sSendPassword);
                                // Blocks until the server accepts the message or throws; the catch
                                // below records either an SmtpException or a connection failure.
                                smtpServer.Send(mensaje);
                            }
                        }

                        // The row is deleted only after a successful send, so failed mail remains
                        // in the queue. The commit happens only when exactly one row was deleted.
                        if (bdCorreo.BorrarCorreo(iCodCorreo) == 1)
                        {
                            if (Motor.TransaccionActiva) Motor.CommitTransaction();
                        }
                        // The audit entry is keyed by the parsed code and uses action "D".
                        Motor.Auditoria.Pista("HG", "Correo", "D", "CodCorreo=" + iCodCorreo.ToString());
                    }
                    catch (Exception ex)
                    {
                        // Failures are not rethrown. After the rollback, the error is logged
                        // through EventoCatch and kept in MensajeError, and the loop moves on to
                        // the next row.
                        if (Motor.TransaccionActiva) Motor.RollbackTransaction();
                        UtilHGPrc.EventoCatch(Motor, ex, "EP", "HumanoEP");
                        this.MensajeError = ex.Message;
                    }
                }
            }
        }
        /// <summary>
        /// Loads the settings, then sends the whole queue with the configured method.
        /// </summary>
        public void Enviar()
        {
            Configurar();
            int iMetodoEnvio = int.Parse(sMetodoEnvio);
            switch (iMetodoEnvio)
            {
                case 1:
                    Enviar1();
                    break;
                case 2:
                    Enviar2();
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException("Metodo", "Método de envío no válido.");
            }
        }

        /// <summary>
        /// Sends one queued code under method 2. Under method 1 the code is not used, and Enviar1
        /// sends the entire queue instead.
        /// </summary>
        public void Enviar(decimal dCodCorreo)
        {
            Configurar();
            int iMetodoEnvio = int.Parse(sMetodoEnvio);
            switch (iMetodoEnvio)
            {
                case 1:
                    Enviar1();
                    break;
                case 2:
                    EnviarCorreo2(dCodCorreo);
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException("Metodo", "Método de envío no válido.");
            }
        }
        /// <summary>
        /// Turns one request's XML parameters into queued mails built from a template. The XML is
        /// deserialized to paramCorreoSolicitudPista, and a missing role or template throws
        /// ApplicationException. For template "PPINHISLAB", recipients come from the process code,
        /// an optional extra address is appended, and the body is the request's Detalle. For every
        /// other template, recipients come from role and entity and the template's own body is
        /// used. Each queued mail takes a new code from the global "Correo" sequence.
        /// </summary>
        private void SolicitudPista(String ParamXML)
        {
            EVROLIN.HG.BD.paramCorreoSolicitudPista paramCorreoSolicitudPista1 = (EVROLIN.HG.BD.paramCorreoSolicitudPista)EVROLIN.HG.Comun.Xml.Deserializar(typeof(EVROLIN.HG.BD.paramCorreoSolicitudPista), ParamXML);
            // The role is checked before the template is loaded for every request, even though the
            // PPINHISLAB branch reads only CodProceso.
            if (paramCorreoSolicitudPista1.Rol == "")
                throw new System.ApplicationException("Falta rol para Plantilla de correo " + paramCorreoSolicitudPista1.CodCorreoPlantilla);
            bdCorreo.CargarPlantilla(paramCorreoSolicitudPista1.CodCorreoPlantilla);
            // Plantilla[0] below needs at least one row; any extra rows are ignored.
            if (bdCorreo.dsCorreo.Plantilla.Rows.Count == 0)
                throw new System.ApplicationException("Plantilla de correo no encontrada " + paramCorreoSolicitudPista1.CodCorreoPlantilla);
            EVROLIN.HG.BD.CorreoDs.PlantillaRow drPlantilla = bdCorreo.dsCorreo.Plantilla[0];
            // This test and the one further down are exact opposites, so exactly one of the two
            // branches runs.
            if (paramCorreoSolicitudPista1.CodCorreoPlantilla != "PPINHISLAB")
            {
                bdCorreo.CargarEmail(paramCorreoSolicitudPista1.Rol, paramCorreoSolicitudPista1.Entidad);
                foreach (EVROLIN.HG.BD.CorreoDs.EMailRow drEMail in bdCorreo.dsCorreo.EMail)
                {
                    // Queues one row for each EMail row, using the template's subject, body and
                    // format unchanged.
                    bdCorreo.InsertarCorreo(Motor.ValorSecuenciaGlobal("Correo"),
                                             drEMail.EMail,
                                             drPlantilla.Asunto,
                                             drPlantilla.PlantillaCuerpo,
                                             drPlantilla.Formato);
                }
            }

            if (paramCorreoSolicitudPista1.CodCorreoPlantilla == "PPINHISLAB")
            {

                bdCorreo.CargarEmail(paramCorreoSolicitudPista1.CodProceso);
                foreach (EVROLIN.HG.BD.CorreoDs.EMailRow drEMail in bdCorreo.dsCorreo.EMail)
                {

                    // The joined address list exists only in this DataRow. AcceptChanges then
                    // marks the row as unchanged, so its state does not show the edit.
                    drEMail.BeginEdit();
                    // Example: an EMail of "A" with a CorreoAdicional of "B" becomes "A;B", which
                    // the split below turns into two queue rows.
                    if (!string.IsNullOrWhiteSpace(paramCorreoSolicitudPista1.CorreoAdicional))
                        drEMail.EMail = drEMail.EMail + ";" + paramCorreoSolicitudPista1.CorreoAdicional;
                    drEMail.AcceptChanges();
                    drEMail.EndEdit();

                    try
                    {
                        // Each ';'-separated part becomes its own queue row, with the request's
                        // Detalle as the body.
                        string[] EMailFormateados = drEMail.EMail.Split(';');
                        int j = EMailFormateados.GetUpperBound(0);

                        foreach (string iCorreo in EMailFormateados)
                        {

                            bdCorreo.InsertarCorreo(Motor.ValorSecuenciaGlobal("Correo"),
                                                    iCorreo,
                                                    drPlantilla.Asunto,
                                                    paramCorreoSolicitudPista1.Detalle,
                                                    drPlantilla.Formato);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Rewraps the error as ApplicationException with only the message. The
                        // catch in SolicitudProcesar then rolls back the whole request.
                        throw new ApplicationException(ex.Message);
                    }
                }
            }
        }
        /// <summary>
        /// Processes every pending request in its own transaction. The request row is deleted, and
        /// only when exactly one row was removed does SolicitudPista queue its mails inside the
        /// same transaction. Errors are swallowed after a rollback, so a failing request keeps its
        /// row and the loop continues with the next one.
        /// </summary>
        public void SolicitudProcesar()
        {

            bdCorreo.CargarSolicitud();
            EVROLIN.HG.BD.CorreoDs.SolicitudDataTable dt = (EVROLIN.HG.BD.CorreoDs.SolicitudDataTable)bdCorreo.dsCorreo.Tables["Solicitud"];


            foreach (EVROLIN.HG.BD.CorreoDs.SolicitudRow oFila in dt)
            {
                try
                {
                    Motor.BeginTransaction();
                    // A result other than 1 skips SolicitudPista, but the transaction still
                    // commits.
                    if (bdCorreo.BorrarSolicitud(oFila.CodCorreoSolicitud) == 1)
                    {
                        // Pista del correo
                        SolicitudPista(oFila.ParamXML);
                    }

                    Motor.CommitTransaction();
                    // The audit entry is written only after a successful commit.
                    Motor.Auditoria.Pista("HG", "CorreoSolicitud", "D", "CodCorreoSolicitud=" + oFila.CodCorreoSolicitud.ToString());
                }
                catch
                {
                    // No rethrow and no logging; the request stays for a later pass over the
                    // queue.
                    Motor.RollbackTransaction();
                }
            }
        }
        /// <summary>
        /// Fills the connection fields. When the main flag CorreoSmtpUtilizarModuloHumanoEnLinea is
        /// "S" and CONFIGURACIONSMTP_TH holds exactly one row, every value comes from that row
        /// except MetodoEnvio, and the method returns early. Otherwise it falls back to application
        /// settings. Each field is read in its own try, so a failing read is only written to the
        /// console and the field keeps its previous value.
        /// </summary>
        private void Configurar()
        {
            // Starts as an empty table. When the flag is not "S", the Rows.Count check after the
            // using block therefore sees 0 and falls through to application settings.
            EVROLIN.HG.BD.CorreoDs.CONFIGURACIONSMTP_THDataTable configuracionsmtp_thDataTable = new EVROLIN.HG.BD.CorreoDs.CONFIGURACIONSMTP_THDataTable();
            EVROLIN.HG.BD.CorreoDs.CONFIGURACIONSMTP_THRow configuracionsmtp_thRow;
            AppSettingsReader settingReader = new AppSettingsReader();
            // This local CorreoBD shadows the shared bdCorreo field, so loading the settings table
            // leaves the queue rows in the field untouched.
            using (var bdCorreo = new EVROLIN.HG.BD.CorreoBD(Motor))
            {
                #region ConfiguracionesSmtp Tabla
                if (Motor.LeerConfiguracionPrincipal((int)EVROLIN.HG.Comun.Configuracion.CorreoSmtpUtilizarModuloHumanoEnLinea, "N") == "S")
                {
                    bdCorreo.CargarSMTPTabla();
                    configuracionsmtp_thDataTable = (EVROLIN.HG.BD.CorreoDs.CONFIGURACIONSMTP_THDataTable)bdCorreo.dsCorreo.Tables["CONFIGURACIONSMTP_TH"];
                    // Zero rows and more than one row are both treated as not configured and lead
                    // to the application-settings fallback.
                    if (configuracionsmtp_thDataTable.Rows.Count == 1)
                    {
                        configuracionsmtp_thRow = (EVROLIN.HG.BD.CorreoDs.CONFIGURACIONSMTP_THRow)configuracionsmtp_thDataTable.Rows[0];
                        try
                        {
                            // Typed-row getters throw when a column holds DBNull. These separate
                            // try blocks let one empty column fail without blocking the others.
                            sSmtpServer = configuracionsmtp_thRow.SMTPSERVER;
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.ToString());
                        }
                        try
                        {
                            sSendUserName = configuracionsmtp_thRow.SMTPSENDUSERNAME;
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.ToString());
                        }

                        try
                        {
                            sSendPassword = configuracionsmtp_thRow.SMTPSENDPASSWORD;
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.ToString());
                        }

                        try
                        {
                            sFrom = configuracionsmtp_thRow.SMTPFROM;
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.ToString());
                        }

                        try
                        {
                            sCCO = configuracionsmtp_thRow.SMTPCCO;
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.ToString());
                        }
                        try
                        {
                            sFromRealName = configuracionsmtp_thRow.SMTPFROMREALNAME;
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.ToString());
                        }
                        try
                        {
                            // The port column is turned into text here and parsed back with
                            // int.Parse at send time.
                            sPortSmtp = configuracionsmtp_thRow.SMTPSERVERPORT.ToString();
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.ToString());
                        }
                        try
                        {
                            // Even in table mode, the send method comes from application settings.
                            sMetodoEnvio = settingReader.GetValue("MetodoEnvio", typeof(string)).ToString();
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.ToString());
                        }
                        try
                        {
                            sCorreoSSL = configuracionsmtp_thRow.SMTPSSL;
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.ToString());
                        }
                        try
                        {
                            sSecurityProtocol = configuracionsmtp_thRow.SMTPSECURITYPROTOCOL;
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.ToString());
                        }

                        try
                        {
                            sOAuth = configuracionsmtp_thRow.OAUTH;
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.ToString());
                        }
                        // The client ID, secret and tenant are read only for Graph mode.
                        if (sOAuth == "S")
                        {
                            try
                            {
                                sClientID = configuracionsmtp_thRow.CLIENTID;
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.ToString());
                            }
                            try
                            {
                                sClientSecret = configuracionsmtp_thRow.CLIENTSECRET;
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.ToString());
                            }
                            try
                            {
                                sTenantID = configuracionsmtp_thRow.TENANTID;
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.ToString());
                            }
                        }
                    }
                }
                #endregion
            }
            // The table reference outlives the disposed CorreoBD. Exactly one row means every
            // value came from the table, so the fallback is skipped.
            if (configuracionsmtp_thDataTable.Rows.Count == 1) return;
            try
            {
                // Keys read from here on: CorreoSmtpServer, CorreoSendUserName,
                // CorreoSendPassword, CorreoFrom, CorreoCCO, CorreoFromRealName,
                // CorreoSmtpServerPort, MetodoEnvio, CorreoSSL and SecurityProtocol.
                // AppSettingsReader.GetValue throws for a missing key, which leaves that field's
                // prior value. The OAuth fields are not read in this branch.
                sSmtpServer = settingReader.GetValue("CorreoSmtpServer", typeof(string)).ToString();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            try
            {
                sSendUserName = settingReader.GetValue("CorreoSendUserName", typeof(string)).ToString();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }

            try
            {
                sSendPassword = settingReader.GetValue("CorreoSendPassword", typeof(string)).ToString();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            try
            {
                sFrom = settingReader.GetValue("CorreoFrom", typeof(string)).ToString();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }

            try
            {
                sCCO = settingReader.GetValue("CorreoCCO", typeof(string)).ToString();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            try
            {
                sFromRealName = settingReader.GetValue("CorreoFromRealName", typeof(string)).ToString();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            try
            {
                sPortSmtp = settingReader.GetValue("CorreoSmtpServerPort", typeof(string)).ToString();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            try
            {
                sMetodoEnvio = settingReader.GetValue("MetodoEnvio", typeof(string)).ToString();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            try
            {
                sCorreoSSL = settingReader.GetValue("CorreoSSL", typeof(string)).ToString();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            try
            {
                sSecurityProtocol = settingReader.GetValue("SecurityProtocol", typeof(string)).ToString();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        #region Gestion Token
        /// <summary>
        /// Gets an app-only token for Microsoft Graph through ADAL's client-credentials flow
        /// against the tenant's authority. The parameters shadow the fields of the same names. The
        /// call waits synchronously, writes the error message to the console on failure and
        /// rethrows, so the caller's per-row catch handles the failure.
        /// </summary>
        private string GetAccessToken(string sClientID, string sClientSecret, string sTenantID)
        {
            try
            {
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                // The authority is the Microsoft login endpoint followed by the tenant ID.
                string authority = "https://login.microsoftonline.com/" + sTenantID;
                AuthenticationContext authContext = new AuthenticationContext(authority);
                ClientCredential clientCredential = new ClientCredential(sClientID, sClientSecret);

                // The resource requested is the Graph root, so the returned token's audience is
                // Graph.
                AuthenticationResult result = authContext.AcquireTokenAsync("https://graph.microsoft.com", clientCredential).GetAwaiter().GetResult();

                return result.AccessToken;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error al obtener el token de acceso: " + ex.Message);
                throw;
            }
        }
        #endregion

        /// <summary>
        /// Pass-through to the data layer, which looks up the value for an email plus a document
        /// type and number.
        /// </summary>
        public string CargarEmailUE(string Email, decimal CodTipoDocumento, string NumeroDocumento)
        {
            return bdCorreo.CargarEmailUE(Email, CodTipoDocumento, NumeroDocumento);
        }

        /// <summary>
        /// Returns the highest queue code for a recipient, using a short-lived CorreoBD. The send
        /// helpers below use it to find the row they have just inserted.
        /// </summary>
        public decimal ObtenerMaximaSecuenciaCorreo(string Para)
        {
            decimal iQryMax;
            using (EVROLIN.HG.BD.CorreoBD ocorreoBD = new EVROLIN.HG.BD.CorreoBD(Motor))
            {
                iQryMax = ocorreoBD.ObtenerMaximaSecuenciaCorreo(Para);
            }
            return iQryMax;
        }

        /// <summary>
        /// Queues and immediately sends a mail to each address found for the given official address
        /// and employee code. Tipo picks the subject: "R", "T" or "A". Any other value inserts
        /// nothing but still calls Enviar with the highest existing code for that address. Errors
        /// are rewrapped as ApplicationException with only the message.
        /// </summary>
        public void EnviarCorreoEl(String Tipo, String Detalle, String sCorreoFuncionario, decimal dCodEmpleado)
        {

            using (EVROLIN.HG.BD.CorreoBD oCorreoBD = new EVROLIN.HG.BD.CorreoBD(Motor))
            {
                oCorreoBD.CargarEmailEL(sCorreoFuncionario, dCodEmpleado);
                foreach (EVROLIN.HG.BD.CorreoDs.EMailRow drEMail in oCorreoBD.dsCorreo.EMail)
                {
                    // The edit assigns the value to itself, so the row's content does not change.
                    drEMail.BeginEdit();
                    drEMail.EMail = drEMail.EMail;
                    drEMail.AcceptChanges();
                    drEMail.EndEdit();

                    try
                    {
                        // Each ';'-separated address is queued and sent before the next one is
                        // inserted.
                        string[] EMailFormateados = drEMail.EMail.Split(';');
                        int j = EMailFormateados.GetUpperBound(0);

                        foreach (string iCorreo in EMailFormateados)
                        {
                            switch (Tipo)
                            {
                                case "R":
                                    oCorreoBD.InsertarCorreo(Motor.ValorSecuenciaGlobal("Correo"),
                                                             iCorreo,
                                                             "Humano en Línea: Recordar Clave",
                                                             Detalle,
                                                             "H");

                                    break;
                                case "T":
                                    oCorreoBD.InsertarCorreo(Motor.ValorSecuenciaGlobal("Correo"),
                                                             iCorreo,
                                                             "Humano en Línea: Tramites en Linea",
                                                             Detalle,
                                                             "H");
                                    break;
                                case "A":
                                    oCorreoBD.InsertarCorreo(Motor.ValorSecuenciaGlobal("Correo"),
                                                             iCorreo,
                                                             "Humano en Línea: Asignación de Clave",
                                                             Detalle,
                                                             "H");
                                    break;
                            }
                            // Enviar runs Configurar again for each address, then sends just this
                            // code under method 2; under method 1 it sends the whole queue. A
                            // method-2 send failure only sets MensajeError and does not reach the
                            // catch below.
                            Enviar(ObtenerMaximaSecuenciaCorreo(iCorreo));
                            
                        }
                    }
                    catch (Exception ex)
                    { 
                        throw new ApplicationException(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Queues a mail to an external user's address and sends it right away; only Tipo "R"
        /// inserts a row. Unlike the other helpers, it checks MensajeError after Enviar, so a
        /// failure swallowed by EnviarCorreo2 is raised as ApplicationException.
        /// </summary>
        public void EnviarCorreoElUsuarioExt(String Tipo, String Detalle, String Email)
        {

            using (EVROLIN.HG.BD.CorreoBD oCorreoBD = new EVROLIN.HG.BD.CorreoBD(Motor))
            {
                try
                {
                    switch (Tipo)
                    {
                        case "R":
                            oCorreoBD.InsertarCorreo(Motor.ValorSecuenciaGlobal("Correo"),
                                                     Email,
                                                     "Humano en Línea: Recordar Clave Usuario Externo",
                                                     Detalle,
                                                     "H");

                            break;
                    }
                    Enviar(ObtenerMaximaSecuenciaCorreo(Email));
                    if (!string.IsNullOrWhiteSpace(this.MensajeError)) throw new ApplicationException(this.MensajeError);
                }
                catch (Exception ex)
                { 
                    throw new ApplicationException(ex.Message);
                }
            }
        }

        /// <summary>
        /// Queues an "A" mail to one address and sends it. A method-2 send failure stays in
        /// MensajeError and raises no exception here.
        /// </summary>
        public void EnviarCorreoImportacion(String Tipo, String Detalle, String sCorreoFuncionario, decimal dCodEmpleado)
        {

            using (EVROLIN.HG.BD.CorreoBD oCorreoBD = new EVROLIN.HG.BD.CorreoBD(Motor))
            {
                try
                {
                    switch (Tipo)
                    {
                        case "A":
                            oCorreoBD.InsertarCorreo(Motor.ValorSecuenciaGlobal("Correo"),
                                                    sCorreoFuncionario,
                                                     "Humano en Línea: Asignación de Clave",
                                                     Detalle,
                                                     "H");
                            break;
                    }
                    Enviar(ObtenerMaximaSecuenciaCorreo(sCorreoFuncionario));
                }
                catch (Exception ex)
                { 
                    throw new ApplicationException(ex.Message);
                }
            }
        }

        /// <summary>
        /// Inserts one queue row through a short-lived CorreoBD without sending it. The caller
        /// supplies the code, which the other methods take from
        /// Motor.ValorSecuenciaGlobal("Correo").
        /// </summary>
        public void InsertarCorreo(decimal codCorreo, string para, string asunto, string cuerpo, string formato)
        {
            using (EVROLIN.HG.BD.CorreoBD oCorreoBD = new EVROLIN.HG.BD.CorreoBD(Motor))
            {
                oCorreoBD.InsertarCorreo(codCorreo, para, asunto, cuerpo, formato);
            }
        }

        /// <summary>
        /// Returns the first template row for the code and throws ApplicationException when none
        /// exists. Any extra rows are ignored.
        /// </summary>
        public EVROLIN.HG.BD.CorreoDs.PlantillaRow CargarPlantilla(string codPlantilla)
        {
            using (EVROLIN.HG.BD.CorreoBD oCorreoBD = new EVROLIN.HG.BD.CorreoBD(Motor))
            {
                oCorreoBD.CargarPlantilla(codPlantilla);
                if (oCorreoBD.dsCorreo.Plantilla.Rows.Count == 0) throw new ApplicationException("No se encontró la plantilla de correo con identificador " + codPlantilla);
                return oCorreoBD.dsCorreo.Plantilla[0];
            }
        }

        // Enviar Correo Con Adjunto
        public void EnviarCorreoConAdjunto(decimal codCorreo, byte[] archivo, string nombreArchivo)
        {
            // Sends the queued mail for one code with a single attached file, taken from the byte
            // array under the given name. It runs Configurar itself and never reads MetodoEnvio,
            // so it always uses System.Net.Mail or Graph. Graph receives the file as base64 inside
            // the JSON, and SMTP receives it as a stream attachment. Failures are rolled back,
            // logged and stored in MensajeError rather than thrown.
            Configurar();
            bdCorreo.CargarCorreo2(codCorreo);
            EVROLIN.HG.BD.CorreoDs.CorreoDataTable dt = (EVROLIN.HG.BD.CorreoDs.CorreoDataTable)bdCorreo.dsCorreo.Tables["Correo"];

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                using (MailMessage mensaje = new MailMessage())
                {
                    mensaje.To.Add(new MailAddress(dt.Rows[i]["PARA"].ToString()));
                    mensaje.From = new MailAddress(sFrom, sFromRealName);
                    mensaje.Subject = dt.Rows[i]["ASUNTO"].ToString();
                    if (dt.Rows[i]["FORMATO"].ToString() == "H")
                        mensaje.IsBodyHtml = true;
                    else
                        mensaje.IsBodyHtml = false;
                    mensaje.Body = dt.Rows[i]["CUERPO"].ToString();

                    // Agregar el archivo adjunto
                    MemoryStream stream = new MemoryStream(archivo);
                    // The same bytes are attached to every row loaded for this code. Disposing the
                    // message at the end of the using also disposes the attachment and its stream.
                    mensaje.Attachments.Add(new Attachment(stream, nombreArchivo));

                    // The row's own code is used for the delete and the audit entry.
                    decimal iCodCorreo = decimal.Parse(dt.Rows[i]["CODCORREO"].ToString());

                    try
                    {

                        Motor.BeginTransaction();

                        if (sOAuth == "S")
                        {
                            // GRAPH API
                            // MICROSOFT GRAPH HTTP REQUEST
                            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                            HttpClient httpClient = new HttpClient();

                            // Api token de OAUTH
                            string sToken = GetAccessToken(sClientID, sClientSecret, sTenantID);

                            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", sToken);
                            httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

                            var email = new
                            {
                                message = new
                                {
                                    subject = mensaje.Subject,
                                    body = new
                                    {
                                        contentType = mensaje.IsBodyHtml ? "HTML" : "Text",
                                        content = mensaje.Body
                                    },
                                    toRecipients = new[]
                                    {
                                        new
                                        {
                                            emailAddress = new
                                            {
                                                address = dt.Rows[i]["PARA"].ToString()
                                            }
                                        }
                                    },

                                    attachments = new[]
                                    {
                                        new Adjunto_M
                                        {
                                            // Graph needs the "@odata.type" discriminator to treat
                                            // the entry as a file attachment. Adjunto_M's
                                            // JsonProperty writes ODataType under that key.
                                            ODataType = "#microsoft.graph.fileAttachment",
                                            Name = nombreArchivo,
                                            ContentBytes = Convert.ToBase64String(archivo)
                                        }
                                    }
                                }
                            };

                            string requestBody = JsonConvert.SerializeObject(email);
                            var content = new StringContent(requestBody, System.Text.Encoding.UTF8, "application/json");

                            // Realiza la solicitud POST a Graph API
                            HttpResponseMessage result = httpClient.PostAsync("https://graph.microsoft.com/v1.0/users/" + sFrom + "/sendMail", content).GetAwaiter().GetResult();


                            // Unlike EnviarCorreo2, this path commits inside the Graph branch.
                            // Either a failed request or a delete count other than 1 throws, so
                            // the catch rolls back and the row stays queued.
                            if (result.IsSuccessStatusCode && bdCorreo.BorrarCorreo(iCodCorreo) == 1)
                            {
                                if (Motor.TransaccionActiva) Motor.CommitTransaction();
                            }
                            else
                            {
                                throw new Exception("Error al enviar correo: " + result.ReasonPhrase);
                            }
                        }
                        else
                        {
                            using (System.Net.Mail.SmtpClient smtpServer = new System.Net.Mail.SmtpClient(sSmtpServer, int.Parse(sPortSmtp)))
                            {
                                if (sSecurityProtocol.Equals("S"))
                                {
                                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                                }
                                if (string.IsNullOrWhiteSpace(sCorreoSSL) || sCorreoSSL.Equals("1"))
                                {
                                    smtpServer.EnableSsl = true;
                                    smtpServer.Timeout = 60 * 1000;
                                    smtpServer.DeliveryMethod = SmtpDeliveryMethod.Network;
                                    smtpServer.UseDefaultCredentials = false;
                                }

                                sRequiereAutentificacion = Motor.LeerConfiguracion((int)EVROLIN.HG.Comun.Configuracion.CorreoSmtpRequiereAutentificacion, "S");

                                if (sRequiereAutentificacion == "S")
                                    smtpServer.Credentials = new System.Net.NetworkCredential(sSendUserName, sSendPassword);
                                // The same SMTP settings as EnviarCorreo2 apply. The attachment
                                // travels as part of the MIME message.
                                smtpServer.Send(mensaje);

                                // The commit follows only a successful send and a single-row
                                // delete.
                                if (bdCorreo.BorrarCorreo(iCodCorreo) == 1)
                                {
                                    if (Motor.TransaccionActiva) Motor.CommitTransaction();
                                }
                            }
                        }

                        // The audit entry is written after either branch completes without
                        // throwing.
                        Motor.Auditoria.Pista("HG", "Correo", "D", "CodCorreo=" + iCodCorreo.ToString());
                    }
                    catch (Exception ex)
                    {
                        // Rolls back any open transaction, logs the error through EventoCatch and
                        // keeps its message in MensajeError, then continues with the next row.
                        if (Motor.TransaccionActiva) Motor.RollbackTransaction();
                        UtilHGPrc.EventoCatch(Motor, ex, "EP", "HumanoEP");
                        this.MensajeError = ex.Message;
                    }
                }
            }
        }
    }

    // Clases para manejar el mensaje de correo electrónico
    public class Adjunto_M
    {
        [JsonProperty("@odata.type")]
        public string ODataType { get; set; }
        /// <summary>
        /// Name and ContentBytes serialize under these exact names. ContentBytes carries the file
        /// as base64 text.
        /// </summary>
        public string Name { get; set; }
        public string ContentBytes { get; set; }
    }
}
