/*
 * Records one entry under a CODPRESTACIONECONOMICA and CONSECUTIVO pair, with step and state codes
 * plus creator and modifier fields. FECHA is non-nullable and reads as DateTime.MinValue if unset,
 * while FECHAMODIFICACION can stay null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    public class CertificacionCesProceso_MPE
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public decimal CONSECUTIVO { get; set; }
        public decimal CODCERTIFICACIONCESPASO { get; set; }
        public decimal CODESTADOPASO { get; set; }
        public decimal CODCERTIFICACIONCESESTADO { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIO { get; set; }
        public DateTime? FECHAMODIFICACION { get; set; }
        public string USUARIOMODIFICACION { get; set; }
    }
}
