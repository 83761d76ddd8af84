/*
 * Code and text pair plus a description and a decimal ORDEN, with no logic.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    public class CertificacionCesPaso_MPE
    {
        public decimal CODCERTIFICACIONCESPASO { get; set; }
        public string CERTIFICACIONCESPASO { get; set; }
        public string DESCRIPCION { get; set; }
        public decimal ORDEN { get; set; }
    }
}
