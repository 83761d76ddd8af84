namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Estado de una cuenta bancaria
    /// </summary>
    public enum EnumEstadoCuentaBancaria
    {
        /// <summary>
        /// No member is 0, so a default value names no account state.
        /// </summary>
        ACTIVA = 1,
        INACTIVA = 2,
        NOCONFIRMADA = 3,
    }
}
