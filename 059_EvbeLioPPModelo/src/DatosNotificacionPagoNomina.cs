/*
 * Carries a link number and a payroll code for a payroll payment notification.
 */
namespace EvbeLio.PP.Modelo
{
    public class DatosNotificacionPagoNomina
    {
        public decimal NumVinculacion { get; set; }
        public string CodNomina { get; set; }
    }
}
