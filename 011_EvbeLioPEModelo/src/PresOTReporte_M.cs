/*
 * Pairs a Peticion_MPE with a report; Reporte_MPE here is an alias for
 * FendaNo.Modelo.PE.TO.Reporte_MPE_TO.
 */
using Reporte_MPE = FendaNo.Modelo.PE.TO.Reporte_MPE_TO;
using FendaNo.Modelo.PE;
namespace EvbeLio.PE.Modelo
{
    public class PresOTReporte_M
    {
        public Peticion_MPE Peticion { get; set; }
        public Reporte_MPE Reporte { get; set; }
    }
}
