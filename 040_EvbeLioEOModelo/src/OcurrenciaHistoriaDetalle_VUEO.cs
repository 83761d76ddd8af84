/*
 * Carries every OcurrenciaHistoria_MEO field plus the text columns ORIGENOCURRENCIA,
 * ESTADOOCURRENCIA, EMPLEADO and NOVEDAD and a nullable CODEMPLEADO.
 */
using System;

namespace EvbeLio.EO.Modelo
{
    public class OcurrenciaHistoriaDetalle_VUEO
    {
        public decimal CODOCURRENCIAHISTORIA { get; set; }
        /// <summary>
        /// Nullable here though OcurrenciaHistoria_MEO.CODOCURRENCIA is not, so copying it into
        /// that class needs a null check.
        /// </summary>
        public decimal? CODOCURRENCIA { get; set; }

        public decimal CICLO { get; set; }

        public decimal CODESTADOOCURRENCIA { get; set; }

        /// <summary>
        /// FECHAINI and FECHA are non-nullable and read as DateTime.MinValue when unset; FECHAFIN
        /// may be null.
        /// </summary>
        public DateTime FECHAINI { get; set; }

        public DateTime? FECHAFIN { get; set; }

        public decimal CODORIGENOCURRENCIA { get; set; }

        public decimal? NUMVINCULACION { get; set; }

        public string LLAVE { get; set; }

        public DateTime FECHA { get; set; }

        public string USUARIO { get; set; }

        public decimal? CODOCURRENCIAANTERIOR { get; set; }

        public string LLAVEREF { get; set; }

        public string ORIGENOCURRENCIA { get; set; }

        public string ESTADOOCURRENCIA { get; set; }

        public decimal? CODEMPLEADO { get; set; }

        public string EMPLEADO { get; set; }

        public string NOVEDAD { get; set; }

        public string OBSERVACION { get; set; }
    }
}
