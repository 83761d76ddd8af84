/*
 * Defines the data carried through two stages of a prestacion: OTSolicitud_DTO for the solicitud
 * and OTSustanciacion_DTO for the sustanciacion. Both are built from shared entity types: the
 * docente, the labour situation, the reference prestacion, pension, cesantia and auxilio details,
 * financial data, the legal representative and the fallo. Each stage object creates its nested
 * objects on construction, so their members can be read at once. Each stage uses its own form
 * control type through FormCtrl. Codes are decimals, nullable where a value may be absent, and a
 * non-nullable code left unset reads as 0.
 */
using FendaNo.Modelo.PE;
using EvbeLio.HG.Modelo;
using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    #region SOLICITUD

    /// <summary>
    /// Solicitud-stage data. Every reference-type member except the string and date fields starts
    /// as a new empty instance.
    /// </summary>
    public class OTSolicitud_DTO
    {
        public bool EsEditar { get; set; }
        /// <summary>
        /// These five codes are non-nullable, so an unset code is 0 rather than null.
        /// </summary>
        public decimal CodPrestacion { get; set; }
        public decimal CodEntidad { get; set; }   
        public decimal CodEmpleado { get; set; }
        public decimal CodSolicitante { get; set; }
        public decimal CodEstadoPrestacion { get; set; }
        /// <summary>
        /// Each text value sits beside its nullable code, for example TipoPrestacion with
        /// CodTipoPrestacion. Nothing in the class keeps the two in step.
        /// </summary>
        public string TipoPrestacion { get; set; }
        public decimal? CodTipoPrestacion { get; set; }
        public string SubTipoPrestacion { get; set; }
        public decimal? CodSubTipoPrestacion { get; set; }
        public string TipoTramite { get; set; }
        public decimal? CodTipoTramite { get; set; }
        /// <summary>
        /// UsuarioDesiste and FechaDesiste are on the solicitud only. OTSustanciacion_DTO has no
        /// counterpart for them.
        /// </summary>
        public string UsuarioDesiste { get; set; }
        public DateTime? FechaDesiste { get; set; }
        public OTDatosBasicosDocente_DTO Docente { get; set; } = new OTDatosBasicosDocente_DTO();
        public OTSituacionLaboralDocente_DTO SituacionLaboral { get; set; } = new OTSituacionLaboralDocente_DTO();
        public OTPrestacionReferencia_DTO PrestacionReferencia { get; set; } = new OTPrestacionReferencia_DTO();
        /// <summary>
        /// Uses the solicitud variant of the form control. OTSustanciacion_DTO uses
        /// FormSustanciacionCtrl_DTO instead.
        /// </summary>
        public FormSolicitudCtrl_DTO FormCtrl { get; set; } = new FormSolicitudCtrl_DTO();

        public OTPrestacionReferenciaPension_DTO PensionReferencia { get; set; } = new OTPrestacionReferenciaPension_DTO();
        public OTPrestacionReferenciaCesantia_DTO CesantiaReferencia { get; set; } = new OTPrestacionReferenciaCesantia_DTO();
        /// <summary>
        /// The solicitud carries the cesantia detail and the references for pension, cesantia and
        /// auxilio, but no pension or auxilio detail object.
        /// </summary>
        public OTPrestacionCesantia_DTO Cesantia { get; set; } = new OTPrestacionCesantia_DTO();
        public OTPrestacionReferenciaAuxilio_DTO AuxilioReferencia { get; set; } = new OTPrestacionReferenciaAuxilio_DTO();

        public string EmailNotificacion { get; set; }
        /// <summary>
        /// The confirmation value is a separate string, and the class does not compare it with
        /// EmailNotificacion.
        /// </summary>
        public string ConfirmarEmailNotificacion { get; set; }
        public decimal? CodMotivoSolicitud { get; set; }
        public string DescripcionSolicitud { get; set; }
        
        public OTInformacionFinanciera_DTO InformacionFinanciera { get; set; } = new OTInformacionFinanciera_DTO();
        public OTRespresentanteLegal_DTO RepresentanteLegal { get; set; } = new OTRespresentanteLegal_DTO();
        public OTFallo_DTO Fallo { get; set; } = new OTFallo_DTO();
        /// <summary>
        /// Starts as an empty list, so it can be enumerated or added to without a null check.
        /// </summary>
        public List<PrestacionObs_MPE> ObservacionEmpleadoLista { get; set; } = new List<PrestacionObs_MPE>();

    }


    #endregion

    #region SUSTANCIACION

    /// <summary>
    /// Sustanciacion-stage data. It repeats the solicitud's identifying codes and adds detail
    /// objects for pension, sustitucion and auxilio, the beneficiaries, the radicado data and the
    /// observations.
    /// </summary>
    public class OTSustanciacion_DTO
    {
        public bool EsEditar { get; set; }
        /// <summary>
        /// Accion is free text, and the class places no limit on its values.
        /// </summary>
        public string Accion { get; set; }
        public decimal CodPrestacion { get; set; }
        public decimal CodEntidad { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal CodSolicitante { get; set; }
        public decimal CodEstadoPrestacion { get; set; }
        public string TipoPrestacion { get; set; }
        public decimal? CodTipoPrestacion { get; set; }
        public string SubTipoPrestacion { get; set; }
        public decimal? CodSubTipoPrestacion { get; set; }
        public string TipoTramite { get; set; }
        public decimal? CodTipoTramite { get; set; }
        public OTDatosBasicosDocente_DTO Docente { get; set; } = new OTDatosBasicosDocente_DTO();
        public OTSituacionLaboralDocente_DTO SituacionLaboral { get; set; } = new OTSituacionLaboralDocente_DTO();
        public OTPrestacionReferencia_DTO PrestacionReferencia { get; set; } = new OTPrestacionReferencia_DTO();
        public FormSustanciacionCtrl_DTO FormCtrl { get; set; } = new FormSustanciacionCtrl_DTO();

        public OTPrestacionReferenciaPension_DTO PensionReferencia { get; set; } = new OTPrestacionReferenciaPension_DTO();
        public OTPrestacionPension_DTO Pension { get; set; } = new OTPrestacionPension_DTO();
        public OTPensionSustitucion_DTO Sustitucion { get; set; } = new OTPensionSustitucion_DTO();
        public OTPrestacionReferenciaCesantia_DTO CesantiaReferencia { get; set; } = new OTPrestacionReferenciaCesantia_DTO();
        public OTPrestacionCesantia_DTO Cesantia { get; set; } = new OTPrestacionCesantia_DTO();
        public OTPrestacionReferenciaAuxilio_DTO AuxilioReferencia { get; set; } = new OTPrestacionReferenciaAuxilio_DTO();
        public OTPrestacionAuxilio_DTO Auxilio { get; set; } = new OTPrestacionAuxilio_DTO();
        /// <summary>
        /// Beneficiarios is created here, but its two lists start as null.
        /// </summary>
        public OTBeneficiarios_DTO Beneficiarios { get; set; } = new OTBeneficiarios_DTO();
        public string NumeroRadicado { get; set; }
        public DateTime? FechaRadicado { get; set; }
        public string EmailNotificacion { get; set; }
        public decimal? CodMotivoSolicitud { get; set; }
        public string DescripcionSolicitud { get; set; }
        /// <summary>
        /// Liquidar is a plain flag that defaults to false.
        /// </summary>
        public bool Liquidar { get; set; }
        public OTInformacionFinanciera_DTO InformacionFinanciera { get; set; } = new OTInformacionFinanciera_DTO();
        public OTRespresentanteLegal_DTO RepresentanteLegal { get; set; } = new OTRespresentanteLegal_DTO();
        public OTFallo_DTO Fallo { get; set; } = new OTFallo_DTO();
        /// <summary>
        /// Observaciones is a public field, not a property. It is still initialized to a new
        /// instance, but reflection that lists only properties will not include it.
        /// </summary>
        public OTObservacion_DTO Observaciones = new OTObservacion_DTO();

    }

    public class OTObservacion_DTO
    {
        public string Observacion { get; set; }
        public string ObservacionGalbedex { get; set; }

    }

    #endregion

    #region ENTIDADES

    /// <summary>
    /// Basic personal data of the docente, shared by both stages.
    /// </summary>
    public class OTDatosBasicosDocente_DTO
    {
        /// <summary>
        /// Docente is a nullable decimal, not a nested object, despite having the same name as the
        /// containing properties.
        /// </summary>
        public decimal? Docente { get; set; }
        public string PrimerNombre { get; set; }
        public string NombreCompleto { get; set; }
        public string TipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public DateTime? FechaNacimiento { get; set; }
        /// <summary>
        /// Edad is stored as its own value, and this class does not derive it from FechaNacimiento.
        /// </summary>
        public decimal? Edad { get; set; }
        public DateTime? FechaDeceso { get; set; }
        public string DireccionResidencia { get; set; }
        public string CiudadResidencia { get; set; }
        public string Telefono { get; set; }
        public string Email { get; set; }

    }

    /// <summary>
    /// Labour data of the docente. Every member is a string or a nullable date.
    /// </summary>
    public class OTSituacionLaboralDocente_DTO
    {
        public string RegimenCesantias { get; set; }
        public string RegimenPensiones { get; set; }
        public string Cargo { get; set; }
        public string Nivel { get; set; }
        public string Dependencia { get; set; }
        public string CiudadLabora { get; set; }
        public string DepartamentoLabora { get; set; }
        public DateTime? FechaPosesion { get; set; }
        public DateTime? FechaRetiro { get; set; }
        public string CodDane { get; set; }
        public string CodCertificado { get; set; }
        /// <summary>
        /// Both counts are strings, so any arithmetic on them needs a parse first.
        /// </summary>
        public string DiasCotizados { get; set; }
        public string TotalSemanasCotizadas { get; set; }

    }

    /// <summary>
    /// Identifies the earlier prestacion that the current one refers to, by its code, radicado,
    /// acto and notification dates.
    /// </summary>
    public class OTPrestacionReferencia_DTO
    {
        public decimal? CodPrestacionRef { get; set; }
        public string NumeroRadicado { get; set; }
        public DateTime? FechaRadicado { get; set; }
        public string NumeroActo { get; set; }
        public DateTime? FechaActo { get; set; }
        public DateTime? FechaNotificacion { get; set; }

    }

    /// <summary>
    /// Pension reference data. Compared with OTPrestacionPension_DTO it adds NumVinculacionRef, the
    /// two mesada values and Identificador; the dates and the percentage share the same names.
    /// </summary>
    public class OTPrestacionReferenciaPension_DTO
    {
        public decimal? NumVinculacionRef { get; set; }
        public DateTime? FechaStatus { get; set; }
        public decimal? ValorMesadaStatus { get; set; }
        public DateTime? FechaEfectividad { get; set; }
        public decimal? ValorMesadaEfectividad { get; set; }
        public DateTime? FechaPrescripcion { get; set; }
        public decimal? Identificador { get; set; }
        /// <summary>
        /// The percentage is a string here and in the pension and auxilio types, while
        /// OTBeneficiario_DTO keeps PorcentajeInvalidez as a nullable decimal.
        /// </summary>
        public string PorcentajePerdidaCapacidadLaboral { get; set; }
        public DateTime? FechaDictamen { get; set; }
        public DateTime? FechaEstructuracion { get; set; }
        public DateTime? FechaFallecimiento { get; set; }

    }

    /// <summary>
    /// Pension detail used only by the sustanciacion stage.
    /// </summary>
    public class OTPrestacionPension_DTO
    {
        public DateTime? FechaStatus { get; set; }
        public DateTime? FechaEfectividad { get; set; }
        public DateTime? FechaPrescripcion { get; set; }
        public string PorcentajePerdidaCapacidadLaboral { get; set; }
        public DateTime? FechaDictamen { get; set; }
        public DateTime? FechaEstructuracion { get; set; }
        public DateTime? FechaFallecimiento { get; set; }

    }

    /// <summary>
    /// Sustitucion data. CodPrestacion, CodVinculacionTipo and CodTipoPrestacion are non-nullable
    /// and read 0 until set, while NumVinculacion and Identificador may be null.
    /// </summary>
    public class OTPensionSustitucion_DTO
    {
        public decimal CodPrestacion { get; set; }
        public decimal? NumVinculacion { get; set; }
        public decimal CodVinculacionTipo { get; set; }
        public string VinculacionTipo { get; set; }
        public decimal CodTipoPrestacion { get; set; }
        public string TipoPrestacion { get; set; }
        public string NumeroResolucion { get; set; }
        public DateTime? FechaResolucion { get; set; }
        public decimal? Identificador { get; set; }
        public string Origen { get; set; }

    }

    /// <summary>
    /// Cesantia reference period, from FechaInicial to FechaFinal. The order of the two dates is
    /// not checked.
    /// </summary>
    public class OTPrestacionReferenciaCesantia_DTO
    {
        public DateTime? FechaInicial { get; set; }
        public DateTime? FechaFinal { get; set; }
    }

    /// <summary>
    /// Cesantia detail. It repeats the reference period and adds motivo, tipo, cambio de regimen
    /// and a regimen parcial.
    /// </summary>
    public class OTPrestacionCesantia_DTO
    {
        public DateTime? FechaInicial { get; set; }
        public DateTime? FechaFinal { get; set; }
        public decimal? CodMotivoCesantia { get; set; }
        public decimal? CodTipoCesantia { get; set; }
        public decimal? CodMotivoCambioRegimen { get; set; }
        public decimal? CodRegimenParcial { get; set; }
        /// <summary>
        /// The regimen parcial period is two independent nullable dates, and nothing here requires
        /// Desde to be before Hasta.
        /// </summary>
        public DateTime? RegimenParcialFechaDesde { get; set; }
        public DateTime? RegimenParcialFechaHasta { get; set; }
    }

    /// <summary>
    /// Auxilio reference data. It has the same member names and types as OTPrestacionAuxilio_DTO,
    /// but the two are separate types, so a change to one does not carry over to the other.
    /// </summary>
    public class OTPrestacionReferenciaAuxilio_DTO
    {
        public string PorcentajePerdidaCapacidadLaboral { get; set; }
        public DateTime? FechaDictamen { get; set; }
        public DateTime? FechaOcurrenciaEvento { get; set; }
        /// <summary>
        /// ValorGastosFunerarios is a string, not a number.
        /// </summary>
        public string ValorGastosFunerarios { get; set; }
        public decimal? CodCausalFallecimiento { get; set; }

    }

    public class OTPrestacionAuxilio_DTO
    {
        public string PorcentajePerdidaCapacidadLaboral { get; set; }
        public DateTime? FechaDictamen { get; set; }
        public DateTime? FechaOcurrenciaEvento { get; set; }
        public string ValorGastosFunerarios { get; set; }
        public decimal? CodCausalFallecimiento { get; set; }
    }

    /// <summary>
    /// Holds two beneficiary lists, one for the reference prestacion and one for the current one.
    /// Both start as null, unlike the lists in the stage objects.
    /// </summary>
    public class OTBeneficiarios_DTO
    {
        public List<OTBeneficiario_DTO> BeneficiariosReferencia { get; set; }
        public List<OTBeneficiario_DTO> Beneficiarios { get; set; }
    }

    /// <summary>
    /// One beneficiary with identity, payment and status data, plus the document of a
    /// representative.
    /// </summary>
    public class OTBeneficiario_DTO
    {
        public decimal CodBeneficiario { get; set; }
        public string TipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public string NombreCompleto { get; set; }
        public string Parentesco { get; set; }
        public DateTime? FechaNacimiento { get; set; }
        public decimal? Edad { get; set; }
        public decimal? PorcentajeInvalidez { get; set; }
        public decimal? CodTipoPago { get; set; }
        public decimal? CodBanco { get; set; }
        public string Banco { get; set; }
        /// <summary>
        /// CodTipoCuenta is a string here but a nullable decimal in OTInformacionFinanciera_DTO, so
        /// copying between the two needs a conversion.
        /// </summary>
        public string CodTipoCuenta { get; set; }
        public string TipoCuenta { get; set; }
        public string NumeroCuenta { get; set; }
        public decimal? PorcentajePago { get; set; }
        /// <summary>
        /// Suspendido, NoTieneDerecho and Inconsistencia are strings rather than booleans.
        /// </summary>
        public string Suspendido { get; set; }
        public string NoTieneDerecho { get; set; }
        public string Inconsistencia { get; set; }
        public string RepresentanteLegal { get; set; }
        public string TipoDocumentoRpte { get; set; }
        public string NumeroDocumentoRpte { get; set; }

    }

    /// <summary>
    /// Bank account data. ConfirmarNumeroCuenta is stored alongside NumeroCuenta, and the class
    /// does not compare them.
    /// </summary>
    public class OTInformacionFinanciera_DTO
    {
        public decimal? CodBanco { get; set; }
        public decimal? CodTipoCuenta { get; set; }
        public string NumeroCuenta { get; set; }
        public string ConfirmarNumeroCuenta { get; set; }

    }

    /// <summary>
    /// Legal representative or apoderado data. Both a RazonSocial and a person's name parts are
    /// present, and CodTipoPersona is the field that sets them apart.
    /// </summary>
    public class OTRespresentanteLegal_DTO
    {
        public bool EsApoderado { get; set; }
        public decimal? CodTipoPersona { get; set; }
        public string RazonSocial { get; set; }
        public string PrimerNombre { get; set; }
        public string SegundoNombre { get; set; }
        public string PrimerApellido { get; set; }
        public string SegundoApellido { get; set; }
        public decimal? CodTipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// ConfirmarEmail is kept next to Email, and no comparison happens in this class.
        /// </summary>
        public string ConfirmarEmail { get; set; }
        public string Telefono { get; set; }
        public string Movil { get; set; }
        public string Direccion { get; set; }
        public decimal? CodCiudad { get; set; }
        public string NumeroTarjetaProfesional { get; set; }
        public decimal? CodParentesco { get; set; }
    }

    /// <summary>
    /// Data of a court fallo: the person's document and name, the court and proceso, and the
    /// instance and execution dates.
    /// </summary>
    public class OTFallo_DTO
    {
        public decimal? CodTipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public string PrimerNombre { get; set; }
        public string SegundoNombre { get; set; }
        public string PrimerApellido { get; set; }
        public string SegundoApellido { get; set; }
        public decimal? CodTipoFallo { get; set; }
        public string Juzgado { get; set; }
        public string NumeroProceso { get; set; }
        public DateTime? FechaCumplimiento { get; set; }
        public decimal? CodInstancia { get; set; }
        public DateTime? FechaInstancia { get; set; }
        public DateTime? FechaEjecutoria { get; set; }
        public DateTime? FechaMandamiento { get; set; }
        /// <summary>
        /// AplicaValorCostas is a plain flag that defaults to false.
        /// </summary>
        public bool AplicaValorCostas { get; set; }

    }

    #endregion
}
