/*
 * A plain data holder for three decimal keys and two optional dates, with no logic and no checks
 * on any value.
 */
using System;

namespace EvbeLio.FM.Modelo
{
    public class AfiliadoFondo_MFM
    {
        public decimal CODENTIDAD { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal NUMVINCULACION { get; set; }        
        public Nullable<System.DateTime> FECHAAFILIACION { get; set; }
        public Nullable<System.DateTime> FECHACORTEPRESTACION { get; set; }

    }
}
