/*
 * Holds one beneficiary affiliation request as a plain property bag with no logic of its own.
 * Every member is an auto-property, so values arrive and leave exactly as callers set them, and
 * nothing here checks them or links one to another.
 */
namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// A beneficiary affiliation request as edited on screen: the person, the request and its step.
    /// </summary>
    public class BeneficiarioViewModel
    {
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        public string AUTORIZATEXTO { get; set; }
        public decimal CODCIUDADNACIMIENTO { get; set; }
        public decimal CODCIUDADRESIDENCIA { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal CODESTADONOVEDAD { get; set; }
        public decimal CODGRADODISCAPACIDAD { get; set; }
        /// <summary>
        /// The nullable codes (CODMOTIVO, CODMOTIVODEVOLUCION, CODTERCERO, CODTIPOAFILIADO,
        /// CODTIPOFALLO) can stay null, while the plain decimal codes read as 0 when left unset.
        /// </summary>
        public decimal? CODMOTIVO { get; set; }
        public decimal? CODMOTIVODEVOLUCION { get; set; }
        public decimal CODNOVEDAD { get; set; }
        public decimal CODPARENTESCO { get; set; }
        public decimal CODPROCESONOVEDAD { get; set; }
        public string CODSEXO { get; set; }
        public decimal? CODTERCERO { get; set; }
        public decimal? CODTIPOAFILIADO { get; set; }
        public decimal CODTIPODISCAPACIDAD { get; set; }
        public decimal? CODTIPOFALLO { get; set; }
        public string DECLAROTEXTO { get; set; }
        /// <summary>
        /// DIRECCION and DIRECCIONCOMPLETA are set separately; nothing in this class derives one
        /// from the other.
        /// </summary>
        public Direccion_MTH DIRECCION { get; set; }
        public string DIRECCIONCOMPLETA { get; set; }
        public string EMAIL { get; set; }
        /// <summary>
        /// ESEDITAR is false unless a caller sets it.
        /// </summary>
        public bool ESEDITAR { get; set; }
        public decimal ESTADOCIVIL { get; set; }
        public string FALLOJUDICIAL { get; set; }
        public System.DateTime? FECHAFALLO { get; set; }
        public System.DateTime? FECHAFINAL { get; set; }
        public System.DateTime? FECHAINICIAL { get; set; }
        /// <summary>
        /// FECHANACIMIENTO is not nullable, so an unset value is DateTime.MinValue; EDAD is a
        /// separate value and is not computed from it here.
        /// </summary>
        public System.DateTime FECHANACIMIENTO { get; set; }
        public string GRUPOSANGUINEO { get; set; }
        public string LUGARRESIDENCIA { get; set; }
        public string MOTIVODESCRIPCION { get; set; }
        public string MOTIVODEVOLUCIONDESCRIPCION { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string NUMERODOCUMENTO { get; set; }
        public string NUMEROFALLO { get; set; }
        public string TELEFONO { get; set; }
        public string TELEFONOCELULAR { get; set; }
        public decimal TIPODOCUMENTO { get; set; }
        public string VERIFICAEMAIL { get; set; }
        public decimal CODFAMILIAR { get; set; }
        public decimal EDAD { get; set; }
        public decimal TIPODOCEMPLEADO { get; set; }
    }
}
