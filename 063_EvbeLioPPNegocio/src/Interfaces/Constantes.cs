namespace EvbeLio.PP.Interfaces
{
    /// <summary>
    /// Constantes de respuesta de los servicios.
    /// </summary>
    public static class Constantes
    {
        /// <summary>
        /// Código de respuesta que los servicios pasan como Transaccion (TotalItems) de EstablecerRespuesta.
        /// </summary>
        public enum ECodigoRespuesta
        {
            EXITO = 1
        }
    }
}
