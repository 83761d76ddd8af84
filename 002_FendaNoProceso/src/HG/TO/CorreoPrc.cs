/*
 * Sends the rows of a mail queue through SmtpClient, using the send method named in the settings.
 * Each public Enviar overload first calls Configurar, which copies the Motor.SettingsTO values
 * into the private fields. It then dispatches on the parsed method: 1 goes to Enviar1, 2 goes to
 * Enviar2 or EnviarCorreo2, and any other number sends nothing. Enviar1 walks the whole queue with
 * one shared client and message. EnviarCorreo2 reloads one queued code and builds a new client and
 * message for it. On both paths a row is deleted through BorrarCorreo before its Send, and Send
 * runs only when that delete returns true.
 */
using FendaNo.BD;
using FendaNo.BD.HG.TO;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.HG.TO;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;

namespace FendaNo.Proceso.HG.TO
{
    /// <summary>
    /// Sends the queued mail rows over SMTP. Settings are re-read from Motor.SettingsTO (the
    /// "SettingsTO" section) on every public Enviar call.
    /// </summary>
    public class CorreoPrc : BasePrc
    {
        private readonly CorreoBD_TO _correoBD;

        private readonly UtilHGPrc _utilHGPrc;

        public IConfiguration ConfigurationManager { get; }

        public ILogger _logger { get; }

        /// <summary>
        /// Written only in the catch of EnviarCorreo2 and never cleared here, so it holds the
        /// message of the last failed send on this instance.
        /// </summary>
        public string MensajeError { get; set; }

        /// <summary>
        /// SMTP settings shared by the send methods; they hold whatever the last Configurar call
        /// wrote, so Configurar must run before any send.
        /// </summary>
        private String sSmtpServer = "";
        private String sSendUserName = "";
        private String sSendPassword = "";
        private String sFrom = "";
        private String sFromRealName = "";
        private String sCCO = "";
        /// <summary>
        /// Field defaults apply only until Configurar runs. A missing key then sets the field to
        /// null, because an absent key leaves its Motor.SettingsTO property null.
        /// </summary>
        private String sPortSmtp = "25";
        private String sMetodoEnvio = "2";
        private String sRequiereAutentificacion = "S";
        private String sCorreoSSL = "";
        private String sSecurityProtocol = "";

        public CorreoPrc(Motor motor) : base(motor)
        {
            _correoBD = new CorreoBD_TO(motor);
            _utilHGPrc = new UtilHGPrc(motor);
        }
        private void Enviar1()
        {
            // One message object serves every row. To and Bcc are cleared at the top of each pass,
            // and From, Subject, IsBodyHtml and Body are overwritten, so nothing from the previous
            // row carries over.
            MailMessage objMensaje;
            // cargar los correos en Lista
            List<Correo_MH_TO> lCorreo;
            lCorreo = _correoBD.CargarCorreo();
            SmtpClient mailClient = new SmtpClient(sSmtpServer);
            objMensaje = new MailMessage();
            foreach (Correo_MH_TO x in lCorreo)
            {
                objMensaje.To.Clear();
                objMensaje.Bcc.Clear();
                objMensaje.From = new MailAddress(sFrom);
                objMensaje.To.Add(new MailAddress(x.PARA));
                if (sCCO != "")
                    objMensaje.Bcc.Add(new MailAddress(sCCO));
                objMensaje.Subject = x.ASUNTO;  //asunto
                // "H" sends the body as HTML; any other FORMATO value, null included, sends plain
                // text.
                if (x.FORMATO == "H")
                    objMensaje.IsBodyHtml = true;
                else
                    objMensaje.IsBodyHtml = false;
                objMensaje.Body = x.CUERPO;   //cuerpo
                // validar si requiere usuario y contraseña
                sRequiereAutentificacion = Motor.LeerConfiguracion_TO(9, "S");
                Console.WriteLine("Envio Requiere Autentificacion: " + sRequiereAutentificacion);
                if (sRequiereAutentificacion == "S")
                {
                    mailClient.Credentials = new NetworkCredential(sSendUserName, sSendPassword);
                    sSendUserName = "";
                }
                // Because the row is deleted first, it leaves the queue even if the Send after it
                // throws; when BorrarCorreo returns false the row is skipped and not sent.
                try
                {
                    if (_correoBD.BorrarCorreo(x.CODCORREO))
                    {
                        mailClient.Send(objMensaje);
                    }
                }
                catch
                {
                    // The exception is rethrown unchanged, so the first failure ends the loop and
                    // reaches the caller of Enviar; rows not yet reached stay queued.
                    throw;
                }
            }
        }
        /// <summary>
        /// Loads the full queue only to get its codes. Each code is reloaded and sent in its own
        /// EnviarCorreo2 call, so one failing row does not stop the rest.
        /// </summary>
        private void Enviar2()
        {

            // cargar los correos en Lista
            List<Correo_MH_TO> lCorreo;
            lCorreo = _correoBD.CargarCorreo();
            // recorrer la lista
            foreach (Correo_MH_TO x in lCorreo)
            {
                EnviarCorreo2(x.CODCORREO);
            }
        }

        /// <summary>
        /// Sends the rows that CargarCorreo2 returns for one code. A failure in the delete-and-send
        /// step is reported through EventoCatch and kept in MensajeError, and the loop goes on to
        /// the next row.
        /// </summary>
        private void EnviarCorreo2(Decimal dCodCorreo)
        {
            List<Correo_MH_TO> lCorreo;
            lCorreo = _correoBD.CargarCorreo2(dCodCorreo);
            foreach (Correo_MH_TO x in lCorreo)
            {
                {
                    using (var objMensaje = new MailMessage())
                    {
                        objMensaje.To.Add(new MailAddress(x.PARA));
                        objMensaje.From = new MailAddress(sFrom, sFromRealName);
                        objMensaje.Subject = x.ASUNTO;
                        if (x.FORMATO == "H")
                            objMensaje.IsBodyHtml = true;
                        else
                            objMensaje.IsBodyHtml = false;
                        objMensaje.Body = x.CUERPO;

                        // Int32.Parse throws on a null or non-numeric port, for example "587"
                        // gives 587; the parse runs outside the try, so that exception leaves the
                        // method.
                        using (var mailClient = new SmtpClient(sSmtpServer, Int32.Parse(sPortSmtp)))
                        {
                            // if protocol is enabled use this 
                            if (sSecurityProtocol.Equals("S"))
                            {
                                // ServicePointManager.SecurityProtocol is a process-wide static,
                                // so TLS 1.2 also applies to later connections made anywhere in
                                // the process.
                                ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                            }
                            if (String.IsNullOrWhiteSpace(sCorreoSSL) || sCorreoSSL.Equals("1"))
                            {
                                mailClient.EnableSsl = true;
                                mailClient.Timeout = 60000; // 60 segundos
                                mailClient.DeliveryMethod = SmtpDeliveryMethod.Network;
                                mailClient.UseDefaultCredentials = false;
                            }
                            sRequiereAutentificacion = Motor.LeerConfiguracion_TO(9, "S");
                            if (sRequiereAutentificacion == "S")
                                mailClient.Credentials = new NetworkCredential(sSendUserName, sSendPassword);
                            Decimal n = x.CODCORREO;
                            try
                            {
                                // Same order as Enviar1: the row is removed before Send, so a row
                                // whose send fails is gone from the queue and only its error
                                // survives in MensajeError.
                                if (_correoBD.BorrarCorreo(n))
                                    mailClient.Send(objMensaje);
                            }
                            catch (Exception ex)
                            {
                                _utilHGPrc.EventoCatch(Motor, ex, "EP", "HumanoEP");
                                MensajeError = ex.Message;
                            }
                        }
                    }
                }
            }
        }
        public void Enviar()
        {
            // obtener la configuracion de correo
            Configurar();
            // revisar el metodo de envio
            int iMetodoEnvio = int.Parse(sMetodoEnvio);
            // Example: MetodoEnvio "2" sends every queued row through Enviar2, while "3" matches
            // neither branch and sends nothing. int.Parse throws on a null or non-numeric value.
            if (iMetodoEnvio == 1)
                Enviar1();
            else if (iMetodoEnvio == 2)
                Enviar2();
        }

        /// <summary>
        /// With method 1 the code is ignored and the whole queue is sent; only method 2 limits the
        /// send to the rows of dCodCorreo.
        /// </summary>
        public void Enviar(Decimal dCodCorreo)
        {
            // obtener la configuracion de correo
            Configurar();

            // revisar el metodo de envio
            int iMetodoEnvio = int.Parse(sMetodoEnvio);
            if (iMetodoEnvio == 1)
                Enviar1();
            else if (iMetodoEnvio == 2)
                EnviarCorreo2(dCodCorreo);
        }

        /// <summary>
        /// Reads each setting in its own try block. An exception on one property is printed to the
        /// console and leaves that field at its previous value, and the remaining reads still run.
        /// </summary>
        private void Configurar()
        {
            try
            {
                sSmtpServer = Motor.SettingsTO.CorreoSmtpServer;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            try
            {
                sSendUserName = Motor.SettingsTO.CorreoSendUserName;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            try
            {
                sSendPassword = Motor.SettingsTO.CorreoSendPassword;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            try
            {
                sFrom = Motor.SettingsTO.CorreoFrom;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            try
            {
                sCCO = Motor.SettingsTO.CorreoCCO;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            try
            {
                sFromRealName = Motor.SettingsTO.CorreoFromRealName;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            try
            {
                sPortSmtp = Motor.SettingsTO.CorreoSmtpServerPort;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            try
            {
                sMetodoEnvio = Motor.SettingsTO.MetodoEnvio;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            try
            {
                sCorreoSSL = Motor.SettingsTO.CorreoSSL;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            try
            {
                sSecurityProtocol = Motor.SettingsTO.SecurityProtocol;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        public decimal ObtenerMaximaSecuenciaCorreo(string Para)
        {
            var contar = _correoBD.ObtenerMaximaSecuenciaCorreo(Para);
            return contar;
        }
    }
}
