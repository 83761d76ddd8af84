/*
 * Document and observation models: NovedadDocumentoObservaciones pairs one NovedadDocumento with
 * its list of NovedadDocumentoObservacion entries, and DocumentoObservacionNovedad carries a
 * single observation's novedad, document type, text, optional entity and period. Documents and
 * observations are matched by the CodNovedad and CodTipoDocumento pair.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class DocumentoObservacionNovedad
    {
        public decimal CodNovedad { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string Observaciones { get; set; }
        public decimal? CodEntidad { get; set; }
        public string PeriodoPago { get; set; }
    }

    public class NovedadDocumentoObservaciones
    {
        /// <summary>
        /// NovedadDocumento starts null while Observaciones starts as an empty list, so only the
        /// list can be enumerated right after construction without a null check.
        /// </summary>
        public NovedadDocumento NovedadDocumento { get; set; }
        public List<NovedadDocumentoObservacion> Observaciones { get; set; } = new List<NovedadDocumentoObservacion>();
    }

    public class NovedadDocumento
    {
        public decimal CodNovedad { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string TipoDocumento { get; set; }
        public string EsObligatorio { get; set; }
        public string NombreOriginal { get; set; }
        public string Ruta { get; set; }
        public string EsValido { get; set; }
        /// <summary>
        /// Existe is a decimal rather than a bool, and EsObligatorio and EsValido are strings, so
        /// their accepted values are set by whoever fills them.
        /// </summary>
        public decimal Existe { get; set; }
        public string Observaciones { get; set; }
        public string PeriodoPago { get; set; }
    }

    public class NovedadDocumentoObservacion
    {
        public decimal CodNovedad { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string Observaciones { get; set; }
        public System.DateTime Fecha { get; set; }
        public string Usuario { get; set; }
        public string PeriodoPago { get; set; }
    }
}
