/*
 * Holds one pending-send record as plain properties with no logic. ESTADO, TIPOPENDIENTE and ERROR
 * are free text, so this class does not restrict their allowed values.
 */
using System;

namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Novedad pendiente de enviar a Hosvital (tabla NOVPENDIENTEHOSVITAL_TFM).
    /// </summary>
    public class NovPendienteHosvital_MFM
    {
        /// <summary>
        /// SECUENCIA is the only non-nullable member, so a new instance starts it at 0 while every
        /// other member starts null.
        /// </summary>
        public decimal SECUENCIA { get; set; }

        public decimal? CODEMPLEADO { get; set; }

        public decimal? NUMVINCULACION { get; set; }

        public decimal? CODSITUACIONLABORAL { get; set; }

        public decimal? CODVINCULACIONNOVEDAD { get; set; }

        public DateTime? FECHAINI { get; set; }

        public string ESTADO { get; set; }

        public string TIPOPENDIENTE { get; set; }

        public string ERROR { get; set; }

        public string USUARIOCREACION { get; set; }

        public DateTime? FECHACREACION { get; set; }
    }
}
