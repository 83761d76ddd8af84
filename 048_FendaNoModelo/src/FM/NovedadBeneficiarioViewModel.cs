/*
 * Models for a beneficiary novedad: NovedadBeneficiarioViewModel holds one request's person,
 * document, disability, ruling and process fields, NovedadBeneficiarioFiltroItem is one row of a
 * search result kept in its FiltroLista, and NovedadBeneficiarioRequest wraps the view model for a
 * call. The view model starts with an empty FiltroLista and a new DOCUMENTO, so both can be read
 * without a null check until reassigned.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class NovedadBeneficiarioViewModel
    {
        /// <summary>
        /// ACCION is a plain decimal whose accepted values are set by callers, and an unset value
        /// reads as 0.
        /// </summary>
        public decimal ACCION { get; set; }
        public decimal CODNOVEDAD { get; set; }
        public decimal TIPODOCEMPLEADO { get; set; }
        public decimal CODFAMILIAR { get; set; }
        public string NOMBREEMPLEADO { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        /// <summary>
        /// FECHANACIMIENTO and FECHAAFILIACION are non-nullable, so an unset value is
        /// DateTime.MinValue, while the request and ruling dates further down are nullable.
        /// </summary>
        public DateTime FECHANACIMIENTO { get; set; }
        public decimal? CODPARENTESCO { get; set; }
        /// <summary>
        /// The NUEVO document pair is separate from NUMERODOCUMENTO and TIPODOCUMENTO, and
        /// NUEVOTIPODOCUMENTO is nullable while TIPODOCUMENTO is not, so "no new type" is null but
        /// "no type" is 0.
        /// </summary>
        public string CAMBIODOCUMENTO { get; set; }
        public string NUMERODOCUMENTO { get; set; }
        public decimal TIPODOCUMENTO { get; set; }
        public string NUEVONUMERODOCUMENTO { get; set; }
        public decimal? NUEVOTIPODOCUMENTO { get; set; }
        public decimal CODCIUDADNACIMIENTO { get; set; }
        public string LUGARNACIMIENTO { get; set; }
        public string GRUPOSANGUINEO { get; set; }
        public DateTime FECHAAFILIACION { get; set; }
        public string TELEFONO { get; set; }
        public string CELULAR { get; set; }
        public string ESTADOREGISTRO { get; set; }
        public string CLASELIBRETAMILITAR { get; set; }
        public string TIPODISCAPACIDAD { get; set; }
        public decimal CODCIUDADRESIDENCIA { get; set; }
        public string LUGARRESIDENCIA { get; set; }
        public string DIRECCIONCOMPLETA { get; set; }
        /// <summary>
        /// SUBSIDIOFAMILIAR and DEPENDENCIAECONOMICA are bools, so an unset value is false and
        /// can't be told from an explicit false.
        /// </summary>
        public bool SUBSIDIOFAMILIAR { get; set; }
        public bool DEPENDENCIAECONOMICA { get; set; }
        public string EMAIL { get; set; }
        public decimal CODTIPODISCAPACIDAD { get; set; }
        public decimal CODGRADODISCAPACIDAD { get; set; }
        public decimal? CODMOTIVO { get; set; }
        public decimal? CODMOTIVODEVOLUCION { get; set; }
        public decimal CODAFILIADO { get; set; }
        public string CAUSARETIRO { get; set; }
        public string ESCOLARIDAD { get; set; }
        public decimal CODPROCESONOVEDAD { get; set; }
        public decimal CODESTADOPROCESOPOSIBLE { get; set; }
        public decimal? CODESTADOCIVIL { get; set; }
        public string CODSEXO { get; set; }
        public decimal? CODEMPLEADO { get; set; }
        public decimal? CODESTADONOVEDAD { get; set; }
        public DateTime? FECHASOLICITUD { get; set; }
        public DateTime? FECHAFINSOLICITUD { get; set; }
        public decimal? CODESTADOTRAMITE { get; set; }
        public decimal? CODTIPOSOLICITANTE { get; set; }
        public string FALLOJUDICIAL { get; set; }
        /// <summary>
        /// Computed on every read and has no setter. C# concatenation turns null into an empty
        /// string, so NOMBRE1 "Ana", NOMBRE2 null, APELLIDO1 "Ruiz", APELLIDO2 "Gil" gives "Ana
        /// Ruiz Gil" with a doubled space, and all four null gives three spaces.
        /// </summary>
        public string NOMBRECOMPLETO { get { return NOMBRE1 + " " + NOMBRE2 + " " + APELLIDO1 + " " + APELLIDO2; } }
        public string CODTIPOAFILIACION { get; set; }
        public decimal? CODSOLICITANTE { get; set; }
        public decimal CODTIPODOCUMENTOREF { get; set; }
        public string NUMERODOCUMENTOREF { get; set; }
        public decimal? CODTIPONOVEDAD { get; set; }
        public string SOLICITANTE { get; set; }
        public string USUARIOASIGNADO { get; set; }
        public string TIPONOVEDAD { get; set; }
        public decimal CODENTIDAD { get; set; }
        public string NUMEROFALLO { get; set; }
        public DateTime? FECHAFALLO { get; set; }
        public decimal? NUEVOCODTIPOAFILIACION { get; set; }
        /// <summary>
        /// EDAD is stored, not derived from FECHANACIMIENTO, so it stays 0 unless a caller fills
        /// it.
        /// </summary>
        public int EDAD { get; set; }
        public string NOMBRENUEVOCOTIZANTE { get; set; }
        public decimal? CODTERCERO { get; set; }
        public string NOMBREJUZGADO { get; set; }
        public string MOTIVODESCRIPCION { get; set; }
        public string MOTIVODEVOLUCIONDESCRIPCION { get; set; }
        public DateTime? FECHAINICIAL { get; set; }
        public DateTime? FECHAFINAL { get; set; }
        public decimal? CODTIPOFALLO { get; set; }
        public DateTime? FECHARESPUESTA { get; set; }
        public string TIPOFALLO { get; set; }
        /// <summary>
        /// ESCERTIFICADODISCAPACIDAD and its TEXTO string are independent properties, and nothing
        /// here keeps the text in step with the bool.
        /// </summary>
        public bool ESCERTIFICADODISCAPACIDAD { get; set; }
        public string ESCERTIFICADODISCAPACIDADTEXTO { get; set; }
        public DateTime? FECHAEFECTIVARETIRO { get; set; }
        public decimal? CODMOTIVORETIRO { get; set; }
        public List<NovedadBeneficiarioFiltroItem> FiltroLista { get; set; } = new List<NovedadBeneficiarioFiltroItem>();
        public DocumentoViewModel DOCUMENTO { get; set; } = new DocumentoViewModel();
    }

    /// <summary>
    /// One search-result row; its dates are nullable, so a row without a due or response date holds
    /// null there, while codes such as CodEstadoNovedad default to 0.
    /// </summary>
    public class NovedadBeneficiarioFiltroItem
    {
        public decimal CodSolicitante { get; set; }
        public string Solicitante { get; set; }
        public decimal CodTipoNovedad { get; set; }
        public decimal CodNovedad { get; set; }
        public string Nombre { get; set; }
        public string TipoSolicitante { get; set; }
        public DateTime? FechaSolicitud { get; set; }
        public DateTime? FechaVence { get; set; }
        public DateTime? FechaRespuesta { get; set; }
        public string EstadoNovedad { get; set; }
        public string TipoNovedad { get; set; }
        public string NumeroDocumento { get; set; }
        public string EstadoTramite { get; set; }
        public string FalloJudicial { get; set; }
        public string UsuarioAsignado { get; set; }
        public decimal CodEstadoNovedad { get; set; }
        public decimal CodEntidad { get; set; }
        public string Entidad { get; set; }
        public string NumeroDocCotizante { get; set; }
    }

    /// <summary>
    /// ValorString1/2 and ValorDecimal1/2 have no meaning fixed by this class, and
    /// NovedadBeneficiario itself starts null.
    /// </summary>
    public class NovedadBeneficiarioRequest
    {
        public NovedadBeneficiarioViewModel NovedadBeneficiario { get; set; }
        public string ValorString1 { get; set; }
        public string ValorString2 { get; set; }
        public decimal? ValorDecimal1 { get; set; }
        public decimal? ValorDecimal2 { get; set; }
    }
}
