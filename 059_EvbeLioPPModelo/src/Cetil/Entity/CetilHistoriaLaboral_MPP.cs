/*
 * Employment-period row carrying CODEMPLEADO and CONSECUTIVO numbers, a TIPONOVEDAD, dates, an
 * entity NIT and name and interruption days; HistoriaLaboralCetil holds the same data with long in
 * place of decimal.
 */
using System;

namespace EvbeLio.PP.Modelo.Cetil.Entity
{
    public class CetilHistoriaLaboral_MPP
    {
        public decimal CODEMPLEADO { get; set; }

        public decimal CONSECUTIVO { get; set; }

        public string TIPONOVEDAD { get; set; }

        public DateTime FECHAINI { get; set; }

        /// <summary>
        /// FECHAINI is required but FECHAFIN, NIT and DIASINTERRUPCION may be null.
        /// </summary>
        public DateTime? FECHAFIN { get; set; }

        public decimal? NIT { get; set; }

        public string ENTIDAD { get; set; }

        public decimal? DIASINTERRUPCION { get; set; }
    }
}
