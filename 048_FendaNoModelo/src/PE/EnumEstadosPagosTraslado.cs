using FendaNo.Modelo.FM;

namespace FendaNo.Modelo.PE
{
    public enum EnumEstadosPagosTraslado
    {
        /// <summary>
        /// Copies 23 and 24 from EnumEstadoPrestacionTraslado; keep the numbers equal.
        /// </summary>
        AprobadaPago = 23,
        AsignadaCronograma = 24,
        /// <summary>
        /// Pagado and Devuelto (read by CronogramaTrasladoBD) guessed as Pagada and PagoRechazado of
        /// EnumEstadoPrestacionTraslado.
        /// </summary>
        Pagado = 26,
        Devuelto = 27
    }
}
