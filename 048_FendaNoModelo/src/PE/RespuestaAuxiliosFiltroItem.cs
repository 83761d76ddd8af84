/*
 * Holds one row of a claim-answer search: entity, claim, filing number and date, employee,
 * subtype, procedure type and state, each code paired with its text. Of the non-string fields,
 * only FechaRadicado can be null.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class RespuestaAuxiliosFiltroItem
    {
        public decimal CodEntidad { get; set; }
        public decimal CodPrestacion { get; set; }
        public string NumRadicado { get; set; }
        public DateTime? FechaRadicado { get; set; }
        public decimal CodEmpleado { get; set; }
        public string Empleado { get; set; }
        public decimal CodSubTipoPrestacion { get; set; }
        public string SubTipoPrestacion { get; set; }
        public decimal CodTipoTramite { get; set; }
        public string TipoTramite { get; set; }
        public decimal CodEstadoPrestacion { get; set; }
        public string EstadoPrestacion { get; set; }
    }
}
