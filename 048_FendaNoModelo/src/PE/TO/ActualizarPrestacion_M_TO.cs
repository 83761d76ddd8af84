/*
 * Carries a prestación code, a step-status code and a free-text observation.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class ActualizarPrestacion_M_TO
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodEstadoPaso { get; set; }
        public string Observacion { get; set; }
    }
}
