/*
 * Carries a detail code, an Observacion text and a DevolverActo flag; data only.
 */
namespace FendaNo.Modelo.PE
{
    public class ReprocesoDevolucionSed
    {
        public decimal CodReprocesoDet { get; set; }
        public string Observacion { get; set; }
        public bool DevolverActo { get; set; }
    }
}
