using FendaNo.Modelo.PE;

namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Prestación económica de un cronograma de pago, con su información de prestación.
    /// </summary>
    public class PagoPrestacionItem
    {
        public PrestacionEconomica_MPE PrestacionEconomica_MPE { get; set; }
        public EvbeLio.PE.Modelo.PrestacionInformacion_MPE PrestacionInformacion_MPE { get; set; }
    }
}
