/*
 * Employee-fund affiliation with integer codes for employee, fund, fund type and novelty type. The
 * effective date is Required, while the affiliation and disaffiliation dates are optional strings.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.API
{
    public class FondoEmpleadoModel
    {
        /// <summary>
        /// Required on a non-nullable int cannot detect an omitted value: a missing field binds as
        /// 0 and still passes.
        /// </summary>
        [Required]
        public int CodEmpleado{ get; set; }
        [Required]
        public int CodFondo { get; set; }
        [Required]
        public int CodFondoTipo { get; set; }
        public string FechaAfiliacion { get; set; }
        [Required]
        public string FechaEfectiva { get; set; }
        public string FechaDesafiliacion { get; set; }
        [Required]
        public int NovedadTipo { get; set; }
    }
}
