/*
 * Models a tutela request screen: SolicitudTutela_M wraps one Tutela_M with permission, mode,
 * documents and a response, and Tutela_M holds every field of a TutelaItemFiltro row plus
 * observations, act code and the parties.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class SolicitudTutela_M
    {
        public Tutela_M tramiteTutela { get; set; }
        public bool PuedeGestionar { get; set; }
        public decimal Modo { get; set; }
        /// <summary>
        /// Documentos is not initialized, so it is null until assigned.
        /// </summary>
        public List<TutelaDocumento> Documentos { get; set; }
        public string? Respuesta { get; set; } 
    }

    public class Tutela_M
    {
        /// <summary>
        /// CodTramiteTutela and CodPrestacion are separate keys, both reading as 0 when unset.
        /// </summary>
        public decimal CodTramiteTutela { get; set; }
        public decimal CodEstadoTramite { get; set; }
        public decimal CodTipoTermino { get; set; }
        public string NumeroRadicado { get; set; }
        public DateTime? FechaRadicado { get; set; }
        public string Estado { get; set; }
        public string Instancia { get; set; }
        public string Termino { get; set; }
        public decimal Tiempo { get; set; }
        public string TipoTermino { get; set; }
        /// <summary>
        /// FechaMaxima is non-nullable, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime FechaMaxima { get; set; }
        public string Juzgado { get; set; }
        public string? UsuarioAsignado { get; set; }
        public decimal CodPrestacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public string Observaciones { get; set; }
        public string TipoPrestacion { get; set; }
        public string EstadoPresOriginal { get; set; }
        public decimal? CodEstadoPresOriginal { get; set; }
        public bool FinalizaPrestacion { get; set; }
        public decimal CodActoPrestacion { get; set; }
        public string ObservacionRespuesta { get; set; }
        public string Accionado { get; set; }
        public string Accionante { get; set; }
        public string RadicadoTutela { get; set; }
        public string Apoderado { get; set; }

    }
}
