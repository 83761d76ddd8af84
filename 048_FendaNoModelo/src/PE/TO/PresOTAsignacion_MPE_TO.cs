/*
 * Pairs a CODASIGNACION key with its PENSIONASIGNACION text.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PresOTAsignacion_MPE_TO
    {
        public decimal CODASIGNACION { get; set; }
        public string PENSIONASIGNACION { get; set; }
    }
}
