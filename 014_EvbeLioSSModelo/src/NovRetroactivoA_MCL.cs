/*
 * Data class for a required FECHAINI to FECHAFIN range per NUMVINCULACION and
 * SECUENCIANOVRETROACTIVO; unlike NovVinculacionA_MPP, its ACTOADMINISTRATIVONUMERO is a nullable
 * decimal.
 */
using System;

namespace EvbeLio.SS.Modelo
{
    public class NovRetroactivoA_MCL
    {
        public decimal NUMVINCULACION { get; set; }
        public decimal SECUENCIANOVRETROACTIVO { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime FECHAFIN { get; set; }
        public Nullable<decimal> CODACTOADMINISTRATIVO { get; set; }
        public Nullable<DateTime> ACTOADMINISTRATIVOFECHA { get; set; }
        public Nullable<decimal> ACTOADMINISTRATIVONUMERO { get; set; }
        public string ESTADO { get; set; }
    }
}
