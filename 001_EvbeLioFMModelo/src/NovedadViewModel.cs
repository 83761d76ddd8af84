/*
 * Carries one affiliate change request between the screen and its callers, using auto-properties
 * only, so every value is whatever the caller set and nothing here validates or derives it. It
 * repeats most of the beneficiary fields and adds the entity, the retirement data, the employee
 * name and the proposed new document and affiliate type.
 */
namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// A change request of an affiliate as edited on screen: the person, the request, its step and the texts the form shows.
    /// </summary>
    public class NovedadViewModel
    {
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        public string AUTORIZATEXTO { get; set; }
        /// <summary>
        /// CAMBIODOCUMENTO is an independent flag; the class does not tie it to NUEVOTIPODOCUMENTO
        /// or NUEVONUMERODOCUMENTO, which stay null unless set.
        /// </summary>
        public bool CAMBIODOCUMENTO { get; set; }
        public string CELULAR { get; set; }
        public decimal CODAFILIACIONNOVEDAD { get; set; }
        public decimal CODAFILIADO { get; set; }
        public decimal CODCIUDADNACIMIENTO { get; set; }
        public decimal CODCIUDADRESIDENCIA { get; set; }
        /// <summary>
        /// CODENTIDAD, CODMOTIVORETIRO and the other nullable codes may be null, whereas the
        /// non-nullable codes read as 0 when left unset.
        /// </summary>
        public decimal? CODENTIDAD { get; set; }
        public decimal CODESTADONOVEDAD { get; set; }
        public decimal CODGRADODISCAPACIDAD { get; set; }
        public decimal? CODMOTIVO { get; set; }
        public decimal? CODMOTIVODEVOLUCION { get; set; }
        public decimal? CODMOTIVORETIRO { get; set; }
        public decimal CODNOVEDAD { get; set; }
        public decimal CODPARENTESCO { get; set; }
        public decimal CODPROCESONOVEDAD { get; set; }
        public string CODSEXO { get; set; }
        public decimal? CODTERCERO { get; set; }
        public decimal? CODTIPOAFILIADO { get; set; }
        public decimal CODTIPODISCAPACIDAD { get; set; }
        public decimal? CODTIPOFALLO { get; set; }
        public string DECLAROTEXTO { get; set; }
        public Direccion_MTH DIRECCION { get; set; }
        public string DIRECCIONCOMPLETA { get; set; }
        public string EMAIL { get; set; }
        /// <summary>
        /// The disability certificate is held twice, as a bool and as text, and this class keeps no
        /// link between the two.
        /// </summary>
        public bool ESCERTIFICADODISCAPACIDAD { get; set; }
        public string ESCERTIFICADODISCAPACIDADTEXTO { get; set; }
        public bool ESEDITAR { get; set; }
        public decimal ESTADOCIVIL { get; set; }
        public string FALLOJUDICIAL { get; set; }
        /// <summary>
        /// FECHAEFECTIVARETIRO and the other nullable dates may be absent; FECHANACIMIENTO cannot
        /// be, and it defaults to DateTime.MinValue.
        /// </summary>
        public System.DateTime? FECHAEFECTIVARETIRO { get; set; }
        public System.DateTime? FECHAFALLO { get; set; }
        public System.DateTime? FECHAFINAL { get; set; }
        public System.DateTime? FECHAINICIAL { get; set; }
        public System.DateTime FECHANACIMIENTO { get; set; }
        public string GRUPOSANGUINEO { get; set; }
        public string MOTIVODESCRIPCION { get; set; }
        public string MOTIVODEVOLUCIONDESCRIPCION { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string NOMBREEMPLEADO { get; set; }
        /// <summary>
        /// Current and proposed values sit side by side: NUEVOCODTIPOAFILIADO next to
        /// CODTIPOAFILIADO, and the NUEVO document fields next to TIPODOCUMENTO and
        /// NUMERODOCUMENTO.
        /// </summary>
        public decimal? NUEVOCODTIPOAFILIADO { get; set; }
        public string NUEVONUMERODOCUMENTO { get; set; }
        public decimal? NUEVOTIPODOCUMENTO { get; set; }
        public string NUMERODOCUMENTO { get; set; }
        public string NUMEROFALLO { get; set; }
        public string TELEFONO { get; set; }
        public decimal TIPODOCUMENTO { get; set; }
        public string VERIFICAEMAIL { get; set; }
        public decimal CODFAMILIAR { get; set; }
        public decimal TIPODOCEMPLEADO { get; set; }
        public decimal CODCONCEPTOUPCM { get; set; }
        public decimal CODDEPARTAMENTONACIMIENTO { get; set; }
        public decimal CODDEPARTAMENTORESIDENCIA { get; set; }
        public decimal CODDEPARTAMENTOCORRESPONDENCIA { get; set; }
        public decimal CODCIUDADCORRESPONDENCIA { get; set; }
        /// <summary>
        /// TELEFONOCORRESPONDENCIA is a decimal, unlike the string TELEFONO and CELULAR, so it
        /// reads as 0 when unset.
        /// </summary>
        public decimal TELEFONOCORRESPONDENCIA { get; set; }
        public decimal CODESTADOPROCESOPOSIBLE { get; set; }
    }
}
