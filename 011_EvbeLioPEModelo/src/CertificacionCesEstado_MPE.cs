/*
 * Plain pair of a decimal code and its text, with no logic.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    public class CertificacionCesEstado_MPE
    {
        public decimal CODCERTIFICACIONCESESTADO { get; set; }
        public string CERTIFICACIONCESESTADO { get; set; }
    }
}
