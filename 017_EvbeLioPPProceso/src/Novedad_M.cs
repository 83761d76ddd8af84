/*
 * Change record for a person, holding identity, a reference document, names, contact data,
 * demographic codes, request state and dates. Codes are decimals and many are nullable; the
 * affiliation builders read part of them, translating some codes and sending others as text.
 */
using System;

namespace EvbeLio.PP.Proceso
{
    public class Novedad_M
    {
        public decimal CODNOVEDAD { get; set; }
        public decimal CODTIPONOVEDAD { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMERODOCUMENTO { get; set; }
        public decimal CODENTIDAD { get; set; }
        public decimal? CODEMPLEADO { get; set; }
        /// <summary>
        /// The reference document type and number fill the affiliate section's contributor document
        /// fields.
        /// </summary>
        public decimal CODTIPODOCUMENTOREF { get; set; }
        public string NUMERODOCUMENTOREF { get; set; }
        public DateTime? FECHANACIMIENTO { get; set; }
        public decimal? CODCIUDADNACIMIENTO { get; set; }
        public decimal? CODPARENTESCO { get; set; }
        public string TELEFONO { get; set; }
        public string CELULAR { get; set; }
        public string DIRECCION { get; set; }
        public string GRUPOSANGUINEO { get; set; }
        /// <summary>
        /// The person builders use this single value for both birthplace and municipality codes,
        /// left-padding short values with one zero.
        /// </summary>
        public decimal? CODCIUDADRESIDENCIA { get; set; }
        public string EMAIL { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        public decimal? CODESTADOCIVIL { get; set; }
        public string CODSEXO { get; set; }
        public decimal? CODTIPODISCAPACIDAD { get; set; }
        public decimal? CODGRADODISCAPACIDAD { get; set; }
        public DateTime FECHASOLICITUD { get; set; }
        public decimal CODESTADONOVEDAD { get; set; }
        public decimal CODSOLICITANTE { get; set; }
        public string SOLICITANTE { get; set; }
        public decimal CODTIPOSOLICITANTE { get; set; }
        public decimal CODESTADOTRAMITE { get; set; }
        public string FALLOJUDICIAL { get; set; }
        public DateTime? FECHAESTADO { get; set; }
        public DateTime? FECHAAFILIACION { get; set; }
        public DateTime? FECHAFALLO { get; set; }
        public string ESCALAFON { get; set; }
        public DateTime? POSESIONFECHA { get; set; }
        /// <summary>
        /// A null or non-positive value makes the affiliate builder send "1".
        /// </summary>
        public decimal? CODTIPOAFILIADO { get; set; }
    }
}
