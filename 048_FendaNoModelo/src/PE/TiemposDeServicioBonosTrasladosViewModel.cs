/*
 * View model for service times. It holds employee details in DatosEmpleadoInfo, and day and week
 * totals for service, absence and adjustment as decimals. It also holds
 * HistoriaLabConsolidadaViewModel lists, two EntidadesPrivadasBonosTrasladosViewModel blocks and a
 * LiqVinculacionTrasladoPreDet list. DatosEmpleadoInfo is a text summary with an optional
 * FechaNacimiento. EntidadesPrivadasBonosTrasladosViewModel pairs DiasCotizadas and
 * SemanasCotizadas with HistoriaFondoPrivado_M rows, and EntidadPrivada is a standalone row with
 * text dates.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class TiemposDeServicioBonosTrasladosViewModel
    {
        public DatosEmpleadoInfo DatosEmpleadoInfo { get; set; }
        public decimal TiempoTotalDiasSE { get; set; }
        public decimal TiempoTotalSemanasSE { get; set; }
        public decimal TiempoAusenciaDiasSE { get; set; }
        public decimal TiempoServicioDiasSE { get; set; }
        public decimal TiempoServicioTotalSemanas { get; set; }
        public decimal TiempoServicioTotalDias { get; set; }
        public decimal AjusteDias { get; set; }
        public string Observaciones { get; set; }

        /// <summary>
        /// Novedades and LiqVinculacionDetLista start as empty lists, so items can be added to them
        /// at once. SituacionesAdministrativas has no initializer and is null until assigned.
        /// </summary>
        public List<HistoriaLabConsolidadaViewModel> Novedades { get; set; } = new List<HistoriaLabConsolidadaViewModel>();
        public List<HistoriaLabConsolidadaViewModel> SituacionesAdministrativas { get; set; }
        /// <summary>
        /// EntidadesPrivadas and EntidadesPrivadasOT share a type and both start null.
        /// </summary>
        public EntidadesPrivadasBonosTrasladosViewModel EntidadesPrivadas { get; set; }

        public EntidadesPrivadasBonosTrasladosViewModel EntidadesPrivadasOT { get; set; }

        public List<LiqVinculacionTrasladoPreDet> LiqVinculacionDetLista { get; set; } = new List<LiqVinculacionTrasladoPreDet>();

        public decimal TiempoServicioSemanasSE { get; set; }
        public decimal TiempoAusenciaSemanasSE { get; set; }

        public decimal CodPrestacion { get; set; }
        public decimal CodPrestacionRef { get; set; }
        public bool PuedeRecargarTiempos { get; set; }
    }

    public class DatosEmpleadoInfo
    {
        public decimal CodEmpleado { get; set; }
        public string Empleado { get; set; }
        public string TipoPrestacion { get; set; }
        public string TipoTramite { get; set; }
        public string Cargo { get; set; }
        public string GradoEscalafon { get; set; }
        public string RegimenPension { get; set; }
        public string RegimenCesantias { get; set; }
        public string TipoVinculacion { get; set; }
        public string SituadoFiscal { get; set; }
        public string ConPasivo { get; set; }
        public DateTime? FechaNacimiento { get; set; }
        public string SubTipoPrestacion { get; set; }
    }

    public class EntidadesPrivadasBonosTrasladosViewModel
    {
        public decimal DiasCotizadas { get; set; }
        public decimal SemanasCotizadas { get; set; }
        public List<HistoriaFondoPrivado_M> Entidades { get; set; }
    }

    /// <summary>
    /// Desde and Hasta are strings, not DateTime, so their format is whatever the writer puts in.
    /// </summary>
    public class EntidadPrivada
    {
        public string Entidad { get; set; }
        public string Desde { get; set; }
        public string Hasta { get; set; }
        public decimal TotalSemanasCotizadas { get; set; }
    }

}
