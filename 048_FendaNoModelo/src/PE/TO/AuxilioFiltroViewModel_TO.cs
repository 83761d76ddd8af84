/*
 * Carries the search criteria and result rows of a filter over benefit requests. Nullable codes
 * let a criterion stay unset, while the non-nullable codes default to 0.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE.TO
{
    public class AuxilioFiltroViewModel_TO
    {
        public decimal? CodTipoSolicitante { get; set; }
        public decimal? CodSolicitante { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public decimal CodEmpleado { get; set; }
        public string NombreEmpleado { get; set; }
        public decimal? CodTipoPrestacion { get; set; }
        public decimal? CodSubTipoPrestacion { get; set; }
        public decimal? CodTipoTramite { get; set; }
        public string UsuarioAsignado { get; set; }
        public string NuevoUsuarioAsignado { get; set; }
        public decimal? CodEstadoPrestacion { get; set; }
        /// <summary>
        /// The BUE fields are a second set of document type, number, name and reason values, kept
        /// apart from the ones above.
        /// </summary>
        public decimal CodTipoDocumentoBUE { get; set; }
        public string NumeroDocumentoBUE { get; set; }
        public string NombreEmpleadoBUE { get; set; }
        public decimal MotivoAccesoBUE { get; set; }
        /// <summary>
        /// Starts as an empty list, so callers can add to it or loop over it without a null check
        /// unless it is set to null.
        /// </summary>
        public List<ProcesoAuxilioFiltroItem_TO> FiltroLista { get; set; } = new List<ProcesoAuxilioFiltroItem_TO>(); 
    }
}
