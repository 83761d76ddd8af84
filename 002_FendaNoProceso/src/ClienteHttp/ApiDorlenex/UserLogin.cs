/*
 * Credentials posted as the body of the login request that yields the access token.
 */
namespace FendaNo.Proceso.ClienteHttp.ApiDorlenex
{
    public class UserLogin
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
