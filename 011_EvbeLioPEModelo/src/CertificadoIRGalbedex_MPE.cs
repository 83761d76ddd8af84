/*
 * Holds two flat records: one line with an employee code, vigencia, concept code and name, VALOR
 * and string flags, and one header with document and name fields plus optional representative
 * data.
 */
using System;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// The class name ends in _MFM, and references must use that name as declared.
    /// </summary>
    public class CertificadoIRGalbedex_MFM
    {
        public decimal CODEMPLEADO { get; set; }
        public string VIGENCIA { get; set; }
        public string FUENTE { get; set; }
        public string CODCONCEPTO { get; set; }
        public string CONCEPTO { get; set; }
        /// <summary>
        /// VALOR is a non-nullable decimal, so a line that was never given a value reads as zero.
        /// </summary>
        public decimal VALOR { get; set; }
        public string NATURALEZA { get; set; }
        public string ESEMBARGO { get; set; }
        public string ESLIBRANZA { get; set; }
    }
    public class ConsolidacionCertificadoIR_MPE
    {
        public decimal CodCertificado { get; set; }
        public string TipoDocumento { get; set; }
        /// <summary>
        /// NumDocumento is stored as a decimal, not a string; RpteNumDocumento is its nullable
        /// counterpart, null when no representative document is set.
        /// </summary>
        public decimal NumDocumento { get; set; }
        public string Entidad { get; set; }
        public string Nombre1 { get; set; }
        public string Nombre2 { get; set; }
        public string Apellido1 { get; set; }
        public string Apellido2 { get; set; }
        public string Vigencia { get; set; }
        public string CodTipoSolicitante { get; set; }
        /// <summary>
        /// FechaSolicitud is non-nullable and reads as DateTime.MinValue when unset, unlike the
        /// optional representative fields.
        /// </summary>
        public DateTime FechaSolicitud { get; set; }
        public string RpteTipoDocumento { get; set; }
        public decimal? RpteNumDocumento { get; set; }
        public string RpteNombre1 { get; set; }
        public string RpteNombre2 { get; set; }
        public string RpteApellido1 { get; set; }
        public string RpteApellido2 { get; set; }
    }
}
