/*
 * Holds one record as settable properties with no behaviour. Codes are strings, except the two
 * decimal ones. Flags such as ACTIVA and ESGRUPO are stored as text with no allowed values
 * enforced.
 */
using System;

namespace EvbeLio.CL.Modelo
{
    public class Dependencia_MEO
    {
        public string CODDEPENDENCIA { get; set; }
        public string DEPENDENCIA { get; set; }
        public string CODPADRE { get; set; }
        public decimal NIVEL { get; set; }
        public string ESGRUPO { get; set; }
        public string CODESTRUCTURA { get; set; }
        public decimal CODDEPENDENCIATIPO { get; set; }
        public string ACTIVA { get; set; }
        /// <summary>
        /// A DateTime left unset reads as DateTime.MinValue, while FECHAFIN can be null.
        /// </summary>
        public DateTime FECHAINI { get; set; }
        public Nullable<DateTime> FECHAFIN { get; set; }
        public string OBS { get; set; }
        public Nullable<decimal> CODACTOADMINISTRATIVO { get; set; }

        public Nullable<DateTime> ACTOADMINISTRATIVOFECHA { get; set; }

        public string ACTOADMINISTRATIVONUMERO { get; set; }
        public string CODALTERNO { get; set; }
        public Nullable<decimal> CODEMPLEADORESPONSABLE { get; set; }
    }
}
