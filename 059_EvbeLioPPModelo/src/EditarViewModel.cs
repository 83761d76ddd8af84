/*
 * Gathers what the certification edit screen needs: the identifying codes, the employee, the labor
 * situation, the rank, and the consolidated labor and salary histories, plus flags that steer what
 * the screen allows. Five nested objects are created with the instance, so code can fill their
 * members without a null check. The lists and the remaining objects start null until a caller
 * assigns them.
 */
using System;
using System.Collections.Generic;
using CertificacionEmpleado_MPP = FendaNo.Modelo.PE.CertificacionEmpleado_MPP;
using SituacionLaboral_MPP = FendaNo.Modelo.PP.TO.SituacionLaboral_MPP_TO;
using InformacionEscalafon = EvbeLio.PE.Modelo.InformacionEscalafon;
using HistoriaLabConsolidada = FendaNo.Modelo.PP.TO.HistoriaLabConsolidada_TO;
using HistoriaLabConsolidadaViewModel = FendaNo.Modelo.PP.TO.HistoriaLabConsolidadaViewModel_TO;
using Anticipo = FendaNo.Modelo.PE.Anticipo;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Edición de una certificación laboral/salarial (017 ValidacionInformacionCertificacionPrc.CargarEditar/CargarEditarRespuesta;
    /// 055 CertificacionController.Editar).
    /// </summary>
    public class EditarViewModel
    {
        public decimal CodProcesoCertificacion { get; set; }
        public decimal CodCertificacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal CodMotivoCertificacion { get; set; }
        public CertificacionEmpleado_MPP Empleado { get; set; } = new CertificacionEmpleado_MPP();
        public SituacionLaboral_MPP SituacionLaboral { get; set; } = new SituacionLaboral_MPP();
        public InformacionEscalafon InformacionEscalafon { get; set; } = new InformacionEscalafon();
        public HistoriaLabConsolidadaViewModel HistoriaLabConsolidadaViewModel { get; set; } = new HistoriaLabConsolidadaViewModel();
        public HistoriaSalConsolidadaViewModel HistoriaSalConsolidadaViewModel { get; set; } = new HistoriaSalConsolidadaViewModel();
        /// <summary>
        /// Unlike the five objects above, this list and the members that follow it, up to
        /// PagosCesantias2, start null.
        /// </summary>
        public List<HistoriaLabConsolidada> SituacionesAdministrativas { get; set; }
        public CertificacionAsignacion_MPP CertificacionAsignacion { get; set; }
        public List<ConceptoFull> NuevosConceptos { get; set; }
        public List<Anticipo> Anticipos2 { get; set; }
        public EvbeLio.PE.Modelo.PagoCesantia_M PagosCesantias2 { get; set; }
        /// <summary>
        /// Nullable, so an absent balance stays distinct from a balance of zero.
        /// </summary>
        public decimal? SaldoFNA { get; set; }
        public bool ValidarUsuario { get; set; }
        public bool Editar { get; set; }
        public string Usuario { get; set; }
        public bool TieneDocumentoSoporte { get; set; }
        public bool EsOrdenValido { get; set; }
        public decimal CodEstadoInterno { get; set; }
        public bool EsConsulta { get; set; }
        public string Observaciones { get; set; }
        public string ObsSolicitante { get; set; }
        public bool TieneNovedadesLabExternas { get; set; }
        public bool TieneNovedadesSalExternas { get; set; }
        /// <summary>
        /// This flag is kept as a string rather than a bool, so its meaning rests on whatever text
        /// the caller stores in it.
        /// </summary>
        public string MuestraPosecionAfiliacion { get; set; }
        public decimal CantidadPeriodosValidar { get; set; }
        public bool CantidadPeriodosValidarHabilitado { get; set; }
        public bool HistoriaSalarialActiva { get; set; }
        /// <summary>
        /// Also a string, not a bool, so a check against it compares text.
        /// </summary>
        public string EsOrigenAPI { get; set; }
    }
}
