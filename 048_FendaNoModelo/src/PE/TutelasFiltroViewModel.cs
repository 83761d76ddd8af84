/*
 * Carries the tutela list filter: optional instance, employee, court, state and entity codes, the
 * current and new assigned user, and a list of tutela rows.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class TutelaFiltroViewModel
    {
        /// <summary>
        /// Not initialized, so FiltroLista is null until assigned, unlike the empty list in
        /// TrasladoRepartoFiltroViewModel.
        /// </summary>
        public List<TutelaItemFiltro> FiltroLista { get; set; }
        public decimal? CodTipoInstancia { get; set; }
        public decimal? CodEmpleado { get; set; }
        public decimal? CodJuzgado { get; set; }
        public decimal? CodEstadoTutela { get; set; }
        public decimal? CodEntidad { get; set; }
        /// <summary>
        /// UsuarioAsignado and NuevoUsuarioAsignado are separate strings, so both values can be
        /// held at once.
        /// </summary>
        public string UsuarioAsignado { get; set; }
        public string NuevoUsuarioAsignado { get; set; }

    }

    public class TutelaItemFiltro
    {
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
        /// FechaMaxima is non-nullable and reads as DateTime.MinValue when unset, while
        /// FechaRadicado may be null.
        /// </summary>
        public DateTime FechaMaxima { get; set; }
        public string Juzgado { get; set; }
        public string? UsuarioAsignado { get; set; }
        public decimal CodPrestacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public string TipoPrestacion { get; set; }
        public string EstadoPresOriginal { get; set; }
        public decimal? CodEstadoPresOriginal { get; set; }
        public bool FinalizaPrestacion { get; set; }
    }
}
