using System;

namespace FendaNo.Modelo.Pensionado
{
    /// <summary>
    /// Modelo vista
    /// </summary>
    public class LiquidacionBase_MCL
    {
        /// <summary>
        /// Columna de la vista
        /// </summary>
        public decimal NUMVINCULACION { get; set; }

        /// <summary>
        /// Columna de la vista
        /// </summary>
        public string CODNOMINA { get; set; }

        /// <summary>
        /// Columna de la vista
        /// </summary>
        public decimal VINCULACIONDET { get; set; }

        /// <summary>
        /// Columna de la vista
        /// </summary>
        public DateTime FECHAINI { get; set; }

        /// <summary>
        /// Columna de la vista
        /// </summary>
        public DateTime FECHAFIN { get; set; }

        /// <summary>
        /// Columna de la vista
        /// </summary>
        public string TIPOCUENTA { get; set; }

        /// <summary>
        /// Columna de la vista
        /// </summary>
        public decimal? CODBANCO { get; set; }
        /// <summary>
        /// Columna de la vista
        /// </summary>
        public string NUMCUENTA { get; set; }
        /// <summary>
        /// Columna de la vista
        /// </summary>
        public decimal? CODBANCOSUCURSAL { get; set; }
    }
}
