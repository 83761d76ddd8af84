/*
 * Carries the columns of NovPeriodica_MPE_TO plus CONSECUTIVO: affiliate and factor, optional
 * third party, value and date range, origin codes, audit fields, connection code and state.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class NovPeriodicaExt_MFM_TO
    {
        public decimal CODNOVPERIODICA { get; set; }
        public decimal CODAFILIADO { get; set; }
        public string CODFACTOR { get; set; }
        public decimal? CODTERCERO { get; set; }
        public decimal? VALOR { get; set; }
        public DateTime? FECHAINICIAL { get; set; }
        public DateTime? FECHAFINAL { get; set; }
        public decimal? CODORIGEN { get; set; }
        public decimal? DETORIGEN { get; set; }
        public string USUARIOCREACION { get; set; }
        public DateTime FECHACREACION { get; set; }
        public string USUARIOMODIFICACION { get; set; }
        public DateTime FECHAMODIFICACION { get; set; }
        public string CODCONEXION { get; set; }
        public string ESTADO { get; set; }
        /// <summary>
        /// Non-nullable, so it reads 0 when never assigned.
        /// </summary>
        public decimal CONSECUTIVO { get; set; }
    }
}
