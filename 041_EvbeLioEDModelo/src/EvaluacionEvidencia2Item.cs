/*
 * Evidence models. EvaluacionEvidencia2Item mirrors a stored evidence item with audit fields and
 * optional file content. GuardarEvidenciaRequest carries the fields a save sends. EvidenciaDto
 * shapes one item for display, with lookup text and flags instead of the file bytes.
 * EvidenciasCompromisosVM gathers the page data: header info, evidence as JSON, dropdown option
 * lists and edit settings.
 */
using System;
using System.Collections.Generic;

namespace EvbeLio.ED.Modelo
{
    public class EvaluacionEvidencia2Item
    {
        public decimal CodEvidencia { get; set; }
        public decimal CodEvaluacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal Secuencia { get; set; }
        public string TipoRegistro { get; set; }
        /// <summary>
        /// Both links are nullable, so an item can reference a commitment, a competence, both or
        /// neither.
        /// </summary>
        public decimal? CodCompromisoLab { get; set; }
        public decimal? CodCompetencia { get; set; }
        public decimal CodEvidenciaTipo { get; set; }
        public string Ubicacion { get; set; }
        public string Evidencia { get; set; }
        public DateTime? FechaCreacion { get; set; }
        public string UsuarioCreacion { get; set; }
        public DateTime? FechaModificacion { get; set; }
        public string UsuarioModificacion { get; set; }
        public string Estado { get; set; }
        public string NombreArchivo { get; set; }
        /// <summary>
        /// The raw file bytes are held in memory, together with NombreArchivo and ContentType.
        /// </summary>
        public byte[] Archivo { get; set; }
        public string ContentType { get; set; }
    }
    //-----------DTOs------------//
    public class GuardarEvidenciaRequest
    {
        /// <summary>
        /// Nullable here, unlike the stored item's CodEvidencia, so a request can omit the evidence
        /// code.
        /// </summary>
        public decimal? codEvidencia { get; set; }
        public decimal codEvaluacion { get; set; }
        public decimal codEmpleado { get; set; }
        public decimal secuencia { get; set; }
        public string tipoRegistro { get; set; }
        public decimal? codCompromisoLab { get; set; }
        public decimal? codCompetencia { get; set; }
        public decimal codEvidenciaTipo { get; set; }
        public string ubicacion { get; set; }
        public string evidencia { get; set; }
        
    }
    //----------VM----------------//
    public class EvidenciaDto
    {
      
        public decimal codEvidencia { get; set; }
        public string tipoRegistro { get; set; }
        public decimal? codCompromisoLab { get; set; }
        public decimal? codCompetencia { get; set; }
        public decimal codEvidenciaTipo { get; set; }

        public string ubicacion { get; set; }
        public string evidencia { get; set; }

        public string compromisoText { get; set; }
        public string competenciaText { get; set; }
        public string tipoEvidenciaText { get; set; }

        /// <summary>
        /// Only the file name and a tieneArchivo flag are exposed, never the bytes.
        /// </summary>
        public string nombreArchivo { get; set; }
        public bool tieneArchivo { get; set; }

        public string codUsuarioCrea { get; set; }
        public bool esPropietario { get; set; }
    }

    public class OpcionItem
    {
        /// <summary>
        /// Value and Text are both strings, so numeric codes must be converted to fill them.
        /// FullText sits alongside the short Text.
        /// </summary>
        public string Value { get; set; }
        public string Text { get; set; }
        public string FullText { get; set; }
    }

    public class EvidenciasCompromisosVM
    {
        // info arriba (la que ya consolidaron con SP)
        public EvaluadoInfoGeneralEL InfoGeneral { get; set; }

        // datos iniciales para ViewBag de Activities
        public string JsonEvidencias { get; set; }

        /// <summary>
        /// The three lists start empty rather than null, so a view can iterate them with no null
        /// checks.
        /// </summary>
        public List<OpcionItem> Compromisos { get; set; } = new List<OpcionItem>();
        public List<OpcionItem> Competencias { get; set; } = new List<OpcionItem>();
        public List<OpcionItem> TiposEvidencia { get; set; } = new List<OpcionItem>();

        public bool PuedeEditar { get; set; }
        /// <summary>
        /// The allowed extensions travel as one string, and its separator is set by whatever fills
        /// it.
        /// </summary>
        public string ExtensionesPermitidas { get; set; }
    }

}
