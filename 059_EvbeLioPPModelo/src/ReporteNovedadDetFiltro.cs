/*
 * Query filter for news-report detail lines. Every numeric key is nullable so any of them can be
 * left unset. Dates, including the schedule window, arrive as strings, and no parsing happens
 * here.
 */
namespace EvbeLio.PP.Modelo
{
    public class ReporteNovedadDetFiltro
    {
        public decimal? CodReporteNovedad { get; set; }
        public decimal? ReporteNovedadDet { get; set; }
        public decimal? NumVinculacion { get; set; }
        public decimal? VinculacionDet { get; set; }
        public decimal? CodSituacionLaboral { get; set; }
        public decimal? CodAusenciaSubTipo { get; set; }
        public decimal? CodCausaRetiro { get; set; }
        public decimal? CodNovAdicional { get; set; }
        public string FechaIni { get; set; }
        public string FechaFin { get; set; }
        public string FechaRetiro { get; set; }
        public decimal? Dias { get; set; }
        public string CodDependenciaMunicipio { get; set; }
        public string CodDependenciaInstitucion { get; set; }
        public string CodDependenciaSede { get; set; }
        public decimal? CodEmpleado { get; set; }
        public string CodTipoNovedadReNo { get; set; }
        /// <summary>
        /// A plain bool, so it is false unless set, unlike the nullable fields around it.
        /// </summary>
        public bool EsSupervisor { get; set; }
        public string CodDependenciaResponsable { get; set; }
        public decimal? CodEmpleadoResponsable { get; set; }
        public string EmpleadoResponsable { get; set; }
        public string Codigo { get; set; }
        public string Tipo { get; set; }
        public string Periodo { get; set; }
        public string CodEstadoRepNov { get; set; }
        public string FechaIniCronograma { get;set; }
        public string FechaFinCronograma { get; set; }
        public string CodDependenciaCambio { get; set; }
    }
}
