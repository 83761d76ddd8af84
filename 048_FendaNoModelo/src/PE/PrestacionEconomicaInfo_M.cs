using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Modelo para almacenar la información de la prestación por empleado
    /// </summary>
    public class PrestacionEconomicaInfo_M
    {
        /// <summary>
        /// Campo codempleado
        /// </summary>
        public decimal CODEMPLEADO { get; set; }

        /// <summary>
        /// Campo codprestación
        /// </summary>
        public decimal CODPRESTACION { get; set; }

        /// <summary>
        /// Campo tipoprestacion
        /// </summary>
        public string TIPOPRESTACION { get; set; }
        public decimal IdPrestacionEconomica { get; set; }
        public decimal? TipoPrestacionEconomica { get; set; }
        public DateTime? FechaRetiro { get; set; }
        public bool PuedeCrear { get; set; }
    }
}
