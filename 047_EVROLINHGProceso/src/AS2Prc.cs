/*
 * Sends a payload to an AS2 endpoint as one HTTP POST and returns the response status.
 * EnviarMensaje reads the proxy, the AS2-From/To identifiers, the PFX file and its password from
 * appSettings, encodes the text as UTF-8 and calls SendFile with a fixed attachment name and a
 * recipient certificate under sRutaRecursos. SendFile sets the AS2 headers, can wrap and sign the
 * bytes through AS2MIMEUtilities, can encrypt them with AS2Encryption, then writes the body and
 * reads the response.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace EVROLIN.HG.Proceso
{
    public class AS2Prc
    {
        private String sProxy = string.Empty;

        public AS2Prc()
        {
            // SecurityProtocol is a static, process-wide setting, so constructing any AS2Prc
            // switches every later ServicePointManager-based connection in the process to TLS 1.2
            // only.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }

        public void EnviarMensaje(string sMensaje,String sRutaRecursos, String sUrlServicioAS2)
        {
            Byte[] arMensaje = System.Text.Encoding.UTF8.GetBytes(sMensaje);
            sProxy = System.Configuration.ConfigurationManager.AppSettings["ServicioAS2Proxy"];
            var from = System.Configuration.ConfigurationManager.AppSettings["ServicioAS2From"];
            var to = System.Configuration.ConfigurationManager.AppSettings["ServicioAS2To"];
            var password = System.Configuration.ConfigurationManager.AppSettings["ServicioAS2Clave"];
            var filePfx = System.Configuration.ConfigurationManager.AppSettings["ServicioAS2ArchivoPfx"];
            // default leaves every field null, so with a blank proxy setting SendFile configures
            // no proxy.
            ProxySettings proxySettings = default(ProxySettings);
            if (!String.IsNullOrWhiteSpace(sProxy))
            {
                // The setting is read as "host;port": "myproxy;8080" gives Name "myproxy" and Port
                // "8080". A value without ';' leaves Port empty, and int.Parse in SendFile then
                // throws FormatException.
                proxySettings.Name = sProxy.Split(';')[0];
                proxySettings.Port = sProxy.Split(';').Length > 1 ? sProxy.Split(';')[1] : string.Empty;
            }
            // Both certificate paths come out non-empty here, so SendFile always signs and
            // encrypts on this path. The timeout of 100000 ms is 100 seconds.
            SendFile(new Uri(sUrlServicioAS2), "C66_ClienteGeneralLedgerUpdate_FULL_EMPTY.xml", arMensaje,from,to,proxySettings,100000,Path.Combine(sRutaRecursos,filePfx),password,Path.Combine(sRutaRecursos,"wildcard-2017.cer"));
        }

        public struct ProxySettings
        {
            public string Name;
            public string Username;
            public string Password;
            public string Port;
        }

        public HttpStatusCode SendFile(Uri uri, string filename, byte[] fileData, string from, string to,
                ProxySettings proxySettings, int timeoutMs, string signingCertFilename,
                string signingCertPassword, string recipientCertFilename)
        {

            // Only filename and fileData are checked: a null fileData fails at .Length with
            // NullReferenceException, and an empty one throws ArgumentException.
            if (string.IsNullOrEmpty(filename))
                throw new ArgumentNullException("filename");

            if (fileData.Length == 0)
                throw new ArgumentException("filedata");

            var oMessage = fileData;

            var http = (HttpWebRequest)WebRequest.Create(uri);

            // transfer the proxy settings
            if (!string.IsNullOrEmpty(proxySettings.Name))
            {
                var proxy = new WebProxy(proxySettings.Name, int.Parse(proxySettings.Port))
                {
                    BypassProxyOnLocal = false
                };
                http.Proxy = proxy;
            }

            http.Method = "POST";
            http.AllowAutoRedirect = true;
            http.KeepAlive = true;
            http.PreAuthenticate = false;
            http.SendChunked = false;
            http.UserAgent = "ClienteAS2Ejemplo";
            http.Headers.Add("Mime-Version", "1.0");
            http.Headers.Add("AS2-Version", "1.2");
            http.Headers.Add("AS2-From", from);
            http.Headers.Add("AS2-To", to);
            http.Headers.Add("Subject", filename + " transmission.");
            // Message-Id joins local time to the millisecond with a 32-hex-digit GUID, so two
            // sends in the same millisecond still get distinct ids.
            http.Headers.Add("Message-Id", "<AS2_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "_" + Guid.NewGuid().ToString("N") + ">");
            http.Timeout = timeoutMs;

            // The comparison is exact and case-sensitive: "a.xml" gives application/xml, while
            // "A.XML" or "a.edi" give application/EDIFACT.
            var contentType = Path.GetExtension(filename) == ".xml" ? "application/xml" : "application/EDIFACT";

            // A null or empty certificate path switches off the matching step. With both off, the
            // body goes out unchanged, marked as binary transfer encoding.
            bool encrypt = !String.IsNullOrEmpty(recipientCertFilename);
            bool sign = !String.IsNullOrEmpty(signingCertFilename);

            if (!sign && !encrypt)
            {
                http.Headers.Add("Content-Transfer-Encoding", "binary");
            }
            http.Headers.Add("Content-Disposition", "attachment; filename=\"smime.p7m\"");
            if (sign)
            {
                // Sign returns a new content type through its out parameter, replacing the one
                // computed above. The encryption step below therefore prepends the signed type,
                // not the raw one.
                oMessage = AS2MIMEUtilities.CreateMessage(contentType, "binary", "", new byte[][] { oMessage } );
                oMessage = AS2MIMEUtilities.Sign(oMessage, signingCertFilename, signingCertPassword, out contentType);
            }
            http.Headers.Add("EDIINT-Features", "CEM, multiple-attachments, AS2-Reliability");

            if (encrypt)
            {
                if (String.IsNullOrEmpty(recipientCertFilename))
                {
                    throw new ArgumentNullException(recipientCertFilename, "if encrytionAlgorithm is specified" +
                        " then recipientCertFilename must be specified");
                }
                // The prepended line makes the encrypted content begin with its own Content-Type
                // header. Environment.NewLine supplies the break, which is "\r\n" on Windows.
                byte[] toPrepend = Encoding.ASCII.GetBytes("Content-Type: " + contentType + Environment.NewLine);
                byte[] concat = AS2MIMEUtilities.ConcatBytes(new byte[][] { toPrepend, oMessage });
                var oEnc = new AS2Encryption();
                oMessage = oEnc.Encrypt(concat , recipientCertFilename, EncryptionAlgorithm.DES3);
                contentType = "application/pkcs7-mime; smime-type=enveloped-data; name=\"smime.p7m\"";
            }


            // ContentLength must equal what SendWebRequest writes, because SendChunked is false.
            // It is set after every transformation, so it reflects the final bytes.
            http.ContentType = contentType;
            http.ContentLength = oMessage.Length;


            SendWebRequest(http, oMessage);

            var webResponseHttpStatusCode = HandleWebResponse(http);

            return webResponseHttpStatusCode;
        }

        private HttpStatusCode HandleWebResponse(HttpWebRequest http)
        {
            // For HttpWebRequest, GetResponse throws WebException on 4xx and 5xx statuses, so
            // those reach the caller as exceptions rather than as the return value.
            var response = (HttpWebResponse)http.GetResponse();
            response.Close();
            return response.StatusCode;
        }

        private void SendWebRequest(HttpWebRequest http, byte[] fileData)
        {
            Stream r = http.GetRequestStream();
            r.Write(fileData, 0, fileData.Length);
            r.Flush();
            r.Close();
        }
    }
}
