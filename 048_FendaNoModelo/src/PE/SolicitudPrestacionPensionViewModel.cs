/*
 * Gathers the parts of one pension request into SolicitudPrestacionPensionViewModel. These are the
 * requesting employee, the prestación codes and state, consent flags, disability and other-pension
 * data, the address, the legal representative, and lists of fund history, documents, liquidation,
 * logs, beneficiaries and acts. The other classes in the file are the row and detail shapes it
 * holds. Only Empleado, DireccionM, RepresentanteLegal and PensionRespuesta are created on
 * construction. HistoriaFondoPrivado_M is the only type here with logic: a weeks value computed
 * from Dias.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class SolicitudPrestacionPensionViewModel
    {
        /// <summary>
        /// Created when the view model is built, so Empleado's members can be read or set on a new
        /// instance without a null check.
        /// </summary>
        public EmpleadoPrestacion Empleado { get; set; } = new EmpleadoPrestacion();
        /// <summary>
        /// CategoriaPension defaults to 0, but EnumCategoriaPension starts at 1, so an unset
        /// category matches no named value.
        /// </summary>
        public PensionEnum_M.EnumCategoriaPension CategoriaPension { get; set; }
        public decimal CodProcesoPrestacionPension { get; set; }
        public decimal CodPrestacion { get; set; }
        public decimal CodEstadoPrestacion { get; set; }
        public decimal CodTipoTramitePension { get; set; }
        public string TipoTramitePension { get; set; }
        /// <summary>
        /// FechaSolicitud is a string, unlike FechaDeceso and the other dates here, so its format
        /// depends on whatever fills it.
        /// </summary>
        public string FechaSolicitud { get; set; }
        public DateTime? FechaDeceso { get; set; }
        public bool EsEditar { get; set; }
        public bool EsOrdenValido { get; set; }
        public bool CertificaInformacion { get; set; }
        public string CertificaTexto { get; set; }
        public bool AutorizaNotificacion { get; set; }
        public string AutorizaTexto { get; set; }
        public string EmailAlterno { get; set; }
        public decimal? CodCertificado { get; set; }
        public decimal TotalSemanasCotizadas { get; set; }
        /// <summary>
        /// This is the only property with a true default. ActivoFechaDeceso, next to it, starts
        /// false.
        /// </summary>
        public bool ActivoFechaFallecimiento { get; set; } = true;
        public bool ActivoFechaDeceso { get; set; }
        public bool TieneHijoConDiscapacidad { get; set; }
        /// <summary>
        /// FechaUltimoIngreso is non-nullable and reads DateTime.MinValue when not set, while
        /// FechaDictamen and FechaEstructuracion can be null.
        /// </summary>
        public DateTime FechaUltimoIngreso { get; set; }
        public DateTime? FechaDictamen { get; set; }
        public DateTime? FechaEstructuracion { get; set; }
        public bool TipoPensionPendiente { get; set; }
        public decimal CodTipoPension { get; set; }
        public string TipoPension { get; set; }
        public decimal? PorcentajeCapacidadLaboral { get; set; }
        public bool PensionOtraEntidad { get; set; }
        public bool EsUsuarioExt { get; set; }
        public decimal? CodFondoOtraPension { get; set; }
        public DateTime? FechaOtraPension { get; set; }
        public string MotivoSolicitud { get; set; }
        /// <summary>
        /// DireccionM and RepresentanteLegal are created up front, like Empleado. Their decimal
        /// codes start at 0 and their strings at null.
        /// </summary>
        public Direccion_M DireccionM { get; set; } = new Direccion_M();
        public PensionRepresenLegal_MPE RepresentanteLegal { get; set; } = new PensionRepresenLegal_MPE();
        /// <summary>
        /// None of these lists or nested objects are initialized here, so each is null on a new
        /// instance and must be checked before it is enumerated.
        /// </summary>
        public List<HistoriaFondoPrivado_M> HistoriaFondoPrivado { get; set; }
        public List<PrestacionDocumentoPension> Documentos { get; set; }
        public TiemposDeServicioViewModel TiempoServicio { get; set; }
        public List<LiquidacionPensionViewModel> Liquidacion { get; set; }
        public List<LogProcesoPension_MPE> LogProceso { get; set; }
        public List<PensionBeneficiario_L> PensionBeneficiario { get; set; }
        public HistoriaPensionSalarialListas HistoriaPensionSalarialListas { get; set; }
        public List<PensionActo_M> PensionActoLista { get; set; }
        public PensionSustitucion_MPE PensionSustitucion { get; set; }
        public decimal CodEntidad { get; set; }
        /// <summary>
        /// The upper-case members hold codes and a flag, while TipoPensionOriginal and
        /// TipoPensionElegidaEmp hold text. Each is set on its own, and the code members do not
        /// update the text members.
        /// </summary>
        public string ESTIPOPENSIONDESCONOCIDO { get; set; }
        public decimal? CODTIPOPENSIONORIGINAL { get; set; }
        public decimal? CODTIPOPENSIONELEGIDAEMP { get; set; }
        public string TIPOPENSIONELEGIDAOBS { get; set; }
        public string TipoPensionOriginal { get; set; }
        public string TipoPensionElegidaEmp { get; set; }
        public string TipoPensionSugeridaMensaje { get; set; }
        public string TipoPensionElegidaMensaje { get; set; }
        public PrestacionPension_MPE PrestacionPension { get; set; }
        public string MotivoInvalidez { get; set; }
        public PreOtroDocumento_M PreOtroDocumento { get; set; }
        public CuotasPartesDet CuotasPartes { get; set; }
        public string UsuarioAsignado { get; set; }
        public PensionReconocidaPensionado PensionReconocida { get; set; }
        /// <summary>
        /// Reuses PensionMesada_MPE. PensionSustitucion above uses the similar
        /// PensionSustitucion_MPE.
        /// </summary>
        public PensionMesada_MPE PensionMesadaHerederos { get; set; }
        public List<PrestacionFactorManualItem_M> FactorManualLista { get; set; }
        public Prestacion_M Prestacion { get; set; }
        /// <summary>
        /// Created up front, unlike PrestacionPension and Prestacion just above it.
        /// </summary>
        public PensionRespuestaVM PensionRespuesta { get; set; } = new PensionRespuestaVM();
    }

    /// <summary>
    /// A flat snapshot of the employee. EDAD, SEMANASCOTIZADAS, FECHANACIMIENTO, FECHASTATUS and
    /// ULTIMOSALARIO are non-nullable and read 0 or DateTime.MinValue when not filled. The other
    /// dates and the city codes can be null.
    /// </summary>
    public class EmpleadoPrestacion
    {
        public decimal CODEMPLEADO { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        public string APELLIDOS { get; set; }
        public string TIPODOCUMENTO { get; set; }
        public string DIRECCION { get; set; }
        public string DEPENDENCIA { get; set; }
        public string TELEFONO { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public decimal? CODCIUDADRESIDENCIA { get; set; }
        public string CIUDADRESIDENCIA { get; set; }
        public decimal? CODCIUDADUBICACIONLABORAL { get; set; }
        public string CIUDADUBICACIONLABORAL { get; set; }
        public string VINCULACIONTIPO { get; set; }
        public string EMAIL { get; set; }
        public string MOVIL { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        /// <summary>
        /// EDAD is stored, not computed from FECHANACIMIENTO, and APELLIDOS is not built from
        /// APELLIDO1 and APELLIDO2. These pairs only agree if both sides are set.
        /// </summary>
        public decimal EDAD { get; set; }
        public DateTime FECHANACIMIENTO { get; set; }
        public decimal SEMANASCOTIZADAS { get; set; }
        public string TIPOPRESTACION { get; set; }
        public DateTime FECHASTATUS { get; set; }
        public DateTime? FECHAEFECTIVIDAD { get; set; }
        public DateTime? FECHAPRESCRIPCION { get; set; }
        public DateTime? FECHAPOSESION { get; set; }
        public decimal? DIASCOTIZADOS { get; set; }
        public string CODDANE { get; set; }
        public string TIPOTRAMITEPENSION { get; set; }
        public string CARGO { get; set; }
        public string GRADOESCALAFON { get; set; }
        public string REGIMENPENSIONES { get; set; }
        public string REGIMENCESANTIAS { get; set; }
        public string CONPASIVO { get; set; }
        public DateTime? FECHARETIRO { get; set; }
        public decimal ULTIMOSALARIO { get; set; }
    }

    /// <summary>
    /// Splits an address into street parts. DIRECCIONCOMPLETA is a separate property and is not
    /// assembled from those parts here.
    /// </summary>
    public class Direccion_M
    {
        public decimal Prueba { get; set; }
        public decimal CODDIRECCION { get; set; }
        public string CODTIPOVIAPRINCIPAL { get; set; }
        public decimal? NUMVIAPRINCIPAL { get; set; }
        public string CODLETRAVIAPRINCIPAL { get; set; }
        public string CODPREFIJO { get; set; }
        public string CODLETRAPREFIJO { get; set; }
        public string CODORIENTACIONVIAPRINCIPAL { get; set; }
        public decimal? NUMVIASECUNDARIA { get; set; }
        public string CODLETRAVIASECUNDARIA { get; set; }
        public string CODSUFIJO { get; set; }
        public string CODLETRASUFIJO { get; set; }
        public decimal? NUMPLACA { get; set; }
        public string CODORIENTACIONVIASECUNDARIA { get; set; }
        public string COMPLEMENTO { get; set; }
        public string DIRECCIONCOMPLETA { get; set; }
    }

    /// <summary>
    /// A list row for a beneficiary. It holds display text for document type, kinship, bank and
    /// account type instead of the codes in PensionBeneficiario_MPE, with a subset of its flags.
    /// </summary>
    public class PensionBeneficiario_L
    {
        public decimal CodPensionBeneficiario { get; set; }
        public string TipoDocumento { get; set; }
        public string NumDocumento { get; set; }
        public string NombreCompleto { get; set; }
        public DateTime FechaNacimiento { get; set; }
        public string Parentesco { get; set; }
        public string Banco { get; set; }
        public string CuentaTipo { get; set; }
        public string NumeroCuenta { get; set; }
        public decimal? PorcentajePago { get; set; }
        public decimal? Edad { get; set; }
        public decimal? PorcentajeInvalidez { get; set; }
        public string RpteNombreCompleto { get; set; }
        public string SUSPENDIDO { get; set; }
        public string ULTIMAINCONSISTENCIA { get; set; }
        public string NOTIENEDERECHO { get; set; }
        public string ConsultaRNEC { get; set; }
        public decimal? CodEstadoDocRNEC { get; set; }
    }

    /// <summary>
    /// The legal representative, keyed by CODPRESTACION. CODTIPODOCUMENTO is non-nullable, so it
    /// reads 0 on the instance the view model creates.
    /// </summary>
    public class PensionRepresenLegal_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public string DIRECCION { get; set; }
        public decimal? CODCIUDAD { get; set; }
        public string MOVIL { get; set; }
        public string TELEFONO { get; set; }
        public string EMAIL { get; set; }
        public string INDICARELACIONSOLICITANTE { get; set; }
        public string NUMTARJETAPROFESIONAL { get; set; }
    }

    /// <summary>
    /// A fund history row. Semanas is read-only and is computed again from Dias on every read.
    /// </summary>
    public class HistoriaFondoPrivado_M
    {
        public decimal CodPensionFondoPrivado { get; set; }
        public decimal CodPrestacion { get; set; }
        public decimal CodFondoPrivado { get; set; }
        public DateTime FechaIni { get; set; }
        public DateTime FechaFin { get; set; }
        public decimal Dias { get; set; }
        public string FondoPrivado { get; set; }
        /// <summary>
        /// Weeks are Dias divided by 7, rounded to two places with decimal.Round's default rounding
        /// to even. For example, Dias 100 gives 14.2857…, which becomes 14.29. Dias 0.875 gives
        /// exactly 0.125, which becomes 0.12.
        /// </summary>
        public decimal Semanas { get => decimal.Round(Dias / 7, 2); }
        public decimal? Salario { get; set; }
        public decimal? DiasDivididos { get; set; }
        /// <summary>
        /// SemanasStr is a separate settable string and does not follow changes to Dias or Semanas.
        /// </summary>
        public string SemanasStr { get; set; }
    }

    /// <summary>
    /// Has the same shape as HistoriaFondoPrivado_M plus EsPrevio. Semanas here is a settable
    /// nullable value, not computed from Dias, so the two classes can show different weeks for the
    /// same Dias.
    /// </summary>
    public class HistoriaOTFondoPrivado_M
    {
        public decimal CodPensionFondoPrivado { get; set; }
        public decimal CodPrestacion { get; set; }
        public decimal CodFondoPrivado { get; set; }
        public DateTime FechaIni { get; set; }
        public DateTime FechaFin { get; set; }
        public decimal Dias { get; set; }
        public string FondoPrivado { get; set; }
        public Nullable<decimal> Semanas { get; set; }
        public decimal? Salario { get; set; }
        public decimal? DiasDivididos { get; set; }
        public string SemanasStr { get; set; }
        public string EsPrevio { get; set; }
    }
}
