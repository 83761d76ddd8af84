namespace EvbeLio.PP.Interfaces
{
    /// <summary>
    /// Valor de TotalItems (Transaccion) que los servicios dan con EstablecerRespuesta según la operación.
    /// </summary>
    public static class ResponseType
    {
        public const int Query = 0;

        public const int Save = 1;
    }
}
