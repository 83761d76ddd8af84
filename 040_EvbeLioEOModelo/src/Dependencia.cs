/*
 * Defines Dependencia, whose string-coded fields include a CODPADRE, and DepOtrosValores, an extra
 * bundle that both Dependencia and Cargo carry. Two bool properties are marked NotMapped, so
 * mappers that honour that annotation leave them out of the stored columns.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.EO.Modelo
{
    public class Dependencia
    {
        public string CODDEPENDENCIA { get; set; }
        public string DEPENDENCIA { get; set; }
        public string CODPADRE { get; set; }
        public decimal NIVEL { get; set; }
        public string ESGRUPO { get; set; }
        public string CODESTRUCTURA { get; set; }
        public string CODDEPENDENCIATIPO { get; set; }
        public string ACTIVA { get; set; }
        public DateTime? FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public string OBS { get; set; }
        public decimal? CODACTOADMINISTRATIVO { get; set; }
        public DateTime? ACTOADMINISTRATIVOFECHA { get; set; }
        public string ACTOADMINISTRATIVONUMERO { get; set; }
        public string CODALTERNO { get; set; }

        /// <summary>
        /// EsGrupoBool is set independently of ESGRUPO, and nothing here keeps the two in step. The
        /// same holds for EsActivaBool and ACTIVA.
        /// </summary>
        [NotMapped]
        public bool EsGrupoBool { get; set; }

        [NotMapped]
        public bool EsActivaBool { get; set; }

        public DepOtrosValores OtrValores { get; set; } = new DepOtrosValores();
    }

    public class DepOtrosValores
    {
        public string ARBOL { get; set; }
        public string CODDEPENDENCIA { get; set; }
        public string DEPENDENCIA { get; set; }
        public bool ACTELIMINADAS { get; set; }
        public decimal AnchoCodDependencia { get; set; }

        /// <summary>
        /// Default instance, so a new DepOtrosValores has a GestionOcu ready to fill.
        /// </summary>
        public GestionOcurrencia_MEO GestionOcu { get; set; } = new GestionOcurrencia_MEO();
    }
}
