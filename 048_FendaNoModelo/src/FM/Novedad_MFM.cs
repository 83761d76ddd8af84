/*
 * Flat row for one novedad: the person's current and requested document, identity, contact and
 * disability data, the request's type, state, processing state and requester, ruling details,
 * request, response, protection and withdrawal dates, and affiliation-type and vinculación links.
 */
namespace FendaNo.Modelo.FM
{
    public class Novedad_MFM
    {
        public decimal CODNOVEDAD { get; set; }
        public decimal CODTIPONOVEDAD { get; set; }
        /// <summary>
        /// CAMBIODOCUMENTO is a string here, and the replacement type is NUEVOCODTIPODOCUMENTO
        /// while the beneficiary view model names it NUEVOTIPODOCUMENTO, so copying between them
        /// must pair the two by hand.
        /// </summary>
        public string CAMBIODOCUMENTO { get; set; }
        public decimal? NUEVOCODTIPODOCUMENTO { get; set; }
        public string NUEVONUMERODOCUMENTO { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMERODOCUMENTO { get; set; }
        public decimal CODENTIDAD { get; set; }
        public decimal? CODEMPLEADO { get; set; }
        public decimal? CODTIPODOCUMENTOREF { get; set; }
        public string NUMERODOCUMENTOREF { get; set; }
        public System.DateTime? FECHANACIMIENTO { get; set; }
        public decimal? CODCIUDADNACIMIENTO { get; set; }
        public decimal? CODPARENTESCO { get; set; }
        public string TELEFONO { get; set; }
        public string CELULAR { get; set; }
        public string DIRECCION { get; set; }
        public string GRUPOSANGUINEO { get; set; }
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
        /// <summary>
        /// CODESTADONOVEDAD, FECHASOLICITUD, CODESTADOTRAMITE and CODTIPOSOLICITANTE are
        /// non-nullable, so an unset instance reads 0 or DateTime.MinValue for them rather than
        /// null.
        /// </summary>
        public decimal CODESTADONOVEDAD { get; set; }
        public System.DateTime FECHASOLICITUD { get; set; }
        public decimal CODESTADOTRAMITE { get; set; }
        public decimal CODTIPOSOLICITANTE { get; set; }
        public string FALLOJUDICIAL { get; set; }
        public System.DateTime? FECHAESTADO { get; set; }
        public string RESPUESTAHOSVITAL { get; set; }
        public string SOLICITANTE { get; set; }
        public string USUARIOASIGNADO { get; set; }
        public string NUMEROFALLO { get; set; }
        public System.DateTime? FECHAFALLO { get; set; }
        public decimal? CODTERCERO { get; set; }
        public decimal? CODTIPOAFILIADO { get; set; }
        public decimal? CODMOTIVO { get; set; }
        public string MOTIVODESCRIPCION { get; set; }
        public System.DateTime? FECHARESPUESTA { get; set; }
        public System.DateTime? FECHAINICIAL { get; set; }
        public System.DateTime? FECHAFINAL { get; set; }
        public decimal? CODTIPOFALLO { get; set; }
        /// <summary>
        /// ESCERTIFICADODISCAPACIDAD is a string here but a bool in the beneficiary view model.
        /// </summary>
        public string ESCERTIFICADODISCAPACIDAD { get; set; }
        public System.DateTime? FECHAEFECTIVARETIRO { get; set; }
        /// <summary>
        /// The withdrawal reason is CODMOTIVORETIROBENEFICIARIO here but CODMOTIVORETIRO in the
        /// view models, so the names don't line up.
        /// </summary>
        public decimal? CODMOTIVORETIROBENEFICIARIO { get; set; }
        public decimal? CODMOTIVODEVOLUCION { get; set; }
        public string MOTIVODEVOLUCIONDESCRIPCION { get; set; }
        public System.DateTime? FECHAINIPROTECCIONLAB { get; set; }
        public System.DateTime? FECHAFINPROTECCIONLAB { get; set; }
        /// <summary>
        /// CODSOLICITANTE and ORDENPRIORIDAD are non-nullable decimals and default to 0.
        /// </summary>
        public decimal CODSOLICITANTE { get; set; }
        public decimal ORDENPRIORIDAD { get; set; }
        public decimal? NUEVOCODTIPOAFILIADO { get; set; }
        public decimal? NUMVINCULACION { get; set; }
        public decimal? VINCULACIONDET { get; set; }
        public System.DateTime? FECHAAFILIACION { get; set; }
        public System.DateTime? FECHADESAFILIACION { get; set; }
    }
}
