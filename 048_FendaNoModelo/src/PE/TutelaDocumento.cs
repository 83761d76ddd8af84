/*
 * Models tutela documents: each document row carries its type, file data, validity and a list of
 * criterion checks, next to an observation view model built on a shared key base.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class TutelaDocumento
    {
        public decimal CodTramite { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string TipoDocumento { get; set; }
        public decimal CodTDocumentoTTutela { get; set; }
        public string EsObligatorio { get; set; }
        public string NombreOriginal { get; set; }
        public string Ruta { get; set; }
        public string EsValido { get; set; }
        /// <summary>
        /// Existe is a decimal while EsObligatorio and EsValido are strings, so each needs its own
        /// kind of check.
        /// </summary>
        public decimal Existe { get; set; }
        public string Observaciones { get; set; }
        /// <summary>
        /// Not initialized, so Criterios is null until assigned; Observaciones on the view model
        /// below behaves the same way.
        /// </summary>
        public List<TutelaDocumentoCriterio> Criterios { get; set; }
    }

    public class TutelaDocumentoCriterio
    {
        public decimal CodTramite { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public decimal CodCriterio { get; set; }
        public string Criterio { get; set; }
        public string Cumple { get; set; }
        public decimal Fase { get; set; }
    }

    public class TutelaDocumentoObservacionViewModel
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public List<TutelaDocumentoObservacion> Observaciones { get; set; }
    }

    public class TutelaDocumentoBase
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
    }

    /// <summary>
    /// Inherits CodPrestacion and CodTipoDocumento from TutelaDocumentoBase, so each observation in
    /// a list carries its own key.
    /// </summary>
    public class TutelaDocumentoObservacion : TutelaDocumentoBase
    {
        public string Observaciones { get; set; }
        public DateTime Fecha { get; set; }
        public string Usuario { get; set; }
    }
}
