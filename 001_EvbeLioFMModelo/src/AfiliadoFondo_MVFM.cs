/*
 * Holds the same three decimal keys as its sibling class, with one optional date and a required
 * decimal PERIODO, as settable properties only.
 */
using System;

namespace EvbeLio.FM.Modelo
{
    public class AfiliadoFondo_MVFM
    {
        public decimal CODENTIDAD { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public Nullable<System.DateTime> FECHAAFILIACION { get; set; }
        public decimal PERIODO { get; set; }

    }
}
