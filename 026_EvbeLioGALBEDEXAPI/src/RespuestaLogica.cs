/*
 * Generic reply wrappers: each class only keeps the values its constructor receives, in public
 * settable properties whose names form the shape of the reply.
 */
namespace EvbeLio.GALBEDEX.API
{
    /// <summary>
    /// Body of a successful Login reply; clients (ClienteApiGALBEDEX.ObtenerToken) read Token and
    /// UserDetails.
    /// </summary>
    public class RespuestaExitosaLogica<T>
    {
        public T Resultado { get; set; }

        public RespuestaExitosaLogica(T resultado)
        {
            Resultado = resultado;
        }
    }

    /// <summary>
    /// Two-value variant with separate type parameters, so the token and the user details can be of
    /// different types.
    /// </summary>
    public class RespuestaExitosaLogica<T1, T2>
    {
        public T1 Token { get; set; }
        public T2 UserDetails { get; set; }

        public RespuestaExitosaLogica(T1 token, T2 userDetails)
        {
            Token = token;
            UserDetails = userDetails;
        }
    }

    public class RespuestaErrorLogica<T>
    {
        public T Error { get; set; }

        public RespuestaErrorLogica(T error)
        {
            Error = error;
        }
    }

    /// <summary>
    /// Same two-value shape, but the second value is named ExpiraEn instead of UserDetails.
    /// </summary>
    public class RespuestaSesion<T1, T2>
    {
        public T1 Token { get; set; }
        public T2 ExpiraEn { get; set; }

        public RespuestaSesion(T1 token, T2 expiraEn)
        {
            Token = token;
            ExpiraEn = expiraEn;
        }
    }
}
