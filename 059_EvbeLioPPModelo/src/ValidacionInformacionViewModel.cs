/*
 * Carries what a certification review shows and sends back: process and certification codes,
 * state, reviewer and applicant notes, and the employee's certification data. It also holds labour
 * situation, scale data, consolidated labour and salary histories, and flags for consultation and
 * report download. Several members start as empty objects or lists, so reading them before loading
 * gives empty data rather than null. Both salary history models, SituacionesAdministrativas and
 * CetilHistorias start null.
 */
using System;
using System.Collections.Generic;
using CertificacionEmpleado_MPP = FendaNo.Modelo.PE.CertificacionEmpleado_MPP;
using SituacionLaboral_MPP = FendaNo.Modelo.PP.TO.SituacionLaboral_MPP_TO;
using InformacionEscalafon = EvbeLio.PE.Modelo.InformacionEscalafon;
using HistoriaLabConsolidada = FendaNo.Modelo.PP.TO.HistoriaLabConsolidada_TO;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Revisión de la información de una certificación (017 ValidacionInformacionCertificacionPrc.CargarModeloCertificacion/GuardarRespuestaCertificacion).
    /// </summary>
    public class ValidacionInformacionViewModel
    {
        public decimal CodProcesoCertificacion { get; set; }
        public decimal CodCertificacion { get; set; }
        public decimal CodEstadoCertificacion { get; set; }
        public string Observaciones { get; set; }
        public string ObsSolicitante { get; set; }
        public CertificacionEmpleado_MPP Empleado { get; set; } = new CertificacionEmpleado_MPP();
        public decimal CodEmpleado { get; set; }
        /// <summary>
        /// SituacionLaboral_MPP is the alias, set by the using above, for
        /// FendaNo.Modelo.PP.TO.SituacionLaboral_MPP_TO.
        /// </summary>
        public SituacionLaboral_MPP SituacionLaboral { get; set; } = new SituacionLaboral_MPP();
        public InformacionEscalafon InformacionEscalafon { get; set; } = new InformacionEscalafon();
        /// <summary>
        /// SituacionesAdministrativas uses the same row type but has no initializer, so it stays
        /// null until assigned.
        /// </summary>
        public List<HistoriaLabConsolidada> HistoriaLabConsolidada { get; set; } = new List<HistoriaLabConsolidada>();
        public HistoriaSalConsolidadaViewModel HistoriaSalConsolidadaViewModel { get; set; }
        public HistoriaSalConsolidadaViewModel HistoriaSalConsolidadaViewModelEscalado { get; set; }
        /// <summary>
        /// Not nullable, so an unset value is DateTime.MinValue.
        /// </summary>
        public DateTime FechaFin { get; set; }
        public List<HistoriaLabConsolidada> SituacionesAdministrativas { get; set; }
        public string TextoAutorizaNotificacion { get; set; }
        public bool TieneDocumentoSoporte { get; set; }
        public bool EsConsulta { get; set; }
        public bool HabilitarDescargaReporte { get; set; }
        public bool Descargar { get; set; }
        public string Archivo { get; set; }
        public CetilHistorias_M CetilHistorias { get; set; }
    }
}
