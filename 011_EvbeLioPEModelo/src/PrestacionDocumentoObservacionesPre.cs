/*
 * Models the documents of a pension benefit and their review. A wrapper pairs a document with its
 * observation history. The document carries its state, phase name and a list of criteria results.
 * The upper-case _MPE classes hold criterion catalogue entries, criterion-to-document-type links
 * per phase, and per-benefit criterion results.
 */
using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class PrestacionDocumentoObservacionesPre
    {
        public PrestacionDocumentoPension PrestacionDocumento { get; set; }
        /// <summary>
        /// Starts as an empty list, so callers can add to it without a null check;
        /// PrestacionDocumento is not initialized and stays null until set.
        /// </summary>
        public List<PrestacionDocObservacion> Observaciones { get; set; }=new List<PrestacionDocObservacion>();        
    }

    public class PrestacionDocumentoPension
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodEstadoPrestacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string TipoDocumento { get; set; }
        public string EsObligatorio { get; set; }
        public string NombreOriginal { get; set; }
        public string Ruta { get; set; }
        public string EsValido { get; set; }
        public decimal Existe { get; set; }
        public string Observaciones { get; set; }
        public string NombreFase { get; set; }
        /// <summary>
        /// Nullable; it stays null unless a pension type conversion applies.
        /// </summary>
        public decimal? CodTipoPenConvertir { get; set; }
        /// <summary>
        /// Not initialized, so it stays null until assigned.
        /// </summary>
        public List<CriterioDocumento_M> Criterios { get; set; }
    }
    
    /// <summary>
    /// Holds only a criterion's code and text; whether the criterion is met is kept in
    /// CriterioDocumento_M and PresDocPenCriterio_MPE.
    /// </summary>
    public class CriterioDocumento_MPE
    {
        public decimal CODCRITERIODOCUMENTO { get; set; }
        public string CRITERIODOCUMENTO { get; set; }
    }

    public class CriterioDocumento_M
    {
        public decimal CodCriterioDocumento { get; set; }
        public string CriterioDocumento { get; set; }
        /// <summary>
        /// Held as text, so its allowed values depend on whoever fills it.
        /// </summary>
        public string Cumple { get; set; }        
    }

    /// <summary>
    /// Links a criterion to a document type per pension for a given phase, so the same criterion
    /// can apply in more than one phase.
    /// </summary>
    public class CriterioDocPension_MPE
    {
        public decimal CODTDOCUMENTOXTPENSION { get; set; }

        public decimal CODCRITERIODOCUMENTO { get; set; }

        public decimal FASE { get; set; }
    }

    public class PrestacionDocObservacion
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string Observaciones { get; set; }
        public DateTime Fecha { get; set; }
        public string Usuario { get; set; }
    }

    /// <summary>
    /// Records one criterion result for one benefit's document in a given phase, with the same keys
    /// as the criteria in CriterioDocPension_MPE.
    /// </summary>
    public class PresDocPenCriterio_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODTIPODOCUMENTOPRE { get; set; }
        public decimal CODCRITERIODOCUMENTO { get; set; }
        public string CUMPLE { get; set; }
        public decimal FASE { get; set; }
    }

    /// <summary>
    /// Holds the keys and text only, with no date or user, unlike PrestacionDocObservacion.
    /// </summary>
    public class DocumentoObservacionPre
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string Observaciones { get; set; }

    }
}
