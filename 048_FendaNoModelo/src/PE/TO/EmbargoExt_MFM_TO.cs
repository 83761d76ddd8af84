/*
 * Holds an embargo record with the same fields as Embargo_MPE_TO plus CONSECUTIVO. It covers
 * process and court codes, claimant identity and account, total and accumulated values, embargo
 * and desembargo dates, and creation and modification audit fields.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class EmbargoExt_MFM_TO
    {
        public decimal CODEMBARGO { get; set; }
        public decimal CODAFILIADO { get; set; }
        public Nullable<decimal> NUMEROOFICIO { get; set; }
        public string PROCESO { get; set; }
        public Nullable<decimal> CODJUZGADO { get; set; }
        public Nullable<decimal> CODEMBARGOTIPO { get; set; }
        public Nullable<decimal> DEMANDANTETIPO { get; set; }
        public string NUMDOCDEMANDANTE { get; set; }
        public string APELLIDOSDEMANDANTE { get; set; }
        public string NOMBRESDEMANDANTE { get; set; }
        public string ESCUENTADEMANDANTE { get; set; }
        public Nullable<decimal> CODBANCO { get; set; }
        public string TIPOCUENTA { get; set; }
        public string NUMEROCUENTA { get; set; }
        /// <summary>
        /// Both values are nullable, and C# lifted arithmetic on them gives null if either one is
        /// null.
        /// </summary>
        public Nullable<decimal> VALORTOTAL { get; set; }
        public Nullable<decimal> VALORACUMULADO { get; set; }
        public string OBSERVACIONES { get; set; }
        public Nullable<System.DateTime> FECHAEMBARGO { get; set; }
        public Nullable<System.DateTime> FECHAOFICIO { get; set; }
        public string USUARIOCREACION { get; set; }
        /// <summary>
        /// FECHACREACION and FECHAMODIFICACION are non-nullable, unlike the other dates, so an
        /// unset one reads as DateTime.MinValue.
        /// </summary>
        public System.DateTime FECHACREACION { get; set; }
        public string USUARIOMODIFICACION { get; set; }
        public System.DateTime FECHAMODIFICACION { get; set; }
        public string CODCONEXION { get; set; }
        public string NUMERODESEMBARGO { get; set; }
        public Nullable<System.DateTime> FECHADESEMBARGO { get; set; }
        public Nullable<System.DateTime> FECHAOFICIODESEMBARGO { get; set; }
        /// <summary>
        /// This is the one field Embargo_MPE_TO lacks, and being a non-nullable decimal it defaults
        /// to 0.
        /// </summary>
        public decimal CONSECUTIVO { get; set; }
    }
}
