/*
 * Pairs nullable filter criteria with a list of rows: the first class holds optional solicitante,
 * employee, prestación, state and assigned-user values plus a NuevoUsuarioAsignado, and the second
 * carries one row of codes, name parts and display texts.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE.TO
{
    public class FiltroRepartoPensionViewModel_TO
    {
        public decimal? CodSolicitante { get; set; }
        public decimal? CodEmpleado { get; set; }
        public decimal? CodPrestacion { get; set; }
        /// <summary>
        /// Name and code of the assigned user are separate members, so a filter may hold either,
        /// both or neither.
        /// </summary>
        public string UsuarioAsignado { get; set; }
        public decimal? CodUsuarioAsignado { get; set; }
        public decimal? CodEstadoSolicitud { get; set; }
        public string NuevoUsuarioAsignado { get; set; }
        /// <summary>
        /// Null until assigned; nothing here creates the list.
        /// </summary>
        public List<FiltroRepartoPensionItem_TO> FiltroLista { get; set; }
    }

    public class FiltroRepartoPensionItem_TO
    {
        /// <summary>
        /// Unlike the filter's members these codes are non-nullable and read 0 when unset.
        /// </summary>
        public decimal CodPrestacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public string Apellido1 { get; set; }
        public string Apellido2 { get; set; }
        public string Nombre1 { get; set; }
        public string Nombre2 { get; set; }
        public decimal CodSolicitante { get; set; }
        public string TipoSolicitante { get; set; }
        public string Solicitante { get; set; }
        public string TipoPension { get; set; }
        public string TipoTramite { get; set; }
        public decimal CodEstadoPrestacion { get; set; }
        public string EstadoPrestacion { get; set; }
        public string UsuarioDocumento { get; set; }
        public string UsuarioAsignado { get; set; }
    }


}
