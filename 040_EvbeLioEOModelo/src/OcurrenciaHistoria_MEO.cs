/*
 * Holds one OcurrenciaHistoria row. CODOCURRENCIA, CICLO, the state and origin codes, FECHAINI and
 * FECHA are non-nullable, so unset values read as 0 or DateTime.MinValue. FECHAFIN, NUMVINCULACION
 * and CODOCURRENCIAANTERIOR may be null.
 */
using System;

namespace EvbeLio.EO.Modelo
{
    public class OcurrenciaHistoria_MEO
    {
        public decimal CODOCURRENCIAHISTORIA { get; set; }

        public decimal CODOCURRENCIA { get; set; }

        public decimal CICLO { get; set; }

        public decimal CODESTADOOCURRENCIA { get; set; }

        public DateTime FECHAINI { get; set; }

        public DateTime? FECHAFIN { get; set; }

        public decimal CODORIGENOCURRENCIA { get; set; }

        public decimal? NUMVINCULACION { get; set; }

        public string LLAVE { get; set; }

        public DateTime FECHA { get; set; }

        public string USUARIO { get; set; }

        public decimal? CODOCURRENCIAANTERIOR { get; set; }

        public string LLAVEREF { get; set; }

        public string OBSERVACION { get; set; }
    }
}
