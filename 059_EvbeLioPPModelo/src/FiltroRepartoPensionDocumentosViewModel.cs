/*
 * Pairs the pension document reassignment filter with its result rows. The nullable codes and the
 * current assignee narrow the search, and NuevoUsuarioAsignado holds the new assignee for the
 * selected documents.
 */
using System;
using System.Collections.Generic;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Reparto de documentos de pensionados entre gestores (PensionDocumentoPrc.CargarFiltroReparto,
    /// AsignarMasivo): criterios nulos o vacíos no filtran.
    /// </summary>
    public class FiltroRepartoPensionDocumentosViewModel
    {
        public decimal? CodEmpleado { get; set; }
        public decimal? CodTipoDocumento { get; set; }
        public string UsuarioAsignado { get; set; }
        public string NuevoUsuarioAsignado { get; set; }
        /// <summary>
        /// Starts null. Each item identifies one document by CodPensionDocumento and carries its
        /// current assignee and a nullable last-upload date.
        /// </summary>
        public List<FiltroRepartoPensionDocumentosItem> FiltroLista { get; set; }
    }

    public class FiltroRepartoPensionDocumentosItem
    {
        public decimal CodPensionDocumento { get; set; }
        public decimal CodPensionTipoDocumento { get; set; }
        public decimal NumVinculacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public string Empleado { get; set; }
        public decimal CodPensionDocumentoEstado { get; set; }
        public string UsuarioAsignado { get; set; }
        public DateTime? FechaUltimaCarga { get; set; }
    }
}
