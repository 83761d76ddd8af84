/*
 * Wide record for a contributor novelty. It carries identity and names, novelty code and dates,
 * administrative act and appointment data, cost-centre location, retirement cause, appointment
 * types before and after, and three day counters. Most fields are nullable. Several are
 * initialized to 0, so they read 0 rather than null unless a source sets null explicitly.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.Particular.FM
{
    public class NovedadCotizanteIXDEDOR_MFM
    {

        /// <summary>
        /// SECUENCIA, CODNOVEDAD, NUMERODIAS, CODDEPARTAMENTOCC and the DIASNOV counters are
        /// nullable yet start at 0. A check for null alone does not detect an unset value.
        /// </summary>
        public decimal? SECUENCIA { get; set; } = 0;
        public decimal CODDEPARTAMENTOEMPRESA { get; set; }
        public string? CODCIUDADEMPRESA { get; set; }
        public string? CODTIPODOCUMENTO { get; set; }
        public string? NUMDOCUMENTO { get; set; }
        public string? APELLIDO1 { get; set; }
        public string? APELLIDO2 { get; set; }
        public string? NOMBRE1 { get; set; }
        public string? NOMBRE2 { get; set; }
        public decimal? CODNOVEDAD { get; set; } = 0;
        public DateTime? FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public DateTime? ACTOADMINISTRATIVOFECHA { get; set; }
        public string? ACTOADMINISTRATIVONUMERO { get; set; }
        public DateTime? POSESIONFECHA { get; set; }
        public DateTime? EFECTOSFISCALESFECHA { get; set; }
        public DateTime? FECHACREACION { get; set; }
        public decimal? NUMERODIAS { get; set; } = 0;
        public string? GRADO { get; set; }
        public string? CARGO { get; set; }
        public decimal? CODDEPARTAMENTOCC { get; set; } = 0;
        /// <summary>
        /// CODCIUDADCC and NOMBRAMIENTONUMERO start as null; the null! has no further effect on
        /// these nullable strings.
        /// </summary>
        public string? CODCIUDADCC { get; set; } = null!;
        public string? CODCAUSARETIRO { get; set; }
        public string? TIPONOMBRAMIENTOANTERIOR { get; set; }
        public string? TIPONOMBRAMIENTONUEVO { get; set; }
        public DateTime? NOMBRAMIENTOPOSESIONFECHA { get; set; }
        public DateTime? NOMBRAMIENTOFECHA { get; set; }
        public string? NOMBRAMIENTONUMERO { get; set; } = null!;
        /// <summary>
        /// DIASNOV7, DIASNOV13 and DIASNOV4 each start at 0 and are independent of NUMERODIAS.
        /// </summary>
        public decimal? DIASNOV7 { get; set; } = 0;
        public decimal? DIASNOV13 { get; set; } = 0;
        public decimal? DIASNOV4 { get; set; } = 0;
        /// <summary>
        /// The last three decimals are non-nullable and read 0 when they are never assigned.
        /// </summary>
        public decimal CODVINCULACIONNOVEDAD { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal NUMVINCULACION { get; set; }
    }
}
