/*
 * Holds a filter with optional criteria, a target NuevoUsuarioAsignado, the matching rows and a
 * list of state codes, plus the row type. Every criterion is a nullable decimal or a string, so an
 * unset one stays null, while the row's value fields are non-nullable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    public class PEFiltroReparto
    {
        public decimal? CodEmpleado { get; set; }
        public string UsuarioAsignado { get; set; }
        public decimal? CodTipoPrestacion { get; set; }
        public decimal? CodTipoTramite { get; set; }
        public decimal? CodEstadoPrestacion { get; set; }
        public decimal? CodTipoSolicitante { get; set; }
        public string NuevoUsuarioAsignado { get; set; }
        /// <summary>
        /// Both lists start null, so code must assign them before adding to or iterating them.
        /// </summary>
        public List<PEFiltroRepartoItem> FiltroLista { get; set; }
        public List<decimal> ListaEstadoReparto { get; set; }
    }

    public class PEFiltroRepartoItem
    {
        public decimal CodPrestacion { get; set; }
        public string UsuarioAsignado { get; set; }
        public string UsuarioValDoc { get; set; }
        public decimal CodEmpleado { get; set; }
        public string Nombre { get; set; }
        public string Nombre2 { get; set; }
        public string Apellido { get; set; }
        public string Apellido2 { get; set; }
        public decimal CodTipoSolicitante { get; set; }
        public decimal CodSolicitante { get; set; }
        public string Solicitante { get; set; }
        public decimal CodTipoPrestacion { get; set; }
        public string TipoPrestacion { get; set; }
        public decimal CodTipoTramite { get; set; }
        public string TipoTramite { get; set; }
        public decimal CodEstadoPrestacion { get; set; }
        public string EstadoPrestacion { get; set; }
        /// <summary>
        /// FechaEstado is the only nullable value-type field in the row; the decimal codes read as
        /// zero when unset.
        /// </summary>
        public DateTime? FechaEstado { get; set; }
        /// <summary>
        /// The two Inactivo fields are strings, not bools, so their values are whatever the source
        /// supplies.
        /// </summary>
        public string UsuarioAsignadoInactivo { get; set; }
        public string UsuarioValDocInactivo { get; set; }
    }  
}
