/*
 * Bundles filter values with a Historial list of FiltroHistorialItem rows.
 */
using System.Collections.Generic;

namespace EvbeLio.FM.Modelo
{
    public class HistoriaPagoFiltroViewModel
    {
        public decimal CodTipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public decimal CodEntidad { get; set; }
        public decimal CodEmpleado { get; set; }
        public string NumDocPC { get; set; }

        /// <summary>
        /// Starts as an empty list, so it can be enumerated or appended to without a null check.
        /// </summary>
        public List<FiltroHistorialItem> Historial { get; set; } = new List<FiltroHistorialItem>();
    }
}
