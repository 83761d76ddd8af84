/*
 * Holds one retirement cause as a decimal code and its text, plus CODCAUSARETIROESTANDAR, which
 * may be null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.PEParticular
{
    public class CausaRetiro_MPP
    {
        public decimal CODCAUSARETIRO { get; set; }
        public string CAUSARETIRO { get; set; }
        public Nullable<decimal> CODCAUSARETIROESTANDAR { get; set; }
    }
}
