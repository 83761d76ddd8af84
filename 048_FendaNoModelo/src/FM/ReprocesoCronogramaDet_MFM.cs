/*
 * Detail row keyed by CODREPROCESOCRONOGRAMADET that also holds the parent key
 * CODREPROCESOCRONOGRAMA and a ReprocesoCronograma reference. The class does not keep the key and
 * the reference in step.
 */
using System;

namespace FendaNo.Modelo.FM
{
    public class ReprocesoCronogramaDet_MFM
    {
        public decimal CODREPROCESOCRONOGRAMADET { get; set; }
        public decimal CODREPROCESOCRONOGRAMA { get; set; }
        public decimal CODPRESTACION { get; set; }
        public decimal CODBENEFICIARIO { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public string? NUMERODOCUMENTO { get; set; }
        public decimal? CODBANCO { get; set; }
        public string? NUMEROCUENTA { get; set; }
        public decimal? TIPOCUENTA { get; set; }
        /// <summary>
        /// VALOR is the only amount and is non-nullable, so an unset detail reads 0; the three
        /// dates are nullable and start null.
        /// </summary>
        public decimal VALOR { get; set; }
        public string? ESTADO { get; set; }
        public string? CONCEPTO { get; set; }
        public string? CAUSARECHAZO { get; set; }
        public decimal? CODCRONOGRAMANUEVO { get; set; }
        public DateTime? FECHAENVIONOTIFICACION { get; set; }
        public DateTime? FECHAPROCESO { get; set; }
        public DateTime? FECHAREPROCESO { get; set; }
        public string? USUARIO { get; set; }

        public ReprocesoCronograma_MFM ReprocesoCronograma { get; set; }
    }
}
