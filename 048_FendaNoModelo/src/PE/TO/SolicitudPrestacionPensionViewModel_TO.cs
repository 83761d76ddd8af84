/*
 * Gathers the data of one pension request view in a single object: request and state keys, tramite
 * type, bank account, consent flags with their texts, contribution totals and key dates, and
 * pension type and subtype. It also holds message and choice fields and nested employee, address,
 * representative, substitution and mesada objects. It only holds data; any rule tying these values
 * together lives outside it. Empleado, DireccionM and RepresentanteLegal start populated, while
 * the other nested objects and the observation list start null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;


namespace FendaNo.Modelo.PE.TO
{
    public class SolicitudPrestacionPensionViewModel_TO
    {
        public decimal CodProcesoPrestacionPension { get; set; }
        public decimal CodPrestacion { get; set; }
        public decimal CodEstadoPrestacion { get; set; }
        public decimal CodTipoTramitePension { get; set; }
        public string TipoTramitePension { get; set; }
        /// <summary>
        /// Held as a string, unlike the DateTime? dates here, so parsing and format are left to
        /// callers.
        /// </summary>
        public string FechaSolicitud { get; set; }
        public DateTime? FechaDeceso { get; set; }
        public string NumCuenta { get; set; }
        public decimal CodBanco { get; set; }
        public string CodCuentaTipo { get; set; }
        /// <summary>
        /// These bool flags default to false when not set.
        /// </summary>
        public bool EsEditar { get; set; }
        public bool EsOrdenValido { get; set; }
        public bool CertificaInformacion { get; set; }
        /// <summary>
        /// Each Texto string sits beside its bool flag; nothing here links the two.
        /// </summary>
        public string CertificaTexto { get; set; }
        public bool AutorizaNotificacion { get; set; }
        public string AutorizaTexto { get; set; }
        public string EmailAlterno { get; set; }
        public decimal? CodCertificado { get; set; }
        /// <summary>
        /// Non-nullable, so it reads zero when unset, while DiasCotizado can be null.
        /// </summary>
        public decimal TotalSemanasCotizadas { get; set; }
        public decimal? DiasCotizado { get; set; }
        public bool ActivoFechaDeceso { get; set; }
        public bool TieneHijoConDiscapacidad { get; set; }
        /// <summary>
        /// Non-nullable DateTime: if never assigned, it holds DateTime.MinValue rather than null.
        /// </summary>
        public DateTime FechaUltimoIngreso { get; set; }
        public DateTime? FechaDictamen { get; set; }
        public DateTime? FechaEstructuracion { get; set; }
        public bool TipoPensionPendiente { get; set; }

        #region Datos Pensión

        public decimal CodTipoPension { get; set; }
        public string TipoPension { get; set; }
        public decimal? CodSubTipoPension { get; set; }
        public string SubTipoPension { get; set; }
        /// <summary>
        /// Each nullable percentage has a Txt string twin, and this class does not convert between
        /// them.
        /// </summary>
        public decimal? PorcentajeCapacidadLaboral { get; set; }
        public string TxtPorcentajeCapacidadLaboral { get; set; }
        public decimal? PorcentajeDeficiencia { get; set; }
        public string TxtPorcentajeDeficiencia { get; set; }
        public bool PensionOtraEntidad { get; set; }
        public bool EsUsuarioExt { get; set; }

        public decimal? CodFondoOtraPension { get; set; }
        public DateTime? FechaOtraPension { get; set; }
        public string MotivoSolicitud { get; set; }
        public bool EsCambioTipoPension { get; set; }
        public decimal? CodMotivoInvalidez { get; set; }
        public decimal? DiasAus { get; set; }
        public string Observacion { get; set; }

        #endregion

        /// <summary>
        /// Null until assigned, as are PensionMesadaHerederos and ObservacionEmpleadoLista; check
        /// before reading their members.
        /// </summary>
        public Modelo.PE.PensionSustitucion_MPE PensionSustitucion { get; set; }

        public string Suspendido { get; set; }
        public bool EsTipoPensionDesconocido { get; set; }
        public string TipoPensionDesconocidoMensaje { get; set; }
        public decimal? CodTipoPensionElegidaEmp { get; set; }
        public string TipoPensionElegidaObs { get; set; }
        public string TipoPensionCambiarMensaje { get; set; }
        public string TipoPensionElegidaEmp { get; set; }
        public string TipoPensionSugeridaMensaje { get; set; }
        public string TipoPensionElegidaMensaje { get; set; }
        public decimal? DiasCetil { get; set; }
        public List<Modelo.PE.PrestacionObs_MPE> ObservacionEmpleadoLista { get; set; }
        public bool HabilitarTodasLasOpciones { get; set; }
        public bool HabilitarOtrosDocumentos { get; set; }
        public bool MostrarOtrosDocumentos { get; set; }
        /// <summary>
        /// CodTipoPensionInicial and CodTipoPensionReconocida are nullable keys held apart from
        /// CodTipoPension; nothing here keeps them in step.
        /// </summary>
        public decimal? CodTipoPensionInicial { get; set; }
        public decimal? CodTipoPensionReconocida { get; set; }
        public decimal? CodIdentificadorReconocida { get; set; }
        public string AutorizaFavorabilidadTexto { get; set; }
        public DateTime? FechaRetiro { get; set; }

        public PensionMesada_MPE_TO PensionMesadaHerederos { get; set; }
        public decimal? DiasIncapacidad { get; set; }

        /// <summary>
        /// Created together with the view model, so Empleado, DireccionM and RepresentanteLegal are
        /// non-null from construction unless reassigned.
        /// </summary>
        public EmpleadoPrestacion_TO Empleado { get; set; } = new EmpleadoPrestacion_TO();
        public EnumCategoriaPension_TO CategoriaPension { get; set; }
        public Direccion_M_TO DireccionM { get; set; } = new Direccion_M_TO();
        public PensionRepresenLegal_MPE RepresentanteLegal { get; set; } = new PensionRepresenLegal_MPE();
    }
}
