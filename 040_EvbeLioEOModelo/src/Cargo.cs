/*
 * Holds one Cargo record as settable properties. The nullable decimals and DateTimes stay null
 * when a value is absent, and the Ocurrencias DataTable starts null.
 */
using System;
using System.Data;

namespace EvbeLio.EO.Modelo
{
    public class Cargo
    {
        public string CODDEPENDENCIA { get; set; }
        public string CODCARGOEMPRESA { get; set; }
        public string CODDEDICACIONLABORAL { get; set; }
        public string CONSECUTIVO { get; set; }
        public decimal? OCURRENCIACARGO { get; set; }
        public DateTime? FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public decimal? CODACTOADMINISTRATIVO { get; set; }
        public DateTime? ACTOADMINISTRATIVOFECHA { get; set; }
        public string ACTOADMINISTRATIVONUMERO { get; set; }
        public string OBS { get; set; }

        public DataTable Ocurrencias { get; set; }

        public decimal? OcurrenciaAnterior { get; set; }

        /// <summary>
        /// A new DepOtrosValores is created with each Cargo, and it creates its own GestionOcu, so
        /// both are non-null unless reassigned.
        /// </summary>
        public DepOtrosValores OtrValores { get; set; } = new DepOtrosValores();
    }
}
