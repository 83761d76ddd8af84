/*
 * Plain row for one distribution record with its type and subtype codes, dependency code, date
 * range, CANTIDAD amount, optional administrative act and linked NUMVINCULACION.
 */
using System;

namespace EvbeLio.PP.BD.Entidades {
    public class DistribucionBolsaHoraExtra_TPP {

        public int CODDISTRIBUCIONBOLSAHORA { get; set; }
        public string DISTRIBUCIONBOLSAHORAEXTRA { get; set; }

        public int CODTIPOHORA { get; set; }
        public int CODSUBTIPOHORA { get; set; }
        public string CODEPENDENCIA { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime FECHAFIN { get; set; }
        public decimal CANTIDAD { get; set; }
        /// <summary>
        /// Act code and act date are nullable, so a row can carry no act.
        /// </summary>
        public int? CODACTOADMINISTRATIVO { get; set; }
        public DateTime? FECHAACTOADMINISTRATIVO { get; set; }
        public string NUMEROACTOADMINISTRATIVO { get; set; }
        public int NUMVINCULACION { get; set; }
        public decimal VINCULACIONDET { get; set; }
    }
}
