/*
 * Data class for one payment row, keyed by SECUENCIAAUSENCIA, NUMVINCULACION and SECUENCIAPAGO. It
 * holds day counts, amounts and document numbers with their optional dates.
 */
using System;

namespace EvbeLio.SS.Modelo
{
    public class RecobroPago_MSS
    {
        public decimal SECUENCIAAUSENCIA { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal SECUENCIAPAGO { get; set; }
        /// <summary>
        /// FECHAPAGO may be null, but FECHACREACION is required and holds DateTime.MinValue if left
        /// unset.
        /// </summary>
        public DateTime? FECHAPAGO { get; set; }
        public DateTime FECHACREACION { get; set; }
        public string USUARIO { get; set; }
        /// <summary>
        /// Day counts and amounts are non-nullable decimals that default to 0, so an unset value
        /// looks the same as zero; only VALORREINTEGRADOEPSPENSION can be null.
        /// </summary>
        public decimal DIASPENDIENTESNOMINA { get; set; }
        public decimal DIASINCAPACIDADNOMINA { get; set; }
        public decimal VALORLIQUIDADONOMINA { get; set; }
        public decimal VALORPAGADOCAPITAL { get; set; }
        public decimal VALORPAGADOINTERES { get; set; }
        public decimal DIFERENCIA { get; set; }
        public string NODOCUMENTOREINTEGRO { get; set; }
        public DateTime? FECHADOCUMENTOREINTEGRO { get; set; }
        public string NODOCUMENTOAJUSTE { get; set; }
        public DateTime? FECHADOCUMENTOAJUSTE { get; set; }
        public DateTime? FECHAPAGOARLEPS { get; set; }
        public decimal VALORPAGADOFONDO { get; set; }
        public decimal VALORAJUSTEDIFERENCIA { get; set; }
        public decimal VALORLIQUIDADOMORA { get; set; }
        public decimal DIFERENCIAMORA { get; set; }
        public DateTime? FECHALIQUIDACIONMORA { get; set; }
        public decimal VALORREINTEGROEMPLEADO { get; set; }
        public string NOOFICIODESCUENTO { get; set; }
        public DateTime? FECHAOFICIODESCUENTO { get; set; }
        public decimal? VALORREINTEGRADOEPSPENSION { get; set; }
        public string CODNOMINA { get; set; }
        public decimal VALORPAGADOTOTAL { get; set; }
        /// <summary>
        /// ESPAGOTOTAL is a text flag, not a bool.
        /// </summary>
        public string ESPAGOTOTAL { get; set; }
    }
}
