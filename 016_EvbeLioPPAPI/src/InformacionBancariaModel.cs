/*
 * Employee bank-account record: integer employee, bank and city codes, a string account number and
 * account type, and a start date. All are Required except fechaFin.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.API
{
    public class InformacionBancariaModel
    {
        [Required]
        public int CodEmpleado{ get; set; }
        [Required]
        public int codBanco{ get; set; }
        [Required]
        public int codCiudad{ get; set; }
        [Required]
        public string numCuenta{ get; set; }
        [Required]
        public string fechaIni{ get; set; }
        public string fechaFin{ get; set; }
        [Required]
        public string codCuentaTipo{ get; set; }
        /// <summary>
        /// An int, so Required cannot catch an omitted value, which arrives as 0.
        /// </summary>
        [Required]
        public int cuentaNomina{ get; set; }
    }
}
