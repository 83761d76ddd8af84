namespace FendaNo.Proceso.ClienteHttp.ApiDorlenex
{
    /// <summary>
    /// Login reply. Only Token is read by ClienteApiDorlenex.
    /// </summary>
    public class LoginRespuesta
    {
        public string Token { get; set; }
        public User UserDetails { get; set; }
    }

}
