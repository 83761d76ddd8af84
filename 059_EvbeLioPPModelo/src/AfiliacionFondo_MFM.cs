/*
 * Links an entity code to an employee and binding; the non-nullable affiliation date reads
 * DateTime.MinValue if unset.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class AfiliacionFondo_MFM
    {
        public decimal CODENTIDAD { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public DateTime FECHAAFILIACION { get; set; }
    }
}
