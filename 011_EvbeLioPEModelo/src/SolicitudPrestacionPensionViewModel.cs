/*
 * View model for a pension request form. It gathers the procedure and state codes, the employee,
 * banking, consent texts, contributed time, dates of death, disability data, the pension type with
 * suggested, chosen and reconciled variants, survivor and heirs data, address, legal
 * representative and observations. Some nested objects start created, others stay null until
 * assigned.
 */
using FendaNo.Modelo.PE;
using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class SolicitudPrestacionPensionViewModel
    {
        public decimal CodProcesoPrestacionPension { get; set; }
        public decimal CodPrestacion { get; set; }
        public decimal CodEstadoPrestacion { get; set; }
        public decimal CodTipoTramitePension { get; set; }
        public string TipoTramitePension { get; set; }
        /// <summary>
        /// A string, while the other dates here are DateTime, so its format depends on the filler.
        /// </summary>
        public string FechaSolicitud { get; set; }
        public DateTime? FechaDeceso { get; set; }
        public string NumCuenta { get; set; }

        /// <summary>
        /// Not nullable, unlike most codes here, so an unset bank reads as zero.
        /// </summary>
        public decimal CodBanco { get; set; }

        public string CodCuentaTipo { get; set; }

        public bool EsEditar { get; set; }
        public bool EsOrdenValido { get; set; }
        public bool CertificaInformacion { get; set; }
        public string CertificaTexto { get; set; }
        public bool AutorizaNotificacion { get; set; }
        public string AutorizaTexto { get; set; }
        /// <summary>
        /// Starts created, so the view can bind to employee fields before anything loads.
        /// </summary>
        public EmpleadoPrestacion Empleado { get; set; } = new EmpleadoPrestacion();
        public string EmailAlterno { get; set; }
        public decimal? CodCertificado { get; set; }
        public decimal TotalSemanasCotizadas { get; set; }
        public decimal? DiasCotizado { get; set; }
        public bool ActivoFechaDeceso { get; set; }
        public bool TieneHijoConDiscapacidad { get; set; }
        public DateTime FechaUltimoIngreso { get; set; }

        public DateTime? FechaDictamen { get; set; }
        public DateTime? FechaEstructuracion { get; set; }
        public bool TipoPensionPendiente { get; set; }
        public decimal CodTipoPension { get; set; }
        public string TipoPension { get; set; }
        public decimal? CodSubTipoPension { get; set; }
        public string SubTipoPension { get; set; }
        public decimal? PorcentajeCapacidadLaboral { get; set; }
        /// <summary>
        /// Each Txt field sits beside a nullable decimal; this class does not keep the two in step.
        /// </summary>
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
        /// <summary>
        /// Defaults to Ninguna, so a request with no category chosen still holds a defined value.
        /// </summary>
        public EnumCategoriaPension CategoriaPension { get; set; } = EnumCategoriaPension.Ninguna;
        /// <summary>
        /// Not initialized, so it stays null until assigned, unlike the address and representative.
        /// </summary>
        public PensionSustitucion_MPE PensionSustitucion { get; set; }
        /// <summary>
        /// Starts created, so its address parts can be bound at once.
        /// </summary>
        public Direccion_M DireccionM { get; set; } = new Direccion_M();
        public string Suspendido { get; set; }
        public bool EsTipoPensionDesconocido { get; set; }
        public string TipoPensionDesconocidoMensaje { get; set; }
        /// <summary>
        /// The chosen type sits beside the suggested and reconciled ones, so a form can show them
        /// side by side.
        /// </summary>
        public decimal? CodTipoPensionElegidaEmp { get; set; }
        public string TipoPensionElegidaObs { get; set; }
        public string TipoPensionCambiarMensaje { get; set; }
        public string TipoPensionElegidaEmp { get; set; }
        public string TipoPensionSugeridaMensaje { get; set; }
        public string TipoPensionElegidaMensaje { get; set; }
        /// <summary>
        /// Starts created, so a request without a representative still has an empty object rather
        /// than null.
        /// </summary>
        public PensionRepresenLegal_MPE RepresentanteLegal { get; set; } = new PensionRepresenLegal_MPE();
        public decimal? DiasCetil { get; set; }
        /// <summary>
        /// Not initialized, so it stays null until assigned.
        /// </summary>
        public List<PrestacionObs_MPE> ObservacionEmpleadoLista { get; set; }
        public bool HabilitarTodasLasOpciones { get; set; }
        public bool HabilitarOtrosDocumentos { get; set; }
        public bool MostrarOtrosDocumentos { get; set; }
        public decimal? CodTipoPensionInicial { get; set; }
        public decimal? CodTipoPensionReconocida { get; set; }
        public decimal? CodIdentificadorReconocida { get; set; }
        public string AutorizaFavorabilidadTexto { get; set; }

        //Validaciones
        public DateTime? FechaRetiro { get; set; }
        /// <summary>
        /// Not initialized and paired with the EsMesadaHerederos text below.
        /// </summary>
        public PensionMesada_MPE PensionMesadaHerederos { get; set; }
        public decimal? DiasIncapacidad { get; set; }
        public string EsMesadaHerederos { get; set; }
        public string MensajeErrorRetiro { get; set; }
        /// <summary>
        /// Not initialized, so it stays null until assigned.
        /// </summary>
        public Prestacion_M Prestacion { get; set; }
    }
}
