/*
 * Links an observation and a document flag to a nomina reversal and a prestacion.
 */
namespace EvbeLio.PE.Modelo
{
    public class ObservacionReversarNomina
    {
        public decimal CODREVERSONOMINA { get; set; }
        public decimal CODPRESTACION {  get; set; }
        public string OBSERVACION {  get; set; }    
        public bool DOCUMENTO { get; set; }

    }
}
