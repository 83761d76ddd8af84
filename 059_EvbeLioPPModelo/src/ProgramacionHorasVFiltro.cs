/*
 * Carries filter values for hour schedules. FECHAINI, FECHAFIN, FECHAREPORTE and
 * FECHAULTIMAACTUALIZACION are strings, but FECHARECHAZO is a nullable DateTime. Most codes are
 * nullable so they can be left unset, and the class adds dependency, employee, position and
 * educational-area criteria that ProgramacionHoras_VPP lacks.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class ProgramacionHorasVFiltro
    {
        public decimal? CODPROGRAMACION { get; set; }
        public string PROGRAMACION { get; set; }
        /// <summary>
        /// Because these dates are strings, their format and parsing belong to the code that reads
        /// them.
        /// </summary>
        public string FECHAINI { get; set; }
        public string FECHAFIN { get; set; }
        public decimal? CODEMPLEADORESPONSABLE { get; set; }
        public string EMPLEADORESPONSABLE { get; set; }
        public string CODDEPENDENCIATIPO { get; set; }
        public string CODCARGOTIPO { get; set; }
        public string CODDEPENDENCIA { get; set; }
        public string CODDEPENDENCIARESPONSABLE { get; set; }
        public decimal? CODEMPLEADO { get; set; }
        /// <summary>
        /// CODCARGO is a nullable decimal here, while Cargo_MPP.CODCARGO is a string.
        /// </summary>
        public decimal? CODCARGO { get; set; }
        public decimal? CODAREAEDUCATIVA { get; set; }
        public decimal? CODAREAEDUCATIVATECNICA { get; set; }
        public decimal? CODESTADOPROGRAMACIONHORAS { get; set; }
        public string ESTADOPROGRAMACIONHORAS { get; set; }
        public string FECHAREPORTE { get; set; }
        public string FECHAULTIMAACTUALIZACION { get; set; }
        public string DEPENDENCIARESPONSABLE { get; set; }
        public string MOTIVORECHAZO { get; set; }
        public DateTime? FECHARECHAZO { get; set; }
        /// <summary>
        /// These two are not nullable, so a new filter holds 0 for both rather than null.
        /// </summary>
        public decimal HORASPROGRAMADAS { get; set; }
        public decimal HORASACEPTADAS { get; set; }
    }
}
