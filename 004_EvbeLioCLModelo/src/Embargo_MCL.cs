/*
 * Holds one record's identifiers, party details, account data and running totals as plain
 * properties with no logic or validation.
 */
using System;

namespace EvbeLio.CL.Modelo
{
    public class Embargo_MCL
    {
        #region atributos
        /// <summary>
        /// The two non-nullable decimals read 0 until assigned. The nullable ones below stay null,
        /// which is distinct from zero.
        /// </summary>
        public decimal NUMVINCULACION { get; set; }
        public decimal NUMEMBARGO { get; set; }
        public decimal CODTERCEROJUZGADO { get; set; }
        public Nullable<decimal> CODTERCERO { get; set; }
        public string ESTADO { get; set; }
        public Nullable<decimal> TIPODOC { get; set; }
        public string NUMDOCDEMANDANTE { get; set; }
        public string APELLIDOSDEMANDANTE { get; set; }
        public string NOMBRESDEMANDANTE { get; set; }
        public Nullable<decimal> CODBANCO { get; set; }
        public string NUMEROCUENTA { get; set; }
        /// <summary>
        /// A text flag rather than a bool, so the class does not limit its values.
        /// </summary>
        public string ESCUENTADEMANDANTE { get; set; }
        public string TIPOCUENTA { get; set; }
        public Nullable<decimal> CODEMBARGOTIPO { get; set; }
        public string PROCESO { get; set; }
        /// <summary>
        /// VALORTOTAL and VALORACUMULADO are both nullable, so either can be absent on its own.
        /// </summary>
        public Nullable<decimal> VALORTOTAL { get; set; }
        public Nullable<decimal> VALORACUMULADO { get; set; }
        public Nullable<decimal> CODBANCOSUCURSAL { get; set; }
        #endregion
    }
}
