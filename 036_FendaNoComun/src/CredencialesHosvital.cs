/*
 * Plain holder for an application id and a secret, both strings.
 */
namespace FendaNo.Comun
{
    public class CredencialesHosvital
    {
        public string AppId { get; set; }
        public string SecretId { get; set; }
    }
}
