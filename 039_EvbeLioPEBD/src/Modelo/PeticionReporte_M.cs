using FendaNo.Modelo.PE;
using Reporte_MPE = FendaNo.Modelo.PE.TO.Reporte_MPE_TO;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Petición de un reporte (PETICION_TH) con el reporte que la genera; las dos empiezan en null.
    /// </summary>
    public class PeticionReporte_M
    {
        public Peticion_MPE Peticion { get; set; }
        public Reporte_MPE Reporte { get; set; }
    }
}
