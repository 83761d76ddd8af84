/*
 * Defines a filter model made of optional codes and user names, plus the FiltroRepartoOTItem rows
 * it lists. Each row carries Nombre1, Nombre2, Apellido1 and Apellido2 as separate strings, along
 * with the document and sustanciación users and their ...Inactivo counterparts. No member carries
 * validation attributes.
 */
using System.Collections.Generic;
using EvbeLio.PE.Modelo;
namespace EvbeLio.PE.Modelo
{
    public class FiltroRepartoOTViewModel
    {
        public decimal? CodSolicitante { get; set; }
        public decimal? CodEmpleado { get; set; }
        public decimal? CodPrestacion { get; set; }
        public string UsuarioAsignado { get; set; }
        public decimal? CodUsuarioAsignado { get; set; }
        public decimal? CodEstadoSolicitud { get; set; }
        public string NuevoUsuarioAsignado { get; set; }
        /// <summary>
        /// FiltroLista has no initializer and starts as null, unlike the list in
        /// PrestacionOTFiltroViewModel, so it must be assigned before rows are added.
        /// </summary>
        public List<FiltroRepartoOTItem> FiltroLista { get; set; }
    }

    public class FiltroRepartoOTItem
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public string Apellido1 { get; set; }
        public string Apellido2 { get; set; }
        public string Nombre1 { get; set; }
        public string Nombre2 { get; set; }
        public decimal CodSolicitante { get; set; }
        public string TipoSolicitante { get; set; }
        public string Solicitante { get; set; }
        public string TipoPrestacion { get; set; }
        public string TipoTramite { get; set; }
        public decimal CodEstadoPrestacion { get; set; }
        public string EstadoPrestacion { get; set; }
        public string UsuarioDocumento { get; set; }
        public string UsuarioSustanciacion { get; set; }
        public string UsuarioDocumentoInactivo { get; set; }
        public string UsuarioSustanciacionInactivo { get; set; }

    }
}
