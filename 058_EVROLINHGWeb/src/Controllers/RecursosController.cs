using System.IO;
using System.Net;
using System.Web;
using System.Web.Mvc;
namespace EVROLIN.HG.Web.Controllers
{
    /// <summary>
    /// Derives from Controller directly, so HGBaseController's action setup does not apply here.
    /// </summary>
    public class RecursosController : Controller
    {
        #region Metodos

        [HttpGet]
        public string Obtener(string Codmodulo, string Cultura, string CodigoEtiqueta, string texto)
        {
            // Each argument is URL-encoded so values with spaces or & do not break the query.
            // CodigoServicio is always 1.
            string url = "http://localhost:54197/api/servicios?CodModulo=" + HttpUtility.UrlEncode(Codmodulo) + "&Cultura=" + HttpUtility.UrlEncode(Cultura) + "&Codigo=" + HttpUtility.UrlEncode(CodigoEtiqueta) + "&ValorPorDefecto=" + HttpUtility.UrlEncode(texto) + "&CodigoServicio=1";

            // Create Request
            WebRequest request = WebRequest.Create(url);

            // The default network credetinals for the APP Pool identity
            request.Credentials = CredentialCache.DefaultCredentials;

            //Get the Response returned from Request
            HttpWebResponse httpWebResponse = (HttpWebResponse)request.GetResponse();

            string status = httpWebResponse.StatusDescription;

            // Once the response is success get the actual response stream
            Stream WebStream = httpWebResponse.GetResponseStream();

            // Create the StreamReader Object to read the Response
            StreamReader reader = new StreamReader(WebStream);

            //Read the stream 
            string responseFromServer = reader.ReadToEnd();

            //Close the Reader
            WebStream.Close();
            //Close the Web Response
            httpWebResponse.Close();
            // The service response body is returned unchanged as the action result.
            return responseFromServer;


        }
        #endregion
    }
}
