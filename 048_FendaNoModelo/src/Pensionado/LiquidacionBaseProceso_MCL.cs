using System;

namespace FendaNo.Modelo.Pensionado
{
    /// <summary>
    /// Modelo vista
    /// </summary>
    public partial class LiquidacionBaseProceso_MCL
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
        public decimal CODPROCESOLIQUIDACIONDET { get; set; }

        /// <summary>
        /// Columna de la vista
        /// </summary>
        public decimal CODPROCESO { get; set; }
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
        public string CODCRONOGRAMATEXTO { get; set; }
        /// <summary>
        /// Columna de la vista
        /// </summary>
        public string ESTADOENCRONOGRAMA { get; set; }
        /// <summary>
        /// Columna de la vista
        /// </summary>
        public DateTime? FECHACRONOGRAMAASIGNADO { get; set; }
        /// <summary>
        /// Columna de la vista
        /// </summary>
        public DateTime? FECHACRONOGRAMAREPORTADO { get; set; }
        /// <summary>
        /// Columna de la vista
        /// </summary>
        public string CAUSALRECHAZO { get; set; }
    }
}
