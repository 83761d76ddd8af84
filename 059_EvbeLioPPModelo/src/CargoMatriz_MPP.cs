/*
 * Holds one position-matrix row that links concept, type, position and company-position codes over
 * a FECHAINI start and an optional FECHAFIN end. It also carries optional administrative-act data
 * and audit fields. Every property is plain.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Modelo
{
    public class CargoMatriz_MPP
    {
        public decimal CODCARGOMATRIZ { get; set; }

        public System.String CODCONCEPTO { get; set; }
        public System.String CODCARGOTIPO { get; set; }
        public System.String CODCARGO { get; set; }
        public System.String CODCARGOEMPRESA { get; set; }
        public System.DateTime FECHAINI { get; set; }
        public System.DateTime? FECHAFIN { get; set; }
        public decimal? CODACTOADMINISTRATIVO { get; set; }
        public System.DateTime? FECHAACTOADMINISTRATIVO { get; set; }
        /// <summary>
        /// NUMEROACTOADMINISTRATIVO is a nullable decimal here but a string in AusenciaReNo_VPP, so
        /// moving a value between the two needs a conversion.
        /// </summary>
        public decimal? NUMEROACTOADMINISTRATIVO { get; set; }
        public string USUARIO { get; set; }
        public System.DateTime? FECHACREACION { get; set; }
        public System.DateTime? FECHAMODIFICACION { get; set; }
    }
}
