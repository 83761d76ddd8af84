/*
 * Code and text pair; the code reads as zero when unset.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    public class CertificacionCesMotivo_MPE
    {
        public decimal CODCERTIFICACIONCESMOTIVO { get; set; }
        public string CERTIFICACIONCESMOTIVO { get; set; }
    }
}
