/*
 * Data class storing a file's name and raw bytes, keyed like RecobroEvolucion_MSS with an extra
 * SECUENCIADOCUMENTO.
 */
using System;

namespace EvbeLio.SS.Modelo
{
    public class RecobroDocumento_MSS
    {
        public decimal SECUENCIAAUSENCIA { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal SECUENCIAEVOLUCION { get; set; }
        public decimal SECUENCIADOCUMENTO { get; set; }
        public string NOMBREDOCUMENTO { get; set; }
        public byte[] DOCUMENTO { get; set; }
        public DateTime FECHACREACION { get; set; }
    }
}
