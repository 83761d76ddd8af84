using System;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Upper-case row of the same rate data: code, a required FECHAINI, an optional FECHAFIN, TASA
    /// and TASACORRIENTE.
    /// </summary>
    public class TasaBancaria_MPE
    {
        public decimal CODTASABANCARIA { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public decimal TASA { get; set; }
        public decimal TASACORRIENTE { get; set; }
    }
}
