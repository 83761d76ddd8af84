/*
 * Holds one deduction on a prestación: a type code, an optional date, a TIPOVALOR string next to
 * VALOR, and optional act and bank references.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class DescuentoPrestacion_MPE_TO
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public decimal CODTIPODESCUENTO { get; set; }
        public Nullable<System.DateTime> FECHA { get; set; }
        public string TIPOVALOR { get; set; }
        public decimal VALOR { get; set; }
        public Nullable<decimal> CODACTOADMINISTRATIVO { get; set; }
        public string NUMEROACTOADMINISTRATIVO { get; set; }
        public Nullable<decimal> CODBANCO { get; set; }
    }
}
