/*
 * Read shape of a secondary area on a binding: string area code and name, a percentage, and a
 * start date with an optional end date.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class AreaSecundaria_E
    {
        public decimal NUMVINCULACION { get; set; }
        public string CODAREA { get; set; }
        public string AREA { get; set; }
        public decimal PORCENTAJE { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
    }
}
