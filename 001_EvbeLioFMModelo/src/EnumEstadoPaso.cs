namespace EvbeLio.FM.Modelo
{
    public enum EnumEstadoPaso
    {
        /// <summary>
        /// Uses 1 to 4; the cotizante and parent step states use the 50s and 20s.
        /// </summary>
        EnProceso = 1, Resuelto = 2, Devuelto = 3, Rechazado = 4,
        /// <summary>
        /// Code in no file; the next free number.
        /// </summary>
        Transaccion = 5,
        Realizado = 6
    }
}
