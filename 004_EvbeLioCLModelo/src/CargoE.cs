/*
 * Plain data holder with the same members as CargoValor_MPP plus CODCARGOEMPRESA. FECHAFIN is the
 * only nullable value-type member, while FECHAINI defaults to DateTime.MinValue.
 */
using System;

namespace EvbeLio.CL.Modelo
{
    public class CargoE
    {
        public String CODCARGO { get; set; }

        public String CODCARGOEMPRESA { get; set; }

        public DateTime FECHAINI { get; set; }

        public DateTime? FECHAFIN { get; set; }

        public decimal BASICO { get; set; }

        public decimal BASICOANT { get; set; }

        public String GRADO { get; set; }

        public decimal CODESQUEMA { get; set; }

        public decimal PORCENTAJESGP { get; set; }

        public decimal PORCENTAJERP { get; set; }
    }
}
