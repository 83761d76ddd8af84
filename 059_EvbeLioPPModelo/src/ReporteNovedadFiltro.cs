/*
 * Query filter for news report headers and a code/description/type entry for permitted news. Every
 * numeric key in the filter is nullable, so any of them can be left unset.
 */
namespace EvbeLio.PP.Modelo
{
    public class ReporteNovedadFiltro
    {
        public decimal? CodReporteNovedad { get; set; }
        public string ReporteNovedad { get; set; }
        public string Periodo { get; set; }
        public decimal? CodEmpleadoResponsable { get; set; }
        public string EmpleadoResponsable { get; set; }
        public string CodDependenciaResponsable { get; set; }
        public string CodDependenciaMunicipio { get; set; }
        public string CodDependenciaInstitucion { get; set; }
        public string CodDependenciaSede { get; set; }
        public decimal? CodEmpleado { get; set; }
        public string CodEstadoRepNov { get; set; }
        public string CodTipoNovedadReNo { get; set; }
        public string Novedad { get; set; }
        public string CodDependencia { get; set; }
        /// <summary>
        /// A plain bool that is false unless assigned.
        /// </summary>
        public bool EsSupervisor { get; set; }
        public decimal? CodSituacionLaboral { get; set; }
        public decimal? CodAusenciaSubTipo { get; set; }
        public decimal? CodCausaRetiro { get; set; }
        public decimal? CodNovAdicional { get; set; }
    }

    /// <summary>
    /// Holds a nullable code, its description and a type text.
    /// </summary>
    public class NovedadesPermitidas
    {
        public decimal? Codigo { get; set; }
        public string Descripcion { get; set; }
        public string Tipo { get; set; }
    }
}
