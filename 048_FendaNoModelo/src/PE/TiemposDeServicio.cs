/*
 * View models for service-time figures. TiemposDeServicioViewModel gathers day and week counters
 * with their SE and Ref variants, Novedades and SituacionesAdministrativas rows, private fund
 * summaries, cesantías and FNA values, and flags for the kind of prestación and certification
 * state. The row types keep dates and codes as strings, so any date arithmetic must parse them
 * first. Nothing here computes a total, and every value comes from whoever fills the model.
 */
using FendaNo.Comun;
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class TiemposDeServicioViewModel
    {
        /// <summary>
        /// The first six counters default to 0 explicitly. The later ones get the decimal default,
        /// also 0, so both kinds read the same when unset.
        /// </summary>
        public decimal TiempoTotalDiasSE { get; set; } = 0;
        public decimal TiempoTotalSemanasSE { get; set; } = 0;
        public decimal TiempoAusenciaDiasSE { get; set; } = 0;
        public decimal TiempoServicioDiasRefSE { get; set; } = 0;
        public decimal TiempoAusenciaDiasRefSE { get; set; } = 0;
        public decimal TiempoTotalDiasRefSE { get; set; } = 0;
        public decimal TiempoServicioDiasSE { get; set; }
        public decimal TiempoServicioTotalSemanas { get; set; }
        public decimal TiempoServicioTotalDias { get; set; }
        public decimal TiempoServicioSemanasSE { get; set; } 
        public decimal TiempoAusenciaSemanasSE { get; set; } 
        public decimal AjusteDias { get; set; } 
        public string Observaciones { get; set; }
        /// <summary>
        /// Novedades and SituacionesAdministrativas start null while ListaEmbargos and
        /// ListaNovedades start empty, so check the former before iterating.
        /// </summary>
        public List<HistoriaLabConsolidadaViewModel> Novedades { get; set; }
        public List<InformacionEmbargo> ListaEmbargos { get; set; } = new List<InformacionEmbargo>();
        public List<InformacionNovedades> ListaNovedades { get; set; } = new List<InformacionNovedades>();
        public EntidadesPrivadasViewModel EntidadesPrivadas { get; set; }
        public EntidadesPrivadasOTViewModel EntidadesPrivadasOT { get; set; }
        public List<HistoriaLabConsolidadaViewModel> SituacionesAdministrativas { get; set; }
        /// <summary>
        /// EsPension, EsAuxilio and EsCesantias are separate bools, and nothing here stops more
        /// than one from being true.
        /// </summary>
        public bool EsPension { get; set; } = false;
        public bool EsAuxilio { get; set; } = false;
        public bool EsCesantias { get; set; } = false;
        public decimal CodEstadoPrestacion { get; set; }
        public List<HistoriaSalarialAuxilioView_M> HistoriaSalarialAuxilios { get; set; }
        public List<Anticipo> Anticipos { get; set; }
        public PagoCesantia_M CesantiasReportadas { get; set; }
        /// <summary>
        /// The FNA amounts are nullable, so null means no value given, which is distinct from 0.
        /// </summary>
        public decimal? SaldoFNA { get; set; }
        public bool ActivarFNASaldoInt { get; set; }
        public decimal? AnticiposFNA { get; set; }
        public decimal? ValoresReportadosFNA { get; set; }
        public decimal? SaldoTotalFNA { get; set; }
        public List<ValorInteresFNA_M> ValoresFNA { get; set; }
        public bool CertificacionReq { get; set; } = false;
        public decimal CodPrestacion { get; set; }
        public decimal CodPrestacionRef { get; set; }
        public DatosEmpleadoInfo DatosEmpleadoInfo { get; set; }
        public bool EsFallo { get; set; }
        public bool PuedeRecargarTiempos { get; set; }
        public bool NuevaCertificacionEnCurso { get; set; }
        public string MensajeNuevaCertificacionEnCurso { get; set; }
    }
    public class HistoriaLabConsolidadaViewModel
    {
        /// <summary>
        /// Codes, dates and the Desde and Hasta bounds are strings here, so sorting them compares
        /// text, not dates. Only FechaAfiliacion is a DateTime.
        /// </summary>
        public string CodHistoriaLabConsolidada { get; set; }
        public string CodEntidad { get; set; }
        public string Entidad { get; set; } 
        public string TipoEntidad { get; set; } 
        public string CodNovedad { get; set; } 
        public string Novedad { get; set; } 
        public string TipoAA { get; set; } 
        public string NumeroAA { get; set; } 
        public string FechaAA { get; set; } 
        public string FechaPosesion { get; set; } 
        public string Desde { get; set; } 
        public string Hasta { get; set; } 
        public string CodEstado { get; set; } 
        public string Estado { get; set; } 
        public string Agregado { get; set; } 
        public string PosesionNumero { get; set; } 
        /// <summary>
        /// Dias, DiasAusencia and Semanas start at 0 and are stored values, not derived from Desde
        /// and Hasta.
        /// </summary>
        public decimal Dias { get; set; } = 0;
        public decimal DiasAusencia { get; set; } = 0;
        public decimal Semanas { get; set; } = 0;
        public DateTime? FechaAfiliacion { get; set; }
    }
    public class EntidadesPrivadasViewModel
    {
        public decimal CodigoCertificado { get; set; }
        /// <summary>
        /// Both counters start at 0 and are not derived from the Entidades list, which starts null.
        /// </summary>
        public decimal DiasCotizadas { get; set; } = 0;
        public decimal SemanasCotizadas { get; set; } =0;
        public List<HistoriaFondoPrivado_M> Entidades { get; set; }
    }
    public class EntidadesPrivadasOTViewModel
    {
        /// <summary>
        /// Same counters as EntidadesPrivadasViewModel, without a certificate code, over
        /// HistoriaOTFondoPrivado_M rows.
        /// </summary>
        public decimal DiasCotizadas { get; set; } = 0;
        public decimal SemanasCotizadas { get; set; } = 0;
        public List<HistoriaOTFondoPrivado_M> Entidades { get; set; }
    }
    /// <summary>
    /// Same members as PrestacionLiquidacionDet_M in mixed-case names: a factor row with an
    /// optional tercero code.
    /// </summary>
    public class LiquidacionPensionViewModel
    {
        public decimal CodPrestacion { get; set; }
        public string CodFactor { get; set; }
        public string Factor { get; set; }
        public decimal Valor { get; set; }
        public decimal? CodTercero { get; set; }
        public string Tercero { get; set; }
    }
}
