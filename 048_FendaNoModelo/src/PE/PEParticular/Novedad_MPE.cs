/*
 * Holds one dated VALOR for a CODFACTOR and CODEMPLEADO, numbered by CONSECUTIVO. Every field
 * except the string CODFACTOR is non-nullable.
 */
using System;

namespace FendaNo.Modelo.PE.PEParticular
{
    public class Novedad_MPE
    {
        public string CODFACTOR { get; set; }

        public decimal CODEMPLEADO { get; set; }

        public decimal CONSECUTIVO { get; set; }

        public DateTime FECHA { get; set; }

        public decimal VALOR { get; set; }
    }
}
