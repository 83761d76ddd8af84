/*
 * Request and response bodies for the two logins in ClienteApiGALBEDEX: UserLogin and User for
 * GALBEDEX, GenerarTokenEntradaFM and LoginRespuestaFM for FM.
 */
namespace EVROLIN.HG.Proceso.ClienteHttp
{
    public class User
    {
        public string UserName { get; set; }
        public string FullName { get; set; }
        public string UserRole { get; set; }
    }

    /// <summary>
    /// Body of the GALBEDEX login request.
    /// </summary>
    public class UserLogin
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    /// <summary>
    /// ObtenerTokenFM reads only access_token; expires_in is never checked, because each call
    /// fetches a new token.
    /// </summary>
    public class LoginRespuestaFM
    {
        public string access_token { get; set; }
        
        public int expires_in { get; set; }
    }

    public class GenerarTokenEntradaFM
    {
        public string CadenaConexion { get; set; }

        public string UsuarioBD { get; set; }

        public string ClaveBD { get; set; }

        public string ProveedorBD { get; set; }

        public string TipoBD { get; set; }

        public string Usuario { get; set; }

        public string Entidad { get; set; }
    }
}
