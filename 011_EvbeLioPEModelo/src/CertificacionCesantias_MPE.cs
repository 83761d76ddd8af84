/*
 * Flat record of one item keyed by CODPRESTACIONECONOMICA, holding employee and external document
 * data, motivo, state and step codes, audit fields and last-error details.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    public class CertificacionCesantias_MPE
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public decimal CODEMPLEADO { get; set; }
        /// <summary>
        /// The external document type is a nullable decimal and NUMERODOCUMENTOEXT is a string, so
        /// when neither is set both read as null.
        /// </summary>
        public decimal? CODTIPODOCUMENTOEXT { get; set; }
        public string NUMERODOCUMENTOEXT { get; set; }
        public decimal CODCERTIFICACIONCESMOTIVO { get; set; }
        public decimal CODCERTIFICACIONCESESTADO { get; set; }
        public decimal CODCERTIFICACIONCESPASO { get; set; }
        public DateTime FECHAESTADO { get; set; }
        public DateTime? FECHASOLICITUD { get; set; }
        public string RADICADOPOR { get; set; }
        public DateTime FECHACREACION { get; set; }
        public string USUARIOCREACION { get; set; }
        public DateTime FECHAMODIFICACION { get; set; }
        public string USUARIOMODIFICACION { get; set; }
        /// <summary>
        /// ULTIMOERROR and FECHAULTIMOERROR are separate properties, and nothing here clears or
        /// sets one when the other changes.
        /// </summary>
        public string ULTIMOERROR { get; set; }
        public DateTime? FECHAULTIMOERROR { get; set; }
        public string USUARIOCERTIFICADO { get; set; }
        public DateTime? FECHAAPROBACION { get; set; }
        public decimal CODCERTIFICACION { get; set; }
    }
}
