using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class RespuestaAuxiliosFiltroViewModel
    {
        /// <summary>
        /// Unlike the other filters this one is not nullable, so it reads 0 when not set.
        /// </summary>
        public decimal CodEstadoPrestacion { get; set; }
        public decimal? CodEntidad { get; set; }
        public decimal? CodSubtipoPrestacion { get; set; }
        public decimal? CodTipoTramite { get; set; }
        public decimal? CodEmpleado { get; set; }
        /// <summary>
        /// Starts empty, so it is never null unless explicitly set to null.
        /// </summary>
        public List<RespuestaAuxiliosFiltroItem> FiltroLista { get; set; } = new();
    }
}
