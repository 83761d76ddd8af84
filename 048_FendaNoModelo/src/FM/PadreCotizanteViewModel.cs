/*
 * View model for a parent-cotizante request that nests the Novedad_MFM and
 * NovedadPadreCotizante_MFM rows, a MensualidadPago_M and a DOCUMENTO, and beside them repeats
 * many of the same fields flat along with role, phase, read-only and display flags. Nothing in the
 * class copies values between the nested rows and the flat fields, so callers must keep both in
 * step.
 */
using FendaNo.Modelo.FM;

namespace FendaNo.Modelo.FM
{
    public class PadreCotizanteViewModel
    {
        /// <summary>
        /// Novedad and NovedadPadreCotizante have no initializer and start null.
        /// </summary>
        public Novedad_MFM Novedad { get; set; }
        public NovedadPadreCotizante_MFM NovedadPadreCotizante { get; set; }
        public decimal CODAFILIADO { get; set; }
        public int EDAD { get; set; }
        public string CIUDADNACIMIENTO { get; set; }
        public string NOMBREJUZGADO { get; set; }
        public string CIUDADRESIDENCIA { get; set; }
        public bool ESROLAFILIACION { get; set; }
        public bool ESROLINGRESOSRECAUDOS { get; set; }
        public decimal FASE { get; set; }
        public bool SOLOCONSULTA { get; set; }
        public string ZONA { get; set; }
        public decimal ACCION { get; set; }
        public MensualidadPago_M MensualidadPago { get; set; }
        /// <summary>
        /// Built on each read from the nested Novedad, not from the flat NOMBRE1 to APELLIDO2
        /// below; with Novedad null this throws NullReferenceException, and null name parts become
        /// empty strings, so "Ana", null, "Ruiz", "Gil" gives "Ana  Ruiz Gil".
        /// </summary>
        public string NOMBRECOMPLETO { get { return Novedad.NOMBRE1 + " " + Novedad.NOMBRE2 + " " + Novedad.APELLIDO1 + " " + Novedad.APELLIDO2; } }
        public string NOMBRENUEVOCOTIZANTE { get; set; }
        /// <summary>
        /// DOCUMENTO starts as a new DocumentoViewModel, so it can be read without a null check
        /// unless reassigned.
        /// </summary>
        public DocumentoViewModel DOCUMENTO { get; set; } = new DocumentoViewModel();
        /// <summary>
        /// The request's own fields, flat, as the EvbeLio parent-cotizante process (010) reads and fills them.
        /// </summary>
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        /// <summary>
        /// Each AUTORIZA flag is a bool here but a string in NovedadPadreCotizante_MFM, and the
        /// bool and its TEXTO string are separate properties that nothing here converts or keeps in
        /// step.
        /// </summary>
        public bool AUTORIZADESCUENTONOMINA { get; set; }
        public string AUTORIZADESCUENTONOMINATEXTO { get; set; }
        public bool AUTORIZANOTIFICACION { get; set; }
        public string AUTORIZANOTIFICACIONTEXTO { get; set; }
        public bool AUTORIZAPAGODIRECTO { get; set; }
        public string AUTORIZAPAGODIRECTOTEXTO { get; set; }
        public bool AUTORIZAVALORUPC { get; set; }
        public string AUTORIZAVALORUPCTEXTO { get; set; }
        /// <summary>
        /// CAMBIODOCUMENTO is a bool here, unlike the string of the same name in Novedad_MFM.
        /// </summary>
        public bool CAMBIODOCUMENTO { get; set; }
        public decimal CODCIUDADNACIMIENTO { get; set; }
        public decimal CODCIUDADRESIDENCIA { get; set; }
        /// <summary>
        /// CODEMPLEADO, CODPARENTESCO and the city codes are non-nullable here though nullable in
        /// Novedad_MFM, so copying a null across needs a default, and an unset value reads 0.
        /// </summary>
        public decimal CODEMPLEADO { get; set; }
        public decimal CODESTADONOVEDAD { get; set; }
        public decimal CODGRADODISCAPACIDAD { get; set; }
        public decimal? CODMOTIVODEVOLUCION { get; set; }
        public decimal? CODMOTIVORECHAZO { get; set; }
        public decimal? CODMOTIVORETIRO { get; set; }
        public decimal CODNOVEDAD { get; set; }
        public decimal CODPARENTESCO { get; set; }
        public decimal CODPROCESONOVEDAD { get; set; }
        public string CODSEXO { get; set; }
        public decimal? CODTERCERO { get; set; }
        public decimal? CODTIPOAFILIADO { get; set; }
        public decimal CODTIPODISCAPACIDAD { get; set; }
        public decimal? CODTIPOFALLO { get; set; }
        public decimal CODTIPONOVEDAD { get; set; }
        public string CODZONA { get; set; }
        public bool DECLAROINFORMACION { get; set; }
        public string DECLAROINFORMACIONTEXTO { get; set; }
        public string DIRECCIONCOMPLETA { get; set; }
        public string EMAIL { get; set; }
        public string ESCERTIFICADODISCAPACIDADTEXTO { get; set; }
        public bool ESEDITAR { get; set; }
        public bool APLICAFASES { get; set; }
        /// <summary>
        /// ESTADOCIVIL matches CODESTADOCIVIL in Novedad_MFM by meaning of value but not by name or
        /// nullability.
        /// </summary>
        public decimal ESTADOCIVIL { get; set; }
        public string FALLOJUDICIAL { get; set; }
        public System.DateTime? FECHAEFECTIVARETIRO { get; set; }
        public System.DateTime? FECHAFALLO { get; set; }
        public System.DateTime? FECHAFINAL { get; set; }
        public System.DateTime? FECHAINICIAL { get; set; }
        /// <summary>
        /// FECHANACIMIENTO is non-nullable here but nullable in Novedad_MFM, so an unset value is
        /// DateTime.MinValue.
        /// </summary>
        public System.DateTime FECHANACIMIENTO { get; set; }
        public string GRUPOSANGUINEO { get; set; }
        public bool HABILITARRESPUESTA { get; set; }
        public string INFORMACIONCAPACIDADTEXTO { get; set; }
        public string INFORMACIONUPCTEXTO { get; set; }
        public string MENSAJERETIROANTICIPADO { get; set; }
        public bool MOSTRARDATOS { get; set; }
        public string MOTIVODEVOLUCION { get; set; }
        public string MOTIVORECHAZO { get; set; }
        public string USUARIO { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public decimal? NUEVOCODTIPOAFILIADO { get; set; }
        public string NUEVONUMERODOCUMENTO { get; set; }
        public decimal? NUEVOTIPODOCUMENTO { get; set; }
        public string NUMERODOCUMENTO { get; set; }
        public string NUMEROFALLO { get; set; }
        public string TELEFONO { get; set; }
        public string TELEFONOCELULAR { get; set; }
        public decimal TIPODOCUMENTO { get; set; }
        public string TXTMOTIVODEVOLUCION { get; set; }
        public string TXTMOTIVORECHAZO { get; set; }
        /// <summary>
        /// VALORUPC is separate storage from NovedadPadreCotizante.VALORUPC.
        /// </summary>
        public decimal VALORUPC { get; set; }
        /// <summary>
        /// VERIFICAEMAIL and VERIFICATELEFONOCELULAR are plain strings, and no comparison against
        /// EMAIL or TELEFONOCELULAR happens in this class.
        /// </summary>
        public string VERIFICAEMAIL { get; set; }
        public string VERIFICATELEFONOCELULAR { get; set; }
    }
}
