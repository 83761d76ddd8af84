namespace EvbeLio.PP.Interfaces
{
    /// <summary>
    /// Operación que informa EstablecerRespuesta como Transaccion (TotalItems).
    /// </summary>
    public enum EnumRespuesta
    {
        Insertar = 1
    }
}
