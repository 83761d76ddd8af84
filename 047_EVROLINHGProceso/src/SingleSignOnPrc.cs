/*
 * Talks to an external single sign-on API over JSON POST requests and also builds a locally
 * encrypted token. The base URL and API user come from configuration entry 1300 when it is set, or
 * otherwise from appSettings. GeneracionUrlSingleSignOnUsuario first obtains a bearer token from
 * the "auth" endpoint, then sends it to the "sso" endpoint to get a user's URL. GetApiHttpPost
 * carries both calls, and it is also public for other callers.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using EVROLIN.HG.BD;
using EvbeLio.HG.Modelo;

namespace EVROLIN.HG.Proceso
{
    public class SingleSignOnPrc : BasePrc
    {
        public SingleSignOnBD bdSingleSignOn;

        public SingleSignOnPrc(Motor Motor) : base(Motor)
        {
            bdSingleSignOn = new SingleSignOnBD(Motor);
        }

        /// <summary>
        /// Only today's date goes into the payload, in dd-MM-yyyy form, so tokens built on the same
        /// day for the same data are equal. The JSON is UTF-8 encoded and base64'd before
        /// Encriptar.Encripta is applied.
        /// </summary>
        public string GenerarcionTokenSingleSignOnAplicacion(string entidad, string Usuario,string Email)
        {            
            var request = new RequestDataDireccionSingleSignOnAplicacion_M
            {
                entidad = entidad,
                documento = Usuario,
                correo = Email,
                fecha = DateTime.Now.ToString("dd-MM-yyyy"),
            };
            string jsonData = JsonConvert.SerializeObject(request);
            byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(jsonData);
            string base64 = Convert.ToBase64String(plainTextBytes);
            string clavetransito = Encriptar.Encripta(base64);
            return clavetransito;
        }

        public string GeneracionUrlSingleSignOnUsuario(string Usuario, string Email)
        {
            string Token = ObtenerToken();            
            string UrlClienteBase = GeneraciondireccionSingle(Usuario, Email, Token);
            return UrlClienteBase;
        }

        private string ObtenerToken()
        {
            // A non-empty value must read url;user;password. Fewer than three parts make the
            // indexing below throw IndexOutOfRangeException.
            string parametrosAplicacion = Motor.LeerConfiguracion(1300, "");
            string urlSingleSingOn = "";
            string user = "";
            string password = "";
            if (parametrosAplicacion != "") {
                string[] parametrosGenerales = parametrosAplicacion.Split(';');
                urlSingleSingOn = parametrosGenerales[0];
                user = parametrosGenerales[1];
                password = parametrosGenerales[2];

            } else
            {
                 urlSingleSingOn = ConfigurationManager.AppSettings["UrlApiSigleSignOnCliente"];
                 user = ConfigurationManager.AppSettings["UserSigleSignOnCliente"];
                 password = ConfigurationManager.AppSettings["PasswordSigleSignOnCliente"];
            }

            
            // The endpoint name is appended with no separator, so the base URL must end in "/"
            // (base/ gives base/auth).
            string urlToken = urlSingleSingOn + "auth";
            RequestAutenticacion_M modelo = new RequestAutenticacion_M
            {
                data = new RequestDataAutenticacion_M
                {
                    user = user,
                    password = password
                }
            };
            string jsonData = JsonConvert.SerializeObject(modelo);
            string ResponseToken = GetApiHttpPost(urlToken, jsonData);
            ResponseGeneracionToken_M ResponseToken_jSon = JsonConvert.DeserializeObject<ResponseGeneracionToken_M>(ResponseToken);
            if (ResponseToken_jSon.codigo == 200)
            {
                return ResponseToken_jSon.data.token;
            }
            // When the API code is not 200, the code itself (e.g. "401") is returned as text, and
            // the caller receives it in place of a token.
            return ResponseToken_jSon.codigo.ToString();
        }

        private string GeneraciondireccionSingle(string Usuario, string Email, string Token)
        {
            // Only the first part of entry 1300 is used here. The parsing repeats ObtenerToken's,
            // so both methods resolve the same base URL.
            string parametrosAplicacion = Motor.LeerConfiguracion(1300, "");
            string urlSingleSingOn = "";
            if (parametrosAplicacion != "")
            {
                string[] parametrosGenerales = parametrosAplicacion.Split(';');
                urlSingleSingOn = parametrosGenerales[0];
            }
            else
            {
                urlSingleSingOn = ConfigurationManager.AppSettings["UrlApiSigleSignOnCliente"];
            }

            string urlSinle = urlSingleSingOn + "sso";
            RequestDireccionSingleSignOn_M modelo = new RequestDireccionSingleSignOn_M
            {
                data = new RequestDataDireccionSingleSignOn_M
                {
                    documento = Usuario,
                    correo = Email
                }
            };
            string jsonData = JsonConvert.SerializeObject(modelo);
            string ResponseSingle = GetApiHttpPost(urlSinle, jsonData, Token);
            ResponseDireccionSingleSignOn_M ResponseSingle_JSon = JsonConvert.DeserializeObject<ResponseDireccionSingleSignOn_M>(ResponseSingle);
            // A response with code 200 but no data also falls back to the UrlBaseSingleCliente
            // setting. An HTTP error status never gets here, because GetResponse throws a
            // WebException.
            if (ResponseSingle_JSon.codigo == 200 && ResponseSingle_JSon.data != null)
            {
                return ResponseSingle_JSon.data.URL;
            }
            else
            {
                string url = ConfigurationManager.AppSettings["UrlBaseSingleCliente"];
                return url;
            }

        }


        /// <summary>
        /// Sends the body as UTF-8 JSON over HTTP/1.0 without keep-alive, and adds a Bearer header
        /// only when a token is given. The whole response body comes back as one string.
        /// </summary>
        public string GetApiHttpPost(string path, string valor, string authToken = null)
        {
            string url = path;
            string strValue = valor;
            byte[] data = System.Text.Encoding.UTF8.GetBytes(strValue);
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            req.KeepAlive = false;
            req.ProtocolVersion = HttpVersion.Version10;
            req.Method = "POST";
            if (authToken != null)
            {
                req.Headers.Add("Authorization", "Bearer " + authToken);
            }
            byte[] postBytes = Encoding.UTF8.GetBytes(strValue);
            req.ContentType = "application/json; charset=UTF-8";
            req.Accept = "application/json";
            // ContentLength has to be set before GetRequestStream is called; HttpWebRequest does
            // not allow changing it once the body stream is open.
            req.ContentLength = postBytes.Length;
            Stream requestStream = req.GetRequestStream();
            requestStream.Write(postBytes, 0, postBytes.Length);
            requestStream.Close();
            HttpWebResponse response = (HttpWebResponse)req.GetResponse();
            string postreqreader;
            using (StreamReader sr = new StreamReader(response.GetResponseStream()))
            {
                postreqreader = sr.ReadToEnd();
            }
            return postreqreader;
        }
    }
}
