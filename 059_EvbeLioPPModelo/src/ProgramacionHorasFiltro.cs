/*
 * Filter and list row for hours schedules, in two variants that share most fields. Each variant
 * derives an execution percentage from its hour totals. The first variant divides executed hours
 * by programmed hours. The detail variant has no executed hours field and divides accepted hours
 * by programmed hours instead. Both variants carry an optional array of state codes to exclude.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class ProgramacionHorasFiltro
    {
        public decimal? CODPROGRAMACION { get; set; }
        public string PROGRAMACION { get; set; }
        public string FECHAINI { get; set; }
        public string FECHAFIN { get; set; }
        public decimal? CODEMPLEADORESPONSABLE { get; set; }
        public string EMPLEADORESPONSABLE { get; set; }
        public string CODDEPENDENCIATIPO { get; set; }
        public string CODCARGOTIPO { get; set; }
        public string CODDEPENDENCIA { get; set; }
        public string DEPENDENCIARESPONSABLE { get; set; }
        public string CODDEPENDENCIARESPONSABLE { get; set; }
        public decimal? CODEMPLEADO { get; set; }
        public decimal? CODCARGO { get; set; }
        public decimal? CODAREAEDUCATIVA { get; set; }
        public decimal? CODAREAEDUCATIVATECNICA { get; set; }
        public decimal? CODESTADOPROGRAMACIONHORAS { get; set; }
        public string ESTADOPROGRAMACIONHORAS { get; set; }
        public string FECHAREPORTE { get; set; }
        public string FECHAULTIMAACTUALIZACION { get; set; }
        public string MOTIVORECHAZO { get; set; }
        public string OBSERVACION { get; set; }
        public string FECHARECHAZO { get; set; }
        public DateTime? FECHANOTIFICACION { get; set; }
        public decimal HORASPROGRAMADAS { get; set; }
        public decimal HORASACEPTADAS { get; set; }
        public decimal HORASEJECUTADAS { get; set; }
        public decimal HORASPENDIENTES { get; set; }
        public decimal HORASRECHAZADAS { get; set; }

        /// <summary>
        /// Divides executed by programmed, times 100, rounded to a whole number with decimal
        /// Math.Round's default round-half-to-even. For example, 45 of 120 gives 37.5, which
        /// becomes 38, and 5 of 8 gives 62.5, which becomes 62. When programmed hours are zero or
        /// negative it returns 0, which avoids a division by zero. Executed hours above programmed
        /// hours give more than 100.
        /// </summary>
        public decimal PORCENTAJEEJECUCION
        {
            get
            {
                return HORASPROGRAMADAS > 0 ? Math.Round((HORASEJECUTADAS / HORASPROGRAMADAS) * 100, 0) : 0;
            }
        }

        /// <summary>
        /// May be null or empty. How it is applied is left to the code that reads the filter.
        /// </summary>
        public decimal[] CODESTADOPROGRAMACIONHORASEXCLUIR { get; set; }
    }

    /// <summary>
    /// Same fields as ProgramacionHorasFiltro without HORASEJECUTADAS, plus CODPROGRAMACIONDET for
    /// a single detail line.
    /// </summary>
    public class ProgramacionHorasFiltroDet
    {
        public decimal? CODPROGRAMACION { get; set; }
        public string PROGRAMACION { get; set; }
        public string FECHAINI { get; set; }
        public string FECHAFIN { get; set; }
        public decimal? CODEMPLEADORESPONSABLE { get; set; }
        public string EMPLEADORESPONSABLE { get; set; }
        public string CODDEPENDENCIATIPO { get; set; }
        public string CODCARGOTIPO { get; set; }
        public string CODDEPENDENCIA { get; set; }
        public string DEPENDENCIARESPONSABLE { get; set; }
        public string CODDEPENDENCIARESPONSABLE { get; set; }
        public decimal? CODEMPLEADO { get; set; }
        public decimal? CODCARGO { get; set; }
        public decimal? CODAREAEDUCATIVA { get; set; }
        public decimal? CODAREAEDUCATIVATECNICA { get; set; }
        public decimal? CODESTADOPROGRAMACIONHORAS { get; set; }
        public string ESTADOPROGRAMACIONHORAS { get; set; }
        public string FECHAREPORTE { get; set; }
        public string FECHAULTIMAACTUALIZACION { get; set; }
        public string MOTIVORECHAZO { get; set; }
        public string OBSERVACION { get; set; }
        public string FECHARECHAZO { get; set; }
        public DateTime? FECHANOTIFICACION { get; set; }
        public decimal HORASPROGRAMADAS { get; set; }
        public decimal HORASACEPTADAS { get; set; }
        public decimal HORASPENDIENTES { get; set; }
        public decimal HORASRECHAZADAS { get; set; }

        public decimal CODPROGRAMACIONDET { get; set; }
        /// <summary>
        /// Uses accepted rather than executed hours, with the same rounding and the same zero
        /// guard. For example, 30 accepted of 40 programmed gives 75.
        /// </summary>
        public decimal PORCENTAJEEJECUCION
        {
            get
            {
                return HORASPROGRAMADAS > 0 ? Math.Round((HORASACEPTADAS / HORASPROGRAMADAS) * 100, 0) : 0;
            }
        }
        public decimal[] CODESTADOPROGRAMACIONHORASEXCLUIR { get; set; }
    }
}
