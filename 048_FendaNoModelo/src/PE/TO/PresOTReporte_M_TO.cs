/*
 * Pairs a request with a report; both are null until set.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PresOTReporte_M_TO
    {
        public Peticion_MPE_TO Peticion { get; set; }
        public Reporte_MPE_TO Reporte { get; set; }
    }
}
