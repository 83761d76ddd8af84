/*
 * Models a full benefit request as one object graph. SolicitudAuxilio_M aggregates the core codes
 * (Prestacion_M) and the request details (Auxilio_M). It also holds applicant data
 * (PrestacionInfo_M), Apoderado and SolicitanteExterno records, lists of beneficiaries, documents,
 * logs, acts and manual factors, a liquidation, and a set of flat text fields. Documents nest
 * their criteria, observation groups nest ObservacionDocumento entries, and acts nest detail
 * steps, and these children repeat CodPrestacion next to a document or act code. None of these
 * classes creates its lists, so every list reads null until it is assigned.
 */
using System;
namespace FendaNo.Modelo.PE
{
    public class SolicitudAuxilio_M
    {
        /// <summary>
        /// Prestacion, Auxilio, PrestacionInfo, Apoderado and SolicitanteExterno are not created on
        /// construction. Each one is null until assigned and must be checked before its members are
        /// read.
        /// </summary>
        public Prestacion_M Prestacion { get; set; }

        public Auxilio_M Auxilio { get; set; }

        public PrestacionInfo_M PrestacionInfo { get; set; }

        public AuxilioApoderado_M Apoderado { get; set; }

        public AuxilioSolicitanteExterno_M SolicitanteExterno { get; set; }

        /// <summary>
        /// Beneficiarios, Documentos and LogProceso start as null, not empty, so code that loops
        /// over them has to handle null.
        /// </summary>
        public List<AuxilioBeneficiario_L> Beneficiarios { get; set; }

        public List<AuxilioDocumento> Documentos{ get; set; }

        public List<LogProcesoAuxilio_MPE> LogProceso{ get; set; }

        public LiquidacionAuxilio_M Liquidacion { get; set; }
        /// <summary>
        /// CodEstadoPaso is non-nullable, so a request built without it reads step state 0.
        /// </summary>
        public decimal CodEstadoPaso { get; set; }
        public List<AuxilioActo_M> AuxilioActoLista { get; set; }
        /// <summary>
        /// EsOrdenValido is a plain bool and is false when nothing sets it.
        /// </summary>
        public bool EsOrdenValido { get; set; }
        public decimal CodEntidad { get; set; }
        public PreOtroDocumento_M PreOtroDocumento { get; set; }
        public string UsuarioAsignado { get; set; }
        public List<PrestacionFactorManualItem_M> FactorManualLista { get; set; }
        /// <summary>
        /// From here on the fields sit flat on the request instead of inside the nested objects
        /// above. CODARCHIVO, SOLICITUD and TIPODOCUMENTO are nullable decimals, two fields are
        /// nullable dates, and all the rest are strings.
        /// </summary>
        public decimal? CODARCHIVO { get; set; }
        public string FORMULARIO { get; set; }
        public string OPCIONTRAMite { get; set; }
        public string RAD2 { get; set; }
        public decimal? SOLICITUD { get; set; }
        public string TIPOTramitE { get; set; }
        public string RAD { get; set; }
        public string CLASETramitE { get; set; }
        public string GENEROTRAMITE { get; set; }
        public string ORIGENTRAMITE { get; set; }
        public string DESCRIPCIONTRAMITE { get; set; }
        public string OBSTramitE { get; set; }
        public string DIRECCIONNOTIficacion { get; set; }
        public decimal? TIPODOCUMENTO { get; set; }
        public string NroDOCUMENTO { get; set; }
        public string ENVIOALEJADO { get; set; }
        public string DETALLEENVIOALEJADO { get; set; }
        public string PRESTACION { get; set; }
        public string ESTADOCIVIL { get; set; }
        public string NACIONALIDAD { get; set; }
        public string DEPARTAMENTONOTIFICACION { get; set; }
        public string MUNICIPIONOTIFICACION { get; set; }
        public string DEPARTAMENTOEXPEDICIONHUMANO { get; set; }
        public string CIUDADDISTRITOEXPEDICIONHUMANO { get; set; }
        /// <summary>
        /// FECHANACIMIENTO and FECHAEXPEDICION are nullable. This differs from
        /// AuxilioBeneficiario_L.FechaNacimiento, which reads DateTime.MinValue when unset.
        /// </summary>
        public DateTime? FECHANACIMIENTO { get; set; }
        public DateTime? FECHAEXPEDICION { get; set; }
        public string DEPARTAMENTOSIGLA { get; set; }
        public string MUNICIPIODISTRITONOTIFICA { get; set; }
        public string DOMICILIO { get; set; }
        public string FACTORRH { get; set; }
        public string DEPARTAMENTO { get; set; }
        public string MUNICIPIO { get; set; }
        public string NOMBRE_DEPARTAMENTO { get; set; }
        public string NOMBRE_MUNICIPIO { get; set; }
        public string SEGUNDO_NOMBREASE { get; set; }
        public string SEGUNDO_APELLIDOASE { get; set; }
    }

    /// <summary>
    /// Prestacion_M carries the benefit, process and employee codes, plus who withdrew the request
    /// and when. UsuarioDesiste and FechadDesiste can stay null while no withdrawal is recorded.
    /// </summary>
    public class Prestacion_M
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodProcesoPrestacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public string UsuarioDesiste { get;  set; }
        public DateTime? FechadDesiste { get;  set; }
    }

    /// <summary>
    /// Auxilio_M repeats most request fields of Auxilio_MPE in mixed case and adds display names
    /// such as TipoPrestacion and CausaFallecimiento next to their codes. As in Auxilio_MPE,
    /// CodProcesoPaso, CodEstadoPrestacion and FechaEstado are non-nullable.
    /// </summary>
    public class Auxilio_M
    {
        public decimal CodTipoPrestacion { get; set; }
        public string TipoPrestacion { get; set; }

        public decimal CodSubTipoPrestacion { get; set; }
        public string SubTipoPrestacion { get; set; }

        public decimal CodTipoTramite { get; set; }
        public string TipoTramite { get; set; }

        public decimal CodSolicitante { get; set; }
        public string Solicitante { get; set; }

        public DateTime? FechaOcurrenciaEvento { get; set; }
        public DateTime? Fechadictamen { get; set; }
        public decimal? DisminucionCapLab { get; set; }

        public decimal CodProcesoPaso { get; set; }

        public decimal CodEstadoPrestacion { get; set; }
        public DateTime FechaEstado { get; set; }

        public string NumRadicado { get; set; }
        public DateTime? FechaRadicado { get; set; }

        public decimal? ValorGastos { get; set; }

        public decimal? CodCausaFallecimiento { get; set; }     
        public string CausaFallecimiento { get; set; }     
    
        public decimal? MesCodPresPen { get; set; }//Para el caso de sustituidoa pensión, el CodPrestacion de la pensión
    }

    /// <summary>
    /// PrestacionInfo_M holds the applicant's names, document, contact, job and bank account. Email
    /// and NumeroCuenta each have a Confirmar twin, and this type does not check that the two
    /// values match.
    /// </summary>
    public class PrestacionInfo_M
    {
        public string Nombre1 { get; set; }
        public string Nombre2 { get; set; }
        public string Apellido1 { get; set; }
        public string Apellido2 { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string NumDocumento { get; set; }
        public DateTime? FechaNacimiento { get; set; }
        /// <summary>
        /// Edad is stored apart from FechaNacimiento and is not computed from it here, so both must
        /// be set if both are read.
        /// </summary>
        public decimal? Edad { get; set; }
        public string Direccion { get; set; }
        public decimal? CodCiudadResidencia { get; set; }
        public string CiudadResidencia { get; set; }
        public string Email { get; set; }
        public string EmailConfirmar { get; set; }
        public string Telefono { get; set; }
        /// <summary>
        /// CodCargoEmpresa and CodDependencia are strings while CodCargoNivel is a nullable
        /// decimal, so these codes differ in type.
        /// </summary>
        public string CodCargoEmpresa { get; set; }
        public string CargoEmpresa { get; set; }
        public decimal? CodCargoNivel { get; set; }
        public string CargoNivel { get; set; }
        public string CodDependencia { get; set; }
        public string Dependencia { get; set; }
        public decimal? CodCiudadUbicacionLaboral { get; set; }
        public string CiudadUbicacionLaboral { get; set; }
        public decimal? CodBanco { get; set; }
        public string Banco { get; set; }
        public string CodCuentaTipo { get; set; }
        public string CuentaTipo { get; set; }
        public string NumeroCuenta { get; set; }
        public string NumeroCuentaConfirmar { get; set; }
    }

    /// <summary>
    /// AuxilioApoderado_M holds a person's names, document, NumTarjetaProfesional, address and
    /// contact details. CodTipoDocumento and CodCiudad are non-nullable, so an unset value reads 0.
    /// </summary>
    public class AuxilioApoderado_M
    {
        public string Apellido1 { get; set; }
        public string Apellido2 { get; set; }
        public string Nombre1 { get; set; }
        public string Nombre2 { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string NumDocumento { get; set; }
        public string NumTarjetaProfesional { get; set; }
        public string NoEsAbogadoRelacion { get; set; }
        public string Direccion { get; set; }
        public decimal CodCiudad { get; set; }
        public string Ciudad { get; set; }
        public string Telefono { get; set; }
        public string Email { get; set; }
        public string EmailConfirmar { get; set; }
    }

    /// <summary>
    /// AuxilioSolicitanteExterno_M carries both personal name fields and RazonSocial, and this type
    /// does not decide which of them applies. Persona and CodParentesco are nullable, while
    /// CodTipoDocumento and CodCiudad are not.
    /// </summary>
    public class AuxilioSolicitanteExterno_M
    {
        public decimal? Persona { get; set; }
        public string Apellido1 { get; set; }
        public string Apellido2 { get; set; }
        public string Nombre1 { get; set; }
        public string Nombre2 { get; set; }
        public string RazonSocial { get; set; }

        public decimal CodTipoDocumento { get; set; }
        public string NumDocumento { get; set; }
        public string Direccion { get; set; }
        public decimal CodCiudad { get; set; }
        public string Ciudad { get; set; }
        public string Email { get; set; }
        public string EmailConfirmar { get; set; }
        public string Telefono { get; set; }
        public decimal? CodParentesco { get; set; }
      
    }

    /// <summary>
    /// AuxilioBeneficiario_L is one beneficiary row. It holds a document, birth date, relationship,
    /// bank account and PorcentajePago, plus Rpte fields for a second name, document and account.
    /// PorcentajePago is nullable, and nothing here makes the values add up to any total.
    /// </summary>
    public class AuxilioBeneficiario_L
    {
        public decimal CodAuxilioBeneficiario { get; set; }
        public string TipoDocumento { get; set; }
        public string NumDocumento { get; set; }
        public string NombreCompleto { get; set; }
        public DateTime FechaNacimiento { get; set; }
        public string Parentesco { get; set; }
        public decimal? CodBanco { get; set; }
        public string Banco { get; set; }
        public string CuentaTipo { get; set; }
        public string NumeroCuenta { get; set; }
        public decimal? PorcentajePago { get; set; }
        public string RpteNombreCompleto { get; set; }
        public string RpteNumDocumento { get; set; }
        public string RpteCuentaTipo { get; set; }
        public string RpteNumeroCuenta { get; set; }

        /// <summary>
        /// ULTIMAINCONSISTENCIA, NOTIENEDERECHO, ConsultaRNEC and Suspendido are strings, so
        /// callers compare their text. CodEstadoDocRNEC is a nullable code.
        /// </summary>
        public string ULTIMAINCONSISTENCIA { get; set; }
        public string NOTIENEDERECHO { get; set; }
        public string ConsultaRNEC { get; set; }

        public decimal? CodEstadoDocRNEC { get; set; }

        public string Suspendido { get; set; }
    }


    /// <summary>
    /// AuxilioDocumento is one document of a request. It holds the type code and name,
    /// CodTDocumentoTAuxilio, the original file name and path, observations and an entity code.
    /// EsObligatorio and EsValido are strings rather than booleans.
    /// </summary>
    public class AuxilioDocumento
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string TipoDocumento { get; set; }
        public decimal CodTDocumentoTAuxilio { get; set; }

        public string EsObligatorio { get; set; }
        public string NombreOriginal { get; set; }
        public string Ruta { get; set; }
        public string EsValido { get; set; }
        /// <summary>
        /// Existe is typed decimal rather than bool, so callers test its numeric value.
        /// </summary>
        public decimal Existe { get; set; }
        public string Observaciones { get; set; }

        /// <summary>
        /// Criterios holds this document's AuxilioDocumentoCriterio entries and is null until
        /// assigned.
        /// </summary>
        public List<AuxilioDocumentoCriterio> Criterios { get; set; }

        public decimal CodEntidad { get; set; }
    }

    /// <summary>
    /// AuxilioDocumentoCriterio records one criterion check on a document, with Cumple as text and
    /// Fase as a decimal.
    /// </summary>
    public class AuxilioDocumentoCriterio
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public decimal CodCriterio { get; set; }
        public string Criterio { get; set; }
        public string Cumple { get; set; }
        public decimal Fase { get; set; }
    }

    /// <summary>
    /// AuxilioDocumentoObservacion keys a list of ObservacionDocumento notes by CodPrestacion,
    /// CodTipoDocumento and CodEntidad. Each note repeats those three codes.
    /// </summary>
    public class AuxilioDocumentoObservacion
    {
        public decimal CodPrestacion { get; set; }

        public decimal CodTipoDocumento { get; set; }

        public List<ObservacionDocumento> Observaciones { get; set; }

        public decimal CodEntidad { get; set; }
    }

    public class ObservacionDocumento
    {
     
        /// <summary>
        /// CodPrestacionDocObs is the note's own code. Fecha is non-nullable, so an unset note date
        /// reads DateTime.MinValue.
        /// </summary>
        public decimal CodPrestacionDocObs { get; set; }
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string Observacion { get; set; }
        public DateTime Fecha { get; set; }
        public string Usuario { get; set; }
        public decimal CodEntidad { get; set; }
    }

    /// <summary>
    /// ObservacionPE is a note on a whole benefit rather than on one document: it has CodPrestacion
    /// but no CodTipoDocumento.
    /// </summary>
    public class ObservacionPE
    {
        public decimal CodPrestacionObs { get; set; }

        public decimal CodPrestacion { get; set; }

        public string Observacion { get; set; }

        public string Usuario { get; set; }

        public DateTime Fecha { get; set; }

        public decimal CodEntidad { get; set; }
        /// <summary>
        /// CodPrestacionOb is a nullable decimal held next to the non-nullable CodPrestacionObs,
        /// and this type does not relate the two.
        /// </summary>
        public decimal? CodPrestacionOb { get; set; }
    }

    /// <summary>
    /// AuxilioActo_M wraps one act with its notification, its AuxilioRecurso record, a list of
    /// detail steps, and the notification state as text.
    /// </summary>
    public class AuxilioActo_M
    {
        public AuxilioActo_MPE AuxilioActo { get; set; }

        public ActoNotifAuxilio_MPE ActoNotificacion { get; set; }

        public AuxilioRecurso_MPE AuxilioRecurso { get; set; }

        public List<AuxilioActoDet_M> AuxilioActoDetLista { get; set; }

        public string EstadoNotificacion { get; set; }
    }

    /// <summary>
    /// AuxilioActoDet_M pairs a detail record with its flow step and adds Estado, nullable start
    /// and end dates, and the act and benefit codes.
    /// </summary>
    public class AuxilioActoDet_M
    {
        public AuxilioActoDet_MPE AuxilioActoDet { get; set; }

        public AuxilioActoFlujo_MPE AuxilioActoFlujo { get; set; }

        public string Estado { get; set; }
        public DateTime? FechaIni { get; set; }
        public DateTime? FechaFin { get; set; }
        public decimal CodAuxilioActo { get; set; }
        public decimal CodPrestacion { get; set; }
    }

    /// <summary>
    /// LiquidacionAuxilio_M holds two lists, Liquidacion and HistoriaSalarialLista, and both are
    /// null until assigned.
    /// </summary>
    public class LiquidacionAuxilio_M
    {
        public List<LiquidacionPensionViewModel> Liquidacion { get; set; }

        public List<HistoriaSalarialAuxilio_MPE> HistoriaSalarialLista { get; set; }
    }

    /// <summary>
    /// PrestacionReconocidaXAuxilio is a short summary made of a type name, a filing number and a
    /// nullable filing date.
    /// </summary>
    public class PrestacionReconocidaXAuxilio
    {
        public string TipoPrestacion { get; set; }
        public string NumRadicado { get; set; }
        public DateTime? FechaRadicado { get; set; }
    }

    /// <summary>
    /// CronogramaAuxilioRequest carries a benefit, a beneficiary, a CronogramaCodTipoPago and a
    /// CodCronograma. All four are non-nullable, so an omitted value reads 0.
    /// </summary>
    public class CronogramaAuxilioRequest
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodAuxilioBeneficiario { get; set; }
        public decimal CronogramaCodTipoPago { get; set; }
        public decimal CodCronograma { get; set; }
    }

    /// <summary>
    /// CronogramaAuxilioResponse has only a Mensaje string and no separate success field.
    /// </summary>
    public class CronogramaAuxilioResponse
    {
        public string Mensaje { get; set; }
    }
}
