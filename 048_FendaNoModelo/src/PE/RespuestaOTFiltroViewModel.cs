namespace FendaNo.Modelo.PE
{
    using System;

    /// <summary>
    /// Filtro de las prestaciones OT por responder: estado, rango de fechas, tipo, entidad y los datos de la
    /// solicitud, con la paginación del resultado.
    /// </summary>
    public partial class RespuestaOTFiltroViewModel
    {
        public decimal? Estado { get; set; }
        public DateTime? FechaDesde { get; set; }
        public DateTime? FechaHasta { get; set; }
        public decimal? Tipo { get; set; }
        public decimal? CodEntidad { get; set; }
        public decimal? CodPensionado { get; set; }
        public decimal? CodFuenteOrigen { get; set; }
        public decimal? CodEstadoPrestacion { get; set; }
        public decimal CodEstado { get; set; }
        public decimal? CodAgenteSecretariaSalud { get; set; }
        public decimal? CodFondoReconocimiento { get; set; }
        public string NumeroRadicado { get; set; }
        public string NumeroPrestacion { get; set; }
        public int PaginaActual { get; set; }
        public int IncidentesXPagina { get; set; }
        public int CantidadRegistros { get; set; }
        public int PaginasTotales { get; set; }
    }
}
