/*
 * Request bodies for ClienteHttpAutenticacion's two logins: an app id and secret pair, and a
 * client-credentials form with lowercase field names.
 */
namespace EVROLIN.HG.Proceso.ClienteHttp
{
    public class CredencialesHosvital
    {
        public string AppId { get; set; }
        public string SecretId { get; set; }
    }

    public class CredencialesHosvitalConsulta
    {
        public string client_id { get; set; }
        public string client_secret { get; set; }
        public string grant_type { get; set; }
    }


}
