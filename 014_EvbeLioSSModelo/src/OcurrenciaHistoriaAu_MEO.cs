/*
 * Data class for one CODOCURRENCIAHISTORIA row, tracking a CODOCURRENCIA through CICLO and
 * CODESTADOOCURRENCIA from FECHAINI to an optional FECHAFIN.
 */
using System;

namespace EvbeLio.SS.Modelo
{
    public class OcurrenciaHistoriaAu_MEO
    {
        public decimal CODOCURRENCIAHISTORIA { get; set; }
        public decimal CODOCURRENCIA { get; set; }
        public decimal CICLO { get; set; }
        public decimal CODESTADOOCURRENCIA { get; set; }
        public DateTime FECHAINI { get; set; }
        public Nullable<DateTime> FECHAFIN { get; set; }
        public decimal CODORIGENOCURRENCIA { get; set; }
        /// <summary>
        /// NUMVINCULACION is optional here, unlike in the other row classes, and so is
        /// CODOCURRENCIAANTERIOR.
        /// </summary>
        public Nullable<decimal> NUMVINCULACION { get; set; }
        public string LLAVE { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIO { get; set; }
        public Nullable<decimal> CODOCURRENCIAANTERIOR { get; set; }
        public string LLAVEREF { get; set; }
    }
}
