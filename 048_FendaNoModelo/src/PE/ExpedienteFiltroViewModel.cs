/*
 * Carries the search criteria for expedientes together with the rows found. Almost every criterion
 * is nullable, so any of them can be left unset, while Valor is a plain decimal that reads zero
 * when not given. FiltroLista starts empty and holds one ExpedienteFiltroItem per result.
 */
namespace FendaNo.Modelo.PE
{
    public class ExpedienteFiltroViewModel
    {
        public decimal? CodEntidad { get; set; }
        /// <summary>
        /// Entidad is a nullable decimal like CodEntidad, not a name string.
        /// </summary>
        public decimal? Entidad { get; set; }
        public DateTime? FechaIniSolicitud { get; set; }
        public DateTime? FechaFinSolicitud { get; set; }
        public DateTime? FechaNURF { get; set; }
        public string NumeroNURF { get; set; }
        public decimal? CodTipoPrestacionPadre { get; set; }
        public decimal? CodTipoPrestacion { get; set; }
        public decimal? CodEstadoPrestacion { get; set; }
        public decimal? CodEmpleado { get; set; }
        public string Empleado { get; set; }
        public decimal Valor { get; set; }
        public decimal? CodTipoTramite { get; set; }
        public string Usuario { get; set; }

        public List<ExpedienteFiltroItem> FiltroLista { get; set; } = new List<ExpedienteFiltroItem>();
    }

    public class ExpedienteFiltroItem
    {
        public decimal CodEntidad { get; set; }
        public decimal CodPrestacionEconomica { get; set; }
        public string NumeroRadicado { get; set; }
        public DateTime? FechaRadicado { get; set; }
        /// <summary>
        /// Each row pairs the prestación key with its radicado data, the docente's decimal
        /// Identificacion, and display strings for the type, the prestación and the state.
        /// </summary>
        public decimal Identificacion { get; set; }
        public string Docente { get; set; }
        public string TipoTramite { get; set; }
        public string GenericoPrestacion { get; set; }
        public string PrestacionPrincipal { get; set; }
        public string EstadoTramite { get; set; }
        public decimal Valor { get; set; }
        public decimal OrdenGalbedex { get; set; }
        public DateTime FechaOrden { get; set; }
        /// <summary>
        /// ConsultaRNEC is text, while CodEstadoDocRNEC, CodEstadoPrestacion and
        /// CodPrestacionEstadoTramite are nullable codes that a row may lack.
        /// </summary>
        public string ConsultaRNEC { get; set; }
        public decimal? CodEstadoDocRNEC { get; set; }
        public decimal? CodEstadoPrestacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public decimal? CodPrestacionEstadoTramite { get; set; }
        public string PrestacionEstadoTramite { get; set; }
    }
}
