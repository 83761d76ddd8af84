namespace EVROLIN.HG.Proceso.ClienteHttp
{
    /// <summary>
    /// GALBEDEX login response. ObtenerToken reads only Token.
    /// </summary>
    public class LoginRespuesta
    {
        public string Token { get; set; }

        public User UserDetails { get; set; }
    }
}
