/*
 * Holds one TIPOFALLO entry keyed by CODTIPOFALLO, which must be a whole number of up to 22
 * digits, paired with unvalidated text.
 */
using EvbeLio.HG.Modelo;
using System.ComponentModel.DataAnnotations;
namespace EvbeLio.PE.Modelo
{
    #region Entidades

    public class TipoOTFallo_MPE
    {

        [Key]
        [Required(ErrorMessage = "CodTipoFallo es requerido")]
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodTipoFallo no es válido")]
        public decimal CODTIPOFALLO
        { get; set; }

        public string TIPOFALLO
        { get; set; }
    }


    #endregion

}
