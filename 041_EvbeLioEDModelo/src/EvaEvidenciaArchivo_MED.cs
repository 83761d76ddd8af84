/*
 * Upper-case record for one stored evidence file: keys, name, format, responsible party, the raw
 * bytes in ARCHIVO and a KBYTES size that is set independently of the array.
 */
namespace EvbeLio.ED.Modelo
{
    public class EvaEvidenciaArchivo_MED
    {
        public decimal CODEVALUACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal SECUENCIA { get; set; }
        public decimal CODEVIDENCIA { get; set; }
        public decimal CODARCHIVO { get; set; }
        public string NOMBRE { get; set; }
        public byte[] ARCHIVO { get; set; }
        public decimal KBYTES { get; set; }
        public string FORMATO { get; set; }
        public string RESPONSABLE { get; set; }
    }
}
