/*
 * A position slot in a dependency with dependency, company position and consecutive codes,
 * occurrence count, dedication code, required start date, optional end date, notes and optional
 * administrative act data.
 */
using System;

namespace EvbeLio.EO.Modelo
{
    public class CargoDependencia_MEO
    {
        public string CODDEPENDENCIA { get; set; }

        public string CODCARGOEMPRESA { get; set; }

        public decimal CONSECUTIVO { get; set; }

        public decimal OCURRENCIACARGO { get; set; }

        public decimal CODDEDICACIONLABORAL { get; set; }

        public DateTime FECHAINI { get; set; }

        public DateTime? FECHAFIN { get; set; }

        public String OBS { get; set; }

        public decimal? CODACTOADMINISTRATIVO { get; set; }

        public DateTime? ACTOADMINISTRATIVOFECHA { get; set; }

        public String ACTOADMINISTRATIVONUMERO { get; set; }
    }
}
