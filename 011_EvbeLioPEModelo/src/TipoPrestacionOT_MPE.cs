/*
 * Holds one TIPOPRESTACION entry keyed by CODTIPOPRESTACION, with the same first three members as
 * TipoPrestacionBono_MPE but with SIGLA, CODMOTIVOACCESOUE, OPCIONES, CODHOMOLOGO, TIPOPRE and
 * ESPENSIONADO in place of LETRA.
 */
using System;
using System.ComponentModel.DataAnnotations;
using EvbeLio.PE.Modelo;

namespace EvbeLio.PE.Modelo
{
    public class TipoPrestacionOT_MPE
    {

        [Key]
        [Required(ErrorMessage = "CodTipoPrestacion es requerido")]
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodTipoPrestacion no es válido")]
        public decimal CODTIPOPRESTACION
        { get; set; }

        public string TIPOPRESTACION
        { get; set; }

        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodTipoPrestacionPadre no es válido")]
        public Nullable<decimal> CODTIPOPRESTACIONPADRE
        { get; set; }

        public string SIGLA
        { get; set; }

        /// <summary>
        /// Each nullable code here passes validation when null and otherwise must be a whole number
        /// of up to 22 digits, so OPCIONES 3 passes and 3.5 fails.
        /// </summary>
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodMotivoAccesoUe no es válido")]
        public Nullable<decimal> CODMOTIVOACCESOUE
        { get; set; }

        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "Opciones no es válido")]
        public Nullable<decimal> OPCIONES
        { get; set; }

        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodHomologo no es válido")]
        public Nullable<decimal> CODHOMOLOGO
        { get; set; }

        public string TIPOPRE
        { get; set; }

        /// <summary>
        /// ESPENSIONADO is a nullable bool, so it can be true, false or null.
        /// </summary>
        public Nullable<bool> ESPENSIONADO
        { get; set; }
    }
}
