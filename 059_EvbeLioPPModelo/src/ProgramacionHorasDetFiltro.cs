/*
 * Filter and edit model for one detail line of an hours schedule, plus a small per-month type. The
 * start and end times are stored as separate hour and minute decimals. Two TimeSpan properties
 * convert in both directions, so a form can bind to either shape. Dates exist in three forms: a
 * nullable date-time, a calendar DateTime and a string. Nothing here keeps these forms in step
 * with each other.
 */
using System;
using System.Collections.Generic;

namespace EvbeLio.PP.Modelo
{
    public class ProgramacionHorasDetFiltro
    {
        public decimal CODPROGRAMACION { get; set; }
        public decimal CODPROGRAMACIONDET { get; set; }
        public decimal? CODDISTRIBUCIOBOLSAHORA { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal CODEMPLEADOREPROGRAMADO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal VINCULACIONDET { get; set; }
        public decimal MES { get; set; }
        public DateTime? FECHAHORAINI { get; set; }
        public DateTime? FECHAHORAFIN { get; set; }
        public decimal HORAS { get; set; }
        public decimal SALDO { get; set; }
        public decimal CODTIPOHORA { get; set; }
        public decimal CODSUBTIPOHORA { get; set; }
        public string OBSERVACION { get; set; }
        public string CODCONCEPTO { get; set; }
        public decimal CODESTADOEJECUCIONHORA { get; set; }
        /// <summary>
        /// Separate from FECHAHORAINI and the FECHAINI string. Assigning one does not update the
        /// others.
        /// </summary>
        public DateTime FECHAINICAL { get; set; }
        public string FECHAINI { get; set; }
        /// <summary>
        /// The getter truncates HORAINI and MININI with decimal.ToInt32, so 7.9 becomes 7. Hours
        /// over 23 roll into days, so HORAINI 25 gives one day and one hour. The setter keeps only
        /// Hours and Minutes, so the days and seconds of the value are lost.
        /// </summary>
        public TimeSpan HORAINICAL
        {
            get
            {
                return new TimeSpan(decimal.ToInt32(HORAINI), decimal.ToInt32(MININI), 0);
            }
            set
            {
                HORAINI = value.Hours;
                MININI = value.Minutes;
            }
        }
        public DateTime FECHAFINCAL { get; set; }
        public string FECHAFIN { get; set; }
        /// <summary>
        /// Mirrors HORAINICAL for the end time, using HORAFIN and MINFIN with the same truncation
        /// and loss of days.
        /// </summary>
        public TimeSpan HORAFINCAL
        {
            get
            {
                return new TimeSpan(decimal.ToInt32(HORAFIN), decimal.ToInt32(MINFIN), 0);
            }
            set
            {
                HORAFIN = value.Hours;
                MINFIN = value.Minutes;
            }
        }
        public decimal ANIO { get; set; }
        public decimal? CODTURNO { get; set; }
        public string CODCARGOTIPO { get; set; }
        public decimal? CODCALENDARIO { get; set; }
        public List<Meses> ListaMeses { get; set; }
        public List<string> FECHASSELECCIONADAS { get; set; }
        /// <summary>
        /// These four decimals hold the start and end hour and minute that HORAINICAL and
        /// HORAFINCAL read and write.
        /// </summary>
        public decimal HORAINI { get; set; }
        public decimal HORAFIN { get; set; }
        public decimal MININI { get; set; }
        public decimal MINFIN { get; set; }
        public decimal? CODJORNADALABORAL { get; set; }
        public decimal? CODHORARIONORMATIVO { get; set; }
        public string CONFIRMACIONREGISTRO { get; set; }
        public DateTime? FECHACONFIRMACION { get; set; }
        public decimal HORASACEPTADAS { get; set; }
        public string OBSERVACIONRECHAZO { get; set; }
        public string OBSERVACIONEJECUCION { get; set; }

        public decimal? CODPROGRAMACIONORIGEN { get; set; }
        public decimal? CODPROGRAMACIONDETORIGEN { get; set; }
    }

    /// <summary>
    /// One month entry. Numero is an int here, while MES in the filter is a decimal.
    /// </summary>
    public class Meses
    {
        public int Numero { get; set; }
        public string Nombre { get; set; }
        public decimal Cantidad { get; set; }
        public decimal EsActualizacion { get; set; }
    }
}
