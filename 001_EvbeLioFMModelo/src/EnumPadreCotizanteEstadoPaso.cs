namespace EvbeLio.FM.Modelo
{
    public enum EnumPadreCotizanteEstadoPaso
    {
        /// <summary>
        /// Uses 20 to 25, apart from EnumEstadoPaso's 1 to 4 and the cotizante 50s.
        /// </summary>
        EnProceso = 20, Resuelto = 21, Devuelto = 22, Rechazado = 23, Pendiente = 24 , Cancelado = 25,
        /// <summary>
        /// Codes in no file; the next free numbers.
        /// </summary>
        Aprobado = 26, Cerrado = 27, Cumplido = 28, EnCumplimiento = 29
    }
}
