/*
 * Data class for one evolution step, keyed by SECUENCIAAUSENCIA and NUMVINCULACION as in
 * Ausencia_MSS plus SECUENCIAEVOLUCION. It records a state code, a tipo code, the required
 * FECHAESTADO and FECHACREACION, and optional diagnosis, day and amount fields.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.SS.Modelo
{
    public class RecobroEvolucion_MSS
    {
        public decimal SECUENCIAAUSENCIA { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal SECUENCIAEVOLUCION { get; set; }
        public decimal CODESTADORECOBRO { get; set; }
        public decimal CODESTADORECOBROTIPO { get; set; }
        public DateTime FECHAESTADO { get; set; }
        public DateTime FECHACREACION { get; set; }
        public string NODOCUMENTO { get; set; }
        public string OBS { get; set; }
        public string USUARIO { get; set; }
        /// <summary>
        /// Both state objects are [NotMapped]; only the codes above are stored, and the objects
        /// stay null until other code sets them.
        /// </summary>
        [NotMapped]
        public EstadoRecobro_MSS EstadoRecobro { get; set; }
        [NotMapped]
        public EstadoRecobroTipo_MSS EstadoRecobroTipo { get; set; }
        /// <summary>
        /// VALORLIQUIDADOEPSARL is a required decimal that defaults to 0, unlike the nullable
        /// amounts and days after it, which are null when not recorded.
        /// </summary>
        public decimal VALORLIQUIDADOEPSARL { get; set; }
        public DateTime? FECHADIAGNOSTICO { get; set; }
        public DateTime? FECHAINICIO { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public string OBSERVACIONDIAGNOSTICO { get; set; }
        public decimal? CODENTIDADSALUD { get; set; }
        public decimal? CODTIPORECOMENDACIONMEDICA { get; set; }
        /// <summary>
        /// DIFERENCIA is nullable here but a required decimal in RecobroPago_MSS.
        /// </summary>
        public decimal? DIFERENCIA { get; set; }
        public decimal? DIASINCAPACIDADNOMINA { get; set; }
        public decimal? DIASREPROGRAMADOSINCAPACIDAD { get; set; }
        public decimal? DIASREPROGRAMADOSPAGO { get; set; }
        public DateTime? FECHAPAGODIFERENCIA { get; set; }
        public DateTime? FECHAPAGOINCAPACIDADCUBIERTA { get; set; }
        public string NODOCUMENTODIFERENCIA { get; set; }
        public string NOOFICIODESCUENTO { get; set; }
        public string OBSERVACIONDESCUENTO { get; set; }
        public string OBSERVACIONEVOLUCION { get; set; }
        public decimal? VALORINCAPACIDADCUBIERTANOMINA { get; set; }
        public decimal? VALORINCAPACIDADDIFERENCIAPAGADA { get; set; }
        public decimal? VALORINCAPACIDADRECONOCIDANOMINA { get; set; }
    }
}
