namespace EvbeLio.FM.Modelo
{
    public enum EnumEstadoPasoCotizante
    {
        /// <summary>
        /// Numbered from 50, apart from the 1–4 and 20–25 step states.
        /// </summary>
        EnProceso = 50, 
        Resuelto = 51,
        /// <summary>
        /// Code in no file; the next free number.
        /// </summary>
        Realizado = 52,
    }
}
