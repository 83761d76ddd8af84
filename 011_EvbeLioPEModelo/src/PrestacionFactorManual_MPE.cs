/*
 * Holds one row keyed by CODPRESTACION then CODFACTOR, in Column order. Besides the key it holds a
 * value, a MOTIVO text, four type codes, optional concept and collection codes, an optional date
 * window and an optional percentage.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PE.Modelo
{
    public class PrestacionFactorManual_MPE
    {

        [Key]
        [Column(Order = 1)]
        [Required(ErrorMessage = "CodPrestacion es requerido")]
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodPrestacion no es válido")]
        public decimal CODPRESTACION
        { get; set; }

        [Key]
        [Column(Order = 2)]
        public string CODFACTOR
        { get; set; }

        /// <summary>
        /// VALOR and PORCENTAJE allow a separator with no digits after it, so both 3.5 and "3."
        /// match; a negative value fails on the sign.
        /// </summary>
        [RegularExpression(@"^\d{0,22}([.,]\d*)?$", ErrorMessage = "Valor no es válido")]
        public decimal VALOR
        { get; set; }

        public string MOTIVO
        { get; set; }

        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodFactorManualTipoOperacion no es válido")]
        public decimal CODFACTORMANUALTIPOOPERACION
        { get; set; }

        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodFactorManualTipoValor no es válido")]
        public Nullable<decimal> CODFACTORMANUALTIPOVALOR
        { get; set; }

        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodFactorManualTipoAgrupacion no es válido")]
        public Nullable<decimal> CODFACTORMANUALTIPOAGRUPACION
        { get; set; }

        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodFactorManualTipoCalculo no es válido")]
        public Nullable<decimal> CODFACTORMANUALTIPOCALCULO
        { get; set; }

        /// <summary>
        /// CODCONCEPTO, CODCOLECCION and APLICARPORCENTAJE are strings checked against a
        /// digits-only pattern; null and empty strings skip the check, so only non-empty text must
        /// be 1 to 22 digits.
        /// </summary>
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodConcepto no es válido")]
        public string CODCONCEPTO
        { get; set; }

        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodColeccion no es válido")]
        public string CODCOLECCION
        { get; set; }

        /// <summary>
        /// FECHAINI and FECHAFIN are both optional, and no rule here requires FECHAINI to come
        /// before FECHAFIN.
        /// </summary>
        public DateTime? FECHAINI
        { get; set; }

        public DateTime? FECHAFIN
        { get; set; }

        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "AplicarPorcentaje no es válido")]
        public string APLICARPORCENTAJE
        { get; set; }

        [RegularExpression(@"^\d{0,22}([.,]\d*)?$", ErrorMessage = "Porcentaje no es válido")]
        public Nullable<decimal> PORCENTAJE
        { get; set; }
    }
}
