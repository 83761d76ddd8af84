using System;

namespace FendaNo.Modelo.Pensionado
{
    /// <summary>
    /// Modelo vista
    /// </summary>
    public class Liquidacion_MCL
    {
        /// <summary>
        /// Columna de la vista
        /// </summary>
        public decimal NUMVINCULACION { get; set; }

        /// <summary>
        /// Columna de la vista
        /// </summary>
        public string CODCONCEPTO { get; set; }

        /// <summary>
        /// Columna de la vista
        /// </summary>
        public DateTime FECHA { get; set; }

        /// <summary>
        /// Columna de la vista
        /// </summary>
        public decimal CODPROCEDENCIA { get; set; }

        /// <summary>
        /// Columna de la vista
        /// </summary>
        public string CODNOMINA { get; set; }

        /// <summary>
        /// Columna de la vista
        /// </summary>
        public decimal SECUENCIA { get; set; }

        /// <summary>
        /// Columna de la vista
        /// </summary>
        public decimal CODEMPLEADO { get; set; }

        /// <summary>
        /// Columna de la vista
        /// </summary>
        public decimal VINCULACIONDET { get; set; }

        /// <summary>
        /// Columna de la vista
        /// </summary>
        public string CLASECONCEPTO { get; set; }

        /// <summary>
        /// Columna de la vista
        /// </summary>
        public string TIPOCONCEPTO { get; set; }

        /// <summary>
        /// Columna de la vista
        /// </summary>
        public decimal CODPROCESO { get; set; }

        /// <summary>
        /// Columna de la vista
        /// </summary>
        public decimal VALOR { get; set; }
        /// <summary>
        /// Columna de la vista
        /// </summary>
        public string ESTADO { get; set; }
        /// <summary>
        /// Columna de la vista
        /// </summary>
        public DateTime? FECHANOMINA { get; set; }
    }
}
