/*
 * Pairs a benefit document with its list of dated, user-stamped observations. DocumentoObservacion
 * carries the same keys and text with no date or user.
 */
using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class PrestacionDocumentoObservaciones
    {
        public PrestacionDocumento PrestacionDocumento { get; set; }
        /// <summary>
        /// Starts as an empty list, so callers can add to it or loop over it without a null check.
        /// </summary>
        public List<PrestacionDocumentoObservacion> Observaciones { get; set; }=new List<PrestacionDocumentoObservacion>();
    }

    public class PrestacionDocumento
    {
        public decimal CodPrestacionEconomica { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string TipoDocumento { get; set; }
        public string EsObligatorio { get; set; }
        public string NombreOriginal { get; set; }
        public string Ruta { get; set; }
        public string EsValido { get; set; }
        public decimal Existe { get; set; }
        public string Observaciones { get; set; }
    }
    public class PrestacionDocumentoObservacion
    {
        public decimal CodPrestacionEconomica { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string Observaciones { get; set; }
        public DateTime Fecha { get; set; }
        public string Usuario { get; set; }
    }
    /// <summary>
    /// Holds the keys and text only, with no date or user.
    /// </summary>
    public class DocumentoObservacion
    {
        public decimal CodPrestacionEconomica { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string Observaciones { get; set; }
    }
}
