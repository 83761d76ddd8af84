/*
 * Holds one rate row keyed by CODTASABANCARIA, with a required FECHAINI, an optional FECHAFIN, and
 * TASA and TASACORRIENTE as decimals that may carry a fraction.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    public class TasaBancaria_MPE
    {

        [Key]
        [Required(ErrorMessage = "CodTasaBancaria es requerido")]
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodTasaBancaria no es válido")]
        public decimal CODTASABANCARIA
        { get; set; }

        public DateTime FECHAINI
        { get; set; }

        /// <summary>
        /// A null FECHAFIN leaves the row without an end date, and no rule here makes FECHAFIN
        /// later than FECHAINI.
        /// </summary>
        public Nullable<DateTime> FECHAFIN
        { get; set; }

        [RegularExpression(@"^\d{0,22}([.,]\d+)?$", ErrorMessage = "TasaMensual no es válido")]
        public decimal TASA
        { get; set; }

        [RegularExpression(@"^\d{0,22}([.,]\d+)?$", ErrorMessage = "TasaCorriente no es válido")]
        public decimal TASACORRIENTE
        { get; set; }
    }
}
