/*
 * Holds an access_token string and an int expires_in, with no logic.
 */
namespace EvbeLio.HG.Modelo
{
    public class LoginRespuestaHG
    {
        public string access_token { get; set; }
        public int expires_in { get; set; }
    }
}
