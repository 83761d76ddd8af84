/*
 * Groups a CodPrestacion, a CodEstadoPaso and an Observacion string into one plain settable
 * payload.
 */
namespace FendaNo.Modelo.PE
{
    public class ActualizarPrestacionBono_M
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodEstadoPaso { get; set; }
        public string Observacion { get; set; }
    }
}
