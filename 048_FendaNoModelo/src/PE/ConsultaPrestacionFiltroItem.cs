/*
 * Describes one row of a prestación search result, mostly as display strings, keyed by
 * CodPrestacionEconomica.
 */
namespace FendaNo.Modelo.PE
{
    public class ConsultaPrestacionFiltroItem
    {
        public decimal CodPrestacionEconomica { get; set; }
        public string Entidad { get; set; }
        public string TipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public string Nombres { get; set; }
        public string TipoPrestacion { get; set; }
        public string EstadoPrestacion { get; set; }
        public string NumeroResolucion { get; set; }
        public string NumeroRadicado { get; set; }
        public DateTime? FechaRadicado { get; set; }
        /// <summary>
        /// FechaOrden is not nullable, unlike FechaRadicado, so every row has a value,
        /// DateTime.MinValue if unset.
        /// </summary>
        public DateTime FechaOrden { get; set; }
    }
}
