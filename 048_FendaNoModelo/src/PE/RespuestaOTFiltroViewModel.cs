namespace FendaNo.Modelo.PE
{
    using System;

    /// <summary>
    /// Filtro de las prestaciones OT por responder: estado, rango de fechas, tipo y entidad.
    /// </summary>
    public class RespuestaOTFiltroViewModel
    {
        public decimal? Estado { get; set; }
        public DateTime? FechaDesde { get; set; }
        public DateTime? FechaHasta { get; set; }
        public decimal? Tipo { get; set; }
        public decimal? CodEntidad { get; set; }
    }
}
