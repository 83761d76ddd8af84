/*
 * Holds service-time data for one CODPRESTACIONECONOMICA: a date range, an optional cut-off date,
 * stored totals, an optional day adjustment and observations.
 */
using System;

namespace FendaNo.Modelo.PE.PEParticular
{
    public class TiempoServicio_MPE
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }

        public DateTime? FECHACORTE { get; set; }

        public DateTime FECHAINI { get; set; }

        public DateTime FECHAFIN { get; set; }

        public decimal TIEMPOTOTAL { get; set; }

        public decimal TIEMPOAUSENCIAS { get; set; }

        /// <summary>
        /// Stored as is; nothing here derives TIEMPOSERVICIO or TOTALSEMANAS from the other totals,
        /// so they must be kept consistent where they are set.
        /// </summary>
        public decimal TIEMPOSERVICIO { get; set; }

        public decimal TOTALSEMANAS { get; set; }

        public decimal? AJUSTEDIAS { get; set; }

        public string OBSERVACIONES { get; set; }
    }
}
