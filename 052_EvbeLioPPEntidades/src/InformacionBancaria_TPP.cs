/*
 * Records a bank account of an employee with bank, account type, city and branch. It also holds a
 * validity period with an optional end, a decimal CUENTANOMINA value, and optional creation and
 * modification dates.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class InformacionBancaria_TPP
    {
        public decimal CODEMPLEADO { get; set; }
        public string NUMCUENTA { get; set; }
        public decimal CODBANCO { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public decimal CUENTANOMINA { get; set; }
        public string CODCUENTATIPO { get; set; }
        public decimal CODCIUDAD { get; set; }
        public string CODSUCURSAL { get; set; }
        public DateTime? FECHACREACION { get; set; }
        public DateTime? FECHAMODIFICACION { get; set; }

    }
}
