/*
 * Declares two shapes of a private-fund period tied to a prestación: start and end dates, a day
 * count, and optional weeks, salary and split days.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class PensionFondoPrivado_MPE
    {
        public decimal CODPENSIONFONDOPRIVADO { get; set; }
        public decimal CODPRESTACION { get; set; }
        public decimal CODFONDOPRIVADO { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime FECHAFIN { get; set; }
        public decimal DIAS { get; set; }
        /// <summary>
        /// SEMANAS is a stored nullable value here, unlike HistoriaFondoPrivado_M.Semanas, which is
        /// computed from Dias.
        /// </summary>
        public Nullable<decimal> SEMANAS { get; set; }
        public Nullable<decimal> SALARIO { get; set; }
        public Nullable<decimal> DIASDIVIDIDOS { get; set; }
    }

    /// <summary>
    /// Repeats every member of PensionFondoPrivado_MPE and adds ESPREVIO. There is no inheritance,
    /// so a change to one class does not carry over to the other.
    /// </summary>
    public class PresOTFondoPrivado_MPE
    {
        public decimal CODPENSIONFONDOPRIVADO { get; set; }
        public decimal CODPRESTACION { get; set; }
        public decimal CODFONDOPRIVADO { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime FECHAFIN { get; set; }
        public decimal DIAS { get; set; }
        public Nullable<decimal> SEMANAS { get; set; }
        public Nullable<decimal> SALARIO { get; set; }
        public Nullable<decimal> DIASDIVIDIDOS { get; set; }
        public string ESPREVIO { get; set; }
    }
}
