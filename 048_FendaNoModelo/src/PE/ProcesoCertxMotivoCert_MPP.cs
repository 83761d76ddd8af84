/*
 * Link record between a certification reason and a certification process, with two codes only.
 */
namespace FendaNo.Modelo.PE
{
    public class ProcesoCertxMotivoCert_MPP
    {
        public decimal CODMOTIVOCERTIFICACION { get; set; }
        public decimal CODPROCESOCERT { get; set; }
    }
}
