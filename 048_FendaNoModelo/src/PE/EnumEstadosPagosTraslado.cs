using FendaNo.Modelo.FM;

namespace FendaNo.Modelo.PE
{
    public enum EnumEstadosPagosTraslado
    {
        /// <summary>
        /// Copies 23 and 24 from EnumEstadoPrestacionTraslado; keep the numbers equal.
        /// </summary>
        AprobadaPago = 23,
        AsignadaCronograma = 24
    }
}
