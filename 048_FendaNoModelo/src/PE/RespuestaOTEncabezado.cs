/*
 * Holds the header shown above a GALBEDEX answer to one OT claim. Each code (document type, claim
 * subtype, procedure type, result, state) travels beside its display text, so a view can show the
 * header without looking anything up. The requester's contact data, the filing number and the
 * administrative act sit in the same flat object.
 */
using System;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Header of the GALBEDEX answer to an OT claim: requester, claim, its administrative act and the result.
    /// </summary>
    public class RespuestaOTEncabezado
    {
        public decimal CodEntidad { get; set; }
        public decimal CodPrestacion { get; set; }
        public string Nombres { get; set; }
        public string Apellidos { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string TipoDocumento { get; set; }
        public string NumDocumento { get; set; }
        public string Telefono { get; set; }
        public string Email { get; set; }
        public decimal CodSubTipoPrestacion { get; set; }
        public string SubTipoPrestacion { get; set; }
        public decimal CodTipoTramite { get; set; }
        public string TipoTramite { get; set; }
        public string NumRadicado { get; set; }
        /// <summary>
        /// The filing date and the three act fields are nullable and may be absent, so readers must
        /// handle null; the plain decimal codes default to 0 when unset.
        /// </summary>
        public DateTime? FechaRadicado { get; set; }
        public decimal? CodActoAdministrativo { get; set; }
        public DateTime? FechaActoAdministrativo { get; set; }
        public string NumActoAdministrativo { get; set; }
        public decimal CodPrestacionResultado { get; set; }
        public string PrestacionResultado { get; set; }
        public decimal CodEstadoPrestacion { get; set; }
        public string EstadoPrestacion { get; set; }
    }
}
