/*
 * Holds one CODNOVPERIODICA record for a CODAFILIADO and CODFACTOR: optional third party, VALOR
 * and FECHAINICIAL–FECHAFINAL range, origin codes, creation and modification audit fields, a
 * CODCONEXION and a string state.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class NovPeriodica_MPE_TO
    {
        public decimal CODNOVPERIODICA { get; set; }
        public decimal CODAFILIADO { get; set; }
        public string CODFACTOR { get; set; }
        public decimal? CODTERCERO { get; set; }
        public decimal? VALOR { get; set; }
        /// <summary>
        /// Both bounds are nullable, so either end of the range may be missing.
        /// </summary>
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
    }
}
