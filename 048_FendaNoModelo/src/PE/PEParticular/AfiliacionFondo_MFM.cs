/*
 * Holds one fund-affiliation row keyed by entity, employee and link numbers; only
 * FECHACORTEPRESTACION is nullable, so the other fields read 0 or DateTime.MinValue when unset.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.PEParticular
{
    public class AfiliacionFondo_MFM
    {
        public decimal CODENTIDAD { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public System.DateTime FECHAAFILIACION { get; set; }
        public System.Nullable<System.DateTime> FECHACORTEPRESTACION { get; set; }
    }
}
