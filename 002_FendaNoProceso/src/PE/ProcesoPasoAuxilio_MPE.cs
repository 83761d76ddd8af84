/*
 * Plain data holder for one process step: code, name, description, responsible code and ordering
 * value.
 */
namespace FendaNo.Proceso.PE
{
    public class ProcesoPasoAuxilio_MPE
    {
        public decimal CODPROCESOPASO { get; set; }
        public string PROCESOPASO { get; set; }
        public string DESCRIPCION { get; set; }
        public decimal CODRESPONSABLE { get; set; }
        public decimal ORDEN { get; set; }
    }
}
