/*
 * Holds a retirement cause with its code, its text and an optional CODCAUSARETIROESTANDAR.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class CausaRetiro_MPP_TO
    {
        public decimal CODCAUSARETIRO { get; set; }
        public string CAUSARETIRO { get; set; }
        public Nullable<decimal> CODCAUSARETIROESTANDAR { get; set; }
    }
}
