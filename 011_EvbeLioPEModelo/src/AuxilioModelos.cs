/*
 * Holds the view and form models for auxilio requests, and turns the form parts into the uppercase
 * _MPE data types. AuxilioFiltroViewModel carries search criteria together with the result rows
 * (ProcesoAuxilioFiltroItem). CrearAuxilio carries the data for a new request.
 * ProcesoPrestacionAuxilio gathers a request's step list and general information.
 * SolicitudAuxilio_M groups the parts of one request. Four of those part classes have a static Dto
 * method that returns a new DTO and takes the prestacion code as a separate argument. The
 * prestacion code must therefore be known before any Dto call. No state is shared between the
 * methods.
 */
using AuxilioActoDetItem_M = FendaNo.Modelo.PE.TO.AuxilioActoDetItem_M_TO;
using FendaNo.Modelo.PE;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;
using EvbeLio.HG.Modelo;

namespace EvbeLio.PE.Modelo
{
    #region Seccion Auxilio

    #region Auxilio Filtro

    /// <summary>
    /// Search criteria for the auxilio list plus the rows found. The codes are nullable, so each
    /// criterion can stay unset instead of defaulting to 0. FiltroLista starts as an empty list, so
    /// a newly built model can be enumerated without a null check, though its setter can still
    /// replace it.
    /// </summary>
    public class AuxilioFiltroViewModel
    {
        /// <summary>
        /// The body is empty, so a new instance gets only the FiltroLista initializer.
        /// </summary>
        public AuxilioFiltroViewModel() { }

        #region Combo

        public decimal? CodTipoSolicitante { get; set; }

        public decimal? CodSolicitante { get; set; }

        public decimal? CodEmpleado { get; set; }

        public decimal? CodTipoPrestacion { get; set; }

        public decimal? CodSubTipoPrestacion { get; set; }

        public decimal? CodTipoTramite { get; set; }

        public string UsuarioAsignado { get; set; }

        public string NuevoUsuarioAsignado { get; set; }

        public decimal? CodEstadoPrestacion { get; set; }

        #endregion

        public string NombreEmpleado { get; set; }

        public string TipoIdentificacionEmpleado { get; set; }

        public string IdentificacionEmpleado { get; set; }

        public string SecretariaEmpleado { get; set; }

        public decimal? CodTipoDocumento { get; set; }

        public string TipoIdentificacionUE { get; set; }

        public string IdentificacionUE { get; set; }

        public string NombreUE { get; set; }

        public string MotivoUE { get; set; }

        public List<ProcesoAuxilioFiltroItem> FiltroLista { get; set; } = new List<ProcesoAuxilioFiltroItem>();
    }

    /// <summary>
    /// One result row of the search. The name parts stay separate and no member joins them. Most
    /// codes come with their text beside them, as CodTipoPrestacion with TipoPrestacion.
    /// </summary>
    public class ProcesoAuxilioFiltroItem
    {
        public decimal CodPrestacion { get; set; }

        public decimal CodEmpleado { get; set; }

        public string Apellido1 { get; set; }

        public string Apellido2 { get; set; }

        public string Nombre1 { get; set; }

        public string Nombre2 { get; set; }

        public decimal CodTipoSolicitante { get; set; }

        public string TipoSolicitante { get; set; }

        public decimal CodSolicitante { get; set; }

        public string Solicitante { get; set; }

        public decimal CodTipoPrestacion { get; set; }

        public string TipoPrestacion { get; set; }

        public decimal CodSubTipoPrestacion { get; set; }

        public string SubTipoPrestacion { get; set; }

        public decimal CodTipoTramite { get; set; }

        public string TipoTramite { get; set; }

        /// <summary>
        /// CodProcesoPaso, CodEstadoPrestacion and CodTermino are nullable while the other codes
        /// are not, so a row can carry no step, state or termino code and readers must handle null
        /// here.
        /// </summary>
        public decimal? CodProcesoPaso { get; set; }

        public string ProcesoPaso { get; set; }

        public decimal? CodEstadoPrestacion { get; set; }

        public string EstadoPrestacion { get; set; }

        /// <summary>
        /// Both dates are nullable, so a row may have no state date or assignment date.
        /// </summary>
        public DateTime? FechaEstado { get; set; }

        public DateTime? FechaAsignado { get; set; }

        public string UsuarioAsignado { get; set; }

        public string UsuarioValidacionDocumentos { get; set; }

        public string UsuarioSustanciacion { get; set; }

        public string Termino { get; set; }

        public decimal? CodTermino { get; set; }

        public string Suspendido { get; set; }

        public decimal Gestion { get; set; }

        public string EstadoNotificacion { get; set; }

        public string ActoFlujo { get; set; }

        public string UsuarioAsignadoInactivo { get; set; }

        public string RadicadoPor { get; set; }

        public string RadicadoPorNit { get; set; }
    }

    #endregion

    #region Crear

    /// <summary>
    /// Form input for a new auxilio. The employee and type codes are non-nullable decimals, so a
    /// value that is never set reads as 0 rather than null.
    /// </summary>
    public class CrearAuxilio
    {
        public decimal CodEmpleado { get; set; }

        public decimal CodTipoPrestacion { get; set; }

        public decimal CodSubTipoPrestacion { get; set; }

        public decimal CodTipoTramite { get; set; }

        public string RadicadoPorOficio { get; set; }

        public string NombreEmpleado { get; set; }

        public string TipoIdentificacionEmpleado { get; set; }

        public string IdentificacionEmpleado { get; set; }

        public string SecretariaEmpleado { get; set; }
    }

    #endregion

    #region Proceso Prestacion Auxilio

    /// <summary>
    /// Page model for one prestacion's process. ProcesoPasos and InformacionGeneral are both
    /// created by their initializers, so a new instance never starts with either of them null.
    /// </summary>
    public class ProcesoPrestacionAuxilio
    {
        public decimal CodPrestacion { get; set; }

        public bool PuedeDesistir { get; set; }

        public string NombreEmpleado { get; set; }

        public string IdentificacionEmpleado { get; set; }

        public string SecretariaEmpleado { get; set; }

        public List<ProcesoPasoAuxilio> ProcesoPasos { get; set; } = new List<ProcesoPasoAuxilio>();

        public InformacionGeneralAuxilio InformacionGeneral { get; set; } = new InformacionGeneralAuxilio();
    }

    /// <summary>
    /// One step of the process. CodProcesoPrestacion and CodPrestacion are nullable while
    /// CodProcesoPaso is not, so a step can carry no process or prestacion code. FechaCrea is a
    /// string, so any date formatting is done before it is set.
    /// </summary>
    public class ProcesoPasoAuxilio
    {
        public decimal? CodProcesoPrestacion { get; set; }

        public decimal? CodPrestacion { get; set; }

        public decimal CodProcesoPaso { get; set; }

        public string ProcesoPaso { get; set; }

        public string ProcesoPasoDescripcion { get; set; }

        public decimal? CodEstadoPaso { get; set; }

        public decimal? CodEstadoPrestacion { get; set; }

        public string EstadoPrestacion { get; set; }

        public string FechaCrea { get; set; }

        public string UsuarioCrea { get; set; }

        public decimal CodResponsable { get; set; }

        /// <summary>
        /// Both flags read false when never set.
        /// </summary>
        public bool Existe { get; set; }

        public bool EsEstadoProcesoActo { get; set; }

        /// <summary>
        /// Unlike the lists in the classes above, this list has no initializer, so it is null until
        /// assigned and must be checked before it is enumerated.
        /// </summary>
        public List<AuxilioActoDetItem_M> AuxilioActoDetLista { get; set; }
    }

    /// <summary>
    /// General data of the request: non-nullable type, subtype and tramite codes, each paired with
    /// its text, plus a state code and FechaSolicitud that may be null.
    /// </summary>
    public class InformacionGeneralAuxilio
    {
        public decimal CodTipoPrestacion { get; set; }

        public string TipoPrestacion { get; set; }

        public decimal CodSubTipoPrestacion { get; set; }

        public string SubTipoPrestacion { get; set; }

        public decimal CodTipoTramite { get; set; }

        public string TipoTramite { get; set; }

        public decimal? CodEstadoPrestacion { get; set; }

        public string EstadoPrestacion { get; set; }

        public string NumRadicado { get; set; }

        public string RadicadoPorOficio { get; set; }

        public DateTime? FechaSolicitud { get; set; }
    }

    #endregion

    #region Modelo Auxilio Solicitud

    /// <summary>
    /// Groups the parts of one auxilio request. Only AuxilioRespuesta is created by an initializer.
    /// Prestacion, Auxilio, PrestacionInfo, Apoderado, SolicitanteExterno and Beneficiarios stay
    /// null until assigned, so a part must be set before any of its members is read or it is passed
    /// to its Dto method.
    /// </summary>
    public class SolicitudAuxilio_M
    {
        public Prestacion_M Prestacion { get; set; }

        public Auxilio_M Auxilio { get; set; }

        public PrestacionInfo_M PrestacionInfo { get; set; }

        public AuxilioApoderado_M Apoderado { get; set; }

        public AuxilioSolicitanteExterno_M SolicitanteExterno { get; set; }

        public List<AuxilioBeneficiario_L> Beneficiarios { get; set; }

        public FendaNo.Modelo.PE.TO.AuxilioRespuesta_MPE_TO AuxilioRespuesta { get; set; } = new FendaNo.Modelo.PE.TO.AuxilioRespuesta_MPE_TO(); // the class PensionContexto maps and AuxilioRespuestaPrc gives

        // Extensión

        public bool PuedeDesistir { get; set; }

        /// <summary>
        /// From PuedeDesistir down to Fase, the members are flags and values kept on this model
        /// only; none of the Dto methods in this file reads them.
        /// </summary>
        public bool PuedeEditar { get; set; }

        public bool PuedeGestionar { get; set; }

        public bool PuedeAdjuntar { get; set; }

        public bool AutorizaNotificacion { get; set; }

        public string TextoAutorizaNotificacion { get; set; }

        public decimal CodEstadoPaso { get; set; }

        public bool EsOrdenValido { get; set; }

        public string Observacion { get; set; }

        public string Suspendido { get; set; }

        public bool ControlAmparo { get; set; }

        public List<PrestacionObs_MPE> ObservacionEmpleadoLista { get; set; }

        public bool HabilitarTodasLasOpciones { get; set; }

        public bool HabilitarOtrosDocumentos { get; set; }

        public bool MostrarOtrosDocumentos { get; set; }

        public bool ControlValidarFallecimiento { get; set; }

        public bool ControlRegimen { get; set; }

        public decimal? Fase { get; set; }
    }

    /// <summary>
    /// Holds the prestacion, process and employee codes and the desist user and date. Unlike the
    /// sibling part classes, it has no Dto method here.
    /// </summary>
    public class Prestacion_M
    {
        public decimal CodPrestacion { get; set; }

        public decimal CodProcesoPrestacion { get; set; }

        public decimal CodEmpleado { get; set; }

        public string UsuarioDesiste { get; set; }

        public DateTime? FechadDesiste { get; set; }

        public decimal? CodEntidad { get; set; }
    }

    /// <summary>
    /// Event, dictamen and radicado data of the request, plus its current step and state. Dto turns
    /// it into an Auxilio_MPE.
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

        /// <summary>
        /// A numeric DisminucionCapLab and a text TxtDisminucionCapLab sit side by side; Dto sends
        /// only the numeric one.
        /// </summary>
        public decimal? DisminucionCapLab { get; set; }

        public string TxtDisminucionCapLab { get; set; }

        public decimal CodProcesoPaso { get; set; }

        public decimal CodEstadoPrestacion { get; set; }

        /// <summary>
        /// FechaEstado is not nullable, so an unset value is DateTime.MinValue, and Dto copies it
        /// as it is.
        /// </summary>
        public DateTime FechaEstado { get; set; }

        public string NumRadicado { get; set; }

        public DateTime? FechaRadicado { get; set; }

        public decimal? ValorGastos { get; set; }

        public decimal? CodCausaFallecimiento { get; set; }

        public DateTime? FechaPrescripcion { get; set; }

        public decimal? MesCodPresPen { get; set; }

        /// <summary>
        /// Copies the fields one to one into a new Auxilio_MPE. The prestacion code comes from the
        /// argument because this model has no such field: Dto(m, 15) gives CODPRESTACION 15
        /// whatever m holds. TipoPrestacion, SubTipoPrestacion, TipoTramite and
        /// TxtDisminucionCapLab are not copied. modelo is read with no null check, so it must not
        /// be null.
        /// </summary>
        public static Auxilio_MPE Dto(Auxilio_M modelo, decimal codPrestacion)
        {
            return new Auxilio_MPE
            {
                CODPRESTACION = codPrestacion,
                CODTIPOPRESTACION = modelo.CodTipoPrestacion,
                CODSUBTIPOPRESTACION = modelo.CodSubTipoPrestacion,
                CODTIPOTRAMITE = modelo.CodTipoTramite,
                CODSOLICITANTE = modelo.CodSolicitante,
                SOLICITANTE = modelo.Solicitante,
                FECHAOCURRENCIAEVENTO = modelo.FechaOcurrenciaEvento,
                FECHADICTAMEN = modelo.Fechadictamen,
                DISMININUCIONCAPLAB = modelo.DisminucionCapLab,
                CODPROCESOPASO = modelo.CodProcesoPaso,
                CODESTADOPRESTACION = modelo.CodEstadoPrestacion,
                FECHAESTADO = modelo.FechaEstado,
                NUMRADICADO = modelo.NumRadicado,
                FECHARADICADO = modelo.FechaRadicado,
                VALORGASTOS = modelo.ValorGastos,
                CODCAUSAFALLECIMIENTO = modelo.CodCausaFallecimiento,
                FECHAPRESCRIPCION = modelo.FechaPrescripcion,
                MESCODPRESPEN = modelo.MesCodPresPen
            };
        }
    }

    /// <summary>
    /// Personal, contact, job and bank data. EmailConfirmar and NumeroCuentaConfirmar are second
    /// entries that Dto leaves out, so they live only on this model.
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

        public decimal? Edad { get; set; }

        public string Direccion { get; set; }

        public decimal? CodCiudadResidencia { get; set; }

        public string Email { get; set; }

        public string EmailConfirmar { get; set; }

        public string Telefono { get; set; }

        public string CodCargoEmpresa { get; set; }

        public string CargoEmpresa { get; set; }

        public decimal? CodCargoNivel { get; set; }

        public string CargoNivel { get; set; }

        public string CodDependencia { get; set; }

        public string Dependencia { get; set; }

        public decimal? CodCiudadUbicacionLaboral { get; set; }

        public decimal? CodBanco { get; set; }

        public string CodCuentaTipo { get; set; }

        public string NumeroCuenta { get; set; }

        public string NumeroCuentaConfirmar { get; set; }

        /// <summary>
        /// Builds a new PrestacionInfo_MPE with CODPRESTACION taken from the argument. The four
        /// name parts pass through FormatoTexto_M.FormatoTexto before they are stored. Every other
        /// value is copied as given, and the two confirmation fields are dropped. modelo must not
        /// be null.
        /// </summary>
        public static PrestacionInfo_MPE Dto(PrestacionInfo_M modelo, decimal codPrestacion)
        {
            return new PrestacionInfo_MPE
            {
                CODPRESTACION = codPrestacion,
                NOMBRE1 = FormatoTexto_M.FormatoTexto(modelo.Nombre1),
                NOMBRE2 = FormatoTexto_M.FormatoTexto(modelo.Nombre2),
                APELLIDO1 = FormatoTexto_M.FormatoTexto(modelo.Apellido1),
                APELLIDO2 = FormatoTexto_M.FormatoTexto(modelo.Apellido2),
                CODTIPODOCUMENTO = modelo.CodTipoDocumento,
                NUMDOCUMENTO = modelo.NumDocumento,
                FECHANACIMIENTO = modelo.FechaNacimiento,
                EDAD = modelo.Edad,
                DIRECCION = modelo.Direccion,
                CODCIUDADRESIDENCIA = modelo.CodCiudadResidencia,
                EMAIL = modelo.Email,
                TELEFONO = modelo.Telefono,
                CODCARGOEMPRESA = modelo.CodCargoEmpresa,
                CARGOEMPRESA = modelo.CargoEmpresa,
                CODCARGONIVEL = modelo.CodCargoNivel,
                CARGONIVEL = modelo.CargoNivel,
                CODDEPENDENCIA = modelo.CodDependencia,
                DEPENDENCIA = modelo.Dependencia,
                CODCIUDADUBICACIONLABORAL = modelo.CodCiudadUbicacionLaboral,
                CODBANCO = modelo.CodBanco,
                CODCUENTATIPO = modelo.CodCuentaTipo,
                NUMEROCUENTA = modelo.NumeroCuenta
            };
        }
    }

    /// <summary>
    /// Data of the apoderado, with the same shape of name parts, document and contact as the other
    /// part classes.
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

        public string Telefono { get; set; }

        public string Email { get; set; }

        public string EmailConfirmar { get; set; }

        /// <summary>
        /// Follows the pattern of PrestacionInfo_M.Dto. The prestacion code comes from the
        /// argument, the name parts go through FormatoTexto_M.FormatoTexto, EmailConfirmar is
        /// dropped, and the rest is copied as given.
        /// </summary>
        public static AuxilioApoderado_MPE Dto(AuxilioApoderado_M modelo, decimal codPrestacion)
        {
            return new AuxilioApoderado_MPE
            {
                CODPRESTACION = codPrestacion,
                APELLIDO1 = FormatoTexto_M.FormatoTexto(modelo.Apellido1),
                APELLIDO2 = FormatoTexto_M.FormatoTexto(modelo.Apellido2),
                NOMBRE1 = FormatoTexto_M.FormatoTexto(modelo.Nombre1),
                NOMBRE2 = FormatoTexto_M.FormatoTexto(modelo.Nombre2),
                CODTIPODOCUMENTO = modelo.CodTipoDocumento,
                NUMDOCUMENTO = modelo.NumDocumento,
                NUMTARJETAPROFESIONAL = modelo.NumTarjetaProfesional,
                NOESABOGADORELACION = modelo.NoEsAbogadoRelacion,
                DIRECCION = modelo.Direccion,
                CODCIUDAD = modelo.CodCiudad,
                TELEFONO = modelo.Telefono,
                EMAIL = modelo.Email
            };
        }
    }

    /// <summary>
    /// External requester data. It holds both the name parts and RazonSocial. Persona and
    /// CodParentesco are nullable while the document and city codes are not.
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

        public string Email { get; set; }

        public string EmailConfirmar { get; set; }

        public string Telefono { get; set; }

        public decimal? CodParentesco { get; set; }

        /// <summary>
        /// Builds AuxilioSolicitanteExterno_MPE. The name parts go through
        /// FormatoTexto_M.FormatoTexto, but RazonSocial is copied unchanged. Persona and
        /// CodParentesco keep any null, and EmailConfirmar is not copied.
        /// </summary>
        public static AuxilioSolicitanteExterno_MPE Dto(AuxilioSolicitanteExterno_M modelo, decimal codPrestacion)
        {
            return new AuxilioSolicitanteExterno_MPE
            {
                CODPRESTACION = codPrestacion,
                PERSONA = modelo.Persona,
                APELLIDO1 = FormatoTexto_M.FormatoTexto(modelo.Apellido1),
                APELLIDO2 = FormatoTexto_M.FormatoTexto(modelo.Apellido2),
                NOMBRE1 = FormatoTexto_M.FormatoTexto(modelo.Nombre1),
                NOMBRE2 = FormatoTexto_M.FormatoTexto(modelo.Nombre2),
                RAZONSOCIAL = modelo.RazonSocial,
                CODTIPODOCUMENTO = modelo.CodTipoDocumento,
                NUMDOCUMENTO = modelo.NumDocumento,
                DIRECCION = modelo.Direccion,
                CODCIUDAD = modelo.CodCiudad,
                EMAIL = modelo.Email,
                TELEFONO = modelo.Telefono,
                CODPARENTESCO = modelo.CodParentesco
            };
        }
    }

    #endregion

    #endregion
}
