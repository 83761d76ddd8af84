/*
 * Row holding record, prestación and employee codes, a FECHAINI to FECHAFIN range and a decimal
 * SEMANASTRASLADO; both dates are non-nullable.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class RegistroSemanasTraslado_MPE
    {
        public decimal CODREGISTROSEMENASTRASLADO { get; set; }
        public decimal CODPRESTACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime FECHAFIN { get; set; }
        public decimal SEMANASTRASLADO { get; set; }
    }
}
