/*
 * Salary history line for an economic benefit. It holds a period with start and end dates, GRADO,
 * a concept code and name, the value, BASICO, and the concept type and type strings.
 */
using FendaNo.Modelo.Particular.PE;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.Particular.PE
{
    public class HistoriaSalarial_MPE
    {
        public decimal CODHISTORIASALARIAL { get; set; } = 0;
        public decimal CODPRESTACIONECONOMICA { get; set; } = 0;
        public decimal CODENTIDAD { get; set; } = 0;
        /// <summary>
        /// Both period dates are non-nullable and read DateTime.MinValue when they are never set.
        /// </summary>
        public DateTime FECHAINI { get; set; }
        public DateTime FECHAFIN { get; set; }
        /// <summary>
        /// These nullable strings start as null. The null! initializer only makes that starting
        /// value explicit.
        /// </summary>
        public string? GRADO { get; set; } = null!;
        public string? CODCONCEPTO { get; set; } = null!;
        public string? CONCEPTO { get; set; } = null!;
        /// <summary>
        /// VALOR is required and starts at 0, while BASICO is nullable but also starts at 0.
        /// </summary>
        public decimal VALOR { get; set; } = 0;
        public decimal? BASICO { get; set; } = 0;
        public string? TIPOCONCEPTO { get; set; } = null!;
        public string? TIPO { get; set; } = null!;
    }
}
