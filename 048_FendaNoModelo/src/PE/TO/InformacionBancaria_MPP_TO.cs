/*
 * Holds an employee bank account with validity dates, branch and city codes, and CUENTANOMINA and
 * ERACUENTANOMINA stored as decimals rather than bools. FECHAFIN is nullable, so an account
 * without an end date keeps FECHAFIN null.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class InformacionBancaria_MPP_TO
    {
        /// <summary>
        /// CODCUENTATIPO is a string, so these type codes are strings too and must be compared as
        /// text.
        /// </summary>
        public const string TIPOCUENTA_AHORROS = "1";
        public const string TIPOCUENTA_CORRIENTE = "2";
        public const string TIPOCUENTA_GIRO = "3";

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
        public decimal? CODBANCOSUCURSAL { get; set; }
        public decimal? ERACUENTANOMINA { get; set; }

        public InformacionBancaria_MPP_TO()
        {
        }
    }
}
