using System;

namespace FendaNo.Modelo.Pensionado
{
    /// <summary>
    /// The TIPOCUENTA_* constants are string codes for CODCUENTATIPO. Compare them as strings: "1"
    /// and 1 do not match.
    /// </summary>
    public class InformacionBancaria_MPP
    {
        public const string TIPOCUENTA_AHORROS = "1";
        public const string TIPOCUENTA_CORRIENTE = "2";
        public const string TIPOCUENTA_GIRO = "3";

        /// <summary>
        /// PK. Column EMPLEADO_PRIMARY_1
        /// </summary>
        public decimal CODEMPLEADO { get; set; }
        /// <summary>
        /// Std Column
        /// </summary>
        public string NUMCUENTA { get; set; }
        /// <summary>
        /// Std Column
        /// </summary>
        public decimal CODBANCO { get; set; }
        /// <summary>
        /// PK. Column EMPLEADO_PRIMARY_1
        /// </summary>
        public DateTime FECHAINI { get; set; }
        /// <summary>
        /// Std Column
        /// </summary>
        public DateTime? FECHAFIN { get; set; }
        /// <summary>
        /// Std Column
        /// </summary>
        public decimal CUENTANOMINA { get; set; }
        /// <summary>
        /// Std Column
        /// </summary>
        public string CODCUENTATIPO { get; set; }
        /// <summary>
        /// Std Column
        /// </summary>
        public decimal CODCIUDAD { get; set; }
        /// <summary>
        /// Std Column
        /// </summary>
        public string CODSUCURSAL { get; set; }
        /// <summary>
        /// Std Column
        /// </summary>
        public DateTime? FECHACREACION { get; set; }
        /// <summary>
        /// Std Column
        /// </summary>
        public DateTime? FECHAMODIFICACION { get; set; }
        /// <summary>
        /// CODBANCOSUCURSAL is a nullable number that sits next to the text CODSUCURSAL. The class
        /// does not keep the two consistent.
        /// </summary>
        public decimal? CODBANCOSUCURSAL { get; set; }
        /// <summary>
        /// Nullable, while CUENTANOMINA cannot be null. Code that copies between them must handle
        /// the null case.
        /// </summary>
        public decimal? ERACUENTANOMINA { get; set; }
    }
}
