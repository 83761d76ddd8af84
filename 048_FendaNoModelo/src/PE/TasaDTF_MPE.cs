using System;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Upper-case row with CODTASADTF, a required FECHAINI, an optional FECHAFIN and TASA.
    /// </summary>
    public class TasaDTF_MPE
    {
        public decimal CODTASADTF { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public decimal TASA { get; set; }
    }
}
