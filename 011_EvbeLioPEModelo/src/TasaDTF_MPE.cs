/*
 * Holds one rate row keyed by CODTASADTF, with a FECHAINI, an optional FECHAFIN, and a TASA that
 * may carry a fraction after '.' or ','.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    #region Entidades

    public class TasaDTF_MPE
    {

        [Key]
        [Required(ErrorMessage = "CodTasaDTF es requerido")]
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodTasaDTF no es válido")]
        public decimal CODTASADTF
        { get; set; }

        public DateTime FECHAINI
        { get; set; }

        public Nullable<DateTime> FECHAFIN
        { get; set; }

        [RegularExpression(@"^\d{0,22}([.,]\d+)?$", ErrorMessage = "Tasa no es válido")]
        public decimal TASA
        { get; set; }
    }
    #endregion

}
