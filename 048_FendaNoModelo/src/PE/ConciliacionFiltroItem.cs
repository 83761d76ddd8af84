/*
 * Describes one row of a conciliation search result, pairing display strings such as employee,
 * state and assigned lawyer with codes for the conciliation, the prestación and the state.
 */
namespace FendaNo.Modelo.PE
{
    public class ConciliacionFiltroItem
    {
        public decimal CodConciliacion { get; set; }
        public decimal CodPrestacion { get; set; }
        public string Empleado { get; set; }
        public string NumeroLegis { get; set; }
        public string EstadoConciliacion { get; set; }
        public decimal CodEstadoConciliacion { get; set; }
        public string AbogadoAsignado { get; set; }
        public string TipoSubCategoria { get; set; }
        public string Observaciones { get; set; }
        public string NumeroRadicado { get; set; }
        public string Usuario { get; set; }
        public string Terminos { get; set; }
        /// <summary>
        /// Both dates are nullable, so a row without a request or filing date carries null.
        /// </summary>
        public DateTime? FechaSolicitud { get; set; }
        public DateTime? FechaRadicado { get; set; }

    }
}
